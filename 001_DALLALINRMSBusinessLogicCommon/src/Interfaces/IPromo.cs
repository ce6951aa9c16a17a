/*
 * Requires implementers to expose a read-only integer default priority.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Interfaces
{
    public interface IPromo
    {
        /// <summary>
        /// 默认优先级
        /// </summary>
        int DefaultPriority { get; }
    }
}
