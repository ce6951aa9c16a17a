using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 自定义打印项目列表
    /// </summary>
    public class PrtCustomItemDetailViewModel
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 配置ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 打印项目ID
        /// </summary>
        public int ItemID { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 运算符
        /// </summary>
        public char Operators { get; set; }
        /// <summary>
        /// 后置文本
        /// </summary>
        public string Suffix { get; set; }
        /// <summary>
        /// 前置文本
        /// </summary>
        public string Prefix { get; set; }
        /// <summary>
        /// 替换文本
        /// </summary>
        public string ReplaceText { get; set; }
        /// <summary>
        /// 是否可替换文本
        /// </summary>
        public bool CanReplace { get; set; }
        /// <summary>
        /// 数据格式
        /// </summary>
        public DataFormatType DataType { get; set; }
        /// <summary>
        /// 自定义模板
        /// </summary>
        public string Display { get; set; }
        /// <summary>
        /// 固定文本
        /// </summary>
        public string CustomText { get; set; }
        /// <summary>
        /// 标题文本
        /// </summary>
        public string Title { get; set; }
    }
}
