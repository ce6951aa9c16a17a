/*
 * Pre-consumption record states coded 0 to 3, so PreSubmit is the default value.
 */
namespace DALLALIN.RMS.DTO
{
    public enum PreConsumptionStatus
    {
        PreSubmit = 0,
        Submit = 1,
        Canceled = 2,//已取消
        Imported = 3//已导入
    }
}
