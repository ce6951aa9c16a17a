// Replacement for the maker's Evt.Framework.Common (a database command failed).
using System;

namespace Evt.Framework.Common
{
    /// <summary>
    /// 数据访问异常，InnerException为数据库驱动的异常
    /// </summary>
    [Serializable]
    public class DataAccessException : Exception
    {
        public DataAccessException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
