/*
 * Defines the JSON shapes for submitting one sales document to the V61 interface and for reading
 * its answer. A request carries the key and signature, a document key, one header, one total, and
 * arrays of item and tender lines. The answer gives back an error code and a message. These types
 * only hold data and check nothing, so whoever fills them must keep totals, lines and tenders
 * consistent.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 科传V61销售单提交请求（property names are the interface's field names as posted in JSON）
    /// </summary>
    public class SalesTransLiteV61Request
    {
        public string apiKey { get; set; }

        public string signature { get; set; }

        /// <summary>
        /// 单据唯一键：itemOrgId.tillId.docNo
        /// </summary>
        public string docKey { get; set; }

        public TransHeaderV61 transHeader { get; set; }

        public SalesTotalLiteV61 salesTotal { get; set; }

        /// <summary>
        /// Item lines and tender lines are separate arrays with no link between them;
        /// salesLineNumber is the only per-line number shown.
        /// </summary>
        public SalesItemLiteV61[] salesItem { get; set; }

        public SalesTenderLiteV61[] salesTender { get; set; }
    }

    /// <summary>
    /// 科传V61提交结果，errorCode 为 "0" 表示成功
    /// </summary>
    public class SalesTransLiteV61Response
    {
        public string errorCode { get; set; }

        public string errorMessage { get; set; }
    }

    /// <summary>
    /// 单据头
    /// </summary>
    public class TransHeaderV61
    {
        /// <summary>
        /// 交易日期 yyyy-MM-dd
        /// </summary>
        public string txDate { get; set; }

        /// <summary>
        /// 记账时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string ledgerDatetime { get; set; }

        public string storeCode { get; set; }

        public string tillId { get; set; }

        public string docNo { get; set; }

        public string voidDocNo { get; set; }

        public string txAttrib { get; set; }
    }

    /// <summary>
    /// 单据合计
    /// </summary>
    public class SalesTotalLiteV61
    {
        public string cashier { get; set; }

        public string vipCode { get; set; }

        /// <summary>
        /// Quantities and amounts are decimal, so fractional values pass without float rounding.
        /// </summary>
        public decimal netQty { get; set; }

        public decimal netAmount { get; set; }

        public string extendParameter { get; set; }

        public string calculateVipBonus { get; set; }
    }

    /// <summary>
    /// 销售明细行
    /// </summary>
    public class SalesItemLiteV61
    {
        public int salesLineNumber { get; set; }

        /// <summary>
        /// This is an array, so one sales line can name more than one salesman.
        /// </summary>
        public string[] salesman { get; set; }

        public string itemCode { get; set; }

        public string itemOrgId { get; set; }

        public string itemLotNum { get; set; }

        public string serialNumber { get; set; }

        public int inventoryType { get; set; }

        public decimal qty { get; set; }

        public decimal itemDiscountLess { get; set; }

        public decimal totalDiscountLess { get; set; }

        public decimal netAmount { get; set; }

        public string salesItemRemark { get; set; }

        public string extendParameter { get; set; }
    }

    /// <summary>
    /// 付款明细
    /// </summary>
    public class SalesTenderLiteV61
    {
        /// <summary>
        /// 本地货币编号
        /// </summary>
        public string baseCurrencyCode { get; set; }

        /// <summary>
        /// 付款方式编号
        /// </summary>
        public string tenderCode { get; set; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal payAmount { get; set; }

        /// <summary>
        /// 本位币付款金额
        /// </summary>
        public decimal baseAmount { get; set; }

        /// <summary>
        /// 多收金额（例如礼券不设找零）
        /// </summary>
        public decimal excessAmount { get; set; }

        /// <summary>
        /// The total, each item line and each tender line all have their own extendParameter
        /// string, so extra data can be attached at any of the three levels.
        /// </summary>
        public string extendParameter { get; set; }
    }
}
