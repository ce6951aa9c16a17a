/*
 * Serves as a process-wide entry point for POS system operations, mostly forwarding calls to
 * business singletons such as SystemBiz, StaffBiz, ReasonBiz and RoleBiz, and to remote proxies.
 * Its own logic covers a few flows. Shop registration writes a series of config keys, then resets
 * the ShopConfig cache and initializes HQ settings. Table download deletes rows and re-inserts
 * them inside one transaction. Dictionary seeding runs an embedded SQL resource only when a count
 * query finds no rows. Practice-mode import pipes mysql.exe commands into a hidden cmd.exe.
 * Terminal binding checks locally stored records against an MD5 check code before binding online.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Data;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Member;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Exposed as a lazily created singleton through Instance; callers are expected to use Instance
    /// rather than constructing their own copies.
    /// </summary>
    public class SystemService : BaseService
    {
        /// <summary>
        /// Lock object guarding the first creation of _instance; it is shared by every caller of
        /// Instance.
        /// </summary>
        private static object _syncObject = new object();

        /// <summary>
        /// SystemService实例
        /// </summary>
        public static SystemService Instance
        {
            get
            {
                // Double-checked locking: the outer null test skips the lock once the instance
                // exists, and the inner test stops two threads that both passed the outer test
                // from each creating an instance.
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new SystemService();
                        }
                    }
                }

                return _instance;
            }
        }
        private static SystemService _instance;

        /// <summary>
        /// 备份数据库
        /// </summary>
        public void BackUpDataBase()
        {
            SystemBiz.Instance.BackUpDataBase(true);
        }
        /// <summary>
        /// 获取当前是否正在备份数据库
        /// </summary>
        public bool GetIsbacking()
        {
            // Reports SystemBiz's backup flag as it stands, so the answer can change between calls
            // while a backup started by BackUpDataBase is running.
            return DALLALIN.RMS.Business.SystemBiz.Instance.IsBaking;
        }

        public bool Test()
        {
            // Always returns true, so a successful call proves only that the service could be
            // reached and invoked.
            return true;
        }

        /// <summary>
        /// 清除所有缓存
        /// </summary>
        public void RemoveAllCache()
        {
            SystemBiz.Instance.ClearAllCache();
        }

        /// <summary>
        /// 保存系统配置
        /// </summary>
        /// <param name="info">配置信息</param>
        public void SaveSystemConfig(SystemConfigInfo info)
        {
            SystemBiz.Instance.SaveSystemConfig(info);
        }

        #region Kernel

        /// <summary>
        /// 根据ID获取员工信息
        /// </summary>
        /// <param name="id">员工ID</param>
        /// <returns>员工信息实体</returns>
        public StaffInfo GetStaffById(int id)
        {
            return StaffBiz.Instance.GetStaffById(id);
        }
        /// <summary>
        /// 获取员工列表
        /// </summary>
        public List<StaffInfo> FindStaffList()
        {
            // Requests every role and passes a null pager; how a null pager is handled is left to
            // StaffBiz.
            return StaffBiz.Instance.FindStaffListByRole(StaffRoleFlag.All, null);
        }

        /// <summary>
        /// 获取员工列表
        /// </summary>
        public List<StaffInfo> FindStaffListByRole(StaffRoleFlag staffRole, PagerQueryModel pager)
        {
            return StaffBiz.Instance.FindStaffListByRole(staffRole, pager);
        }
        /// <summary>
        /// 查找系统管理员用户
        /// </summary>
        /// <returns>系统管理员用户集合</returns>
        public List<UserInfo> FindUserList(PagerQueryModel pager)
        {
            return UserBiz.Instance.FindUserList(pager);
        }
        #endregion

        #region Reason提示语区域

        /// <summary>
        /// 获取所有原因列表
        /// </summary>
        /// <param name="reasonType">提示语类型需为枚举类型 ReasonType</param>
        /// <returns>原因列表</returns>
        public List<ReasonInfo> FindReasonList(ReasonType reasonType)
        {
            return ReasonBiz.Instance.FindReasonList(reasonType);
        }

        /// <summary>
        /// 根据ID获取原因数据
        /// </summary>
        /// <param name="reasonId">原因ID</param>
        /// <returns>原因</returns>
        public ReasonInfo GetReasonById(int reasonId)
        {
            return ReasonBiz.Instance.GetReasonById(reasonId);
        }

        /// <summary>
        /// 根据内容获取原因数据
        /// </summary>
        /// <param name="text">原因内容</param>
        /// <param name="type"></param>
        /// <returns>原因</returns>
        public ReasonInfo GetReasonByText(string text, ReasonType type)
        {
            return ReasonBiz.Instance.GetReasonByText(text, type);
        }

        #endregion

        #region SystemPasswordInfo 系统补录密码

        /// <summary>
        /// 旧公司没有配置补录密码时，需要离线按钮进行生成
        /// </summary>
        /// <returns>true创建成功，false已经存在旧密码</returns>
        public bool CreateSystemPasswordInfo(string merchantPassword)
        {
            return Business.SystemBiz.Instance.CreateSystemPasswordInfo(merchantPassword);
        }

        /// <summary>
        /// 获取全部系统补录密码配置
        /// </summary>
        /// <returns></returns>
        public List<SystemPasswordInfo> FindSystemPasswordInfos()
        {
            return Business.SystemBiz.Instance.FindSystemPasswordInfos();
        }

        #endregion

        #region SystemModelConfig 系统配置项
        /// <summary>
        /// 查找所有的系统配置项
        /// </summary>
        /// <returns></returns>
        public List<SystemModelConfigInfo> GetSystemModelConfigList()
        {
            return Business.SystemBiz.Instance.GetSystemModelConfigList();
        }

        /// <summary>
        /// 批量修改系统配置项
        /// </summary>
        /// <param name="list">系统配置模型列表</param>
        public void UpdateExtensionModelConfig(List<SystemModelConfigInfo> list)
        {
            Business.SystemBiz.Instance.UpdateExtensionModelConfig(list);
        }
        #endregion

        #region 锁台锁单权限限制
        /// <summary>
        /// 修改角色锁台锁单权限限制
        /// </summary>
        /// <param name="info">角色锁台锁单权限限制模型</param>
        public void ModifyRolePermissionLimit(RolePermissionLimitInfo info)
        {
            Business.RoleBiz.Instance.ModifyRolePermissionLimit(info);
        }

        /// <summary>
        /// 通过员工角色ID获取角色锁台锁单权限限制模型
        /// </summary>
        /// <param name="roleId">角色ID</param>
        /// <returns>角色锁台锁单权限限制模型</returns>
        public RolePermissionLimitInfo FindRolePermissionLimitByRoleId(int roleId)
        {
            // The business method takes a list of role IDs, so the single ID is wrapped in a
            // one-element list.
            return Business.RoleBiz.Instance.FindRolePermissionLimitByRoleId(new List<int> { roleId });
        }

        /// <summary>
        /// 通过用户工号获取角色锁台锁单权限限制模型
        /// </summary>
        /// <param name="loginName">用户工号</param>
        /// <returns>角色锁台锁单权限限制模型</returns>
        public RolePermissionLimitInfo FindRolePermissionLimitByUserId(string loginName)
        {
            // Despite the method name, the lookup is by login name, passed through unchanged.
            return Business.RoleBiz.Instance.FindRolePermissionLimitByLoginName(loginName);
        }
        #endregion

        #region System
        /// <summary>
        /// 获取POS系统缓存中首次获得的全局信息
        /// </summary>
        /// <returns>系统启动信息</returns>
        public SysStartInfo GetSysStartInfo()
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            // ServiceTime comes from SystemBiz's clock, not the local RMSDateTime, so clients get
            // the server-side time.
            var sysStartInfo = new SysStartInfo() { ServiceTime = GetSystemDateTime() };
            //登录方式
            SystemKeyValueCollect readerSys = new SystemKeyValueCollect();
            // The pos_login_way setting is converted to int with 2 as the fallback value, then
            // cast to LoginWayType. For example, "1" gives 1, while a missing or non-numeric value
            // gives 2.
            sysStartInfo.LoginWay = (LoginWayType)TryConvertUtil.ToInt(readerSys["pos_login_way"], 2);
            stopwatch.Stop();
            // Logs elapsed milliseconds measured by the stopwatch around building the start info.
            LogUtil.Info("获取系统初始化信息耗时:" + stopwatch.ElapsedMilliseconds + "毫秒");
            return sysStartInfo;
        }



        /// <summary>
        /// 获取数据库ConnString
        /// </summary>
        /// <returns>数据库ConnString</returns>
        public string GetDBConnectionString()
        {
            return SystemBiz.Instance.GetDBConnectionString();
        }
        /// <summary>
        /// Overload that builds the connection string for the given IP through SystemBiz.
        /// </summary>
        public string GetDBConnectionString(string ip)
        {
            return SystemBiz.Instance.GetDBConnectionString(ip);
        }
        public string GetHQConnectionStringNoCache()
        {
            // Goes straight to ROMDatabaseProxy rather than through SystemBiz.
            return ROMDatabaseProxy.Instance.GetHQConnectionString();
        }
        /// <summary>
        /// 打开所有日志记录
        /// </summary>
        public void OpenAllLogOutput()
        {
            LogUtil.OpenAllLogFile();
        }

        /// <summary>
        /// 初始化练习模式数据。
        /// </summary>
        public void ImportTestModelBaseData()
        {
            // Looks for the practice-mode script in the Data folder beside the application's base
            // directory.
            string basePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            LogUtil.Info("开始初始化数据");
            // The search pattern has no wildcards, so it matches only a file with exactly this
            // name.
            string[] files = Directory.GetFiles(basePath, "initbasedata_test.sql");
            if (files == null || files.Length == 0)
            {
                // With no script present the import ends quietly, without logging a completion
                // message or raising an error.
                return;
            }
            //找到mysql.exe
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + "\\Tool\\mysql.exe"))
            {
                throw new MessageException("数据初始化环境配置有误");
            }


            string basicImportCmd_Trial = String.Empty;

            //连接字符串
            MySqlConnectionStringBuilder connStr = new MySqlConnectionStringBuilder(Settings.Intance.DBConnectionString);
            // Template placeholders: {0} script path, {1} user, {2} password, {3} database, {4}
            // port. The script is fed to mysql through "<" redirection. For user "u", port 3306
            // and database "d" this becomes "...\Tool\mysql.exe" -u "u" -P 3306 "-p<password>" "d"
            // < "...\Data\initbasedata_test.sql" --default-character-set=utf8. No host is passed,
            // so the server named in the connection string is not used.
            basicImportCmd_Trial = "\"" + AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + "\\Tool\\mysql.exe" + "\"" + " -u \"{1}\" -P {4} \"-p{2}\" \"{3}\" <" + " \"{0}\"" + " --default-character-set=utf8 ";  //增加指定编码，防止控制台输出编码问题

            // Builds one command line per matched script file, filled from the parsed local
            // connection string.
            List<String> dosCommand = files.Select(o => string.Format(basicImportCmd_Trial, o, connStr.UserID, connStr.Password, connStr.Database, connStr.Port)).ToList();


            //执行脚本
            ExecDos(dosCommand, 0);

            // ExecDos's returned output is discarded, so this message is logged whether or not
            // mysql reported errors.
            LogUtil.Info("开始初始化练习模式数据完成");
        }



        /// <summary>
        /// 执行命令行
        /// </summary>
        /// <param name="dosCommand"></param>
        /// <param name="outtime"></param>
        /// <returns></returns>
        private string ExecDos(List<string> dosCommand, int outtime)
        {
            // Returns an empty string when the command list is null or empty, without starting any
            // process.
            string output = "";
            if (dosCommand != null && dosCommand.Count > 0)
            {
                // Runs a single hidden cmd.exe with redirected streams; the commands are typed
                // into its standard input so they execute one after another in the same shell.
                Process process = new Process();
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // AutoFlush sends each written line to cmd.exe immediately instead of leaving it
                // buffered.
                process.StandardInput.AutoFlush = true;

                for (int i = 0; i < dosCommand.Count; i++)
                {
                    LogUtil.Info("执行数据初始化脚本:" + (i + 1));
                    process.StandardInput.WriteLine(dosCommand[i]);

                }
                // The trailing "exit" makes cmd.exe terminate after the last command; without it
                // WaitForExit with no timeout would not return.
                process.StandardInput.WriteLine("exit");

                // An outtime of 0 means wait with no limit; any other value is a timeout in
                // milliseconds, after which the method continues even if cmd.exe is still running.
                if (outtime == 0)
                {
                    process.WaitForExit();
                }
                else
                {
                    process.WaitForExit(outtime);
                }
                output = process.StandardOutput.ReadToEnd();//获取dos的输出结果。在执行waitforexit之后读取输出数据
            }
            return output;
        }
 

        /// <summary>
        /// 注册连锁店铺
        /// </summary>
        /// <param name="shopCode">店铺代码</param>
        /// <param name="staffSerial">工号</param>
        /// <param name="pwd">密码</param>
        /// <returns>空表示成功，非空表示失败</returns>
        public string RegisterShop(string shopCode, string staffSerial, string pwd)
        {
            // Registration is allowed only once; a shop already marked as registered gets a
            // MessageException instead of a second remote registration.
            if (!ShopConfig.Instance.IsRegistered)
            {
                var result = ROMShopProxy.Instance.RegisterShop(shopCode, staffSerial, pwd);
                // A null reply from the head-office proxy is reported as a failure message, and no
                // configuration is written.
                if (result == null)
                {
                    return "注册店铺失败，未收到服务端返回数据！";
                }
                else
                {
                    // The remote result is stored as separate config keys, one SaveSystemConfig
                    // call each: organization ID, registered flag, shop code, key, name and the
                    // tranmc value.
                    SaveSystemConfig(new SystemConfigInfo() { Key = "shop_org", Value = result.OrganizationId.ToString() });
                    //已经激活
                    SaveSystemConfig(new SystemConfigInfo() { Key = "is_registered", Value = "1" });
                    // Sets base_data_is_initialized to 0 for the newly registered shop;
                    // BaseDataInitializedState writes the same key later.
                    SaveSystemConfig(new SystemConfigInfo() { Key = "base_data_is_initialized", Value = 0.ToString() });
                    SaveSystemConfig(new SystemConfigInfo() { Key = "shop_code", Value = result.Code });
                    SaveSystemConfig(new SystemConfigInfo() { Key = "shop_key", Value = result.Key });
                    SaveSystemConfig(new SystemConfigInfo() { Key = "shop_name", Value = result.ShopName });

                    SaveSystemConfig(new SystemConfigInfo() { Key = "tranmc", Value = result.Tranmc.ToString() });
                    // Stores a fixed local database version of "11" as part of registration.
                    SaveSystemConfig(new SystemConfigInfo() { Key = "db_version", Value = "11" });//刷新本地库版本号
                    //重置一下ShopConfig配置缓存中的数据
                    ShopConfig.Instance.Reset();
                    //配置HQ在线库连接字符串已经初始化离线账户的总部信息
                    ROMService.Instance.InitHQConfig();
                    // An empty string is the success signal, matching the documented return
                    // contract.
                    return string.Empty;
                }
            }
            else
            {
                throw new MessageException("您已经注册过店铺信息！");
            }
        }
        /// <summary>
        /// 下载基础数据表数据
        /// </summary>
        /// <param name="tableName"></param>
        public void DownloadDataInfo(string tableName)
        {
            // Loads the sync configuration and this table's entry; the table data is fetched
            // remotely before the try block, so a fetch failure is not wrapped in the download
            // MessageException.
            var syncConfig = new DataSyncConfigBiz().GetSyncDataConfig();
            SyncTable syncTable = syncConfig.GetTableConfig(tableName);
            var table = ROMBaseDataProxy.Instance.GetBaseDataInfo(tableName);

            string deleteSql = string.Empty;
            //dictionary_data表比较特殊，由于放置了部分系统默认的数据，需要保留会员等级相关的字典配置项内容
            if (tableName.ToLower() == "dictionary_data")
            {
                deleteSql = "DELETE FROM `dictionary_data` WHERE  dictionary_data_id < 8000000";

            }
            else
            {
                // Backticks in the table name are doubled so the name stays one quoted identifier;
                // for example a`b becomes `a``b`.
                deleteSql = string.Format("DELETE FROM `{0}`", tableName.Replace("`", "``"));
            }

            // The delete runs inside the same transaction as the insert below. If the insert fails
            // and rolls back, the deleted rows are restored.
            try
            {
                try
                {
                    // The transaction must begin before the delete so that the delete and
                    // SaveDataWithNoConfigColumnMapping commit or roll back together.
                    Business.Infrastructure.DbUtil.DataManager.BeginTransaction();
                    Business.Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(deleteSql);
                    new DownloadDataBiz().SaveDataWithNoConfigColumnMapping(table, syncTable);
                    Business.Infrastructure.DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception e)
                {
                    // Rolls back, logs, and rethrows so the outer handler can turn the error into
                    // a user-facing MessageException that names the table.
                    Business.Infrastructure.DbUtil.DataManager.RollbackTransaction();
                    LogUtil.Error(e.Message, e);
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("下载数据出错！", ex);
                LogUtil.Warn(string.Format("下载[{0}]数据出错，{1}", tableName, ex.Message));
                throw new MessageException(string.Format("下载[{0}]数据出错，{1}", tableName, ex.Message));
            }

        }

        #region 离线化base_data相关处理
        /// <summary>
        /// 判断数据库是否需要初始化数据字典
        /// </summary>
        /// <returns></returns>
        public bool NeedInitOfflineDictionaryDataSetting()
        {

            //菜单分类是否有数据
            string sql = "SELECT COUNT(1) FROM dictionary_data WHERE  data_type=5 AND status_code=1";
            // A null or non-numeric scalar is treated as a count of 0, which means initialization
            // is needed.
            int result = TryConvertUtil.ToInt(Business.Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(sql), 0);
            return (result == 0);
        }

        /// <summary>
        /// 获取下载的数据表名
        /// </summary>
        /// <returns>下载的数据列表</returns>
        public List<string> GetDownloadDataTableNames()
        {
            List<string> result = new List<string>();
            // IFNULL maps a NULL select_sql to an empty string, so tables with either NULL or
            // empty select_sql are returned.
            string sql = "SELECT `name` FROM sync_config_table WHERE IFNULL(select_sql,'')=''";
            DataTable table = Business.Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Takes the first column, the table name, from each row; with no rows an empty
                    // list is returned rather than null.
                    result.Add(row[0].ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// 执行初始化数据sql
        /// </summary>
        /// <param name="assembly"></param>
        public void InitDictionaryData(Assembly assembly)
        {
            //仅仅在表无数据的情况下才自动执行
            if (NeedInitOfflineDictionaryDataSetting())
            {
                try
                {
                    // Matches on the end of the resource name because manifest resource names
                    // carry a namespace prefix before the file name.
                    string sqlFile = "init_dictionary_data.sql";
                    foreach (var resName in assembly.GetManifestResourceNames())
                    {
                        if (resName.EndsWith(sqlFile))
                        {
                            try
                            {
                                using (var stream = assembly.GetManifestResourceStream(resName))
                                {
                                    if (stream == null)
                                    {
                                        // A null stream stops the search; no further resources are
                                        // tried.
                                        break;
                                    }
                                    using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                                    {
                                        string sql = reader.ReadToEnd();
                                        // The whole script is sent as one ExecuteNonQuery call.
                                        Business.Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                                    }
                                }
                                // Stops after the first matching resource, so at most one script
                                // runs per call.
                                break;
                            }
                            catch (Exception ex)
                            {
                                // Script errors are only logged; the caller gets no exception and
                                // no result telling it seeding failed.
                                LogUtil.Error(string.Format("执行InitDictionaryData出错"), ex);
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error(string.Format("执行InitDictionaryData出错"), ex);
                }
            }
        }
        #endregion

        #region POSFunc自定义创建和获取

        /// <summary>
        /// 创建界面自定义功能菜单
        /// </summary>
        public void CreatePOSFuncSelfDefine(FuncUI ui, List<FuncItem> settingData)
        {
            // The enum's ToString value is the setting key, so each FuncUI value has at most one
            // stored menu definition.
            var existSetting = SystemBiz.Instance.GetSystemSetting(ui.ToString());
            var jsonData = SerializerUtil.SerializeWithJSON(settingData);
            // Creates the setting on first save and otherwise overwrites its JSON value, so
            // repeated calls replace the previous menu rather than adding to it.
            if (existSetting == null)
            {
                existSetting = new SystemSettingInfo()
                {
                    SettingKey = ui.ToString(),
                    SettingValue = jsonData
                };
                SystemBiz.Instance.CreateSystemSetting(existSetting);
            }
            else
            {
                existSetting.SettingValue = jsonData;
                SystemBiz.Instance.UpdateSystemSetting(existSetting);
            }
        }
        /// <summary>
        /// 获取界面自定义功能菜单
        /// </summary>
        /// <param name="ui"></param>
        /// <returns></returns>
        public List<FuncItem> GetPOSFuncSelfDefine(FuncUI ui)
        {
            var existSetting = SystemBiz.Instance.GetSystemSetting(ui.ToString());
            if (existSetting == null)
            {
                // A null return means no custom menu has been saved for this UI, as opposed to an
                // empty saved list.
                return null;
            }
            var jsonData = existSetting.SettingValue;
            return SerializerUtil.DeserializeWithJSON<List<FuncItem>>(jsonData);
        }
        #endregion

        /// <summary>
        /// 设置日志级别
        /// </summary>
        /// <param name="level"></param>
        public void SetLogLevel(string level)
        {
            // Levels are detected by digit substrings, so order and separators do not matter. For
            // example, "2,3" yields debug false, info true and error true, and a string with none
            // of the digits turns all three off.
            bool isDebug = level.Contains("4");
            bool isInfo = level.Contains("3");
            bool isError = level.Contains("2");

            // The same three flags are written to the four settings collections in turn.
            new APISettingKeyValueCollect().SetLogLevel(isDebug, isInfo, isError);
            new DCBSettingKeyValueCollect().SetLogLevel(isDebug, isInfo, isError);
            new PringCenterSettingKeyValueCollect().SetLogLevel(isDebug, isInfo, isError);
            new POSSettingKeyValueCollect().SetLogLevel(isDebug, isInfo, isError);
        }

        /// <summary>
        /// 获取Web API url地址
        /// </summary>
        /// <returns></returns>
        public string GetWebAPIUrl()
        {
            return SystemBiz.Instance.GetWebAPIUrl();
        }
        /// <summary>
        /// 基础数据是否初始化状态
        /// </summary>
        /// <param name="state"></param>
        public void BaseDataInitializedState(BaseDataInitializedType state)
        {
            // Stores the enum's integer value under the same key RegisterShop sets to 0 on
            // registration.
            SaveSystemConfig(new SystemConfigInfo() { Key = "base_data_is_initialized", Value = ((int)state).ToString() });
        }

        public void UpdateSystemOrganizationName()
        {
            SystemBiz.Instance.UpdateSystemOrganizationName();
        }

        /// <summary>
        /// 超过2秒，主动对齐系统时间
        /// </summary>
        public void CheckAndSetInitDateTime()
        {
            var posDateTime = RMSDateTime.Now;
            var sysDateTime = GetSystemDateTime();
            // Only a drift of two seconds or more in either direction resets the POS clock. For
            // example, a 1.5 s difference leaves it alone, while the POS running 3 s ahead or
            // behind triggers InitDateTime.
            if (Math.Abs((sysDateTime - posDateTime).TotalSeconds) >= 2)
            {
                RMSDateTime.InitDateTime(sysDateTime);
            }
        }
        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetSystemDateTime()
        {
            return SystemBiz.Instance.GetSystemDateTime();
        }

        /// <summary>
        /// 设置HTTP通讯工具
        /// </summary>
        public void SetHttpRequestUtil()
        {
            try
            {
                // If any of these three steps throws, the remaining assignments are skipped, and
                // the concurrency count falls back to 20.
                HttpClientUtil.ConcurrencyCount = new SystemKeyValueCollect().GetHttpConcurrencyCount();
                HttpClientUtil.ServiceSigleFlag = DictionaryDataBiz.Instance.GetApiRunFlag();
                HttpClientUtil.Version = "8.1";
            }
            catch
            {
                HttpClientUtil.ConcurrencyCount = 20;
            }
            // Enforces a floor of 20 concurrent requests; a configured 8 becomes 20, while 50 is
            // kept.
            if (HttpClientUtil.ConcurrencyCount < 20)
            {
                HttpClientUtil.ConcurrencyCount = 20;
            }
        }

        /// <summary>
        /// 检查线上是否绑定，若没有绑定，则注册绑定
        /// </summary>
        /// <returns></returns>
        public string CheckAndRegisterTerminal(string clientId, TerminalsType termType)
        {
            DALLALIN.RMS.Infrastructure.LogUtil.Debug("UniqueCode=" + clientId);
            // The online check runs before any local lookup; its outcome is decided inside the
            // proxy, and the method continues only if the call returns.
            ROMShopProxy.Instance.CheckUniqueCodeIsEnable(clientId, termType);

            //检查本地是否已经绑定(只解密通过验证的终端信息)
            List<BiTerminalInfo> list = PosComputerBiz.Instance.FindTerminals(false);
            var listChecked = new List<BiTerminalInfo>();
            // Only local terminal records whose stored check code matches their fields are
            // considered; records that fail the check are ignored as if absent.
            list.ForEach(o =>
            {
                if (CheckTerminaEncode(o))
                {
                    listChecked.Add(o);
                }
            });
            // A checked local record with the same terminal type and unique code means the
            // terminal is already bound, so no online binding is attempted.
            if (listChecked.Find(o => o.TerminalType == (int)termType && o.UniqueCode == clientId) != null)
            {
                return string.Empty;
            }

            //进行总部绑定
            DALLALIN.RMS.Infrastructure.LogUtil.Debug("开始线上注册");
            // Binds the unique code at head office; a null reply is reported as a registration
            // failure.
            BiTerminalInfo termInfo = ROMShopProxy.Instance.BindUniqueCode(clientId, termType);
            if (termInfo != null)
            {
                //记录本地信息
                try
                {
                    // The terminal type is set from the argument before saving, and any error
                    // while saving locally is swallowed, so success is still reported when the
                    // local record was not written.
                    termInfo.TerminalType = (int)termType;
                    PosComputerBiz.Instance.UpdateBiTerminalInfo(termInfo);
                }
                catch
                {
                }
                return string.Empty;
            }
            return "注册终端失败！";

        }

        /// <summary>
        /// 校验本地终端信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private bool CheckTerminaEncode(BiTerminalInfo model)
        {
            // The check code is the MD5 of TerminalId, CreatedOrg, StatusCode and UniqueCode
            // joined with no separator. For example, ID 12, org 3, status 1 and code "ABC" hash
            // the string "1231ABC", and the result must equal EncryptCode exactly as an ordinal
            // string comparison.
            string md5 = DALLALIN.RMS.Infrastructure.SecurityUtil.GetMD5Encrpy(model.TerminalId.ToString()
                                                                                   + model.CreatedOrg.ToString()
                                                                                   + model.StatusCode.ToString()
                                                                                   + model.UniqueCode);
            return model.EncryptCode == md5;
        }
        #endregion
    }
}
