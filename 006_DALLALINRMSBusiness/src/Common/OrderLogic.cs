/*
 * Writes the side records of a settled consumption from a ConsumptionLogic: the consumption's card
 * fields and balance-log source amounts, member card balance and count changes, order commit
 * details, and promotion modification records. Each method takes an optional SqlSugarClient so the
 * caller can run it on its own connection or transaction. SaveOrderCommitDetail reads
 * logic.IsOperationOrderLog and the snapshot stored under LogicSettlementProcess.Start, so both
 * must be set before it runs. Amounts are converted into card units by dividing by an exchange
 * rate, and a rate of 0 leaves the amount as it is.
 */
using System.Linq.Expressions;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using SqlSugar;
using ConsumptionService = DALLALIN.RMS.Business.Services.ConsumptionService;

namespace DALLALIN.RMS.Business.Common;



public partial class OrderLogic(OrderBusiness orderBiz):IOrderLogic
{
    /// <summary>
    /// Copies the chosen card onto the consumption. When the order has both a stored-value card
    /// payment and a current card, it rewrites the matching balance log's SourceAmount in card
    /// units.
    /// </summary>
    public async Task SaveCard(ConsumptionLogic logic, PayOptionLogicModel vm, SqlSugarClient db = null)
    {
        var consumption = logic.Consumption;
        var consumptionCard = logic.CardInfo;
        var consumptionCardFirst = logic.CardInfos.FirstOrDefault();
        if (consumptionCardFirst != null)
        {
            // A single card whose IsCardNo is set records its CardNo. With several cards, or when
            // IsCardNo is false, the first card's face number is used.
            consumption.CardNumber = logic.CardInfos.Count == 1 && consumptionCardFirst.IsCardNo
                ? consumptionCardFirst.CardNo
                : consumptionCardFirst.CardFaceNo;
            consumption.CardClassName = consumptionCardFirst.CardClassInfo.Name;
            consumption.CardClassType = consumptionCardFirst.CardClassInfo.StyleCode;
        }

        consumption.CardId = consumptionCard?.Id;
        // Only the first stored-value card payment counts; with none, MemberBalance becomes 0.
        var memberBalance = logic.MemberPaySource.FirstOrDefault(a => a.PayTypeCode == (int)BasePayTypeCode.StoreValueCard);
        consumption.MemberBalance = memberBalance?.PayAmount ?? 0;
        // CardExtra is created when missing, so BulkConsumption below has an object to write into.
        if (consumption.CardExtra == null)
            consumption.CardExtra = new();
        // With more than one card, every card's consumption info is kept in
        // CardExtra.BulkConsumption.
        if (logic.CardInfos.Count > 1)
            consumption.CardExtra.BulkConsumption = logic.CardInfos.Select(a => a.ToCardConsumptionInfo()).ToList();

        if (memberBalance != null && consumptionCard != null)
        {
            //尝试处理是否多卡支付
            var log = await MemberCardBalanceLogDal.GetFirstAsync(a =>
                a.PayOrdersId == memberBalance.PosOrderId && a.DetailId == consumptionCard.Id,
                db ?? MemberCardBalanceLogDal.GetDb());
            // With no log for this payment order and card, nothing is updated.
            if (log != null)
            {
                // The rate for this card from CardExtra is used first; when that lookup gives
                // null, the consumption-wide rate is used.
                var exChangeRate = consumption.CardExtra?.GetExchangeRateByCardId(consumptionCard.Id) ??
                                   consumption.GetExchangeRate();
                // Example: Amount 100 at rate 2 gives SourceAmount 50; a rate of 0 copies Amount
                // unchanged.
                log.SourceAmount = exChangeRate == 0 ? log.Amount : log.Amount / exChangeRate;
                await MemberCardBalanceLogDal.UpdateAsync(log, db);
            }
        }
    }

