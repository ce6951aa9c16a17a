/*
 * Base class for business objects: it supplies data access, a per-thread service-context override,
 * a reference check run before a delete, and a versioned in-memory cache. Repositories are built
 * once per model type and kept in a static dictionary that every subclass and StaticBiz share.
 * Cached table data lives in MemoryCache.Default under a key made of a fixed prefix, the table
 * name and a version string stored in table_data_cache. Writing a new version leaves old entries
 * unreachable, and a short local memo of versions avoids reading that table on every access.
 * StaticBiz exposes the repository lookup through one shared StaticDataAccessBiz instance.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Entities.BussinesModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Runtime.Caching;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Abstract, so callers work through a subclass or StaticBiz; the repository dictionary, the
    /// version memo and MemoryCache.Default are shared by every instance in the process.
    /// </summary>
    public abstract class BaseBiz
    {
        #region 属性
        /// <summary>
        /// 只用在ZMQ服务中执行
        /// </summary>
        [ThreadStatic]
        static ServiceContext _currentZMQServiceContext;
        /// <summary>
        /// 只用在ZMQ服务中执行
        /// </summary>
        public static ServiceContext CurrentZMQServiceContext
        {
            // ThreadStatic gives each thread its own field value; a thread that never set it, or
            // set it to null, gets ServiceContext.Current instead.
            get
            {
                if (_currentZMQServiceContext == null)
                {
                    return ServiceContext.Current;
                }
                else
                {
                    return _currentZMQServiceContext;
                }
            }
            // Assigning null clears the override for the calling thread only.
            set
            {
                _currentZMQServiceContext = value;
            }
        }

        /// <summary> 按照PlayLicense的接口(自动生成订单、发并台)，使用该值限制每天的最大订单数，防止恶意费用 </summary>
        public const int OrderCountPerDayByPlayLicense = 20;

        #endregion

        #region DataAccess
        /// <summary>
        /// 本地库数据管理器
        /// </summary>
        protected static DataManager DataManager
        {
            get { return DbUtil.DataManager; }
        }

        /// <summary>
        /// 本地库数据访问接口
        /// </summary>
        protected static Evt.Framework.DataAccess.IData IData
        {
            get { return DbUtil.DataManager.IData; }
        }

        /// <summary>
        /// Static, so one repository per model type serves every BaseBiz subclass and instance for
        /// the life of the process; the key is the type's full name.
        /// </summary>
        private static ConcurrentDictionary<string, object> dic = new ConcurrentDictionary<string, object>();
        private static object locker = new object();
        /// <summary>
        /// The DataManager passed on the first call for a type is the one kept, so later calls with
        /// a different dm still get that first repository; with no dm the default
        /// DbUtil.DataManager is used.
        /// </summary>
        public DataAccessExtend<T> GetRepository<T>(DataManager dm = null) where T : Evt.Framework.DataAccess.Model, new()
        {
            string key = typeof(T).ToString();
            // Double-checked add: the outer read avoids the lock on the hot path, the inner read
            // stops two threads from both creating a repository for the same key.
            if (!dic.ContainsKey(key))
            {
                lock (locker)
                {
                    if (!dic.ContainsKey(key))
                    {
                        try
                        {
                            DataAccessExtend<T> dataAccess = new DataAccessExtend<T>(dm == null ? DbUtil.DataManager : dm);
                            // No other code adds to dic and the key was checked again under the
                            // lock, so this add does not collide with another thread's.
                            dic.TryAdd(key, dataAccess);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }
            }
            return dic[key] as DataAccessExtend<T>;
        }

        /// <summary>
        /// Checks through whatever repository was registered first for T, which is the default
        /// DataManager unless an earlier GetRepository call passed another.
        /// </summary>
        public bool GetIsExists<T>(ConditionCollection cc) where T : Evt.Framework.DataAccess.Model, new()
        {
            return GetRepository<T>().IsExists(cc);
        }


        /// <summary>
        /// Writes into ServiceContext.Current, not the ZMQ override. User and LastOperateAuthorizer
        /// are copied even when null, while RequestTerminal is replaced only when tempContext
        /// supplies one, so an existing terminal stays when it is null.
        /// </summary>
        public void SetCurrentUser(TempServiceContext tempContext)
        {
            var c = ServiceContext.Current;
            c.User = tempContext.User;
            c.LastOperateAuthorizer = tempContext.LastOperateAuthorizer;

            if (tempContext.RequestTerminal != null)
            {
                c.RequestTerminal = tempContext.RequestTerminal;
            }
        }
        #endregion

        #region 通用方法

        /// <summary>
        /// 检测Model是否有引用关系，有引用关系时，抛出异常
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="m"></param>
        public void CheckDataIsRefrenced<T>(T m) where T : Evt.Framework.DataAccess.Model, new()
        {
            // The mapped table name selects the relation rows; a model type without a TableMapping
            // attribute cannot be checked and throws before any query runs.
            TableMappingAttribute attribute = Attribute.GetCustomAttribute(m.GetType(), typeof(TableMappingAttribute)) as TableMappingAttribute;
            if (attribute == null)
            {
                throw new Exception("对象未添加指定特性");
            }

            var sourceTableName = attribute.TableName;
            var cc = new ConditionCollection();
            cc.Add(new Condition("source_table", sourceTableName));
            // Each TableRefrenceRelationsInfo row names one table that may point at the source
            // table, with comma-separated column lists on both sides that are paired by position.
            var lst = GetRepository<TableRefrenceRelationsInfo>().ListModel(cc);
            // Maps property names to column names; it is searched by value below to turn each
            // source column back into the property whose value is read.
            Dictionary<string, string> fieldMappingDic = GetRepository<T>().ModelPropertyFieldsMapping;

            lst.ForEach(o =>
            {
                List<string> sourceTableFields = new List<string>();
                List<string> targetTableFields = new List<string>();

                if (o.SourceTableField.Contains(','))
                {
                    sourceTableFields = o.SourceTableField.Split(',').ToList();
                }
                else
                {
                    sourceTableFields.Add(o.SourceTableField);
                }

                if (o.TargetTableField.Contains(','))
                {
                    targetTableFields = o.TargetTableField.Split(',').ToList();
                }
                else
                {
                    targetTableFields.Add(o.TargetTableField);
                }

                var fieldList = new List<KeyValuePair<string, string>>();//key是属性名，value是表字段名
                sourceTableFields.ForEach(s =>
                {
                    // FirstOrDefault on a dictionary yields a pair with a null key when no
                    // property maps to the column, and that column is then skipped.
                    var field = fieldMappingDic.FirstOrDefault(d => d.Value == s);//找到映射的属性名
                    if (string.IsNullOrWhiteSpace(field.Key)) return;
                    fieldList.Add(field);
                });

                // A skipped column leaves fieldList shorter than the target list, so an unmapped
                // column ends in this exception just as unequal column lists do, and no partial
                // condition is built.
                if (sourceTableFields.Count != targetTableFields.Count || fieldList.Count != targetTableFields.Count)
                {
                    throw new BusinessException("基础表引用关系错误，请联系管理员！");
                }

                var sql = string.Empty;
                var valueList = new List<string>();
                for (int i = 0; i < targetTableFields.Count; i++)
                {
                    // Backslashes and single quotes are doubled so the value stays inside the
                    // quoted literal, and a null property value becomes an empty string. Example:
                    // source shop_id,code and target shop_id,dish_code with values 5 and A'1 give
                    // shop_id = '5' AND dish_code = 'A''1'.
                    var fieldValue = Convert.ToString(m.GetValue(fieldList[i].Key)).Replace("\\", "\\\\").Replace("'", "''");
                    valueList.Add(string.Format("{0} = '{1}'", targetTableFields[i], fieldValue));
                }

                object result = null;
                try
                {
                    // When IsIncludeStatus is 1, only rows with status_code = 1 count as
                    // references, so inactive rows do not block the operation.
                    sql = string.Format("SELECT 1 FROM {0} WHERE {1} {2};", o.TargetTable, string.Join(" AND ", valueList), o.IsIncludeStatus == 1 ? "AND status_code = 1" : string.Empty);
                    result = DbUtil.DataManager.IData.ExecuteScalar(sql);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("在删除数据获取数据依赖关系的时候,发生异常", ex);
                    throw;
                }

                // ExecuteScalar gives null when no row matches. The first referencing table found
                // throws and ends the whole ForEach, so later relations are not queried.
                if (result != DBNull.Value && result != null && result.ToString() == "1")
                {
                    throw new BusinessException($"数据已被{o.TargetTableDescription}使用，不能进行当前操作！");
                }
            });
        }
        #endregion

        #region 缓存实现

        /// <summary>
        /// 缓存控制对象
        /// </summary>
        protected ObjectCache _cache = MemoryCache.Default;


        /// <summary>
        /// 当前缓存的数据表
        /// </summary>
        public virtual string CacheTableName { get; private set; }
        /// <summary>
        /// Memo entry for one table: Key is the full cache key (prefix, table name and stored
        /// version), and AccessTime is the Environment.TickCount when the key was read.
        /// </summary>
        internal class CacheKeyModel
        {
            public string Key { get; set; }
            public int AccessTime { get; set; }
        }



        /// <summary>
        /// 删除缓存
        /// </summary>
        protected void RemoveCache()
        {
            // CacheTableName is never assigned in this class, so the parameterless cache methods
            // work only in subclasses that override it; otherwise this throws.
            CheckCacheKey();

            RemoveCache(CacheTableName);
        }

        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="tableName">数据表名字</param>
        protected void RemoveCache(string tableName)
        {
            // A blank name is ignored here, whereas the get and set methods throw on it.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }

            string cacheKey = GetCacheKey(tableName);
            _cache.Remove(cacheKey);

            // Writing a fresh version to table_data_cache means entries under the old version are
            // no longer looked up, here at once and elsewhere once a memo lapses or the database
            // is reread.
            CreateTableKey(tableName);
        }

        /// <summary>
        /// 通过key删除缓存
        /// </summary>
        /// <param name="key">Key</param>
        protected void RemoveCacheByKey(string key)
        {
            // Removes the exact key only; RemoveCacheByPrefix covers every version of a table.
            if (_cache.Contains(key))
            {
                _cache.Remove(key);
            }
        }

        /// <summary>
        /// 删除所有缓存
        /// </summary>
        protected void RemoveAllCache()
        {
            //改变缓存Key
            string sql = "UPDATE table_data_cache SET cache_key=UUID()";

            // Gives every row in table_data_cache a new version in one statement.
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);

            // Clears every entry in MemoryCache.Default, including ones not stored through these
            // methods. The local version memo is left as is and is refreshed once its 800 ms
            // window lapses.
            foreach (var item in _cache.ToList())
            {
                _cache.Remove(item.Key);
            }
        }
        /// <summary>
        /// 根据 key 的前缀删除缓存
        /// </summary>
        /// <param name="keyPrefix"></param>
        protected void RemoveCacheByPrefix(string keyPrefix)
        {
            // Monitor locks are reentrant, so SetCacheValue can call this while it already holds
            // _lockCache.
            lock (_lockCache)
            {
                // Keys of every version of a table share this prefix, e.g. DALLALIN_RMS_dish
                // followed by any version string.
                var keys = _cache.Where(p => p.Key.StartsWith(keyPrefix)).Select(p => p.Key).ToList();

                foreach (var key in keys)
                {
                    _cache.Remove(key);
                }
            }
        }

        /// <summary>
        /// 按指定的Key从缓存数据表中获取并反序列化data_json数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tableName">数据表名</param>
        /// <returns></returns>
        protected T GetFromCache<T>(string tableName) where T : new()
        {
            // Returns default(T), which is null for reference types, when nothing is stored under
            // the current version, and the caller has to handle that miss; a stored value of
            // another type makes the cast throw.
            CheckCacheTableName(tableName);

            string cacheKey = GetCacheKey(tableName);

            if (!_cache.Contains(cacheKey))
            {
                return default(T);
            }

            return (T)_cache[cacheKey];
        }

        /// <summary>
        /// 按指定的Key从缓存数据表中获取并反序列化data_json数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T GetFromCache<T>() where T : new()
        {
            CheckCacheKey();

            return this.GetFromCache<T>(CacheTableName);
        }

        /// <summary>
        /// 添加当前数据表的缓存
        /// </summary>
        /// <param name="value"></param>
        protected void SetCacheValue(object value)
        {
            CheckCacheKey();

            string cacheKey = GetCacheKey(CacheTableName);
            string prefix = GetCacheKeyPrefix(CacheTableName);


            lock (_lockCache)
            {
                // The prefix sweep drops entries left under older versions of this table before
                // the current one is written.
                RemoveCacheByPrefix(prefix);

                //重新设置所有数据
                _cache[cacheKey] = value;

            }
        }

        /// <summary>
        /// 添加数据表的缓存
        /// </summary>
        /// <param name="tableName">数据表名</param>
        /// <param name="value"></param>
        protected void SetCacheValue(string tableName, object value)
        {
            CheckCacheTableName(tableName);

            string cacheKey = GetCacheKey(tableName);
            string prefix = GetCacheKeyPrefix(tableName);

            // The lock makes the sweep and the write one step with respect to other SetCacheValue
            // and RemoveCacheByPrefix calls; the indexer stores the value with no expiration, so
            // it stays until it is swept or removed.
            lock (_lockCache)
            {
                //清掉这张数据的缓存
                RemoveCacheByPrefix(prefix);

                //重新设置所有数据
                _cache[cacheKey] = value;
            }
        }



        #region 内部方法

        private void CheckCacheKey()
        {
            CheckCacheTableName(CacheTableName);
        }

        private void CheckCacheTableName(string tableName)
        {
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw new Exception("未定义缓存表");
            }
        }

        /// <summary>
        /// A memo younger than CashAccessTime (800 ms) is returned without a query. Otherwise all
        /// of table_data_cache is read, every row refreshes the memo, and a table with no row gets
        /// a new version through CreateTableKey. Example: table dish with cache_key abc gives
        /// DALLALIN_RMS_dishabc.
        /// </summary>
        private string GetCacheKey(string tableName)
        {
            var now = Environment.TickCount;

            CacheKeyModel result = null;
            //get lastKey
            lock (lockerCache)
            {
                if (_lastCacheTimes.ContainsKey(tableName))
                {
                    result = _lastCacheTimes[tableName];
                    // Subtracting int TickCount values keeps the right elapsed time across the
                    // counter's wraparound, because the difference wraps as well.
                    if (now - result.AccessTime < CashAccessTime)
                    {
                        return result.Key;
                    }

                }
            }
            //从数据表获取
            string sql = "SELECT `table_name`,`cache_key` FROM `table_data_cache`";

            DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

            bool tableIsExits = false;
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string currentTableName = dr[0].ToString();

                    CacheKeyModel currentTableKeyValue = new CacheKeyModel();
                    string prefix = GetCacheKeyPrefix(currentTableName);
                    currentTableKeyValue.Key = prefix + dr[1].ToString();
                    currentTableKeyValue.AccessTime = now;

                    lock (lockerCache)
                    {
                        _lastCacheTimes[currentTableName] = currentTableKeyValue;
                    }

                    if (currentTableName == tableName)
                    {
                        tableIsExits = true;
                        // Only Key is read from this copy; the time-stamped entry for the memo was
                        // already stored above.
                        result = new CacheKeyModel()
                        {
                            Key = currentTableKeyValue.Key,
                        };
                    }
                }
            }

            //没有找到
            if (!tableIsExits)
            {
                string prefix = GetCacheKeyPrefix(tableName);
                // CreateTableKey returns the bare GUID and removes any memo entry, so the prefix
                // is added and the memo is stored again here.
                result = CreateTableKey(tableName);
                result.Key = prefix + result.Key;
                result.AccessTime = now;
                lock (lockerCache)
                {
                    _lastCacheTimes[tableName] = result;
                }
            }

            return result.Key;
        }
        private const string cacheKeyPrefix = "DALLALIN_RMS_";
        private string GetCacheKeyPrefix(string tableName)
        {
            return cacheKeyPrefix + tableName;
        }

        /// <summary>
        /// 缓存访问的最小时间间隔
        /// </summary>
        private const int CashAccessTime = 800;

        /// <summary>
        /// Static memo shared by all instances and guarded by lockerCache; _lockCache separately
        /// guards writes to the cache.
        /// </summary>
        private static Dictionary<string, CacheKeyModel> _lastCacheTimes = new Dictionary<string, CacheKeyModel>();

        private static object _lockCache = new object();

        private static object lockerCache = new object();

        /// <summary>
        /// Writes a new GUID version for the table with MySQL REPLACE INTO and returns it without
        /// the prefix.
        /// </summary>
        private CacheKeyModel CreateTableKey(string tableName)
        {
            CacheKeyModel result = new CacheKeyModel()
            {
                Key = Guid.NewGuid().ToString(),
            };

            string sql = "REPLACE INTO table_data_cache(table_name,cache_key) VALUES(@table_name,@cache_key)";

            ParameterCollection parm = new ParameterCollection();
            parm.Add("@table_name", tableName);
            parm.Add("@cache_key", result.Key);

            DbUtil.DataManager.IData.ExecuteNonQuery(sql, parm);

            lock (lockerCache)
            {
                // Dropping the memo makes the next GetCacheKey read the new version from the
                // database, rather than serving the old one for up to 800 ms.
                _lastCacheTimes.Remove(tableName);
            }
            return result;
        }

        #endregion

        #endregion
    }

    /// <summary> 可静态使用的业务操作 </summary>
    public class StaticDataAccessBiz : BaseBiz
    {

    }

    /// <summary> 静态对象 </summary>
    public static class StaticBiz
    {
        static StaticDataAccessBiz instance;
        /// <summary>
        /// Built once when StaticBiz is first used; the repositories it hands out come from the
        /// same static dictionary as any BaseBiz subclass.
        /// </summary>
        static StaticBiz()
        {
            instance = new StaticDataAccessBiz();
        }
        internal static DataAccessExtend<T> GetRepository<T>() where T : Evt.Framework.DataAccess.Model, new()
        {
            return instance.GetRepository<T>();
        }

        public static Evt.Framework.DataAccess.IData IData
        {
            get
            {
                return DbUtil.DataManager.IData;
            }
        }
    }
}
