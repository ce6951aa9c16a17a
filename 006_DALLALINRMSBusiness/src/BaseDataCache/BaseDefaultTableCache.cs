/*
 * Holds one table's rows as a lazily loaded list. The list is backed by the shared MemoryCache
 * through CacheManager and, on a miss there, by a direct SqlSugar query. GetCacheData checks the
 * instance field, then under a lock asks CacheManager.GetFromCache for CacheKey, and only if that
 * is also null calls QueryFromDb and stores the result with SetCacheValue. RemoveCache clears the
 * field plus either the local prefixed entries or the shared versioned key, then calls
 * RemoveRelatedCache so subclasses can drop collections they built from this data.
 */
using DALLALIN.RMS.Business.Dals;
using SqlSugar;


namespace DALLALIN.RMS.Business.BaseDataCache
{
    /// <summary>
    /// 表默认格式缓存实体基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseDefaultTableCache<T> : BaseCache
        where T : new()
    {
        private List<T> _value;
        public List<T> GetCacheData()
        {
            // The outer null test skips the lock on the common path, and the inner recheck returns
            // a list that another thread loaded while this one waited.
            if (_value == null)
            {
                lock (this)
                {
                    if (_value != null)
                        return _value;
                    try
                    {
                        _value = CacheManager.GetFromCache<List<T>>(this.CacheKey);
                        if (_value == null)
                        {
                            // A null query result becomes an empty list, so an empty table is
                            // cached and not queried again on every call.
                            _value = this.QueryFromDb() ?? new List<T>();
                            CacheManager.SetCacheValue(CacheKey, _value);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged, not rethrown, and the caller gets whatever _value
                        // holds, which is null if the failure came before it was assigned.
                        LogUtil.Error($"获取缓存数据失败", ex);
                    }
                }
            }
            return _value;
        }

        static readonly string TableEntityModelTypeName = typeof(Model).FullName;

        /// <summary>
        /// 从数据库查询
        /// </summary>
        /// <returns></returns>
        protected virtual List<T> QueryFromDb()
        {
            CommonBusiness dal = new CommonBusiness();
            var db = dal.GetDb();
            //如果是数据库表实体，可以查询所有数据
            if (typeof(T).BaseType == typeof(Model))
            {
                var entity = db.EntityMaintenance.GetEntityInfo<T>();
                if (entity == null)
                {
                    throw new MessageException($"实体错误，无法找到对应表");
                }
                //有状态属性的只查询有效数据
                if (entity.Columns.Any(a => a.DbColumnName == "status_code"))
                {
                    var list = db.Ado.SqlQuery<T>($"SELECT * FROM {entity.DbTableName} WHERE status_code=1");
                    return list;
                }
                else
                {
                    var list = db.Ado.SqlQuery<T>($"SELECT * FROM {entity.DbTableName}");
                    return list;
                }
            }
            throw new MessageException($"当前非实体，需要自己实现获取数据");
        }

        /// <summary>
        /// 删除相关缓存
        /// </summary>
        protected virtual void RemoveRelatedCache(bool onlyLocal)
        {

        }

        public override void InitCacheData()
        {
            this.GetCacheData();
        }

        /// <summary>
        /// 是否是表实体
        /// </summary>
        /// <returns></returns>
        public override bool IsTableEntity()
        {
            var type = GetType().BaseType;
            if (type == null)
                return false;
            // Reads the generic argument of this instance's base type, so it expects a subclass
            // whose direct base is BaseDefaultTableCache<T>, and compares that argument's base
            // type to Model by full name, ignoring case.
            return type.GetGenericArguments()[0].BaseType.FullName.Equals(TableEntityModelTypeName, StringComparison.OrdinalIgnoreCase);
        }


        public override void RemoveCache(bool onlyLocal)
        {
            lock (this)
            {
                // Local removal purges every MemoryCache entry under this key's prefix and does
                // nothing if nothing was loaded. The shared branch also writes a new version row
                // through CacheManager.RemoveCache.
                if (onlyLocal)
                {
                    if (_value == null)
                        return;
                    CacheManager.RemoveCacheByPrefix(CacheManager.GetCacheNamePrefix(CacheKey));
                }
                else
                {
                    //删除缓存Key
                    CacheManager.RemoveCache(CacheKey);
                }
                _value = null;
            }
            // Runs after the lock is released, so dependent caches are cleared without holding
            // this instance's lock.
            RemoveRelatedCache(onlyLocal);
        }
    }

}
