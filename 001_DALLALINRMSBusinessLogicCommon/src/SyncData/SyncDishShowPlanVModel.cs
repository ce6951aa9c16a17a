/*
 * Groups dish show plan sync data into three nullable lists: master rows, detail rows and detail
 * map rows.
 */
using System.Collections.Generic;
namespace DALLALIN.RMS.BusinessLogicCommon.SyncData;

public class SyncDishShowPlanVModel
{
    public List<SyncDishShowDataModel>? Masters { get; set; }

    public List<SyncDishShowDetailDataModel>? Details { get; set; }

    public List<SyncDishShowDetailMapDataModel>? DetailMaps { get; set; }
}
