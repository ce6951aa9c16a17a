/*
 * Builds a list of pairs from the MemberAccountOperationType enum, pairing each value's integer
 * with its description text.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.Member
{
    /// <summary>
    /// 会员帐户操作类型
    /// </summary>
    public static class MemberAccountOperationTypes
    {
        /// <summary>
        /// 获取会员帐户操作类型列表
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<int,string>> GetMemberAccountOperationTypeList()
        {
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            // Enum.GetValues returns values sorted by underlying magnitude, so the list follows
            // that order rather than declaration order.
            var types = Enum.GetValues(typeof(MemberAccountOperationType));
            if (types != null && types.Length > 0)
            {
                foreach (var type in types)
                {
                    // Unboxing to int requires the enum's underlying type to be int; the text
                    // comes from EnumDescriptionAttribute.GetDescription for that value.
                    list.Add(new KeyValuePair<int, string>((int)type,EnumDescriptionAttribute.GetDescription(typeof(MemberAccountOperationType),(Enum)type)));
                }
            }
            return list;
        }
    }
}
