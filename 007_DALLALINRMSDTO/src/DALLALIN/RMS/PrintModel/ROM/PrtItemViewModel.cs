using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 打印项目
    /// </summary>
    public class PrtItemViewModel
    { 
        /// <summary>
        /// 项目名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 项目类型
        /// </summary>
        public PrtBillType BillType { get; set; }
        /// <summary>
        /// 区域类型
        /// </summary>
        public int BillAreaNo { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string BillAreaName { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 数据类型
        /// </summary>
        public DataFormatType DataType { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 打印长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 后置文本
        /// </summary>
        public string Suffix { get; set; }
        /// <summary>
        /// 前置文本
        /// </summary>
        public string Prefix { get; set; }
        /// <summary>
        /// 字体大小
        /// </summary>
        public decimal FontSize { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public PrtFontColor FontColor { get; set; }
        /// <summary>
        /// 自定义模板
        /// </summary>
        public string Display { get; set; }
        /// <summary>
        /// 自定义项目
        /// </summary>
        public bool IsCustom { get; set; }
    }
}
