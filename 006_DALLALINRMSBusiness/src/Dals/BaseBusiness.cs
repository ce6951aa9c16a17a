/*
 * Gives business classes a shared base with two layers: static permission and dish-image helpers
 * that read DataCache, and instance data-access helpers over a SqlSugar client for MySQL.
 * Permission lookups go from staff to staff-role maps to cached roles, merging each role's
 * RolePermission with += starting from RolePermissionVModel.Empty. The instance query, insert,
 * update, delete and raw-SQL helpers take their client from GetDb, which builds and caches one per
 * instance unless a subclass supplied one through SetDbClient. Update helpers translate column
 * names through FilterUpdateColumnName and send lists over 2000 rows in chunks.
 */
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MySqlConnector;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using System.Linq;
using DbType = SqlSugar.DbType;
using System.Collections.Concurrent;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Common;
namespace DALLALIN.RMS.Business.Dals
{
    /// <summary>
    /// Abstract base; static members serve permission and image lookups from DataCache, instance
    /// members work through the single client held in _db. Each instance keeps its own client and
    /// its own set of mapping-initialised types, so two instances share neither.
    /// </summary>
    public abstract class BaseBusiness
    {
        /// <summary>
        /// Row cap applied by ListAll and ListAllAsync.
        /// </summary>
        private const int MAX_LIMIT = 5000;
        /// <summary>
        /// Largest list handed to one Updateable call by the list update helpers; longer lists are
        /// sent in chunks of this size.
        /// </summary>
        private const int MAX_UPDATE_COUNT = 2000;
        protected BaseBusiness()
        {
        }

        /// <summary>
        /// Client returned by GetDb; null until GetDb builds one or SetDbClient assigns one.
        /// FilterUpdateColumnName reads this field directly after calling GetDb.
        /// </summary>
        private SqlSugarClient _db;

        /// <summary>
        /// Full type names for which InitMappingInfo has already run db.InitMappingInfo on this
        /// instance; additions happen only while holding _initMappingInfoLocker.
        /// </summary>
        private HashSet<string> _hasInitMappingInfo = new HashSet<string>();
        private readonly object _initMappingInfoLocker = new object();


        /// <summary>
        /// Gives a new default RolePermissionVModel; the lookups below return it when a staff
        /// member or role cannot be resolved or the staff has IsSystem == 1.
        /// </summary>
        private static RolePermissionVModel NewFinanceConfig(int singleLimitType)
        {
            return new RolePermissionVModel();
        }
        /// <summary>
        /// Merges the cached RolePermission of every requested role into one model, applying the +=
        /// operator of RolePermissionVModel role by role from RolePermissionVModel.Empty. An empty
        /// roleIds finds no roles, passes the check below (0 &gt; 0 is false) and returns Empty
        /// with nothing added.
        /// </summary>
        public static RolePermissionVModel FindRolePermissionLimitByRoleId(IEnumerable<long> roleIds)
        {
            // roleIds is enumerated once per cached role here and again by Count() below, so a
            // lazy sequence is evaluated repeatedly.
            List<BiRoleInfo> roleInfos = DataCache.Instance.Roles.FindAll(x => roleIds.Contains(x.RoleId));

            //角色ID不存在，返回0
            if (roleInfos == null || roleIds.Count() > roleInfos.Count())
            {
                return NewFinanceConfig(0);
            }

            RolePermissionVModel rolePermisionEmpty = RolePermissionVModel.Empty;
            // Merge order follows the cached Roles list, not the order of roleIds.
            roleInfos.ForEach(x =>
            {
                rolePermisionEmpty += x.RolePermission;
            });

            return rolePermisionEmpty;
        }


        /// <summary>
        /// Resolves the staff by serial in DataCache, collects role IDs from the staff-role maps
        /// and hands the merge to FindRolePermissionLimitByRoleId. Unlike the ID overload, no
        /// free-limit adjustment is made afterwards.
        /// </summary>
        public static RolePermissionVModel FindRolePermissionLimitByLoginName(string staffSerial)
        {
            BiStaffInfo staffInfo = DataCache.Instance.GetStaffBySerial(staffSerial);

            if (staffInfo == null || staffInfo.IsSystem == 1)
            {
                return NewFinanceConfig(0);
            }

            return FindRolePermissionLimitByRoleId(GetStaffRoleMapListByStaffId(staffInfo.StaffId).Select(x => x.RoleId));
        }

        /// <summary>
        /// Filters the cached staff-role maps; a staff member with no mapping yields an empty list.
        /// </summary>
        public static List<BiStaffRoleMapInfo> GetStaffRoleMapListByStaffId(long staffId)
        {
            return DataCache.Instance.StaffRoleMaps.FindAll(x => x.StaffId == staffId);
        }

        /// <summary>
        /// Same lookup as the serial overload but by staff ID, followed by a post-step on the free
        /// limits when SingleFreeLimitType is 1.
        /// </summary>
        public static RolePermissionVModel FindRolePermissionLimitByLoginName(long userId)
        {
            BiStaffInfo staffInfo = DataCache.Instance.GetStaffInfoById(userId);
            RolePermissionVModel rolePermission = new RolePermissionVModel();
            if (staffInfo == null || staffInfo.IsSystem == 1)
            {
                rolePermission = NewFinanceConfig(0);
            }
            else
            {
                rolePermission = FindRolePermissionLimitByRoleId(GetStaffRoleMapListByStaffId(staffInfo.StaffId).Select(x => x.RoleId));
            }

            // Example: a merged model with SingleFreeLimitType 1 and DailyFreeLimit 500 leaves
            // with DailyFreeLimit and MonthlyFreeLimit both 99999999; any other type keeps the
            // merged values.
            if (rolePermission != null && rolePermission.SingleFreeLimitType == 1)
            {
                rolePermission.DailyFreeLimit = 99999999;
                rolePermission.MonthlyFreeLimit = 99999999;
            }
            return rolePermission;
        }

