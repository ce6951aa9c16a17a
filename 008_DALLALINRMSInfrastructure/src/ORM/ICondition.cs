using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure.ORM
{
    /// <summary>
    /// SQL查询条件
    /// </summary>
    public interface ICondition
    {
        /// <summary>
        /// 转为SQL语句
        /// </summary>
        /// <param name="dataType">数据库类型</param>        
        /// <returns>SQL语句</returns>
        string ToString(DatabaseTypeEnum dataType);
    }
}
