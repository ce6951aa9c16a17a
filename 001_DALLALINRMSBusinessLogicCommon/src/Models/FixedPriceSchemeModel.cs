/*
 * Bundles one fixed-time price scheme header with its detail list and timespan list, so the three
 * can be stored or passed as one serializable object.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 自定义定时价方案
    /// </summary>
    [Serializable]
    public class FixedPriceSchemeModel
    {
        public BiFixedSchemeModel FixedPriceScheme { get; set; }
        public List<BiFixedPriceSchemeDetailModel> FixedPriceSchemeDetails { get; set; }
        public List<BiFixedPriceSchemeTimespanModel> FixedPriceSchemeTimespans { get; set; }
    }
}