        /// <summary>
        /// 根据用户ID获取角色信息    
        /// </summary>
        /// <param name="staffId"></param>
        /// <returns></returns>
        public static List<BiRoleInfo> GetStaffRoleListByStaffId(long staffId)
        {
            var roleMaps = DataCache.Instance.StaffRoleMaps;
            var roleIds = roleMaps.Where(x => x.StaffId == staffId).Select(x => x.RoleId).ToList();
            // A staff member with no role maps returns here with a new empty list, without
            // scanning Roles.
            if (roleIds.Count == 0)
            {
                return new List<BiRoleInfo>();
            }


            // Role IDs with no cached role are dropped, so the result can be shorter than the map
            // list; FindRolePermissionLimitByRoleId instead falls back to the default model in
            // that case.
            return DataCache.Instance.Roles.Where(x => roleIds.Contains(x.RoleId)).ToList();
        }

        /// <summary>
        /// Returns the subset of dishIds the staff may return (operationType 1) or give (any other
        /// value), keeping input order and duplicates. Null or empty input, unknown staff and
        /// IsSystem == 1 each return an empty list; a staff member with no roles gets dishIds back
        /// unchanged, as the same list instance.
        /// </summary>
        public static List<long> CheckReturnOrFreeDishPermission(long userId, List<long> dishIds, int operationType)
        {
            if (dishIds == null || dishIds.Count == 0)
            {
                return new List<long>();
            }
            BiStaffInfo staffInfo = DataCache.Instance.GetStaffInfoById(userId);
            if (staffInfo == null || staffInfo.IsSystem == 1)
            {
                return new List<long>();
            }
            var roleList = GetStaffRoleListByStaffId(staffInfo.StaffId);

            if (roleList.Count == 0)
            {
                return dishIds;
            }

            //操作类型：1:退菜 2:赠菜 
            RolePermissionVModel rolePermision = RolePermissionVModel.Empty;
            // Only roles whose IsEnableBackPower is 1 are merged, so a role listing dishes with
            // that power switched off contributes nothing to ReturnDishConfigs.
            if (operationType == 1)
            {
                roleList.ForEach(x =>
                {
                    if (x.RolePermission.IsEnableBackPower == 1)
                    {
                        rolePermision += x.RolePermission;
                    }
                });

                // Nothing merged means no dish is allowed, even though the staff has roles.
                if (rolePermision.ReturnDishConfigs == null || rolePermision.ReturnDishConfigs.Count == 0)
                {
                    return new List<long>();
                }
                else
                {
                    List<long> canReturnDishIds = new List<long>();
                    // A dish passes through a config with ItemType 1 equal to its ID, or else
                    // through one with ItemType 2 equal to its cached DishTypeId. Example: configs
                    // (1,10) and (2,3), dishIds [10, 11, 12], dish 11 of type 3, dish 12 of type
                    // 4: the result is [10, 11].
                    foreach (var dishId in dishIds)
                    {
                        if (rolePermision.ReturnDishConfigs.Exists(x => x.ItemType == 1 && x.ItemId == dishId))
                        {
                            canReturnDishIds.Add(dishId);
                        }
                        else
                        {
                            // Dishes missing from the cache cannot be matched by type and are left
                            // out.
                            var dishInfo = DataCache.Instance.GetBaseDishById((long)dishId);
                            if (dishInfo == null)
                            {
                                continue;
                            }
                            if (rolePermision.ReturnDishConfigs.Exists(x => x.ItemType == 2 && x.ItemId == dishInfo.DishTypeId))
                            {
                                canReturnDishIds.Add(dishId);
                            }
                        }
                    }
                    return canReturnDishIds;
                }
            }
            else
            {
                // Any operationType other than 1 lands here: the same filtering as above, driven
                // by IsEnableGivePower and GiveDishConfigs.
                roleList.ForEach(x =>
                {
                    if (x.RolePermission.IsEnableGivePower == 1)
                    {
                        rolePermision += x.RolePermission;
                    }
                });

                if (rolePermision.GiveDishConfigs == null || rolePermision.GiveDishConfigs.Count == 0)
                {
                    return new List<long>();
                }
                else
                {
                    List<long> giveDishIds = new List<long>();
                    foreach (var dishId in dishIds)
                    {
                        if (rolePermision.GiveDishConfigs.Exists(x => x.ItemType == 1 && x.ItemId == dishId))
                        {
                            giveDishIds.Add(dishId);
                        }
                        else
                        {
                            var dishInfo = DataCache.Instance.GetBaseDishById((long)dishId);
                            if (dishInfo == null)
                            {
                                continue;
                            }
                            if (rolePermision.GiveDishConfigs.Exists(x => x.ItemType == 2 && x.ItemId == dishInfo.DishTypeId))
                            {
                                giveDishIds.Add(dishId);
                            }
                        }
                    }
                    return giveDishIds;
                }


            }
        }



        /// <summary>
        /// 获取菜品图片
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        public static string GetDishImageCloudPath(DishModel dish)
        {
            // A null dish or blank ImageUrl short-circuits to string.Empty, so callers get an
            // empty string rather than null for a missing image.
            if (dish == null || dish.ImageUrl.IsNullOrWhiteSpace())
            {
                return string.Empty;
            }

            return GetFullImageCloudPath(dish?.ImageUrl);
        }

        /// <summary>
        /// Same rule as the DishModel overload, applied to the BiDishInfo entity.
        /// </summary>
        public static string GetDishImageCloudPath(BiDishInfo dish)
        {
            if (dish == null || dish.ImageUrl.IsNullOrWhiteSpace())
            {
                return string.Empty;
            }

            return GetFullImageCloudPath(dish?.ImageUrl);
        }

        /// <summary>
        /// 获取菜品缩略图
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        public static string GetDishThumbnailImageCloudPath(DishModel dish)
        {
            if (dish == null || dish.ThumbnailImageUrl.IsNullOrWhiteSpace())
            {
                return string.Empty;
            }
            return GetFullImageCloudPath(dish?.ThumbnailImageUrl);
        }

        /// <summary>
        /// Same blank-to-empty rule on ThumbnailImageUrl for the BiDishInfo entity.
        /// </summary>
        public static string GetDishThumbnailImageCloudPath(BiDishInfo dish)
        {
            if (dish == null || dish.ThumbnailImageUrl.IsNullOrWhiteSpace())
            {
                return string.Empty;
            }
            return GetFullImageCloudPath(dish?.ThumbnailImageUrl);
        }


