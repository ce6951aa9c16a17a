using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// One ordered dish, shared by the booking and takeout models. Each money field holds a stored
    /// figure; this type computes none of them.
    /// </summary>
    [Serializable]
    public class ClientOrderDishModel
    {
        /// <summary>
        /// Requests starts as an empty list, so a dish with no requests serializes as an empty list
        /// rather than null.
        /// </summary>
        public ClientOrderDishModel()
        {
            Requests = new List<ClientOrderDishRequestModel>();
        }
        /// <summary>
        /// 预订菜品编号
        /// </summary>
        public uint OlOrderDishId { get; set; }
        /// <summary>
        /// 菜品Id
        /// </summary>
        public uint DishId { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 菜品原价
        /// </summary>
        public decimal DishPriceOrg { get; set; }
        /// <summary>
        /// 归属预订菜品编号
        /// </summary>
        public uint BelongOrderDishId { get; set; }
        //子菜
        /// <summary>
        /// 料理包的套菜编号
        /// </summary>
        public uint DishPackageId { get; set; }
        //子菜结束
        /// <summary>
        /// 做法价格
        /// </summary>
        public decimal CookingPrice { get; set; }
        /// <summary>
        /// 单位Id
        /// </summary>
        public uint UnitId { get; set; }
        /// <summary>
        /// 是否需要称重
        /// </summary>
        public sbyte IsConfirmWeight { get; set; }
        /// <summary>
        /// 序号，一单多菜时使用
        /// </summary>
        public int SortIndex { get; set; }
        /// <summary>
        /// 菜品属性
        /// </summary>
        public sbyte DishProperty { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal DishNum { get; set; }
        /// <summary>
        /// 实际出品的做法价格
        /// </summary>
        public decimal ActualCookingPrice { get; set; }
        /// <summary>
        /// 折扣后金额
        /// </summary>
        public decimal AfterDiscountAmount { get; set; }
        /// <summary>
        /// 折后价
        /// </summary>
        public decimal AfterDiscountPrice { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// 折扣方案id
        /// </summary>
        public uint DiscountSchemeId { get; set; }
        /// <summary>
        /// 折扣类型
        /// </summary>
        public sbyte DiscountType { get; set; }
        /// <summary>
        /// 菜品原始销售金额
        /// </summary>
        public decimal DishOrgSaleAmount { get; set; }
        /// <summary>
        /// 菜品单价
        /// </summary>
        public decimal DishPrice { get; set; }
        /// <summary>
        /// 菜品加价
        /// </summary>
        public decimal DishPriceAdd { get; set; }
        /// <summary>
        /// 菜品退菜数量
        /// </summary>
        public decimal DishReturnCount { get; set; }
        /// <summary>
        /// 当前菜品净收
        /// </summary>
        public decimal DishSaleAmount { get; set; }
        /// <summary>
        /// 菜品免单类型
        /// </summary>
        public int FreeType { get; set; }
        /// <summary>
        /// 会员折扣金额
        /// </summary>
        public decimal MemberAmount { get; set; }
        /// <summary>
        /// 会员打折Id
        /// </summary>
        public uint MemberCouponOfferId { get; set; }
        /// <summary>
        /// 会员折扣
        /// </summary>
        public decimal MemberDiscount { get; set; }
        /// <summary>
        /// 会员优惠金额
        /// </summary>
        public decimal MemberDiscountAmount { get; set; }
        /// <summary>
        /// 会员优惠
        /// </summary>
        public decimal MemberPreferentialAmount { get; set; }
        /// <summary>
        /// 会员价
        /// </summary>
        public decimal MemberPrice { get; set; }
        /// <summary>
        /// 普通折扣
        /// </summary>
        public decimal NormalDiscount { get; set; }
        /// <summary>
        /// 普通折扣金额
        /// </summary>
        public decimal NormalDiscountAmount { get; set; }
        /// <summary>
        /// 其他优惠金额
        /// </summary>
        public decimal OtherPreferentialAmount { get; set; }
        /// <summary>
        /// 赠菜金额
        /// </summary>
        public decimal PresentAmount { get; set; }
        /// <summary>
        /// 特价ID
        /// </summary>
        public uint PriceOfferId { get; set; }
        /// <summary>
        /// 菜品折扣类型
        /// </summary>
        public sbyte PriceType { get; set; }
        /// <summary>
        /// 被替代的菜品ID
        /// </summary>
        public uint ReplacePackageDishId { get; set; }
        /// <summary>
        /// 退菜ID
        /// </summary>
        public uint ReturnOrderDishId { get; set; }
        /// <summary>
        /// 折后价格
        /// </summary>
        public decimal SalePrice { get; set; }
        /// <summary>
        /// 特价优惠菜金额
        /// </summary>
        public decimal SpecialAmount { get; set; }
        /// <summary>
        /// 特价优惠
        /// </summary>
        public decimal SpecialPreferentialAmount { get; set; }
        /// <summary>
        /// 特价价格
        /// </summary>
        public decimal SpecialPrice { get; set; }
        /// <summary>
        /// 外卖赠送ID
        /// </summary>
        public int TakeoutGiftId { get; set; }
        /// <summary>
        /// Requests made on this dish. Each request's OnlineOrderDishId refers back to the owning
        /// dish's OlOrderDishId.
        /// </summary>
        public List<ClientOrderDishRequestModel> Requests { get; set; }
    }
    /// <summary>
    /// A request attached to an ordered dish. Price and count are decimal, so a fractional portion
    /// such as 0.5 can be held.
    /// </summary>
    [Serializable]
    public class ClientOrderDishRequestModel
    {
        /// <summary>
        /// 需求编号
        /// </summary>
        public uint MappingId { get; set; }
        /// <summary>
        /// 所属预订菜品编号
        /// </summary>
        public uint OnlineOrderDishId { get; set; }
        /// <summary>
        /// 需求ID
        /// </summary>
        public uint RequestId { get; set; }
        /// <summary>
        /// 需求名称
        /// </summary>
        public string RequestName { get; set; }
        /// <summary>
        /// 需求价格
        /// </summary>
        public decimal RequestPrice { get; set; }
        /// <summary>
        /// 需求份数
        /// </summary>
        public decimal RequestNum { get; set; }
        /// <summary>
        /// 退需求份数
        /// </summary>
        public decimal ReturnRequestNum { get; set; }
    }
}
