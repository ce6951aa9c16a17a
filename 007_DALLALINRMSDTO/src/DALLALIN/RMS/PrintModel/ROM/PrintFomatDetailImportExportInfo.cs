using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 小票模板导入导出
    /// </summary>
    [Serializable]
    public class PrintFomatDetailImportExportInfo
    {
        /// <summary>
        /// 小票主表
        /// </summary>
        public PrintFormatMasterModel PrintFormatMasterInfo { get; set; }

        /// <summary>
        /// 小票部分表
        /// </summary>
        public List<PrintFormatDetailModel> PrintFormatDetailInfo { get; set; }


        /// <summary>
        /// 小票项目表
        /// </summary>
        public List<PrintFormatItemModel> PrintFormatItemInfo { get; set; }


        /// <summary>
        /// 小票项目子表
        /// </summary>
        public List<PrintFormatItemCustomDetailsModel> PrintFormatItemCustomDetailsInfo { get; set; }
    }
}
