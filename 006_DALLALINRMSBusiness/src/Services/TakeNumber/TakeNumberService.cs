/*
 * Keeps one pickup-number row per order consumption and moves it through its life: it creates or
 * resets the row, calls the number, marks it picked up or undoes that, voids it, and runs a batch
 * pass that completes overdue rows by itself. Each state change edits a PosTakeNumberInfo row,
 * sets SyncStatus to SynFailed and stamps the modifier from ServiceContext. Apart from voiding,
 * each change also builds a PosTakeNumberRecordInfo log entry from the edited row and the current
 * user and terminal. The row write and the log insert are then committed together in one SqlSugar
 * unit of work. The read methods feed an order list with its dish items and a pickup screen that
 * groups numbers still in the making and numbers already called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.Business.Dals;

using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MealPickupScreen;

namespace DALLALIN.RMS.Business.Services.TakeNumber;

/// <summary>
/// Has no fields, so instances hold no state of their own. Each method creates its own
/// TakeNumberBusiness and reads shared state from DataCache, ShopConfig and ServiceContext.Current.
/// </summary>
public class TakeNumberService : BaseService
{
    /// <summary>
    /// 获取取餐单列表
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task<List<TakeNumberViewModel>> GetTakeNumberOrderList(TakeNumberListParamModel param)
    {
        var takeNumberDal = new TakeNumberBusiness();
        var takeNumberViewModels = await takeNumberDal.GetTakeNumberOrderList(param);
        // Returning early skips the order-item query when there are no consumption ids to look up.
        if (takeNumberViewModels.Count == 0)
        {
            return takeNumberViewModels;
        }
        // Gathers every consumption id so all order items are fetched in one query rather than one
        // query per pickup row.
        var cids = takeNumberViewModels.Select(x => x.ConsumptionId).ToList();
        var orderDal = new OrderBusiness();
        var orderItems = await orderDal.GetOrderItemsByConsumptionId(cids);
        // Copies each PosOrderDishInfo entity into an OrderItemData view object. The lists
        // attached below hold these copies, not the entities.
        var orderItemDatas = orderItems.Select(ObjectCopyUtil.CopyFrom<PosOrderDishInfo, OrderItemData>).ToList();
        // Main dishes are sale items whose property is normal or gift. Items of any other type or
        // property appear only in DishItems.
        var mainDishItems = orderItemDatas.Where(x =>
            x.ItemType == OrderDishItemType.SaleDish && (
            x.DishProperty == OrderDishProperty.NormalDish
            || x.DishProperty == OrderDishProperty.GiftDish)
        ).ToList();
        // Each row scans both lists by ConsumptionId. For example, 2 rows with 3 and 4 items each
        // pass over all 7 items and keep only their own.
        takeNumberViewModels.ForEach(takeNumber =>
        {
            takeNumber.MainDishItems = mainDishItems.Where(x => x.ConsumptionId == takeNumber.ConsumptionId).ToList();
            takeNumber.DishItems = orderItemDatas.Where(x => x.ConsumptionId == takeNumber.ConsumptionId).ToList();
        });
        return takeNumberViewModels;
    }

    /// <summary>
    /// 获取制作中的总数量
    /// </summary>
    /// <param name="businessDate"></param>
    /// <returns></returns>
    public async Task<int> GetInProductionTakeNumberList(DateTime businessDate)
    {
        // Passes straight through to the data layer and returns the count it gives back.
        var takeNumberDal = new TakeNumberBusiness();
        return await takeNumberDal.GetInProductionTakeNumberList(businessDate);
    }

    /// <summary>
    /// Builds the pickup-screen data from today's active rows and from the called number stored in
    /// the screen configuration. Errors are logged and rethrown.
    /// </summary>
    public async Task<MealPickupDataVModel> GetMealPickupScreenItems()
    {
        try
        {
            // 获取业务日期
            var businessDate = DataCache.Instance.CurrentBusinessDate;
            // Borrows the SqlSugar client from a new TakeNumberBusiness to build the query here
            // rather than in the data layer.
            var sugarDb = new TakeNumberBusiness().GetDb();

            // 待制餐，已叫号、需要取的餐单
            var expiredSeconds = 600;
            // Keeps active rows for the current business date. Status 1 rows are always kept;
            // status 2 rows are kept only while the last call is under expiredSeconds*2 old. With
            // 600 this is 1200 seconds, so a number called at 12:00 leaves the query at 12:20.
            // WhereIF applies the filter because expiredSeconds is positive. Rows come newest
            // first by Id and carry only the four projected columns.
            var productItems = await sugarDb.Queryable<PosTakeNumberInfo>()
                .Where(x => x.BusinessDate == businessDate && x.StatusCode == 1)
                .WhereIF(expiredSeconds > 0, x => x.TakeMeelStatus == 1 || (x.TakeMeelStatus == 2 && x.LastCallNumberTime.AddSeconds(expiredSeconds * 2) > DateTime.Now))
                .OrderByDescending(x => x.Id)
                .Select(t => new { t.TakeMeelStatus, t.SnackTakeNumber, t.CreatedOn, t.LastCallNumberTime })
                .ToListAsync();


            // Reads the screen's JSON setting. A null or blank value gives a default notify model
            // instead of deserializing.
            var screenJsonInfo = new SystemBusinessStateBusiness().GetValue(BusinessStateKey.OnlineConfigTakeNumberScreen);
            TakeNumberNotifyVModel notifyInfo = screenJsonInfo.IsNullOrWhiteSpace() ? new() :
                Newtonsoft.Json.JsonConvert.DeserializeObject<TakeNumberNotifyVModel>(screenJsonInfo);

            // The current number is looked up only among the rows just fetched. A number already
            // filtered out, or one with no match, leaves CurrentTakeData unset.
            var currentItem = productItems.FirstOrDefault(x => x.SnackTakeNumber == notifyInfo.TakeNumber);
            // Status 1 entries expire 24 hours after creation. Status 2 entries expire
            // expiredSeconds after the last call, so a 12:00 call shows 12:10 even though the
            // query keeps it until 12:20.
            MealPickupDataVModel dataVModel = new()
            {
                MakingList = productItems.Where(x => x.TakeMeelStatus == 1).Select(x => new MealPickupDataDetailVModel()
                {
                    Number = x.SnackTakeNumber,
                    ExpireTime = x.CreatedOn.AddHours(24)
                }).ToList(),
                TakeList = productItems.Where(x => x.TakeMeelStatus == 2).Select(x => new MealPickupDataDetailVModel()
                {
                    Number = x.SnackTakeNumber,
                    ExpireTime = x.LastCallNumberTime.AddSeconds(expiredSeconds),
                }).ToList()
            };
            // The highlighted number expires 60 seconds after its last call. For a call at
            // 12:00:00 that is 12:01:00.
            if (currentItem != null)
            {
                dataVModel.CurrentTakeData = new()
                {
                    Number = currentItem.SnackTakeNumber,
                    ExpireTime = currentItem.LastCallNumberTime.AddSeconds(60),
                };
            }
            return dataVModel;
        }
        catch (Exception ex)
        {
            // Logs and rethrows, so the caller still receives the original exception.
            LogUtil.Error("获取叫号取餐屏幕数据失败", ex);
            throw;
        }
    }

    /// <summary>
    /// 保存取餐单
    /// </summary>
    /// <param name="param"></param>
    public async Task SaveTakeNumber(TakeNumberSaveParamModel param)
    {
        // 如果用户已经具有 一个取餐单
        var dal = new TakeNumberBusiness();
        // The SqlSugar client is taken before the work begins so the unit of work below can be
        // opened on it.
        var sugarDb = dal.GetDb();
        // The row and its log are prepared before the transaction opens. The lookup for an
        // existing row runs outside it.
        var (isNew, takeNumber, recordInfo) = await HandleSaveTakeNumberInfo(param, dal);
        try
        {
            // Passes IsNoTran() as the transaction flag, so a new transaction is begun only when
            // the connection is not already in one. Leaving the using scope without Commit
            // discards the unit of work.
            using var sugarUnitOfWork = sugarDb.CreateContext(sugarDb.Ado.IsNoTran());
            // isNew is true only when no row for this ConsumptionId existed, so each consumption
            // ends up with a single row that is inserted once and updated afterwards.
            if (isNew)
            {
                dal.Create(takeNumber);
            }
            else
            {
                dal.Update(takeNumber);
            }
            // A GeneratedNumber log entry is inserted on every save, both for new rows and for
            // reset ones.
            dal.Create(recordInfo);
            sugarUnitOfWork.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("保存叫号取餐单到本地失败", ex);
            throw;
        }
    }

    /// <summary>
    /// 叫号
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task<int> CallNumber(CallNumberParamModel param)
    {
        var takeNumberDal = new TakeNumberBusiness();
        var sugarDb = takeNumberDal.GetDb();
        // An Id greater than zero selects by Id; otherwise the row is found by its pickup number.
        // Both lookups ignore voided rows (StatusCode 0). By number, the first match is used if
        // several active rows share it.
        var takeNumber = param.Id > 0
            ? await takeNumberDal.QueryFirstOrDefaultAsync<PosTakeNumberInfo>(x => x.Id == param.Id && x.StatusCode == 1)
            : await takeNumberDal.QueryFirstOrDefaultAsync<PosTakeNumberInfo>(x => x.SnackTakeNumber == param.SnackTakeNumber && x.StatusCode == 1);
        // Throws with a message when no active row matches, before any field is changed.
        BaseService.ThrowExMsgIf(takeNumber == null, "需要叫号的数据不存在");
        takeNumber.TakeMeelStatus = (int)TakeMeelStatus.CalledNumber;
        // Counts every call, and the new count is the method's result. A first call returns 1.
        takeNumber.CallNumberTimes += 1;
        takeNumber.CallNumberStatus = (int)CallNumberStatus.CallingNumber;
        // CallNumberTime keeps the first call and is set only while it is still the default value.
        // LastCallNumberTime moves on every call, and the pickup screen and its expiry times use
        // that one.
        takeNumber.CallNumberTime = takeNumber.CallNumberTime.IsDefaultDateTime() ? DateTime.Now : takeNumber.CallNumberTime;
        takeNumber.LastCallNumberTime = DateTime.Now;
        takeNumber.CallNumberOperator = ServiceContext.Current.User.StaffId;
        // The call type is fixed by the first call; later calls keep it unless it is still 0.
        takeNumber.CallNumberType = takeNumber.CallNumberType == 0 ? (int)param.CallNumberType : takeNumber.CallNumberType;
        // Fills the end-of-production time with now only if it is still MinValue, so repeated
        // calls keep the first value.
        takeNumber.OrderEndProductionTime = takeNumber.OrderEndProductionTime > DateTime.MinValue ? takeNumber.OrderEndProductionTime : DateTime.Now;
        takeNumber.SyncStatus = (int)SyncStatus.SynFailed;
        takeNumber.ModifiedBy = ServiceContext.Current.User.StaffId;
        takeNumber.ModifiedOn = DateTime.Now;
        // The log is filled from the already-edited row, so it records the new call status and
        // call type.
        var takeNumberLog = await DefaultEntity<PosTakeNumberRecordInfo>();
        takeNumberLog.OrgId = takeNumber.OrgId;
        takeNumberLog.TakeNumberId = takeNumber.Id;
        takeNumberLog.ConsumptionId = takeNumber.ConsumptionId;
        takeNumberLog.ConsumptionSerialNumber = takeNumber.ConsumptionSerialNumber;
        takeNumberLog.OrderType = takeNumber.OrderType;
        takeNumberLog.SnackTakeNumber = takeNumber.SnackTakeNumber;
        takeNumberLog.CallContent = param.Content;
        takeNumberLog.OperateType = (int)TakeNumberOperateType.CallNumber;
        takeNumberLog.OperateTime = DateTime.Now;
        takeNumberLog.CallNumberStatus = takeNumber.CallNumberStatus;
        takeNumberLog.CallNumberType = takeNumber.CallNumberType;
        takeNumberLog.BusinessDate = takeNumber.BusinessDate;
        takeNumberLog.HandoverId = takeNumber.HandoverId;
        takeNumberLog.OperatorName = ServiceContext.Current.User.UserName;
        takeNumberLog.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
        takeNumberLog.TerminalName = ServiceContext.Current.RequestTerminal.Name;
        takeNumberLog.TerminalType = (int)ServiceContext.Current.RequestTerminal.TerminalType;

        try
        {
            using var sugarUnitOfWork = sugarDb.CreateContext(sugarDb.Ado.IsNoTran());
            takeNumberDal.Update(takeNumber);
            takeNumberDal.Create(takeNumberLog);
            sugarUnitOfWork.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("保存叫号取餐单到本地失败", ex);
            throw;
        }
        // Read after the commit, so it reflects the count that was saved.
        return takeNumber.CallNumberTimes;
    }

    /// <summary>
    /// 取餐
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task TakeMeel(TakeMeelParamModel param)
    {
        var takeNumberDal = new TakeNumberBusiness();
        var sugarDb = takeNumberDal.GetDb();
        // Unlike CallNumber, this looks the row up by Id only, and the row must still be active.
        var takeNumber = await takeNumberDal.QueryFirstOrDefaultAsync<PosTakeNumberInfo>(x => (
                x.Id == param.Id
                && x.StatusCode == 1
              ));
        BaseService.ThrowExMsgIf(takeNumber == null, "需要取餐的数据不存在");
        // Moves the row to TakingMeel. SystemTakeMeel skips rows in this status, so it will not
        // process them again.
        takeNumber.TakeMeelStatus = (int)TakeMeelStatus.TakingMeel;
        takeNumber.TakeMeelTime = DateTime.Now;
        takeNumber.TakeMeelType = (int)param.TakeMeelType;
        // Same fallback as in CallNumber: a missing end-of-production time becomes now.
        takeNumber.OrderEndProductionTime = takeNumber.OrderEndProductionTime > DateTime.MinValue ? takeNumber.OrderEndProductionTime : DateTime.Now;
        takeNumber.TakeMeelOperator = ServiceContext.Current.User.StaffId;
        takeNumber.SyncStatus = (int)SyncStatus.SynFailed;
        takeNumber.ModifiedBy = ServiceContext.Current.User.StaffId;
        takeNumber.ModifiedOn = DateTime.Now;
        var takeNumberLog = await DefaultEntity<PosTakeNumberRecordInfo>();
        takeNumberLog.OrgId = takeNumber.OrgId;
        takeNumberLog.TakeNumberId = takeNumber.Id;
        takeNumberLog.ConsumptionId = takeNumber.ConsumptionId;
        takeNumberLog.ConsumptionSerialNumber = takeNumber.ConsumptionSerialNumber;
        takeNumberLog.OrderType = takeNumber.OrderType;
        takeNumberLog.SnackTakeNumber = takeNumber.SnackTakeNumber;
        takeNumberLog.CallContent = string.Empty;
        // Logged as MarkAsCompleted, the same operation type the automatic pass writes.
        takeNumberLog.OperateType = (int)TakeNumberOperateType.MarkAsCompleted;
        takeNumberLog.OperateTime = DateTime.Now;
        takeNumberLog.TakeMeelStatus = takeNumber.TakeMeelStatus;
        takeNumberLog.TakeMeelType = takeNumber.TakeMeelType;
        takeNumberLog.BusinessDate = takeNumber.BusinessDate;
        takeNumberLog.HandoverId = takeNumber.HandoverId;
        takeNumberLog.OperatorName = ServiceContext.Current.User.UserName;
        takeNumberLog.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
        takeNumberLog.TerminalName = ServiceContext.Current.RequestTerminal.Name;
        takeNumberLog.TerminalType = (int)ServiceContext.Current.RequestTerminal.TerminalType;
        try
        {
            using var sugarUnitOfWork = sugarDb.CreateContext(sugarDb.Ado.IsNoTran());
            takeNumberDal.Update(takeNumber);
            takeNumberDal.Create(takeNumberLog);
            sugarUnitOfWork.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("取餐失败", ex);
            throw;
        }
    }

    /// <summary>
    /// 取餐撤销
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task TakeMeelCancel(long id)
    {
        var takeNumberDal = new TakeNumberBusiness();
        var sugarDb = takeNumberDal.GetDb();
        var takeNumber = await takeNumberDal.QueryFirstOrDefaultAsync<PosTakeNumberInfo>(x => (
                x.Id == id
                && x.StatusCode == 1
              ));
        BaseService.ThrowExMsgIf(takeNumber == null, "需要取餐撤销的数据不存在");
        // Moves the row back to CalledNumber and clears the pickup time, type and operator. Call
        // fields and the end-of-production time keep their values.
        takeNumber.TakeMeelStatus = (int)TakeMeelStatus.CalledNumber;
        takeNumber.TakeMeelTime = DateTime.MinValue;
        takeNumber.TakeMeelType = 0;
        takeNumber.TakeMeelOperator = 0;
        takeNumber.SyncStatus = (int)SyncStatus.SynFailed;
        takeNumber.ModifiedBy = ServiceContext.Current.User.StaffId;
        takeNumber.ModifiedOn = DateTime.Now;
        var takeNumberLog = await DefaultEntity<PosTakeNumberRecordInfo>();
        takeNumberLog.OrgId = takeNumber.OrgId;
        takeNumberLog.TakeNumberId = takeNumber.Id;
        takeNumberLog.ConsumptionId = takeNumber.ConsumptionId;
        takeNumberLog.ConsumptionSerialNumber = takeNumber.ConsumptionSerialNumber;
        takeNumberLog.OrderType = takeNumber.OrderType;
        takeNumberLog.SnackTakeNumber = takeNumber.SnackTakeNumber;
        takeNumberLog.CallContent = string.Empty;
        // Logged as RevokeMarkAsCompleted so the undo appears in the record history next to the
        // completion.
        takeNumberLog.OperateType = (int)TakeNumberOperateType.RevokeMarkAsCompleted;
        takeNumberLog.OperateTime = DateTime.Now;
        takeNumberLog.TakeMeelStatus = takeNumber.TakeMeelStatus;
        takeNumberLog.TakeMeelType = takeNumber.TakeMeelType;
        takeNumberLog.BusinessDate = takeNumber.BusinessDate;
        takeNumberLog.HandoverId = takeNumber.HandoverId;
        takeNumberLog.OperatorName = ServiceContext.Current.User.UserName;
        takeNumberLog.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
        takeNumberLog.TerminalName = ServiceContext.Current.RequestTerminal.Name;
        takeNumberLog.TerminalType = (int)ServiceContext.Current.RequestTerminal.TerminalType;
        try
        {
            using var sugarUnitOfWork = sugarDb.CreateContext(sugarDb.Ado.IsNoTran());
            takeNumberDal.Update(takeNumber);
            takeNumberDal.Create(takeNumberLog);
            sugarUnitOfWork.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("取餐撤销失败", ex);
            throw;
        }
    }

    /// <summary>
    /// 系统自动取餐
    /// </summary>
    /// <returns></returns>
    public async Task SystemTakeMeel()
    {
        try
        {
            // Only rows from the cached current business date are considered. Rows from earlier
            // dates are never completed by this pass.
            var businessDate = DataCache.Instance.CurrentBusinessDate;
            var onlineConfig = DataCache.Instance.OnlineConfig;
            var takeNumberDal = new TakeNumberBusiness();
            var sugarDb = takeNumberDal.GetDb();
            // Candidates are active rows not yet in TakingMeel, including rows that have not been
            // called yet.
            var takeNumbers = await takeNumberDal.QueryAsync<PosTakeNumberInfo>(x => (
                    x.BusinessDate == businessDate
                    && x.TakeMeelStatus != (int)TakeMeelStatus.TakingMeel
                    && x.StatusCode == 1
                  ));
            var saveTakeNumbers = new List<PosTakeNumberInfo>();
            var takeNumberLogs = new List<PosTakeNumberRecordInfo>();
            foreach (var takeNumber in takeNumbers)
            {
                // Two independent results: completing the pickup and marking production done.
                // Either one alone is enough to save the row.
                var isMarkAsCompleted = false;
                var isUpdateOrderItems = false;
                // The call-timeout rule needs the setting equal to 1 and a recorded first call.
                // For example, a call at 12:00 with 5 minutes configured is completed by any pass
                // after 12:05.
                if (onlineConfig.AutoMarkAsPickedUpAfterCallTimeout == 1 && !takeNumber.CallNumberTime.IsDefaultDateTime())
                {
                    if (takeNumber.CallNumberTime.AddMinutes(onlineConfig.AutoUpdatePickupTimeAfterCallNumber) < DateTime.Now)
                    {
                        isMarkAsCompleted = true;
                    } 
                }
                // Every unfinished row from the business date is completed once its order age
                // passes the configured minutes; 0 minutes leaves this rule off.
                if (onlineConfig.AutoMarkAsPickedUpAfterAcceptingTime > 0 && takeNumber.OrderCreateTime.AddMinutes(onlineConfig.AutoMarkAsPickedUpAfterAcceptingTime) < DateTime.Now)
                {
                    isMarkAsCompleted = true;
                }
                // Production is marked done once OrderStartProductionTime plus the configured
                // minutes has passed. New rows start that time at OrderCreateTime.
                if(onlineConfig.AutoMarkDishAsPrepared == 1)
                {
                    if (takeNumber.OrderStartProductionTime.AddMinutes(onlineConfig.AutoUpdateOrderItemsAsCompletedAfterSetTime) < DateTime.Now)
                    {
                        isUpdateOrderItems = true;
                    }
                }
                // Rows matching no rule are left untouched and are neither saved nor logged.
                if (!isMarkAsCompleted && !isUpdateOrderItems)
                {
                    continue;
                }
                if(isMarkAsCompleted)
                {
                    takeNumber.TakeMeelStatus = (int)TakeMeelStatus.TakingMeel;
                    takeNumber.TakeMeelTime = DateTime.Now;
                    takeNumber.TakeMeelType = (int)OrderTakeMeelTerminalType.System;
                    takeNumber.OrderEndProductionTime = takeNumber.OrderEndProductionTime > DateTime.MinValue ? takeNumber.OrderEndProductionTime : DateTime.Now;
                    // TimeoutDuration is the number of seconds from the expected time to the end
                    // of production. If expected is 12:10 and production ended at 12:12, it is 120
                    // and the row is flagged Timeout. A value of zero or less gives NotTimeout.
                    takeNumber.TimeoutDuration = (int)(takeNumber.OrderEndProductionTime - takeNumber.ExpectedProductionTime).TotalSeconds;
                    takeNumber.IsTimeout = takeNumber.TimeoutDuration > 0 ? (int)TakeMeelTimeoutStatus.Timeout : (int)TakeMeelTimeoutStatus.NotTimeout;
                    // Even in this automatic pass, the modifier and the log's operator and
                    // terminal come from ServiceContext.Current.
                    takeNumber.ModifiedBy = ServiceContext.Current.User.StaffId;
                    takeNumber.ModifiedOn = DateTime.Now;
                    takeNumber.SyncStatus = (int)SyncStatus.SynFailed;
                    saveTakeNumbers.Add(takeNumber);
                    // 系统自动
                    var takeNumberLog = await DefaultEntity<PosTakeNumberRecordInfo>();
                    takeNumberLog.OrgId = takeNumber.OrgId;
                    takeNumberLog.TakeNumberId = takeNumber.Id;
                    takeNumberLog.ConsumptionId = takeNumber.ConsumptionId;
                    takeNumberLog.ConsumptionSerialNumber = takeNumber.ConsumptionSerialNumber;
                    takeNumberLog.OrderType = takeNumber.OrderType;
                    takeNumberLog.SnackTakeNumber = takeNumber.SnackTakeNumber;
                    takeNumberLog.CallContent = string.Empty;
                    takeNumberLog.OperateType = (int)TakeNumberOperateType.MarkAsCompleted;
                    takeNumberLog.OperateTime = DateTime.Now;
                    takeNumberLog.TakeMeelStatus = takeNumber.TakeMeelStatus;
                    takeNumberLog.TakeMeelType = takeNumber.TakeMeelType;
                    takeNumberLog.BusinessDate = takeNumber.BusinessDate;
                    takeNumberLog.HandoverId = takeNumber.HandoverId;
                    takeNumberLog.OperatorName = ServiceContext.Current.User.UserName;
                    takeNumberLog.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
                    takeNumberLog.TerminalName = ServiceContext.Current.RequestTerminal.Name;
                    takeNumberLog.TerminalType = (int)ServiceContext.Current.RequestTerminal.TerminalType;
                    takeNumberLogs.Add(takeNumberLog);
                }
                // 自动设置为制作完成
                if (isUpdateOrderItems)
                {
                    takeNumber.OrderEndProductionTime = DateTime.Now;
                    // Only AcceptedOrder is promoted to CalledNumber. This block runs after the
                    // completion block, so when both rules hold the row stays TakingMeel. Its end
                    // time is then replaced with now after the timeout was computed from the
                    // earlier value.
                    takeNumber.TakeMeelStatus = takeNumber.TakeMeelStatus == (int)TakeMeelStatus.AcceptedOrder ? (int)TakeMeelStatus.CalledNumber : takeNumber.TakeMeelStatus;
                    takeNumber.SyncStatus = (int)SyncStatus.SynFailed;
                    // The Id check stops a row that matched both rules from being added to the
                    // save list twice.
                    if (!saveTakeNumbers.Exists(x => x.Id == takeNumber.Id))
                    {
                        saveTakeNumbers.Add(takeNumber);
                    }
                }
            }
            // All row updates and log inserts of this pass share one unit of work. The same
            // IsNoTran rule as in SaveTakeNumber decides whether a new transaction is begun.
            using var sugarUnitOfWork = sugarDb.CreateContext(sugarDb.Ado.IsNoTran());
            takeNumberDal.Update(saveTakeNumbers);
            // Logs exist only for rows completed for pickup. A pass that only marked production
            // done inserts no records.
            if (takeNumberLogs.Count > 0)
            {
                takeNumberDal.Create(takeNumberLogs);
            }
            sugarUnitOfWork.Commit();
        }
        catch (Exception ex)
        {
            LogUtil.Error("系统自动取餐失败", ex);
            throw;
        }
    }
   

    /// <summary>
    /// 作废消费单对应的取餐单
    /// </summary>
    /// <param name="consumptionId">消费id</param>
    /// <returns></returns>
    public async Task SaveTakeNumber(long consumptionId, SqlSugarClient db = null)
    {
        try
        {
            // The optional client is handed to the data layer, so the lookup and update run on the
            // caller's client when one is given. No unit of work is opened here.
            var takeNumberDal = new TakeNumberBusiness(db);
            var takeNumber = await takeNumberDal.QueryFirstOrDefaultAsync<PosTakeNumberInfo>(x => (
                   x.ConsumptionId == consumptionId
                   && x.StatusCode == 1
                 ));
            // A consumption without an active row is a silent no-op, not an error.
            if (takeNumber == null)
            {
                return;
            }
            // StatusCode 0 hides the row from every lookup in this class, since they all filter on
            // StatusCode 1 except the one in HandleSaveTakeNumberInfo. Unlike the other state
            // changes, no log record is written.
            takeNumber.StatusCode = 0;
            takeNumber.ModifiedBy = ServiceContext.Current.User.StaffId;
            takeNumber.ModifiedOn = DateTime.Now;
            takeNumber.SyncStatus = (int)SyncStatus.SynFailed;
            takeNumberDal.Update(takeNumber);
        }
        catch (Exception ex)
        {
            LogUtil.Error("保存叫号取餐单到本地失败", ex);
            throw;
        }
    }

    /// <summary>
    /// Finds the row for the consumption or builds a new one, then resets its status fields and
    /// builds the matching GeneratedNumber log entry. Nothing is written here; SaveTakeNumber
    /// persists both values.
    /// </summary>
    private async Task<(bool isNew, PosTakeNumberInfo takeNumber, PosTakeNumberRecordInfo recordInfo)> HandleSaveTakeNumberInfo(TakeNumberSaveParamModel param, TakeNumberBusiness dal)
    {

        var onlineConfig = DataCache.Instance.OnlineConfig;
        var isNew = false;
        // The lookup filters only by ConsumptionId and not by StatusCode. A row voided earlier is
        // therefore found and reused, not replaced by a new one.
        var takeNumber = await dal.GetByIdAsync<PosTakeNumberInfo>(x => x.ConsumptionId == param.ConsumptionId).ConfigureAwait(false);
        if (takeNumber == null)
        {
            isNew = true;
            // The fields set inside this branch are written only when the row is created. Saving
            // again for the same consumption leaves shop, order type, business date and order
            // times unchanged.
            takeNumber = await DefaultEntity<PosTakeNumberInfo>();
            takeNumber.BrandId = ShopConfig.Instance.BrandId;
            takeNumber.OrgId = ShopConfig.Instance.OrgId;
            takeNumber.ShopCode = ShopConfig.Instance.ShopCode;
            takeNumber.ShopName = ShopConfig.Instance.ShopName;
            takeNumber.ConsumptionId = param.ConsumptionId;
            takeNumber.ConsumptionSerialNumber = param.ConsumptionSerialNumber;
            takeNumber.OrderType = (int)param.OrderType;
            takeNumber.CallNumberTime = DateTime.MinValue;
            takeNumber.OrderEndProductionTime = DateTime.MinValue;
            takeNumber.OrderCreateTime = param.OrderCreateTime;
            // The start of production begins at the order creation time. SystemTakeMeel measures
            // its production timeout from this value.
            takeNumber.OrderStartProductionTime = param.OrderCreateTime;
            takeNumber.Source = (int)param.Source;
            // Stores the configured notification terminals joined with commas. When the setting is
            // null or empty, "1" is used.
            takeNumber.CallTerminalTypes = onlineConfig.CallNotificationTerminal?.Length > 0 ? 
                onlineConfig.CallNotificationTerminal.JoinString(",") : "1";
            takeNumber.OnlineOrderIds = param.OnlineOrderIds;
            takeNumber.BusinessDate = param.BusinessDate;
            takeNumber.HandoverId = param.HandoverId;
        }
        // The fields from here on are reset on every save. The status goes back to GeneratedNumber
        // and AcceptedOrder and the call count to 0, even for a row that was already called.
        takeNumber.BillDate = param.BillDate;
        takeNumber.SnackTakeNumber = param.SnackTakeNumber;
        takeNumber.CallNumberStatus = (int)CallNumberStatus.GeneratedNumber;
        takeNumber.TakeMeelStatus = (int)TakeMeelStatus.AcceptedOrder;
        takeNumber.CallNumberTimes = 0;
        takeNumber.DishQuantity = param.DishQuantity;
        // 计算预计制作时间
        var totalMinutes = onlineConfig.CalculateByAverageCookingTimePerDish * param.DishQuantity;
        takeNumber.ExpectedProductionTime = DateTime.Now.AddMinutes(totalMinutes);
        takeNumber.ModifiedBy = ServiceContext.Current.User.StaffId;
        takeNumber.ModifiedOn = DateTime.Now;
        var takeNumberLog = await DefaultEntity<PosTakeNumberRecordInfo>();
        takeNumberLog.OrgId = takeNumber.OrgId;
        // TakeNumberId is copied from the row before it is saved, so it holds whatever Id the row
        // carries at this point.
        takeNumberLog.TakeNumberId = takeNumber.Id;
        takeNumberLog.ConsumptionId = takeNumber.ConsumptionId;
        takeNumberLog.ConsumptionSerialNumber = takeNumber.ConsumptionSerialNumber;
        takeNumberLog.OrderType = takeNumber.OrderType;
        takeNumberLog.SnackTakeNumber = takeNumber.SnackTakeNumber;
        takeNumberLog.CallContent = string.Empty;
        takeNumberLog.OperateType = (int)TakeNumberOperateType.GeneratedNumber;
        takeNumberLog.OperateTime = DateTime.Now;
        takeNumberLog.BusinessDate = takeNumber.BusinessDate;
        takeNumberLog.HandoverId = takeNumber.HandoverId;
        takeNumberLog.OperatorName = ServiceContext.Current.User.UserName;
        takeNumberLog.TerminalId = ServiceContext.Current.RequestTerminal.DeviceId;
        takeNumberLog.TerminalName = ServiceContext.Current.RequestTerminal.Name;
        takeNumberLog.TerminalType = (int)ServiceContext.Current.RequestTerminal.TerminalType;
        return (isNew, takeNumber, takeNumberLog);
    }
}
