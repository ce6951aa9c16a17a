using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// Bill header row. On a retry it is saved to and read back from JSON, so property names are
    /// part of the file format.
    /// </summary>
    public class BilSaleM_out
    {
        /// <summary>
        /// Each entry becomes one row in the detail table, in list order. The list must not be null
        /// when sent.
        /// </summary>
        public List<BilSaleSps_out> DetailList { get; set; }//明细

        /// <summary>
        /// Each entry becomes one row in the payment table. The list must not be null when sent.
        /// </summary>
        public List<BilSaleFks_out> PayList { get; set; }//付款

        /// <summary>
        /// 交易流水号（POS交易流水号：8位机号+16位时间）： 16位时间不包括[年]
        /// 如：001 年1月05日 10点3分56秒，交易流水：0011005100356
        /// </summary>
        public string XS_BILL { get; set; }

        /// <summary>
        /// 经营主体店编码
        /// </summary>
        public string PSNCODE { get; set; }

        /// <summary>
        /// POS机号（8位）
        /// </summary>
        public string TERMCODE { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string EMPCODE { get; set; }

        /// <summary>
        /// 联盟卡号（没有写空串）
        /// </summary>
        public string SHY_CODE { get; set; }

        /// <summary>
        /// 账单生成时间 （2021-02-04 12:21:15)
        /// </summary>
        public DateTime VALIDTIME { get; set; }


        /// <summary>
        /// 销售时间（2021 - 02 - 04）
        /// </summary>
        public DateTime VALIDDATE { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal SALEAMNT { get; set; }

        /// <summary>
        /// 实收（已支付）金额
        /// </summary>
        public decimal NETSALEAMNT { get; set; }

        /// <summary>
        /// 折扣总金额(优惠金额+赠送金额)
        /// </summary>
        public decimal DISCAMNT { get; set; }

        /// <summary>
        /// 状态（0 未确认、9已确认-录入状态，POS机写数据只允许写9）
        /// </summary>
        public int STATUS { get; set; }

        /// <summary>
        /// 开票总金额（没有开票时写0）
        /// </summary>
        public decimal FP_AMNT { get; set; }

        /// <summary>
        /// 总账日期（2021 - 02 - 04）
        /// </summary>
        public DateTime XSDATE { get; set; }
    }

    /// <summary>
    /// One row per dish. For returned dishes QTY is negative. VALIDDATE is sent with date and time.
    /// </summary>
    public class BilSaleSps_out
    {
        public string XS_BILL { get; set; }
        public int SEQNO { get; set; }//明细序号（1，2，3，4，5，6，…）

        /// <summary>
        /// 条码
        /// </summary>
        public string UPCCODE { get; set; }

        public string STYLE { get; set; }//货品编码

        public System.DateTime VALIDDATE { get; set; }//总账日期（销售汇总日）

        public decimal QTY { get; set; }//销售数量（有退菜时，数量为负数）

        public decimal ACTPRICE { get; set; }//菜品售价（优惠前单价）

        public decimal NETSALEAMNT { get; set; }//实收金额（税后）

        public decimal DISCRATE { get; set; }//现金折扣率（折扣）（若无折扣写0）

        public decimal DISCAMNT { get; set; }//现金折扣额（金额）= 反结账价格 + 优惠金额 + 赠送金额（若无折扣写0）

        public decimal SS_AMNT { get; set; }//视损金额
    }

    /// <summary>
    /// One row per payment kind. PAYCODE is 01 for cash, 02 for store card, 04 for WeChat, 03 for
    /// Alipay, 05 for other and 99 for the closing zero-amount row.
    /// </summary>
    public class BilSaleFks_out
    {
        public string XS_BILL { get; set; }

        /// <summary>
        /// 支付方式序号（1，2，3，4，）
        /// </summary>
        public int MAXSEQNO { get; set; }

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public string PAYCODE { get; set; }

        /// <summary>
        /// 收款金额
        /// </summary>
        public decimal PAYAMNT { get; set; }
    }
}
