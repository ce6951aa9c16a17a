using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using Garlavex.Framework.Common;

using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 结算估清记录集合
    /// </summary>
    [Serializable]
    public class ShiftPatternList
    {
        /// <summary>
        /// Starts with an empty list, so a new instance never has a null List. The setter can still
        /// assign null later.
        /// </summary>
        public ShiftPatternList()
        {
            List = new List<SettlementEstimatedPayInfo>();
        }
        /// <summary>
        /// The setter allows the whole list to be replaced, including with null.
        /// </summary>
        public List<SettlementEstimatedPayInfo> List { get; set; }
    }
    /// <summary>
    /// 交班交接
    /// </summary>
    public class ConsumptionShitfExchangeDTO
    {
        /// <summary>
        /// 消费id
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 计算机ID
        /// </summary>
        public int ComputerId { get; set; }

        /// <summary>
        /// 结账单ID
        /// </summary>
        public long SettlementLogId { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public int OperatorId { get; set; }

        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 原服务费
        /// </summary>
        public decimal SourceServiceFee { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceFee { get; set; }

        /// <summary>
        /// 要付金额
        /// </summary>
        public decimal NeedPayAmount { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumptionAmount { get; set; }

        /// <summary>
        /// 特殊赠送金额
        /// </summary>
        public decimal SpecailPreferentialAmount { get; set; }

        /// <summary>
        /// 会员优惠金额
        /// </summary>
        public decimal MemberPreferentialAmount { get; set; }

        /// <summary>
        /// 折扣优惠金额
        /// </summary>
        public decimal PreferentialAmount { get; set; }

        /// <summary>
        /// 其他优惠金额
        /// </summary>
        public decimal OtherPreferentialAmount { get; set; }

        /// <summary>
        /// 总优惠金额
        /// </summary>
        public decimal PresentAmount { get; set; }

        /// <summary>
        /// 原补齐最低消费
        /// </summary>
        public decimal SourceFillMinimumCharge { get; set; }

        /// <summary>
        /// 补齐最低消费
        /// </summary>
        public decimal FillMinimumCharge { get; set; }

        /// <summary>
        /// 手动减免费用
        /// </summary>
        public decimal ManualCutMoney { get; set; }

        /// <summary>
        /// 小费
        /// </summary>
        public decimal SmallAmount { get; set; }

        /// <summary>
        /// 账单日
        /// </summary>
        public System.DateTime BillDate { get; set; }

        /// <summary>
        /// 是否空消费
        /// </summary>
        public int IsEmptyConsumption { get; set; }

        /// <summary>
        /// 开票金额
        /// </summary>
        public decimal InvoiceMoney { get; set; }

        /// <summary>
        /// 客人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 班段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }

        /// <summary>
        /// 反结算次数
        /// </summary>
        public int ReSettleCount { get; set; }

        /// <summary>
        /// 优惠方案ID
        /// </summary>
        public int DiscountSchemeId { get; set; }
    }


    /// <summary>
    /// 交班交接-结算付款记录
    /// </summary>
    public class ConsumptionPaymentShitfExchangeDTO
    {
        /// <summary>
        /// 付款类型ID
        /// </summary>
        public int PaymentTypeId { get; set; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal PaymentMoney { get; set; }

        /// <summary>
        /// 消费ID
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 实际收入
        /// </summary>
        public decimal ActualIncome { get; set; }

        /// <summary>
        /// 定额券编号
        /// </summary>
        public int FixedTicketNumber { get; set; }

        /// <summary>
        /// 本金
        /// </summary>
        public decimal PrincipalAmount { get; set; }
    }


    /// <summary>
    /// 交班交接-顾客账单
    /// </summary>
    public class DiningOrderShitfExchangeDTO
    {
        /// <summary>
        /// 顾客账单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 消费ID
        /// </summary>
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 账单类型
        /// </summary>
        public int SnackType { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 男人数
        /// </summary>
        public int ManPeopleNum { get; set; }

        /// <summary>
        /// 女人数
        /// </summary>
        public int LadyPeopleNum { get; set; }

        /// <summary>
        /// 台位ID
        /// </summary>
        public int DiningTableId { get; set; }

        /// <summary>
        /// 台位名称
        /// </summary>
        public string DiningTableName { get; set; }

        /// <summary>
        /// 是否空消费
        /// </summary>
        public int IsEmptyConsumption { get; set; }

        /// <summary>
        /// 是否主单
        /// </summary>
        public int IsMain { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public int GroupSerial { get; set; }
    }


    /// <summary>
    /// 交班交接-账单菜式
    /// </summary>
    public class OrderDishShitfExchangeDTO
    {
        /// <summary>
        /// 点菜标识ID
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        /// 顾客账单ID
        /// </summary>
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 菜式ID
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 菜式名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 菜式实际成本价
        /// </summary>
        public decimal ActualCookingPrice { get; set; }

        /// <summary>
        /// 菜式类型
        /// </summary>
        public int DishProperty { get; set; }

        /// <summary>
        /// 退菜数量
        /// </summary>
        public decimal DishReturnCount { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal DishPrice { get; set; }

        /// <summary>
        /// 套餐标识
        /// </summary>
        public int IsFreeDish { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal DishNum { get; set; }

        /// <summary>
        /// 所属菜式标识
        /// </summary>
        public long BelongOrderDishId { get; set; }

        /// <summary>
        /// 相关退餐菜式标识
        /// </summary>
        public long ReturnOrderDishId { get; set; }

        /// <summary>
        /// 退菜原因
        /// </summary>
        public string DishReturnReason { get; set; }

        /// <summary>
        /// 菜式赠送原因
        /// </summary>
        public string DishPresentReason { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }

        /// <summary>
        /// 创建者ID
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// 菜品销售金额
        /// </summary>
        public decimal DishSaleAmount { get; set; }

        /// <summary>
        /// 菜品原价金额
        /// </summary>
        public decimal DishOrgSaleAmount { get; set; }

        /// <summary>
        /// 菜品赠送金额
        /// </summary>
        public decimal DishPresentAmount { get; set; }

        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 折扣方案ID
        /// </summary>
        public int DiscountSchemeId { get; set; }

        /// <summary>
        /// 实际收入
        /// </summary>
        public decimal ActualIncome { get; set; }
    }



    /// <summary>
    /// 交班交接-会员充值记录
    /// </summary>
    public class MemberRechargeShitfExchangeDTO
    {
        /// <summary>
        /// 充值标识ID
        /// </summary>
        public int RechargeId { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// 计算机ID
        /// </summary>
        public int ComputerId { get; set; }

        /// <summary>
        /// 结账单ID
        /// </summary>
        public int SettlementLogId { get; set; }

        /// <summary>
        /// 充值类型
        /// </summary>
        public int RechargeType { get; set; }

        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal PresentMoney { get; set; }

        /// <summary>
        /// 售卡余额
        /// </summary>
        public decimal CostMoney { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// 交班交接-会员充值付款记录
    /// </summary>
    public class MemberRechargePaymentShitfExchangeDTO
    {
        /// <summary>
        /// 付款类型ID
        /// </summary>
        public int PaymentTypeId { get; set; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal PaymentMoney { get; set; }

        /// <summary>
        /// 充值标识ID
        /// </summary>
        public int RechargeId { get; set; }
    }

    /// <summary>
    /// 交班交接-预订付款记录
    /// </summary>
    public class BookOrderPaymentShitfExchangeDTO
    {
        /// <summary>
        /// 预订付款ID
        /// </summary>
        public long PaymentId { get; set; }

        /// <summary>
        /// 是否退款
        /// </summary>
        public int IsReturn { get; set; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal PaymentMoney { get; set; }

        /// <summary>
        /// 创建者ID
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// 计算机ID
        /// </summary>
        public int ComputerId { get; set; }

        /// <summary>
        /// 结账单ID
        /// </summary>
        public int SettlementLogId { get; set; }

        /// <summary>
        /// 付款方式ID
        /// </summary>
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// 交班交接-数据交接
    /// </summary>
    public class SettlementDataDTO
    {
        /// <summary>
        /// 消费列表
        /// </summary>
        public List<ConsumptionShitfExchangeDTO> ListConsumption { get; set; }

        /// <summary>
        /// 结算记录列表
        /// </summary>
        public List<ConsumptionPaymentShitfExchangeDTO> ListConsumptionPayment { get; set; }

        /// <summary>
        /// 账单列表
        /// </summary>
        public List<DiningOrderShitfExchangeDTO> ListDiningOrder { get; set; }

        /// <summary>
        /// 菜品列表
        /// </summary>
        public List<OrderDishShitfExchangeDTO> ListOrderDish { get; set; }

        /// <summary>
        /// 近半年三方外卖统计（判断是否要显示三方统计页面）
        /// </summary>
        public List<TakeoutStatisticsModel> TakeoutStatistics { get; set; }
        /// <summary>
        /// 最后结账单ID
        /// </summary>
        public long LastSettlementLogId { get; set; }
    }

    /// <summary>
    /// The fields are named in database column style, unlike the other classes here. Renaming them
    /// can break any mapping that matches by column name.
    /// </summary>
    public class TakeoutStatisticsModel
    {
        /// <summary>
        /// 消费标识
        /// </summary>
        public long consumption_id { get; set; }

        /// <summary>
        /// 电话外卖费用
        /// </summary>
        public decimal tel_delivery_fee { get; set; }

        /// <summary>
        /// 微信外卖费用
        /// </summary>
        public decimal wx_delivery_fee { get; set; }

        /// <summary>
        /// 饿了么外卖费用
        /// </summary>
        public decimal elm_delivery_fee { get; set; }

        /// <summary>
        /// 美团外卖费用
        /// </summary>
        public decimal mt_delivery_fee { get; set; }

        /// <summary>
        /// 外卖消费方式
        /// </summary>
        public int third_takeout_type { get; set; }

        /// <summary>
        /// 电话外卖优惠费用
        /// </summary>
        public decimal tel_coupon_amt { get; set; }

        /// <summary>
        /// 微信外卖优惠费用
        /// </summary>
        public decimal wx_coupon_amt { get; set; }
        /// <summary>
        /// 饿了么外卖优惠费用
        /// </summary>
        public decimal elm_coupon_amt { get; set; }

        /// <summary>
        /// 美团外卖优惠费用
        /// </summary>
        public decimal mt_coupon_amt { get; set; }

        /// <summary>
        /// 消费实付金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 饿了么-抽佣金额
        /// </summary>
        public decimal elm_commision_amt { get; set; }

        /// <summary>
        /// 美团-抽佣金额
        /// </summary>
        public decimal mt_commision_amt { get; set; }

        /// <summary>
        /// 饿了么-医保扣合计
        /// </summary>
        public decimal elm_settle_amount { get; set; }

        /// <summary>
        /// 饿了么-承担费用
        /// </summary>
        public decimal elm_settle_amount1 { get; set; }

        /// <summary>
        /// 饿了么-补贴费合计
        /// </summary>
        public decimal elm_settle_amount2 { get; set; }

        /// <summary>
        /// 饿了么-商家代金券
        /// </summary>
        public decimal elm_product_amount { get; set; }

        /// <summary>
        /// 美团-医保扣合计
        /// </summary>
        public decimal mt_settle_amount { get; set; }

        /// <summary>
        /// 美团-承担费用
        /// </summary>
        public decimal mt_settle_amount1 { get; set; }

        /// <summary>
        /// 美团-补贴费合计
        /// </summary>
        public decimal mt_settle_amount2 { get; set; }
        /// <summary>
        /// 美团-商家代金券
        /// </summary>
        public decimal mt_product_amount { get; set; }
    }
}
