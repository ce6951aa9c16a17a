/*
 * Lets an enum field carry a remark text and reads it back through reflection. When the field has
 * no remark, it falls back to EnumDescriptionAttribute.GetDescription.
 */
using System;
using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 枚举值的备注（如支付方式需填写的内容名称）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class RemarkAttribute : Attribute
    {
        public string Remark { get; set; }

        public RemarkAttribute(string remark)
        {
            Remark = remark;
        }

        /// <summary>
        /// 获取枚举值的备注；没有备注时返回其描述（EnumDescription 或 Description），都没有时返回枚举名称
        /// </summary>
        public static string GetRemark(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // ToString gives a field name only for a single defined member. Combined flags or
            // undefined numbers find no field and go to the fallback.
            FieldInfo field = value.GetType().GetField(value.ToString());
            RemarkAttribute remark = field == null ? null : field.GetCustomAttribute<RemarkAttribute>(false);
            if (remark != null)
            {
                return remark.Remark;
            }
            return EnumDescriptionAttribute.GetDescription(value);
        }
    }

    /// <summary>
    /// 枚举扩展
    /// </summary>
    public static class EnumExtend
    {
        /// <summary>
        /// 获取枚举值的备注，见 RemarkAttribute.GetRemark
        /// </summary>
        public static string GetRemark<T>(this T value) where T : struct, Enum
        {
            // The constraint limits this to enum types, and the value is boxed to Enum for the
            // call.
            return RemarkAttribute.GetRemark(value);
        }
    }
}
