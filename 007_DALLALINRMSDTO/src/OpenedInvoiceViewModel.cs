/*
 * Describes one issued invoice tied to a consumption record. It holds the invoice type, code,
 * number, amount, title and date, plus a numeric status alongside its display text.
 */
namespace DALLALIN.RMS.DTO
{
    using System;

    [Serializable]
    public class OpenedInvoiceViewModel
    {
        public uint VpiaotongId { get; set; }

        public long ConsumptionId { get; set; }

        public string InvoiceType { get; set; }

        public string InvoiceCode { get; set; }

        public string InvoiceNo { get; set; }

        public decimal InvoiceAmount { get; set; }

        public string InvoiceTitle { get; set; }

        public DateTime InvoiceDate { get; set; }

        public int InvoiceStatus { get; set; }

        public string InvoiceStatusDesc { get; set; }
    }
}
