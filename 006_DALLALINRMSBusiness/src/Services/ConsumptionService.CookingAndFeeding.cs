/*
 * Handles cooking requests and side-dish lines on an order item, and returns data to the caller,
 * unlike most cart edits. Each method gets the logic through GetConsumptionLogicWithoutSelectLog
 * and runs the operation. It then passes only the operation's OpResult to
 * ConsumptionUtil.HandleBusinessRes and finally returns the Data list.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 加工与配菜相关
    /// 菜式制作要求，菜肴配菜要求 相关逻辑
    /// </summary>
    public partial class ConsumptionService
    {
        #region 加工与配菜

        /// <summary>
        /// 添加订单菜肴加工要求
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="compItems"></param>
        /// <param name="mustRequestExtraVm"></param>
        /// <returns></returns>
        public async Task<List<OrderItemData>> AddOrderItemCookingOrFeeding(
            string groupUniFlag,
            List<OrderItemData> compItems,
            DishMustRequestExtraVModel? mustRequestExtraVm)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // compItems holds the items to attach to the line named by groupUniFlag;
            // mustRequestExtraVm may be null and is forwarded as is.
            var compositeResult = logic.AddOrderItemCookingOrFeeding(groupUniFlag, compItems, mustRequestExtraVm);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult.OpResult);
            // Data is returned only after HandleBusinessRes completes. If that call throws, the
            // caller receives no list.
            return compositeResult.Data;
        }

        /// <summary>
        /// 变更菜肴配菜份数
        /// </summary>
        /// <param name="itemGroupUniFlag"></param>
        /// <param name="feedingGroupUniFlag"></param>
        /// <param name="type">1. 增加 -1 减少</param>
        /// <param name="mustRequestExtraVm"></param>
        /// <returns></returns>
        /// <exception cref="MyException"></exception>
        public async Task<List<OrderItemData>> ChangeOrderItemFeedingNum(
            string itemGroupUniFlag,
            string feedingGroupUniFlag,
            int type,
            DishMustRequestExtraVModel? mustRequestExtraVm)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // type follows the documented convention: 1 adds a portion and -1 removes one. Other
            // values are forwarded unchecked.
            var compositeResult = logic.ChangeOrderItemFeedingNum(itemGroupUniFlag, feedingGroupUniFlag, type, mustRequestExtraVm);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult.OpResult);
            return compositeResult.Data;
        }

        #endregion
    }
}
