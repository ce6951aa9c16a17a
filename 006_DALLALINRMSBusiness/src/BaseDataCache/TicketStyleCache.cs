/*
 * Loads ticket style rows through the base query. Any ContentJson that does not start with a brace
 * is replaced in place by its LZ4-decompressed text.
 */
using DALLALIN.RMS.Common;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 小票样式数据
    /// </summary>
    public class TicketStyleCache : BaseDefaultTableCache<BmTicketStyleInfo>
    {
        protected override List<BmTicketStyleInfo> QueryFromDb()
        {
            var data = base.QueryFromDb();
            foreach (BmTicketStyleInfo info in data) {
                // If decompression fails, that row keeps its stored content and the loop goes on.
                try
                {
                    // Empty or whitespace content is left untouched.
                    if (info.ContentJson.IsNullOrWhiteSpace())
                    {
                        continue;
                    }
                    // Text that starts with '{' after trimming is taken as plain JSON and kept.
                    if (!info.ContentJson.Trim().StartsWith('{') )
                    {
                        info.ContentJson = CompressUtil.UnCompressStrByLZ4ToStr(info.ContentJson);
                    }      
                }
                catch (Exception)
                {
                }
            }
            return data;
        }
    }
}
