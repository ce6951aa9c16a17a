/*
 * Keeps sell-out limit records for dishes, cooking items and requests: it validates and saves them
 * one at a time or in batches, cancels them, adjusts the remaining quantity and refills quantities
 * when the business day or meal period changes. Each write path takes its database from a new
 * DishSaleOutBusiness and opens a unit of work. It then writes PosDishSaleOutInfo rows, adds a
 * PosDishSaleOutLogInfo row copied from each affected record with a numeric operation type,
 * usually adds a system operation log entry, commits, and finally invokes the static upload
 * callback. Written records and log rows get SyncStatus 0, and cancelling sets StatusCode to 0
 * instead of removing the row. SaveSaleout and SaveSaleouts run ValidSaleout first and then
 * normalise the model before any database work.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.Common;
using SqlSugar;
using Newtonsoft.Json;
using DALLALIN.RMS;
using DALLALIN.RMS.Business;
using System.Linq;

namespace DALLALIN.RMS.Business.Services.Saleout
{
    public class SaleoutService:BaseService
    {
        /// <summary>
        /// Shared by all instances and by the static reset methods. It stays null until
        /// SetUploadSaleoutAction registers a callback, and every invocation uses ?. so an
        /// unregistered callback is simply skipped.
        /// </summary>
        protected static Action UploadSaleoutnAction;

        /// <summary>
        /// Replaces any earlier callback. Only one action is held at a time.
        /// </summary>
        public static void SetUploadSaleoutAction(Action uploadSaleoutAction)
        {
            UploadSaleoutnAction = uploadSaleoutAction;
        }

        /// <summary>
        /// Lets outside code trigger the same upload notification that each committed write sends.
        /// </summary>
        public static void SendUploadSaleoutNotes()
        {
            UploadSaleoutnAction?.Invoke();
        }

        /// <summary>
        /// Throws MessageException on the first rule broken and returns quietly otherwise. Only the
        /// Times sale-out type is checked; other types pass with no checks. It sees the values as
        /// the caller sent them, before the all-sold-out zeroing in the save methods.
        /// </summary>
        public void ValidSaleout(SaleOutVModel SaleOutModel, List<SaleOutCycleModeTimespanVModel> timespanConfigList,bool isAllSaleout=false)
        {
            if (SaleOutModel.SaleOutType == DishSaleOutType.Times)
            {
                if (SaleOutModel.CycleMode == DishSaleoutCycleMode.Cycles)
                {
                    // A negative total skips the comparison. Example: TotalSaleNum 10 with
                    // TodaySaleNum 12 throws, while TotalSaleNum -1 with TodaySaleNum 12 passes.
                    if (SaleOutModel.TotalSaleNum > -1)
                    {
                        if (SaleOutModel.TodaySaleNum > SaleOutModel.TotalSaleNum)
                        {
                            throw new MessageException("今日可售余量不能超过总可售数量");
                        }
                    }
                }
                else if (SaleOutModel.CycleMode == DishSaleoutCycleMode.Meal)
                {
                    // Meal mode requires a non-empty period list, even when everything is being
                    // marked sold out.
                    if (timespanConfigList == null || timespanConfigList.Count <= 0)
                    {
                        throw new MessageException("请设置餐段可售数量");
                    }
                    // When marking all sold out, every period may have no stock left, so the
                    // at-least-one-period check is skipped.
                    if (!isAllSaleout)
                    {
                        // Needs at least one period with both a positive limit and a positive
                        // remainder. Example: periods (5,0) and (0,0) fail this check, while (5,2)
                        // passes.
                        if (timespanConfigList.Find(t => t.TotalNum > 0 && t.LeftNum > 0) == null)
                        {
                            throw new MessageException("至少设置一个餐段可售数量");
                        }
                    }
                    
                    foreach (SaleOutCycleModeTimespanVModel saleOutCycleModeTimespanVModel in timespanConfigList)
                    {
                        // A period with both values zero is treated as unused and skips the two
                        // checks below.
                        if (saleOutCycleModeTimespanVModel.TotalNum == 0 && saleOutCycleModeTimespanVModel.LeftNum == 0)
                        {
                            continue;
                        }
                        // Any other period must have a positive limit. Example: TotalNum 0 with
                        // LeftNum 3 throws here, and so does TotalNum -1 with LeftNum 0.
                        if (saleOutCycleModeTimespanVModel.TotalNum <= 0)
                        {
                            throw new MessageException("餐段限售数量不能为0");
                        }
                        // Example: TotalNum 5 with LeftNum 6 throws, while TotalNum 5 with LeftNum
                        // 5 passes.
                        if (saleOutCycleModeTimespanVModel.LeftNum > saleOutCycleModeTimespanVModel.TotalNum)
                        {
                            throw new MessageException("餐段可售余量不能超过餐段限售数量");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates or updates one sell-out record, writes its log row and a system operation log
        /// entry, commits, and then notifies. The caller's saleOutModel and timespanConfigList are
        /// changed in place by the normalisation steps.
        /// </summary>
        public async Task SaveSaleout(SaleOutVModel saleOutModel,
            List<SaleOutCycleModeTimespanVModel> timespanConfigList,bool isAllSaleout=false)
        {
            ValidSaleout(saleOutModel, timespanConfigList, isAllSaleout);
            // All-sold-out zeroes whatever quantity the chosen mode sells from. None clears the
            // total, which the step after this block then copies into today's count. Cycles clears
            // today's count, and Meal clears today's count and every period remainder.
            if (isAllSaleout)
            {
                if (saleOutModel.SaleOutType == DishSaleOutType.None)
                {
                    saleOutModel.TotalSaleNum = 0;
                }
                else if (saleOutModel.SaleOutType == DishSaleOutType.Times)
                {
                    if (saleOutModel.CycleMode == DishSaleoutCycleMode.Cycles)
                    {
                        saleOutModel.TodaySaleNum = 0;
                    }
                    else
                    {
                        saleOutModel.TodaySaleNum = 0;
                        // The model's own period list is zeroed and serialised into its
                        // TimespanConfig.
                        var timespanConfigList2 = saleOutModel.SaleoutCycleModeTimespanConfig;
                        foreach (SaleOutCycleModeTimespanVModel saleOutCycleModeTimespanVModel in timespanConfigList2)
                        {
                            saleOutCycleModeTimespanVModel.LeftNum = 0; 
                        }
                        // The passed list is zeroed as well, because that list is what gets
                        // serialised into the stored record's TimespanConfig further down.
                        foreach (SaleOutCycleModeTimespanVModel saleOutCycleModeTimespanVModel in timespanConfigList)
                        {
                            saleOutCycleModeTimespanVModel.LeftNum = 0;
                        }
                        saleOutModel.TimespanConfig = SystemJsonConvert.Serialize(timespanConfigList2);
                    }
                }
            }
            // For type None, today's quantity simply mirrors the total and there is no per-cycle
            // refill. Example: TotalSaleNum 8 gives TodaySaleNum 8 and CycleSaleNum 0; after
            // all-sold-out both end up 0.
            if (saleOutModel.SaleOutType == DishSaleOutType.None)
            {
                saleOutModel.TodaySaleNum = saleOutModel.TotalSaleNum;
                saleOutModel.CycleSaleNum = 0;
            }
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            // The unit of work asks for a new transaction only when the connection has none open,
            // so a surrounding transaction is joined instead of nested. Nothing below is kept
            // unless Commit is reached.
            using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
            {
                // Looks for an existing record for the same dish and spec, or the same request, so
                // a save with Id 0 updates that record instead of adding a second one.
                var oldModel = await getDishOrRequestId(saleOutModel, db);
                if (oldModel != null)
                {
                    if (saleOutModel.Id == 0)
                    {
                        saleOutModel.Id = oldModel.Id;
                    }
                }
                bool isEdit = false;
                PosDishSaleOutInfo model = null;
                // Create path: a new snowflake id, the shop's org id and the current business date
                // are stamped on a copy of the incoming model.
                if (saleOutModel.Id == 0)
                {
                    model = saleOutModel.CopyFrom<PosDishSaleOutInfo>();
                    model.Id = SnowFlakeUtil.GetId();
                    model.OrgId = ShopConfig.Instance.OrgId;
                    model.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                    // Period JSON is stored only for Times with Meal mode. Every other mode stores
                    // an empty string, so no stale period data is left behind.
                    if (saleOutModel.SaleOutType == DishSaleOutType.Times &&
                        saleOutModel.CycleMode == DishSaleoutCycleMode.Meal)
                    {
                        model.TimespanConfig = SystemJsonConvert.Serialize(timespanConfigList);
                    }
                    else
                    {
                        model.TimespanConfig = string.Empty;
                    }
                    model.CreatedBy = ServiceContext.Current.User.StaffId;
                    model.CreatedOn = RMSDateTime.Now;
                    model.ModifiedBy = ServiceContext.Current.User.StaffId;
                    model.ModifiedOn = RMSDateTime.Now;
                    model.SyncStatus = 0;
                    model.StatusCode = 1;
                    // Null request name fields are replaced with empty strings before the row is
                    // stored.
                    model.RequestName = model.RequestName ?? string.Empty;
                    model.RequestTypeName = model.RequestTypeName ?? string.Empty;
                    await dishSaleOutBusiness.CreateAsync(model);
                    isEdit = false;
                    
                }
                else
                {
                    // Edit path: the stored row must exist and still be active. StatusCode 0 is
                    // what CancelSaleout sets, so a cancelled record cannot be edited back through
                    // here.
                    model= await dishSaleOutBusiness.GetByIdAsync<PosDishSaleOutInfo>(saleOutModel.Id);
                    if (model == null || model.StatusCode == 0)
                    {
                        throw new MessageException("修改的数据不存在！");
                    }
                    
                    // Creation audit fields are read before the incoming model overwrites the
                    // whole row, then restored. All other columns come from the caller's model.
                    long createdBy = model.CreatedBy;
                    DateTime createdOn = model.CreatedOn;
                    model = saleOutModel.CopyFrom<PosDishSaleOutInfo>();
                    model.CreatedBy = createdBy;
                    model.CreatedOn = createdOn;
                    if (saleOutModel.SaleOutType == DishSaleOutType.Times &&
                        saleOutModel.CycleMode == DishSaleoutCycleMode.Meal)
                    {
                        model.TimespanConfig = SystemJsonConvert.Serialize(timespanConfigList);
                    }
                    else
                    {
                        model.TimespanConfig = string.Empty;
                    }
                    model.ModifiedBy = ServiceContext.Current.User.StaffId;
                    model.ModifiedOn = RMSDateTime.Now;
                    model.StatusCode = 1;
                    model.SyncStatus = 0;
                    
                    model.RequestName = model.RequestName ?? string.Empty;
                    model.RequestTypeName = model.RequestTypeName ?? string.Empty;
                    await dishSaleOutBusiness.UpdateAsync(model);
                    isEdit = true;
                }

                // The log row is copied from the record just written. Operation type 1 marks a
                // create and 3 marks an edit.
                PosDishSaleOutLogInfo posLog = model.CopyFrom<PosDishSaleOutLogInfo>();
                posLog.Id = SnowFlakeUtil.GetId();
                posLog.OrgId = ShopConfig.Instance.OrgId;
                posLog.OperationType = isEdit ? 3 : 1;
                posLog.CreatedBy = ServiceContext.Current.User.StaffId;
                posLog.CreatedOn = RMSDateTime.Now;
                posLog.ModifiedBy = ServiceContext.Current.User.StaffId;
                posLog.ModifiedOn = RMSDateTime.Now;
                posLog.SyncStatus = 0;
                posLog.StatusCode = 1;
                await dishSaleOutBusiness.CreateAsync(posLog);

                // The operation log text lists the dish and spec name, the total (a negative total
                // gets a separate label), the sale-out type and today's quantity.
                string content = $"{saleOutModel.ItemType.GetDescription()} 沽清设置：{model.DishName + "(" + model.SpecName + ")"} [总可用:{(model.TotalSaleNum < 0 ? "不限制" : model.TotalSaleNum)}、沽清方式:{saleOutModel.SaleOutType.GetDescription()}、今日可售数量:{model.TodaySaleNum} ]";
                // For request items the text is replaced with the request name and the sale-out
                // type only.
                if(saleOutModel.ItemType==DishSaleOutItemType.Requests)
                {
                    content= $"{saleOutModel.ItemType.GetDescription()} 沽清设置：{model.RequestName} [沽清方式:{saleOutModel.SaleOutType.GetDescription()}]";
                }
                await BaseService.AddSystemOperationLog(db, LogOperationType.DishSaleout_Set, content);

                // Commit comes before the callback, so the callback runs only after the writes are
                // kept. If Commit throws, no notification is sent.
                unitOfWork.Commit();
                UploadSaleoutnAction?.Invoke();
            }
        }

        /// <summary>
        /// Applies one template setting to many dishes. Validation and normalisation run once on
        /// the template, then each dish gets its own record. All inserts, updates and logs are
        /// written in bulk before a single commit.
        /// </summary>
        public async Task SaveSaleouts(List<BatchSaleoutDishModel> dishes, SaleOutVModel defaultSaleOutModel,
            List<SaleOutCycleModeTimespanVModel> timespanConfigList,bool isAllSaleout=false)
        {
            ValidSaleout(defaultSaleOutModel, timespanConfigList, isAllSaleout);
            if (isAllSaleout)
            {
                if (defaultSaleOutModel.SaleOutType == DishSaleOutType.None)
                {
                    defaultSaleOutModel.TotalSaleNum = 0;
                }
                else if (defaultSaleOutModel.SaleOutType == DishSaleOutType.Times)
                {
                    if (defaultSaleOutModel.CycleMode == DishSaleoutCycleMode.Cycles)
                    {
                        defaultSaleOutModel.TodaySaleNum = 0;
                    }
                    else
                    {
                        defaultSaleOutModel.TodaySaleNum = 0;
                        var timespanConfigList2 = defaultSaleOutModel.SaleoutCycleModeTimespanConfig;
                        foreach (SaleOutCycleModeTimespanVModel saleOutCycleModeTimespanVModel in timespanConfigList2)
                        {
                            saleOutCycleModeTimespanVModel.LeftNum = 0;
                        }
                        foreach (SaleOutCycleModeTimespanVModel saleOutCycleModeTimespanVModel in timespanConfigList)
                        {
                            saleOutCycleModeTimespanVModel.LeftNum = 0;
                        }
                        defaultSaleOutModel.TimespanConfig = SystemJsonConvert.Serialize(timespanConfigList2);
                    }
                }
            }
            if (defaultSaleOutModel.SaleOutType == DishSaleOutType.None)
            {
                defaultSaleOutModel.TodaySaleNum = defaultSaleOutModel.TotalSaleNum;
                defaultSaleOutModel.CycleSaleNum = 0;
            }
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
            {
                // Existing records for all the dishes are loaded in one query and then matched in
                // memory by DishId and SpecId, so different specs of one dish are kept apart.
                var dbDatas = await dishSaleOutBusiness.GetDishOrCookingSaleOutInfoList(dishes.Select(t => t.DishId).ToList());
                List<PosDishSaleOutInfo> newDatas = new List<PosDishSaleOutInfo>();
                List<PosDishSaleOutInfo> updateDatas = new List<PosDishSaleOutInfo>();
                List<PosDishSaleOutLogInfo> posLogs = new List<PosDishSaleOutLogInfo>();
                foreach (BatchSaleoutDishModel dish in dishes)
                {
                    // A deep clone per dish stops the Id adopted below, and the other changes,
                    // from carrying over to the next dish through the shared template.
                    var saleOutModel = ObjectCopyUtil.DeepCloneByEmit(defaultSaleOutModel);
                    var oldModel = dbDatas.FirstOrDefault(t => t.DishId == dish.DishId && t.SpecId == dish.SpecId);
                    if (oldModel != null && saleOutModel.Id == 0)
                    {
                        saleOutModel.Id = oldModel.Id;
                    }

                    bool isEdit = false;
                    PosDishSaleOutInfo model = null;
                    if (saleOutModel.Id == 0)
                    {
                        model = saleOutModel.CopyFrom<PosDishSaleOutInfo>();
                        model.Id = SnowFlakeUtil.GetId();
                        model.OrgId = ShopConfig.Instance.OrgId;
                        model.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                        if (saleOutModel.SaleOutType == DishSaleOutType.Times &&
                            saleOutModel.CycleMode == DishSaleoutCycleMode.Meal)
                        {
                            model.TimespanConfig = SystemJsonConvert.Serialize(timespanConfigList);
                        }
                        else
                        {
                            model.TimespanConfig = string.Empty;
                        }
                        model.CreatedBy = ServiceContext.Current.User.StaffId;
                        model.CreatedOn = RMSDateTime.Now;
                        model.ModifiedBy = ServiceContext.Current.User.StaffId;
                        model.ModifiedOn = RMSDateTime.Now;
                        model.SyncStatus = 0;
                        model.StatusCode = 1;
                        model.RequestName = model.RequestName ?? string.Empty;
                        model.RequestTypeName = model.RequestTypeName ?? string.Empty;
                        newDatas.Add(model);
                        isEdit = false;
                    }
                    else
                    {
                        // Edit path: the matched record from the bulk query stands in for a fresh
                        // read by id. Only its creation audit fields are kept; the rest is rebuilt
                        // from the template clone.
                        model = oldModel;
                        long createdBy = model.CreatedBy;
                        DateTime createdOn = model.CreatedOn;
                        if (model == null || model.StatusCode == 0)
                        {
                            throw new MessageException("修改的数据不存在！");
                        }
                        
                        model = saleOutModel.CopyFrom<PosDishSaleOutInfo>();
                        model.CreatedBy = createdBy;
                        model.CreatedOn = createdOn;
                        if (saleOutModel.SaleOutType == DishSaleOutType.Times &&
                            saleOutModel.CycleMode == DishSaleoutCycleMode.Meal)
                        {
                            model.TimespanConfig = SystemJsonConvert.Serialize(timespanConfigList);
                        }
                        else
                        {
                            model.TimespanConfig = string.Empty;
                        }
                        model.ModifiedBy = ServiceContext.Current.User.StaffId;
                        model.ModifiedOn = RMSDateTime.Now;
                        model.StatusCode = 1;
                        model.SyncStatus = 0;
                        model.RequestName = model.RequestName ?? string.Empty;
                        model.RequestTypeName = model.RequestTypeName ?? string.Empty;
                        updateDatas.Add(model);
                        isEdit = true;
                    }

                    // Both paths copy the model from the template, so dish and spec identity
                    // fields are set from this dish. Feeding (add-on) dishes are stored with item
                    // type 2, all others with 1.
                    model.DishName = dish.DishName;
                    model.SpecName = dish.SpecName;
                    model.DishId = dish.DishId;
                    model.SpecId = dish.SpecId;
                    model.ItemType = dish.IsFeedingDish == 1 ? 2 : 1;

                    // The log row is copied after the dish fields are set, so each log row names
                    // its own dish instead of the template.
                    PosDishSaleOutLogInfo posLog = model.CopyFrom<PosDishSaleOutLogInfo>();
                    posLog.Id = SnowFlakeUtil.GetId();
                    posLog.OrgId = ShopConfig.Instance.OrgId;
                    posLog.OperationType = isEdit ? 3 : 1;
                    posLog.CreatedBy = ServiceContext.Current.User.StaffId;
                    posLog.CreatedOn = RMSDateTime.Now;
                    posLog.ModifiedBy = ServiceContext.Current.User.StaffId;
                    posLog.ModifiedOn = RMSDateTime.Now;
                    posLog.SyncStatus = 0;
                    posLog.StatusCode = 1;
                    posLogs.Add(posLog);
                }

                // The three bulk writes are each skipped when their list is empty. Records are
                // written before their log rows, all inside the same unit of work.
                if (!newDatas.IsNullOrEmpty())
                {
                    await dishSaleOutBusiness.CreateAsync(newDatas);
                }
                
                if (!updateDatas.IsNullOrEmpty())
                {
                    await dishSaleOutBusiness.UpdateAsync(updateDatas);
                }
                if (!posLogs.IsNullOrEmpty())
                {
                    await dishSaleOutBusiness.CreateAsync(posLogs);
                }
                // A single operation log entry covers the whole batch, with the template's
                // settings and every dish listed as name(spec), comma-separated.
                string content =
                    $"{defaultSaleOutModel.ItemType.GetDescription()} 批量沽清设置： [总可用:{(defaultSaleOutModel.TotalSaleNum < 0 ? "不限制" : defaultSaleOutModel.TotalSaleNum)}、沽清方式:{defaultSaleOutModel.SaleOutType.GetDescription()}、今日可售数量:{defaultSaleOutModel.TodaySaleNum} ]，菜品：{string.Join(",", dishes.Select(t => t.DishName + "(" + t.SpecName + ")"))}";
                await BaseService.AddSystemOperationLog(db, LogOperationType.DishSaleout_Set, content);
                unitOfWork.Commit();
                UploadSaleoutnAction?.Invoke();
            }
        }

        /// <summary>
        /// Returns the existing record for the model's dish and spec, or the first record for its
        /// request, or null for any other item type. SaveSaleout passes its database so the lookup
        /// runs on the same client as its writes.
        /// </summary>
        static async Task<SaleOutVModel> getDishOrRequestId(SaleOutVModel saleOutVModel,SqlSugarClient db=null)
        {
            DishSaleOutBusiness dishSaleOutBusiness = new DishSaleOutBusiness(db);
            if (saleOutVModel.ItemType == DishSaleOutItemType.Dish || saleOutVModel.ItemType==DishSaleOutItemType.Cooking)
            {
                var listOld = await dishSaleOutBusiness.GetDishOrCookingSaleOutList(new List<long>() { saleOutVModel.DishId });
                // The query is by dish id only, so the spec is matched here. A dish with two specs
                // has two records, and only the matching one is returned.
                return listOld?.FirstOrDefault(j =>  j.DishId == saleOutVModel.DishId && j.SpecId==saleOutVModel.SpecId);
            }
            else if (saleOutVModel.ItemType == DishSaleOutItemType.Requests)
            {
                var listOld = await dishSaleOutBusiness.GetRequestSaleOutList(new List<long>() { saleOutVModel.RequestId });
                return listOld?.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Maps dishes to their sell-out record ids by dish id and default spec id, then cancels
        /// those records. If nothing matches, CancelSaleout gets an empty list: it writes nothing
        /// but still commits and notifies.
        /// </summary>
        public async Task CancelSaleouts(List<DishPriceModel> dishes)
        {
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            var listOrCooking = await dishSaleOutBusiness.GetDishOrCookingSaleOutInfoList(dishes.Select(t => t.Dish.DishId).ToList());
            // A record counts only if its spec is the dish's DefaultSpec. Records for other specs
            // of the same dish stay active.
            var ids = listOrCooking.Where(t => dishes.Any(j => t.DishId == j.Dish.DishId && t.SpecId == j.DefaultSpec.SpecId)).Select(t => t.Id).ToList();
            await CancelSaleout(ids);

        }
        
        /// <summary>
        /// 按沽清记录ID，取消沽清
        /// </summary>
        /// <param name="ids"></param>
        public async Task CancelSaleout(List<long> ids)
        {
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
            {
                // Loads every record in one query. Ids with no matching row are skipped silently
                // in the loop below.
                var list = await dishSaleOutBusiness.GetByIdsAsync<PosDishSaleOutInfo, long>(ids, "");
                List<PosDishSaleOutInfo> updates = new List<PosDishSaleOutInfo>();
                List<PosDishSaleOutLogInfo> logs = new List<PosDishSaleOutLogInfo>();
                List<string> content = new List<string>();
                foreach (var id in ids)
                {
                    var model = list.FirstOrDefault(t => t.Id == id);
                    if (model != null)
                    {
                        // Cancelling is soft: the row stays with StatusCode 0, and SyncStatus 0
                        // marks the change for upload.
                        model.StatusCode = 0;
                        model.SyncStatus = 0;
                        updates.Add(model);

                        PosDishSaleOutLogInfo posLog = model.CopyFrom<PosDishSaleOutLogInfo>();
                        posLog.Id = SnowFlakeUtil.GetId();
                        posLog.OrgId = ShopConfig.Instance.OrgId;
                        // Operation type 2 marks a cancel in the log table.
                        posLog.OperationType = 2;
                        posLog.CreatedBy = ServiceContext.Current.User.StaffId;
                        posLog.CreatedOn = RMSDateTime.Now;
                        posLog.ModifiedBy = ServiceContext.Current.User.StaffId;
                        posLog.ModifiedOn = RMSDateTime.Now;
                        posLog.SyncStatus = 0;
                        posLog.StatusCode = 1;
                        logs.Add(posLog);

                        string name = model.DishName + "(" + model.SpecName + ")";
                        // Item type 3 records are named by their request name. All others are
                        // named as dish(spec).
                        if (model.ItemType == 3)
                        {
                            name = model.RequestName;
                        }
                        content.Add(name);
                    }
                }

                if (!updates.IsNullOrEmpty())
                {
                    // Only the two status columns are written, so quantities and audit columns on
                    // the cancelled rows are left as they were.
                    await dishSaleOutBusiness.UpdateAsync(updates, "StatusCode,SyncStatus");
                }

                if (!logs.IsNullOrEmpty())
                {
                    await dishSaleOutBusiness.CreateAsync(logs);
                }

                // One operation log entry lists every cancelled name. Its item-type label comes
                // from the first updated record only, even when the batch mixes item types.
                if (!updates.IsNullOrEmpty())
                {
                    await BaseService.AddSystemOperationLog(db,
                        LogOperationType.DishSaleout_Cancel,
                        ((DishSaleOutItemType)updates.FirstOrDefault().ItemType).GetDescription()+":" + string.Join(",", content) + " 取消沽清");
                }

                unitOfWork.Commit();
                UploadSaleoutnAction?.Invoke();
            }
        }

        /// <summary>
        /// Looks up the records for the request and cancels the first one found, reusing
        /// CancelSaleout for the status change, logs and notification.
        /// </summary>
        public async Task CancelRequestSaleout(long requestId)
        {
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var massList = await dishSaleOutBusiness.QueryAsync<PosDishSaleOutInfo>(t => t.RequestId == requestId);
            var id = massList.FirstOrDefault().Id;
            await CancelSaleout(new List<long>() { id });
        }

        /// <summary>
        /// 更新可售余量
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="num"></param>
        public async Task UpdateLeftNum(List<SaleOutVModel> datas,decimal num)
        {
            // Sets the same remaining quantity on every listed record. Each record gets its own
            // update, log row and operation log entry, all inside one unit of work. Example: two
            // records with num 5 both end with TodaySaleNum 5.
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
            {
                foreach (var saleOutVModel in datas)
                {
                    // Each record is re-read by the Id on the view model, so only the Id matters
                    // from the passed models.
                    var model = await dishSaleOutBusiness.GetByIdAsync<PosDishSaleOutInfo>(saleOutVModel.Id);
                    {
                        model.TodaySaleNum = num;
                        model.ModifiedBy = ServiceContext.Current.User.StaffId;
                        model.ModifiedOn = RMSDateTime.Now;
                        model.SyncStatus = 0;
                        // Only today's quantity, the modifier, the modification time and the sync
                        // flag are written. Totals and cycle settings are left untouched.
                        await dishSaleOutBusiness.UpdateAsync(model,"TodaySaleNum,ModifiedBy,ModifiedOn,SyncStatus");
                        PosDishSaleOutLogInfo posLog = model.CopyFrom<PosDishSaleOutLogInfo>();
                        posLog.Id = SnowFlakeUtil.GetId();
                        posLog.OrgId = ShopConfig.Instance.OrgId;
                        // Recorded with the same operation type 3 as an edit made through
                        // SaveSaleout.
                        posLog.OperationType = 3;
                        posLog.CreatedBy = ServiceContext.Current.User.StaffId;
                        posLog.CreatedOn = RMSDateTime.Now;
                        posLog.ModifiedBy = ServiceContext.Current.User.StaffId;
                        posLog.ModifiedOn = RMSDateTime.Now;
                        posLog.SyncStatus = 0;
                        posLog.StatusCode = 1;
                        await dishSaleOutBusiness.CreateAsync(posLog);
                        string name = model.DishName + "(" + model.SpecName + ")";
                        if (model.ItemType == 3)
                        {
                            name = model.RequestName;
                        }

                        await BaseService.AddSystemOperationLog(db,
                            LogOperationType.DishSaleout_Set,
                            $"{((DishSaleOutItemType)model.ItemType).GetDescription()}:{name} 余量调整： {num}");
                        
                    }
                }

                unitOfWork.Commit();
                UploadSaleoutnAction?.Invoke();
            }
        }

        /// <summary>
        /// Runs at a business-day change. It selects active records whose SaleOutType is 2 and
        /// CycleMode is 1 and whose BusinessDate differs from the new date. Request records are
        /// deleted; the others move to the new date with a refilled quantity. Because moved rows
        /// then carry the new date, a second call with the same date finds nothing for them.
        /// </summary>
        public static async Task ExecuteBusinessDateChange(DateTime businessDate)
        {
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            var listData = await dishSaleOutBusiness.QueryAsync<PosDishSaleOutInfo>(x => x.StatusCode == 1 && x.BusinessDate != businessDate && x.SaleOutType == 2 && x.CycleMode == 1);
            // With no matching rows, no unit of work is opened and no notification is sent.
            if (listData != null && listData.Count > 0)
            {
                using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
                {
                    foreach (var item in listData)
                    {
                        if (item.ItemType == (int)DishSaleOutItemType.Requests)
                        {
                            // Request-type records are removed outright, not refilled. A log row
                            // is still written for them below, copied from the in-memory item.
                            await dishSaleOutBusiness.DeleteByIdAsync<PosDishSaleOutInfo>(item.Id);
                        }
                        else
                        {
                            item.BusinessDate = businessDate;
                            // Refill for the new day is the per-cycle quantity capped by the
                            // overall total. Example: TotalSaleNum 30 and CycleSaleNum 20 gives
                            // 20; TotalSaleNum -1 (unlimited) gives the cycle quantity.
                            item.TodaySaleNum = item.TotalSaleNum < 0 ? item.CycleSaleNum : Math.Min(item.TotalSaleNum, item.CycleSaleNum);
                            item.ModifiedBy = ServiceContext.Current.User.StaffId;
                            item.ModifiedOn = RMSDateTime.Now;
                            item.SyncStatus = 0;
                            // This update is synchronous, unlike the other awaited writes. It
                            // writes only the date, quantity, audit and sync columns.
                            dishSaleOutBusiness.Update(item, "BusinessDate,TodaySaleNum,ModifiedBy,ModifiedOn,SyncStatus");
                        }
                        PosDishSaleOutLogInfo posLog = item.CopyFrom<PosDishSaleOutLogInfo>();
                        posLog.Id = SnowFlakeUtil.GetId();
                        posLog.OrgId = ShopConfig.Instance.OrgId;
                        // Operation type 4 marks an automatic reset, for both deleted and refilled
                        // records.
                        posLog.OperationType = 4;
                        posLog.CreatedBy = ServiceContext.Current.User.StaffId;
                        posLog.CreatedOn = RMSDateTime.Now;
                        posLog.ModifiedBy = ServiceContext.Current.User.StaffId;
                        posLog.ModifiedOn = RMSDateTime.Now;
                        posLog.SyncStatus = 0;
                        posLog.StatusCode = 1;
                        await dishSaleOutBusiness.CreateAsync(posLog);
                        string name = item.DishName + "(" + item.SpecName + ")";
                        if (item.ItemType == 3)
                        {
                            name = item.RequestName;
                        }
                        // The text shows the item's TodaySaleNum after the reset. For a deleted
                        // request record this is the value it had before deletion.
                        await BaseService.AddSystemOperationLog(db,
                            LogOperationType.DishSaleout_Set,
                            $"{((DishSaleOutItemType)item.ItemType).GetDescription()}:{name} 周期重置： {item.TodaySaleNum}");
                    }
                    unitOfWork.Commit();
                    UploadSaleoutnAction?.Invoke();
                }
            }
        }


        /// <summary>
        /// Runs when a meal period ends. It selects active records whose SaleOutType is 2 and
        /// CycleMode is 2, refills only the period matching lastTimespan in each record's period
        /// JSON, and stamps the current business date on each record.
        /// </summary>
        public static async Task ExecuteBusinessTimespanChange(BiBusinessTimespanInfo lastTimespan)
        {
            var dishSaleOutBusiness = new DishSaleOutBusiness();
            var db = dishSaleOutBusiness.GetDb();
            var listData = await dishSaleOutBusiness.QueryAsync<PosDishSaleOutInfo>(x => x.StatusCode == 1 && x.SaleOutType==2 && x.CycleMode==2);
            if (listData != null && listData.Count > 0)
            {
                using (var unitOfWork = db.CreateContext(db.Ado.IsNoTran()))
                {
                    foreach (var item in listData)
                    {
                        item.BusinessDate = DataCache.Instance.CurrentBusinessDate;
                        // A record whose period JSON holds no entries is skipped entirely: it gets
                        // no update, no log row and no date change.
                        var listTimespans=JsonConvert.DeserializeObject<List<SaleOutCycleModeTimespanVModel>>(item.TimespanConfig);
                        if (listTimespans == null || listTimespans.Count <= 0)
                        {
                            continue;
                        }
                        // A record with no entry for the ended period is still re-serialised,
                        // re-dated, updated and logged, with its period values unchanged.
                        var ts=listTimespans.Find(t => t.TimespanId == lastTimespan.BusinessTimespanId);
                        if (ts != null)
                        {
                            // Refills only the period that just ended, capped by the total limit.
                            // Example: TotalSaleNum 50 and period TotalNum 80 gives LeftNum 50;
                            // with TotalSaleNum -1 (unlimited) the period gets its full TotalNum.
                            ts.LeftNum= item.TotalSaleNum < 0 ? ts.TotalNum : Math.Min(item.TotalSaleNum, ts.TotalNum);
                            
                        }

                        // The whole period list is written back as JSON, with Newtonsoft here,
                        // together with the date and audit columns.
                        item.TimespanConfig = JsonConvert.SerializeObject(listTimespans);
                        item.ModifiedBy = ServiceContext.Current.User.StaffId;
                        item.ModifiedOn = RMSDateTime.Now;
                        item.SyncStatus = 0;
                        dishSaleOutBusiness.Update(item, "BusinessDate,TimespanConfig,ModifiedBy,ModifiedOn,SyncStatus");
                        PosDishSaleOutLogInfo posLog = item.CopyFrom<PosDishSaleOutLogInfo>();
                        posLog.Id = SnowFlakeUtil.GetId();
                        posLog.OrgId = ShopConfig.Instance.OrgId;
                        // Logged with operation type 4, the same as the daily reset. No system
                        // operation log entry is added on this path.
                        posLog.OperationType = 4;
                        posLog.CreatedBy = ServiceContext.Current.User.StaffId;
                        posLog.CreatedOn = RMSDateTime.Now;
                        posLog.ModifiedBy = ServiceContext.Current.User.StaffId;
                        posLog.ModifiedOn = RMSDateTime.Now;
                        posLog.SyncStatus = 0;
                        posLog.StatusCode = 1;
                        await dishSaleOutBusiness.CreateAsync(posLog);
                    }

                   
                    // One commit covers all records, and the upload callback runs once after it.
                    unitOfWork.Commit();
                    UploadSaleoutnAction?.Invoke();
                }
            }
        }
    }
}
