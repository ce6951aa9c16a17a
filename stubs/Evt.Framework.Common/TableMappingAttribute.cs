// Replacement for the maker's Evt.Framework.Common (maps an entity class to its table and its properties to columns).
using System;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 类上指定表名(TableName)，属性上指定字段名(FieldName)及是否主键(PrimaryKey)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class TableMappingAttribute : Attribute
    {
        public string TableName { get; set; }

        public string FieldName { get; set; }

        public bool PrimaryKey { get; set; }
    }
}