        /// <summary>
        /// Returns the url argument unchanged, so each image helper's result is the stored URL
        /// itself.
        /// </summary>
        public static string GetFullImageCloudPath(string url)
        {

            return url;
        }



        #region Protected Method

        /// <summary>
        /// Lets a subclass supply the client GetDb will return. A client set here does not get the
        /// slow-SQL logging hook that GetDb attaches to clients it builds; calling it after GetDb
        /// has built one replaces that client for later calls.
        /// </summary>
        protected void SetDbClient(SqlSugarClient db)
        {
            _db = db;
        }




        /// <summary>
        /// Builds the client lazily on first use: MySQL, connection string from DbConnectHelper,
        /// connection closed after each operation, keys and mappings taken from entity attributes.
        /// The same client is then returned for the life of this instance.
        /// </summary>
        public SqlSugarClient GetDb()
        {
            if (_db == null)
            {

                ConnectionConfig connectionConfig = new ConnectionConfig
                {
                    ConnectionString = DbConnectHelper.ConnectionString,
                    DbType = DbType.MySql,
                    IsAutoCloseConnection = true,
                    InitKeyType = InitKeyType.Attribute
                };
                _db = new SqlSugarClient(connectionConfig);

                // Runs after each executed statement; statements over 2 seconds are logged as a
                // warning with the first non-library caller's file, line and method, plus the
                // parameters.
                _db.Aop.OnLogExecuted = (sql, p) =>
                {
                    //慢sql2秒
                    if (_db.Ado.SqlExecutionTime.TotalSeconds > 2)
                    {
                        //获取当前SQL的非类库里的第一行代码行数
                        string file = _db.Ado.SqlStackTrace.FirstFileName;
                        int line = _db.Ado.SqlStackTrace.FirstLine;
                        string methodName = _db.Ado.SqlStackTrace.FirstMethodName;
                        // Example: parameters @id = 5 and @name = x are rendered as @id=5,@name=x.
                        var param = string.Join(",", p.Select(x => $"{x.ParameterName}={x.Value}"));
                        LogUtil.Warn(
                            $"执行慢日志:耗时{_db.Ado.SqlExecutionTime.TotalMilliseconds}ms,在{file},{line}行，方法{methodName},SQL:{sql},参数：{param}");
                    }



                };
            }
            return _db;
        }

        /// <summary>
        /// Runs db.InitMappingInfo&lt;T&gt; at most once per type on this instance: check, lock,
        /// re-check, so the lock is only taken while the type is not yet recorded. The key is the
        /// type's FullName and the set is per instance, so a new BaseBusiness repeats the call.
        /// </summary>
        public void InitMappingInfo<T>(SqlSugarScope db)
        {
            var typeName = typeof(T).FullName;
            if (!_hasInitMappingInfo.Contains(typeName))
            {
                lock (_initMappingInfoLocker)
                {
                    if (!_hasInitMappingInfo.Contains(typeName))
                    {
                        db.InitMappingInfo<T>();
                        // The name is recorded only after InitMappingInfo returns, so a throwing
                        // call leaves the type unrecorded and the next call tries again.
                        _hasInitMappingInfo.Add(typeName);
                    }
                }
            }
        }

