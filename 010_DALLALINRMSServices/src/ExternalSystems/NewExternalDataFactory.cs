/*
 * Runs day-end pushes to external systems. A fixed handler list is built on each call. Exists
 * reports whether any handler is enabled, and PostDataForDaySettlement hands the same day data to
 * each enabled handler in list order.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 日结时向外接系统推送当日数据：汇总所有 INewExternalDataForDaySettlement 对接，
    /// 可能同时有多个外接系统开启，每个开启的系统各推送一次。
    /// </summary>
    public static partial class NewExternalDataFactory
    {
        private static List<INewExternalDataForDaySettlement> CreateDaySettlementHandlers()
        {
            return new List<INewExternalDataForDaySettlement>
            {
                new PostDataForDaySettlementPZT(),
                new PostDataForDaySettlementYinHuPos(),
                new PostDataForDaySettlementMCISAAS()
            };
        }

        /// <summary>
        /// 是否有开启的日结外接系统
        /// </summary>
        public static bool Exists()
        {
            // Builds a fresh list just to read IsEnabled; returns true at the first enabled
            // handler and false when none is enabled.
            return CreateDaySettlementHandlers().Exists(h => h.IsEnabled);
        }

        /// <summary>
        /// 向每个开启的外接系统推送日结数据；某个系统推送失败只记日志，不影响其他系统和日结。
        /// </summary>
        public static void PostDataForDaySettlement(ConsumptionExternalDTO consumptions)
        {
            foreach (INewExternalDataForDaySettlement handler in CreateDaySettlementHandlers())
            {
                if (!handler.IsEnabled)
                {
                    continue;
                }
                try
                {
                    handler.PostData(consumptions);
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so a caller of this method never
                    // sees a handler failure.
                    LogUtil.Error("日结推送外接系统数据失败：" + handler.GetType().Name, ex);
                }
            }
        }
    }
}
