using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Booking request sent from the POS. It is Serializable, so renaming or retyping fields breaks
    /// stored or transmitted copies.
    /// </summary>
    [Serializable]
    public class PosBookPModel
    {
        /// <summary>
        /// Both lists start empty, so callers can add tables and dishes without a null check. A
        /// deserializer or caller can still assign null.
        /// </summary>
        public PosBookPModel()
        {
            Dishes = new List<ClientOrderDishModel>();
            // Table ids are uint, matching OnlineOrderId and the other uint ids in this model.
            Tables = new List<uint>();
        }
        /// <summary>
        /// 预定编号
        /// </summary>
        public uint OnlineOrderId { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 客户类型,0-散客,1-会员,2-储值卡
        /// </summary>
        public int UserType { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 性别,1-男,0-女
        /// </summary>
        public int Gender { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string RealName { get; set; }
        /// <summary>
        /// 到店时间
        /// </summary>
        public string ExpectedArrivalTime { get; set; }
        /// <summary>
        /// 时段ID
        /// </summary>
        public uint BusinessTimespanId { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public uint PeopleNum { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string UserRemark { get; set; }
        /// <summary>
        /// 预定后保留时间
        /// </summary>
        public int ReserveTime { get; set; }
        /// <summary>
        /// 业务员ID
        /// </summary>
        public uint SalesmanId { get; set; }
        /// <summary>
        /// 付款方式ID
        /// </summary>
        public uint PaymentPatternId { get; set; }
        /// <summary>
        /// 订金
        /// </summary>
        public decimal Deposit { get; set; }
        /// <summary>
        /// 餐台列表
        /// </summary>
        public List<uint> Tables { get; set; }
        /// <summary>
        /// 券的总额
        /// </summary>
        public decimal NeedPayAmount { get; set; }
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
        ///  手动抹零金额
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
        /// 营业日
        /// </summary>
        public string BusinessDate { get; set; }
        /// <summary>
        /// 终端ID
        /// </summary>
        public int TerminalId { get; set; }
        /// <summary>
        /// 操作员ID
        /// </summary>
        public int OperatorId { get; set; }
        /// <summary>
        /// 预定点的菜
        /// </summary>
        public List<ClientOrderDishModel> Dishes { get; set; }

    }
}
