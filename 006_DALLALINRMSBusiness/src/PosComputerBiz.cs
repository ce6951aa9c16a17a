/*
 * Manages POS computer records and the terminal and terminal-binder rows of the current shop
 * organization. Each list is held in the BaseBiz cache under its own key: CacheTableName,
 * TerminalCacheTableName or TerminalBinderCacheTableName. Writes drop the matching cache so the
 * next read reloads it. GetBindFloorIds links the three lists: it confirms this machine by its MAC
 * address, finds its terminal by SecurityUtil.ClientId, and turns binder rows into floor ids.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class PosComputerBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static PosComputerBiz _instance;
        public static PosComputerBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PosComputerBiz();
                        }
                    }

                }
                return _instance;
            }
        }
        string _cacheKey = "pos_computer";
        public string TerminalCacheTableName = "bi_terminal";
        public string TerminalBinderCacheTableName = "bi_terminal_binder";
        public override string CacheTableName => _cacheKey;
        private PosComputerBiz()
        {

        }

        /// <summary>
        /// Only rows with StatusCode 1 are loaded, newest CreatedOn first, so soft-deleted
        /// computers drop out here.
        /// </summary>
        public List<PosComputerInfo> FindPosComputerInfo()
        {
            List<PosComputerInfo> infos = GetFromCache<List<PosComputerInfo>>();
            if (infos == null)
            {
                var condition = new ConditionCollection(new Condition("StatusCode", 1));
                infos = GetRepository<PosComputerInfo>().ListModel(condition, null, new OrderBy { FieldName = "CreatedOn", SortType = SortTypeEnum.Desc });
                SetCacheValue( infos);
            }
            return infos;
        }

        public PosComputerInfo GetPosComputerInfoByCode(string computerCode)
        {
            return FindPosComputerInfo().Find(o => o.ComputerCode == computerCode);
        }

        /// <summary>
        /// Returns an empty list unless a computer whose ComputerCode equals this machine's MAC
        /// address exists. Binder type 2 ids are added as they are. Type 1 ids are treated as
        /// DiningTableId values and mapped to their distinct FloorId. The two sources are not
        /// deduplicated against each other: type 2 giving [3] plus bound tables 10 and 11 on floor
        /// 3 gives [3, 3].
        /// </summary>
        public List<int> GetBindFloorIds()
        {
            List<int> bindPrinterFloorIds = new List<int>();
            List<int> bindTableIds = new List<int>();
            var currentPosCode = DALLALIN.RMS.Infrastructure.Runtimes.AppRuntimes.CurrentMacAddress;
            PosComputerInfo currentPosComputerInfo = null;
            if (!string.IsNullOrEmpty(currentPosCode))
            {
                currentPosComputerInfo = Instance.GetPosComputerInfoByCode(currentPosCode);
            }
            if (currentPosComputerInfo != null)
            {
                bindPrinterFloorIds = Instance.FindBinderDataIdbySerial(SecurityUtil.ClientId, 2, TerminalsType.POS);
                bindTableIds = Instance.FindBinderDataIdbySerial(SecurityUtil.ClientId, 1, TerminalsType.POS);
            }

            if (bindPrinterFloorIds == null)
            {
                bindPrinterFloorIds = new List<int>();
            }

            if (bindTableIds != null && bindTableIds.Count() > 0)
            {
                bindPrinterFloorIds.AddRange(TableBiz.Instance.FindDiningTableList().Where(t => bindTableIds.Contains(t.DiningTableId)).Select(t => t.FloorId).Distinct());
            }

            return bindPrinterFloorIds;
        }
        /// <summary>
        /// 创建并返回数据ID
        /// </summary>
        /// <param name="terminal"></param>
        /// <returns></returns>
        public int CreatePosComputerInfo(DefaultRequestTerminal terminal)
        {
            // The lookup by code has no status filter, so a soft-deleted row is found and revived
            // rather than duplicated. The cache is cleared before either branch so the next
            // FindPosComputerInfo reloads.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("ComputerCode", terminal.Code));
            var posInfo = GetRepository<PosComputerInfo>().GetModel(conditions);
            RemoveCache();
            if (posInfo != null)
            {
                // A soft-deleted row is brought back by setting its fields and resetting
                // StatusCode to 1.
                if (posInfo.ComputerName != terminal.Name
                    || posInfo.ComputerIp != terminal.IP
                    || posInfo.StatusCode == 0)
                {
                    posInfo.StatusCode = 1;
                    posInfo.ComputerName = terminal.Name;
                    posInfo.ComputerMac = terminal.Code;
                    posInfo.ComputerIp = terminal.IP;
                    posInfo.ComputerCode = terminal.Code;
                    posInfo.DeviceType = (int)terminal.TerminalType;
                    GetRepository<PosComputerInfo>().Update(posInfo);
                }

                // The existing id is returned whether or not an update was made.
                return posInfo.PosComputerId;
            }
            else
            {
                // A new row takes PosName and ComputerName from terminal.Name, and ComputerMac and
                // ComputerCode from terminal.Code. The method returns whatever Create returns.
                PosComputerInfo info = new PosComputerInfo();
                info.PosName = terminal.Name;
                info.ComputerName = terminal.Name;
                info.ComputerMac = terminal.Code;
                info.ComputerIp = terminal.IP;
                info.ComputerCode = terminal.Code;
                info.DeviceType = (int)terminal.TerminalType;
                info.CreatedOn = RMSDateTime.Now;
                info.BiTerminalId = 0;
                info.CreatedBy = 0;
                info.StatusCode = 1;
                return GetRepository<PosComputerInfo>().Create(info);
            }
        }



        /// <summary>
        /// Stamps each row with the current time and the current staff id, or 0 when ServiceContext
        /// has no user. If reading the context throws, ModifiedBy keeps its previous value. The
        /// cache is cleared once, after all rows are written.
        /// </summary>
        public void UpdatePosComputerInfo(List<PosComputerInfo> infos)
        {
            foreach (PosComputerInfo info in infos)
            {
                info.ModifiedOn = RMSDateTime.Now;
                try
                {
                    info.ModifiedBy = Infrastructure.ServiceContext.Current != null && Infrastructure.ServiceContext.Current.ContextUser != null && Infrastructure.ServiceContext.Current.ContextUser.User != null ? (int)Infrastructure.ServiceContext.Current.User.StaffId : 0;
                }
                catch { }
                GetRepository<PosComputerInfo>().Update(info);
            }
            RemoveCache();
        }
        public void UpdateTerminalStatusByUniqueCode(string uniqueCode, int terminalType, int status)
        {
            // Backslashes and single quotes are doubled before the value goes into the quoted SQL
            // literal. A null uniqueCode stays null and is interpolated as an empty string. The
            // terminal cache is not cleared here, so cached FindTerminals results keep the old
            // status until RemoveTerminalCache runs.
            var safeUniqueCode = uniqueCode?.Replace("\\", "\\\\").Replace("'", "''");
            var sql = $"UPDATE bi_terminal SET status_code={status} WHERE unique_code='{safeUniqueCode}' AND terminal_type={terminalType}";
            Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }
        public void DeletePosComputerInfo(PosComputerInfo info)
        {
            // Soft delete: the row stays in the table with StatusCode 0, so CreatePosComputerInfo
            // can revive it later.
            info.StatusCode = 0;
            GetRepository<PosComputerInfo>().Update(info);
            RemoveCache();
        }


        public void RemoveTerminalCache()
        {
            RemoveCache(TerminalCacheTableName);
            RemoveCache(TerminalBinderCacheTableName);
        }
        /// <summary>
        /// Loads active terminals whose created_org is the shop's organization. With fromCache
        /// false the database is read and the cache is left unchanged.
        /// </summary>
        public List<BiTerminalInfo> FindTerminals(bool fromCache = true)
        {
            List<BiTerminalInfo> infos;
            string sql;
            System.Data.DataTable dt;
            if (fromCache)
            {
                infos = GetFromCache<List<BiTerminalInfo>>(TerminalCacheTableName);
                if (infos == null)
                {
                    sql = "SELECT * FROM bi_terminal WHERE status_code=1 AND created_org={0}";
                    sql = string.Format(sql, Infrastructure.ShopConfig.Instance.ShopOrg);
                    dt = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                    infos = GetRepository<BiTerminalInfo>().ListModel(dt);
                    SetCacheValue(TerminalCacheTableName, infos);
                }

                return infos;
            }

            sql = "SELECT * FROM bi_terminal WHERE status_code=1 AND created_org={0}";
            sql = string.Format(sql, Infrastructure.ShopConfig.Instance.ShopOrg);
            dt = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<BiTerminalInfo>().ListModel(dt);
        }

        public void UpdateBiTerminalInfo(BiTerminalInfo model)
        {
            // Works as an upsert: when Update returns 0, the model is created. Both terminal
            // caches are cleared, because the binder query joins on terminal rows.
            if (GetRepository<BiTerminalInfo>().Update(model) == 0)
                GetRepository<BiTerminalInfo>().Create(model);

            RemoveTerminalCache();
        }
        public List<BiTerminalBinderInfo> FindTerminalBinders()
        {
            var infos = GetFromCache<List<BiTerminalBinderInfo>>(TerminalBinderCacheTableName);
            if (infos == null)
            {
                // The join keeps only active binders whose terminal is also active and belongs to
                // the shop's organization, so deactivating a terminal hides its binders as well.
                var sql = "SELECT tb.* FROM bi_terminal_binder tb\r\nINNER JOIN bi_terminal t ON t.terminal_id=tb.terminal_id\r\nWHERE  t.status_code=1 AND tb.status_code=1 AND  t.created_org={0}";

                sql = string.Format(sql, Infrastructure.ShopConfig.Instance.ShopOrg);
                var dt = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                infos = GetRepository<BiTerminalBinderInfo>().ListModel(dt);
                SetCacheValue(TerminalBinderCacheTableName, infos);
            }
            return infos;
        }

        /// <summary>
        /// Returns an empty list when no cached terminal has UniqueCode equal to terminalSerial, or
        /// when its type differs from terminalsType. Otherwise it returns the BinderDataId of each
        /// binder of that terminal with the given binderType. For example, binders (type 1, 10),
        /// (type 2, 3) and (type 1, 11) with binderType 1 give [10, 11].
        /// </summary>
        public List<int> FindBinderDataIdbySerial(string terminalSerial, int binderType, TerminalsType terminalsType)
        {
            var terminal = GetBiTerminalByDeviceId(terminalSerial);
            if (terminal == null || terminal.TerminalType != (int)terminalsType)
            {
                return new List<int>();
            }

            return FindTerminalBinders().FindAll(o => o.TerminalId == terminal.TerminalId && o.BinderType == binderType)
                .Select(o => o.BinderDataId).ToList();
        }

        public BiTerminalInfo GetBiTerminalByDeviceId(string deviceId)
        {
            // Searches the cached terminal list, so a terminal added elsewhere is found only after
            // the cache is cleared. Returns the first match, or null.
            var biterminalinfo = FindTerminals().Find(o => o.UniqueCode == deviceId);
            if (biterminalinfo == null)
            {
                return null;
            }

            return biterminalinfo;

        }
    }
}
