/*
 * Fills the package view cache from the dish business package query rather than a direct table
 * read.
 */
using DALLALIN.RMS.Business.Dals;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PackageViewCache : BaseDefaultTableCache<PackageView>
    {
        protected override List<PackageView> QueryFromDb()
        {
            return DishBusiness.FindPackageList(null, true);
        }
    }
}