    /// <summary>
    /// 保存会员卡的余额支付
    /// </summary>
    public async Task SaveMemberBalance(ConsumptionLogic logic, PosMemberPayment pos,
        SqlSugarClient db = null)
    {
        // Nothing is written unless there is both a current card and a payment record.
        if (logic.CardInfo == null || pos == null) return;
        // The logic's CardId takes priority over the consumption's. The first non-null one is the
        // card that is charged, and if both are null the method throws.
        List<long?> cardIds =
        [
            logic.CardId,
            logic.Consumption.CardId
        ];

        //处理余额的情况下，比如获取礼券的，和存值取次卡，需要加上余额，次卡取当前变动余额

        var cardId = cardIds.FirstOrDefault(a => a != null);
        if (cardId == null)
            throw new MessageException("结付时，未找到会员卡，无法进行会员卡余额扣除操作！");

        var changFaceAmount = 0m;
        // The card is read before any change so its balance can be compared with the one read
        // after the update.
        var card = await MemberCardDal.GetById(cardId.Value, db);

        //用来处理同一会员卡的多次付款的运行变量,参与流水的原始金额的计算
        var exChangeRateTotal = logic.Consumption.CardExtra?.GetExchangeRateByCardId(cardId: cardId.Value) ??
                                logic.Consumption.GetExchangeRate();
        var basePayTypeCodes = BasePayTypeCodeExtention.GetMemberCardTypes();
        // Sums this card's member-card-type payments in card units, dividing each PayAmount by its
        // own rate unless that rate is 0. Example: 60 at rate 2 plus 40 at rate 0 gives 30 + 40 =
        // 70.
        var szCardNumber = logic.MemberPaySource.Where(a => a.CardId == cardId &&
                                                            basePayTypeCodes.Contains(a.PayTypeCode)).Sum(
            a => a.ExchangeRate == 0 ? a.PayAmount : a.PayAmount / a.ExchangeRate);
        changFaceAmount = szCardNumber;

        // Counts the card units used by the items: CardNumber × CardUnitQuantity per item, with
        // nulls counted as 0. Example: items 2×1 and 1×3 give 5.
        var tmpCaAmount =
            logic.OrderItems.Sum(a => a.CardNumber.GetValueOrDefault() * a.CardUnitQuantity.GetValueOrDefault());
        //计算次余额变动（参数实现加次卡的加动态计算扣次）
        if (changFaceAmount != 0 && exChangeRateTotal != 0)
        {
            // The summed amount is divided again by the card's overall rate, unless either value
            // is 0.
            changFaceAmount /= exChangeRateTotal;
        }


        var memberPayAmount = pos == null ? 0 : pos.TotalAmount;
        var totalCouponTotalAmount = 0m;


        // The payment row for this payment record and card supplies the rate. Without such a row,
        // or when its rate is 0, the card's overall rate is used.
        var item = logic.MemberPaySource.FirstOrDefault(a =>
            a.PayOrderDetailPid == pos.Id && a.CardId == cardId);
        var exChangeRate = item == null || item.ExchangeRate == 0
            ? exChangeRateTotal
            : item.ExchangeRate;

        memberPayAmount -= totalCouponTotalAmount;

        // A rate of 0 becomes 1, so the division below cannot fail and leaves the amount
        // unchanged.
        if (exChangeRate == 0)
            exChangeRate = 1m;

        //会员卡[储值卡 || 计次卡]变动余额：【会员卡面值】或【会员卡次数】
        var memberCardBalanceAmount = memberPayAmount / exChangeRate;
        // The update carries Balance as the negated charge in card units, SurplusDegree as minus
        // (units used minus the summed amount), and UsageDegree as the units used. Example: a
        // charge of 100 at rate 1, 3 units and a summed amount of 0 give -100, -3 and 3.
        var tmp = new MemberCardSzTcjnUpdate()
        {
            Balance = -memberCardBalanceAmount,
            SurplusDegree = (tmpCaAmount - changFaceAmount) * -1,
            UsageDegree = tmpCaAmount
        };

        //消费金额没有变化
        if (memberPayAmount == 0 && logic.Consumption.ConsumptionState == 1)
            return;


        // When the payment is 0 and ConsumptionState is 1, the method has already returned, so no
        // log or card change is written. The balance log is written before the card is changed,
        // using the current user and the payment's trade number and id.
        await MemberCardBalanceLogDal.SaveMemberCardBalanceLog(logic.Consumption, memberCardBalanceAmount,
            logic.CardInfo, UserSession.CurrentUser.Id, pos.TradeNo, pos.Id, db);

        await MemberCardDal.ChangeMemberCardSzTcjn(cardId.Value, tmp, db);
        // The card is re-read after the update. If its balance dropped below the balance expected
        // after the change, the drop is logged and a corrective balance change is applied.
        var card1 = await MemberCardDal.GetById(cardId.Value);
        // The expected balance is the pre-update balance minus the charge. Example: 500 − 100 =
        // 400, so a re-read balance of 380 triggers the log and the correction below.
        if (card.Balance - memberCardBalanceAmount > card1.Balance)
        {
            // The message holds the card's id, balance and counts from before and after the
            // update.
            var sbStr =
                $"DALLALIN.RMS.Business .Dals.MemberCardDal" +
                $"查询会员卡集合[{string.Join(",", card)}][{JsonHelper.ToJson(new { card.Id, card.Balance, card.SurplusDegree, card.UsageDegree })}]" +
                $"生成出结账单;查询结账单卡:存储值卡操作客消发生卡值丢失[{JsonHelper.ToJson(new { card1.Id, card1.Balance, card1.SurplusDegree, card1.UsageDegree })}]";

            GCommon.Logger.Error(sbStr);
            GCommon.Logger.Error($"DALLALIN.RMS.Business.Services.ConsumptionService.SaveMemberBalance 尝试自动纠正该问题;");
            await MemberCardDal.ChangeMemberCardSzTcjn(routeService.Data.CardBalanceChange(card, card1), db);
        }
    }

