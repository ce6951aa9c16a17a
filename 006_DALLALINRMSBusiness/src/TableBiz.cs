/*
 * Manages the shop's dining tables and the edit locks held on their bills. FindDiningTableList
 * loads the table rows once and caches them, and the lookups by id, by serial and for the default
 * snack or takeout table all search that cached list. Locks are rows in dining_table_operate_lock,
 * keyed by bill id and tagged with the login session taken from ServiceContext. LockTable checks
 * for locks held by other sessions, deletes the caller's own lock and then inserts a new row,
 * while the unlock methods delete rows by bill, by session or by terminal mark. Settle hands each
 * settled order's table to TableStatusMappingBiz for a new status.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// One instance per process is reached through Instance, and the private constructor stops
    /// other code from creating more.
    /// </summary>
    public class TableBiz : BaseBiz
    {
        private static TableBiz _instance;
        private static readonly object obj = new object();
        private SortIndexHelper<DiningTableInfo> _sortIndexHelper;
        public static TableBiz Instance
        {
            get
            {
                // The null test runs again inside the lock, so two threads racing on first access
                // still create only one instance; obj serves only as the lock object.
                if (_instance == null)
                    lock (obj)
                        if (_instance == null)
                            _instance = new TableBiz();

                return _instance;
            }
        }
        /// <summary>
        /// This name is what CacheTableName returns. GetFromCache and SetCacheValue in this class
        /// are called without a key argument of their own.
        /// </summary>
        private string _cacheKey = "dining_table";
        private TableBiz()
        {
        }

        /// <summary>
        /// 当前的就餐配置
        /// </summary>
        public static DiningConfigInfo DiningConfigInstance
        {
            // The setting is read through BusinessSettingBiz on every access and nothing is kept
            // here.
            get { return BusinessSettingBiz.Instance.GetDiningConfig(); }
        }
        public SortIndexHelper<DiningTableInfo> SortIndexHelper
        {
            get
            {
                if (_sortIndexHelper == null)
                {
                    // The helper is created on the first read, over the DiningTableInfo
                    // repository, and is given the field names SortIndex and StatusCode. Later
                    // reads return the same helper.
                    _sortIndexHelper = SortIndexHelper<DiningTableInfo>.CreateInstance(GetRepository<DiningTableInfo>(), "SortIndex", "StatusCode");
                }
                return _sortIndexHelper;
            }
        }


        #region ICacheManager

        //配置数据需要重写该属性
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        #endregion

        public void LockTableStatus(int tableId)
        {
            // Writing 1-lock_status flips the flag: a row at 0 becomes 1 and a row at 1 becomes 0,
            // so two calls restore the starting value.
            string sql = string.Format("UPDATE dining_table SET lock_status=1-lock_status WHERE dining_table_id={0}", tableId);

            DataManager.IData.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 查询桌台
        /// </summary>
        /// <returns></returns>
        public List<DiningTableInfo> FindDiningTableList()
        {
            // A null from the cache means nothing is stored, so the query below runs and its
            // result is stored. Later calls get whatever the cache returns.
            var result = GetFromCache<List<DiningTableInfo>>();
            if (result == null)
            {
                // Keeps tables with status 1 created by this shop whose type is also active and is
                // either open to all organizations or mapped to this shop by an active map row.
                // The LEFT JOIN keeps types that have no map row, so the is_all_organization test
                // can still pass for them. Rows are ordered by sort_index ascending, then
                // table_serial descending.
                string sql = @"
                SELECT * FROM dining_table WHERE status_code=1 AND created_org = {0}
                AND dining_table_type_id IN (
                SELECT
                DISTINCT dt.`dining_table_type_id`
                FROM dining_table_type dt  
                LEFT JOIN `bm_dining_table_type_org_map` m ON 
                                    (   dt.`dining_table_type_id` = m.dining_table_type_id 
                                        AND m.status_code=1 
                                     )
                WHERE dt.status_code=1  
                AND (dt.is_all_organization = 1 OR m.organization_id={0})
                )
                ORDER BY sort_index ASC,table_serial DESC";
                // Both {0} placeholders receive the shop organization.
                sql = string.Format(sql, ShopConfig.Instance.ShopOrg);
                var dt = DataManager.IData.ExecuteDataTable(sql, false);
                result = GetRepository<DiningTableInfo>().ListModel(dt);
                SetCacheValue(result);
            }
            return result;
        }
        /// <summary>
        /// 桌台Id查询菜台
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DiningTableInfo GetDiningTableById(int id)
        {
            // List.Find returns the first match in list order, or null when there is none.
            var result = FindDiningTableList().Find(o => o.DiningTableId.Equals(id));
            // An id with no row, or a row whose status is Deleted, gives null.
            if (result == null
                   || result.StatusCode == (int)StatusCodeEnum.Deleted)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 桌台Id查询菜台名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDiningTableNameById(int id)
        {
            DiningTableInfo diningTable = GetDiningTableById(id);
            if (diningTable != null)
            {
                return diningTable.TableName;
            }
            // An unknown id gives an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// 根据编码查询
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public DiningTableInfo GetDiningTableBySerial(string serial)
        {
            // The serial comparison ignores case, so "a01" finds a table stored as "A01". When
            // serials repeat, the first table in sort order wins.
            var result = FindDiningTableList().Find(o => o.TableSerial.Equals(serial, StringComparison.OrdinalIgnoreCase));
            if (result == null
                   || result.StatusCode == (int)StatusCodeEnum.Deleted)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 查询默认快餐台
        /// </summary>
        /// <returns></returns>
        public DiningTableInfo GetDefaultSnackTable()
        {

            SnackKeyValueCollect keyValues = new SnackKeyValueCollect();
            // The default snack table's serial is read from the snack settings under
            // snack_dining_table and then looked up like any other serial. The result is null when
            // no listed table has that serial.
            return Instance.GetDiningTableBySerial(keyValues["snack_dining_table"]);
        }

        /// <summary>
        /// 查询外卖台
        /// </summary>
        /// <returns></returns>
        public DiningTableInfo GetDefaultThirdTakeoutSnackTable()
        {
            SnackKeyValueCollect keyValues = new SnackKeyValueCollect();
            var waimaiDiningTable = Instance.GetDiningTableBySerial(keyValues["WaimaiDiningTable"]);
            // When the takeout serial matches no table, the default snack table is used instead,
            // and that can itself be null.
            if (waimaiDiningTable == null)
            {
                return GetDefaultSnackTable();
            }
            return waimaiDiningTable;
        }

        /// <summary>
        /// 检查桌台是否加锁
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <returns></returns>
        public DiningTableOperateLockInfo CheckTableLocked(long wholeBillId)
        {
            // A bill id of 0 is treated as no bill, so no lock is reported.
            if (wholeBillId == 0)
            {
                return null;
            }

            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("WholeBillId", wholeBillId));

            var locks = GetRepository<DiningTableOperateLockInfo>().ListModel(conditions);

            // Returns null when the bill has no lock rows or when every row belongs to the current
            // login session, compared ignoring case.
            if (locks == null
                || locks.Count == 0
                || locks.All(o => o.LockSessionId.Equals(ServiceContext.Current.User.LoginUserSessionId, StringComparison.CurrentCultureIgnoreCase)))
            {
                return null;
            }
            // Otherwise the first lock held by another session is returned. For example, locks
            // from sessions A and B, with A logged in, give B's lock.
            return locks.Find(o => !o.LockSessionId.Equals(ServiceContext.Current.User.LoginUserSessionId, StringComparison.CurrentCultureIgnoreCase));
        }
        /// <summary>
        /// 获取某个订单锁台情况
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <returns></returns>
        public List<DiningTableOperateLockInfo> GetOrderLockInfos(long wholeBillId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("WholeBillId", wholeBillId));

            // Returns every lock row for the bill from any session. This method does no zero-id
            // check.
            return GetRepository<DiningTableOperateLockInfo>().ListModel(conditions);
        }
        /// <summary>
        /// 检查订单是否加锁， 订单加锁不能点菜
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <returns></returns>
        public DiningTableOperateLockInfo CheckTableLockedForOrderDish(long wholeBillId)
        {
            // A bill id of 0 means no order, so nothing blocks ordering.
            if (wholeBillId == 0)
            {
                return null;
            }

            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("WholeBillId", wholeBillId));

            var locks = GetRepository<DiningTableOperateLockInfo>().ListModel(conditions);

            if (locks == null || locks.Count == 0)
            {
                return null;
            }
            // When the current session holds a lock, it may still order unless another session
            // holds a lock in the Order status. With locks A and B(Order) and A logged in, the
            // Find below returns B's lock; if B has any other status, null comes back. When the
            // current session holds no lock, the first lock from another session is returned.
            if (locks.Exists(o => o.LockSessionId.Equals(ServiceContext.Current.User.LoginUserSessionId, StringComparison.CurrentCultureIgnoreCase)))
            {
                //当前用户异地登录只能查看，无法点菜
                if (!locks.Exists(o => o.LockOrderStatus == (int)LockOrderStatusType.Order && o.LockSessionId != ServiceContext.Current.User.LoginUserSessionId))
                {
                    return null;
                }
            }
            return locks.Find(o => !o.LockSessionId.Equals(ServiceContext.Current.User.LoginUserSessionId, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// 修改锁状态
        /// </summary>
        /// <param name="statusType"></param>
        public void UpdateLockOrderStatusType(LockOrderStatusType statusType)
        {
            // Updates every lock row of the current session regardless of bill, sets the status
            // and refreshes lock_time from the database clock. Both values are passed as
            // parameters.
            const string commandTextFormat = "UPDATE dining_table_operate_lock SET lock_time=NOW(),lock_order_status=@lock_order_status WHERE lock_session_id=@lock_session_id";

            ParameterCollection parameters = new ParameterCollection();
            parameters.Add("@lock_order_status", (int)statusType);
            parameters.Add("@lock_session_id", ServiceContext.Current.User.LoginUserSessionId);

            DataManager.IData.ExecuteNonQuery(commandTextFormat, parameters);
        }
        /// <summary>
        /// 锁定桌台
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <param name="statusType"></param>
        /// <param name="unlockOther"></param>
        public DiningTableOperateLockInfo LockTable(long wholeBillId, LockOrderStatusType statusType, bool unlockOther = true)
        {
            // Takes ip and mac from the requesting terminal's IP and Code, then delegates to the
            // full overload.
            return LockTable(wholeBillId: wholeBillId, ip: ServiceContext.Current.RequestTerminal.IP, mac: ServiceContext.Current.RequestTerminal.Code, statusType: statusType, unlockOther: unlockOther);
        }
        /// <summary>
        /// 锁定桌台
        /// </summary>
        /// <param name="wholeBillId"></param>
        /// <param name="ip"></param>
        /// <param name="mac"></param>
        /// <param name="statusType"></param>
        /// <param name="unlockOther"></param>
        public DiningTableOperateLockInfo LockTable(long wholeBillId, string ip, string mac, LockOrderStatusType statusType, bool unlockOther = true)
        {
            // A bill id of 0 or a blank terminal mark raises an exception before any lock row is
            // read or changed.
            if (wholeBillId == 0
                      || string.IsNullOrWhiteSpace(mac))
            {
                throw new Evt.Framework.Common.BusinessException("单ID不能为空或机器标识不能为空！");
            }
            // When unlockOther is true and another session already holds a lock, no new lock is
            // created and the blocking lock is returned to the caller. A null return therefore
            // means that a lock was created; a failure to create one is thrown to the caller.
            if (unlockOther)
            {
                //检查锁桌情况
                var lockInfo = CheckTableLocked(wholeBillId);
                if (lockInfo != null)
                {
                    // The blocking lock is logged with the caller's account, session, bill and
                    // terminal before it is returned unchanged.
                    LogUtil.Info(string.Format("锁台前检查存在锁  状态:{0} 锁台用户[账号:{1} Session:{2}] 订单ID:{3} unlockOther:{4} IP:{5} MAC:{6}", statusType.GetRemark(), ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId, wholeBillId, unlockOther, ip, mac));
                    return lockInfo;
                }
            }
            // Removes only the current session's earlier lock on this bill, so the insert below
            // leaves one row for this session. UnLockTable logs its failures instead of throwing
            // them, so locking goes on. With unlockOther false, neither the check nor this
            // deletion runs, and a new row is added beside any existing locks.
            if (unlockOther)
            {
                //解除，菜台已经加的锁（先删除已有的锁，再新加）
                UnLockTable(wholeBillId);
            }

            // StaffId fills both LockOperator and LockUser. The zero check runs after the own-lock
            // deletion, so a call without a staff id throws but has already removed that session's
            // lock on the bill.
            int staffId = (int)ServiceContext.Current.User.StaffId;
            string LoginUserSessionId = ServiceContext.Current.User.LoginUserSessionId;
            int userId = (int)ServiceContext.Current.User.StaffId;

            if (staffId == 0)
            {
                throw new BusinessException("操作人不能为空！");
            }

            LogUtil.Info(string.Format("锁台操作 状态:{0} 锁台用户[账号:{1} Session:{2}] 订单ID:{3} unlockOther:{4} IP:{5} MAC:{6}", statusType.GetRemark(), ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId, wholeBillId, unlockOther, ip, mac));
            // LockId comes from SnowFlakeUtil and LockSource from the terminal type. LockTime
            // comes from RMSDateTime.Now, while UpdateLockOrderStatusType stamps lock_time with
            // the database NOW().
            var entity = new DiningTableOperateLockInfo
            {
                WholeBillId = wholeBillId,
                LockId = SnowFlakeUtil.GetId(),
                LockSource = (int)ServiceContext.Current.RequestTerminal.TerminalType,
                LockTime = RMSDateTime.Now,
                LockIp = ip,
                LockMac = mac,
                LockSessionId = LoginUserSessionId,
                LockOrderStatus = (int)statusType,
                LockOperator = staffId,
                LockUser = userId
            };
            GetRepository<DiningTableOperateLockInfo>().Create(entity);
            return null;
        }

        /// <summary>
        /// 解除当前登陆用户对桌台的加锁
        /// </summary>
        public void UnLockTable(long wholeBillId)
        {
            // A zero bill id throws here, before the try block, so this error reaches the caller
            // and is not only logged.
            if (wholeBillId == 0)
            {
                throw new Evt.Framework.Common.BusinessException("单ID不能为空！");
            }
            try
            {
                LogUtil.Info(string.Format("自动解锁操作 解锁用户:[账号:{0} Session:{1}] 订单ID:{2}", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId, wholeBillId));

                ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("WholeBillId", wholeBillId));
                // Both conditions must match, so only the current session's rows for this bill are
                // deleted and locks of other sessions stay in place.
                conditions.Add(new Condition("LockSessionId", ServiceContext.Current.User.LoginUserSessionId));

                GetRepository<DiningTableOperateLockInfo>().Delete(conditions);

            }
            catch (Exception e)
            {
                // Any failure in logging or deleting is written to the error log and swallowed, so
                // callers cannot tell whether rows were removed.
                LogUtil.Error("用户Session：" + ServiceContext.Current.User.LoginUserSessionId + " 自动解锁失败：" + e.ToString());
            }
        }
        #region 扫码点餐锁台
        /// <summary>
        /// 解除订单的全部加锁
        /// </summary>
        public void UnLockTableByWholeOrderId(long wholeBillId)
        {
            if (wholeBillId == 0)
            {
                throw new Evt.Framework.Common.BusinessException("单ID不能为空！");
            }
            try
            {
                LogUtil.Info(string.Format("自动解锁操作 解锁用户:[账号:{0} Session:{1}] 订单ID:{2}", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId, wholeBillId));

                ConditionCollection conditions = new ConditionCollection();
                // Only the bill id is matched, so locks from every session and terminal on this
                // order are removed.
                conditions.Add(new Condition("WholeBillId", wholeBillId));

                GetRepository<DiningTableOperateLockInfo>().Delete(conditions);

            }
            catch (Exception e)
            {
                LogUtil.Error("用户Session：" + ServiceContext.Current.User.LoginUserSessionId + " 自动解锁失败：" + e.ToString());
            }
        }
        #endregion
        /// <summary>
        /// 强制解除桌台对已有的加锁
        /// </summary>
        public void ForceUnLockTable(long wholeBillId)
        {
            if (wholeBillId == 0)
            {
                throw new Evt.Framework.Common.BusinessException("单ID不能为空！");
            }
            try
            {
                LogUtil.Info(string.Format("强制解锁操作 解锁用户:[账号:{0} Session:{1}] 订单ID:{2}", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId, wholeBillId));

                ConditionCollection conditions = new ConditionCollection();
                conditions.Add(new Condition("WholeBillId", wholeBillId));

                // This is the same deletion as UnLockTableByWholeOrderId, covering all sessions on
                // the bill, but it is logged as a forced unlock.
                GetRepository<DiningTableOperateLockInfo>().Delete(conditions);

            }
            catch (Exception e)
            {
                LogUtil.Error("用户Session：" + ServiceContext.Current.User.LoginUserSessionId + "强制解锁失败：" + e.ToString());
            }
        }

        /// <summary>
        /// 强制解除Mac的锁
        /// </summary>
        public void UnLockByMac(string mac)
        {
            // A null or empty mark returns silently, whereas LockTable throws on a blank mark.
            if (string.IsNullOrEmpty(mac))
            {
                return;
            }
            try
            {
                LogUtil.Info(string.Format("强制解锁操作 解锁用户:[账号:{0} Session:{1}] MAC:{2}", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId, mac));

                ConditionCollection conditions = new ConditionCollection();
                // Deletes every lock taken from this terminal mark, across all bills and sessions.
                // The condition uses the column name lock_mac.
                conditions.Add(new Condition("lock_mac", mac));

                GetRepository<DiningTableOperateLockInfo>().Delete(conditions);

            }
            catch (Exception e)
            {
                LogUtil.Error("根据终端和用户解锁失败：" + e.ToString());
            }
        }

        /// <summary>
        /// 强制解除SessionId的锁
        /// </summary>
        public void UnLockBySessionId()
        {
            // With no session id there is nothing to match, so the method returns without touching
            // the lock table.
            if (string.IsNullOrEmpty(ServiceContext.Current.User.LoginUserSessionId))
            {
                return;
            }
            try
            {
                LogUtil.Info(string.Format("强制解锁操作 解锁用户:[账号:{0} Session:{1}]", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.LoginUserSessionId));

                ConditionCollection conditions = new ConditionCollection();
                // Removes all locks of the current session on every bill.
                conditions.Add(new Condition("lock_session_id", ServiceContext.Current.User.LoginUserSessionId));

                GetRepository<DiningTableOperateLockInfo>().Delete(conditions);

            }
            catch (Exception e)
            {
                LogUtil.Error("根据终端和用户解锁失败：" + e.ToString());
            }
        }
        /// <summary>
        /// 修改桌台状态
        /// </summary>
        /// <param name="orders"></param>
        public void Settle(List<DiningOrderInfo> orders)
        {
            // IsAutoClearTable equal to 1 sends tables straight to Clear, and any other value
            // leaves them PendingClean. The setting is read once for the whole batch.
            var orderStatus = BusinessSettingBiz.Instance.GetDiningConfig().IsAutoClearTable == 1 ? DiningTableStatusType.Clear : DiningTableStatusType.PendingClean;
            foreach (var item in orders)
            {
                // Each order passes its order id and table, and virtualId is true when
                // VirtualTableSerial is above 0. An empty list changes nothing.
                TableStatusMappingBiz.Instance.UpdateTableStatus(item.OrderId, item.DiningTableId, orderStatus, virtualId: item.VirtualTableSerial > 0);
            }

        }

        /// <summary>
        /// 是否全部为外接支付
        /// </summary>
        public bool IsEmpayAllDiningTable()
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("DiningOrderId", 0, OperationType.NotEqual));

            // Counts table-status mappings whose DiningOrderId is not 0. The result is true only
            // when that count is 0, meaning no mapped table carries an order.
            return GetRepository<TableStatusMappingInfo>().Count(conditions) == 0;
        }
    }
}
