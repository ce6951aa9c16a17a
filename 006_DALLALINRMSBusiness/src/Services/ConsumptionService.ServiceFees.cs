/*
 * These methods add, soft-delete, retime and reprice service fees on an order that belongs to a
 * consumption. Each one changes the in-memory ConsumptionLogic, writes an operation log through
 * SaveOrderOperationLogByConsumption, and recalculates and saves the order through
 * ReCalOrderAndSaveAsync, using the shared _orderLogic and the caller's db client. Adding and
 * removing write the log before recalculating. The timer and amount methods recalculate first and
 * log afterwards.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 添加一个服务费
        /// </summary>
        internal async Task AddOrderServiceFee(ConsumptionLogic logic, long orderId, ServiceFeePlanVModel plan, SqlSugarClient db)
        {
            var orderBusiness = new OrderBusiness(db);
            // Consumption identity, shop and business date are copied from logic.Consumption, and
            // FeeRule keeps the whole plan as JSON. When there is no current user, the creator
            // falls back to 0 and an empty name.
            PosOrderFeeInfo orderFee = new PosOrderFeeInfo()
            {
                BrandId = logic.Consumption.BrandId,
                BusinessDate = logic.Consumption.BusinessDate,
                ConsumptionId = logic.Consumption.Id,
                ConsumptionSerialNumber = logic.Consumption.SerialNumber,
                FeeConfigId = plan.ServiceFeePlan.PlanId,
                FeeRule = JsonConvert.SerializeObject(plan),
                FeeType = 1,
                Id = SnowFlakeUtil.GetId(),
                OrderId = orderId,
                OrgId = logic.Consumption.OrgId,
                PromoExtra = string.Empty,
                ShopCode = logic.Consumption.ShopCode,
                ShopName = logic.Consumption.ShopName,
                FeeTypeName = plan.ServiceFeePlan.PlanName,
                StatusCode = 1,
                TimeFeeExtra = string.Empty,
                ServiceFeeType = (int)plan.ServiceFeePlan.ServiceFeeType,
                CreatedBy = ServiceContext.Current?.User?.StaffId ?? 0,
                CreatedOn = RMSDateTime.Now,
                ModifiedOn = RMSDateTime.Now,
                CreatedName = ServiceContext.Current?.User?.DisplayName ?? "",
            };

            // Only plans of type 时间段服务费 get a ServiceTimeRecord in TimeFeeExtra, with status 计算中
            // and the current time as BeginTime. All other plans keep an empty string there.
            if (plan.ServiceFeePlan.ServiceFeeType == ServiceFeePlanType.时间段服务费)
            {
                orderFee.TimeFeeExtra = JsonConvert.SerializeObject(new ServiceTimeRecord
                {
                    Status = ServiceFeeTimeStatus.计算中,
                    BeginTime = RMSDateTime.Now,
                });
            }

            // The row is inserted before the fee enters logic, so the in-memory fee carries the
            // same snowflake Id as the stored row.
            await orderBusiness.CreateAsync(orderFee).ConfigureAwait(false);

            // The logic receives an OrderFeeData made by ObjectCopyUtil.CopyFrom from the entity,
            // rather than the PosOrderFeeInfo itself.
            logic.AddOrderFee(ObjectCopyUtil.CopyFrom<PosOrderFeeInfo, OrderFeeData>(orderFee));
            await SaveOrderOperationLogByConsumption(db, LogOperationType.添加服务费,
                logic, $"添加[{plan.ServiceFeePlan.PlanName}]服务费", true);

            // Recalculation runs last, so the saved order totals include the new fee.
            await ReCalOrderAndSaveAsync(logic, this._orderLogic, db);
        }

        /// <summary>
        /// 删除一个服务费
        /// </summary>
        internal async Task RemoveOrderServiceFee(ConsumptionLogic logic, long feeId, SqlSugarClient db)
        {
            // The fee is dropped from logic first, so the recalculation below no longer counts it.
            logic.RemoveOrderServiceFee(feeId);
            var order = new OrderBusiness(db);
            // This is a soft delete. Only the listed StatusCode (set to 0) and ModifiedOn columns
            // are written, and the row stays in the table.
            await order.UpdateAsync<PosOrderFeeInfo>(new PosOrderFeeInfo()
            {
                Id = feeId,
                StatusCode = 0,
                ModifiedOn = DateTime.Now
            }, new[] { nameof(PosOrderFeeInfo.StatusCode), nameof(PosOrderFeeInfo.ModifiedOn) })
                .ConfigureAwait(false);

            await SaveOrderOperationLogByConsumption(db, LogOperationType.删除服务费, logic, "", true);

            await ReCalOrderAndSaveAsync(logic, this._orderLogic, db);
        }

        internal async Task SetTimeFeeStatus(ConsumptionLogic logic, List<long> feeIds,
            ServiceFeeTimeStatus status, SqlSugarClient db)
        {
            // Each id is changed in logic only, and no fee row is written directly here. An empty
            // list changes nothing, but the order is still recalculated and logged.
            foreach (var feeId in feeIds)
            {
                logic.ChangeTimeServiceFeeStatus(feeId, status);
            }
            await ReCalOrderAndSaveAsync(logic, this._orderLogic, db);
            // The log text is the status description, or an empty string when that description is
            // null.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.修改时间段服务费状态, logic, status.GetDescription() ?? "", true);
        }

        internal async Task SetTimeFeeStopDuration(ConsumptionLogic logic, long feeId, int stopDuration, SqlSugarClient db)
        {
            // The pause is applied in logic, and the stopDuration value is echoed into the log
            // text below.
            logic.TimerServiceStopDuration(feeId, stopDuration);
            await ReCalOrderAndSaveAsync(logic, this._orderLogic, db);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.修改时间段服务费状态, logic, $"暂停计时{stopDuration}分钟", true);
        }

        /// <summary>
        /// 更改服务费金额
        /// </summary>
        internal async Task ChangeServieFee(ConsumptionLogic logic, long feeId,
            ChangeServiceFeeParamVModel param, SqlSugarClient db)
        {
            logic.ChangeServieFeeOriginAmount(feeId, param);
            await ReCalOrderAndSaveAsync(logic, this._orderLogic, db);
            // The log type follows the fee's type, looked up after recalculation. 外部服务费 fees log
            // as 修改外部服务费 and all others as 修改服务费. The text is the amount prefixed with ￥, so an
            // Amount of 12.5 logs "￥12.5".
            if (logic.OrderFees.FirstOrDefault(id => id.Id == feeId).FeeType == OrderFeeType.外部服务费)
            {
                await SaveOrderOperationLogByConsumption(db, LogOperationType.修改外部服务费, logic, $"￥{param.Amount}", true);
            }
            else
            {
                await SaveOrderOperationLogByConsumption(db, LogOperationType.修改服务费, logic, $"￥{param.Amount}", true);
            }
        }
    }
}
