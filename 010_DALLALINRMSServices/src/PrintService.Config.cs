/*
 * Keeps this store's print configuration in step with the cloud. CheckUseCloudPrintConfig is the
 * one-time switch-over: unless the system config flag is "1", it reads every row of the ten print
 * tables through ListAll, uploads them compressed, saves whatever the cloud returns and then sets
 * the flag. CheckNeedSyncPrintConfig later polls for configuration pushed down by the cloud. Both
 * lead into SaveSyncPrintConfig, which replaces local rows by primary key inside one transaction
 * and, only after commit, reports the saved ids back to the cloud per table. ListAll, Save and
 * GetTableName find tables and columns by reading TableMappingAttribute through reflection. Both
 * Check methods log exceptions and swallow them, while SaveSyncPrintConfig rethrows database
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 打印服务：云端打印配置的同步与上报
    /// </summary>
    public partial class PrintService
    {
        /// <summary>
        /// 系统配置中标记本店已使用云端打印配置的键
        /// </summary>
        private const string UseCloudPrintConfigKey = "use_cloud_print_config";

        /// <summary>
        /// 向云端询问是否有待下发的打印配置，有则保存到本地
        /// </summary>
        public void CheckNeedSyncPrintConfig()
        {
            try
            {
                // A null result means there is nothing to sync. A non-null result takes the same
                // save path as the first upload's response.
                OfflinePrintConfigUploadResultVModel result = UISDKApi.Instance.CheckNeedSyncPrintConfig();
                if (result != null)
                {
                    SaveSyncPrintConfig(result);
                }
            }
            catch (Exception ex)
            {
                // The failure is only logged. A failed save has already rolled back inside
                // SaveSyncPrintConfig, so the local configuration stays as it was.
                LogUtil.Error("检查打印配置同步失败", ex);
            }
        }

        /// <summary>
        /// 首次使用云端打印配置：把本地打印配置上报云端，保存云端返回的配置，并记下已使用，之后只从云端同步
        /// </summary>
        public void CheckUseCloudPrintConfig()
        {
            try
            {
                // Only the exact value "1" skips the upload. A missing key or any other value,
                // such as "0", lets the upload run.
                var flag = SystemBiz.Instance.FindSystemConfigList().Find(o => o.Key == UseCloudPrintConfigKey);
                if (flag != null && flag.Value == "1")
                {
                    return;
                }
                // Takes a snapshot of all local rows. PrintSetting keeps only the first params row
                // and is null when that table is empty.
                var local = new OfflinePrintConfigUploadResultVModel
                {
                    Printers = ListAll<PosPrinterInfo>(),
                    KitchenOffers = ListAll<PosKitchenOfferInfo>(),
                    KitchenOfferDetails = ListAll<PosKitchenOfferDetailInfo>(),
                    KitchenOfferExtends = ListAll<PosKitchenOfferExtendInfo>(),
                    KitchenOfferGroups = ListAll<PosKitchenOfferGroupInfo>(),
                    PrintFormatMasters = ListAll<PosPrintFormatMasterInfo>(),
                    PrintFormatDetails = ListAll<PosPrintFormatDetailInfo>(),
                    PrintFormatItems = ListAll<PosPrintFormatItemInfo>(),
                    PrintFormatCustomDetails = ListAll<PosPrintFormatItemCustomDetailsInfo>(),
                    PrintSetting = ListAll<PosPrintFormatParamsInfo>().FirstOrDefault()
                };
                // 与下发相同的编码：JSON -> UTF-8 -> GZip -> Base64
                string postData = Convert.ToBase64String(CompressUtil.CompressStr(JsonConvert.SerializeObject(local)));
                // A non-null response is saved locally in the same way as a pushed-down
                // configuration.
                OfflinePrintConfigUploadResultVModel result = UISDKApi.Instance.UploadOffinePrintData(postData);
                if (result != null)
                {
                    SaveSyncPrintConfig(result);
                }
                // The flag is written even when the cloud returns null. If the upload or the save
                // throws, control jumps to the catch before this line, so the next call tries
                // again.
                SystemBiz.Instance.SaveSystemConfig(new SystemConfigInfo { Key = UseCloudPrintConfigKey, Value = "1" });
                LogUtil.Info("本地打印配置已上报，开始使用云端打印配置");
            }
            catch (Exception ex)
            {
                LogUtil.Error("检查使用云端打印配置失败", ex);
            }
        }

        /// <summary>
        /// 保存云端下发的打印配置(按主键覆盖本地记录)，并向云端回报已同步的记录
        /// </summary>
        /// <param name="result">云端下发的打印配置</param>
        public void SaveSyncPrintConfig(OfflinePrintConfigUploadResultVModel result)
        {
            if (result == null)
            {
                return;
            }
            // Maps table name to the ids saved in it. Save fills it, and it is reported to the
            // cloud only after the commit succeeds.
            var synced = new Dictionary<string, List<string>>();
            try
            {
                // All tables share one transaction, so a failure in any Save rolls back every
                // table and leaves no half-replaced configuration.
                DbUtil.DataManager.BeginTransaction();
                Save(result.Printers, synced);
                Save(result.KitchenOffers, synced);
                Save(result.KitchenOfferDetails, synced);
                Save(result.KitchenOfferExtends, synced);
                Save(result.KitchenOfferGroups, synced);
                Save(result.PrintFormatMasters, synced);
                Save(result.PrintFormatDetails, synced);
                Save(result.PrintFormatItems, synced);
                Save(result.PrintFormatCustomDetails, synced);
                if (result.PrintSetting != null)
                {
                    // The single settings object is wrapped in a list so it can go through the
                    // same generic Save.
                    Save(new List<PosPrintFormatParamsInfo> { result.PrintSetting }, synced);
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception)
            {
                // The exception is rethrown after rollback, so the report loop below never runs
                // and the caller's catch logs the error.
                DbUtil.DataManager.RollbackTransaction();
                throw;
            }
            // Each table is reported on its own. A failed report is logged and the remaining
            // tables are still reported, while the local data stays committed.
            foreach (var item in synced)
            {
                try
                {
                    // The ids are joined with commas, so saved ids 3 and 7 are sent as "3,7".
                    UISDKApi.Instance.SePrintConfigSynced(item.Key, string.Join(",", item.Value));
                }
                catch (Exception ex)
                {
                    LogUtil.Error("回报打印配置同步结果失败：" + item.Key, ex);
                }
            }
        }

        /// <summary>
        /// Reads every row of T's mapped table into new T instances, copying each column into the
        /// property whose TableMappingAttribute names it.
        /// </summary>
        private static List<T> ListAll<T>() where T : Model, new()
        {
            var table = GetTableName(typeof(T));
            var data = DbUtil.DataManager.IData.ExecuteDataTable("SELECT * FROM `" + table + "`");
            var list = new List<T>();
            // A property is kept only if it has a mapping with a non-empty field name, that column
            // exists in the result and the property has a setter, so extra columns and unmapped
            // properties are ignored.
            var columns = typeof(T).GetProperties()
                .Select(p => new { Property = p, Mapping = p.GetCustomAttribute<TableMappingAttribute>() })
                .Where(o => o.Mapping != null && !string.IsNullOrEmpty(o.Mapping.FieldName) && data.Columns.Contains(o.Mapping.FieldName) && o.Property.CanWrite)
                .ToList();
            foreach (System.Data.DataRow row in data.Rows)
            {
                var model = new T();
                foreach (var column in columns)
                {
                    object value = row[column.Mapping.FieldName];
                    // DBNull values are skipped, so the property keeps the default it got from new
                    // T().
                    if (value == DBNull.Value)
                    {
                        continue;
                    }
                    // Nullable types are unwrapped first. For an int? property and a column value
                    // of 5, type is int and the value becomes Convert.ChangeType(5, int). Enum
                    // properties go through Enum.ToObject because ChangeType cannot target an
                    // enum.
                    Type type = Nullable.GetUnderlyingType(column.Property.PropertyType) ?? column.Property.PropertyType;
                    column.Property.SetValue(model, type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type));
                }
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// Upserts by primary key: for each item it deletes any row with the same key, then creates
        /// the item, so existing rows are replaced and new ones inserted.
        /// </summary>
        private static void Save<T>(List<T> items, Dictionary<string, List<string>> synced) where T : Model
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            string table = GetTableName(typeof(T));
            // Uses the first property marked PrimaryKey. First throws when none exists, and inside
            // SaveSyncPrintConfig that rolls the whole transaction back.
            var key = typeof(T).GetProperties()
                .Select(p => new { Property = p, Mapping = p.GetCustomAttribute<TableMappingAttribute>() })
                .First(o => o.Mapping != null && o.Mapping.PrimaryKey);
            var ids = new List<string>();
            foreach (var item in items)
            {
                object id = key.Property.GetValue(item);
                var parameters = new ParameterCollection();
                parameters.Add("@id", id);
                // The key value is passed as a parameter, while table and column names come from
                // the mapping attribute.
                DbUtil.DataManager.IData.ExecuteNonQuery("DELETE FROM `" + table + "` WHERE `" + key.Mapping.FieldName + "` = @id", parameters);
                DbUtil.DataManager.Create(item);
                ids.Add(Convert.ToString(id));
            }
            // Null or empty lists returned earlier, so such tables get no entry and are not
            // reported. A second Save for the same table would replace the earlier id list.
            synced[table] = ids;
        }

        /// <summary>
        /// Throws MessageException when the type has no mapping or an empty table name. ListAll and
        /// Save both depend on this name.
        /// </summary>
        private static string GetTableName(Type type)
        {
            var mapping = type.GetCustomAttribute<TableMappingAttribute>();
            if (mapping == null || string.IsNullOrEmpty(mapping.TableName))
            {
                throw new MessageException(type.Name + " 没有表映射");
            }
            return mapping.TableName;
        }
    }
}
