// Replacement for the maker's Evt.Framework.Common (database kinds the data layer knows).
namespace Evt.Framework.Common
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DatabaseTypeEnum
    {
        MsSql = 0,
        MySql = 1,
        MySQL = MySql
    }
}
