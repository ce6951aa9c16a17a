/*
 * Supplies the format choices for membership-card receipt formats: font sizes and the decimal,
 * date, separator and display formats. Each call is forwarded unchanged to the shared PrintBiz
 * instance, so these formats offer the same choices as POS receipts.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using System.Collections.Generic;

namespace DALLALIN.ROM.PrintEngine
{
    /// <summary>
    /// 格式选项（字号、数字/日期/分割线显示格式）与POS小票格式相同，取自PrintBiz
    /// </summary>
    public partial class PrintBizROM
    {
        #region 格式选项

        public Dictionary<string, decimal> GetFontSizeDic()
        {
            return PrintBiz.Instance.GetFontSizeDic();
        }

        public string[] GetDecimalFormatArray()
        {
            return PrintBiz.Instance.GetDecimalFormatArray();
        }

        public string[] GetDateFormatArray()
        {
            return PrintBiz.Instance.GetDateFormatArray();
        }

        /// <summary>
        /// The available separator formats depend on the page width type, which is passed straight
        /// through.
        /// </summary>
        public string[] GetSpliteFormatArray(PageWidthType pageWidthType)
        {
            return PrintBiz.Instance.GetSpliteFormatArray(pageWidthType);
        }

        public string[] GetDisplayFormat(DataFormatType dataType)
        {
            return PrintBiz.Instance.GetDisplayFormat(dataType);
        }

        #endregion
    }
}
