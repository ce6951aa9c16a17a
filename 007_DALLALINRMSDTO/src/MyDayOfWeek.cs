using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 描述一个指示某日是星期几的枚举
    /// </summary>
    [Serializable]
    public enum MyDayOfWeek
    {
        /// <summary>
        /// 星期日
        /// </summary>
        [EnumDescription("星期日")]
        Sunday = 0,
        /// <summary>
        /// 星期一
        /// </summary>
        [EnumDescription("星期一")]
        Monday = 1,
        /// <summary>
        /// 星期二
        /// </summary>
        [EnumDescription("星期二")]
        Tuesday = 2,
        /// <summary>
        /// 星期三
        /// </summary>
        [EnumDescription("星期三")]
        Wednesday = 3,
        /// <summary>
        /// 星期四
        /// </summary>
        [EnumDescription("星期四")]
        Thursday = 4,
        /// <summary>
        /// 星期五
        /// </summary>
        [EnumDescription("星期五")]
        Friday = 5,
        /// <summary>
        /// 星期六
        /// </summary>
        [EnumDescription("星期六")]
        Saturday = 6
    }
}
