/*
 * Attribute that tags a property with one data dictionary key string, stored exactly as given.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 属性对应的数据字典键
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DictionaryKeyAttribute : Attribute
    {
        public string Key { get; set; }

        public DictionaryKeyAttribute(string key)
        {
            Key = key;
        }
    }
}
