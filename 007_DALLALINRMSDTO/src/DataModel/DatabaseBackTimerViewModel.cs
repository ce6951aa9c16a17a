/*
 * Holds settings for four database backup timers, each with an on/off flag and a time string.
 * Unlike the other classes in this namespace, it has no table mapping and no Serializable
 * attribute.
 */
namespace DALLALIN.RMS.DTO.DataModel
{
    public class DatabaseBackTimerViewModel
    {
        /// <summary>
        /// Sets defaults so a new instance starts with all four timers off and each time at "00:00"
        /// instead of a null string.
        /// </summary>
        public DatabaseBackTimerViewModel()
        {
            Timer1_Enabled=false;
            Timer2_Enabled = false;
            Timer3_Enabled = false;
            Timer4_Enabled = false;
            // Times are plain strings in hh:mm form. Nothing in this class parses or validates
            // them.
            Timer1_Time = "00:00";
            Timer2_Time = "00:00";
            Timer3_Time = "00:00";
            Timer4_Time = "00:00";
        }
        /// <summary>
        /// 定时器1时间
        /// </summary>
        public string Timer1_Time { get; set; }
        /// <summary>
        /// 定时器2时间
        /// </summary>
        public string Timer2_Time { get; set; }
        /// <summary>
        /// 定时器3时间
        /// </summary>
        public string Timer3_Time { get; set; }
        /// <summary>
        /// 定时器4时间
        /// </summary>
        public string Timer4_Time { get; set; }
        /// <summary>
        /// 定时器1是否开启
        /// </summary>
        public bool Timer1_Enabled { get; set; }
        /// <summary>
        /// 定时器2是否开启
        /// </summary>
        public bool Timer2_Enabled { get; set; }
        /// <summary>
        /// 定时器3是否开启
        /// </summary>
        public bool Timer3_Enabled { get; set; }
        /// <summary>
        /// 定时器4是否开启
        /// </summary>
        public bool Timer4_Enabled { get; set; }
    }
}
