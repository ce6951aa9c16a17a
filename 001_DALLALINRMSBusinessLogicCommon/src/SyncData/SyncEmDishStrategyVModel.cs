/*
 * Pairs lists of master and detail rows; both stay null until assigned.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncEmDishStrategyVModel
    {
        public List<SyncEmDishStrategyDataModel> Masters { get; set; }
        public List<SyncEmDishStrategyDtlDataModel> Details { get; set; }
    }
}
