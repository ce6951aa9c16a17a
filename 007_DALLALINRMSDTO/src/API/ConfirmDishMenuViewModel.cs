/*
 * Carries the result of confirming a dish menu across a serialization boundary: an outer object
 * holding the ImageUrlFix string, the OnlineOrderId and a list of nested per-dish rows. Each row
 * holds identifiers, quantity, prices, discount and type codes, image paths and cooking choices.
 * Neither class contains logic, so every value is whatever the filling code set. Every property in
 * both classes carries DataMemberAttribute, so attribute-aware serializers include it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// The outer object is only a container. It has no constructor and no initializers, so a new
    /// instance has a null DishViewList, a null ImageUrlFix and an OnlineOrderId of 0 until the
    /// caller assigns them.
    /// </summary>
    public class ConfirmDishMenuViewModel {
        /// <summary>
        /// Holds one MenuDishViewModel per dish row. It is declared as IList, so any list
        /// implementation can be assigned. An empty list and a null value are both possible and
        /// distinct, so readers should check for null before iterating.
        /// </summary>
        [DataMemberAttribute]
        public IList<MenuDishViewModel> DishViewList { get; set; }

        /// <summary>
        /// This is one string shared by all rows. The per-dish BigImage, MidImage and SmallImage
        /// paths are stored separately on each row, and nothing here combines them.
        /// </summary>
        [DataMemberAttribute]
        public string ImageUrlFix { get; set; }

        /// <summary>
        /// Order-level identifier stored as an int. Each dish row also has its own OnlineOrderId
        /// and OnlineOrderDishId, and nothing in these classes keeps the row values equal to this
        /// one. An unset value reads as 0.
        /// </summary>
        [DataMemberAttribute]
        public int OnlineOrderId { get; set; }

        /// <summary>
        /// One dish line. Identifiers mix long (OrderDishId, DiningOrderId, BelongOrderDishId) and
        /// int (DishId, PackageDishId and others), so copying between them needs a matching type.
        /// Money and quantity fields use decimal, which avoids binary rounding; for example, 0.1m +
        /// 0.2m is exactly 0.3m. Code fields such as IsFreeDish, IsTakeOut, PriceType and
        /// DishProperty are plain ints, so any value outside the documented codes is accepted
        /// without a check. Cookies starts as null.
        /// </summary>
        public class MenuDishViewModel
        {
            //餐饮订单明细标识（确认菜谱时返回）
            [DataMemberAttribute]
            public long OrderDishId { get; set; }

            //菜品标识
            [DataMemberAttribute]
            public int DishId { get; set; }

            //菜品名称
            [DataMemberAttribute]
            public string DishName { get; set; }

            //餐饮订单标识（查询补打餐饮订单明细时返回）
            [DataMemberAttribute]
            public long DiningOrderId { get; set; }

            //折扣率
            [DataMemberAttribute]
            public decimal Discount { get; set; }

            /// <summary>
            /// 需要确认菜品时返回（确认菜谱时必须有此字段，其它业务此字段为0）
            ///   同一个套餐菜品的标识相同（第一道菜品和点菜套餐菜标识相同，后面的套餐菜不等于第一道菜的标识）
            /// </summary>
            [DataMemberAttribute]
            public long BelongOrderDishId { get; set; }

            /// <summary>
            /// 份数
            ///   确认菜谱时返回，作为更新数量操作必须传此字段
            /// </summary>
            [DataMemberAttribute]
            public decimal DishNum { get; set; }

            //标价单价
            [DataMemberAttribute]
            public decimal CookingPrice { get; set; }

            //实际金额
            [DataMemberAttribute]
            public decimal Amount { get; set; }

            //菜品打折使用的单价(注：只有为赠送菜的时候才返回，冻品用到）

            [DataMemberAttribute]
            public decimal DishPrice { get; set; }

            //所属套餐标识（确认菜谱时返回，作为更新数量操作如果传套餐菜则此字段必传）
            [DataMemberAttribute]
            public int PackageDishId { get; set; }

            /// <summary>
            /// 确认菜谱时返回的套餐明细标识
            ///   作为更新数量操作、删除菜品操作使用
            /// </summary>
            [DataMemberAttribute]
            public int ReplacePackageDishId { get; set; }

            //是否赠送菜（确认菜谱时返回，作为更新数量操作传此字段）
            [DataMemberAttribute]
            public int IsFreeDish { get; set; }

            //原始单价
            [DataMemberAttribute]
            public decimal DishPriceOrg { get; set; }

            //加价
            [DataMemberAttribute]
            public decimal DishPriceAdd { get; set; }

            //规格标识（确认菜谱时返回，作为更新数量操作传此字段）
            [DataMemberAttribute]
            public int DishPortionsId { get; set; }

            //是否外卖 1:外卖 0:堂食
            [DataMemberAttribute]
            public int IsTakeOut { get; set; }

            //服务员
            [DataMemberAttribute]
            public int Waiter { get; set; }

            //茶位费
            [DataMemberAttribute]
            public int TeaType { get; set; }

            /// <summary>
            /// 门店出品备注
            /// 确认菜谱时返回，作为更新数量操作传此字段
            ///  1 备菜中  2 可出品  3 已缺货
            /// </summary>
            [DataMemberAttribute]
            public int KitchenRemark { get; set; }

            //PRICE_TYPE
            //1、卡内优惠
            //2、其它优惠
            //3、时价
            //4、范围时价
            //5、开台自动打折
            //6、开台手动打折
            //7、加菜自动打折
            //8、加菜手动打折
            //9、会员设定打折
            //10、加菜买送赠送
            //11、会员开卡赠送优惠券
            //12、会员积分兑换菜品
            //13、会员充值赠送优惠券
            //14、消费满额返折扣券
            //15、会员积分兑优惠券
            //16、会员积分返折扣券
            //17、会员积分返赠金额

            /// <summary>
            /// 加价标识【确认菜谱时返回，更新数量操作时传入该字段】
            /// </summary>
            [DataMemberAttribute]
            public int PriceType { get; set; }

            //DISCOUNT_TYPE（确认菜谱时返回）
            //0、无
            //1、卡内折扣
            //2、现金/签单折扣
            //3、优惠打折
            //4、会员打折
            [DataMemberAttribute]
            public int DiscountType { get; set; }

            /// <summary>
            /// 折扣券标识（确认菜谱时返回）
            /// </summary>
            [DataMemberAttribute]
            public int CouponOfferId { get; set; }

            //点菜单时返回的菜品实际金额（主要用于套餐费用计算）
            [DataMemberAttribute]
            public decimal DishSaleAmount { get; set; }

            //菜品属性（确认菜谱时返回）
            //1、普通菜
            //2、原价赠送菜
            //5、原价称重菜
            //6、原价套餐
            //9、时价菜
            //10、折扣赠送菜
            //12、原价特殊菜
            //13、套餐子明细划菜 该菜不在开台单显示 只做划菜用
            //15、原价称重赠送菜
            [DataMemberAttribute]
            public int DishProperty { get; set; }

            /// <summary>
            /// 会员享受的折扣的百分比（确认菜谱时返回）
            /// </summary>
            [DataMemberAttribute]
            public decimal MemberDiscount { get; set; }

            /// <summary>
            /// 现金维护的折扣的百分比（确认菜谱时返回）
            /// </summary>
            [DataMemberAttribute]
            public decimal NormalDiscount { get; set; }

            /// <summary>
            /// 优惠折扣标识（确认菜谱时返回）
            /// </summary>
            [DataMemberAttribute]
            public int PriceOfferId { get; set; }

            /// <summary>
            /// 会员打折折合下来的优惠券标识
            /// </summary>
            [DataMemberAttribute]
            public int MemberCouponOfferId { get; set; }

            /// <summary>
            /// 大图片路径
            /// </summary>
            [DataMemberAttribute]
            public string BigImage { get; set; }

            /// <summary>
            /// 中图片路径
            /// </summary>
            [DataMemberAttribute]
            public string MidImage { get; set; }

            /// <summary>
            /// 小图路径
            /// </summary>
            [DataMemberAttribute]
            public string SmallImage { get; set; }

            /// <summary>
            /// 菜品做法
            /// </summary>
            [DataMemberAttribute]
            public List<ApiDishCookingViewModel> Cookies { get; set; }

            /// <summary>
            /// 外卖订单菜品标识
            /// </summary>
            [DataMemberAttribute]
            public int OnlineOrderDishId { get; set; }

            /// <summary>
            /// 外卖订单标识
            /// </summary>
            [DataMemberAttribute]
            public int OnlineOrderId { get; set; }
        }
    }
}
