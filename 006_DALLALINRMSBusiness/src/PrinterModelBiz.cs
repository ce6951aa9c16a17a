/*
 * Returns active printer models ordered by sort_index. The repository is queried only when the
 * BaseBiz cache has no list, and the loaded list is then cached under the "printer_model" name for
 * later calls.
 */
using System.Collections.Generic;

using Evt.Framework.Common;

using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    public class PrinterModelBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static PrinterModelBiz _instance;
        public static PrinterModelBiz Instance
        {
            get
            {
                // Double-checked creation: the inner test stops two threads that both passed the
                // outer test from each building an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PrinterModelBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private string _cacheKey = "printer_model";
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        private PrinterModelBiz() { }

        public List<PrinterModelInfo> FindPrinterModelInfoList()
        {
            List<PrinterModelInfo> infolst = GetFromCache<List<PrinterModelInfo>>();

            // On a cache miss only rows with status_code 1 are loaded, in ascending sort_index
            // order.
            if (infolst == null)
            {
                ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("status_code", 1));
                OrderBy order = new OrderBy()
                {
                    FieldName = "sort_index",
                    SortType = SortTypeEnum.Asc
                };
                infolst = GetRepository<PrinterModelInfo>().ListModel(conditions, "", order);

                // The list is cached even when it is empty.
                SetCacheValue(infolst);
            }

            return infolst;
        }
    }
}
