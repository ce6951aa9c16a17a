/*
 * Takeout or counter pickup states of a snack order, coded 1 to 4.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 外卖/前台取餐状态
    /// </summary>
    public enum SnackSendStatus
    {
        NoneSend = 1,

        Send = 2,

        Settle = 3,

        Return = 4
    }
}
