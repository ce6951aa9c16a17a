using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Saleout
{
    /// <summary>
    /// 加载传菜下单根据方案计划与策略动态计算的《沽清集合》
    /// <para>外部实现,耗时统一交由外部采集(IO)</para>
    /// </summary>
    /// <returns><list type="bullet">
    /// <para><see cref="SaleOutVModel.BaseDishId"/> 沽清菜品基础Id集合 </para>
    /// </list></returns>
    public delegate Task<List<SaleOutVModel>> SaleoutDataLoader();
}
