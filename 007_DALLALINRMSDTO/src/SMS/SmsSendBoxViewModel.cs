/*
 * Pairs one send-box record with the list of its per-number send status entries.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 短信发送记录视图模型（发送记录集体发送），与短信箱和模板有M:N的关系。
    /// </summary>
    public class SmsSendBoxViewModel
    {
        public SmsSendBoxViewModel()
        {
            // ListDetail has a private setter, so this constructor is the only place the list is
            // created. Callers can add to it but cannot replace it. SendBox stays null until
            // assigned.
            ListDetail = new List<SmsSendStatusMappingInfo>();
        }
        /// <summary>
        /// 发送箱
        /// </summary>
        public SmsSendBoxInfo SendBox { get; set; }
        /// <summary>
        /// 号码列表
        /// </summary>
        public List<SmsSendStatusMappingInfo> ListDetail { get; private set; }
    }
}
