/*
 * Copies property values between objects of possibly unrelated types by matching public instance
 * property names through reflection. Compatible types are assigned directly, and numeric and enum
 * types are converted when they differ.
 */
using System;
using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 反射工具
    /// </summary>
    public static class ReflectUtil
    {
        /// <summary>
        /// 把 source 中可读的公共属性赋给 target 中同名的可写属性；类型不同的数值（如 sbyte 与 int）按目标类型转换，
        /// 无法赋值的属性跳过
        /// </summary>
        public static void Assign(object target, object source)
        {
            if (target == null || source == null)
            {
                return;
            }
            foreach (PropertyInfo sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped on both sides because GetValue and SetValue are called
                // without index arguments.
                if (!sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                PropertyInfo targetProperty = target.GetType().GetProperty(sourceProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (targetProperty == null || !targetProperty.CanWrite || targetProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = sourceProperty.GetValue(source, null);
                // Compatible types, such as T into T? or a class into its base, are copied as they
                // are, null included.
                if (targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                {
                    targetProperty.SetValue(target, value, null);
                    continue;
                }
                Type targetType = Nullable.GetUnderlyingType(targetProperty.PropertyType) ?? targetProperty.PropertyType;
                Type sourceType = Nullable.GetUnderlyingType(sourceProperty.PropertyType) ?? sourceProperty.PropertyType;
                // Strings, bools, other non-numeric mismatches and null values with a different
                // target type leave the target property untouched.
                if (value == null || !IsNumber(targetType) || !IsNumber(sourceType))
                {
                    continue;
                }
                if (targetType.IsEnum)
                {
                    targetProperty.SetValue(target, Enum.ToObject(targetType, value), null);
                }
                else
                {
                    // Convert.ChangeType converts to the underlying type of a nullable target. For
                    // example, decimal 2.5 becomes int 2 by rounding to even. An out-of-range
                    // value, such as int 300 into byte, throws OverflowException, which propagates
                    // to the caller.
                    targetProperty.SetValue(target, Convert.ChangeType(value, targetType), null);
                }
            }
        }

        private static bool IsNumber(Type type)
        {
            return type.IsEnum || (type.IsPrimitive && type != typeof(bool) && type != typeof(char)) || type == typeof(decimal);
        }
    }
}
