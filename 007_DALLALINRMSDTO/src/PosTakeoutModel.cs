using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Takeout order submitted from the POS. It has the same money fields as PosBookPModel, plus
    /// address, delivery and FullCutAmount. Unlike the booking model, UserId is a uint here, so
    /// converting between the two needs a cast.
    /// </summary>
    [Serializable]
    public class PosTakeoutModel
    {
        /// <summary>
        /// Dishes starts empty, so callers can add to it directly.
        /// </summary>
        public PosTakeoutModel()
        {
            Dishes = new List<ClientOrderDishModel>();
        }
        /// <summary>
        /// 客户类型ID
        /// </summary>
        public OrderUserType UserType { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public uint UserId { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName { get; set; }
        /// <summary>
        /// 送餐地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 外卖预计送餐时间
        /// </summary>
        public string ExpectedArrival { get; set; }
        /// <summary>
        /// 性别,1-男,0-女
        /// </summary>
        public int Gender { get; set; }
        /// <summary>
        /// 外卖配送员ID
        /// </summary>
        public uint DeliverymanId { get; set; }
        /// <summary>
        /// 是否自取
        /// </summary>
        public bool SelfTaken { get; set; }
        /// <summary>
        /// 是否需要发票
        /// </summary>
        public bool RequireInvoice { get; set; }
        /// <summary>
        /// 外卖减免二维码ID
        /// </summary>
        public uint TakeoutDeductionId { get; set; }
        /// <summary>
        /// 客户备注
        /// </summary>
        public string UserRemark { get; set; }
        /// <summary>
        /// 操作员ID
        /// </summary>
        public uint OperatorId { get; set; }
        /// <summary>
        /// 券汇总金额
        /// </summary>
        public decimal NeedPayAmount { get; set; }//券汇总金额
        /// <summary>
        /// 消费
        /// </summary>
        public decimal ConsumptionAmount { get; set; }
        /// <summary>
        /// 菜品折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// 菜品消费
        /// </summary>
        public decimal DishOrgSaleAmount { get; set; }
        /// <summary>
        /// 菜品实际销售
        /// </summary>
        public decimal DishSaleAmount { get; set; }
        /// <summary>
        /// 手动补最低消费
        /// </summary>
        public decimal FillMinimumCharge { get; set; }
        /// <summary>
        /// 手动抹零金额
        /// </summary>
        public decimal ManualCutMoney { get; set; }
        /// <summary>
        /// 会员优惠金额
        /// </summary>
        public decimal MemberPreferentialAmount { get; set; }
        /// <summary>
        /// 系统补最低消费
        /// </summary>
        public decimal MinimumCharge { get; set; }
        /// <summary>
        /// 其他优惠金额
        /// </summary>
        public decimal OtherPreferentialAmount { get; set; }
        /// <summary>
        /// 总优惠金额
        /// </summary>
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal PresentAmount { get; set; }
        /// <summary>
        /// 退菜金额
        /// </summary>
        public decimal ReturnDishAmount { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceFee { get; set; }
        /// <summary>
        /// 小计金额
        /// </summary>
        public decimal SmallAmount { get; set; }
        /// <summary>
        /// 原始补最低消费
        /// </summary>
        public decimal SourceFillMinimumCharge { get; set; }
        /// <summary>
        /// 原始服务费
        /// </summary>
        public decimal SourceServiceFee { get; set; }
        /// <summary>
        /// 特价优惠
        /// </summary>
        public decimal SpecialPreferentialAmount { get; set; }
        /// <summary>
        /// 是否已经使用会员特价
        /// </summary>
        public sbyte UsedMemberDiscount { get; set; }
        /// <summary>
        /// 卡序号
        /// </summary>
        public int CardId { get; set; }
        /// <summary>
        /// 点的菜
        /// </summary>
        public List<ClientOrderDishModel> Dishes { get; set; }
        /// <summary>
        /// 满减优惠额
        /// </summary>
        public decimal FullCutAmount { get; set; }
        
    }
    /// <summary>
    /// Takeout order returned to the client. Dishes is not initialized and may be null.
    /// </summary>
    [Serializable]
    public class ResponseTakeoutOrderData
    {
        public OlOnlineOrderInfo Order { get; set; }
        public List<OrderDishView> Dishes { get; set; }
        public OlTakeoutInfo Takeout { get; set; }

    }
}
