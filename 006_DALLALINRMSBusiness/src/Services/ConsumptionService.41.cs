using DALLALIN.RMS.Common;
using DALLALIN.RMS.Common.Exceptions;
using DALLALIN.RMS.Common.Extends;
using DALLALIN.RMS.Common.Log;
using DALLALIN.RMS.Common.SnowFlake;
using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Apis.Crm;
using DALLALIN.RMS.Business.Config;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure.Exceptions;
using DALLALIN.RMS.Business.PosDevSrv;
using DALLALIN.RMS.Business.Res.DataAccess;
using DALLALIN.RMS.Business.Res.Executes;
using DALLALIN.RMS.Business.Res.Services;
using DALLALIN.RMS.Models.Common;
using DALLALIN.RMS.Models.Entitys;
using DALLALIN.RMS.Models.ParamModel.Consumptions;
using DALLALIN.RMS.Models.ParamModel.ThirdPlatform.ThirdCoupon;
using DALLALIN.RMS.Models.RequestModel.Crm.CouponVerification;
using DALLALIN.RMS.Models.ResponseModel.Consumptions;
using DALLALIN.RMS.Models.ResponseModel.ThirdPlatform.ThirdCoupon;
using DALLALIN.RMS.Models.ViewModels;
using DALLALIN.RMS.Models.ViewModels.Crm.CouponVerification;
using DALLALIN.RMS.Models.ViewModels.OpenApi;
using DALLALIN.RMS.Models.ViewModels.PosDevices;
using DALLALIN.RMS.Models.ViewModels.Salepersons;
using DALLALIN.RMS.Models.ViewModels.Security;
using Newtonsoft.Json;
using DALLALIN.RMS.Models.ViewModels.ThirdpartyMaterial;
using SqlSugar;
using System.Resources;
using DALLALIN.RMS.Business.Res.DataAccess.Sugar;
using DALLALIN.RMS.Models.ViewModels.ThirdCouponAndVoucher;
using DALLALIN.RMS.Models.ResponseModel.WaiMai;
using DALLALIN.RMS.Models.RequestModel.WaiMai;
using System;
using DALLALIN.RMS.Business.Controllers.Consumptions.RequestModels;
using DALLALIN.RMS.Models.ParamModel.Prints;
using DALLALIN.RMS.Models.ResponseModel.ClientPos;
using DALLALIN.RMS.Business.Bis;
using static DALLALIN.RMS.Business.Bis.ConsumptionBiz;
using DALLALIN.RMS.Models.Print;
using static DALLALIN.RMS.Print.PrintUtils;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Consts;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using Flurl.Util;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common.Document.Xls;
using DALLALIN.RMS.Common.Functions;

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
            // An empty or null Tables list is rejected here, before any regrouping starts. Without
            // this check, Tables would hold only the main order and nothing would be joined to it.
            if (param.Tables.IsNullOrEmpty())
                throw new MessageException("联台参数错误！");

            // Forwards to the general GroupOrders overload with IsAddOrder set to true, so the
            // join is handled as adding tables to an existing group rather than forming a new one.
            // The main order is placed first in Tables, ahead of the added tables. For example,
            // main order M with added tables [A, B] gives [M, A, B]. The passed dbTran is handed
            // on unchanged, so when a caller supplies one the regrouping runs inside the caller's
            // transaction; when it is null, the overload receives null.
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
