using System;

using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 对应小程序的DishCarModel
    /// </summary>
    [Serializable]
    public class OnlineOrderDishModel
    {
        /// <summary>
        /// 在线点菜的OrderDishId, 也是菜订单的Id
        /// </summary>
        public uint OlOrderDishId { get; set; }

        /// <summary>
        /// 菜的Id
        /// </summary>
        public uint DishId { get; set; }

        /// <summary>
        /// 菜名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 属于哪个菜的配菜
        /// </summary>
        public uint BelongOrderDishId { get; set; }

        /// <summary>
        /// 菜包的菜Id
        /// </summary>
        public uint PackageDishId { get; set; }

        /// <summary>
        /// 替换的菜包的菜Id。 如果是替换一个菜包中的菜, 那么就是被替换的菜的PackgeDishId
        /// </summary>
        public uint ReplacePackageDishId { get; set; }

        /// <summary>
        /// 在线订单的Id
        /// </summary>
        public uint OlOrderId { get; set; }

        /// <summary>
        /// 计价单位的Id
        /// </summary>
        public uint UnitId { get; set; }

        /// <summary>
        /// 菜属性
        /// </summary>
        public sbyte DishProperty { get; set; }

        /// <summary>
        /// 菜数量
        /// </summary>
        public decimal DishNum { get; set; }

        /// <summary>
        /// 赠送种类
        /// 0没有赠菜，正常商品 1消费有礼的赠菜 2消费有礼的换购菜 3营销活动里的赠菜, 待商议
        /// </summary>
        public sbyte FreeType { get; set; }

        /// <summary>
        /// 是作为赠菜的优惠券Id
        /// </summary>
        public uint TicketId { get; set; }

        /// <summary>
        /// 茶位费的计算方式。 0（默认）：按照菜的数量, 1 按来就餐人数
        /// </summary>
        public sbyte TeaType { get; set; }

        /// <summary>
        /// 标记菜品打包类型: 0：默认堂食 1：打包
        /// </summary>
        public int IsTakeaway { get; set; }

        /// <summary>
        /// 菜价
        /// </summary>
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 是否等叫号， 0：正常菜， 1：等叫号菜
        /// </summary>
        public sbyte IsWaitCallUp { get; set; }

        /// <summary>
        /// 用作点菜或者菜加减的对象，
        /// </summary>
        /// <param name="baseDish"></param>
        /// <returns></returns>
        public OrderDishViewModel Convert(DishInfo baseDish)
        {
            // Builds a fresh view model for ordering or changing a dish quantity; only the fields
            // set here are copied, so all other members keep the view model's own defaults.
            OrderDishViewModel vDish = new OrderDishViewModel();
            vDish.DiningOrderId = this.OlOrderId; //只是一个对象时用不上打印
            vDish.BelongOrderDishId = this.BelongOrderDishId; // 不会有餐位费, 顾无大碍.
            vDish.CookingPrice = 0;
            // The unsigned ids are cast to int without a check, so a value above int.MaxValue
            // wraps to a negative id.
            vDish.DishId = (int)this.DishId;
            vDish.DishName = this.DishName;  // 菜的名称需要替换
            vDish.DishNum = this.DishNum;
            vDish.DishPortionsId = (int)this.UnitId;
            vDish.DishPriceOrg = 0; // 原价貌似没有啥用
            vDish.DishProperty = this.DishProperty;
            // With no base dish the weight flag falls back to 1. Otherwise a base value of 0 maps
            // to 1 and any other value maps to 2.
            vDish.IsConfirmWeight = baseDish == null ? (sbyte)1 : (baseDish.IsConfirmWeight == 0 ? (sbyte)1 : (sbyte)2);
            vDish.OrderDishId = (int)this.OlOrderDishId;
            vDish.PackageDishId = (int)this.PackageDishId;
            vDish.ReplacePackageDishId = (int)this.ReplacePackageDishId;
            // The discount is fixed at 100 here, and the cooking price and original price are
            // zeroed above.
            vDish.Discount = 100; // 折扣
            vDish.TeaType = this.TeaType;
            // A null base dish gives empty strings, so callers never see null for the serial or
            // the second name.
            vDish.DishSerial = baseDish == null ? string.Empty : baseDish.DishSerial;
            vDish.DishName2 = baseDish == null ? string.Empty : baseDish.DishName2;

            // Only for tea type 3 is the online sale price copied into every price field. For
            // example, a SalePrice of 12.50 makes DishPrice, DishPriceOrg, SalePrice, MemberPrice
            // and SpecialPrice all 12.50, and the coupon, price type and offer links are cleared.
            if (vDish.TeaType == 3) // 特殊菜价
            {
                // This chained assignment also overwrites the DishPriceOrg of 0 that was set
                // earlier in this method.
                vDish.DishPrice = vDish.DishPriceOrg = vDish.SalePrice = vDish.MemberPrice = vDish.SpecialPrice = this.SalePrice;
                vDish.MemberCouponOfferId = 0;
                vDish.PriceType = 0;
                vDish.PriceOfferId = 0;
            }

            // The int takeaway flag passes through unchanged, with 0 for dine-in and 1 for
            // takeaway.
            vDish.IsTakeOut = this.IsTakeaway;

            return vDish;
        }
    }

    /// <summary>
    /// 对应微信小程序中的RequestMappingModel
    /// </summary>
    [Serializable]
    public class OnlineOrderDishRequestMappingModel
    {
        public OnlineOrderDishRequestMappingModel()
        {
        }

        /// <summary>
        /// 做法编号
        /// </summary>
        public uint MappingId { get; set; }

        /// <summary>
        /// 菜的OrderDishId, 也是菜订单的Id
        /// </summary>
        public uint OnlineOrderDishId { get; set; }

        /// <summary>
        /// 做法Id
        /// </summary>
        public uint RequestId { get; set; }

        /// <summary>
        /// 做法名称
        /// </summary>
        public string RequestName { get; set; }

        /// <summary>
        /// 做法价格
        /// </summary>
        public decimal? RequestPrice { get; set; }

        /// <summary>
        /// 做法数量
        /// </summary>
        public decimal? RequestNum { get; set; }

        /// <summary>
        /// 转换成OrderDishRequestMappingInfo对象
        /// </summary>
        /// <returns></returns>
        public OrderDishRequestMappingInfo ConvertToOnlineOrderDishRequestMappingModel()
        {
            // Each call draws a new snowflake MappingId and ignores this.MappingId, so converting
            // the same request twice gives two mappings with different ids.
            return new OrderDishRequestMappingInfo()
            {
                MappingId = SnowFlakeUtil.GetId(),
                OrderDishId = (int)this.OnlineOrderDishId,
                RequestId = (int)this.RequestId,
                RequestName = this.RequestName,
                RequestNum = this.RequestNum ?? 0M,
                RequestPrice = this.RequestPrice ?? 0M,
                ReturnRequestNum = 0M //新增做法,把退菜数量定位为0
            };
        }
    }
}
