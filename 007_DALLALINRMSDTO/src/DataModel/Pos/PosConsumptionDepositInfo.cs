using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_consumption_deposit表的实体类：消费定金记录（列与ConsumptionDepositData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_consumption_deposit")]
    public class PosConsumptionDepositInfo : Model
    {
        /// <summary>
        /// 主键
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// 品牌Id
        /// </summary>
        [TableMapping(FieldName = "brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public long OrgId { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>
        [TableMapping(FieldName = "shop_code")]
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [TableMapping(FieldName = "shop_name")]
        public string ShopName { get; set; }

        /// <summary>
        /// 消费订单Id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 消费订单流水号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 营业日期
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 订金Id
        /// </summary>
        [TableMapping(FieldName = "deposit_id")]
        public long DepositId { get; set; }

        /// <summary>
        /// 订金流水号
        /// </summary>
        [TableMapping(FieldName = "deposit_serial")]
        public string DepositSerial { get; set; }

        /// <summary>
        /// 订单应付订金总额
        /// </summary>
        [TableMapping(FieldName = "origin_amount")]
        public decimal OriginAmount { get; set; }

        /// <summary>
        /// 剩余可退款订金余额 = 实付订金总额 - 已退款订金总额
        /// </summary>
        [TableMapping(FieldName = "balance_amount")]
        public decimal BalanceAmount { get; set; }

        /// <summary>
        /// 已付订金总额
        /// </summary>
        [TableMapping(FieldName = "paid_amount")]
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 订金退款金额
        /// </summary>
        [TableMapping(FieldName = "refund_total_amount")]
        public decimal RefundTotalAmount { get; set; }

        /// <summary>
        /// 订金实际退款金额
        /// </summary>
        [TableMapping(FieldName = "refund_actual_amount")]
        public decimal RefundActualAmount { get; set; }

        /// <summary>
        /// 订金客户姓名
        /// </summary>
        [TableMapping(FieldName = "customer_name")]
        public string CustomerName { get; set; }

        /// <summary>
        /// 订金客户手机号
        /// </summary>
        [TableMapping(FieldName = "customer_phone")]
        public string CustomerPhone { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        [TableMapping(FieldName = "operation_type")]
        public int OperationType { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 终端Id
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public long TerminalId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        [TableMapping(FieldName = "terminal_name")]
        public string TerminalName { get; set; }

        /// <summary>
        /// 拓展数据-JSON
        /// </summary>
        [TableMapping(FieldName = "biz_extra")]
        public string BizExtra { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 支付名称
        /// </summary>
        [TableMapping(FieldName = "payment_name")]
        public string PaymentName { get; set; }

        /// <summary>
        /// 订金创建时间
        /// </summary>
        [TableMapping(FieldName = "deposit_create_time")]
        public DateTime DepositCreateTime { get; set; }

        /// <summary>
        /// 订金类型
        /// </summary>
        [TableMapping(FieldName = "deposit_type")]
        public int DepositType { get; set; }
    }
}
