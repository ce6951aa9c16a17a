/*
 * Voids a consumption: the logic is loaded by id, processed from Clear to End with the remark, the
 * main total is zeroed if asked, and the result is saved with isVoidIntegral passed through.
 */
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

///<summary>
///本类为消费单的作废相关
///</summary>
public partial class ConsumptionService
{
    /// 订单作废
    public async Task ConsumptionVoid(long id, string remark, bool isUpdateConsumptionTotalAmount = true,
        bool isVoidIntegral = true, SqlSugarClient db = null)
    {
        var logic = await GetLogicByConsumptionId(id, true, false, db);
        var vm = new PayOptionLogicModel
        {
            Remark = remark
        };
        await _ProcessOrder(a => a.Clear(), a => a.End(), logic, vm, logic.CardInfo, db);
        if (isUpdateConsumptionTotalAmount)
            logic.MainOrder.TotalAmount = 0;
        await consumptionLogicService.UpdateAsync(logic, isVoidIntegral, db);
    }
}
