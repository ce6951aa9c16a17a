/*
 * Reads and writes dictionary_data rows, the key/value settings store behind the configuration
 * collections. FindDictionaryList loads the shop's active rows once and caches them, and the
 * lookup methods filter that cached list in memory. Every write method ends with RemoveCache, so
 * the next read reloads from the database. The last three query methods read one value straight
 * from the table instead of the cache. Writes are upserts keyed by active status, data type and
 * data key.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;

namespace DALLALIN.RMS.Business
{
    public class DictionaryDataBiz: BaseBiz
    {
        private static readonly object obj = new object();
        private static DictionaryDataBiz _instance;
        /// <summary>
        /// Lazy double-checked singleton, as in the other business classes.
        /// </summary>
        public static DictionaryDataBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DictionaryDataBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        string _cacheKey = "dictionary_data"; 
        private DictionaryDataBiz() { }

        /// <summary>
        /// Cache table name this class reports to BaseBiz.
        /// </summary>
        public override string CacheTableName
        {
            get
            {
                return _cacheKey;
            }
        }

        /// <summary>
        /// 查询指定关键词的值对象
        /// </summary>
        public DictionaryDataInfo GetDictionaryItemByKey(string key, DictionaryDataTypeEnums dataType)
        {
            List<DictionaryDataInfo> list = FindDictionaryList();
            if (list == null)
            {
                return null;
            }
            // The key comparison ignores case, and the first row of the given type wins when
            // several share a key.
            return list.Find(o => o.DataType == (int)dataType && o.DataKey.Equals(key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 查询指定关键词的值对象（不区分数据类型，取第一个匹配项）
        /// </summary>
        public DictionaryDataInfo GetDictionaryItemByKey(string key)
        {
            List<DictionaryDataInfo> list = FindDictionaryList();
            if (list == null)
            {
                return null;
            }
            // With no type filter, a key stored under several data types returns whichever row
            // comes first in the cached list.
            return list.Find(o => o.DataKey.Equals(key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Unlike the lookups above, the key match here is case-sensitive. A missing list or row
        /// gives an empty string, not null.
        /// </summary>
        public string GetDictionaryValue3(string key, DictionaryDataTypeEnums dataType)
        {
            var list = FindDictionaryList();
            var res = list?.Find(t => t.DataKey == key && t.DataType == (int)dataType);
            return res?.DataValue3 ?? "";
        }

        /// <summary>
        /// Upserts DataValue3 for the active row of this type and key. An existing row has only
        /// DataValue3 updated, and a missing one is created with creator 0 and status 1.
        /// </summary>
        public void SetDictionaryValue3(string key, string value,DictionaryDataTypeEnums dataType)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("data_type", (int)dataType));
            conditions.Add(new Condition("data_key", key));
            DictionaryDataInfo model = GetRepository<DictionaryDataInfo>().GetModel(conditions);
            if (model == null)
            {
                model = new DictionaryDataInfo();
                model.DataKey = key;
                model.DataValue3 = value;
                model.DataType = (int)dataType;
                model.CreatedBy = 0;
                model.CreatedOn = RMSDateTime.Now;
                model.SortIndex = 0;
                model.StatusCode = 1;
                GetRepository<DictionaryDataInfo>().Create(model);
            }
            else
            {
                model.DataValue3 = value;
                GetRepository<DictionaryDataInfo>().Update(model, conditions, "DataValue3");
            }
            this.RemoveCache();
        }
        /// <summary>
        /// 根据字典关键字和类型查询对应的值对象，若不存在则新建
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="value">值</param>
        /// <param name="dataType">类型</param>
        /// <param name="description">描述</param>
        public void SetDictionaryItemByKey(string key, string value, DictionaryDataTypeEnums dataType,string description="")
        {
            // Same upsert for DataValue, also stamping ModifiedOn. The description is stored only
            // when the row is created.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("data_type", (int)dataType));
            conditions.Add(new Condition("data_key", key));
            DictionaryDataInfo model = GetRepository<DictionaryDataInfo>().GetModel(conditions);
            if (model == null)
            {
                model = new DictionaryDataInfo();
                model.DataKey = key;
                model.DataValue = value;
                model.DataType = (int)dataType;
                model.CreatedBy = 0;
                model.CreatedOn = RMSDateTime.Now;
                model.ModifiedOn = RMSDateTime.Now;
                model.DataDescription = description;
                model.SortIndex = 0;
                model.StatusCode = 1;
                GetRepository<DictionaryDataInfo>().Create(model);
            }
            else
            {
                model.DataValue = value;
                model.ModifiedOn = RMSDateTime.Now;
                GetRepository<DictionaryDataInfo>().Update(model, conditions, "DataValue,ModifiedOn");
            }
            this.RemoveCache();
        }

        /// <summary>
        /// 查询所有的字典数据列表
        /// </summary>
        /// <returns></returns>
        public List<DictionaryDataInfo> FindDictionaryList()
        {
            List<DictionaryDataInfo> list = this.GetFromCache<List<DictionaryDataInfo>>();
            if (list == null)
            {
                // On a cache miss, loads active rows that belong to this shop's org, to org 0, or
                // have a data type of 1000 or more, then caches them. The shop org is formatted
                // straight into the SQL.
                string sql = "SELECT * FROM dictionary_data WHERE status_code=1 AND (created_org={0} OR created_org=0 OR data_type>=1000)";
                sql = string.Format(sql, ShopConfig.Instance.ShopOrg);
                DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                list= GetRepository<DictionaryDataInfo>().ListModel(table);
                SetCacheValue(list);
            }
            return list; 
            
        }

        public List<DictionaryDataInfo> FindDictionaryList(DictionaryDataTypeEnums dataType)
        {
            // A null list becomes an empty one, so callers can filter by type without null checks.
            List<DictionaryDataInfo> list = FindDictionaryList();
            if (list == null)
            {
                return new List<DictionaryDataInfo>();
            }
            return list.FindAll(o => o.DataType == (int)dataType);
        }

        /// <summary>
        /// All updates run inside one TransactionScope. If any update throws, Complete is skipped
        /// and the exception propagates before the cache is cleared. Needs a current user, writes
        /// five columns per item, and returns true whenever it does not throw.
        /// </summary>
        public bool ModifyMultDictionaryData(List<DictionaryDataInfo> list)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                list.ForEach(item =>
                {
                    item.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
                    item.ModifiedOn = RMSDateTime.Now;
                    GetRepository<DictionaryDataInfo>().Update(item, "DataValue,SortIndex,StatusCode,ModifiedBy,ModifiedOn");
                });
                ts.Complete();
            }
            this.RemoveCache();
            return true;
        }

        /// <summary>
        /// The type must be a defined DictionaryDataTypeEnums value and the key must not be blank,
        /// or a BusinessException is thrown. It first updates the five value columns of the active
        /// row with that type and key. Only when that touches no row does it insert the item with
        /// status 1 and sort index 0, using creator 0 when no user is logged in.
        /// </summary>
        public void ModifyMultDictionaryData(DictionaryDataInfo dicData)
        {
            bool is_valid = false;
            foreach (var i in Enum.GetValues(typeof(DictionaryDataTypeEnums)))
            {
                if ((int)i == dicData.DataType)
                {
                    is_valid = true;
                }
            }
            if (!is_valid)
                throw new BusinessException("字典项的类型不存在！");
            if (string.IsNullOrWhiteSpace(dicData.DataKey))
                throw new BusinessException("字典项的键不能为空！");

            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("data_type", dicData.DataType));
            conditions.Add(new Condition("data_key", dicData.DataKey));
            var num = GetRepository<DictionaryDataInfo>().Update(dicData, conditions, "DataValue,DataValue1,DataValue2,DataValue3,DataValue4");
            if (num == 0)
            {
                dicData.CreatedBy = ServiceContext.Current == null || ServiceContext.Current.User == null ? 0 : (int)ServiceContext.Current.User.StaffId;
                dicData.CreatedOn = RMSDateTime.Now;
                dicData.SortIndex = 0;
                dicData.StatusCode = 1;
                GetRepository<DictionaryDataInfo>().Create(dicData);
            }
            this.RemoveCache();
        }

        /// <summary>
        /// Same update-then-insert pattern for DataValue and DataValue3. desc is written only on
        /// insert, and an existing row's DataValue3 is overwritten even when value3 is empty.
        /// </summary>
        public void ModifyMultDictionaryData(string key, string value, DictionaryDataTypeEnums dataType, string value3, string desc)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("data_type", (int)dataType));
            conditions.Add(new Condition("data_key", key));
            DictionaryDataInfo model = new DictionaryDataInfo();
            model.DataValue = value;
            model.DataValue3 = value3;
            var num = GetRepository<DictionaryDataInfo>().Update(model, conditions, "DataValue,DataValue3");
            if (num == 0)
            {
                model.CreatedOn = RMSDateTime.Now;
                model.DataDescription = desc;
                model.DataKey = key;
                model.DataType = (int)dataType;
                model.DataValue = value;
                model.DataValue3 = value3;
                model.ModifiedBy = 0;
                model.ModifiedOn = RMSDateTime.Now;
                model.SortIndex = 0;
                model.StatusCode = 1;
                GetRepository<DictionaryDataInfo>().Create(model);
            }
            this.RemoveCache();
        }
        /// <summary>
        /// 得到api run Flag
        /// </summary>
        /// <returns></returns>
        public string GetApiRunFlag()
        {
            // Reads the System api_run_flag value straight from the table and returns an empty
            // string when no row exists.
            string sql = "SELECT data_value FROM dictionary_data WHERE status_code=1 AND data_type=" + (int)(DictionaryDataTypeEnums.System) + " AND data_key='api_run_flag'";
            return TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar(sql), string.Empty);
        }

        public bool IsDCBOrderDishSaleOutContinue()
        {
            string sql = "SELECT data_value FROM dictionary_data WHERE status_code=1 AND data_type="+(int)DictionaryDataTypeEnums.DCBSetting+ " AND data_key='IsSaleOutContinue'";
            // True only when the stored value is exactly "1"; a missing row gives false.
            return TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar(sql), string.Empty) == "1";
        }

        public string EnableOnlinePayLog() 
        {
            // Unlike the two queries above, this one has no status_code filter.
            string sql = "SELECT data_value FROM dictionary_data WHERE data_type=" + (int)(DictionaryDataTypeEnums.System) + " AND data_key='enable_online_pay_log'";
            return TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar(sql), string.Empty);
        }
    }
}
