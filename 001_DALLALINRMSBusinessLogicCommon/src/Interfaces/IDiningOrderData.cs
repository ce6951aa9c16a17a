using System;

namespace DALLALIN.RMS.BusinessLogicCommon.Interfaces
{
    /// <summary>
    /// Contract for one table's order within a whole bill. With several tables, the main order has
    /// IsMain greater than 1, equal to the table count, and each table has its GroupSerial
    /// position. The Source fee fields keep the scan-to-order values beside the current ServiceFee,
    /// TakeoutDeliveryFee and FillMinimumCharge, so later changes to the current fees leave the
    /// originals intact. Amounts are decimal; OrderProperty, OrderSource and SelfTaken are plain
    /// int codes.
    /// </summary>
    public interface IDiningOrderData
    {
        /// <summary>
        ///     点菜id
        /// </summary>
        int OrderId { get; set; }
        /// <summary>
        /// 整单id
        /// </summary>
        int WholeBillId { get; set; }
        /// <summary>
        /// 桌台流水号 年月日时分秒+桌台id的整列转成64进制
        /// </summary>
        string SerialNumber { get; set; }
        /// <summary>
        /// 是否主单号，大于1是桌台主单号，多桌时，下面 有几桌
        /// </summary>
        int IsMain { get; set; }
        /// <summary>
        /// 桌台Id
        /// </summary>
        int DiningTableId { get; set; }
        /// <summary>
        /// 点菜备注
        /// </summary>
        string DiningRemark { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        int PeopleNum { get; set; }
        /// <summary>
        /// 多桌时，此桌台属于主单中第几桌
        /// </summary>
        int GroupSerial { get; set; }
        /// <summary>
        /// 菜品原价（折扣前，折让前的金额）
        /// </summary>
        decimal DishSaleAmount { get; set; }
        /// <summary>
        /// 扫码点单时原始的服务费
        /// </summary>
        decimal SourceServiceFee { get; set; }
        /// <summary>
        /// 服务费，无服务费为0
        /// </summary>
        decimal ServiceFee { get; set; }
        /// <summary>
        /// 打包费
        /// </summary>
        decimal TakeoutDeliveryFee { get; set; }
        /// <summary>
        /// 扫码点单时原始打包费用
        /// </summary>
        decimal SourceTakeoutDeliveryFee { get; set; }
        /// <summary>
        /// 扫码点单时，原始的起送费
        /// </summary>
        decimal SourceFillMinimumCharge { get; set; }
        /// <summary>
        /// 起送费
        /// </summary>
        decimal FillMinimumCharge { get; set; }
        /// <summary>
        /// 此方案结了多少次
        /// </summary>
        int RepaymentCount { get; set; }
        /// <summary>
        /// 会员Id
        /// </summary>
        int MemberId { get; set; }
        /// <summary>
        /// 会员卡id
        /// </summary>
        int MemberCardId { get; set; }
        /// <summary>
        /// 最低消费折算成零头价格
        /// </summary>
        decimal SmallAmount { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        decimal NeedPayAmount { get; set; }
        /// <summary>
        /// 是否为小吃 0 不是 1是
        /// </summary>
        int SnackType { get; set; }
        /// <summary>
        /// 菜单内容类型(E:特价 H:宴会 S:普通 P:自定义标准 R：合菜)，默认 null 或 H
        /// </summary>
        int ContentType { get; set; }
        /// <summary>
        /// 是否打包 0还要堂吃 1打包
        /// </summary>
        int SelfTaken { get; set; }
        /// <summary>
        /// 1点餐宝 2手点 3收银 4服务员帮点
        /// </summary>
        int OrderPlatform { get; set; }
        /// <summary>
        /// 1微信 2支付宝 3PAD 4扫码点单 5扫码外带 6抖音 7美团 8百度（OrderSource）
        /// </summary>
        int OrderSource { get; set; }
        /// <summary>
        /// 点餐宝打印order的打印次数
        /// </summary>
        int ReadypayPrintCount { get; set; }
        /// <summary>
        /// 点菜数量
        /// </summary>
        int OrderDishCount { get; set; }
        /// <summary>
        /// 低消金额
        /// </summary>
        decimal MinimumCharge { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        decimal ManualCutMoney { get; set; }
        /// <summary>
        /// 结账金额
        /// </summary>
        decimal ShareCutMoney { get; set; }
        /// <summary>
        /// 整单满减 DiningOrderLog
        /// </summary>
        decimal FullCutAmount { get; set; }
        /// <summary>
        /// 消费类型0普通消费 1反结账订单 2换台点菜订单 3并单点菜订单 4茶位费 5 包间费
        /// </summary>
        int OrderProperty { get; set; }
        /// <summary>
        /// 当时的营业时段
        /// </summary>
        int BusinessTimespanId { get; set; }
        /// <summary>
        /// 当时的业务日期
        /// </summary>
        DateTime BusinessDate { get; set; }
        /// <summary>
        /// 是否是空消费 0 不是 null和其他就是
        /// </summary>
        int IsEmptyConsumption { get; set; }
        /// <summary>
        /// 多桌下，多消费的桌台流水号
        /// </summary>
        int VirtualTableSerial { get; set; }
        /// <summary>
        /// 点菜中的原始金额 特价菜记特价原价
        /// </summary>
        decimal DishOrgSaleAmount { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        decimal ConsumptionAmount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        decimal DiscountAmount { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        decimal PresentAmount { get; set; }

        /// <summary>
        /// 特价优惠金额
        /// </summary>
        decimal SpecialPreferentialAmount { get; set; }
        /// <summary>
        /// 会员优惠金额
        /// </summary>
        decimal MemberPreferentialAmount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        decimal Discount { get; set; }

        #region 可能删除的字段

        /// <summary>
        /// 其它优惠金额
        /// </summary>
        decimal OtherPreferentialAmount { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        decimal ReturnDishAmount { get; set; }
        #endregion
    }
}
