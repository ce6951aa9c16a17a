/*
 * Holds a page of item rows: totalCount alongside a list of OitemInfo, each joining dish, category
 * and unit ids with names and a price. OitemUnion carries an id, category id, name and specs of
 * type ElmApiResult.Oitem.OSpec.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataDTO.Business;

namespace DALLALIN.RMS.Services
{
    public class OitemResult
    {
        public int totalCount { get; set; }
        public List<OitemInfo> items { get; set; }

        public class OitemUnion
        {
            public long id { get; set; }
            public long categoryId { get; set; }
            public string name { get; set; }
            public List<ElmApiResult.Oitem.OSpec> specs { get; set; }
        }

        public class OitemInfo
        {
            public long dish_id { get; set; }
            public long category_id { get; set; }
            public long unit_id { get; set; }
            public string unit_name { get; set; }
            public string dish_name { get; set; }
            public double dish_price { get; set; }
            public int is_bind_elm { get; set; }
            public string rms_dish_name { get; set; }
            public string itemJosnStr { get; set; }

        }
    }
}
