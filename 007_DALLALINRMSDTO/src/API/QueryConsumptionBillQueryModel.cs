/*
 * Filters consumption bills by business date and keyword, and pages the results with PageSize and
 * PageIndex.
 */
using System;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 消费账单查询请求数据
    /// </summary>
    public class QueryConsumptionBillQueryModel
    {
        public DateTime BusinessDate { get; set; }
        public string Keyword { get; set; }
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
    }
}
