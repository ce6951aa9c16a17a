using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 订单支付
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dining_order_payment")]
    public class DiningOrderPaymentInfo : Model
    {
        /// <summary>
        /// 订单支付id/单号
        /// </summary>
        [TableMapping(FieldName = "dining_order_payment_id", PrimaryKey = true)]
        public long DiningOrderPaymentId { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        [TableMapping(FieldName = "payment_money")]
        public decimal PaymentMoney { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        [TableMapping(FieldName = "payment_type_id")]
        public int PaymentTypeId { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        /// <summary>
        /// 支付状态
        /// </summary>
        [TableMapping(FieldName = "payment_status")]
        public int PaymentStatus { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
