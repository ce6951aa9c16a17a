/*
 * Builds the receivable order. It clears item discounts, rounding, coupons and member payments,
 * then processes the order from start to end with the logic's options and card. It then computes
 * rounding and records the main order as the CreateOrder settlement snapshot. A separate exception
 * type carries a numeric code along with its message.
 */
using System.Linq.Expressions;
using DALLALIN.RMS.Business.Common;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// 创建或编辑应收订单
    /// （初始化、整订单：优惠、结账卡、计算总金额）
    /// </summary>
    public async Task CreateOrder_Kv2(ConsumptionLogic logic,
        SqlSugarClient db)
    {
        // Clearing first keeps results from an earlier pass out of this calculation.
        logic.OrderItems.ForEach(a =>
        {
            a.DiscountInfo = null;
            a.RoundPayPriceInfo = null;
            a.UseCouponDataList = [];
            a.MemberPayInfos = [];
        });

        //订单创建，支付所有
        await _ProcessOrder(a => a.Start(), a => a.End(), logic, logic.Optioinal, logic.CardInfo, db);
        //凑整
        logic.MainOrder.RoundAmountData = await consumptionPayModelRoundingService.ProcessMethod(logic, db);

        logic.SettlementProcesses.Add((int)LogicSettlementProcess.CreateOrder, new ConsumptionModel(logic.MainOrder));
    }

    public class QuantityTooLargeException(string message, int code = 0) : Exception(message)
    {
        /// <summary>
        /// Code is 0 unless one is given.
        /// </summary>
        public int Code { get; } = code;
    }
}
