/*
 * Copies public instance property values between objects of different types by matching names,
 * converting through IConvertible when the runtime types differ.
 */
using System;
using System.Reflection;

namespace DALLALIN.RMS.Print
{
    public static class ReflectUtil
    {
        /// <summary>
        /// 把source中与target同名的属性值赋给target，数值按target的属性类型转换（如sbyte转int、int转long）；
        /// 名称对不上或类型转换不了的属性不赋值
        /// </summary>
        public static void Assign(object target, object source)
        {
            Type sourceType = source.GetType();
            foreach (PropertyInfo targetProperty in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Read-only and indexed target properties are skipped, as are source properties
                // that are missing, write-only or indexed.
                if (!targetProperty.CanWrite || targetProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                PropertyInfo sourceProperty = sourceType.GetProperty(targetProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty == null || !sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = sourceProperty.GetValue(source, null);
                // Nullable targets are handled by their underlying type. For example, a long
                // source of 5 for an int? target converts to int 5, which is then boxed into the
                // property.
                Type valueType = Nullable.GetUnderlyingType(targetProperty.PropertyType) ?? targetProperty.PropertyType;
                if (value == null)
                {
                    // 空值只赋给能为空的属性
                    if (targetProperty.PropertyType.IsValueType && valueType == targetProperty.PropertyType)
                    {
                        continue;
                    }
                }
                else if (!valueType.IsInstanceOfType(value))
                {
                    if (!(value is IConvertible) || !typeof(IConvertible).IsAssignableFrom(valueType))
                    {
                        continue;
                    }
                    // A value out of range, such as a long beyond int's range, throws
                    // OverflowException here, and a non-numeric string throws FormatException.
                    // Properties assigned before the throw keep their new values.
                    value = Convert.ChangeType(value, valueType);
                }
                targetProperty.SetValue(target, value, null);
            }
        }
    }
}
