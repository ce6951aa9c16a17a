/*
 * Recalculates an order's received amount after a group-buy voucher reconciliation. Inside one
 * database context it reloads the order's logic, removes promo rows tied to a reconciled payment,
 * triggers a consumption sync on the same db and commits, and only then sends the upload
 * notification.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Polly;
using DALLALIN.RMS.Common;
using System.IO.Compression;
using Microsoft.IdentityModel.Tokens;
using System.Transactions;
using Azure.Core;
using System.Collections.Concurrent;
using EnumExtension = DALLALIN.RMS.Common.Extends.EnumExtend.EnumExtension;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business.Services;

/// <summary>
/// 订单结算
/// </summary>
public partial class ConsumptionService
{
 
    #region 对账

    public async Task ConsumptionReconciliation(PosConsumptionInfo consumption, PosConsumptionPayInfo payInfo)
    {
        LogUtil.Info($@"收到团购券对账，订单{consumption.SerialNumber}重新计算实收");
        var dal = new OrderBusiness();
        var db = dal.GetDb();
        // A new transaction is started only when the connection has none open, so a caller's
        // existing transaction is reused.
        using (var tran = db.CreateContext(isTran: db.Ado.IsNoTran()))
        {
            var consumptionLogic = await GetConsumptionLogicByConsumptionId(consumption.Id);
            if (payInfo.IsReconciliation == (int)YNEnum.Y)
            {
                // Promo rows store the payment id as a string in ActivityUniqueId, so the id is
                // converted before matching.
                string strPayId = "" + payInfo.Id;
                await dal.DeleteAsync<PosConsumptionPromoInfo>(t =>
                    t.ConsumptionId == consumption.Id && t.ActivityUniqueId == strPayId);
            }
            await TriggerConsumptionSync(consumptionLogic.Consumption, db).ConfigureAwait(false);
            tran.Commit();
        }
        // Sent after the using block, so it runs only once Commit has returned without throwing.
        SendUploadConsumptionNotify();
    }

    #endregion

}
