using System;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 客户端业务委托 - 用于声明跨模块的全局委托和事件
    /// </summary>
    public static class ClientBusinessDelegate
    {
        /// <summary>表格刷新消息事件</summary>
        public static Action SendTableRefreshMsg;
        /// <summary>需要刷新微信标点订单的信息事件</summary>
        public static Action SendNeedImportWctOrderRefreshMsg;

        /// <summary>公告刷新消息事件</summary>
        public static Action NoticeRefreshMsg;
        /// <summary>发送取号通知事件</summary>
        public static Action SendTakeNumberNotify;
        /// <summary>语音播放委托</summary>
        /// <remarks>参数：text-播放文本，userType-用户类型，showQrCode-是否显示二维码</remarks>
        public static Action<string,int,bool> PlayVoice;
    }
}
