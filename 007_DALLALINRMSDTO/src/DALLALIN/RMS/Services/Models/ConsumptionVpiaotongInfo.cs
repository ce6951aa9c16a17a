/*
 * Describes one row of the consumption_vpiaotong table as a serializable object deriving from
 * Model. Each property carries a TableMapping attribute, and its FieldName string, not the C#
 * name, gives the column it maps to. Column names mix snake_case (consumption_id, status_code) and
 * camelCase (invoiceNo, taxAmount), so a renamed property keeps working only while its FieldName
 * still matches the column exactly. The record holds invoice identifiers, amounts, links and
 * status counters, tied to a consumption through ConsumptionId.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;


namespace DALLALIN.RMS.Services.Models
{
    /// <summary>
    /// 餐饮门店发票表t_consumption_vpiaotong
    /// </summary>	
    [Serializable]
    [TableMapping(TableName  = "consumption_vpiaotong")]
    public class ConsumptionVpiaotongInfo : Model
    {
        /// <summary>
        /// Sets SyncStatus to 0, which equals the sbyte default, so every new instance starts with
        /// sync_status 0. Other members keep their type defaults: null strings and nullable dates,
        /// 0 for numbers, and DateTime.MinValue for InvoiceDate.
        /// </summary>
        public ConsumptionVpiaotongInfo()
        {
            this.SyncStatus = 0;
        }
        /// <summary>
        /// code
        /// </summary>		
        [TableMapping(FieldName = "code")]
        public string Code
        {
            get;
            set;
        }
        /// <summary>
        /// consumption_id
        /// </summary>		
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId
        {
            // Ties this record to a consumption by a 64-bit id. A new instance holds 0 until a
            // consumption is assigned.
            get;
            set;
        }
        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public uint CreatedBy
        {
            get;
            set;
        }
        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime? CreatedOn
        {
            // Nullable, so a record without a creation time holds null rather than
            // DateTime.MinValue. ExpireTime behaves the same way.
            get;
            set;
        }
        /// <summary>
        /// downloadUrl
        /// </summary>		
        [TableMapping(FieldName = "downloadUrl")]
        public string DownloadUrl
        {
            get;
            set;
        }
        /// <summary>
        /// expire_time
        /// </summary>		
        [TableMapping(FieldName = "expire_time")]
        public DateTime? ExpireTime
        {
            get;
            set;
        }
        /// <summary>
        /// extractCode
        /// </summary>		
        [TableMapping(FieldName = "extractCode")]
        public string ExtractCode
        {
            get;
            set;
        }
        /// <summary>
        /// invoiceCode
        /// </summary>		
        [TableMapping(FieldName = "invoiceCode")]
        public string InvoiceCode
        {
            get;
            set;
        }
        /// <summary>
        /// invoiceDate
        /// </summary>		
        [TableMapping(FieldName = "invoiceDate")]
        public DateTime InvoiceDate
        {
            // Unlike CreatedOn and ExpireTime, this date is not nullable. An instance whose
            // invoice date was never assigned holds DateTime.MinValue, so a null check cannot tell
            // an unset date from a real one.
            get;
            set;
        }
        /// <summary>
        /// invoiceNo
        /// </summary>		
        [TableMapping(FieldName = "invoiceNo")]
        public string InvoiceNo
        {
            get;
            set;
        }
        /// <summary>
        /// invoicePdf
        /// </summary>		
        [TableMapping(FieldName = "invoicePdf")]
        public string InvoicePdf
        {
            get;
            set;
        }
        /// <summary>
        /// invoiceQrCode
        /// </summary>		
        [TableMapping(FieldName = "invoiceQrCode")]
        public string InvoiceQrCode
        {
            get;
            set;
        }
        /// <summary>
        /// invoiceReqSerialNo
        /// </summary>		
        [TableMapping(FieldName = "invoiceReqSerialNo")]
        public string InvoiceReqSerialNo
        {
            get;
            set;
        }
        /// <summary>
        /// invoiceType
        /// </summary>		
        [TableMapping(FieldName = "invoiceType")]
        public sbyte InvoiceType
        {
            // Stored as sbyte, so only codes from -128 to 127 fit. StatusCode, SyncStatus and
            // RequestCount share this range.
            get;
            set;
        }
        /// <summary>
        /// invoiceUrl
        /// </summary>		
        [TableMapping(FieldName = "invoiceUrl")]
        public string InvoiceUrl
        {
            get;
            set;
        }
        /// <summary>
        /// msg
        /// </summary>		
        [TableMapping(FieldName = "msg")]
        public string Msg
        {
            get;
            set;
        }
        /// <summary>
        /// noTaxAmount
        /// </summary>		
        [TableMapping(FieldName = "noTaxAmount")]
        public decimal NoTaxAmount
        {
            // NoTaxAmount and TaxAmount are separate decimal columns, both 0 on a new instance.
            // The class computes no relation between them or to any total.
            get;
            set;
        }
        /// <summary>
        /// qrCode
        /// </summary>		
        [TableMapping(FieldName = "qrCode")]
        public string QrCode
        {
            get;
            set;
        }
        /// <summary>
        /// qrCodePath
        /// </summary>		
        [TableMapping(FieldName = "qrCodePath")]
        public string QrCodePath
        {
            get;
            set;
        }
        /// <summary>
        /// request_count
        /// </summary>		
        [TableMapping(FieldName = "request_count")]
        public sbyte RequestCount
        {
            // An sbyte counter whose largest value is 127. In an unchecked context, adding 1 to
            // 127 gives -128, so any caller that counts requests here must stay within that range.
            get;
            set;
        }
        /// <summary>
        /// securityCode
        /// </summary>		
        [TableMapping(FieldName = "securityCode")]
        public string SecurityCode
        {
            get;
            set;
        }
        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode
        {
            get;
            set;
        }
        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus
        {
            // Starts at 0 through the constructor. Any other value is set by callers and must fit
            // in sbyte.
            get;
            set;
        }
        /// <summary>
        /// taxAmount
        /// </summary>		
        [TableMapping(FieldName = "taxAmount")]
        public decimal TaxAmount
        {
            get;
            set;
        }
        /// <summary>
        /// taxpayerNum
        /// </summary>		
        [TableMapping(FieldName = "taxpayerNum")]
        public string TaxpayerNum
        {
            get;
            set;
        }
        /// <summary>
        /// tradeNo
        /// </summary>		
        [TableMapping(FieldName = "tradeNo")]
        public string TradeNo
        {
            get;
            set;
        }
        /// <summary>
        /// vpiaotong_id
        /// </summary>		
        [TableMapping(FieldName = "vpiaotong_id",PrimaryKey = true)]
        public uint VpiaotongId
        {
            // Marked PrimaryKey = true, so vpiaotong_id is this table's key column. As a uint it
            // is never negative, and a new instance holds 0 until an id is assigned.
            get;
            set;
        }
    }
}
