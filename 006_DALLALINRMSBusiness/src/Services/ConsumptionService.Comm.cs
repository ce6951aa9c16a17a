/*
 * Widens a list of line flags so that naming a set-meal main line also brings in its sub lines.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {       
        #region 公共方法
        private static List<string> GetSubGourpUniFlags(ConsumptionLogic logic, List<string> groupUniFlags)
        {
            if (groupUniFlags.IsNullOrEmpty()) return groupUniFlags;
            var mainItems = logic.OrderItems.Where(it => it.GroupUniFlag.IsNotNullOrEmpty() && groupUniFlags.Contains(it.GroupUniFlag) && it.SetMealItemInfo != null && !it.SetMealItemInfo.IsSubMainItem);
            // Null or empty input, and input that contains no main line, is returned as the same
            // list instance rather than a copy.
            if (!mainItems.Any()) return groupUniFlags;
            var result = new List<string>(groupUniFlags);
            foreach (var mainItem in mainItems)
            {
                // Sub lines are lines with set-meal info that share the main line's
                // PresentGroupUniFlag but have a different flag. Example: input [A], where A has
                // present flag P and lines B and C also carry P, returns [A, B, C] after Distinct.
                var subItems = logic.OrderItems.Where(it => it.SetMealItemInfo != null && it.PresentGroupUniFlag == mainItem.PresentGroupUniFlag && it.GroupUniFlag != mainItem.GroupUniFlag).Select(it => it.GroupUniFlag);
                result.AddRange(subItems);
            }
            return result.Distinct().ToList();
        }
        #endregion
    }
}
