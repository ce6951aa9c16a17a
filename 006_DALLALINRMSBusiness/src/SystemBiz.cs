/*
 * Serves system-level reads and writes from one lazily created instance: key/value rows in
 * system_config go through raw SQL, while system settings, model config items and the supplement
 * password go through repositories. Saving a config value resets ShopConfig, so anything that
 * changes shop_name or other keys should go through SaveSystemConfig. Database backup is guarded
 * by a static flag that is set under a lock and cleared when the backup ends, so a second request
 * made while one is running returns without doing anything. History business data is deleted by
 * business-date range inside one transaction. Base data for clients is looked up by type and
 * tagged with a hash-based version, so unchanged data is not resent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 系统业务：系统配置(system_config)、系统设置(system_setting)、系统配置项、补录密码、
    /// 数据库备份、营业数据清理和缓存刷新
    /// </summary>
    public class SystemBiz : BaseBiz
    {
        #region single way

        private static SystemBiz _instance;

        private static readonly object obj = new object();

        public static SystemBiz Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists; the inner check
                // stops two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new SystemBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the config table name held in _cacheKey.
        /// </summary>
        public override string CacheTableName
        {
            get { return _cacheKey; }
        }

        private string _cacheKey = "system_config";

        #endregion

        /// <summary>
        /// A private constructor leaves Instance as the only way to get this class.
        /// </summary>
        private SystemBiz() { }

        #region 系统配置

        /// <summary>
        /// 查询全部系统配置
        /// </summary>
        public List<SystemConfigInfo> FindSystemConfigList()
        {
            var table = DbUtil.DataManager.IData.ExecuteDataTable("SELECT `key`,`value` FROM system_config", false);
            return table.AsEnumerable().Select(dr => new SystemConfigInfo
            {
                Key = TryConvertUtil.ToString(dr["key"], string.Empty),
                Value = TryConvertUtil.ToString(dr["value"], string.Empty)
            }).ToList();
        }

        /// <summary>
        /// 保存系统配置，键不存在时新增；保存后门店配置重新加载
        /// </summary>
        public void SaveSystemConfig(SystemConfigInfo info)
        {
            ParameterCollection pc = new ParameterCollection();
            // The same parameter collection serves the existing-key count and then the update or
            // insert, so both statements see the same key and value. A null value is stored as an
            // empty string.
            pc.Add("@key", info.Key);
            pc.Add("@value", info.Value ?? string.Empty);
            var count = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar("SELECT COUNT(*) FROM system_config WHERE `key`=@key", pc), 0);
            if (count > 0)
            {
                DbUtil.DataManager.IData.ExecuteNonQuery("UPDATE system_config SET `value`=@value WHERE `key`=@key", pc);
            }
            else
            {
                DbUtil.DataManager.IData.ExecuteNonQuery("INSERT INTO system_config(`key`,`value`) VALUES(@key,@value)", pc);
            }
            // Runs after either branch, so updates and inserts both force the shop configuration
            // to reload.
            ShopConfig.Instance.Reset();
        }

        /// <summary>
        /// 按本地库的门店组织更新门店名称（餐厅更名）
        /// </summary>
        public void UpdateSystemOrganizationName()
        {
            // A missing or non-numeric shop_org value falls back to 0 through the ToInt default,
            // and the organization lookup then runs with id 0.
            var orgId = TryConvertUtil.ToInt(FindSystemConfigList().Where(o => o.Key == "shop_org").Select(o => o.Value).FirstOrDefault(), 0);
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("organization_id", orgId));
            var org = GetRepository<BiOrganizationInfo>().GetModel(cc);
            // With no matching organization or a blank name, shop_name is left as it was rather
            // than being cleared.
            if (org == null || string.IsNullOrWhiteSpace(org.OrganizationName))
            {
                return;
            }
            SaveSystemConfig(new SystemConfigInfo() { Key = "shop_name", Value = org.OrganizationName });
        }

        /// <summary>
        /// 数据库当前时间
        /// </summary>
        public DateTime GetSystemDateTime()
        {
            // Takes the time from the database server rather than the local clock, so every
            // terminal using the same database reads the same time.
            return TryConvertUtil.ToDateTime(DbUtil.DataManager.IData.ExecuteScalar("SELECT NOW()"));
        }

        /// <summary>
        /// 本地库连接字符串
        /// </summary>
        public string GetDBConnectionString()
        {
            return Settings.Intance.DBConnectionString;
        }

        /// <summary>
        /// 本地库连接字符串，服务器地址换成本机与指定IP同网段的地址（局域网内该IP的终端按此地址连接）
        /// </summary>
        public string GetDBConnectionString(string ip)
        {
            var builder = new MySqlConnectionStringBuilder(GetDBConnectionString());
            // A blank ip leaves the server in the connection string unchanged; otherwise only
            // Server is replaced and the other connection settings stay as they are.
            if (!string.IsNullOrWhiteSpace(ip))
            {
                builder.Server = NetWorkUtil.GetSegmentIP(ip);
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// WebAPI 地址：依次 ping 服务登记的IP，取第一个能通的；端口为服务登记的WebAPI端口
        /// </summary>
        public string GetWebAPIUrl()
        {
            var config = new SystemKeyValueCollect();
            var port = config["WebAPIPortKey"];
            // The IP list is pipe-separated with empty entries dropped, so "a||b" gives two
            // addresses to try in order.
            var ipList = (config["ServiceIPListKey"] ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Missing configuration returns an empty string, while configured but unreachable IPs
            // end in the exception below; callers need to handle both outcomes.
            if (string.IsNullOrWhiteSpace(port) || ipList.Length == 0)
            {
                return string.Empty;
            }
            foreach (var ip in ipList)
            {
                try
                {
                    using (var ping = new Ping())
                    {
                        // Each ping waits up to 120 ms. The first address that answers wins, and
                        // the rest are not tried.
                        if (ping.Send(ip, 120).Status == IPStatus.Success)
                        {
                            return string.Format("http://{0}:{1}", ip, port);
                        }
                    }
                    LogUtil.Warn("Ping IP 失败" + ip);
                }
                catch (Exception ex)
                {
                    // A ping that throws is logged and the loop moves to the next address instead
                    // of stopping.
                    LogUtil.Error("获取WebAPI地址异常：", ex);
                }
            }
            throw new MessageException("无法找到服务，请检查服务是否启动！");
        }

        #endregion

        #region 系统设置

        public SystemSettingInfo GetSystemSetting(string key)
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("setting_key", key));
            return GetRepository<SystemSettingInfo>().GetModel(cc);
        }

        public void CreateSystemSetting(SystemSettingInfo info)
        {
            GetRepository<SystemSettingInfo>().Create(info);
        }

        public void UpdateSystemSetting(SystemSettingInfo info)
        {
            GetRepository<SystemSettingInfo>().Update(info);
        }

        #endregion

        #region 系统配置项

        /// <summary>
        /// 有效的系统配置项，按排序号
        /// </summary>
        public List<SystemModelConfigInfo> GetSystemModelConfigList()
        {
            ConditionCollection cc = new ConditionCollection();
            // Status code 1 is the Normal value of StatusCodeEnum, so deleted items are left out.
            // Ordering by SortIndex happens in memory after the list is loaded.
            cc.Add(new Condition("status_code", 1));
            return GetRepository<SystemModelConfigInfo>().ListModel(cc).OrderBy(o => o.SortIndex).ToList();
        }

        /// <summary>
        /// 批量修改系统配置项（是否扩展、是否显示）
        /// </summary>
        public void UpdateExtensionModelConfig(List<SystemModelConfigInfo> list)
        {
            // Modifications are stamped with staff id 0 when no user is logged in.
            var staffId = ServiceContext.Current.User == null ? 0 : (int)ServiceContext.Current.User.StaffId;
            DbUtil.DataManager.BeginTransaction();
            try
            {
                foreach (var item in list)
                {
                    item.ModifiedBy = staffId;
                    item.ModifiedOn = RMSDateTime.Now;
                    // Only the listed columns are written, so other fields on the item, even if
                    // changed, are not saved.
                    GetRepository<SystemModelConfigInfo>().Update(item, "IsExtension,IsDisplay,ModifiedBy,ModifiedOn");
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch
            {
                // Any failing item rolls back the updates of every item in the list, and the error
                // is then rethrown to the caller.
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
        }

        #endregion

        #region 补录密码

        public List<SystemPasswordInfo> FindSystemPasswordInfos()
        {
            return GetRepository<SystemPasswordInfo>().ListModel();
        }

        /// <summary>
        /// 没有补录密码时用商户密码生成一条
        /// </summary>
        /// <returns>true创建成功，false已经存在旧密码</returns>
        public bool CreateSystemPasswordInfo(string merchantPassword)
        {
            // An empty condition collection counts every row, so any existing password row means
            // nothing is created and false is returned.
            if (GetRepository<SystemPasswordInfo>().Count(new ConditionCollection()) > 0)
            {
                return false;
            }
            // The card and data passwords both start as the merchant password.
            GetRepository<SystemPasswordInfo>().Create(new SystemPasswordInfo()
            {
                CardPassword = merchantPassword,
                DataPassword = merchantPassword,
                MerchantId = ShopConfig.Instance.ShopCode,
                CreatedBy = ServiceContext.Current.User == null ? 0 : (int)ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now
            });
            return true;
        }

        #endregion

        #region 数据库备份

        /// <summary>
        /// Static, so the flag is shared by every caller; it is read under backupLocker here but
        /// cleared without the lock when a backup finishes.
        /// </summary>
        private static bool _isBaking = false;
        private static readonly object backupLocker = new object();

        /// <summary>
        /// 是否正在备份数据库
        /// </summary>
        public bool IsBaking
        {
            get { return _isBaking; }
        }

        /// <summary>
        /// 备份数据库到备份目录（backup_path，未配置时为程序目录下的 DBBackup），只保留 backup_keepnum 份。
        /// 正在备份时不再开始新的备份。
        /// </summary>
        /// <param name="isAsync">true 在后台线程备份并立即返回（调用方通过 IsBaking 查询）</param>
        public void BackUpDataBase(bool isAsync)
        {
            // The check and the set happen under one lock, so two callers cannot both see false
            // and start two backups.
            lock (backupLocker)
            {
                if (_isBaking)
                {
                    return;
                }
                _isBaking = true;
            }
            if (isAsync)
            {
                // The asynchronous path returns at once. Failures are only logged by
                // DoBackUpDataBase, so a caller sees the end of a backup through IsBaking and not
                // through an exception.
                Task.Factory.StartNew(DoBackUpDataBase);
            }
            else
            {
                DoBackUpDataBase();
            }
        }

        private void DoBackUpDataBase()
        {
            try
            {
                var config = new DataBaseBackupKeyValueCollect();
                var dir = config["backup_path"];
                if (string.IsNullOrWhiteSpace(dir))
                {
                    // With no backup_path configured, backups go to DBBackup under the application
                    // directory, which is created if missing.
                    dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DBBackup");
                }
                Directory.CreateDirectory(dir);
                DBHelper.BackupDb(dir);
                LogUtil.Info("备份数据库完成：" + dir);

                // A missing or zero backup_keepnum turns pruning off, and every backup is kept.
                var keepNum = TryConvertUtil.ToInt(config["backup_keepnum"], 0);
                if (keepNum > 0)
                {
                    // Every file in the directory counts toward the limit. For example, with
                    // keepnum 3 and five files, the three newest by creation time stay and the two
                    // oldest are deleted.
                    var olds = new DirectoryInfo(dir).GetFiles().OrderByDescending(f => f.CreationTime).Skip(keepNum).ToList();
                    foreach (var file in olds)
                    {
                        file.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("备份数据库失败", ex);
            }
            finally
            {
                // Clearing the flag in finally lets a later backup start even after this one
                // fails.
                _isBaking = false;
            }
        }

        #endregion

        #region 营业数据

        /// <summary>
        /// 删除营业日期范围内已转存的历史营业数据（账单、订单、菜品及其明细）
        /// </summary>
        public void ClearBusinessData(DateTime beginDate, DateTime endDate)
        {
            // Both dates are cut to yyyy-MM-dd and used as inclusive BETWEEN bounds, so 2 to 3 of
            // a month covers both days.
            var between = string.Format("business_date BETWEEN '{0}' AND '{1}'", beginDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"));
            var orderIds = "SELECT order_id FROM dining_order_history WHERE " + between;
            var orderDishIds = "SELECT order_dish_id FROM order_dish_history WHERE dining_order_id IN (" + orderIds + ")";
            var consumptionIds = "SELECT consumption_id FROM consumption_history WHERE " + between;
            // The order matters: the child tables pick their rows through subqueries on
            // order_dish_history and dining_order_history, so those parent rows must still exist
            // when the children are deleted, and dining_order_history and consumption_history are
            // deleted last.
            var sqls = new List<string>
            {
                "DELETE FROM order_dish_request_mapping_history WHERE order_dish_id IN (" + orderDishIds + ")",
                "DELETE FROM order_dish_operation_authorizer_history WHERE order_dish_id IN (" + orderDishIds + ")",
                "DELETE FROM cross_order_dish_history WHERE order_dish_id IN (" + orderDishIds + ")",
                "DELETE FROM order_dish_history WHERE dining_order_id IN (" + orderIds + ")",
                "DELETE FROM dining_order_log_history WHERE order_id IN (" + orderIds + ")",
                "DELETE FROM dining_order_extend_history WHERE order_id IN (" + orderIds + ")",
                "DELETE FROM consumption_payment_history WHERE consumption_id IN (" + consumptionIds + ")",
                "DELETE FROM dining_order_history WHERE " + between,
                "DELETE FROM consumption_history WHERE " + between
            };
            DbUtil.DataManager.BeginTransaction();
            try
            {
                foreach (var sql in sqls)
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // A failure at any statement rolls back all earlier deletes, so the range is
                // either fully cleared or left unchanged.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("删除营业数据失败", ex);
                throw;
            }
        }

        #endregion

        #region 基础数据批量下载

        /// <summary>
        /// 按数据类型（LocalDataType）取基础数据。客户端传入已有的版本，版本未变的只返回版本不返回数据；
        /// 不认识的类型不返回。
        /// </summary>
        public Dictionary<int, CacheDataResult> BatchRequestCacheData(Dictionary<int, int> requestCacheDataType)
        {
            var result = new Dictionary<int, CacheDataResult>();
            // Each request pairs a data type with the version the client already holds.
            foreach (var item in requestCacheDataType)
            {
                object data = LoadLocalData((LocalDataType)item.Key);
                if (data == null)
                {
                    // Types with no loader yield null and are left out of the result entirely, not
                    // returned as empty entries.
                    continue;
                }
                int version = GetDataVersion(data);
                // The version is always sent back. The data is sent only when it differs, so a
                // client sending 0 always gets data, because GetDataVersion never returns 0.
                result[item.Key] = new CacheDataResult()
                {
                    UpdatedKey = version,
                    Result = version == item.Value ? null : data
                };
            }
            return result;
        }

        /// <summary>
        /// Maps each supported data type to its business object's list or config; any other type
        /// returns null, which BatchRequestCacheData skips.
        /// </summary>
        private object LoadLocalData(LocalDataType dataType)
        {
            switch (dataType)
            {
                case LocalDataType.Cooking:
                    return DishPracticeBiz.Instance.FindRequestInfoList();
                case LocalDataType.CookingType:
                    return DishPracticeCategoryBiz.Instance.FindRequestTypeList();
                case LocalDataType.DishTypeCookieMapping:
                    return DishPracticeBiz.Instance.FindDishTypeCookieMapping();
                case LocalDataType.DishCookieMappping:
                    return DishPracticeBiz.Instance.FindDishCookieMappingInfo();
                case LocalDataType.DiningTable:
                    return TableBiz.Instance.FindDiningTableList();
                case LocalDataType.DiningTableType:
                    return TableTypeBiz.Instance.FindDiningTableTypeList();
                case LocalDataType.Dish:
                    return DishBiz.Instance.FindAllDishList();
                case LocalDataType.DishDeal:
                    return DishDealBiz.Instance.FindDishPortionsList();
                case LocalDataType.DishPortionsMapping:
                    return DishBiz.Instance.FindDishPortionsMappingList();
                case LocalDataType.DishType:
                    return DishCategoryBiz.Instance.FindDishTypesList();
                case LocalDataType.Floor:
                    return FloorBiz.Instance.FindFloorList();
                case LocalDataType.Reason:
                    return ReasonBiz.Instance.FindReasonList();
                case LocalDataType.User:
                    return UserBiz.Instance.FindUserList();
                case LocalDataType.Staff:
                    return StaffBiz.Instance.FindStaffList();
                case LocalDataType.DiningConfig:
                    return BusinessSettingBiz.Instance.GetDiningConfig();
                case LocalDataType.DictionaryData:
                    return DictionaryDataBiz.Instance.FindDictionaryList();
                case LocalDataType.TeaFee:
                    return TeaFeeBiz.Instance.FindTeaFee();
                case LocalDataType.BusinessTimespan:
                    return BusinessTimeSpanBiz.Instance.FindBusinessTimespanList();
                case LocalDataType.PaymentType:
                    return PaymentPatternBiz.Instance.FindPaymentPatternList();
                case LocalDataType.SalePriceScheme:
                    return SpecialPriceSchemeBiz.Instance.SalePriceSchemes;
                case LocalDataType.SpecialPriceScheme:
                    return SpecialPriceSchemeBiz.Instance.SpecialPriceSchemes;
                case LocalDataType.DiscountPriceScheme:
                    return SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes;
                case LocalDataType.MemberPriceScheme:
                    return SpecialPriceSchemeBiz.Instance.MemberPriceSchemes;
                case LocalDataType.Holidays:
                    return HolidaysSettingBiz.Instance.FindHolidaysSettingList();
                default:
                    return null;
            }
        }

        /// <summary>
        /// 数据版本：数据JSON的MD5取前4字节，不为0（0 表示客户端还没有数据）
        /// </summary>
        private static int GetDataVersion(object data)
        {
            using (var md5 = MD5.Create())
            {
                // The version comes from the whole data serialized to JSON, so it only stays
                // stable while the serialized form stays the same; each call serializes and hashes
                // the full data again.
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)));
                // Reads the first four hash bytes as an int in the machine's byte order.
                int version = BitConverter.ToInt32(hash, 0);
                // A hash whose first four bytes give 0 is mapped to 1, keeping 0 free for clients
                // that have no data yet.
                return version == 0 ? 1 : version;
            }
        }

        #endregion

        #region 缓存

        /// <summary>
        /// 清除所有缓存
        /// </summary>
        public void ClearAllCache()
        {
            RemoveAllCache();
        }

        /// <summary>
        /// 数据表更新后刷新该表的缓存
        /// </summary>
        public void CacheUpdate(string tableName)
        {
            RemoveCache(tableName);
        }

        /// <summary>
        /// 数据访问层执行数据变更SQL后的回调
        /// </summary>
        public void ExceSQLCallBack(string sql)
        {
            // Only writes the changed SQL to the debug log; nothing is refreshed here.
            LogUtil.Debug("数据变更：" + sql);
        }

        #endregion
    }
}
