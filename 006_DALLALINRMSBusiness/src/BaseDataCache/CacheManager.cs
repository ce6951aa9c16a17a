/*
 * Owns every cache object and the MemoryCache entries behind them, versioning each entry through a
 * row in the PosTableDataCacheInfo table. At type load it creates one instance of each concrete
 * BaseCache subclass in this assembly and indexes them by CacheKey and by entity type. Reads and
 * writes go through GetLastCacheKey, which turns a logical key into prefix plus the stored
 * version, so writing a new version to the database makes every reader miss and reload.
 * SetCacheValue and GetFromCache also purge older versions sharing the prefix, keeping one live
 * entry per logical key.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Common;
using System.Collections.Concurrent;
using System.Runtime.Caching;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 缓存管理
    /// </summary>
    public static class CacheManager
    {
        #region 私有静态成员 
        /// <summary>
        /// Filled once by InitializeCaches, where two subclasses with the same CacheKey make
        /// ToDictionary throw and the static constructor fail.
        /// </summary>
        private static Dictionary<string, BaseCache> _allCacheKeyDataMap = new Dictionary<string, BaseCache>();
        private static List<BaseCache> _allCacheData = new List<BaseCache>();
        /// <summary>
        /// Maps entity type to cache. It is seeded at startup and extended by lookups that fall
        /// back to scanning _allCacheData.
        /// </summary>
        private static ConcurrentDictionary<Type, BaseCache> _typeCacheMap = new ConcurrentDictionary<Type, BaseCache>();
        private static ObjectCache _cache = MemoryCache.Default;
        /// <summary>
        /// _lockCache serialises prefix purges and writes to MemoryCache, while lockerCache guards
        /// _lastCacheTimes.
        /// </summary>
        static object _lockCache = new object();
        static object lockerCache = new object();
        #endregion
        #region 静态构造函数
        /// <summary>
        /// 初始化
        /// </summary>
        static CacheManager()
        {
            InitializeCaches();
        }


        #region 私有静态方法

        /// <summary>
        /// 缓存前缀
        /// </summary>
        private const string cacheKeyPrefix = "DALLALIN_RMS_";
        private static void InitializeCaches()
        {
            // Activator.CreateInstance requires a public parameterless constructor on each
            // concrete subclass.
            _allCacheKeyDataMap = (_allCacheData = typeof(CacheManager).Assembly.GetTypes()
                .Where(HasBaseCache)
                .Where(a => !a.IsAbstract)//非抽象类型
                .Select(a => Activator.CreateInstance(a))
                .Cast<BaseCache>()
                .ToList())
                //按缓存Key创建字典
                .ToDictionary(a => a.CacheKey, a => a);
            //按实体类型添加字典
            foreach (var (k, cacher) in _allCacheKeyDataMap)
            {
                // Each concrete subclass is expected to derive directly from a generic base, whose
                // first argument becomes the type key. TryAdd keeps the first cache seen for a
                // type.
                _typeCacheMap.TryAdd(cacher.GetType().BaseType.GenericTypeArguments[0], cacher);
            }
        }

        /// <summary>
        /// Walks the base-type chain up to object and matches if BaseCache appears anywhere in it,
        /// including the type itself.
        /// </summary>
        static bool HasBaseCache(Type type)
        {
            if (type == null)
                return false;
            var current = type;
            while (current != null)
            {
                if (current == typeof(BaseCache))
                    return true;
                current = current.BaseType;
            }
            return false;
        }
        #endregion
        #endregion
        #region 公开静态方法
        /// <summary>
        /// 所有缓存数据
        /// </summary>
        public static List<BaseCache> AllCacheData => _allCacheData;
        #region 获取缓存数据
        /// <summary>
        /// Returns null, not an empty list, when no cache handles T.
        /// </summary>
        public static List<T> GetCacheData<T>()
            where T : new()
        {
            BaseDefaultTableCache<T> Cache = GetBaseDefaultCache<T>();
            return Cache?.GetCacheData();
        }
        /// <summary>
        /// 获取 BaseDefaultTableCache 缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static BaseDefaultTableCache<T> GetBaseDefaultCache<T>()
            where T : new()
        {
            Type type = typeof(T);
            // The fast path uses the type map. Otherwise it scans all caches for one typed to T
            // and memoises the hit for later calls.
            if (_typeCacheMap.TryGetValue(type, out var cache))
            {
                return (BaseDefaultTableCache<T>)cache;
            }
            var cache2 = _allCacheData.FirstOrDefault(c => c is BaseDefaultTableCache<T>);
            if (cache2 != null)
            {
                _typeCacheMap.TryAdd(type, cache2);
                return (BaseDefaultTableCache<T>)cache2;
            }
            LogUtil.Warn($"没有缓存:{type}");
            return null;
        }
        /// <summary>
        /// 获取 BaseDefaultTableCache 缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static BaseCache GetCache<T>()
            where T : new()
        {
            Type type = typeof(T);
            // Unlike GetBaseDefaultCache there is no fallback scan, so types found only by
            // scanning return null here.
            if (_typeCacheMap.TryGetValue(type, out var cache))
            {
                return cache;
            }
            return null;
        }
        #endregion
        #region 删除缓存
        /// <summary>
        /// 根据缓存Key删除缓存
        /// </summary>
        /// <param name="cachKey"></param>
        /// <param name="onlyLocal"></param>
        public static void RemoveCacheByCacheKey(string cachKey, bool onlyLocal = false)
        {
            // Matches the exact CacheKey string, and unknown keys are only logged.
            if (_allCacheKeyDataMap.TryGetValue(cachKey, out var cache))
            {
                cache.RemoveCache(onlyLocal);
            }
            else
            {
                LogUtil.Warn($"没有缓存:{cachKey}");
            }
        }
        /// <summary>
        /// 清空缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static void RemoveCache<T>(bool onlyLocal = false)
            where T : new()
        {
            Type type = typeof(T);
            if (_typeCacheMap.TryGetValue(type, out var cache))
            {
                ((BaseDefaultTableCache<T>)cache).RemoveCache(onlyLocal);
                return;
            }
            var cache2 = _allCacheData.FirstOrDefault(c => c is BaseDefaultTableCache<T>);
            if (cache2 != null)
            {
                _typeCacheMap.TryAdd(type, cache2);
                ((BaseDefaultTableCache<T>)cache2).RemoveCache(onlyLocal);
                return;
            }
            LogUtil.Warn($"没有缓存:{type}");
        }

        /// <summary>
        /// Uses the same lookup as RemoveCache&lt;T&gt;, and the sequence is never read because it
        /// only supplies T.
        /// </summary>
        public static void RemoveCache<T>(this IEnumerable<T> self, bool onlyLocal = false)
            where T : new()
        {
            Type type = typeof(T);
            if (_typeCacheMap.TryGetValue(type, out var cache))
            {
                ((BaseDefaultTableCache<T>)cache).RemoveCache(onlyLocal);
                return;
            }
            var cache2 = _allCacheData.FirstOrDefault(c => c is BaseDefaultTableCache<T>);
            if (cache2 != null)
            {
                _typeCacheMap.TryAdd(type, cache2);
                ((BaseDefaultTableCache<T>)cache2).RemoveCache(onlyLocal);
                return;
            }
            LogUtil.Warn($"没有缓存:{type}");
        }
        #endregion
        /// <summary>
        /// 表里是否存在该条缓存记录
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool ExistsKey(string key)
        {
            // Checks the raw MemoryCache key, without the version mapping done by GetLastCacheKey.
            return _cache.Contains(key);
        }
        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="cacheKey"></param>
        public static void RemoveCache(string cacheKey)
        {
            if (string.IsNullOrWhiteSpace(cacheKey))
                return;
            // Removes the current versioned entry, then NeedInsertNewText stores a new GUID for
            // this key and drops its timing entry, so the next read from any process resolves a
            // different key and misses.
            var key = GetLastCacheKey(cacheKey);
            _cache.Remove(key);
            //更新数据库
            NeedInsertNewText(cacheKey);
        }
        /// <summary>
        /// 删除全部本地缓存
        /// </summary>
        /// <returns></returns>
        public static void RemoveAllCache()
        {
            // Gives every row a new version in one statement, then empties local MemoryCache.
            // _lastCacheTimes is left as is, so a version read in the last 800 ms is still
            // returned until that window passes.
            var sql = "UPDATE pos_table_data_cache SET cache_key=UUID()";
            var dal = new CommonBusiness();
            dal.AdoExecuteNone(sql);
            foreach (var item in _cache.ToList())
            {
                _cache.Remove(item.Key);
            }
        }

        /// <summary>
        /// 删除所有以指定前缀开头的缓存
        /// </summary>
        /// <param name="keyPrefix"></param>
        public static void RemoveCacheByPrefix(string keyPrefix)
        {
            lock (_lockCache)
            {
                // Iterates a ToList snapshot so entries can be removed while looping. Matching is
                // by plain culture-sensitive prefix, so purging logical key "A" also removes
                // entries for a logical key "AB".
                foreach (var key in _cache.ToList())
                {
                    if (key.Key.StartsWith(keyPrefix))
                    {
                        _cache.Remove(key.Key);
                    }
                }
            }
        }

        /// <summary>
        /// 从缓存中获取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheKey"></param>
        /// <returns></returns>
        public static T GetFromCache<T>(string cacheKey)
            where T : new()
        {
            var key = GetLastCacheKey(cacheKey);
            // A miss also purges older versions under this key's prefix, so stale entries are
            // dropped on the first read after a version change, and default (null for a list) is
            // returned.
            if (!_cache.Contains(key))
            {
                //删除缓存
                RemoveCacheByPrefix(CacheManager.GetCacheNamePrefix(cacheKey));
                return default;
            }
            return (T)_cache[key];
        }
        public static void SetCacheValue(string cacheKey, object value)
        {
            var key = GetLastCacheKey(cacheKey);
            var prefixWithCode = GetCacheNamePrefix(cacheKey);
            // Purge and write happen under one lock so concurrent writers cannot interleave. The
            // nested lock inside RemoveCacheByPrefix re-enters because Monitor locks are
            // reentrant.
            lock (_lockCache)
            {
                //先删除前面的缓存
                RemoveCacheByPrefix(prefixWithCode);
                _cache[key] = value;
            }
        }

        #region 缓存缓存Key获取
        /// <summary>
        /// 上次查询缓存的时间
        /// </summary>
        static Dictionary<string, (string key, int t)> _lastCacheTimes = new Dictionary<string, (string key, int t)>();
        /// <summary>
        /// 获取缓存Key
        /// </summary>
        /// <param name="cacheKeyOrTable"></param>
        /// <returns></returns>
        private static string GetLastCacheKey(string cacheKeyOrTable)
        {
            // TickCount counts milliseconds and wraps, but the int subtraction still yields the
            // elapsed time across a wrap in the default unchecked context.
            int t = Environment.TickCount;
            (string key, int t) lastval = default;
            lock (lockerCache)
            {
                if (_lastCacheTimes.ContainsKey(cacheKeyOrTable))
                {
                    lastval = _lastCacheTimes[cacheKeyOrTable];
                    // A version younger than 800 ms is reused. For example, stored at 10000 and
                    // asked at 10500 gives 500, so no database read happens.
                    if (t - lastval.t < 800)
                    {
                        return lastval.key;
                    }
                }
            }
            var dal = new CommonBusiness();
            // A refresh reads all version rows and restamps every logical key, so one query serves
            // every cache for the next 800 ms.
            var tables = dal.ListAll<PosTableDataCacheInfo>();
            bool find = false;
            if (!tables.IsNullOrEmpty())
            {
                foreach (var table in tables)
                {
                    var tableName = table.TableName;
                    (string key, int t) val = default;

                    var prefixWithCode = GetCacheNamePrefix(tableName);

                    // For example, table "X" with key "abc" gives "DALLALIN_RMS_Xabc".
                    val.key = prefixWithCode + table.CacheKey;
                    val.t = t;
                    lock (lockerCache)
                    {
                        _lastCacheTimes[tableName] = val;
                    }
                    // The stored TableName must equal the requested logical key exactly for the
                    // row to be used.
                    if (tableName == cacheKeyOrTable)
                    {
                        find = true;
                        lastval = default;
                        lastval.key = val.key;
                    }
                }
            }
            //如果没有，则需要添加
            if (!find)
            {
                // With no row yet, NeedInsertNewText stores a fresh GUID and returns it
                // unprefixed, so it is prefixed and timestamped here.
                var prefixWithCode = GetCacheNamePrefix(cacheKeyOrTable);
                lastval = NeedInsertNewText(cacheKeyOrTable);

                lastval.key = prefixWithCode + lastval.key;
                lastval.t = t;
                lock (lockerCache)
                {
                    _lastCacheTimes[cacheKeyOrTable] = lastval;
                }
            }
            return lastval.key;
        }
        /// <summary>
        /// 获取缓存名称前缀
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        internal static string GetCacheNamePrefix(string str)
        {
            // For example, "X" becomes "DALLALIN_RMS_X", and the versioned keys extend this with
            // the stored GUID.
            return cacheKeyPrefix + str;
        }
        /// <summary>
        /// 插入新文本
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private static (string key, int t) NeedInsertNewText(string tableName)
        {
            (string key, int t) val = default;
            val.key = Guid.NewGuid().ToString();
            var dal = new CommonBusiness();
            dal.CreateOrUpdate(new PosTableDataCacheInfo() { TableName = tableName, CacheKey = val.key });
            // Dropping the timing entry forces the next GetLastCacheKey to reread rows instead of
            // returning a version up to 800 ms old.
            lock (lockerCache)
            {
                _lastCacheTimes.Remove(tableName);
            }
            return val;
        }

        #endregion
        #endregion
    }
}
