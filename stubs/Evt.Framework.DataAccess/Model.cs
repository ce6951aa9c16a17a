// Replacement for the maker's Evt.Framework.DataAccess (base class of the mapped entities).
using System;
using System.Reflection;

namespace Evt.Framework.DataAccess
{
    /// <summary>
    /// 实体基类，映射见TableMappingAttribute
    /// </summary>
    [Serializable]
    public class Model
    {
        /// <summary>
        /// 按属性名取值
        /// </summary>
        public object GetValue(string propertyName)
        {
            // A property hidden with "new" appears twice; the most derived one comes first.
            PropertyInfo property = Array.Find(GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance), p => p.Name == propertyName && p.GetIndexParameters().Length == 0);
            if (property == null)
            {
                throw new ArgumentException(GetType().Name + "没有属性" + propertyName, "propertyName");
            }
            return property.GetValue(this, null);
        }
    }
}