    /// <summary>
    /// 是否操作订单日志
    /// </summary>
    public async Task<bool> IsOperationOrderLogAsync(ConsumptionLogic logic, SqlSugarClient db = null)
    {
        // An order without items never needs a log.
        if (logic.MainOrder.OrderItems.Count == 0) return false;
        // Only the first source order that is a consumption order with status 1 is compared; when
        // there is none, the result is false.
        var sourceMainOrder = logic.SourceOrders.FirstOrDefault(a => a.OrderType == (int)OrderTypeCode.Consumption && a.StatusCode == 1);
        // When promotions are applied automatically, the result is true only if quantity, number,
        // cost, price, discount rate, rounding, the order-level payment total (payments with no
        // OrderDetailId), the card or the card balance differs.
        if (sourceMainOrder != null)
        {
            // Without automatic promotions, any matching source order means a log is due.
            if (!logic.IsAutoUsePromos)
                return true;

            //金额或数量有变动
            return
                sourceMainOrder.Quantity != logic.MainOrder.Order.Quantity ||
                sourceMainOrder.Number != logic.MainOrder.Order.Number ||
                sourceMainOrder.TotalCost != logic.MainOrder.Order.TotalCost ||
                sourceMainOrder.TotalPrice != logic.MainOrder.Order.TotalPrice ||
                sourceMainOrder.DiscountRate != logic.MainOrder.Order.DiscountRate ||
                sourceMainOrder.RoundingAmount != logic.MainOrder.Order.RoundingAmount ||
                sourceMainOrder.TotalAmount !=
                logic.MainOrder.OrderPayments.Where(a => a.OrderDetailId == null).Sum(a => a.TotalAmount) ||
                //会员卡变动
                sourceMainOrder.VipCardId != logic.MainOrder.Order.VipCardId ||
                sourceMainOrder.CardBalance != logic.MainOrder.Order.CardBalance;
        }
        return false;
    }

