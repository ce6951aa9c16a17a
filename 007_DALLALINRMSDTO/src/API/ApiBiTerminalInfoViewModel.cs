namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 终端信息
    /// </summary>
    public class ApiBiTerminalInfoViewModel
    {
        /// <summary>
        /// 终端ID
        /// </summary>
        public int TerminalId { get; set; }

        /// <summary>
        /// 终端名称
        /// </summary>
        public string TerminalName { get; set; }
        /// <summary>
        /// 终端序列号
        /// </summary>
        public string TerminalSerial { get; set; }
        /// <summary>
        /// 终端类型
        /// </summary>
        public int TerminalType { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string RemindMessage { get; set; }
        /// <summary>
        /// 呼叫弹窗类型  0 不激活  1 激活
        /// </summary>
        public int CallPopupType { get; set; }
        /// <summary>
        /// 绑定方式 1 手动  2 自动
        /// </summary>
        public int BinderType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
