/*
 * Carries an access token and a list of meal time periods, each made of a code string and a name
 * string. The nested type is reached as YmsSyncBusinessTimespanVModel.yms_meal.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms
{
    public class YmsSyncBusinessTimespanVModel
    {
        public string access_token { get; set; }
        public List<yms_meal> mealtypes { get; set; }

        public class yms_meal
        {
            /// <summary>
            /// 营业时段编号
            /// </summary>
            public string mealtype_code { get; set; }
            /// <summary>
            /// 营业时间名称。ator分隔不能超过50字符
            /// </summary>
            public string mealtype_name { get; set; }

        }
    }
}