    /// <summary>
    /// Builds one commit detail from the current items. When an order log is due, the commit
    /// history of the starting snapshot goes in front of it, and all of them are saved against the
    /// consumption.
    /// </summary>
    public async Task SaveOrderCommitDetail(ConsumptionLogic logic, SqlSugarClient db = null)
    {
        // Missing dates, and all dates of items with Id 0, are written as 1900-01-01.
        var defaultDateTime = new DateTime(1900, 1, 1);
        // Items with Id 0 get zero amounts, empty lists and blank texts. Other items take their
        // converted amounts and their package detail's staff, class and time settings. When
        // ConvertPackageDetailInfo is null those fields are null and the dates fall back to
        // 1900-01-01.
        var oriItems = logic.OrderItems.Select(a => new OrderCommitProductDetailVm
        {
            UnitQuantity =
                a.Id == 0 ? 0 : a.ConvertUnitQuantity,
            CardAmount = a.Id == 0 ? 0 : a.ConvertCardAmount,
            GiftAccountAmount = a.Id == 0 ? 0 : a.ConvertGiftAmount,
            CipherStatus = 0,
            OrderDetailId = a.Id,
            CardId = a.Id == 0 ? 0 : a.ConvertCardInfo?.Id,
            KitId = a.Id == 0 ? 0 : a.ConvertPackageDetailInfo?.Id,
            ProductId = a.ProductInfo.Id,
            ProductNo = a.Id == 0 ? "" : a.ConvertPackageDetailInfo?.PackItemProductInfo.No,
            ProductName = a.Id == 0 ? "" : a.ConvertPackageDetailInfo?.PackItemProductInfo.Name,
            PromoterClassIds =
                a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.PromotionClassIds,
            PromoterClassNames =
                a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.PromotionClassNames,
            PromoterIds =
                a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.PromotionStaffIds,
            PromoterNames =
                a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.PromotionStaffNames,
            TechClassIds = a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.ServiceClassIds,
            TechClassNames =
                a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.ServiceClassNames,
            TechIds = a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.ServiceStaffIds,
            TechNames =
                a.Id == 0 ? [] : a.ConvertPackageDetailInfo?.OrderExtractionSetting.ServiceStaffNames,
            StartPerformDate =
                a.Id == 0 ? defaultDateTime : a.ConvertPackageDetailInfo?.StartUsingTime ?? defaultDateTime,
            EndPerformDate =
                a.Id == 0 ? defaultDateTime : a.ConvertPackageDetailInfo?.EndUsingTime ?? defaultDateTime,
            CreateTime = a.Id == 0 ? defaultDateTime : RMSDateTime.Now,
        }).ToList();

        // With no items, nothing is written.
        if (oriItems.Count > 0)
        {
            var defaultOrderCommitDetail = new OrderCommitDetailVm
            {
                CreateUserId = UserSession.CurrentStaff.Id,
                CreateUserName = UserSession.CurrentUser.Name,
                DetailType = 1,
                TimingId = 0,
                TimingClassId = 0,
                OrderNo = logic.MainOrder.Order.OrderNo,
                ConsumptionId = logic.MainOrder.Order.ConsumptionId,
                DeviceSn = UserSession.CurrentDevice.DeviceSN,
                StartDate = logic.MainOrder.Order.ConsumptionInfo?.StartTime ?? defaultDateTime,
                EndDate = logic.MainOrder.Order.ConsumptionInfo?.ClosedTime ?? defaultDateTime,
                OrderType = logic.MainOrder.Order.OrderType,
                Source = OrderDetailSource.POS,
                Items = oriItems,
                ProcessKey = Guid.NewGuid().ToString("N"),
            };

            // The value stored under LogicSettlementProcess.Start must be a FullOrderVm, or the
            // cast throws.
            var sourceFullOrderVm =
                (FullOrderVm)logic.SourceDatas[(int)LogicSettlementProcess.Start];
            var sourceOrderCommitDetailList = await GetOrderCommitList(sourceFullOrderVm);
            var dtoList = new List<OrderCommitDetailVm>();
            foreach (var item in sourceOrderCommitDetailList)
            {
                dtoList.Add(await item.MapToOrderCommitDetailVm());
            }

            // When no order log is due, the earlier history is dropped and only the new detail is
            // saved.
            if (!logic.IsOperationOrderLog)
            {
                dtoList = [];
            }

            // The new detail is always the last entry.
            dtoList.Add(defaultOrderCommitDetail);

            await orderCommitDetailService.CreateOrderCommitDetail(logic.MainOrder.Order.ConsumptionId, dtoList, [], db);
        }
    }

