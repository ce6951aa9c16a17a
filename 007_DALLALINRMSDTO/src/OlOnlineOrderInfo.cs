using System;

namespace DALLALIN.RMS.DTO
{
    using System.ComponentModel.DataAnnotations;
    using Evt.Framework.DataAccess;
    using Evt.Framework.Common;

    /// <summary>
    /// Row of table ol_online_order; each property maps to the column named in its TableMapping
    /// attribute, so renaming a property is safe but changing a FieldName breaks the mapping.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "ol_online_order")]
    public class OlOnlineOrderInfo : Model
    {
		/// <summary>
		/// Primary key; the takeout row in ol_takeout points back here through its own ol_order_id
		/// column.
		/// </summary>
		[TableMapping(FieldName = "ol_order_id",  PrimaryKey = true)]
		public int OlOrderId{ get; set; }
		/// <summary>
		/// 	类型，1-外带；2-设备预约单；3-设备叫号；4-平台预约单；
		/// </summary>
		[TableMapping(FieldName = "content_type")]
		public int ContentType{ get; set; }
		/// <summary>
		/// 	订单号
		/// </summary>
		[TableMapping(FieldName = "order_num")]
		public String OrderNum{ get; set; }
		/// <summary>
		/// 	粉丝id-zb_sys_fans_info.fans_id
		/// </summary>
		[TableMapping(FieldName = "fans_id")]
		public int FansId{ get; set; }
		/// <summary>
		/// 	用户名,客户姓名
		/// </summary>
		[TableMapping(FieldName = "real_name")]
		public String RealName{ get; set; }
		/// <summary>
		/// 	性别,1-男；2-女；3-未知
		/// </summary>
		[TableMapping(FieldName = "sex")]
		public int Sex{ get; set; }
		/// <summary>
		/// 	手机号
		/// </summary>
		[TableMapping(FieldName = "mobile")]
		public String Mobile{ get; set; }
		/// <summary>
		/// 	应付金额
		/// </summary>
		[TableMapping(FieldName = "need_pay_amount")]
		public Decimal NeedPayAmount{ get; set; }
		/// <summary>
		/// 	平台类型,1-微分销；2-微点餐；3微会员；4-小程序；5-掌厨男仆；6-微包厢；7-线下；8-闪电计数
		/// </summary>
		[TableMapping(FieldName = "order_platform")]
		public int OrderPlatform{ get; set; }
		/// <summary>
		/// 	订单来源,3-微点餐；4-外部点单；5-デリバジャパン；6-ezチケット；7-掌厨男仆；8-微信小程序；9-百度外卖；10-微外卖；11-二维码点餐；12-邀约订单；13-百度小程序；14-屏外点餐；15-支付宝小程序；16-社区拼团；17-社区秒杀；18-社区自提；19-社区外送,20-百度直达
		/// </summary>
		[TableMapping(FieldName = "order_source")]
		public int OrderSource{ get; set; }
		/// <summary>
		/// 	created_by对应员工所属门店
		/// </summary>
		[TableMapping(FieldName = "created_org")]
		public int CreatedOrg{ get; set; }
		/// <summary>
		/// 	提交时间-阅读时间
		/// </summary>
		[TableMapping(FieldName = "submit_time")]
		public DateTime SubmitTime{ get; set; }
		/// <summary>
		/// 	拉取时间
		/// </summary>
		[TableMapping(FieldName = "import_time")]
		public DateTime ImportTime{ get; set; }
		/// <summary>
		/// 	备注信息
		/// </summary>
		[TableMapping(FieldName = "user_remark")]
		public String UserRemark{ get; set; }
		/// <summary>
		/// 	创建人。如果是渠道单，该值由平台定义，否则保存员工id字符串。
		/// </summary>
		[TableMapping(FieldName = "created_by")]
		public int CreatedBy{ get; set; }
		/// <summary>
		/// 	创建时间
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn{ get; set; }
		/// <summary>
		/// 	更新人。如果是渠道单，该值由平台定义，否则保存员工id字符串。
		/// </summary>
		[TableMapping(FieldName = "modified_by")]
		public int ModifiedBy{ get; set; }
		/// <summary>
		/// 	更新时间
		/// </summary>
		[TableMapping(FieldName = "modified_on")]
		public DateTime ModifiedOn{ get; set; }
		/// <summary>
		/// 	状态码
		/// </summary>
		[TableMapping(FieldName = "status_code")]
		public int StatusCode{ get; set; }
		/// <summary>
		/// 	同步状态，0：未同步；1：已同步
		/// </summary>
		[TableMapping(FieldName = "sync_status")]
		public int SyncStatus{ get; set; }
		/// <summary>
		/// 	消费金额
		/// </summary>
		[TableMapping(FieldName = "consumption_amount")]
		public Decimal ConsumptionAmount{ get; set; }
		/// <summary>
		/// 	整单按方案折扣
		/// </summary>
		[TableMapping(FieldName = "discount")]
		public Decimal Discount{ get; set; }
		/// <summary>
		/// 	整单按方案折扣金额
		/// </summary>
		[TableMapping(FieldName = "discount_amount")]
		public Decimal DiscountAmount{ get; set; }
		/// <summary>
		/// 	菜品原价总金额
		/// </summary>
		[TableMapping(FieldName = "dish_org_sale_amount")]
		public Decimal DishOrgSaleAmount{ get; set; }
		/// <summary>
		/// 	菜品销售总金额（考虑单品价格、时价）
		/// </summary>
		[TableMapping(FieldName = "dish_sale_amount")]
		public Decimal DishSaleAmount{ get; set; }
		/// <summary>
		/// 	补低消金额
		/// </summary>
		[TableMapping(FieldName = "fill_minimum_charge")]
		public Decimal FillMinimumCharge{ get; set; }
		/// <summary>
		/// 	整单改价金额
		/// </summary>
		[TableMapping(FieldName = "manual_cut_money")]
		public Decimal ManualCutMoney{ get; set; }
		/// <summary>
		/// 	会员优惠金额
		/// </summary>
		[TableMapping(FieldName = "member_preferential_amount")]
		public Decimal MemberPreferentialAmount{ get; set; }
		/// <summary>
		/// 	低消金额
		/// </summary>
		[TableMapping(FieldName = "minimum_charge")]
		public Decimal MinimumCharge{ get; set; }
		/// <summary>
		/// 	其他优惠金额
		/// </summary>
		[TableMapping(FieldName = "other_preferential_amount")]
		public Decimal OtherPreferentialAmount{ get; set; }
		/// <summary>
		/// 	用餐人数
		/// </summary>
		[TableMapping(FieldName = "people_num")]
		public int PeopleNum{ get; set; }
		/// <summary>
		/// 	优惠金额
		/// </summary>
		[TableMapping(FieldName = "preferential_amount")]
		public Decimal PreferentialAmount{ get; set; }
		/// <summary>
		/// 	赠送金额
		/// </summary>
		[TableMapping(FieldName = "present_amount")]
		public Decimal PresentAmount{ get; set; }
		/// <summary>
		/// 	退菜金额（折扣后）
		/// </summary>
		[TableMapping(FieldName = "return_dish_amount")]
		public Decimal ReturnDishAmount{ get; set; }
		/// <summary>
		/// 	服务费
		/// </summary>
		[TableMapping(FieldName = "service_fee")]
		public Decimal ServiceFee{ get; set; }
		/// <summary>
		/// 	优惠折上折金额
		/// </summary>
		[TableMapping(FieldName = "small_amount")]
		public Decimal SmallAmount{ get; set; }
		/// <summary>
		/// 	原补低消
		/// </summary>
		[TableMapping(FieldName = "source_fill_minimum_charge")]
		public Decimal SourceFillMinimumCharge{ get; set; }
		/// <summary>
		/// 	原服务费
		/// </summary>
		[TableMapping(FieldName = "source_service_fee")]
		public Decimal SourceServiceFee{ get; set; }
		/// <summary>
		/// 	特殊优惠金额（存在重复优惠菜品的优惠金额）
		/// </summary>
		[TableMapping(FieldName = "special_preferential_amount")]
		public Decimal SpecialPreferentialAmount{ get; set; }
		/// <summary>
		/// 	是否有使用会员优惠
		/// </summary>
		[TableMapping(FieldName = "used_member_discount")]
		public int UsedMemberDiscount{ get; set; }
		/// <summary>
		/// 	客户类型：1-会员；2-粉丝
		/// </summary>
		[TableMapping(FieldName = "user_type")]
		public int UserType{ get; set; }
		/// <summary>
		/// 	客户编号：1-会员编号；2-粉丝编号
		/// </summary>
		[TableMapping(FieldName = "user_id")]
		public int UserId{ get; set; }
		/// <summary>
		/// 	会员卡id
		/// </summary>
		[TableMapping(FieldName = "card_id")]
		public int CardId{ get; set; }
		/// <summary>
		/// 	满减金额
		/// </summary>
		[TableMapping(FieldName = "full_cut_amount")]
		public Decimal FullCutAmount{ get; set; }

    }
}
