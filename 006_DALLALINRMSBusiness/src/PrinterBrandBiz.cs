/*
 * Serves the printer brand list from the fixed Brands dictionary rather than from a table. On a
 * cache miss it builds PrinterBrandInfo objects, every one with StatusCode 1, and stores them
 * through the BaseBiz cache under the "printer_brand" name; later calls return the cached list.
 */
using System.Collections.Generic;

using Evt.Framework.Common;

using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    public class PrinterBrandBiz : BaseBiz
    {
        private static readonly object obj = new object();
        /// <summary>
        /// Maps brand id to display name. It is public static, so any change made to it elsewhere
        /// shows up in lists built after a cache miss.
        /// </summary>
        public static Dictionary<int, string> Brands = new Dictionary<int, string>()
        {
            {1,"爱普生" },
            {2,"北洋" },
            {3,"佳博" },
            {4,"研科" },
            {5,"中崎" },
            {6,"斯普瑞特" },
            {7,"莹浦通" },
            {1000000,"容大" },
            {8,"其它"},            
        }; 
        private static PrinterBrandBiz _instance;
        public static PrinterBrandBiz Instance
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
                            _instance = new PrinterBrandBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private string _cacheKey = "printer_brand";
        /// <summary>
        /// Overrides the BaseBiz cache name for this class with "printer_brand".
        /// </summary>
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }


        private PrinterBrandBiz() { }

        public List<PrinterBrandInfo> FindPrinterBrandInfoList()
        {
            List<PrinterBrandInfo> infolst = GetFromCache<List<PrinterBrandInfo>>();

            // A null from the cache means the list must be rebuilt from Brands.
            if (infolst == null)
            {
                infolst = new List<PrinterBrandInfo>();
                var data = Brands;
                int i = 1;
                foreach (var key in data.Keys)
                {
                    infolst.Add(new PrinterBrandInfo()
                    {
                        BrandName = data[key],
                        PrinterBrandId = key,
                        SortIndex=i,
                        StatusCode=1
                    });
                }
                SetCacheValue(infolst);

            }

            return infolst;
        }

    }
}
