/*
 * Turns a stored third-party takeout order into a POS consumption and settles it. A decider built
 * from the order's JSON supplies the consumption and order rows, which are saved first. The
 * decider is then reloaded from the database by consumption id, and the order's dishes, promotions
 * and ordering step are applied to it. Package and box fees become fee rows, and a payment row is
 * written as already paid. The takeout record is linked to the new POS order and the unit of work
 * is committed. Sync, voice and notification steps run only after the commit.
 */
using ClientBusiness.Enums.ThirdPlatform;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using Flurl;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.NotifyMsg;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform;
using DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeout;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;

namespace DALLALIN.RMS.Business.Services;

public partial class ConsumptionService
{
    /// <summary>
    /// Every write goes through one SqlSugar client taken from ThirdTakeoutBusiness over dbTran.
    /// Returns the new main POS order id, or 0 when the record is null or already has a POS order.
    /// </summary>
    public async Task<long> AcceptThirdTakeoutOrder(SqlSugarClient dbTran, TpThirdTakeoutOrderInfo thirdTakeoutOrderInfo)
    {
        BaseService.BuildServieContext();
        var thirdTakeoutBusiness = new ThirdTakeoutBusiness(dbTran);
        var db = thirdTakeoutBusiness.GetDb();

        // Stays MeituanWaimai unless the platform switch below matches Eleme, so any other
        // platform value is handled as Meituan.
        var orderSource = OrderSourceType.MeituanWaimai;

        // Every write through db until Commit below belongs to this unit of work. If an exception
        // escapes before Commit, the using disposes it without committing.
        using var unitOfWork = db.CreateContext(db.Ado.IsNoTran());

        if (thirdTakeoutOrderInfo == null)
        {
            LogUtil.Warn("外卖订单不存在");
            return 0;
        }

        // PosOrderId is only filled in near the end of this method, so this check makes a second
        // call for the same record return 0 instead of creating a duplicate consumption.
        if (thirdTakeoutOrderInfo.PosOrderId > 0)
        {
            LogUtil.Warn($"外卖订单[{thirdTakeoutOrderInfo.Id}]已经生成pos订单[{thirdTakeoutOrderInfo.PosOrderId}]");
            return 0;
        }

        // The deserialized model is the only source used below for fees, promotions, order
        // amounts, the day sequence number and payment data.
        var thirdTakeoutOrderModel = JsonConvert.DeserializeObject<ThirdTakeoutOrderInfoModel>(thirdTakeoutOrderInfo.OrderInfoJson);
        //促销手段号
        var promotionCode = PromotionCode.WaimaiPromotion;
        // The platform picks both the order source and the voucher promotion code. The same pair
        // is used later to choose the payment account type.
        switch ((ThirdPlatformType)thirdTakeoutOrderInfo.ThirdPlatformType)
        {
            case ThirdPlatformType.MeiTuanWaimai:
                orderSource = OrderSourceType.MeituanWaimai;
                promotionCode = PromotionCode.WaimaiPromotion; //外卖代金券
                break;
            case ThirdPlatformType.ElemeWaimai:
                orderSource = OrderSourceType.ELeMeWaimai;
                promotionCode = PromotionCode.WaimaiPromotionEleme; //饿了么外卖代金券
                break;
        }

        var staffId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;

        var decider = CreateOrderDecider(orderSource, thirdTakeoutOrderModel);

        var consumption = decider.Consumption;

        // The serial number is set on the decider's consumption before conversion, so the saved
        // consumption rows carry it.
        consumption.SerialNumber = await new OrderSerialNumBusiness(db).GenConsumptionSerialNumber().ConfigureAwait(false);
        //保存消费、订单
        var consumptionInfo = ConvertToConsumption(decider);
        var ormOrders = ConvertToOrders(decider);
        // Storageable inserts or updates by primary key. The consumption must be stored here
        // because it is reloaded by id further down.
        db.Storageable(consumptionInfo).ExecuteCommand();
        db.Storageable(ormOrders).ExecuteCommand();

        //将外卖订单项转化为pos订单项
        var (thirdTakeoutOrderItems, thirdTakeoutOrderMemo, thirdTakeoutOrdeSetmeals) = ConvertOrderItem(decider, thirdTakeoutOrderModel);
        var dishParams = thirdTakeoutOrderItems
            .Concat(thirdTakeoutOrderMemo)
            .Concat(thirdTakeoutOrdeSetmeals)
            .ToList();

        //费用转消费
        foreach (var orderFee in thirdTakeoutOrderModel.OrderFees)
        {
            // Only package and box fees become fee rows, mapped to PackagingFee and CustomerFee.
            // Any other fee type in OrderFees, such as delivery, is not turned into a fee row.
            if (orderFee.FeeType == ThirdTakeoutOrderFeeType.PackageFee)
            {
                var posOrderFee = new PosOrderFeeInfo
                {
                    BrandId = decider.Consumption.BrandId,
                    BusinessDate = decider.Consumption.BusinessDate,
                    ConsumptionId = decider.Consumption.Id,
                    ConsumptionSerialNumber = decider.Consumption.SerialNumber,
                    FeeType = (int)OrderFeeType.PackagingFee,
                    Id = SnowFlakeUtil.GetId(),
                    OrderId = decider.Consumption.MainOrderId,
                    OrgId = decider.Consumption.OrgId,
                    PromoExtra = string.Empty,
                    ShopCode = decider.Consumption.ShopCode,
                    ShopName = decider.Consumption.ShopName,
                    FeeTypeName = OrderFeeType.PackagingFee.GetDescription(),
                    OriginAmount = orderFee.FeeAmount,
                    StatusCode = 1
                };
                await thirdTakeoutBusiness.CreateAsync(posOrderFee).ConfigureAwait(false);
            }

            //餐盒费
            if (orderFee.FeeType == ThirdTakeoutOrderFeeType.BoxFee)
            {
                var posOrderFee = new PosOrderFeeInfo
                {
                    BrandId = decider.Consumption.BrandId,
                    BusinessDate = decider.Consumption.BusinessDate,
                    ConsumptionId = decider.Consumption.Id,
                    ConsumptionSerialNumber = decider.Consumption.SerialNumber,
                    FeeType = (int)OrderFeeType.CustomerFee,
                    Id = SnowFlakeUtil.GetId(),
                    OrderId = decider.Consumption.MainOrderId,
                    OrgId = decider.Consumption.OrgId,
                    PromoExtra = string.Empty,
                    ShopCode = decider.Consumption.ShopCode,
                    ShopName = decider.Consumption.ShopName,
                    FeeTypeName = OrderFeeType.CustomerFee.GetDescription(),
                    OriginAmount = orderFee.FeeAmount,
                    PromoAmount = 0,
                    TotalPromoAmount = 0,
                    StatusCode = 1,
                    CreatedBy = ServiceContext.Current?.User?.StaffId ?? 0L,
                    CreatedOn = RMSDateTime.Now,
                    ModifiedOn = RMSDateTime.Now,
                    CreatedName = ServiceContext.Current?.User?.DisplayName ?? "",
                };
                await thirdTakeoutBusiness.CreateAsync(posOrderFee).ConfigureAwait(false);
            }
        }

        // Rebuilds the decider from the stored consumption, so the remaining steps work on
        // persisted data rather than the in-memory decider used for conversion.
        var consumptionDecider = await ConsumptionService.CreateConsumptionLogicByConsumptionId(consumptionInfo.Id, db);
        decider = consumptionDecider;

        //类似购物车结构加菜
        decider.AddToShopCart(dishParams);

        //自动促销
        if (thirdTakeoutOrderModel.Order.MerchantIncomeAmount != 0)
        {
            // 商家实收=费用合计原价 + 打包费(餐盒费) - 商家承担优惠
            var totalPromoAmount = thirdTakeoutOrderModel.Order.TotalOriginAmount -
                                   thirdTakeoutOrderModel.Order.MerchantIncomeAmount -
                                   thirdTakeoutOrderModel.Order.DeliveryFeeAmount;
            //使用代金券
            decider.CreateThirdTakeoutPromo(new ThirdTakeoutPromoParamVModel
            {
                PromoCode = promotionCode,
                Amount = totalPromoAmount
            });
            // Each promotion the decider now holds is copied to a POS promo row and saved as
            // already in effect.
            if (!decider.ConsumptionPromos.IsNullOrEmpty())
            {
                foreach (var consumptionPromoData in decider.ConsumptionPromos)
                {
                    var posOrderFeeInfo = consumptionPromoData.CopyFrom<PosConsumptionPromoInfo>();
                    posOrderFeeInfo.StatusCode = (int)PosConsumptionPromoStatus.已生效;
                    thirdTakeoutBusiness.Create(posOrderFeeInfo);
                }
            }
        }
        else if (thirdTakeoutOrderModel.Order.MerchantIncomeAmount == 0 && thirdTakeoutOrderModel.OrderPromos.Count > 0)
        {
            foreach (var promo in thirdTakeoutOrderModel.OrderPromos)
            {
                decider.CreateThirdTakeoutPromo(new ThirdTakeoutPromoParamVModel
                {
                    PromoCode = promotionCode,
                    Amount = promo.PromoAmount
                });
                if (!decider.ConsumptionPromos.IsNullOrEmpty())
                {
                    foreach (var consumptionPromoData in decider.ConsumptionPromos)
                    {
                        var posOrderFeeInfo = consumptionPromoData.CopyFrom<PosConsumptionPromoInfo>();
                        posOrderFeeInfo.StatusCode = (int)PosConsumptionPromoStatus.已生效;
                        thirdTakeoutBusiness.Create(posOrderFeeInfo);
                    }
                }
            }
        }

        //下单
        await OrderDish(decider, new OrderDishParam
        {
            IsOrderDish = true, //是否是下单加菜
            CheckSaleout = false, //不检查沽清，提示
            IsCrossDish = true, //可以超出菜品库存
            PrintKitBill = false, //不打厨单
            PrintTableBill = false, //不打餐单
            GroupUniKeys = decider.OrderItems.Select(c => c.UniKey).ToList(),
            OperatorId = ServiceContext.Current?.User?.StaffId ?? 0,
            OperatorName = ServiceContext.Current?.User?.LoginName ?? "",
        }, db);

        #region 构建支付方式

        var paymentPatternInfo = GetPaymentPatternInfo();

        #endregion
        //构建支付信息
        var paySaleParam = new ThirdTakeoutPayParamVModel
        {
            Amount = thirdTakeoutOrderModel.Payment.PaidAmount,
            OperatorId = ServiceContext.Current?.User?.StaffId ?? 0,
            OperatorName = ServiceContext.Current?.User?.UserName
        };

        // The online account type follows the order source, so Meituan and Eleme payments are
        // booked to separate accounts.
        PosConsumptionPayInfo paymentInfo;
        switch (orderSource)
        {
            case OrderSourceType.MeituanWaimai:
                paymentInfo = await CreatePaymentInfo(paymentPatternInfo, decider.Consumption, paySaleParam, OnlinePaymentAccountType.THIRD_TAKEOUT_MEITUAN);
                break;
            case OrderSourceType.ELeMeWaimai:
                paymentInfo = await CreatePaymentInfo(paymentPatternInfo, decider.Consumption, paySaleParam, OnlinePaymentAccountType.THIRD_TAKEOUT_ELEME);
                break;
            default:
                paymentInfo = null;
                break;
        }

        if (paymentInfo == null)
        {
            throw new MessageException("无法识别外卖来源");
        }

        paymentInfo.IsReconciliation = 1;
        
        // 1.优惠后实值
        if (thirdTakeoutOrderModel.Order.MerchantIncomeAmount == 0)
        {
            paymentInfo.PaidAmount = paySaleParam.Amount;
            paymentInfo.PaidPromoAmount = paySaleParam.Amount;
            paymentInfo.PaidIncomeAmount = 0;           
        }
        else
        {
            // Otherwise the payment is capped at what the consumption still owes. Example:
            // obligation 40 and platform paid 45 gives 40 paid, 0 promotion and 40 income.
            paymentInfo.PaidAmount = paymentInfo.PaidIncomeAmount = Math.Min(decider.TotalObligationAmount, paySaleParam.Amount);
            paymentInfo.PaidPromoAmount = 0;
            paymentInfo.PaidIncomeAmount = paymentInfo.PaidAmount - paymentInfo.PaidPromoAmount;
        }
        
        //外卖是已经支付好的就直接变成已结算
        paymentInfo.PayStatus = ((int)PosConsumptionPayStatus.primary_key_SUCCESS);
        // Falls back to DateTime.MinValue when the platform gave no payment success time.
        paymentInfo.SuccessTime = thirdTakeoutOrderModel.Payment?.SuccessTime ?? DateTime.MinValue;

        thirdTakeoutBusiness.Create(paymentInfo);


        // Links the takeout record to the consumption and main order. The PosOrderId saved here is
        // what the guard at the top checks on later calls.
        thirdTakeoutOrderInfo.ConsumptionId = consumptionInfo.Id;
        thirdTakeoutOrderInfo.ConsumptionSerialNumber = consumptionInfo.SerialNumber;
        thirdTakeoutOrderInfo.PosOrderId = decider.MainOrder.Order.Id;
        await db.Storageable(thirdTakeoutOrderInfo).ExecuteCommandAsync();
        
        // Sync is triggered on the same db before Commit, so it takes part in this unit of work.
        await TriggerConsumptionSync(consumptionInfo.Id, db);
        unitOfWork.Commit();

        // These post-commit steps, along with the voice prompt below, run only after the data is
        // committed.
        await AfterDbExecute(db);
        SendUploadConsumptionNotify();
        //语音播报
        var thirdPlatformType = GetThirdTakeoutPlaftorm(orderSource);
        ClientBusinessDelegate.PlayVoice?.Invoke($"您有一笔新的{thirdPlatformType}订单", 1, true);

        // A failure while adding the in-app message is logged and swallowed, so the committed
        // order is still returned.
        try
        {
            NotifyMsgService.AddNotifyMsg(new NotifyMsgVModel
            {
                Content = $"您有一笔{thirdPlatformType}(单号#{thirdTakeoutOrderModel.Order.ThirdDaySeq})订单，请及时处理！",
                NotifyMsgLevel = (int)NotifyMsgLevel.一般,
                NotifyMsgType = (int)NotifyMsgType.第三方外卖,
                RelationData = JsonConvert.SerializeObject(new ThirdTakeoutDataNoteVModel { ConsumptionId = consumptionInfo.Id, ThirdTakeoutId = thirdTakeoutOrderInfo.ThirdOrderId }),
                TargetId = ShopConfig.Instance.OrgId
            });
            ClientBusinessDelegate.NoticeRefreshMsg?.Invoke();
        }
        catch (Exception exception)
        {
            LogUtil.Error("添加外卖消息通知错误", exception);
        }

        // This is the main order id of the reloaded decider, stored on the takeout record above.
        return thirdTakeoutOrderInfo.PosOrderId;
    }
}
