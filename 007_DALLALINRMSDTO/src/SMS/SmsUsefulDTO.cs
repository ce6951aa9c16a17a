namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 常用短信：一个短信类型及其启用的模板内容（列名与查询的别名一致：Serial、TypeId、Type、TemplateCaseId、Content）。
    /// 类型下没有模板时 Serial、TemplateCaseId、Content 为空。
    /// </summary>
    public class SmsUsefulDTO
    {
        /// <summary>
        /// 模板编号
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// 短信类型ID
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// 短信类型名称
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 模板ID
        /// </summary>
        public int TemplateCaseId { get; set; }

        /// <summary>
        /// 模板内容
        /// </summary>
        public string Content { get; set; }
    }
}