        /// <summary>
        /// Throws MessageException carrying msg when isThrow is true; the key lookups below use it
        /// to stop before dereferencing a missing primary-key column.
        /// </summary>
        public void ThrowExMsgIf(bool isThrow, string msg)
        {
            if (isThrow)
            {
                throw new MessageException(msg);
            }
        }
        /// <summary>
        /// Delegates to MySqlConnector's MySqlHelper.EscapeString, which escapes quotes and
        /// backslashes for use inside a quoted MySQL string literal.
        /// </summary>
        public string EscapeString(string str)
        {
            return MySqlHelper.EscapeString(str);
        }
        /// <summary>
        /// Produces UPDATE text for model with values written in instead of parameters. A single
        /// columns argument is split on commas, several arguments count one name each, and names
        /// are mapped by FilterUpdateColumnName. If names were given but none map to a column, the
        /// result is string.Empty rather than an exception.
        /// </summary>
        public string GetUpdateSql<T>(T model, params string[] columns) where T : Entitys.Model, new()
        {
            KeyValuePair<string, List<SugarParameter>> sqlInfo = default;
            if (columns.Length > 0)
            {
                string[] effColumns;
                if (columns.Length == 1)
                {
                    effColumns = FilterUpdateColumnName<T>(columns[0].Split(",", StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    effColumns = FilterUpdateColumnName<T>(columns);
                }
                if (effColumns.IsNullOrEmpty())
                {
                    return string.Empty;
                }
                sqlInfo = GetDb().Updateable(model).UpdateColumns(effColumns)
                       .ToSql();
            }
            else
            {
                sqlInfo = GetDb().Updateable(model)
                       .ToSql();
            }
            var sql = sqlInfo.Key;
            // Placeholders are replaced longest name first so that @Id10 is substituted before
            // @Id1; the other order would turn @Id10 into the value of @Id1 followed by 0. Each
            // non-null value is wrapped in single quotes after ToEscapeString, numbers included (5
            // becomes '5'), and null becomes the bare word null.
            foreach (var item in sqlInfo.Value.OrderByDescending(x => x.ParameterName.Length))
            {
                sql = sql.Replace(item.ParameterName, item.Value == null ? "null" : "'" + item.Value.ToString().ToEscapeString() + "'");
            }
            return sql;




        }

        #endregion




        #region 获取

        public Task<T> GetByIdAsync<T>(object Id, string select = "") where T : Entitys.Model, new()
        {
            if (!string.IsNullOrWhiteSpace(select))
            {
                //查出数据表名称
                DbHelper.InitMappingInfo<T>(GetDb());
                // Table and primary-key names are read from SqlSugar's entity metadata after
                // DbHelper.InitMappingInfo has run for T.
                EntityInfo entityInfo = GetDb().EntityMaintenance.GetEntityInfo<T>();
                string tableName = entityInfo.DbTableName;
                //查出数据表主键
                EntityColumnInfo columInfo = entityInfo.Columns.FirstOrDefault(x => x.IsPrimarykey == true);
                // Must run before DbColumnName is read: without it a table with no key attribute
                // would fail with a null reference instead of this message.
                ThrowExMsgIf(columInfo == null, $"表[{tableName}]没有设置主键");
                string keyColName = columInfo.DbColumnName;
                //拼接sql
                string sql = $"SELECT {select} FROM {tableName} WHERE {keyColName}=@id LIMIT 1";

                //sql赋值后查询
                return GetDb().SqlQueryable<T>(sql).AddParameters(new List<SugarParameter>() { new SugarParameter("@id", Id) })
                                                                    .SingleAsync();
            }
            else
            {
                return GetDb().Queryable<T>().InSingleAsync(Id);
            }




        }
        /// <summary>
        /// Takes any predicate, not only a key comparison, and reads one row through Single.
        /// </summary>
        public T GetById<T>(Expression<Func<T, bool>> expression) where T : Entitys.Model, new()
        {
            return GetDb().Queryable<T>().Single(expression);
        }
        /// <summary>
        /// Synchronous twin of GetByIdAsync(object, string), with the same select handling and the
        /// same missing-key error.
        /// </summary>
        public T GetById<T>(object Id, string select = "") where T : Entitys.Model, new()
        {
            if (!string.IsNullOrWhiteSpace(select))
            {
                //查出数据表名称
                DbHelper.InitMappingInfo<T>(GetDb());
                EntityInfo entityInfo = GetDb().EntityMaintenance.GetEntityInfo<T>();
                string tableName = entityInfo.DbTableName;
                //查出数据表主键
                EntityColumnInfo columInfo = entityInfo.Columns.FirstOrDefault(x => x.IsPrimarykey == true);
                ThrowExMsgIf(columInfo == null, $"表[{tableName}]没有设置主键");
                string keyColName = columInfo.DbColumnName;
                //拼接sql
                string sql = $"SELECT {select} FROM {tableName} WHERE {keyColName}=@id LIMIT 1";

                //sql赋值后查询
                return GetDb().SqlQueryable<T>(sql).AddParameters(new List<SugarParameter>() { new SugarParameter("@id", Id) })
                                                                    .Single();
            }
            else
            {
                return GetDb().Queryable<T>().InSingle(Id);
            }




        }
        public Task<T> GetByIdAsync<T>(Expression<Func<T, bool>> expression) where T : Entitys.Model, new()
        {
            return GetDb().Queryable<T>().SingleAsync(expression);
        }

        public Task<bool> ExistsAsync<T>(Expression<Func<T, bool>> expression) where T : Entitys.Model, new()
        {
            return GetDb().Queryable<T>().Where(expression).AnyAsync();
        }

        public bool Exists<T>(Expression<Func<T, bool>> expression) where T : Entitys.Model, new()
        {
            return GetDb().Queryable<T>().Where(expression).Any();
        }

        /// <summary>
        /// Loads rows whose primary key is in Ids; a non-blank select string is passed to SqlSugar
        /// as the column list.
        /// </summary>
        public Task<List<T>> GetByIdsAsync<T, TPK>(List<TPK> Ids, string select = "") where T : Entitys.Model, new()
        {
            if (!string.IsNullOrWhiteSpace(select))
            {
                return GetDb().Queryable<T>().In(Ids).Select(select).ToListAsync();
            }
            else
            {
                return GetDb().Queryable<T>().In(Ids).ToListAsync();
            }

        }

        /// <summary>
        /// Reads one row by primary key with SELECT ... FOR UPDATE; under MySQL the row lock lasts
        /// until the surrounding transaction ends, so it holds beyond this statement only when
        /// called inside one. forceError and msg are only forwarded to ReturnOrThrow.
        /// </summary>
        public async Task<T> GetForUpdateByIdAsync<T>(object id, bool forceError = false, string msg = "") where T : Entitys.Model, new()
        {
            //查出数据表名称
            DbHelper.InitMappingInfo<T>(GetDb());
            EntityInfo entityInfo = GetDb().EntityMaintenance.GetEntityInfo<T>();
            string tableName = entityInfo.DbTableName;
            //查出数据表主键
            EntityColumnInfo columInfo = entityInfo.Columns.FirstOrDefault(x => x.IsPrimarykey == true);
            ThrowExMsgIf(columInfo == null, $"表[{tableName}]没有设置主键");
            string keyColName = columInfo.DbColumnName;
            //拼接sql
            string sql = $"SELECT * FROM {tableName} WHERE {keyColName}=@id FOR UPDATE";

            //sql赋值后查询
            var first = await GetDb().SqlQueryable<T>(sql).AddParameters(new List<SugarParameter>() { new SugarParameter("@id", id) })
                                                                    .SingleAsync();
            return first.ReturnOrThrow(forceError, msg);
        }

        /// <summary>
        /// Locks and loads several rows by primary key in one FOR UPDATE query; a null or empty ids
        /// list returns a new empty list without touching the database.
        /// </summary>
        public async Task<List<T>> GetForUpdateByIdsAsync<T, TPK>(List<TPK> ids, bool forceError = false, string msg = "") where T : Entitys.Model, new()
        {
            if (ids.IsNullOrEmpty())
            {
                return new List<T>();
            }
            //查出数据表名称
            DbHelper.InitMappingInfo<T>(GetDb());
            EntityInfo entityInfo = GetDb().EntityMaintenance.GetEntityInfo<T>();
            string tableName = entityInfo.DbTableName;
            //查出数据表主键
            EntityColumnInfo columInfo = entityInfo.Columns.FirstOrDefault(x => x.IsPrimarykey);
            ThrowExMsgIf(columInfo == null, $"表[{tableName}]没有设置主键");
            string keyColName = columInfo.DbColumnName;
            // IDs are written into the SQL, not bound: long and int values go in bare, while every
            // other type, strings and shorts included, is escaped and single-quoted. Example: [3,
            // 7] gives IN(3,7); ["A1", "B2"] gives IN('A1','B2').
            string idsStr = string.Join(",", ids.Select(x =>
            {
                if (x.GetType() == typeof(long) || x.GetType() == typeof(int))
                {
                    return x.ToStr();
                }
                return "'" + MySqlHelper.EscapeString(x.ToStr()) + "'";
            }));
            //拼接sql
            string sql = $"SELECT * FROM {tableName} WHERE {keyColName} IN({idsStr}) FOR UPDATE";
            //sql赋值后查询
            var models = await GetDb().SqlQueryable<T>(sql).ToListAsync();
            return models.ReturnOrThrow(forceError, msg);
        }
        #endregion

        #region 删除

        /// <summary>
        /// Deletes by primary-key value and returns the affected-row count, 0 when no row has that
        /// key.
        /// </summary>
        public Task<int> DeleteByIdAsync<T>(object Id) where T : Entitys.Model, new()
        {
            return GetDb().Deleteable<T>().In(Id).ExecuteCommandAsync();
        }

        public Task<int> DeleteByIdsAsync<T, TPK>(List<TPK> Ids) where T : Entitys.Model, new()
        {
            return GetDb().Deleteable<T>().In(Ids).ExecuteCommandAsync();
        }

        public Task<int> DeleteAsync<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Deleteable(model).ExecuteCommandAsync();
        }

        public Task<int> DeleteAsync<T>(Expression<Func<T, bool>> expression) where T : Entitys.Model, new()
        {
            return GetDb().Deleteable<T>().Where(expression).ExecuteCommandAsync();
        }

        public int Delete<T>(Expression<Func<T, bool>> expression) where T : Entitys.Model, new()
        {
            return GetDb().Deleteable<T>().Where(expression).ExecuteCommand();
        }

        public Task<int> DeleteAsync<T>() where T : Entitys.Model, new()
        {
            return GetDb().Deleteable<T>().ExecuteCommandAsync();
        }

        public Task<int> DeleteAsync<T>(List<T> models) where T : Entitys.Model, new()
        {
            return GetDb().Deleteable(models).ExecuteCommandAsync();
        }
        #endregion

        #region 查询
        /// <summary>
        /// Reads at most MAX_LIMIT (5000) rows of T with no ordering, so when the table is larger,
        /// which rows come back is up to the database.
        /// </summary>
        public Task<List<T>> ListAllAsync<T>(int maxLimit = 0) where T : Entitys.Model, new()
        {
            maxLimit = MAX_LIMIT;
            return GetDb().Queryable<T>().Take(maxLimit).ToListAsync();
        }
        public List<T> ListAll<T>(int maxLimit = 0) where T : Entitys.Model, new()
        {
            maxLimit = MAX_LIMIT;
            return GetDb().Queryable<T>().Take(maxLimit).ToList();
        }
        #endregion

        #region 插入
        /// <summary>
        /// IgnoreColumns(true, false) leaves null-valued properties out of the INSERT so column
        /// defaults apply, without switching identity off; the synchronous Create below inserts
        /// every column, nulls included.
        /// </summary>
        public Task<int> CreateAsync<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Insertable(model).IgnoreColumns(true, false).ExecuteCommandAsync();
        }

