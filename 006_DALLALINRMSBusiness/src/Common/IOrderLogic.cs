/*
 * Declares the settlement steps run for a consumption: card and stored-value balance records,
 * whether an order log is due, commit details and modification records, each optionally on a
 * caller-supplied SqlSugar client.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using SqlSugar;

namespace DALLALIN.RMS.Business.Common;

public interface IOrderLogic
{
    Task SaveCard(ConsumptionLogic logic, PayOptionLogicModel vm, SqlSugarClient db = null);
    Task SaveMemberBalance(ConsumptionLogic logic, PosMemberPayment pos,
        SqlSugarClient db = null);

    Task<bool> IsOperationOrderLogAsync(ConsumptionLogic logic, SqlSugarClient db = null);
    Task SaveOrderCommitDetail(ConsumptionLogic logic, SqlSugarClient db = null);
    Task SaveModification(ConsumptionLogic logic, SqlSugarClient db = null);
}
