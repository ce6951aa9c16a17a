// Replacement for the maker's Garlavex.Framework.Common (the Evt.Framework.Common mapping, so one ORM reads both).
using System;

namespace Garlavex.Framework.Common
{
    /// <summary>
    /// 类上指定表名(TableName)，属性上指定字段名(FieldName)及是否主键(PrimaryKey)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class TableMappingAttribute : Evt.Framework.Common.TableMappingAttribute
    {
    }
}
