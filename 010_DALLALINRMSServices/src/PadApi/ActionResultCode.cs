namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// 返回结果状态码
    /// </summary>
    public enum ActionResultCode
    {
        /// <summary>
        /// Numeric codes are returned to clients, so existing values must not change.
        /// </summary>
        Failed = 0,//失败
        Success = 1,//成功
        Error = 2, //出错
        Relogin = 3,//登录
        WaitForClientConfirm=4,//等待客户端返回结果
        RepeatSubmit=99, //重复提交
        UnVerified =98,//验签失败
    }
}
