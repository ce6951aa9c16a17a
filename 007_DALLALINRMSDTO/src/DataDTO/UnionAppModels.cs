/*
 * Defines request and result shapes for pay, refund and query calls. UnionPayModel,
 * UnionRefundModel and UnionQueryModel inherit merchantCode, terminalCode and merchantOrderId from
 * UnionModel. UnionPayResult and UnionRefundResult inherit error code, error info, transaction
 * time and date, settlement date and retrieval reference number from UnionResult. UnionQueryResult
 * stands alone and declares its own errCode and errInfo. VPiaoTongModel is unrelated to these and
 * uses properties instead of public fields.
 */
using System;

namespace DALLALIN.RMS.DTO.DataDTO
{
    public class UnionModel
    {
        public string merchantCode;
        public string terminalCode;
        public string merchantOrderId;
    }
    public class UnionResult
    {
        public string errCode;
        public string errInfo;
        public string transactionTime;
        public string transactionDate;
        public string settlementDate;
        public string retrievalRefNum;
    }

    /// <summary>
    /// Request amounts are strings here, while UnionPayResult reports amounts as decimals.
    /// </summary>
    public class UnionPayModel: UnionModel
    {
        public string transactionAmount;
        public string transactionCurrencyCode;
        public string merchantRemark;
        public string payMode;
        public string payCode;
    }

    public class UnionPayResult : UnionResult
    {
        public decimal transactionAmount;
        public decimal actualTransactionAmount;
        public decimal amount;
        public string orderId;
    }

    public class UnionRefundModel : UnionModel
    {
        public string transactionAmount;
        public string originalOrderId;
        public string refundRequestId;
    }

    public class UnionRefundResult : UnionResult
    {
        public string thirdPartyName;
    }
    public class UnionQueryModel : UnionModel
    {
        public string originalOrderId;
    }

    public class UnionQueryResult
    {
        public string errCode;
        public string errInfo;
        public string originalTransactionTime;
        public string queryResCode;
        public string queryResDesc;
        public string originalPayCode;
        public string originalBatchNo;
        public string originalSystemTraceNum;
        public string origialRetrievalRefNum;
        public decimal originalTransactionAmount;
        public string orderId;
        public decimal refundedAmount;
        //已退款金额(老收银用这个字段)
        public decimal amount;
    }

    public class VPiaoTongModel
    {
        public long consumptionId { get; set; }


        public string tradeTime { get; set; }

        public string invoiceAmount { get; set; }

        public Int32 createdBy { get; set; }
    }
}
