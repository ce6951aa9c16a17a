/*
 * Two table reminder kinds coded 1 and 2, so zero names neither.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台位提醒类型
    /// </summary>
    public enum RemindTableTakenType
    {
        SolidRemind = 1,
        MinutesRemind = 2
    }
}
