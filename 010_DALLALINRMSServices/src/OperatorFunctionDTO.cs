using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 结账界面功能按钮定义（排序号及快捷键保存在字典数据ButtonOrder中）
    /// </summary>
    public class OperatorFunctionDTO
    {
        public OperatorFunctionDTO(string text, string code, string functionName, int sortNo, string shortKey)
        {
            Text = text;
            Code = code;
            FunctionName = functionName;
            SortNo = sortNo;
            ShortKey = shortKey;
        }

        /// <summary>
        /// 按钮文字
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 功能编码（字典数据键）
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 功能对应的操作名
        /// </summary>
        public string FunctionName { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int SortNo { get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public string ShortKey { get; set; }

        /// <summary>
        /// 对应的字典数据
        /// </summary>
        public DictionaryDataInfo DictionaryData { get; set; }
    }
}
