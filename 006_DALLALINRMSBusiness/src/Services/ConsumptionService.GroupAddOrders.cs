/*
 * Front-desk order merging for adding orders: it checks that tables were given, then turns the
 * add-order parameters into a general merge request and hands it to the other GroupOrders
 * overload.
 */
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Infrastructure;
using Newtonsoft.Json;
using SqlSugar;
using System.Resources;
using System;
using static DALLALIN.RMS.Business.Bis.ConsumptionBiz;
using static DALLALIN.RMS.Print.PrintUtils;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using Flurl.Util;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费点菜逻辑类
    /// </summary>
    public partial class ConsumptionService
    {
        #region 并单

        /// <summary>
        /// 前台并单
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static async Task GroupOrders(GroupAddOrdersParamVModel param, SqlSugarClient? dbTran = null)
        {
            // A null or empty Tables list is rejected with a message exception before anything is
            // merged; MainOrder itself is not checked here.
            if (param.Tables.IsNullOrEmpty())
                throw new MessageException("联台参数错误！");

            // The main order is put first in the merged list, so MainOrder A with Tables [B, C]
            // becomes [A, B, C]. IsAddOrder is set to true, and dbTran is passed through
            // unchanged.
            await GroupOrders(new GroupOrdersParamVModel
            {
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                IsAddOrder = true,
                OperatorId = param.OperatorId,
                OperatorName = param.OperatorName,
                Tables = [param.MainOrder, .. param.Tables]
            }, dbTran);
        }
        #endregion
    }
}
