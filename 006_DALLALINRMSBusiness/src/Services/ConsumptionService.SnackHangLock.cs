/*
 * Locks a snack consumption to one device and terminal. It first calls the shared lock on the same
 * db client, then refuses if another device or terminal already holds a matching cart row, and
 * otherwise inserts a row holding the serialized amount logic.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消费单相关
    /// </summary>
    public partial class ConsumptionService
    {
        #region POS-订单锁定解锁
        /// <summary>
        /// 【快餐】订单锁定 <see cref="快餐松手买单"/>
        /// </summary>
        /// <param name="db"></param>
        /// <param name="consumptionId"></param>
        /// <param name="deviceSn"></param>
        /// <param name="terminalId"></param>
        /// <returns></returns>
        protected static async Task LockForSnackHangOrder(long consumptionId, string deviceSn, long terminalId, SqlSugarClient db)
        {
            // 加锁
            LockBusiness.LockForSnackHangOrder(db);

            var cartDal = new OrderBusiness(db);
            // A conflict is a row for this consumption with IsHang 0, OrderType 3 and StatusCode 1
            // whose device serial or terminal differs, so the same device and terminal pair never
            // blocks itself.
            var lockInfo = await cartDal.QueryFirstOrDefaultAsync<PosShopCartInfo>(t =>
                t.ConsumptionId == consumptionId &&
                t.IsHang == 0 &&
                t.OrderType == 3 &&
                t.StatusCode == 1 &&
                (t.DeviceSn != deviceSn || t.TerminalId != terminalId));
            if (lockInfo != null)
            {
                // Throwing here leaves the method before any row is written.
                throw new MessageException("该快餐订单正在其他设备操作中，请稍后再试");
            }
            // The amount logic is rebuilt from the stored consumption and serialized into the new
            // row's Content.
            var consumptionLogic = await CreateConsumptionLogicByConsumptionId(consumptionId, db, null);
            var content = ConsumptionLogic.SerializeAmountLogic(consumptionLogic);
            var holdConsumption = new PosShopCartInfo()
            {
                ConsumptionId = consumptionId,
                Content = content,
                CreatedOn = RMSDateTime.Now,
                DeviceSn = deviceSn,
                Id = SnowFlakeUtil.GetId(),
                IsHang = 0,
                LockStatus = 0,
                OrderType = 3,
                TerminalId = terminalId,
                StatusCode = 1
            };
            // The inserted row meets the conflict filter, so later lock attempts from any other
            // device or terminal are refused.
            cartDal.Create(holdConsumption);
        }
        #endregion
    }
}
