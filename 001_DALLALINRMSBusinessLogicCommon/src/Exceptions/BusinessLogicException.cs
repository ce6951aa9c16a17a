/*
 * Exception for business-rule failures, carrying only a message.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Exceptions;
/// <summary>
/// 业务逻辑异常
/// </summary>
public class BusinessLogicException : Exception
{
    public BusinessLogicException(string message) : base(message)
    {
    }
}