        public int Create<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Insertable(model).ExecuteCommand();
        }

        public int Create<T>(List<T> models) where T : Entitys.Model, new()
        {
            return GetDb().Insertable(models).ExecuteCommand();
        }

        /// <summary>
        /// Storageable sorts the model into insert or update according to whether its key already
        /// exists, then executes the result.
        /// </summary>
        public Task<int> CreateOrUpdateAsync<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Storageable(model).ExecuteCommandAsync();
        }

        public int CreateOrUpdate<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Storageable(model).ExecuteCommand();
        }

        public Task<int> CreateOrUpdateAsync<T>(List<T> models) where T : Entitys.Model, new()
        {
            return GetDb().Storageable(models).ExecuteCommandAsync();
        }

        /// <summary>
        /// 插入并返回自增ID
        /// </summary>
        /// <param name="model"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Task<int> CreateReturnIdentityAsync<T>(T model) where T : Entitys.Model, new()
        {
            // The identity comes back as int; CreateReturnBigIdentityAsync returns it as long for
            // keys beyond int range.
            return GetDb().Insertable(model).ExecuteReturnIdentityAsync();
        }
        /// <summary>
        /// 插入并返回实体
        /// </summary>
        /// <param name="model"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Task<T> CreateReturnEntityAsync<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Insertable(model).ExecuteReturnEntityAsync();
        }
        /// <summary>
        /// 插入并返回自增LongID
        /// </summary>
        /// <param name="model"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Task<long> CreateReturnBigIdentityAsync<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Insertable(model).ExecuteReturnBigIdentityAsync();
        }
        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="models"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Task<int> CreateAsync<T>(List<T> models) where T : Entitys.Model, new()
        {
            if (models.IsNullOrEmpty())
            {
                return Task.FromResult(0);
            }
            if (models.Count > 1000)
            {
                return GetDb().Fastest<T>().BulkCopyAsync(models);
            }
            return GetDb().Insertable(models).ExecuteCommandAsync();
        }

        /// <summary>
        /// Returns the INSERT text SqlSugar would run for models, values written in; empty input
        /// gives string.Empty.
        /// </summary>
        public string GetInsertSql<T>(List<T> models) where T : Entitys.Model, new()
        {
            if (models.IsNullOrEmpty())
            {
                return string.Empty;
            }
            return GetDb().Insertable<T>(models).ToSqlString();
        }
        #endregion

        #region 更新
        /// <summary>
        /// 更新实体（根据主键更新所有字段）
        /// </summary>
        /// <param name="model"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Task<int> UpdateAsync<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Updateable(model).ExecuteCommandAsync();
        }
        public int Update<T>(T model) where T : Entitys.Model, new()
        {
            return GetDb().Updateable(model).ExecuteCommand();
        }
        /// <summary>
        /// 批量更新实体（根据主键更新所有字段）
        /// </summary>
        /// <param name="models"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public async Task<int> UpdateAsync<T>(List<T> models) where T : Entitys.Model, new()
        {
            if (models.IsNullOrEmpty())
            {
                return 0;
            }
            int totalCount = models.Count;
            if (totalCount <= MAX_UPDATE_COUNT)
            {
                return await GetDb().Updateable(models).ExecuteCommandAsync();
            }
            int updateNum = 0;
            // The bound divides by the literal 2000 while Skip and Take use MAX_UPDATE_COUNT; the
            // two must stay equal for every model to be covered exactly once.
            for (int i = 0; i < Math.Ceiling(totalCount / 2000d); i++)
            {
                List<T> temp = models.Skip(i * MAX_UPDATE_COUNT).Take(MAX_UPDATE_COUNT).ToList();
                updateNum += await GetDb().Updateable(temp).ExecuteCommandAsync();
            }

            return updateNum;
        }
        /// <summary>
        /// Synchronous version of the list update, with the same 2000-row chunking.
        /// </summary>
        public int Update<T>(List<T> models) where T : Entitys.Model, new()
        {
            if (models.IsNullOrEmpty())
            {
                return 0;
            }
            int totalCount = models.Count;
            if (totalCount <= MAX_UPDATE_COUNT)
            {
                return GetDb().Updateable(models).ExecuteCommand();
            }
            int updateNum = 0;
            for (int i = 0; i < Math.Ceiling(totalCount / 2000d); i++)
            {
                List<T> temp = models.Skip(i * MAX_UPDATE_COUNT).Take(MAX_UPDATE_COUNT).ToList();
                updateNum += GetDb().Updateable(temp).ExecuteCommand();
            }

            return updateNum;
        }
        /// <summary>
        /// Column-limited list update. An empty columns array updates all columns; otherwise names
        /// resolve as in GetUpdateSql, and if none resolve a MessageException is thrown before any
        /// update, so a single empty string, which splits to nothing, throws. Chunking then follows
        /// the 2000-row rule.
        /// </summary>
        public async Task<int> UpdateAsync<T>(List<T> models, params string[] columns) where T : Entitys.Model, new()
        {
            if (models.IsNullOrEmpty())
            {
                return 0;
            }
            int totalCount = models.Count;
            if (columns.Length > 0)
            {
                string[] effColumns;
                if (columns.Length == 1)
                {
                    effColumns = FilterUpdateColumnName<T>(columns[0].Split(",", StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    effColumns = FilterUpdateColumnName<T>(columns);
                }
                if (effColumns.IsNullOrEmpty())
                {
                    throw new MessageException("无更需要更新的列");
                }
                if (totalCount <= MAX_UPDATE_COUNT)
                {
                    return await GetDb().Updateable(models).UpdateColumns(effColumns).ExecuteCommandAsync();
                }
                int updateNum = 0;
                for (int i = 0; i < Math.Ceiling(totalCount / 2000d); i++)
                {
                    List<T> temp = models.Skip(i * MAX_UPDATE_COUNT).Take(MAX_UPDATE_COUNT).ToList();
                    updateNum += await GetDb().Updateable(temp).UpdateColumns(effColumns).ExecuteCommandAsync();
                }
                return updateNum;
            }
            if (totalCount <= MAX_UPDATE_COUNT)
            {
                return await GetDb().Updateable(models).ExecuteCommandAsync();
            }
            int allNum = 0;
            for (int i = 0; i < Math.Ceiling(totalCount / 2000d); i++)
            {
                List<T> temp = models.Skip(i * MAX_UPDATE_COUNT).Take(MAX_UPDATE_COUNT).ToList();
                allNum += await GetDb().Updateable(temp).ExecuteCommandAsync();
            }
            return allNum;
        }
        /// <summary>
        /// Synchronous twin of the column-limited list update, with the same column resolution,
        /// exception and chunking.
        /// </summary>
        public int Update<T>(List<T> models, params string[] columns) where T : Entitys.Model, new()
        {
            if (models.IsNullOrEmpty())
            {
                return 0;
            }
            int totalCount = models.Count;
            if (columns.Length > 0)
            {
                string[] effColumns;
                if (columns.Length == 1)
                {
                    effColumns = FilterUpdateColumnName<T>(columns[0].Split(",", StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    effColumns = FilterUpdateColumnName<T>(columns);
                }
                if (effColumns.IsNullOrEmpty())
                {
                    throw new MessageException("无更需要更新的列");
                }
                if (totalCount <= MAX_UPDATE_COUNT)
                {
                    return GetDb().Updateable(models).UpdateColumns(effColumns).ExecuteCommand();
                }
                int updateNum = 0;
                for (int i = 0; i < Math.Ceiling(totalCount / 2000d); i++)
                {
                    List<T> temp = models.Skip(i * MAX_UPDATE_COUNT).Take(MAX_UPDATE_COUNT).ToList();

                    updateNum += GetDb().Updateable(temp).UpdateColumns(effColumns).ExecuteCommand();
                }
                return updateNum;
            }
            if (totalCount <= MAX_UPDATE_COUNT)
            {
                return GetDb().Updateable(models).ExecuteCommand();
            }
            int allNum = 0;
            for (int i = 0; i < Math.Ceiling(totalCount / 2000d); i++)
            {
                List<T> temp = models.Skip(i * MAX_UPDATE_COUNT).Take(MAX_UPDATE_COUNT).ToList();

                allNum += GetDb().Updateable(temp).ExecuteCommand();
            }
            return allNum;
        }
        /// <summary>
        /// Single-model column update. Unlike the list overload, one blank column argument falls
        /// back to a full-row update, while names that all fail to resolve still throw
        /// MessageException. Example: "Name,Price" updates those two columns; " " updates every
        /// column.
        /// </summary>
        public Task<int> UpdateAsync<T>(T model, params string[] columns) where T : Entitys.Model, new()
        {

            if (columns.Length > 0)
            {
                string[] effColumns = null;
                if (columns.Length == 1)
                {
                    if (columns[0].IsNullOrWhiteSpace())
                    {
                        return GetDb().Updateable(model).ExecuteCommandAsync();
                    }
                    effColumns = FilterUpdateColumnName<T>(columns[0].Split(",", StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    effColumns = FilterUpdateColumnName<T>(columns);
                }
                if (effColumns.IsNullOrEmpty())
                {
                    throw new MessageException("无更需要更新的列");
                }
                return GetDb().Updateable(model).UpdateColumns(effColumns).ExecuteCommandAsync();
            }
            else
            {
                return GetDb().Updateable(model).ExecuteCommandAsync();
            }
        }
        /// <summary>
        /// Synchronous twin of the single-model column update, with the same blank fallback and
        /// exception.
        /// </summary>
        public int Update<T>(T model, params string[] columns) where T : Entitys.Model, new()
        {
            if (columns.Length > 0)
            {
                string[] effColumns = null;
                if (columns.Length == 1)
                {
                    if (columns[0].IsNullOrWhiteSpace())
                    {
                        return GetDb().Updateable(model).ExecuteCommand();
                    }
                    effColumns = FilterUpdateColumnName<T>(columns[0].Split(",", StringSplitOptions.RemoveEmptyEntries));
                }
                else
                {
                    effColumns = FilterUpdateColumnName<T>(columns);
                }
                if (effColumns.IsNullOrEmpty())
                {
                    throw new MessageException("无更需要更新的列");
                }
                return GetDb().Updateable(model).UpdateColumns(effColumns).ExecuteCommand();
            }
            else
            {
                return GetDb().Updateable(model).ExecuteCommand();
            }
        }

        /// <summary>
        /// Runs raw SQL text with no parameters and returns the affected-row count.
        /// </summary>
        public Task<int> AdoExecuteNoneAsync(string sql)
        {
            return GetDb().Ado.ExecuteCommandAsync(sql);
        }
        public int AdoExecuteNone(string sql)
        {
            return GetDb().Ado.ExecuteCommand(sql);
        }
        /// <summary>
        /// Maps each requested name to a DB column name, accepting either the DB column name or the
        /// entity property name, and drops names that match neither; order and duplicates are kept.
        /// Example: with property UserName mapped to user_name, [user_name, UserName, Foo] gives
        /// [user_name, user_name]. Null or empty input is returned as it came.
        /// </summary>
        private string[] FilterUpdateColumnName<T>(string[] columns) where T : Entitys.Model, new()
        {
            if (columns == null || columns.Length == 0)
            {
                return columns;
            }
            DbHelper.InitMappingInfo<T>(GetDb());
            // Reads _db directly; the GetDb call just above is what makes it non-null here.
            EntityInfo entity = _db.EntityMaintenance.GetEntityInfo<T>();
            // ToDictionary throws if two entity columns share a DbColumnName, or two share a
            // PropertyName.
            var effColums = entity.Columns.Where(x => !string.IsNullOrWhiteSpace(x.DbColumnName)).ToDictionary(x => x.DbColumnName, x => x.DbColumnName);
            var effColumNames = entity.Columns.Where(x => !string.IsNullOrWhiteSpace(x.PropertyName)).ToDictionary(x => x.PropertyName, x => x.DbColumnName);
            return columns.Select(x =>
            {
                if (effColums.ContainsKey(x))
                {
                    return effColums[x];
                }
                if (effColumNames.ContainsKey(x))
                {
                    return effColumNames[x];
                }
                return string.Empty;
            }).Where(x => !x.IsNullOrEmpty()).ToArray();
        }
        #endregion



        #region 原始sql

        /// <summary>
        /// 使用此遍历时需要把数据库下的数据转换器的localDateTime属性设置为false
        /// </summary>
        /// <param name="sql"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Task<List<T>> AdoSqlQueryAsync<T>(string sql)
        {
            return GetDb().Ado.SqlQueryAsync<T>(sql, null);
        }



        /// <summary>
        /// Returns the first column of the first row produced by the raw SQL.
        /// </summary>
        public Task<object> AdoGetScalarAsync(string sql)
        {
            return (GetDb().Ado.GetScalarAsync(sql));
        }
        public object AdoGetScalar(string sql)
        {
            return (GetDb().Ado.GetScalar(sql));
        }
        public List<T> AdoSqlQuery<T>(string sql)
        {
            return GetDb().Ado.SqlQuery<T>(sql, null);
        }

        /// <summary>
        /// Unlike the other raw-SQL helpers here, the DataTable and DataSet variants take bound
        /// SugarParameter values.
        /// </summary>
        public DataTable AdoGetDataTable(string sql, params SugarParameter[] parameters)
        {
            return GetDb().Ado.GetDataTable(sql, parameters);
        }
        public Task<DataTable> AdoGetDataTableAsync(string sql, params SugarParameter[] parameters)
        {
            return GetDb().Ado.GetDataTableAsync(sql, parameters);
        }
        /// <summary>
        /// GetDataSetAll returns one DataTable for each result set the SQL produces.
        /// </summary>
        public DataSet AdoGetDataSet(string sql, params SugarParameter[] parameters)
        {
            return GetDb().Ado.GetDataSetAll(sql, parameters);
        }
        public Task<DataSet> AdoGetDataSetAsync(string sql, params SugarParameter[] parameters)
        {
            return GetDb().Ado.GetDataSetAllAsync(sql, parameters);
        }

        #endregion

        /// <summary>
        /// Counts matching rows in the database; T is not constrained to Entitys.Model here, unlike
        /// most helpers.
        /// </summary>
        public int Count<T>(Expression<Func<T, bool>> predicate)
        {
            return GetDb().Queryable<T>().Where(predicate).Count();
        }
        public Task<int> CountAsync<T>(Expression<Func<T, bool>> predicate)
        {
            return GetDb().Queryable<T>().Where(predicate).CountAsync();
        }
    
        /// <summary>
        /// A takeCount of 0 or less means no row limit; results are unordered.
        /// </summary>
        public Task<List<T>> QueryAsync<T>(Expression<Func<T, bool>> predicate, int takeCount = 0) where T : Entitys.Model, new()
        {
            if (takeCount > 0)
            {
                return GetDb().Queryable<T>().Where(predicate).Take(takeCount).ToListAsync();
            }
            return GetDb().Queryable<T>().Where(predicate).ToListAsync();
        }

        public List<T> Query<T>(Expression<Func<T, bool>> predicate, int takeCount = 0) where T : Entitys.Model, new()
        {
            if (takeCount > 0)
            {
                return GetDb().Queryable<T>().Where(predicate).Take(takeCount).ToList();
            }
            return GetDb().Queryable<T>().Where(predicate).ToList();
        }
      

        /// <summary>
        /// asc selects ascending OrderBy, otherwise OrderByDescending; takeout above 0 limits the
        /// ordered result, so asc false with takeout 10 returns the 10 highest orderBy values.
        /// </summary>
        public Task<List<T>> QueryAsync<T>(Expression<Func<T, bool>> predicate, Expression<Func<T, object>> orderBy, bool asc = true, int takeout = 0) where T : Entitys.Model, new()
        {
            if (asc)
            {
                if (takeout > 0)
                {
                    return GetDb().Queryable<T>().Where(predicate).OrderBy(orderBy, OrderByType.Asc).Take(takeout).ToListAsync();
                }
                else
                {
                    return GetDb().Queryable<T>().Where(predicate).OrderBy(orderBy, OrderByType.Asc).ToListAsync();
                }
            }
            else
            {
                if (takeout > 0)
                {
                    return GetDb().Queryable<T>().Where(predicate).OrderByDescending(orderBy).Take(takeout).ToListAsync();
                }
                else
                {
                    return GetDb().Queryable<T>().Where(predicate).OrderByDescending(orderBy).ToListAsync();
                }
            }
        }

        /// <summary>
        /// Ordered query with no row limit.
        /// </summary>
        public List<T> Query<T>(Expression<Func<T, bool>> predicate, Expression<Func<T, object>> orderBy, bool asc = true) where T : Entitys.Model, new()
        {
            if (asc)
            {
                return GetDb().Queryable<T>().Where(predicate).OrderBy(orderBy, OrderByType.Asc).ToList();
            }
            else
            {
                return GetDb().Queryable<T>().Where(predicate).OrderByDescending(orderBy).ToList();
            }
        }
        /// <summary>
        /// Passing null ordering sends the three-argument overload down its unordered branch.
        /// </summary>
        public Task<T> QueryFirstOrDefaultAsync<T>(Expression<Func<T, bool>> predicate) where T : Entitys.Model, new()
        {
            return QueryFirstOrDefaultAsync<T>(predicate, null, null);
        }

        /// <summary>
        /// Ordering applies only when both orderBy and orderByType are given; with either missing,
        /// the first matching row comes back in database order. Returns null when nothing matches.
        /// </summary>
        public async Task<T> QueryFirstOrDefaultAsync<T>(Expression<Func<T, bool>> predicate, Expression<Func<T, object>> orderBy, OrderByType? orderByType) where T : Entitys.Model, new()
        {
            var db = GetDb();
            if (orderByType != null && orderBy != null)
            {
                if (orderByType.Value == OrderByType.Asc)
                {
                    return await db.Queryable<T>().Where(predicate).OrderBy(orderBy, OrderByType.Asc).FirstAsync();
                }
                else
                {
                    return await db.Queryable<T>().Where(predicate).OrderByDescending(orderBy).FirstAsync();
                }
            }
            else
            {
                return await db.Queryable<T>().Where(predicate).FirstAsync() ?? default(T);
            }
        }

        public T QueryFirstOrDefault<T>(Expression<Func<T, bool>> predicate) where T : Entitys.Model, new()
        {
            return QueryFirstOrDefault(predicate, null, null);
        }

        /// <summary>
        /// Synchronous twin, with the same rule for when ordering applies.
        /// </summary>
        public T QueryFirstOrDefault<T>(Expression<Func<T, bool>> predicate, Expression<Func<T, object>> orderBy, OrderByType? orderByType) where T : Entitys.Model, new()
        {
            var db = GetDb();
            if (orderByType != null && orderBy != null)
            {
                if (orderByType.Value == OrderByType.Asc)
                {
                    return db.Queryable<T>().Where(predicate).OrderBy(orderBy, OrderByType.Asc).First();
                }
                else
                {
                    return db.Queryable<T>().Where(predicate).OrderByDescending(orderBy).First();
                }
            }
            else
            {
                return db.Queryable<T>().Where(predicate).First() ?? default(T);
            }
        }
       
   
        /// <summary>
        /// Returns one page plus the total number of rows matching predicate; ToPageListAsync fills
        /// totalNumber through RefAsync because async methods cannot take ref parameters. Ordering
        /// follows the same both-or-neither rule as QueryFirstOrDefaultAsync.
        /// </summary>
        public async Task<(List<T> RecordList, int TotalCount)> QueryPageListAsync<T>(Expression<Func<T, bool>> predicate, Expression<Func<T, object>> orderBy, OrderByType? orderByType, int pageNum, int pageSize) where T : Entitys.Model, new()
        {
            var db = GetDb();
            RefAsync<int> totalNumber = 0;
            List<T> recordList;
            if (orderByType != null && orderBy != null)
            {
                if (orderByType.Value == OrderByType.Asc)
                {
                    recordList = await db.Queryable<T>().Where(predicate).OrderBy(orderBy, OrderByType.Asc).ToPageListAsync(pageNum, pageSize, totalNumber);
                }
                else
                {
                    recordList = await db.Queryable<T>().Where(predicate).OrderByDescending(orderBy).ToPageListAsync(pageNum, pageSize, totalNumber);
                }
            }
            else
            {
                recordList = await db.Queryable<T>().Where(predicate).ToPageListAsync(pageNum, pageSize, totalNumber);
            }
            return (recordList, totalNumber.Value);
        }


        /// <summary>
        /// Returns a MySQL LIMIT clause with a leading space for appending to hand-written SQL, or
        /// an empty string when isExport is 1 so exports get every row. pageNum is 1-based: pageNum
        /// 3 with pageSize 20 gives " LIMIT 40,20", skipping 40 rows and taking 20.
        /// </summary>
        public string BuildLimitSql(int isExport, int pageNum, int pageSize)
        {
            if (isExport == 1)
            {
                return "";
            }
            else
            {
                return $" LIMIT {(pageNum - 1) * pageSize},{pageSize}";
            }
        }
    }
}
