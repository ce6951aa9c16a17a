// Replacement for the maker's Evt.Framework.DataAccess (reads the TableMapping attributes of an entity type once).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evt.Framework.Common;

namespace Evt.Framework.DataAccess
{
    /// <summary>
    /// 一个映射字段：属性及其表字段名
    /// </summary>
    internal class FieldMapping
    {
        public PropertyInfo Property;
        public string FieldName;
        public bool PrimaryKey;
    }

    /// <summary>
    /// 实体类型的表名、字段与主键，按类型缓存
    /// </summary>
    internal class EntityMapping
    {
        private static readonly ConcurrentDictionary<Type, EntityMapping> _cache = new ConcurrentDictionary<Type, EntityMapping>();

        public string TableName { get; private set; }
        public List<FieldMapping> Fields { get; private set; }
        public FieldMapping PrimaryKey { get; private set; }

        public static EntityMapping Get(Type type)
        {
            return _cache.GetOrAdd(type, t => new EntityMapping(t));
        }

        private EntityMapping(Type type)
        {
            TableMappingAttribute table = (TableMappingAttribute)Attribute.GetCustomAttribute(type, typeof(TableMappingAttribute), true);
            if (table == null || string.IsNullOrEmpty(table.TableName))
            {
                throw new InvalidOperationException("实体" + type.FullName + "未指定TableMapping表名");
            }
            TableName = table.TableName;
            Fields = new List<FieldMapping>();
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                TableMappingAttribute field = (TableMappingAttribute)Attribute.GetCustomAttribute(p, typeof(TableMappingAttribute), true);
                if (field == null || string.IsNullOrEmpty(field.FieldName))
                {
                    continue;
                }
                // A property hidden with "new" in a derived entity is mapped once, by its most derived declaration.
                if (Fields.Any(f => f.Property.Name == p.Name))
                {
                    continue;
                }
                Fields.Add(new FieldMapping { Property = p, FieldName = field.FieldName, PrimaryKey = field.PrimaryKey });
            }
            PrimaryKey = Fields.FirstOrDefault(f => f.PrimaryKey);
        }
    }
}
