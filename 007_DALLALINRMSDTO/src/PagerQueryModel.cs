/*
 * Carries the page request for a list query, plus a total-row count that travels with it; it holds
 * no logic beyond one factory.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 分页查询参数
    /// </summary>
    public class PagerQueryModel
    {
        /// <summary>
        /// 页码（从1开始）
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 记录总数（查询时回填；传int.MinValue表示不统计）
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// Copies the arguments as given; nothing checks that pageIndex starts at 1 or that
        /// pageSize is positive.
        /// </summary>
        public static PagerQueryModel New(int pageIndex, int pageSize, int recordCount)
        {
            return new PagerQueryModel { PageIndex = pageIndex, PageSize = pageSize, RecordCount = recordCount };
        }
    }
}
