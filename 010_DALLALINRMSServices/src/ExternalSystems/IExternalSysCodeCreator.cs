/*
 * Produces the identifier that an external system uses for one consumption record, returning the
 * next code on each call.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    public interface IExternalSysCodeCreator
    {
        /// <summary>
        /// 实现类命名推荐用：ConcreteXXXCodeCreator
        /// </summary>
        /// <param name="consumption">消费记录</param>
        /// <returns>对应外部系统记录标识</returns>
        string GetNextCode(ConsumptionSettlement consumption);
    }
}
