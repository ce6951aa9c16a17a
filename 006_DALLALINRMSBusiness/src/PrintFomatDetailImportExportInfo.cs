using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 打印格式的导出/导入包：格式主表、格式明细，以及明细用到的自定义项和自定义项详情（本地库实体）
    /// </summary>
    public class PrintFomatDetailImportExportInfo
    {
        /// <summary>
        /// 格式主表
        /// </summary>
        public PosPrintFormatMasterInfo PrintFormatMasterInfo { get; set; }

        /// <summary>
        /// 格式明细
        /// </summary>
        public List<PosPrintFormatDetailInfo> PrintFormatDetailInfo { get; set; }

        /// <summary>
        /// 明细用到的自定义项
        /// </summary>
        public List<PosPrintFormatItemInfo> PrintFormatItemInfo { get; set; }

        /// <summary>
        /// 自定义项的详情
        /// </summary>
        public List<PosPrintFormatItemCustomDetailsInfo> PrintFormatItemCustomDetailsInfo { get; set; }
    }
}