    /// <summary>
    /// Saves one modification record that compares the source orders with the recalculated order.
    /// It runs only when promotions are applied automatically and at least one source order exists.
    /// </summary>
    public async Task SaveModification(ConsumptionLogic logic, SqlSugarClient db = null)
    {
        if (!logic.IsAutoUsePromos)
            return;
        // GiftTotalAmount is rounded to 2 places with decimal Math.Round's default to-even rule,
        // e.g. 2.345 becomes 2.34.
        var sourceOrders = logic.SourceOrders.Select(a => new PosOrderInfo
        {
            ConsumptionId = a.ConsumptionId,
            OriginalId = a.Id,
            TotalAmount = a.TotalAmount,
            OrderNo = a.OrderNo,
            GiftMoneyAmount = Math.Round(a.GiftTotalAmount, 2),
            RealMoneyAmount = a.RealTotalAmount,
            VipDiscountAmount = 0M,
            InviteAmount = a.InviteAmount,
            InviteClassAmount = a.InviteClassAmount,
            TechAmount = a.TechAmount,
            TechClassAmount = a.TechClassAmount,
            DetailCount = (int)a.Quantity,
            CreatedOn = a.CreatedOn
        }).ToList();
        if (sourceOrders.Count == 0) return;
        var order = logic.MainOrder.Order;
        // Items are keyed by their ModificationHistory object, so two items that share one history
        // object make ToDictionary throw.
        var orders =
            logic.OrderItems.Where(a => a.ModificationHistory != null).ToDictionary(a => a.ModificationHistory,
                a => a);
        // The operator comes from the current staff; reason, audit, customer, source and
        // organisation fields are copied from the main order.
        var result = new PosModificationInfo
        {
            OperationerId = UserSession.CurrentStaff.Id,
            //操作人信息
            OperationerName = UserSession.CurrentStaff.Name,
            //变更原因是标记修改原因
            ModificationReason = order.ModificationReason,
            //审核人信息==记表配置是否需要审核，如果需要审核则修改为PENDING，否则修改为审核通过
            AuditStatus = order.AuditStatus,
            //审核时间需要审核才要传值
            AuditTime = order.AuditTime,
            CreatedOn = order.CreatedOn,
            //客户类型不为空PosService的CreateConsumption方法需考虑是否实现
            CustomerType = order.CustomerType,
            //客户id着客户选择客户类型判断
            CustomerId = order.CustomerId,
            //客户名称
            CustomerName = order.CustomerName,
            //请求类型之前字段不存在需客户区分调用来源
            RequestType = order.RequestType,
            //来源设备标识
            SourceDeviceSn = order.SourceDeviceSn,
            //来源终端code
            SourceTerminalId = order.SourceTerminalId,
            //基础门店权限依据
            OrgFatherId = order.OrgFatherId,
            //基础门店权限依据
            OrgSonType = order.OrgSonType,
            //POS端访问POS设置以连锁的配置
            PSetUp = order.PSetUp,
            OrderModificationDetail = new List<PosOrderInfo>
            {
                new()
                {
                    // The single detail carries the logic's recalculated totals: the original
                    // amount, the discounted amount before rounding and the final amount.
                    CardAmount = logic.CardAmount,
                    ConsumptionId = order.ConsumptionId,
                    CreatedOn = order.CreatedOn,
                    DetailCount = order.DetailCount,
                    GiftMoneyAmount = order.GiftMoneyAmount,
                    Id = 0,
                    InviteAmount = order.InviteAmount,
                    InviteClassAmount = order.InviteClassAmount,
                    ModifyAfterOriginalAmount = logic.OriginTotalAmount,
                    ModifyAfterDiscountedAmountBeforeRounding = logic.DiscountedAmount,
                    ModifyAfterDiscountedAmount = logic.TotalAmount,
                    OrderNo = order.OrderNo,
                    RealMoneyAmount = order.RealMoneyAmount,
                    TechAmount = order.TechAmount,
                    TechClassAmount = order.TechClassAmount,
                    TotalAmount = logic.TotalAmount,
                    VipDiscountAmount = order.VipDiscountAmount,
                    CustomerType = order.CustomerType,
                    CustomerId = order.CustomerId,
                    CustomerName = order.CustomerName,
                    RequestType = order.RequestType,
                    SourceDeviceSn = order.SourceDeviceSn ?? UserSession.CurrentDevice.DeviceSN,
                    SourceTerminalId = order.SourceTerminalId,
                    OrgFatherId = order.OrgFatherId,
                    OrgSonType = order.OrgSonType,
                    PSetUp = order.PSetUp
                }
            },
            OrderModificationInfo = orders.Keys.Distinct().Select(a =>
            {
                // A history entry with OriginId > 0 is matched to the source order of that id for
                // its before-amount; with no match, or OriginId ≤ 0, the before-amount is 0.
                var detail = a.OriginId > 0
                    ? sourceOrders.FirstOrDefault(t => t.OriginalId == a.OriginId)
                    : null;
                return new PosPayModifyHistoryInfo
                {
                    D = InitPayHistoryInfo(0),
                    M = InitPayHistoryInfo(a.OriId),
                    AfterModifyRealAmount = a.TotalAmount,
                    BeforeModifyRealAmount = detail?.TotalAmount ?? 0M,
                    UnitQuantity = a.UnitQuantity,
                    Number = a.Number,
                    Quantity = a.Quantity
                };
            }).ToList()
        };
        // Each detail is given result.Id before the save call.
        foreach (var modificationDetail in result.OrderModificationDetail)
            modificationDetail.PosModificationInfoId = result.Id;

        await modificationService.SavePosModificationInfo(result, db);
    }
}
