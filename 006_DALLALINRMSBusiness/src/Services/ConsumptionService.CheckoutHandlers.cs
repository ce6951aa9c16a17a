/*
 * Checks and runs the checkout flows for a consumption. A plain checkout settles a consumption
 * whose items are already ordered. An order-and-checkout first saves the consumption, orders the
 * cart items, recalculates amounts and then settles. Both flows reject checkout unless
 * TotalObligationAmount is zero, and print a settle bill only on request. The success handlers
 * then release the consumption and call its number.
 */
using DALLALIN.RMS.Business.Business;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    #region 数据转换

    private async Task PaySuccessHandleAsync(ConsumptionLogic logic)
    {
        await CallNumber(logic.OrderLogic);
    }

    #endregion

    private async Task CheckoutHandleAsync(CheckoutParamVModel param, ConsumptionLogic logic, SqlSugarClient db)
    {
        // Items still flagged as shop cart have not been ordered, so a plain checkout refuses to
        // settle them.
        if (logic.OrderItems.Any(t => t.IsShopCart))
        {
            throw new MessageException("存在未下单商品，不能结账！");
        }
        // Either items or fees are enough; only a consumption with both empty is rejected.
        if (logic.OrderItems.IsNullOrEmpty() && logic.OrderFees.IsNullOrEmpty())
        {
            throw new MessageException("未存在商品或服务费，不能结账！");
        }
        // Settlement proceeds only when TotalObligationAmount is exactly zero; any other value
        // throws.
        if (logic.TotalObligationAmount != 0)
        {
            throw new MessageException("支付已完成，不能结账！");
        }
        new OrderBusiness(db);
        await SettleConsumptionAsync(logic, param.OperatorId, param.OperatorName, db);
        if (param.PrintSettleBill)
        {
            await PrintSettleBillAsync(logic, db);
        }
    }

    private async Task OrderAndCheckoutHandleAsync(CheckoutParamVModel param, ConsumptionLogic logic, SqlSugarClient db)
    {
        if (logic.OrderItems.IsNullOrEmpty())
        {
            throw new MessageException("未存在商品，不能结账！");
        }
        if (logic.TotalObligationAmount != 0)
        {
            throw new MessageException("支付已完成，不能结账！");
        }
        new OrderBusiness(db);
        // The consumption is saved, then only the cart items are ordered by their GroupUniFlag
        // keys, with sale-out checks and kitchen bill printing on.
        await SaveConsumptionAsync(logic, db);
        await OrderDishAsync(logic, new OrderDishParam
        {
            CheckSaleout = true,
            IsCrossDish = true,
            PrintKitBill = true,
            OperatorId = param.OperatorId,
            OperatorName = param.OperatorName,
            GroupUniKeys = logic.GetShopCartItems().Select(t => t.GroupUniFlag).ToList(),
            IsOrderDish = true
        }, db);
        // Amounts are recalculated after ordering so settlement uses the totals that include the
        // newly ordered dishes.
        logic.CalcConsumptionAmount(false, false, false, false);
        await SettleConsumptionAsync(logic, param.OperatorId, param.OperatorName, db);
        if (param.PrintSettleBill)
        {
            await PrintSettleBillAsync(logic, db);
        }
        // Cart fees are saved only after settlement, and only when at least one exists.
        if (logic.OrderFees.Any(t => t.IsShopCart))
        {
            await SaveOrderFeesAsync(logic, db, true);
        }
    }

    private async Task CheckoutSuccessHandleAsync(ConsumptionLogic logic)
    {
        // The consumption is released by its Id before its number is called.
        ReleaseConsumption(logic.Consumption.Id);
        await CallNumber(logic);
    }
}
