/*
 * Turns enum values into integer-and-description pairs for display. The object constructor casts
 * the value to int and fills Description through GetDesc, which finds the enum member by
 * reflection and reads its description attribute. GetEnumList runs that constructor once for each
 * value of an enum type.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;


namespace DALLALIN.RMS.DTO
{
    public class EnumViewModel
    {
        public EnumViewModel()
        {
        }

        public EnumViewModel(object value)
        {
            // Unboxing to int only succeeds when the boxed enum's underlying type is int; an enum
            // based on long or byte throws InvalidCastException here.
            this.Value = (int)value;
            this.Description = GetDesc(value);

        }

        public int Value { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// 获得枚举描述
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static string GetDesc(object item)
        {
            var fieldInfo = item.GetType().GetField(item.ToString());
            string description = string.Empty;
            // If a member carries both attribute kinds, the one enumerated last wins; with
            // neither, the empty string is returned.
            Array.ForEach(fieldInfo.GetCustomAttributes(false), (o) =>
            {
                if (o is System.ComponentModel.DescriptionAttribute)
                {
                    description = ((System.ComponentModel.DescriptionAttribute)o).Description;
                }
                else if (o is EnumDescriptionAttribute)
                {
                    description = ((EnumDescriptionAttribute)o).Description;
                }
            });
            return description;
        }

        /// <summary>
        /// 获得枚举集合
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public static List<EnumViewModel> GetEnumList(Type enumType)
        {
            List<EnumViewModel> list = new List<EnumViewModel>();

            // Enum.GetValues returns the values ordered by their unsigned magnitude, so the list
            // follows numeric order rather than declaration order.
            foreach (var value in Enum.GetValues(enumType))
            {
                list.Add(new EnumViewModel(value));
            }

            return list;
        }
    }
}
