/*
 * Gives indexed access to the dictionary rows of one data type, limited to the allowed keys a
 * subclass supplies. The constructor loads those rows once through DictionaryDataBiz. The indexer
 * reads from that local copy, and writes go to the database before the copy is updated.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business
{  
    [Serializable]
    public abstract class ConfigKeyValueCollect : IDataDictionCollect
    {
        public abstract DictionaryDataTypeEnums DataType { get; }
        public Dictionary<string, string> KeyValueList = new Dictionary<string, string>();
        /// <summary>
        /// 配置项Key列表
        /// </summary>
        protected List<string> listKey = new List<string>();
        private List<DictionaryDataInfo> list = new List<DictionaryDataInfo>();
        /// <summary>
        /// SetListKey and the DataType getter are overrides called from this base constructor, so
        /// they run before any subclass constructor body and must not rely on fields set there.
        /// </summary>
        public ConfigKeyValueCollect() {
            SetListKey();
            list = DictionaryDataBiz.Instance.FindDictionaryList(DataType);
        }

        /// <summary>
        /// 设置ListKey
        /// </summary>
        protected abstract void SetListKey();
 
        /// <summary>
        /// 检查键
        /// </summary>
        /// <param name="key"></param>
        private void CheckKeyExists(string key)
        {
            if (!listKey.Contains(key))
            {
                throw new MessageException("键“" + key + "”不存在！");
            }
        }

        public List<string> GetDbKeys()
        {
            return list.Select(t => t.DataKey).Distinct().ToList();
        }

        /// <summary>
        /// Pushes each pair through the indexer setter, one database write per key. A key outside
        /// the allowed list throws and leaves the keys before it already written.
        /// </summary>
        public void UpdateKeyValueList()
        {
            foreach (var kv in KeyValueList)
            {
                this[kv.Key] = kv.Value;
            }
        }

        /// <summary>
        /// Reading an allowed key with no stored row gives an empty string. Writing also sets
        /// DataValue3 to an empty string, because the upsert it calls updates that column too. A
        /// key with no row in the local copy makes the whole list reload.
        /// </summary>
        public string this[string key]
        {
            get
            {
                CheckKeyExists(key);
                var item = list.Find(o => o.DataKey == key);
                if (item != null)
                {
                    return item.DataValue;
                }
                return string.Empty;    
            }
            set
            {
                CheckKeyExists(key);
                DictionaryDataBiz.Instance.ModifyMultDictionaryData(key, value, this.DataType, string.Empty, string.Empty);
                var item = list.Find(o => o.DataKey == key);
                if (item != null)
                {
                    item.DataValue = value;
                }
                else
                {
                    list = DictionaryDataBiz.Instance.FindDictionaryList(DataType);
                }
            }
        }
    }
}
