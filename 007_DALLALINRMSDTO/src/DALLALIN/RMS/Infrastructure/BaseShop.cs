/*
 * A serializable shop record with name, code and key strings, all null until set.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{

    [Serializable]
    public class BaseShop
    {
        public string ShopName { get; set; }
        public string ShopCode { get; set; }
        public string ShopKey { get; set; }
    }
}
