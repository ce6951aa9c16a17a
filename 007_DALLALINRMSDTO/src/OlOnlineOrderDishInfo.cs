using System;

using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
	/// <summary>
	/// ol_online_order_dish表的实体类
	/// </summary>
	[Serializable()]
    [TableMapping(TableName = "ol_online_order_dish")]
	public class OlOnlineOrderDishInfo:Model
	{
		#region Model

        /// <summary>
		/// 线上订单菜品表记录ID
        /// OlOrderDishId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="ol_order_dish_id",PrimaryKey=true)]
        public int OlOrderDishId{get;set;}

        /// <summary>
		/// 菜品ID
        /// DishId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="dish_id")]
        public int DishId{get;set;}

        /// <summary>
		/// 菜品名称
        /// DishName(string)
        ///</summary>
        [TableMapping(FieldName="dish_name")]
        public string DishName{get;set;}

        /// <summary>
		/// 关联线上外卖订单标识
        /// OlOrderId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="ol_order_id")]
        public int OlOrderId{get;set;}

        /// <summary>
		/// 粉丝ID
        /// FansId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="fans_id")]
        public int FansId{get;set;}

        /// <summary>
        /// 单位ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        /// 是否称重确认：0：否，1：是
        /// </summary>
        [TableMapping(FieldName = "is_confirm_weight")]
        public int IsConfirmWeight { get; set; }

        /// <summary>
        /// 菜品原始价格
        /// </summary>
        [TableMapping(FieldName = "dish_price_org")]
        public decimal DishPriceOrg { get; set; }

        /// <summary>
		/// 所属菜品ID
        /// BelongOrderDishId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="belong_order_dish_id")]
        public int BelongOrderDishId{get;set;}

        /// <summary>
		/// 当不是优惠券菜品时，定价菜的菜品套餐ID
        /// DishPackageId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="dish_package_id")]
        public int DishPackageId{get;set;}

        /// <summary>
		/// 菜品做法的价格
        /// CookingPrice(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="cooking_price")]
        public decimal CookingPrice{get;set;}

        /// <summary>
		/// 排序
        /// SortIndex(int,3,0)
        ///</summary>
        [TableMapping(FieldName="sort_index")]
        public int SortIndex{get;set;}

        /// <summary>
		/// 菜品属性,枚举值:  子菜品：4，做法（部位）：3，做法：2，普通：1
        /// DishProperty(int,3,0)
        ///</summary>
        [TableMapping(FieldName="dish_property")]
        public int DishProperty{get;set;}

        /// <summary>
		/// 菜品数量
        /// DishNum(decimal,9,1)
        ///</summary>
        [TableMapping(FieldName="dish_num")]
        public decimal DishNum{get;set;}

        /// <summary>
		/// 创建的组织
        /// CreatedOrg(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_org")]
        public int CreatedOrg{get;set;}

        /// <summary>
		/// 创建人
        /// CreatedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="created_by")]
        public int CreatedBy{get;set;}

        /// <summary>
		/// 创建时间
        /// CreatedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="created_on")]
        public DateTime CreatedOn{get;set;}

        /// <summary>
		/// 更新人
        /// ModifiedBy(int,10,0)
        ///</summary>
        [TableMapping(FieldName="modified_by")]
        public int ModifiedBy{get;set;}

        /// <summary>
		/// 更新时间
        /// ModifiedOn(DateTime,19,0)
        ///</summary>
        [TableMapping(FieldName="modified_on")]
        public DateTime ModifiedOn{get;set;}

        /// <summary>
		/// 数据状态
        /// StatusCode(int,3,0)
        ///</summary>
        [TableMapping(FieldName="status_code")]
        public int StatusCode{get;set;}

        /// <summary>
		/// 同步状态
        /// SyncStatus(int,3,0)
        ///</summary>
        [TableMapping(FieldName="sync_status")]
        public int SyncStatus{get;set;}

        /// <summary>
        /// 实际做法价格
        /// </summary>
        [TableMapping(FieldName = "actual_cooking_price")]
        public decimal ActualCookingPrice { get; set; }

        /// <summary>
		/// 折后金额
        /// AfterDiscountAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="after_discount_amount")]
        public decimal AfterDiscountAmount{get;set;}

        /// <summary>
		/// 折后单价
        /// AfterDiscountPrice(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="after_discount_price")]
        public decimal AfterDiscountPrice{get;set;}

        /// <summary>
		/// 特价菜议价优惠金
        /// BargainedPreferentialAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="bargained_preferential_amount")]
        public decimal BargainedPreferentialAmount{get;set;}

        /// <summary>
		/// 折扣
        /// Discount(decimal,22,2)
        ///</summary>
        [TableMapping(FieldName="discount")]
        public decimal Discount{get;set;}

        /// <summary>
		/// 优惠金额
        /// DiscountAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="discount_amount")]
        public decimal DiscountAmount{get;set;}

        /// <summary>
		/// 折扣折让方案ID
        /// DiscountSchemeId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="discount_scheme_id")]
        public int DiscountSchemeId{get;set;}

        /// <summary>
		/// 折扣优待方案类别
        /// DiscountType(int,3,0)
        ///</summary>
        [TableMapping(FieldName="discount_type")]
        public int DiscountType{get;set;}

        /// <summary>
		/// 原始销售金额,使用原价计算,当点菜时改价菜时,原价=根据规则计算出来的菜品做法+套餐项目原价（不含做法）
        /// DishOrgSaleAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="dish_org_sale_amount")]
        public decimal DishOrgSaleAmount{get;set;}

        /// <summary>
		/// 单价
        /// DishPrice(decimal,16,7)
        ///</summary>
        [TableMapping(FieldName="dish_price")]
        public decimal DishPrice{get;set;}

        /// <summary>
		/// 当菜品等于指定的数且不等于0时，加钱的金额
        /// DishPriceAdd(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="dish_price_add")]
        public decimal DishPriceAdd{get;set;}

        /// <summary>
		/// 退菜数量
        /// DishReturnCount(decimal,22,1)
        ///</summary>
        [TableMapping(FieldName="dish_return_count")]
        public decimal DishReturnCount{get;set;}

        /// <summary>
		/// 销售金额,不包括任何附加项和优惠
        /// DishSaleAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="dish_sale_amount")]
        public decimal DishSaleAmount{get;set;}

        /// <summary>
		/// 赠送类型,null：无，1：赠送
        /// FreeType(int,3,0)
        ///</summary>
        [TableMapping(FieldName="free_type")]
        public int FreeType{get;set;}

        /// <summary>
		/// 微信赠送券ID
        /// TakeoutGiftId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="takeout_gift_id")]
        public int TakeoutGiftId{get;set;}

        /// <summary>
		/// 会员折让抵用金
        /// MemberAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="member_amount")]
        public decimal MemberAmount{get;set;}

        /// <summary>
		/// 会员使用的优惠劵
        /// MemberCouponOfferId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="member_coupon_offer_id")]
        public int MemberCouponOfferId{get;set;}

        /// <summary>
		/// 会员折扣
        /// MemberDiscount(decimal,22,2)
        ///</summary>
        [TableMapping(FieldName="member_discount")]
        public decimal MemberDiscount{get;set;}

        /// <summary>
		/// 会员折扣优惠金额
        /// MemberDiscountAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="member_discount_amount")]
        public decimal MemberDiscountAmount{get;set;}

        /// <summary>
		/// 会员其他优惠金
        /// MemberPreferentialAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="member_preferential_amount")]
        public decimal MemberPreferentialAmount{get;set;}

        /// <summary>
		/// 单行菜品，如果为会员价，则不为null
        /// MemberPrice(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="member_price")]
        public decimal MemberPrice{get;set;}

        /// <summary>
		/// 菜品的标准折扣
        /// NormalDiscount(decimal,22,2)
        ///</summary>
        [TableMapping(FieldName="normal_discount")]
        public decimal NormalDiscount{get;set;}

        /// <summary>
		/// 菜品的标准折扣扣减金
        /// NormalDiscountAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="normal_discount_amount")]
        public decimal NormalDiscountAmount{get;set;}

        /// <summary>
		/// 定价菜中，当套餐项目菜品与索引切换总优惠金额
        /// OtherPreferentialAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="other_preferential_amount")]
        public decimal OtherPreferentialAmount{get;set;}

        /// <summary>
		/// 赠菜金额
        /// PresentAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="present_amount")]
        public decimal PresentAmount{get;set;}

        /// <summary>
		/// 菜品价格优惠方案ID
        /// PriceOfferId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="price_offer_id")]
        public int PriceOfferId{get;set;}

        /// <summary>
		/// 菜品单价类型
        /// PriceType(int,3,0)
        ///</summary>
        [TableMapping(FieldName="price_type")]
        public int PriceType{get;set;}

        /// <summary>
		/// 替换套餐项目的菜品套餐项目ID
        /// ReplacePackageDishId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="replace_package_dish_id")]
        public int ReplacePackageDishId{get;set;}

        /// <summary>
		/// 退菜餐ID
        /// ReturnOrderDishId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="return_order_dish_id")]
        public int ReturnOrderDishId{get;set;}

        /// <summary>
		/// 实际售价,根据菜品单价类型不同，存储值也不同,当售价类型为1(普通售价)时，实际售价=菜品单价；为2(会员价)时，实际售价=会员价
        /// SalePrice(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="sale_price")]
        public decimal SalePrice{get;set;}

        /// <summary>
		/// 特价菜优惠金额
        /// SpecialAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="special_amount")]
        public decimal SpecialAmount{get;set;}

        /// <summary>
		/// 菜品的总优惠额（含其赠菜金额）,只跟单菜的折扣 和 免单有关
        /// SpecialPreferentialAmount(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="special_preferential_amount")]
        public decimal SpecialPreferentialAmount{get;set;}

        /// <summary>
		/// 单行特价菜，如果为特价，则不为null
        /// SpecialPrice(decimal,12,2)
        ///</summary>
        [TableMapping(FieldName="special_price")]
        public decimal SpecialPrice{get;set;}

        /// <summary>
		/// null：自由选择，1：饮品主菜，2：配什么饮品
        /// TeaType(int,9,0)
        ///</summary>
        [TableMapping(FieldName="tea_type")]
        public int TeaType{get;set;}

        /// <summary>
		/// 当点菜菜品是优惠券菜品时的优惠券ID
        /// TicketId(int,11,0)
        ///</summary>
        [TableMapping(FieldName="ticket_id")]
        public int TicketId{get;set;}

        /// <summary>
        /// 是否是打包商品 0 否，1 是
        /// </summary>
        [TableMapping(FieldName = "is_takeaway")]
        public int IsTakeaway { get; set; }
		
		#endregion
	}
}
