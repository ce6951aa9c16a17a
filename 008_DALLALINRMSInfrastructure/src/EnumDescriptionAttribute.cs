/*
 * Gives enum values display text. It tries EnumDescriptionAttribute first, then
 * System.ComponentModel.DescriptionAttribute, then falls back to the value's name. Both static
 * overloads and the GetDescription extension end in the two-argument overload, which looks up the
 * enum field by the value's name through reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 枚举值的中文描述
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDescriptionAttribute : Attribute
    {
        public string Description { get; set; }

        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        /// <summary>
        /// 获取枚举值的描述；没有描述时返回枚举名称
        /// </summary>
        public static string GetDescription(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return GetDescription(value.GetType(), value);
        }

        /// <summary>
        /// 获取指定枚举类型中某个值的描述；没有描述时返回枚举名称
        /// </summary>
        public static string GetDescription(Type enumType, Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // For a [Flags] combination or a number with no named member, ToString gives text such
            // as "A, B" or "5"; GetField then finds no field and that text is returned unchanged.
            string name = value.ToString();
            FieldInfo field = enumType.GetField(name);
            if (field == null)
            {
                return name;
            }
            // Checked before DescriptionAttribute, so when a field carries both, the
            // EnumDescription text wins.
            EnumDescriptionAttribute enumDescription = field.GetCustomAttribute<EnumDescriptionAttribute>(false);
            if (enumDescription != null)
            {
                return enumDescription.Description;
            }
            DescriptionAttribute description = field.GetCustomAttribute<DescriptionAttribute>(false);
            if (description != null)
            {
                return description.Description;
            }
            return name;
        }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// 获取枚举值的描述（EnumDescription 或 Description），没有描述时返回枚举名称
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            return EnumDescriptionAttribute.GetDescription(value);
        }
    }
}
