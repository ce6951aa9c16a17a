/*
 * Date picker that applies the shared default font and limits selectable dates to the range from
 * Consts.RMS_MinDate to Consts.RMS_MaxDate.
 */
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 封装自定义的DateTimePicker,统一风格
    /// </summary>
    public class BMDateTimePicker : ExDateTimePicker
    {

        /// <summary>
        /// 初始化BMDateTimePicker类
        /// </summary>
        public BMDateTimePicker()
        {
            this.Font = Consts.DEFAULT_FONT_SETTING;
            MaxDate = Consts.RMS_MaxDate;
            MinDate = Consts.RMS_MinDate;
        }
    }
}
