/*
 * Saves wine-deposit bills and wine-take bills, and builds the print data for a deposit bill. Edit
 * and GetWineStoreSavePrintDataSource work on the deposit bill id given to the constructor, while
 * SaveFetchData is static. Each write runs in one database transaction through WineStoreBiz and
 * rolls back and rethrows on any exception. MessageException carries the messages meant for the
 * user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 存酒、取酒单据的保存与存酒单打印数据
    /// </summary>
    public class WineStoreService
    {
        /// <summary>
        /// Deposit bill id, 0 for a new bill. Edit uses it to find existing details, and the print
        /// method uses it to load the bill.
        /// </summary>
        private readonly long _saveId;

        /// <param name="saveId">存酒单ID，新增存酒时为0</param>
        public WineStoreService(long saveId)
        {
            _saveId = saveId;
        }

        /// <summary>
        /// 保存存酒单：主表ID为0时新增单据（生成存酒编号），否则更新主表；
        /// 明细ID为0的新增，大于0的更新（同一明细出现多次时以最后一条为准），
        /// 原单据中不在明细列表里的明细作软删除。
        /// </summary>
        /// <returns>存酒单ID</returns>
        public long Edit(WineStorageSaveInfo mainStorage, List<WineStorageSaveDetailInfo> details)
        {
            if (mainStorage == null)
            {
                throw new MessageException("存酒信息不存在");
            }
            // A null detail list counts as empty. For an existing bill, that soft-deletes all of
            // its details.
            details = details ?? new List<WineStorageSaveDetailInfo>();

            // Keyed by detail id, so a repeated id keeps only its last entry. Two entries with id
            // 12 mean only the second one is updated.
            var editDetails = new Dictionary<long, WineStorageSaveDetailInfo>();
            var newDetails = new List<WineStorageSaveDetailInfo>();
            foreach (var detail in details)
            {
                // A detail id of 0 or below means a new detail.
                if (detail.SaveDetailId > 0)
                {
                    editDetails[detail.SaveDetailId] = detail;
                }
                else
                {
                    newDetails.Add(detail);
                }
            }

            try
            {
                DbUtil.DataManager.BeginTransaction();
                // An id of 0 or below means a new bill. A negative id is reset to 0 before Create,
                // and the serial number is generated inside the transaction.
                if (mainStorage.StorageSaveId <= 0)
                {
                    mainStorage.StorageSaveId = 0;
                    mainStorage.StorageSaveSerial = WineStoreBiz.Instance.GenerateSaveSerial();
                    WineStoreBiz.Instance.Create(mainStorage);
                }
                else
                {
                    WineStoreBiz.Instance.Update(mainStorage);
                    // Existing details are read under the constructor's id when it is set,
                    // otherwise under the main record's id. Any detail not submitted is
                    // soft-deleted. Existing 10, 11 and 12 with 10 and 12 submitted gives
                    // deleteIds [11].
                    long oldSaveId = _saveId > 0 ? _saveId : mainStorage.StorageSaveId;
                    var deleteIds = WineStoreBiz.Instance.GetSaveDetailsByMainId(oldSaveId)
                        .Where(o => !editDetails.ContainsKey(o.SaveDetailId))
                        .Select(o => o.SaveDetailId).ToList();
                    WineStoreBiz.Instance.DeleteDetails(deleteIds);
                }

                // Updates run before creates. Each detail is attached to mainStorage.StorageSaveId
                // as it stands after the Create or Update above, and Edit returns that same id.
                foreach (var detail in editDetails.Values)
                {
                    detail.StorageSaveId = mainStorage.StorageSaveId;
                    WineStoreBiz.Instance.Update(detail);
                }
                foreach (var detail in newDetails)
                {
                    detail.StorageSaveId = mainStorage.StorageSaveId;
                    WineStoreBiz.Instance.Create(detail);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch
            {
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
            return mainStorage.StorageSaveId;
        }

        /// <summary>
        /// 保存取酒单：扣减各存酒明细的剩余数量并记录取酒明细，存酒单的酒取完时改为已取完状态。
        /// 任一明细剩余数量不足时整单不保存。
        /// </summary>
        /// <param name="wineList">要取的酒（DetailId 为存酒明细ID，FetchNum 为取酒数量）</param>
        /// <param name="fetchUserName">取酒人</param>
        /// <param name="remark">取酒备注</param>
        /// <returns>取酒单ID</returns>
        public static long SaveFetchData(List<WineStorageFetchDishView> wineList, string fetchUserName, string remark)
        {
            if (wineList == null || wineList.Count == 0)
            {
                throw new MessageException("请添加取酒数据");
            }
            // The creator comes from the current context user's staff id, cast to int.
            int staffId = (int)ServiceContext.Current.ContextUser.User.StaffId;
            DateTime now = RMSDateTime.Now;
            // The header is built before the transaction begins. Its serial number is generated
            // and the record created inside it.
            var take = new WineStorageTakeInfo
            {
                StorageTakeId = 0,
                TakeCustomerName = fetchUserName ?? string.Empty,
                Remark = remark ?? string.Empty,
                CreatedBy = staffId,
                CreatedOn = now,
                ModifiedBy = 0,
                ModifiedOn = now,
                StatusCode = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes,
                SyncStatus = (int)SyncStatus.Yes
            };

            try
            {
                DbUtil.DataManager.BeginTransaction();
                take.StorageTakeSerial = WineStoreBiz.Instance.GenerateTakeSerial();
                WineStoreBiz.Instance.Create(take);
                foreach (var wine in wineList)
                {
                    // A result of 0 or below counts as not enough wine left. The throw rolls back
                    // the whole take, including the header and earlier lines: if the second of
                    // three lines fails, none of them is saved.
                    if (WineStoreBiz.Instance.UpdateFetchNum(wine.DetailId, wine.FetchNum) <= 0)
                    {
                        throw new MessageException($"[{wine.DishName}]剩余数量不足，不能取酒");
                    }
                    WineStoreBiz.Instance.Create(new WineStorageTakeDetailInfo
                    {
                        StorageTakeDetailId = 0,
                        StorageTakeId = take.StorageTakeId,
                        SaveDetailId = wine.DetailId,
                        FetchNum = wine.FetchNum,
                        Remark = string.Empty,
                        CreatedBy = staffId,
                        CreatedOn = now,
                        ModifiedBy = 0,
                        ModifiedOn = now,
                        StatusCode = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes,
                        SyncStatus = (int)SyncStatus.Yes
                    });
                }
                // Each deposit bill is checked once, after all deductions. Two lines taken from
                // bill 5 lead to one check, and the bill is marked Over only if IsFetchOver
                // reports it fully taken.
                foreach (var saveId in wineList.Select(o => o.SaveId).Distinct())
                {
                    if (WineStoreBiz.Instance.IsFetchOver(saveId))
                    {
                        WineStoreBiz.Instance.UpdateSaveStoreStatus(saveId, WineSaveStoreStatus.Over);
                    }
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch
            {
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
            // Returns the take id as it stands on the record after Create.
            return take.StorageTakeId;
        }

        /// <summary>
        /// 生成存酒单打印数据，单据不存在时返回 null
        /// </summary>
        public WineStoreSaveDataSource GetWineStoreSavePrintDataSource()
        {
            var save = WineStoreBiz.Instance.GetSaveById(_saveId);
            // Returns null when the bill is missing or its status code is not Yes.
            if (save == null || save.StatusCode != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes)
            {
                return null;
            }
            // Only details with status_code 1 are included, ordered by detail id. The LEFT JOIN
            // keeps details that have no storage position.
            string sql = string.Format(@"
SELECT sd.`dish_name`,sd.`unit_name`,sd.`save_num`,sd.`left_num`,sd.`fetch_num`,sd.remark AS dish_remark,sd.assess_price,
p.`storage_position_name`,p.storage_position_serial
FROM wine_storage_save_detail sd
LEFT JOIN `wine_storage_position` p ON sd.`position_id` = p.`storage_position_id`
WHERE sd.status_code=1 AND sd.storage_save_id = {0}
ORDER BY sd.save_detail_id;", _saveId);
            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            // The operator is the bill's creator. If that staff member is missing, the operator
            // fields are empty strings.
            var staff = StaffBiz.Instance.GetStaffById(save.CreatedBy);

            WineStoreSaveDataSource ret = new WineStoreSaveDataSource();
            ret.Title = "存酒单";
            ret.SerialNo = save.StorageSaveSerial;
            ret.CustomerName = save.CustomerName;
            ret.CustomerPhone = save.Mobile;
            // The expiry date is printed as a date only, for example 2024-05-01.
            ret.ExpireDate = save.ExpiryDate.ToString("yyyy-MM-dd");
            ret.WineStoreRemark = save.Remark;
            ret.Operator = staff == null ? string.Empty : staff.StaffSerial;
            ret.OperatorName = staff == null ? string.Empty : staff.StaffName;
            ret.OperatorTime = save.CreatedOn;
            ret.Details = new List<WineStoreSaveDetail>();
            foreach (DataRow dr in dt.Rows)
            {
                // Each column is read as a string. DBNull position fields from the LEFT JOIN
                // become empty strings, and numbers are parsed with TryConvertUtil. The save
                // quantity is truncated to int, so 2.5 becomes 2.
                ret.Details.Add(new WineStoreSaveDetail()
                {
                    WSSDishName = dr["dish_name"].ToString(),
                    WSSUnitName = dr["unit_name"].ToString(),
                    WSSAccessPrice = TryConvertUtil.ToDecimal(dr["assess_price"].ToString()),
                    WSSSaveNum = (int)TryConvertUtil.ToDecimal(dr["save_num"].ToString()),
                    WSSFetchNum = TryConvertUtil.ToDecimal(dr["fetch_num"].ToString()),
                    WSSLeftNum = TryConvertUtil.ToDecimal(dr["left_num"].ToString()),
                    WSSPositionSerial = dr["storage_position_serial"].ToString(),
                    WSSPositionName = dr["storage_position_name"].ToString(),
                    WSSRemark = dr["dish_remark"].ToString()
                });
            }
            // SaveNum adds up the integer save quantities. The fetched and remaining totals add up
            // decimals first and then truncate, so 1.5 + 1.5 gives 3 and 0.5 + 0.7 gives 1.
            ret.SaveNum = ret.Details.Sum(o => o.WSSSaveNum);
            ret.FetchNum = (int)ret.Details.Sum(o => o.WSSFetchNum);
            ret.LeftNum = (int)ret.Details.Sum(o => o.WSSLeftNum);
            return ret;
        }
    }
}
