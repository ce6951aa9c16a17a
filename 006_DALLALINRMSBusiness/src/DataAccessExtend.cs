/*
 * Maps an entity type to a MySQL table through TableMapping attributes, which are read once per
 * closed generic type in the static constructor. It then builds SELECT, INSERT, REPLACE, UPDATE
 * and DELETE text around that mapping and runs it through the DataManager's IData. Queries pass
 * through BuildSelect and BuildWhere, which turn a ConditionCollection into a WHERE clause plus
 * parameters, resolving names through FieldOf so property or column names both work; result rows
 * are filled into new T instances by GetModel(DataRow) and ConvertTo. Single-row writes send
 * values as @p or @u parameters normalized by ToDbValue, while multi-row and returned SQL text
 * embeds values as literals through ToSqlLiteral. The instance holds only the DataManager, and all
 * mapping state is static and shared per T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 实体 T 的数据访问：按 TableMapping 特性（表名、字段名、主键）生成 SQL，经 DataManager 执行。
    /// 条件与排序中的字段名可写属性名或表字段名。
    /// </summary>
    public class DataAccessExtend<T> where T : Model, new()
    {
        /// <summary>
        /// One mapped property: the reflected property, its column name, and whether the attribute
        /// marks it as the primary key.
        /// </summary>
        private class FieldMap
        {
            public PropertyInfo Property;
            public string FieldName;
            public bool PrimaryKey;
        }

        /// <summary>
        /// Filled only by the static constructor; each closed type DataAccessExtend&lt;T&gt; has
        /// its own copies, so the mapping is computed once per entity type.
        /// </summary>
        private static readonly string _tableName;
        private static readonly List<FieldMap> _fields = new List<FieldMap>();
        /// <summary>
        /// The first field flagged as primary key, in reflection order. It is null when no field is
        /// flagged, and the key-based methods then throw through RequirePrimaryKey.
        /// </summary>
        private static readonly FieldMap _primaryKey;
        /// <summary>
        /// Passed to ConditionCollection when it renders conditions and output parameters; it
        /// matches the backtick quoting and LIMIT syntax used throughout.
        /// </summary>
        private const DatabaseTypeEnum DbType = DatabaseTypeEnum.MySql;

        static DataAccessExtend()
        {
            // The lookup includes inherited attributes, so a base class can supply the table name;
            // a missing attribute leaves _tableName null, which the instance constructor rejects.
            var table = (TableMappingAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TableMappingAttribute), true);
            _tableName = table == null ? null : table.TableName;
            foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips read-only, write-only and indexer properties, and keeps only the first
                // property reflection returns for a given name.
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 || _fields.Any(f => f.Property.Name == p.Name))
                {
                    continue;
                }
                var field = (TableMappingAttribute)Attribute.GetCustomAttribute(p, typeof(TableMappingAttribute), true);
                // A property without a TableMapping attribute or with an empty field name is not a
                // column and never appears in generated SQL.
                if (field == null || string.IsNullOrEmpty(field.FieldName))
                {
                    continue;
                }
                _fields.Add(new FieldMap { Property = p, FieldName = field.FieldName, PrimaryKey = field.PrimaryKey });
            }
            _primaryKey = _fields.FirstOrDefault(f => f.PrimaryKey);
        }

        public DataAccessExtend(DataManager dm)
        {
            // A missing table name throws BusinessException each time an instance is created; the
            // static constructor itself does not throw for that case.
            if (string.IsNullOrEmpty(_tableName))
            {
                throw new BusinessException("实体" + typeof(T).Name + "未指定表名");
            }
            DBManager = dm;
        }

        public DataManager DBManager { get; private set; }

        /// <summary>
        /// 表名
        /// </summary>
        public string ReceiveTableName
        {
            get { return _tableName; }
        }

        /// <summary>
        /// 主键字段名，没有主键时为 null
        /// </summary>
        public string ReceivePrimaryKeyName
        {
            get { return _primaryKey == null ? null : _primaryKey.FieldName; }
        }

        /// <summary>
        /// 属性名 -> 表字段名
        /// </summary>
        public Dictionary<string, string> ModelPropertyFieldsMapping
        {
            // ToDictionary builds a new dictionary on each read, so callers can change it without
            // touching the shared mapping.
            get { return _fields.ToDictionary(f => f.Property.Name, f => f.FieldName); }
        }

        /// <summary>
        /// 全部表字段名
        /// </summary>
        public List<string> GetAllFieldList()
        {
            return _fields.Select(f => f.FieldName).ToList();
        }

        /// <summary>
        /// 全部表字段名，带 ` 引号
        /// </summary>
        public List<string> GetAllFieldListWithTag()
        {
            return _fields.Select(f => "`" + f.FieldName + "`").ToList();
        }

        #region 查询

        public List<T> ListModel()
        {
            return ListModelBySql("SELECT * FROM `" + _tableName + "`");
        }

        public List<T> ListModel(ConditionCollection cc)
        {
            // The cast picks the List<OrderBy> overload; with a bare null the call would be
            // ambiguous between the OrderBy and List<OrderBy> overloads.
            return ListModel(cc, null, (List<OrderBy>)null);
        }

        public List<T> ListModel(ConditionCollection cc, OrderBy order)
        {
            return ListModel(cc, null, order);
        }

        public List<T> ListModel(ConditionCollection cc, string fields)
        {
            return ListModel(cc, fields, (List<OrderBy>)null);
        }

        public List<T> ListModel(ConditionCollection cc, OrderByCollection orderBy)
        {
            // The explicit cast to List<OrderBy> routes the call to the overload that builds the
            // ORDER BY clause.
            return ListModel(cc, null, (List<OrderBy>)orderBy);
        }

        public List<T> ListModel(ConditionCollection cc, string fields = null, OrderBy orderBy = null)
        {
            return ListModel(cc, fields, orderBy == null ? null : new List<OrderBy> { orderBy });
        }

        public List<T> ListModel(ConditionCollection cc, string fields = null, List<OrderBy> orders = null)
        {
            ParameterCollection pc;
            // Condition values travel as parameters in pc rather than being written into the SQL
            // text.
            string sql = BuildSelect(fields, cc, orders, out pc);
            return ListModel(DBManager.IData.ExecuteDataTable(sql, pc, false));
        }

        /// <summary>
        /// 分页查询，pageIndex 从 1 开始
        /// </summary>
        /// <summary>
        /// 按排序取前 top 条
        /// </summary>
        public List<T> ListModel(int top, string fields, ConditionCollection cc, OrderBy orderBy)
        {
            // The top N rows are page 1 with a page size of N.
            return ListModel(1, top, fields, cc, orderBy);
        }

        public List<T> ListModel(int pageIndex, int pageSize, string fields, ConditionCollection cc, OrderBy orderBy)
        {
            return ListModel(pageIndex, pageSize, fields, cc, orderBy == null ? null : new List<OrderBy> { orderBy });
        }

        public List<T> ListModel(int pageIndex, int pageSize, string fields, ConditionCollection cc, List<OrderBy> orders = null)
        {
            ParameterCollection pc;
            string sql = BuildSelect(fields, cc, orders, out pc);
            // The offset is (pageIndex - 1) * pageSize, with the first factor clamped at zero. For
            // example, pageIndex 3 and pageSize 20 give LIMIT 40,20, while pageIndex 0 behaves
            // like 1 and gives LIMIT 0,20.
            sql += string.Format(" LIMIT {0},{1}", Math.Max(pageIndex - 1, 0) * pageSize, pageSize);
            return ListModel(DBManager.IData.ExecuteDataTable(sql, pc, false));
        }

        /// <summary>
        /// 把数据表的行转换为实体，表中没有的字段保持默认值
        /// </summary>
        public List<T> ListModel(DataTable table)
        {
            var list = new List<T>();
            // A null table yields an empty list rather than null.
            if (table == null)
            {
                return list;
            }
            foreach (DataRow row in table.Rows)
            {
                list.Add(GetModel(row));
            }
            return list;
        }

        public List<T> ListModelBySql(string sql)
        {
            return ListModel(DBManager.IData.ExecuteDataTable(sql, false));
        }

        public List<T> ListModelBySql(string sql, ParameterCollection pc)
        {
            return ListModel(DBManager.IData.ExecuteDataTable(sql, pc, false));
        }

        /// <summary>
        /// SELECT fields FROM 表 + fromTail（别名、连接和条件）
        /// </summary>
        public DataTable QueryData(string fields, string fromTail)
        {
            // fields and fromTail are inserted verbatim and only the table name is quoted, so
            // fromTail can carry an alias, joins and WHERE text.
            string sql = string.Format("SELECT {0} FROM `{1}` {2}", string.IsNullOrWhiteSpace(fields) ? "*" : fields, _tableName, fromTail);
            return DBManager.IData.ExecuteDataTable(sql, false);
        }

        /// <summary>
        /// 按主键取实体，没有时为 null
        /// </summary>
        public T GetModel(object id)
        {
            // Throws BusinessException when T has no primary key.
            var pk = RequirePrimaryKey();
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@pk", id);
            var table = DBManager.IData.ExecuteDataTable(string.Format("SELECT * FROM `{0}` WHERE `{1}`=@pk LIMIT 1", _tableName, pk.FieldName), pc, false);
            return ListModel(table).FirstOrDefault();
        }

        public T GetModel(ConditionCollection cc)
        {
            return GetModel(cc, null, null);
        }

        public T GetModel(ConditionCollection cc, string fields, OrderBy order)
        {
            ParameterCollection pc;
            // LIMIT is appended after any ORDER BY, so with an order given the first row in that
            // order is returned.
            string sql = BuildSelect(fields, cc, order == null ? null : new List<OrderBy> { order }, out pc) + " LIMIT 1";
            return ListModel(DBManager.IData.ExecuteDataTable(sql, pc, false)).FirstOrDefault();
        }

        public T GetModel(DataRow row)
        {
            // A null row yields a new T with default values, not null.
            T model = new T();
            if (row == null)
            {
                return model;
            }
            foreach (var f in _fields)
            {
                // Looks for the column by its mapped field name first and then by property name,
                // so a SELECT that aliases a column to the property name still fills it. A missing
                // or NULL column leaves the property at its default.
                int index = row.Table.Columns.IndexOf(f.FieldName);
                if (index < 0)
                {
                    index = row.Table.Columns.IndexOf(f.Property.Name);
                }
                if (index < 0 || row.IsNull(index))
                {
                    continue;
                }
                f.Property.SetValue(model, ConvertTo(row[index], f.Property.PropertyType), null);
            }
            return model;
        }

        public bool IsExists(ConditionCollection cc)
        {
            return Count(cc) > 0;
        }

        public int Count(ConditionCollection cc)
        {
            ParameterCollection pc;
            string where = BuildWhere(cc, out pc);
            // The where text is either empty or starts with " WHERE ", so it can follow the table
            // name directly; an empty condition counts every row.
            var result = DBManager.IData.ExecuteScalar(string.Format("SELECT COUNT(*) FROM `{0}`{1}", _tableName, where), pc);
            return Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 字段最大值，没有数据时为 DBNull
        /// </summary>
        public object Max(string field, ConditionCollection cc)
        {
            ParameterCollection pc;
            string where = BuildWhere(cc, out pc);
            // field goes through FieldOf: a mapped name becomes its backtick-quoted column, and
            // anything else, such as an expression, is inserted as written.
            return DBManager.IData.ExecuteScalar(string.Format("SELECT MAX({0}) FROM `{1}`{2}", FieldOf(field), _tableName, where), pc);
        }

        #endregion

        #region 新增

        /// <summary>
        /// 新增一行，值为 null 的字段不写入，取数据库默认值。主键未赋值（默认值）时：不是自增列的 BIGINT 主键取雪花ID，
        /// 写回实体，返回影响行数；否则由数据库生成，生成的值写回实体并返回；主键已赋值时返回影响行数
        /// </summary>
        public int Create(T model)
        {
            // The key counts as unset when it is null or equals its type's default, for example 0
            // for a long.
            bool autoKey = _primaryKey != null && IsDefault(_primaryKey.Property.GetValue(model, null));
            // TakesSnowFlakeKey queries information_schema, so that lookup runs on each Create
            // whose key is unset.
            if (autoKey && TakesSnowFlakeKey())
            {
                _primaryKey.Property.SetValue(model, ConvertTo(SnowFlakeUtil.GetId(), _primaryKey.Property.PropertyType), null);
                // Once a snowflake id is assigned, the key is written like any other field, so the
                // database-generated path is switched off.
                autoKey = false;
            }
            // Null-valued properties are left out so the database default applies; when the
            // database generates the key, the key column is also left out.
            var fields = _fields.Where(f => !(autoKey && f.PrimaryKey) && f.Property.GetValue(model, null) != null).ToList();
            ParameterCollection pc = new ParameterCollection();
            for (int i = 0; i < fields.Count; i++)
            {
                pc.Add("@p" + i, ToDbValue(fields[i].Property.GetValue(model, null)));
            }
            // Parameters are numbered by position in the filtered list. For example, with fields a
            // and b the text is INSERT INTO `t`(`a`,`b`) VALUES(@p0,@p1).
            string sql = string.Format("INSERT INTO `{0}`({1}) VALUES({2})", _tableName,
                string.Join(",", fields.Select(f => "`" + f.FieldName + "`")),
                string.Join(",", fields.Select((f, i) => "@p" + i)));
            if (!autoKey)
            {
                return DBManager.IData.ExecuteNonQuery(sql, pc);
            }
            // The insert and LAST_INSERT_ID run as one command, so the id read back comes from the
            // same connection that did the insert.
            var id = DBManager.IData.ExecuteScalar(sql + ";SELECT LAST_INSERT_ID();", pc);
            _primaryKey.Property.SetValue(model, ConvertTo(id, _primaryKey.Property.PropertyType), null);
            // On this path the return value is the generated id, not a row count: an insert that
            // produced id 57 returns 57.
            return Convert.ToInt32(id, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 新增多行；batch 为 true 时用一条 INSERT 语句
        /// </summary>
        public int Create(List<T> list, bool batch)
        {
            if (batch)
            {
                return CreateBatch(list);
            }
            // The non-batch path calls Create once per model and returns the number of models
            // processed, not the sum of Create's return values.
            int count = 0;
            foreach (var model in list)
            {
                Create(model);
                count++;
            }
            return count;
        }

        public int Create(List<T> list)
        {
            return Create(list, false);
        }

        /// <summary>
        /// 一条 INSERT 语句新增多行；主键未赋值的行同 Create：不是自增列的 BIGINT 主键取雪花ID，写回实体
        /// </summary>
        public int CreateBatch(List<T> list)
        {
            // Only rows whose key is unset receive ids, and rows with a key keep it. A null list
            // gives no unset rows, and GetCreateSQL then returns an empty string, so the method
            // returns 0.
            var unkeyed = _primaryKey == null || list == null ? new List<T>() : list.FindAll(m => IsDefault(_primaryKey.Property.GetValue(m, null)));
            if (unkeyed.Count > 0 && TakesSnowFlakeKey())
            {
                // Each row gets its own SnowFlakeUtil.GetId call.
                unkeyed.ForEach(m => _primaryKey.Property.SetValue(m, ConvertTo(SnowFlakeUtil.GetId(), _primaryKey.Property.PropertyType), null));
            }
            // The batch text lists every mapped column, including the key, and writes null values
            // as NULL literals.
            string sql = GetCreateSQL(list);
            return string.IsNullOrEmpty(sql) ? 0 : DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 多行 INSERT 语句（值直接写入语句），列表为空时为空字符串
        /// </summary>
        public string GetCreateSQL(List<T> list)
        {
            return BuildValuesSql("INSERT INTO", list, _fields);
        }

        /// <summary>
        /// 不含主键列的多行 INSERT 语句，主键由数据库生成
        /// </summary>
        public string GetCreateSQLNotUsePrimarykey(List<T> list)
        {
            // Omits every field flagged as primary key, so each row's key value is never written.
            return BuildValuesSql("INSERT INTO", list, _fields.Where(f => !f.PrimaryKey).ToList());
        }

        /// <summary>
        /// REPLACE INTO 语句，实体为 null 时为空字符串
        /// </summary>
        public string ConstructReplaceIntoSql(T model)
        {
            // A REPLACE INTO for one model goes through the same multi-row builder with a
            // one-element list.
            return model == null ? string.Empty : BuildValuesSql("REPLACE INTO", new List<T> { model }, _fields);
        }

        public string ConstructReplaceIntoSql(List<T> list)
        {
            return BuildValuesSql("REPLACE INTO", list, _fields);
        }

        #endregion

        #region 修改

        /// <summary>
        /// 按主键修改全部字段
        /// </summary>
        public int Update(T model)
        {
            // The primary key is kept out of SET because it is the WHERE target.
            return Update(model, _fields.Where(f => !f.PrimaryKey).ToList());
        }

        /// <summary>
        /// 按主键修改指定字段（逗号分隔，属性名或字段名），为空时修改全部字段
        /// </summary>
        public int Update(T model, string fields)
        {
            // A blank list falls back to every non-key field. Names that do not map are dropped by
            // ParseFields, so a list of only unknown names updates nothing and returns 0, though
            // it still throws when T has no key.
            return string.IsNullOrWhiteSpace(fields) ? Update(model) : Update(model, ParseFields(fields));
        }

        /// <summary>
        /// 按条件修改指定字段（逗号分隔，属性名或字段名），为空时修改主键外全部字段，值取自实体
        /// </summary>
        public int Update(T model, ConditionCollection cc, string fields)
        {
            // Unlike the key-based path, an explicit list here can include the primary key column,
            // which is then set from the model's key value.
            var list = string.IsNullOrWhiteSpace(fields) ? _fields.Where(f => !f.PrimaryKey).ToList() : ParseFields(fields);
            if (list.Count == 0)
            {
                return 0;
            }
            ParameterCollection pc;
            // BuildWhere creates pc, and the SET values are added to the same collection under
            // their own @u prefix.
            string where = BuildWhere(cc, out pc);
            for (int i = 0; i < list.Count; i++)
            {
                pc.Add("@u" + i, ToDbValue(list[i].Property.GetValue(model, null)));
            }
            // With an empty or null condition the where text is empty, and every row in the table
            // is updated.
            string sql = string.Format("UPDATE `{0}` SET {1}{2}", _tableName,
                string.Join(",", list.Select((f, i) => "`" + f.FieldName + "`=@u" + i)), where);
            return DBManager.IData.ExecuteNonQuery(sql, pc);
        }

        public int Update(List<T> list)
        {
            // Sums the affected-row counts returned for each model.
            int count = 0;
            foreach (var model in list)
            {
                count += Update(model);
            }
            return count;
        }

        public int Update(List<T> list, string fields)
        {
            int count = 0;
            foreach (var model in list)
            {
                count += Update(model, fields);
            }
            return count;
        }

        /// <summary>
        /// 按主键修改除指定字段外的全部字段
        /// </summary>
        public int UpdateExcludeField(T model, string excludeFields)
        {
            // Names in excludeFields that do not map are ignored, and a blank excludeFields
            // updates every non-key field. Contains works by reference because Find hands back the
            // shared FieldMap instances.
            var exclude = ParseFields(excludeFields);
            return Update(model, _fields.Where(f => !f.PrimaryKey && !exclude.Contains(f)).ToList());
        }

        /// <summary>
        /// 按主键修改指定字段的 UPDATE 语句（值直接写入语句）
        /// </summary>
        public string GetUpdateSql(T model, string fields)
        {
            var pk = RequirePrimaryKey();
            // Values are written as literals through ToSqlLiteral rather than as parameters, and
            // the key is dropped from the SET list.
            var sets = ParseFields(fields).Where(f => !f.PrimaryKey).Select(f => "`" + f.FieldName + "`=" + ToSqlLiteral(f.Property.GetValue(model, null)));
            return string.Format("UPDATE `{0}` SET {1} WHERE `{2}`={3};", _tableName, string.Join(",", sets), pk.FieldName, ToSqlLiteral(pk.Property.GetValue(model, null)));
        }

        private int Update(T model, List<FieldMap> fields)
        {
            var pk = RequirePrimaryKey();
            // The list is filtered again because callers can pass lists from ParseFields that
            // contain the key.
            fields = fields.Where(f => !f.PrimaryKey).ToList();
            // With nothing left to set, the method returns 0 without touching the database.
            if (fields.Count == 0)
            {
                return 0;
            }
            ParameterCollection pc = new ParameterCollection();
            for (int i = 0; i < fields.Count; i++)
            {
                pc.Add("@p" + i, ToDbValue(fields[i].Property.GetValue(model, null)));
            }
            // @pk is added after the @p values and its value is passed as it is, without going
            // through ToDbValue.
            pc.Add("@pk", pk.Property.GetValue(model, null));
            string sql = string.Format("UPDATE `{0}` SET {1} WHERE `{2}`=@pk", _tableName,
                string.Join(",", fields.Select((f, i) => "`" + f.FieldName + "`=@p" + i)), pk.FieldName);
            return DBManager.IData.ExecuteNonQuery(sql, pc);
        }

        #endregion

        #region 删除

        /// <summary>
        /// 删除全部行
        /// </summary>
        public int Delete()
        {
            // There is no WHERE clause, so every row in the table is removed.
            return DBManager.IData.ExecuteNonQuery("DELETE FROM `" + _tableName + "`");
        }

        /// <summary>
        /// 按主键删除
        /// </summary>
        public int Delete(object id)
        {
            var pk = RequirePrimaryKey();
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@pk", id);
            return DBManager.IData.ExecuteNonQuery(string.Format("DELETE FROM `{0}` WHERE `{1}`=@pk", _tableName, pk.FieldName), pc);
        }

        public int Delete(ConditionCollection cc)
        {
            ParameterCollection pc;
            string where = BuildWhere(cc, out pc);
            // An empty or null condition yields no WHERE clause and deletes every row.
            return DBManager.IData.ExecuteNonQuery(string.Format("DELETE FROM `{0}`{1}", _tableName, where), pc);
        }

        #endregion

        #region 内部方法

        private FieldMap RequirePrimaryKey()
        {
            if (_primaryKey == null)
            {
                throw new BusinessException("表" + _tableName + "未指定主键");
            }
            return _primaryKey;
        }

        private static FieldMap Find(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            // Surrounding spaces and backticks are stripped. Column names are tried before
            // property names, both case-insensitively, so a column name wins when it also equals
            // another property's name.
            string n = name.Trim().Trim('`');
            return _fields.FirstOrDefault(f => string.Equals(f.FieldName, n, StringComparison.OrdinalIgnoreCase))
                ?? _fields.FirstOrDefault(f => string.Equals(f.Property.Name, n, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 属性名换成字段名；不是本实体的名字（如带表别名的字段、表达式）原样返回
        /// </summary>
        private static string FieldOf(string name)
        {
            var f = Find(name);
            // Unmatched names, such as alias-qualified columns or expressions, pass through
            // unquoted.
            return f == null ? name : "`" + f.FieldName + "`";
        }

        private static List<FieldMap> ParseFields(string fields)
        {
            var result = new List<FieldMap>();
            // Splits on commas and drops empty entries, so "a,,b," gives two names, and a null
            // string gives an empty list.
            foreach (var name in (fields ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = Find(name);
                // A column the entity does not hold has no value to write, and is passed over.
                if (f == null)
                {
                    continue;
                }
                // A field named twice, for example by its property name and by its column name, is
                // kept once at its first position.
                if (!result.Contains(f))
                {
                    result.Add(f);
                }
            }
            return result;
        }

        private static string BuildWhere(ConditionCollection cc, out ParameterCollection pc)
        {
            pc = new ParameterCollection();
            if (cc == null || cc.Count == 0)
            {
                return string.Empty;
            }
            // The ConditionCollection renders its own text, using FieldOf to map each name; its
            // parameter values are collected separately and normalized through ToDbValue.
            string where = cc.ToString(DbType, FieldOf);
            foreach (var p in cc.OutParam(DbType))
            {
                pc.Add(p.Key, ToDbValue(p.Value));
            }
            // Returns an empty string when the rendered conditions are blank, so no bare WHERE is
            // emitted.
            return string.IsNullOrWhiteSpace(where) ? string.Empty : " WHERE " + where;
        }

        private string BuildSelect(string fields, ConditionCollection cc, List<OrderBy> orders, out ParameterCollection pc)
        {
            string sql = string.Format("SELECT {0} FROM `{1}`{2}", string.IsNullOrWhiteSpace(fields) ? "*" : fields, _tableName, BuildWhere(cc, out pc));
            if (orders != null && orders.Count > 0)
            {
                // Each sort name goes through FieldOf, and any sort type other than Desc sorts
                // ascending.
                sql += " ORDER BY " + string.Join(",", orders.Select(o => FieldOf(o.FieldName) + (o.SortType == SortTypeEnum.Desc ? " DESC" : " ASC")));
            }
            return sql;
        }

        private string BuildValuesSql(string verb, List<T> list, List<FieldMap> fields)
        {
            if (list == null || list.Count == 0)
            {
                return string.Empty;
            }
            var sb = new StringBuilder();
            // One column list serves every row, and each row's values are emitted in the same
            // field order.
            sb.AppendFormat("{0} `{1}`({2}) VALUES ", verb, _tableName, string.Join(",", fields.Select(f => "`" + f.FieldName + "`")));
            sb.Append(string.Join(",", list.Select(m => "(" + string.Join(",", fields.Select(f => ToSqlLiteral(f.Property.GetValue(m, null)))) + ")")));
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// 主键是 BIGINT 且不是自增列：未赋值时取雪花ID
        /// </summary>
        private bool TakesSnowFlakeKey()
        {
            // Only long or ulong keys qualify. The check compares PropertyType directly, so a
            // long? key does not match.
            return (_primaryKey.Property.PropertyType == typeof(long) || _primaryKey.Property.PropertyType == typeof(ulong)) && !IsAutoIncrementKey();
        }

        /// <summary>
        /// 主键是否数据库自增列
        /// </summary>
        private bool IsAutoIncrementKey()
        {
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@table", _tableName);
            pc.Add("@field", _primaryKey.FieldName);
            // Reads the EXTRA value of the key column in the current schema. A null or DBNull
            // result converts to an empty string, which does not contain auto_increment.
            var extra = DBManager.IData.ExecuteScalar("SELECT EXTRA FROM information_schema.COLUMNS WHERE TABLE_SCHEMA=DATABASE() AND TABLE_NAME=@table AND COLUMN_NAME=@field", pc);
            return Convert.ToString(extra, CultureInfo.InvariantCulture).IndexOf("auto_increment", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool IsDefault(object value)
        {
            if (value == null)
            {
                return true;
            }
            var type = value.GetType();
            // A non-null reference value, such as any string, never counts as default. A value
            // type is compared with a fresh instance of its type, for example 0L or Guid.Empty.
            return type.IsValueType && value.Equals(Activator.CreateInstance(type));
        }

        private static object ToDbValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is Enum)
            {
                // An enum is stored as its numeric value widened to long.
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                // A bool is stored as 1 or 0.
                return (bool)value ? 1 : 0;
            }
            return value;
        }

        /// <summary>
        /// 值写成 MySQL 字面量
        /// </summary>
        private static string ToSqlLiteral(object value)
        {
            // Normalizes the value first, so enums and bools become numbers and null becomes NULL.
            value = ToDbValue(value);
            if (value == DBNull.Value)
            {
                return "NULL";
            }
            if (value is DateTime)
            {
                // A DateTime keeps millisecond precision and is formatted in the invariant
                // culture.
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            }
            if (value is byte[])
            {
                var bytes = (byte[])value;
                // A byte array becomes 0x followed by two hex digits per byte, and an empty array
                // becomes ''.
                return bytes.Length == 0 ? "''" : "0x" + BitConverter.ToString(bytes).Replace("-", string.Empty);
            }
            if (value is string || value is char || value is Guid || value is TimeSpan)
            {
                // Backslashes are doubled before quotes are doubled, so each one is read back as a
                // single character inside the quoted literal.
                return "'" + value.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            // Other values, such as numbers, are formatted in the invariant culture, so 1.5m
            // becomes 1.5 whatever the thread culture is.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            // Nullable types are unwrapped, so an int? property receives a value converted to int.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                // Numeric columns map to enums through long: a stored 2 for a UsePeriodType
                // property gives Weekly.
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(bool))
            {
                var s = value.ToString();
                // Only "1" or "true" in any case gives true; a tinyint 0 or 2 gives false. A value
                // that is already bool returned earlier.
                return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (target == typeof(Guid))
            {
                return new Guid(value.ToString());
            }
            if (target == typeof(TimeSpan))
            {
                return TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
            }
            if (target == typeof(string))
            {
                // A DateTime read into a string property is formatted to whole seconds, so
                // milliseconds are dropped.
                return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : value.ToString();
            }
            // Any other conversion goes through Convert.ChangeType, for example a long column into
            // an int property, which throws when the value does not fit.
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
