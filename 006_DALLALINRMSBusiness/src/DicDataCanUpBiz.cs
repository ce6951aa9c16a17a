/*
 * Reads and edits the editable dictionary rows in bi_dic_data_can_up. A singleton business object
 * loads the active rows (status_code 1) into the base-class cache, and its lookups filter that
 * list by data type and key. Each write updates rows by type and key, inserts a row when none
 * matched, and then clears the cache so the next read reloads. The current business date is
 * queried directly and kept for only 800 ms. An abstract key-value collection covers one data
 * type, checks keys against a fixed list supplied by subclasses, and writes through the singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using static DALLALIN.RMS.DTO.DictionaryDataKeys;
namespace DALLALIN.RMS.Business
{
    public class DicDataCanUpBiz : BaseBiz
    {
        /// <summary>
        /// Lock object for the double-checked creation of the single instance.
        /// </summary>
        private static readonly object obj = new object();
        private static DicDataCanUpBiz _instance;
        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock once the instance
        /// exists, and the inner test stops two threads that both passed the outer test from each
        /// constructing one.
        /// </summary>
        public static DicDataCanUpBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DicDataCanUpBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returned by CacheTableName as the cache key for the row list.
        /// </summary>
        string _cacheKey = "bi_dic_data_can_up";
        /// <summary>
        /// Key of the short-lived business-date entry in _cache; RemoveCache clears it together
        /// with the row list.
        /// </summary>
        string businessCacheKey = "RMS_current_business_date";

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private DicDataCanUpBiz()
        { }

        public override string CacheTableName
        {
            get
            {
                return _cacheKey;
            }
        }
        /// <summary>
        /// Data type must match exactly but the key is compared ignoring case; returns null when
        /// nothing matches or no list is available.
        /// </summary>
        public DicDataCanUpInfo GetDictionaryItemByKey(string key, DictionaryDataTypeEnums dataType)
        {
            List<DicDataCanUpInfo> dicList = this.FindDictionaryList();
            if (dicList == null) return null;

            return dicList.Find(o => o.DataType == (int)dataType &&
                o.DataKey.Equals(key, StringComparison.OrdinalIgnoreCase));
        }
        public List<DicDataCanUpInfo> FindDictionaryList()
        {
            List<DicDataCanUpInfo> list = this.GetFromCache<List<DicDataCanUpInfo>>();
            // The database is queried only when the cache yields null; whatever the query returns
            // is stored, so later calls skip the query until RemoveCache.
            if (list == null)
            {
                ConditionCollection cc = new ConditionCollection();
                cc.Add(new Condition("status_code", 1));

                list = GetRepository<DicDataCanUpInfo>().ListModel(cc);
                base.SetCacheValue(list);
            }

            return list;
        }
        public List<DicDataCanUpInfo> FindDictionaryList(DictionaryDataTypeEnums dataType)
        {
            List<DicDataCanUpInfo> list = this.FindDictionaryList();

            // Returns an empty list instead of null so callers can iterate without a check.
            if (list == null) return new List<DicDataCanUpInfo>();
            return list.FindAll(o => o.DataType == (int)dataType);
        }
        public DateTime GetCurrentBusinessDate()
        {
            string key = this.businessCacheKey;

            // The entry, when present, was added no more than 800 ms ago.
            var obj = _cache[key];

            if (obj == null)
            {
                //做一个800毫秒的短期cache
                string sql = "SELECT data_value FROM bi_dic_data_can_up WHERE data_key='current_business_date' AND  status_code=1";
                // A null or unparsable value falls back to RMSDateTime.Now, and .Date cuts any
                // time part to midnight.
                DateTime date = TryConvertUtil.ToDateTime(DbUtil.DataManager.IData.ExecuteScalar(sql), RMSDateTime.Now).Date;

                // Absolute expiry of now plus 800 ms, so calls within that window share one query.
                DateTimeOffset offset = DateTimeOffset.Now;
                offset = offset.AddMilliseconds(800);

                _cache.Add(key, date, offset);
                return date;

            }

            return (DateTime)obj;
        }

        /// <summary>
        /// 批量设置字典数据
        /// </summary>
        /// <param name="list"></param>
        public bool ModifyMultDictionaryData(List<DicDataCanUpInfo> list)
        {
            // All updates run in one TransactionScope; if any Update throws, Complete is never
            // reached and none of the changes commit.
            using (TransactionScope ts = new TransactionScope())
            {
                list.ForEach(item =>
                {
                    // Requires ServiceContext.Current.User to be set, unlike the overload below,
                    // which falls back to 0.
                    item.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
                    item.ModifiedOn = RMSDateTime.Now;
                   
                    item.SyncStatus = (sbyte)SyncStatus.No;
                    // Only the listed columns are written; key, type and creation fields keep
                    // their stored values.
                    GetRepository<DicDataCanUpInfo>().Update(item, "DataValue,SortIndex,StatusCode,ModifiedBy,ModifiedOn,SyncStatus");
                });
                ts.Complete();
            }
            this.RemoveCache();

            // Always true; failures surface as exceptions.
            return true;
        }
        public void ModifyMultDictionaryData(DicDataCanUpInfo dicData)
        {
            bool exists = false;
            // Scans the enum values to confirm DataType is a defined member.
            foreach (object item in Enum.GetValues(typeof(DictionaryDataTypeEnums)))
            {
                if ((int)item == dicData.DataType)
                {
                    exists = true;
                }
            }
            if (!exists)
            {
                throw new BusinessException("字典项的类型不存在！");
            }
            if (string.IsNullOrWhiteSpace(dicData.DataKey))
            {
                throw new BusinessException("字典项的键不能为空！");
            }

            // Targets the active row with this type and key.
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("status_code", 1));
            cc.Add(new Condition("data_type", dicData.DataType));
            cc.Add(new Condition("data_key", dicData.DataKey));

            dicData.SyncStatus = (sbyte)SyncStatus.No;
            dicData.ModifiedOn = RMSDateTime.Now;
            // A row count of 0 means no active row matched, so the record is inserted instead.
            int rowCnt = GetRepository<DicDataCanUpInfo>().Update(dicData, cc, "DataValue,DataValue1,DataValue2,DataValue3,DataValue4,SyncStatus,ModifiedOn");

            if (rowCnt == 0)
            {
                // Creator becomes 0 when there is no context or user.
                dicData.CreatedBy = ServiceContext.Current == null || ServiceContext.Current.User == null ? default(int) : (int)ServiceContext.Current.User.StaffId;
                dicData.CreatedOn = RMSDateTime.Now;
                dicData.SortIndex = 0;
                dicData.StatusCode = 1;
                GetRepository<DicDataCanUpInfo>().Create(dicData);
            }
            this.RemoveCache();
        }
        public void ModifyMultDictionaryData(String key,String value, DictionaryDataTypeEnums dataType,String desc="")
        {
            ConditionCollection cc = new ConditionCollection();

            cc.Add(new Condition("status_code", 1));
            cc.Add(new Condition("data_type", (int)dataType));
            cc.Add(new Condition("data_key", key));

            // Only DataValue and the sync and modified fields are written by the update; the
            // insert path fills in the rest.
            DicDataCanUpInfo dicData = new DicDataCanUpInfo();
            dicData.DataValue = value;

            dicData.SyncStatus = (sbyte)SyncStatus.No;
            dicData.ModifiedOn = RMSDateTime.Now;
            int rowCnt = GetRepository<DicDataCanUpInfo>().Update(dicData, cc, "DataValue,SyncStatus,ModifiedOn");

            if (rowCnt == 0)
            {
                dicData.CreatedOn = RMSDateTime.Now;
                dicData.DataDescription=desc;
                dicData.DataKey=key;
                dicData.DataType=(int)dataType;
                // Inserted rows record 0 as the modifier.
                dicData.ModifiedBy=0;
                dicData.ModifiedOn = RMSDateTime.Now;
                dicData.SortIndex=0;
                dicData.StatusCode=1;
                GetRepository<DicDataCanUpInfo>().Create(dicData);
            }
            this.RemoveCache();
        }
        /// <summary>
        /// Clears both the row list and the business date, so the next reads go to the database.
        /// </summary>
        public void RemoveCache()
        {
            this.RemoveCache(this.CacheTableName);
            this.RemoveCacheByKey(this.businessCacheKey);
        }
    }

    public abstract class DicCanUpKeyValueCollect : IDicCanUPCollect
    {
        /// <summary>
        /// Pending values that UpdateKeyValueList pushes through the indexer.
        /// </summary>
        public Dictionary<String, String> KeyValueList = new Dictionary<string, string>();
        protected List<String> listKey = new List<string>();

        /// <summary>
        /// Rows of this DataType taken at construction; the setter keeps it in step with its own
        /// writes.
        /// </summary>
        private List<DicDataCanUpInfo> list = new List<DicDataCanUpInfo>();
        public abstract DictionaryDataTypeEnums DataType
        {
            get;
        }
        /// <summary>
        /// SetListKey and DataType are called from the base constructor before any subclass
        /// constructor body runs, so overrides cannot rely on state set there.
        /// </summary>
        public DicCanUpKeyValueCollect()
        {
            SetListKey();
            list = DicDataCanUpBiz.Instance.FindDictionaryList(DataType);
        }
        protected abstract void SetListKey();
        private void CheckKeyExists(string key)
        {
            // Only keys from SetListKey are accepted; the match is case-sensitive.
            if (!listKey.Contains(key))
            {
                throw new MessageException("键“" + key + "”不存在！");
            }
        }
        public String this[String key]
        {
            get
            {
                CheckKeyExists(key);
                // Case-sensitive lookup, unlike GetDictionaryItemByKey.
                DicDataCanUpInfo item = list.Find(o => o.DataKey == key);
                if (item != null)
                    return item.DataValue;
                // An allowed key with no stored row reads as an empty string.
                return string.Empty;
            }
            set
            {
                CheckKeyExists(key);
                // Writes to the database first; an existing item is then patched in place,
                // otherwise the list is reloaded to pick up the newly inserted row.
                DicDataCanUpBiz.Instance.ModifyMultDictionaryData(key, value, DataType);
                DicDataCanUpInfo item = list.Find(o => o.DataKey == key);
                if (item != null)
                {
                    item.DataValue = value;
                }
                else
                {
                    list = DicDataCanUpBiz.Instance.FindDictionaryList(DataType);
                }

            }
        }
        public void UpdateKeyValueList()
        {
            foreach (KeyValuePair<string, string> item in KeyValueList)
            {
                // Each pair goes through the indexer: one key check and one database write per
                // entry, with no shared transaction.
                this[item.Key] = item.Value;
            }
        }
    }
    /// <summary>
    /// Binds the DiningConfig data type to the keys from DiningConfigCanUpKeys.
    /// </summary>
    public class DiningConfigCanUpKeyValueCollect : DicCanUpKeyValueCollect
    {
        public override DictionaryDataTypeEnums DataType
        {
            get
            {
                return DictionaryDataTypeEnums.DiningConfig;
            }
        }

        protected override void SetListKey()
        {
            listKey.AddRange(new DiningConfigCanUpKeys().Keys);
        }
    }
}
