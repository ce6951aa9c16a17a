/*
 * Snack bill sources coded 0 to 7; None is zero, so it is the default value.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 快餐账单来源类型
    /// </summary>
    public enum SnackOrderType
    {
        None = 0,
        Room = 1,
        CustomerTake = 2,
        Send = 3,
        ReturnOrder = 4,
        OnlineApp = 5,
        GroupBuy = 6,
        Reserve = 7,
    }
}
