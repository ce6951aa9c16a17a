namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd;

/// <summary>
/// Reply to the platform. status is 1 for success and 0 for failure.
/// </summary>
public class KbdResponseModel
{
    /// <summary>
    /// 消息ID（由各系统自己定义，扣呗呗系统使用GUID作为MSGID）
    /// </summary>
    public string msgid { get; set; } = null!;
    /// <summary>
    ///  第3方app标识
    /// </summary>
    public string appid { get; set; } = null!;
    /// <summary>
    /// 状态：1-成功   0-失败
    /// </summary>
    public int status { get; set; }
}
