/*
 * Loads pre-order menus for the cache straight from the database through CommonBusiness. It keeps
 * active templates plus recently created non-template menus, mapped field by field into
 * PreOrderMenuVModel.
 */
using DALLALIN.RMS.Business.Dals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public class PreOrderMenuCache : BaseDefaultTableCache<PreOrderMenuVModel>
    {
        protected override List<PreOrderMenuVModel> QueryFromDb()
        {
            CommonBusiness bll = new CommonBusiness();
            // StatusCode must be 1. Templates are kept at any age, while IsTemplate 0 rows must be
            // created within seven days of local DateTime.Now; run at noon on the 10th, the cutoff
            // is noon on the 3rd. Other IsTemplate values are dropped.
            return bll.GetDb().Queryable<PosPreorderMenuInfo>()
                .Where(t => t.StatusCode == 1 && (t.IsTemplate == 1 || (t.IsTemplate == 0 && t.CreatedOn >= DateTime.Now.AddDays(-7))))
                .Select(t => new PreOrderMenuVModel()
                {
                    Id = t.Id,
                    MenuName = t.MenuName,
                    CreatedOn = t.CreatedOn,
                    ModifiedOn = t.ModifiedOn,
                    MenuRemark = t.MenuRemark,
                    IsTemplate = t.IsTemplate,
                    MenuStatus = t.MenuStatus,
                    MenuType = t.MenuType,
                    TotalAmount = t.TotalAmount,
                    TotalItemNum = t.TotalItemNum,
                })
                .ToList();
        }
    }
}
