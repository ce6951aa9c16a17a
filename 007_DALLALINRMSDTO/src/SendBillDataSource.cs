using System;
using System.Drawing;

namespace DALLALIN.RMS.DTO {
    /// <summary>
    /// Data for printing a delivery bill. It holds staff, table, customer, charges, member card and
    /// takeaway details.
    /// </summary>
    [Serializable]
    public class SendBillDataSource : BaseDataSource {
        //报表打印数据类
        /// <summary>
        /// 流水号
        /// </summary>
        public String TranFlowNo { get; set; }
        /// <summary>
        /// 服务员工号
        /// </summary>
        public String WaiterNo { get; set; }
        /// <summary>
        /// 服务员名称
        /// </summary>
        public String WaiterName { get; set; }
        /// <summary>
        /// 收银员工号
        /// </summary>
        public String CashierNo { get; set; }
        /// <summary>
        /// 收银员名称
        /// </summary>
        public String CashierName { get; set; }
        /// <summary>
        /// 点菜员工号
        /// </summary>
        public String OrderDisher { get; set; }
        /// <summary>
        /// 点菜员名称
        /// </summary>
        public String OrderDisherName { get; set; }
        /// <summary>
        /// 送餐员工号
        /// </summary>
        public String SendManNo { get; set; }
        /// <summary>
        /// 送餐员名称
        /// </summary>
        public String SendManName { get; set; }
        /// <summary>
        /// 开饭时间
        /// </summary>
        public DateTime OpenTableTime { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        public DateTime SettleTime { get; set; }
        /// <summary>
        /// 台位号
        /// </summary>
        public String TableName { get; set; }
        /// <summary>
        /// 账单号
        /// </summary>
        public String OpenTableNo { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public Decimal PersonNum { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public String CustomerAddr { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public String CustomerName { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public String CustomerPhone { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public String CustomerMessage { get; set; }
        /// <summary>
        /// 自动找零内容
        /// </summary>
        public String AutoText { get; set; }
        /// <summary>
        /// 商户名称
        /// </summary>
        public String MerchantName { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public String BrandNo { get; set; }
        /// <summary>
        /// 外卖类型
        /// </summary>
        public String SnackBillType { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public Decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public Decimal ServiceCost { get; set; }
        /// <summary>
        /// 是否免收服务费
        /// </summary>
        public Boolean IsFreeServiceCost { get; set; }
        /// <summary>
        /// 低消补收
        /// </summary>
        public Decimal FillMinimumChargeCost { get; set; }
        /// <summary>
        /// 是否免补低消
        /// </summary>
        public Boolean IsFreeFillMinimumChargeCost { get; set; }
        /// <summary>
        /// 超时占台费
        /// </summary>
        public Decimal TimeOutCost { get; set; }
        /// <summary>
        /// 其它费用
        /// </summary>
        public Decimal OtherCost { get; set; }
        /// <summary>
        /// 总优惠金额
        /// </summary>
        public Decimal TotalDiscountAmount { get; set; }
        /// <summary>
        /// 账单折扣优惠
        /// </summary>
        public Decimal BillDiscount { get; set; }
        /// <summary>
        /// 手动抹数
        /// </summary>
        public Decimal ManualCutMoney { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public Decimal ConsumptionAmount { get; set; }
        /// <summary>
        /// 免单金额
        /// </summary>
        public Decimal FreeAmount { get; set; }
        /// <summary>
        /// 抹分金额
        /// </summary>
        public Decimal SmallAmount { get; set; }
        /// <summary>
        /// 实付金额
        /// </summary>
        public Decimal ShowPayAmount { get; set; }
        /// <summary>
        /// 定金
        /// </summary>
        public Decimal BookMoney { get; set; }
        /// <summary>
        /// 定金退款
        /// </summary>
        public Decimal BookMoneyRefund { get; set; }
        /// <summary>
        /// 会员卡编号
        /// </summary>
        public Int32 MemberCardId { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public String VipName { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public String VipCardNo { get; set; }
        /// <summary>
        /// 会员电话
        /// </summary>
        public String VipPhone { get; set; }
        /// <summary>
        /// 本次积分
        /// </summary>
        public Decimal CardScroe { get; set; }
        /// <summary>
        /// 剩余总积分
        /// </summary>
        public Decimal CardTotolScroe { get; set; }
        /// <summary>
        /// 剩余余额
        /// </summary>
        public Decimal CardLeftAmount { get; set; }
        /// <summary>
        /// 已开发票金额
        /// </summary>
        public Decimal InvoiceMoney { get; set; }
        /// <summary>
        /// 二维码图片
        /// </summary>
        public Bitmap Picture { get; set; }
        /// <summary>
        /// 打印总份数
        /// </summary>
        public Int32 PrintCount { get; set; }
        /// <summary>
        /// 扩展标题
        /// </summary>
        public String ExtendTitle { get; set; }
        /// <summary>
        /// 外卖取餐码.
        /// </summary>
        public String TakeoutNo {
            get;
            set;
        }
        /// <summary>
        /// 外卖长流水号.
        /// </summary>
        public String TakeoutLongNo {
            get;
            set;
        }

        /// <summary>
        /// 外卖来源.
        /// </summary>
        public String TakeoutSource {
            get;
            set;
        }

        /// <summary>
        /// 订单创建时间.
        /// </summary>
        public DateTime TakeoutCreatedOn {
            get;
            set;
        }

        /// <summary>
        /// 期望送达时间.
        /// </summary>
        public String ExpectedArrival {
            // The expected arrival time is kept as text, not as a DateTime, so it is printed as
            // given.
            get;
            set;
        }

        /// <summary>
        /// 外卖账单一维码.
        /// </summary>
        public String TakeoutBarCode {
            get;
            set;
        }

        /// <summary>
        /// 美团配送码.
        /// </summary>
        public String MeiTuanBarCode {
            get;
            set;
        }

        /// <summary>
        /// 饿了么配送码.
        /// </summary>
        public String ElemeBarCode {
            get;
            set;
        }

        /// <summary>
        /// 自取方式.
        /// </summary>
        public String SelfTakenMethod {
            get;
            set;
        }
    }
}
