/*
 * Exception-log kinds with explicit int values 1 to 5, so an unset value of 0 matches none of
 * them.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 报表异常日志类型
    /// </summary>
    public enum OrderExceptionType : int
    {
         PresentDish =  1,
        ReturnDish =  2,
        Discount =  3,
        Repayment = 4,
        ChangeDishPrice = 5
    }
}
