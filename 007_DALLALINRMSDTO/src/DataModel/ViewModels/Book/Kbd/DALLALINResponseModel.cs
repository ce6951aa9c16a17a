/*
 * Reply envelope echoing a request's message ID and app ID with an integer status, built through
 * the two-argument constructor.
 */
using System;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd
{
    /// <summary>
    /// 二期
    /// </summary>
    public class DALLALINResponseModel
    {
        public DALLALINResponseModel(string msgId, string appId)
        {
            this.msgid = msgId;
            this.appid = appId;
            // Starts at 0, the failure value, so a reply reads as failed until set to 1.
            this.status = 0;
        }

        private DALLALINResponseModel() { }

        /// <summary>
        /// 消息ID（由各系统自己定义，扣呗呗系统使用GUID作为MSGID）
        /// </summary>
        public string msgid { get; set; }
        /// <summary>
        ///  第3方app标识，需要与扣呗呗添加第3方接入时申请的appid一致(由pdw的外卖公众号推送)
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// 状态：1-成功   0-失败
        /// </summary>
        public System.Int32 status { get; set; }
    }
}
