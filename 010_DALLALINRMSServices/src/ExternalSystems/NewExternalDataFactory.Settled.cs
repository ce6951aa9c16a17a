/*
 * Sends a settled bill to every enabled external handler. The handler list is built afresh on each
 * call, and each handler's IsEnabled is checked before it is used. Each PostData call has its own
 * try block, so the loop always continues to the next handler in list order.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public static partial class NewExternalDataFactory
    {
        /// <summary>
        /// Handlers run in this order, and a handler that is not in this list is never called by
        /// PostDataForSettled.
        /// </summary>
        private static List<INewExternalDataForSettled> CreateSettledHandlers()
        {
            return new List<INewExternalDataForSettled>
            {
                new PostDataForSettledAlneTo(),
                new PostDataForSettledBTSystem(),
                new PostDataForSettledESPOSV61(),
                new PostDataForSettledEnjoyIT(),
                new PostDataForSettledHappyBar(),
                new PostDataForSettledKKBJF(),
                new PostDataForSettledKingdeeStarsOpenApi(),
                new PostDataForSettledRongYunTong(),
                new PostDataForSettledSJH(),
                new PostDataForSettledSZJC(),
                new PostDataForSettledTongYi()
            };
        }

        /// <summary>
        /// 结账后向每个开启的外接系统（商场等）推送本单；某个系统推送失败只记日志，不影响其他系统。
        /// </summary>
        public static void PostDataForSettled(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishViewModel> dishes)
        {
            foreach (INewExternalDataForSettled handler in CreateSettledHandlers())
            {
                if (!handler.IsEnabled)
                {
                    continue;
                }
                try
                {
                    handler.PostData(consumption, payments, dishes);
                }
                catch (Exception ex)
                {
                    // The handler's type name in the log shows which system failed for this bill.
                    LogUtil.Error("结账推送外接系统数据失败：" + handler.GetType().Name, ex);
                }
            }
        }
    }
}
