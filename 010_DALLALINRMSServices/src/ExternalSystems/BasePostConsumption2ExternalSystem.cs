/*
 * Base class for sending a settled consumption to an external system. Subclasses supply the actual
 * send, the enabled flag and the status handler, and PostConsumption2 wraps the send so the
 * handler hears of success or failure.
 */
using System;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 推送消费数据到外部系统的基类：推送后按结果记录推送状态，失败的账单由管理器重试
    /// </summary>
    public abstract class BasePostConsumption2ExternalSystem : IPostConsumption2ExternalSystem
    {
        /// <summary>
        /// May be null; PostConsumption2 then skips all status reporting.
        /// </summary>
        public abstract IPostStaus2ExternalSystem PostEndHandle { get; }

        public abstract string ExternalSystemFlag { get; }

        public abstract bool Enabled { get; }

        public abstract IExternalSysCodeCreator CodeCreator { get; }

        public abstract IPostStaus2ExternalSystem CreateHandle();

        /// <summary>
        /// 向第三方系统提交账单
        /// </summary>
        public abstract ConsumptionExternalSysMapInfo PostConsumption(ConsumptionSettlement consumption);

        /// <summary>
        /// 提交账单并记录推送状态，异常时记为推送失败后再抛出
        /// </summary>
        public ConsumptionExternalSysMapInfo PostConsumption2(ConsumptionSettlement consumption)
        {
            // Disabled systems and null consumptions return null without calling PostConsumption
            // or the handler.
            if (!this.Enabled || consumption == null)
            {
                return null;
            }
            try
            {
                ConsumptionExternalSysMapInfo map = PostConsumption(consumption);
                // PostSuccess runs only after PostConsumption returns; if PostSuccess itself
                // throws, the catch below also calls PostFailed for the same consumption.
                if (PostEndHandle != null)
                {
                    PostEndHandle.PostSuccess(consumption);
                }
                return map;
            }
            catch (Exception)
            {
                if (PostEndHandle != null)
                {
                    PostEndHandle.PostFailed(consumption);
                }
                // The failure is recorded first, and the bare throw keeps the original exception
                // and stack trace for the caller.
                throw;
            }
        }
    }
}
