/*
 * Decides when a member card may pay for dishes and when a password is needed, records
 * stored-value, points, voucher and credit tenders on the shared OrderLogic, builds
 * subscription-message payloads, and revokes or refunds payments. When they record a tender, the
 * pay methods add a PaymentModeList entry and a receipt line and raise OtherAmount; credit writes
 * only to the credit receipt. Card and points payments then recompute the card asset and copy it
 * into CardInfo, throwing ExceptionWarn on failure. Revokes go through
 * RevokeManager.RevokeConsume. A refund clones the consumption record, walks its pay rows newest
 * first by payment type, and flags them revoked.
 */
using System.ComponentModel.Design;
using System.Data;
using Newtonsoft.Json;
using SqlSugar;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Enums;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {

        /// <summary>
        /// Returns the part of the order's item amount that the card type's consume rule does not
        /// allow to be paid by card. It returns 0 when there is no rule, when the rule has no dish
        /// limit, or when the rule lists no dishes. With an exclusion list, the result is the sum
        /// of ActualAmount over order items whose DishId is listed. With an inclusion list, it is
        /// ItemActualAmount minus that sum. Example: ItemActualAmount 100 and listed dishes
        /// totalling 30 give 30 under exclusion and 70 under inclusion.
        /// </summary>
        public decimal GetNotAllowCardPayDishAmount(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic = null)
        {
            // Callers may pass another ConsumptionLogic, such as one being built for a different
            // order; without one, the service's own order logic is used.
            logic ??= _orderLogic;
            // The rule is looked up in the in-memory cache by the card's type id, so
            // logic.CardInfo must be set before this is called.
            var rule = DataCache.Instance.GetCardTypeConsumeRuleByCardTypeId(logic.CardInfo.CardTypeId);
            if (rule == null)
            {
                return 0;
            }

            if (rule.ConsumeConfigVm.IsDishLimit)
            {
                if (rule.ConsumeConfigVm.IsExcludeDish)
                {
                    var amount = logic.Consumption.ItemActualAmount;
                    // The rule's dish ids go into a set, so each order item is matched by a
                    // constant-time lookup and duplicate rule rows collapse into one.
                    var dishes = DataCache.Instance.CardTypeConsumeRuleDishes.Where(x => x.CardTypeConsumeRuleId == rule.RuleId).Select(x => x.DishId).ToHashSet();
                    if (dishes.IsNullOrEmpty())
                    {
                        return 0;
                    }
                    // Excluded dishes are the part that may not be paid by card, so only their
                    // actual amounts are summed.
                    return logic.OrderItems.Where(x => dishes.Contains(x.DishId)).Sum(x => x.ActualAmount);
                }
                else
                {
                    var amount = logic.Consumption.ItemActualAmount;
                    var dishes = DataCache.Instance.CardTypeConsumeRuleDishes.Where(x => x.CardTypeConsumeRuleId == rule.RuleId).Select(x => x.DishId).ToHashSet();
                    if (dishes.IsNullOrEmpty())
                    {
                        return 0;
                    }
                    // In inclusion mode only the listed dishes may be paid by card, so the
                    // disallowed part is everything else: the item actual amount less the listed
                    // dishes' actual amounts.
                    return amount - logic.OrderItems.Where(x => dishes.Contains(x.DishId)).Sum(x => x.ActualAmount);

                }
            }

            return 0;
        }

        /// <summary>
        /// 储值卡支付判断是否需要检查密码
        /// </summary>
        /// <param name="payAmount">需要支付的金额</param>
        public bool CardPayNeedCheckPassword(decimal payAmount, out bool isFreeCheckAmountPay, out bool forceCheckMemberPwd)
        {
            // Both out flags start false, so a true return from the member-level check leaves them
            // false. isFreeCheckAmountPay marks a payment allowed without a password.
            // forceCheckMemberPwd marks a password demanded because the amount exceeds the free
            // limit.
            forceCheckMemberPwd = false;
            isFreeCheckAmountPay = false;
            // The member-wide asset rule from the cached member config is checked first, and when
            // it demands a password it wins over any card-type rule.
            if (UseMemberAssetNeedPassword(OrderLogic, out var unCheckMemberPwd))
            {
                return true;
            }

            if (unCheckMemberPwd)
            {
                //会员无密码状态,没有开启消费规则密码
                isFreeCheckAmountPay = true;
                return false;
            }
            // When the card type has no consume rule, payment goes ahead without a password.
            var rule = DataCache.Instance.GetCardTypeConsumeRuleByCardTypeId(_orderLogic.CardInfo.CardTypeId);
            if (rule == null)
            {
                isFreeCheckAmountPay = true;
                return false;
            }
            // Under a password-free rule, only amounts strictly above PwdFreeAmount force a check.
            // Example: with PwdFreeAmount 200, paying 250 returns true with forceCheckMemberPwd
            // set, while paying exactly 200 returns false with isFreeCheckAmountPay set.
            if (rule.AdvancedConfigVm.IsPwdFree)
            {
                if (payAmount > rule.AdvancedConfigVm.PwdFreeAmount)
                {
                    forceCheckMemberPwd = true;
                    return true;
                }
                isFreeCheckAmountPay = true;
                return false;
            }
            // A rule that does not allow password-free payment always requires the password.
            return true;
        }

        /// <summary>
        /// Shared by the card, points and coupon checks. It defers to
        /// ConsumptionLogic.UseMemberAssetNeedPassword with the cached member config and returns
        /// that verdict unchanged. The out flag is always set to false here.
        /// </summary>
        private static bool UseMemberAssetNeedPassword(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, out bool isNotCheckMemberPwd)
        {
            isNotCheckMemberPwd = false;
            var verifyResult = BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic.UseMemberAssetNeedPassword(logic, DataCache.Instance.MemberConfig);
            return verifyResult;
        }

        /// <summary>
        /// 积分支付判断是否需要检查密码
        /// </summary>
        public bool ScorePayNeedCheckPassword()
        {
            // A points payment needs a password exactly when the shared member-asset check says
            // so. Unlike card payment, there is no per-card-type free amount.
            if (UseMemberAssetNeedPassword(OrderLogic, out var unCheckMemberPwd))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 积分支付判断是否需要检查密码
        /// </summary>
        public static bool ScorePayNeedCheckPassword(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic consumptionLogic)
        {
            // Same check as the instance overload, but it runs against a ConsumptionLogic supplied
            // by the caller, so it works without this service's OrderLogic.
            if (UseMemberAssetNeedPassword(consumptionLogic, out var unCheckMemberPwd))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Member coupon use follows the same member-asset password rule as points, evaluated on
        /// this service's OrderLogic.
        /// </summary>
        public bool MemberCouponNeedCheckPassword()
        {
            if (UseMemberAssetNeedPassword(OrderLogic, out var unCheckMemberPwd))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 会员券使用判断是否需要检查密码
        /// </summary>
        public static bool MemberCouponNeedCheckPassword(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic consumptionLogic)
        {
            // Static form for a caller-supplied ConsumptionLogic; its result is the same as the
            // shared member-asset check.
            if (UseMemberAssetNeedPassword(consumptionLogic, out var unCheckMemberPwd))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// The checks run in order: no member config, login verification off, or neither SMS nor
        /// password verification enabled means no check. After that, exclusions can skip
        /// verification and set forceSkipDallalin.
        /// </summary>
        public static bool IsLoginNeedPassword(BusinessLogicCommon.Models.CardDetailVModel card, MemberLoginType loginType, out bool forceSkipDallalin)
        {
            // forceSkipDallalin is set only when an exclusion rule matches. This lets callers tell
            // "verification off" apart from "verification on, but this member is exempt".
            forceSkipDallalin = false;
            if (DataCache.Instance.MemberConfig == null)
            {
                return false;
            }
            if (!DataCache.Instance.MemberConfig.IsPosLoginVerify)
            {
                return false;
            }
            // Login verification counts as enabled only when at least one of SMS verification or
            // password verification is switched on.
            if (!DataCache.Instance.MemberConfig.IsPosLoginSMSVerify && !DataCache.Instance.MemberConfig.IsPosLoginVerifyPwd)
            {
                return false;
            }
            if (DataCache.Instance.MemberConfig.IsPosLoginExcludeVerifyPwd)
            {
                // The exclusions run in a fixed order, and the first match returns: empty-password
                // members, then member tags, then login type. With exclusions on but none
                // matching, the method falls through to true.
                if (DataCache.Instance.MemberConfig.IsPosLoginExcludeAllNotPwdMember && card.IsEmptyPwd)
                {
                    forceSkipDallalin = true;
                    return false;
                }

                if (DataCache.Instance.MemberConfig.IsPosLoginExcludeByMemberTags)
                {
                    // Matches when any configured excluded tag appears in the card's tags. A null
                    // excluded-tag list yields null, which the == true comparison treats as no
                    // match.
                    if (DataCache.Instance.MemberConfig.PosLoginExcludeMemberTagIds?.Any(x => card.MemberTagIds.Contains(x)) == true)
                    {
                        forceSkipDallalin = true;
                        return false;
                    }
                }

                if (DataCache.Instance.MemberConfig.IsExcludeSpecifiedLoginType)
                {
                    // The current loginType is compared against the configured excluded login
                    // types; a null list means no exemption.
                    if (DataCache.Instance.MemberConfig.ExcludeVerifyMemberLoginTypes?.Any(x => x == loginType) == true)
                    {
                        forceSkipDallalin = true;
                        return false;
                    }
                }
            }
            return true;
        }

        #region Pay

        /// <summary>
        /// 储值卡支付
        /// </summary>
        public async Task GiftCardPay(GiftCardPayParamVModel param, BiPaymentPatternInfo pay)
        {
            // Top-up order ids are stored on OrderLogic before any check, so they are kept even
            // when nothing is deducted.
            OrderLogic.SetTopUpOrderIds(param.TopUpOrderIds);
            // Deduction rows are written only when the caller named top-up or refund orders and
            // OrderLogic.GiverAmount is non-zero. Otherwise the method records no tender and
            // leaves the card balance untouched.
            if ((!param.TopUpOrderIds.IsNullOrEmpty() || !param.RefundOrderIds.IsNullOrEmpty()) && OrderLogic.GiverAmount != 0)
            {
                var orders = new List<MemSysOrderSysInfo>();
                if (!param.TopUpOrderIds.IsNullOrEmpty())
                {
                    // The top-up lookup returns one row per source order, with a signed
                    // DeductionAmount plus the order id, brand and shop that link each entry back
                    // to its source. An empty result aborts with a warning before anything is
                    // written.
                    var dt = await ConsumptionPayModule.Instance.PayByCardTopUp(MyContext.Instance.DB, OrderLogic.CardInfo.ConvertTo<BusinessLogicCommon.Models.CardDetailVModel>(), param.TopUpActivityId, param.TopUpOrderIds, OrderLogic.Consumption.NeedPayAmount, out _);
                    if (dt.IsNullOrEmpty())
                    {
                        throw new ExceptionWarn("该会员卡暂无储值记录");
                    }
                    // maxAmount is the part of GiverAmount still to be allocated. It is taken
                    // without rounding, so the cap comparisons below use the exact figure.
                    var maxAmount = OrderLogic.GiverAmount.ToDecimal(0, RoundingType.No);

                    // Rows are used in the order returned, and each is capped at what remains.
                    // Example: GiverAmount 100 with rows of 60, 50 and 20 yields entries of 60 and
                    // 40; maxAmount is then 0 and the loop stops before the third row.
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        if (Math.Abs(maxAmount.ToDecimal()) == 0)
                        {
                            break;
                        }
                        decimal deductionAmount = dr1["DeductionAmount"].ToDecimal();
                        // A row with nothing to deduct adds no entry and leaves the remaining
                        // amount unchanged.
                        if (Math.Abs(deductionAmount) == 0)
                            continue;
                        if (deductionAmount > 0)
                        {
                            //增加科目
                            if (Math.Abs(deductionAmount) > Math.Abs(maxAmount))
                            {
                                // Capping at the remaining amount keeps the total of the entries
                                // from exceeding GiverAmount.
                                deductionAmount = maxAmount;
                            }
                            orders.Add(new MemSysOrderSysInfo
                            {
                                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                                OrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.CA,
                                OperateName = "",
                                OperateDate = MyContext.Instance.CurrentDateTime,
                                OperateUser = OrderLogic.LoginMember.UserId,
                                Amount = deductionAmount.ToDecimal(param.Decimal),
                                ActivityId = param.TopUpActivityId,
                                IsRevoke = false,
                                AmountType = 3,
                                CardId = OrderLogic.CardId,
                                CardNo = OrderLogic.CardInfo.CardNo,
                                CardType = OrderLogic.CardInfo.Type,
                                CardTypeId = OrderLogic.CardInfo.CardTypeId,
                                MemberId = OrderLogic.CardInfo.MemberId,
                                MemberName = OrderLogic.CardInfo.Name,
                                RelationOrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.CZ,
                                RelationOrderId = dr1["OrderId"].ToStringOrEmpty(),
                                RelationOrderBelongingBrand = dr1["BelongingBrand"].ToStringOrEmpty(),
                                RelationOrderBelongingShopId = dr1["BelongingShopId"].ToStringOrEmpty(),
                                AssetType = (int)CardAssetType.Balance,
                                IsNoNeedSync = true
                            });
                            // Subtracting after the Add means the capped value is both recorded
                            // and consumed.
                            maxAmount -= deductionAmount;
                        }
                        else if (deductionAmount < 0)
                        {
                            // A negative row is capped on its magnitude and then stored with a
                            // negative Amount. Example: a row of -30 with 50 remaining records -30
                            // and leaves 20 remaining.
                            deductionAmount = Math.Abs(deductionAmount);
                            //扣减科目
                            if (Math.Abs(deductionAmount) > Math.Abs(maxAmount))
                            {
                                deductionAmount = maxAmount;
                            }
                            orders.Add(new MemSysOrderSysInfo
                            {
                                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                                OrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.CA,
                                OperateName = "",
                                OperateDate = MyContext.Instance.CurrentDateTime,
                                OperateUser = OrderLogic.LoginMember.UserId,
                                Amount = deductionAmount.ToDecimal(param.Decimal) * -1,
                                ActivityId = param.TopUpActivityId,
                                IsRevoke = false,
                                AmountType = 3,
                                CardId = OrderLogic.CardId,
                                CardNo = OrderLogic.CardInfo.CardNo,
                                CardType = OrderLogic.CardInfo.Type,
                                CardTypeId = OrderLogic.CardInfo.CardTypeId,
                                MemberId = OrderLogic.CardInfo.MemberId,
                                MemberName = OrderLogic.CardInfo.Name,
                                RelationOrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.CZ,
                                RelationOrderId = dr1["OrderId"].ToStringOrEmpty(),
                                RelationOrderBelongingBrand = dr1["BelongingBrand"].ToStringOrEmpty(),
                                RelationOrderBelongingShopId = dr1["BelongingShopId"].ToStringOrEmpty(),
                                AssetType = (int)CardAssetType.Balance,
                                IsNoNeedSync = true
                            });
                            // The magnitude is subtracted, so negative rows use up the remaining
                            // amount just as positive rows do.
                            maxAmount -= deductionAmount;
                        }
                    }
                }
                else if (!param.RefundOrderIds.IsNullOrEmpty())
                {
                    // Refund-order source: the query takes the card, the refund order ids,
                    // GiverAmount and the activity id. Only the second item of the returned tuple,
                    // a table of rows, is used.
                    var datas =
                        await ConsumptionOrderSearcher.Instance.GetRefundOrderListByCardId(
                            MyContext.Instance.DB, OrderLogic.CardId, param.RefundOrderIds, 0, OrderLogic.GiverAmount, param.TopUpActivityId);
                    var dt = datas.Item2;
                    if (dt.IsNullOrEmpty())
                    {
                        throw new ExceptionWarn("该会员卡暂无储值记录");
                    }
                    var maxAmount = OrderLogic.GiverAmount.ToDecimal(0, RoundingType.No);

                    // Same allocation loop as the top-up branch. The only difference in the
                    // entries written is RelationOrderType, which is JF here instead of CZ.
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        if (Math.Abs(maxAmount.ToDecimal()) == 0)
                        {
                            break;
                        }
                        decimal deductionAmount = dr1["DeductionAmount"].ToDecimal();
                        if (Math.Abs(deductionAmount) == 0)
                            continue;
                        if (deductionAmount > 0)
                        {
                            //增加科目
                            if (Math.Abs(deductionAmount) > Math.Abs(maxAmount))
                            {
                                deductionAmount = maxAmount;
                            }
                            orders.Add(new MemSysOrderSysInfo
                            {
                                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                                OrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.CA,
                                OperateName = "",
                                OperateDate = MyContext.Instance.CurrentDateTime,
                                OperateUser = OrderLogic.LoginMember.UserId,
                                Amount = deductionAmount.ToDecimal(param.Decimal),
                                ActivityId = param.TopUpActivityId,
                                IsRevoke = false,
                                AmountType = 3,
                                CardId = OrderLogic.CardId,
                                CardNo = OrderLogic.CardInfo.CardNo,
                                CardType = OrderLogic.CardInfo.Type,
                                CardTypeId = OrderLogic.CardInfo.CardTypeId,
                                MemberId = OrderLogic.CardInfo.MemberId,
                                MemberName = OrderLogic.CardInfo.Name,
                                RelationOrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.JF,
                                RelationOrderId = dr1["OrderId"].ToStringOrEmpty(),
                                RelationOrderBelongingBrand = dr1["BelongingBrand"].ToStringOrEmpty(),
                                RelationOrderBelongingShopId = dr1["BelongingShopId"].ToStringOrEmpty(),
                                AssetType = (int)CardAssetType.Balance,
                                IsNoNeedSync = true
                            });
                            maxAmount -= deductionAmount;
                        }
                        else if (deductionAmount < 0)
                        {
                            deductionAmount = Math.Abs(deductionAmount);
                            //扣减科目
                            if (Math.Abs(deductionAmount) > Math.Abs(maxAmount))
                            {
                                deductionAmount = maxAmount;
                            }
                            orders.Add(new MemSysOrderSysInfo
                            {
                                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                                OrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.CA,
                                OperateName = "",
                                OperateDate = MyContext.Instance.CurrentDateTime,
                                OperateUser = OrderLogic.LoginMember.UserId,
                                Amount = deductionAmount.ToDecimal(param.Decimal) * -1,
                                ActivityId = param.TopUpActivityId,
                                IsRevoke = false,
                                AmountType = 3,
                                CardId = OrderLogic.CardId,
                                CardNo = OrderLogic.CardInfo.CardNo,
                                CardType = OrderLogic.CardInfo.Type,
                                CardTypeId = OrderLogic.CardInfo.CardTypeId,
                                MemberId = OrderLogic.CardInfo.MemberId,
                                MemberName = OrderLogic.CardInfo.Name,
                                RelationOrderType = (int)BusinessLogicCommon.Enums.Member.MemberOrderType.JF,
                                RelationOrderId = dr1["OrderId"].ToStringOrEmpty(),
                                RelationOrderBelongingBrand = dr1["BelongingBrand"].ToStringOrEmpty(),
                                RelationOrderBelongingShopId = dr1["BelongingShopId"].ToStringOrEmpty(),
                                AssetType = (int)CardAssetType.Balance,
                                IsNoNeedSync = true
                            });
                            maxAmount -= deductionAmount;
                        }
                    }
                }
                else
                {
                    throw new ExceptionWarn("储值活动信息缺失");
                }
                // All allocation entries for this payment are inserted in one batch before the
                // tender is recorded on the order.
                await MyContext.Instance.DB.Insertable(orders).ExecuteCommandAsync();
                // The tender is recorded once for the whole GiverAmount, rounded to param.Decimal,
                // however many allocation rows were written.
                OrderLogic.PaymentModeList.Add(new BusinessLogicCommon.Models.PaymentModeDetailVModel
                {
                    OrderId = OrderLogic.OrderData.OrderId,
                    OrderNo = OrderLogic.OrderData.OrderNo,
                    BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    CreateDate = MyContext.Instance.CurrentDateTime,
                    CreateUserId = OrderLogic.Consumption.CashierId,
                    CreateUserName = OrderLogic.Consumption.CashierName,
                    DeductedAmount = OrderLogic.GiverAmount.ToDecimal(param.Decimal),
                    ActualPayableAmount = OrderLogic.GiverAmount.ToDecimal(param.Decimal),
                    Remark = "",
                    OrderPaymentType = (int)OrderPaymentType.AccountPay,
                    RelationPayTypeId = pay.PayPatternId,
                    PayPatternInfo = pay,
                    ShiftId = OrderLogic.Consumption.ShiftId,
                    ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                    ReportCategoryId = pay.ReportCategoryId
                });
                // OtherAmount accumulates the non-cash tenders on OrderLogic; this adds the
                // rounded GiverAmount.
                OrderLogic.OtherAmount += OrderLogic.GiverAmount.ToDecimal(param.Decimal);
                // The receipt line links to the last inserted allocation entry through its
                // BuildOrderId. If there are no entries, the Remark is null.
                var trans = new PaymentModeDetailVModel
                {
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    OrderId = OrderLogic.OrderData.OrderId,
                    OrderNo = OrderLogic.OrderData.OrderNo,
                    ReceiptAmount = OrderLogic.GiverAmount.ToDecimal(param.Decimal),
                    OrderPaymentType = (int)OrderPaymentType.AccountPay,
                    RelationPayTypeId = pay.PayPatternId,
                    PayPatternInfo = pay,
                    PatternName = pay.PayPatternName,
                    BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                    ReceiptDate = MyContext.Instance.CurrentDateTime,
                    ReceiptShopId = OrderLogic.Consumption.LogonShopId,
                    ReceiptUserName = OrderLogic.Consumption.CashierName,
                    Remark = orders.LastOrDefault()?.BuildOrderId,
                    ActualPayableAmount = OrderLogic.GiverAmount.ToDecimal(param.Decimal),
                    ShiftId = OrderLogic.Consumption.ShiftId,
                    ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                    ReportCategoryId = pay.ReportCategoryId
                };
                OrderLogic.ReceiptOrderVModel.TransParamVModelList.Add(trans);

                //扣除礼品卡余额
                var result =
                    await
                    MemberOrderSearcher
                    .CalculateCardAssetAsync(MyContext.Instance.DB, CardAssetType.Balance, OrderLogic.CardId, OrderLogic.CardInfo.CardNo);
                // The card balance is recomputed only after the allocation rows have been written.
                // On success, the asset is copied into OrderLogic.AssetInfo and the card's
                // Balance. Any other outcome throws the returned message, or a default one.
                if (result != null && result.Item1 == MemOrderResultTypeEnum.Successful)
                {
                    OrderLogic.AssetInfo = result.Item2;
                    OrderLogic.CardInfo.Balance = result.Item2.Balance.ToDecimal();
                }
                else
                {
                    throw new ExceptionWarn(result?.Item3 ?? "消费失败!");
                }
            }
        }

        /// <summary>
        /// 积分的扣减
        /// </summary>
        public async Task MemberScorePay(MemberScorePayParamVModel param, BiPaymentPatternInfo pay)
        {
            // The score-use settings are stored before the zero check, so they reach OrderLogic
            // even when no points are deducted.
            OrderLogic.ScoreUseParam = param.ScoreUseParam;
            var maxAmount = OrderLogic.ScoreAmount;
            // A zero score amount leaves nothing to record, so no tender entry is made and the
            // points balance is not recalculated.
            if (Math.Abs(maxAmount.ToDecimal()) <= 0)
            {
                return;
            }

            // ScoreNumber is the point count shown in both remarks, while ScoreAmount is the money
            // value those points cover.
            var useScore = OrderLogic.ScoreNumber;
            //添加拉扣钱记录
            OrderLogic.PaymentModeList.Add(new BusinessLogicCommon.Models.PaymentModeDetailVModel
            {
                OrderId = OrderLogic.OrderData.OrderId,
                OrderNo = OrderLogic.OrderData.OrderNo,
                BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                CreateDate = MyContext.Instance.CurrentDateTime,
                CreateUserId = OrderLogic.Consumption.CashierId,
                CreateUserName = OrderLogic.Consumption.CashierName,
                Remark = $@"抵扣积分:{useScore}",
                DeductedAmount = maxAmount.ToDecimal(param.Decimal),
                ActualPayableAmount = maxAmount.ToDecimal(param.Decimal),
                OrderPaymentType = (int)OrderPaymentType.MemberScorePay,
                RelationPayTypeId = pay.PayPatternId,
                PayPatternInfo = pay,
                ShiftId = OrderLogic.Consumption.ShiftId,
                ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                ReportCategoryId = pay.ReportCategoryId
            });
            // OtherAmount grows by the money value of the points, rounded to param.Decimal; this
            // is the same figure written to both entries.
            OrderLogic.OtherAmount += maxAmount.ToDecimal(param.Decimal);
            var trans = new PaymentModeDetailVModel
            {
                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                OrderId = OrderLogic.OrderData.OrderId,
                OrderNo = OrderLogic.OrderData.OrderNo,
                ReceiptAmount = maxAmount.ToDecimal(param.Decimal),
                OrderPaymentType = (int)OrderPaymentType.MemberScorePay,
                RelationPayTypeId = pay.PayPatternId,
                PayPatternInfo = pay,
                PatternName = pay.PayPatternName,
                BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                ReceiptDate = MyContext.Instance.CurrentDateTime,
                ReceiptShopId = OrderLogic.Consumption.LogonShopId,
                ReceiptUserName = OrderLogic.Consumption.CashierName,
                Remark = $@"抵扣积分:{useScore}",
                ActualPayableAmount = maxAmount.ToDecimal(param.Decimal),
                ShiftId = OrderLogic.Consumption.ShiftId,
                ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                ReportCategoryId = pay.ReportCategoryId
            };
            OrderLogic.ReceiptOrderVModel.TransParamVModelList.Add(trans);
            // The deducted amount is handed to OrderLogic after the entries are added and before
            // the points balance is refreshed.
            OrderLogic.SetMemberScoreDeductedAmount(maxAmount);
            //积分余额的扣减
            var scoreResult =
                await
                MemberScoreOrderSearcher
                .CalculateCardAssetAsync(MyContext.Instance.DB, CardAssetType.Score, OrderLogic.CardId, OrderLogic.CardInfo.CardNo);
            // On success, the point balance, expired and soon-to-expire points, and days to expiry
            // are copied from the recomputed asset into CardInfo, and AssetInfo is replaced.
            // Otherwise ExceptionWarn carries the returned message, or a default one.
            if (scoreResult != null && scoreResult.Item1 == MemOrderResultTypeEnum.Successful)
            {
                OrderLogic.AssetInfo = scoreResult.Item2;
                OrderLogic.CardInfo.Score = scoreResult.Item2.Balance.ToDecimal();
                OrderLogic.CardInfo.ExpireScore = scoreResult.Item2.ExpireScore.ToDecimal();
                OrderLogic.CardInfo.WillExpireScore = scoreResult.Item2.WillExpireScore.ToDecimal();
                OrderLogic.CardInfo.WillExpireDays = scoreResult.Item2.WillExpireDays.ToIntNullable();
            }
            else
            {
                throw new ExceptionWarn(scoreResult?.Item3 ?? "消费失败!");
            }
        }


        /// <summary>
        /// 代金券抵用金额
        /// </summary>
        public async Task DeductionCouponPay(DeductionCouponPayParamVModel param, BiPaymentPatternInfo pay)
        {
            // The voucher list is stored on OrderLogic even when it is empty, replacing any
            // earlier list.
            OrderLogic.DeductionCouponParams = param.DeductionCouponParams;
            if (param.DeductionCouponParams.IsNullOrEmpty())
            {
                return;
            }
            //添加拉扣钱记录
            foreach (var model in param.DeductionCouponParams)
            {
                // Each voucher gets its own tender entry and receipt line, with a remark naming
                // the card, the face value and the amount it covers. Example: two vouchers
                // covering 20 and 30 add two entries of each kind and raise OtherAmount by 50.
                OrderLogic.PaymentModeList.Add(new BusinessLogicCommon.Models.PaymentModeDetailVModel
                {
                    OrderId = OrderLogic.OrderData.OrderId,
                    OrderNo = OrderLogic.OrderData.OrderNo,
                    BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    CreateDate = MyContext.Instance.CurrentDateTime,
                    CreateUserId = OrderLogic.Consumption.CashierId,
                    CreateUserName = OrderLogic.Consumption.CashierName,
                    Remark = $@"卡{OrderLogic.VerifyData.CardNo} {OrderLogic.VerifyData.CardName} {model.FaceAmount}元代金券抵{model.DeductionAmount}元",
                    DeductedAmount = model.DeductionAmount.ToDecimal(param.Decimal),
                    ActualPayableAmount = model.DeductionAmount.ToDecimal(param.Decimal),
                    OrderPaymentType = (int)OrderPaymentType.DeductionCouponPay,
                    RelationPayTypeId = pay.PayPatternId,
                    PayPatternInfo = pay,
                    ShiftId = OrderLogic.Consumption.ShiftId,
                    ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                    ReportCategoryId = pay.ReportCategoryId
                });
                OrderLogic.OtherAmount += model.DeductionAmount.ToDecimal();
                var trans = new PaymentModeDetailVModel
                {
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    OrderId = OrderLogic.OrderData.OrderId,
                    OrderNo = OrderLogic.OrderData.OrderNo,
                    ReceiptAmount = model.DeductionAmount.ToDecimal(param.Decimal),
                    OrderPaymentType = (int)OrderPaymentType.DeductionCouponPay,
                    RelationPayTypeId = pay.PayPatternId,
                    PayPatternInfo = pay,
                    PatternName = pay.PayPatternName,
                    BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                    ReceiptDate = MyContext.Instance.CurrentDateTime,
                    ReceiptShopId = OrderLogic.Consumption.LogonShopId,
                    ReceiptUserName = OrderLogic.Consumption.CashierName,
                    Remark = $@"卡{OrderLogic.VerifyData.CardNo} {OrderLogic.VerifyData.CardName} {model.FaceAmount}元代金券抵{model.DeductionAmount}元",
                    ActualPayableAmount = model.DeductionAmount.ToDecimal(param.Decimal),
                    ShiftId = OrderLogic.Consumption.ShiftId,
                    ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                    ReportCategoryId = pay.ReportCategoryId
                };
                OrderLogic.ReceiptOrderVModel.TransParamVModelList.Add(trans);
            }
        }

        /// <summary>
        /// 第三方代金券抵用金额
        /// </summary>
        public async Task ThirdGroupCouponPay(ThirdGroupCouponPayParamVModel param, BiPaymentPatternInfo pay)
        {
            // Third-party vouchers follow the same pattern as DeductionCouponPay. The differences
            // are OrderPaymentType.Groupon3rdCouponPay, the voucher's Amount field, and a remark
            // that includes the description of pay.UnionType.
            OrderLogic.ThirdGroupCouponParams = param.ThirdGroupCouponParams;
            if (param.ThirdGroupCouponParams.IsNullOrEmpty())
            {
                return;
            }
            //添加拉扣钱记录
            foreach (var model in param.ThirdGroupCouponParams)
            {
                // One tender entry and one receipt line are added per voucher, and OtherAmount
                // rises by each voucher's Amount.
                OrderLogic.PaymentModeList.Add(new BusinessLogicCommon.Models.PaymentModeDetailVModel
                {
                    OrderId = OrderLogic.OrderData.OrderId,
                    OrderNo = OrderLogic.OrderData.OrderNo,
                    BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    CreateDate = MyContext.Instance.CurrentDateTime,
                    CreateUserId = OrderLogic.Consumption.CashierId,
                    CreateUserName = OrderLogic.Consumption.CashierName,
                    Remark = $@"卡{OrderLogic.VerifyData.CardNo} {OrderLogic.VerifyData.CardName} {model.FaceAmount}元{pay.UnionType.GetDescription()}券抵{model.Amount}元",
                    DeductedAmount = model.Amount.ToDecimal(param.Decimal),
                    ActualPayableAmount = model.Amount.ToDecimal(param.Decimal),
                    OrderPaymentType = (int)OrderPaymentType.Groupon3rdCouponPay,
                    RelationPayTypeId = pay.PayPatternId,
                    PayPatternInfo = pay,
                    ShiftId = OrderLogic.Consumption.ShiftId,
                    ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                    ReportCategoryId = pay.ReportCategoryId
                });
                OrderLogic.OtherAmount += model.Amount.ToDecimal();
                var trans = new PaymentModeDetailVModel
                {
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    OrderId = OrderLogic.OrderData.OrderId,
                    OrderNo = OrderLogic.OrderData.OrderNo,
                    ReceiptAmount = model.Amount.ToDecimal(param.Decimal),
                    OrderPaymentType = (int)OrderPaymentType.Groupon3rdCouponPay,
                    RelationPayTypeId = pay.PayPatternId,
                    PayPatternInfo = pay,
                    PatternName = pay.PayPatternName,
                    BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                    ReceiptDate = MyContext.Instance.CurrentDateTime,
                    ReceiptShopId = OrderLogic.Consumption.LogonShopId,
                    ReceiptUserName = OrderLogic.Consumption.CashierName,
                    Remark = $@"卡{OrderLogic.VerifyData.CardNo} {OrderLogic.VerifyData.CardName} {model.FaceAmount}元{pay.UnionType.GetDescription()}券抵{model.Amount}元",
                    ActualPayableAmount = model.Amount.ToDecimal(param.Decimal),
                    ShiftId = OrderLogic.Consumption.ShiftId,
                    ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType,
                    ReportCategoryId = pay.ReportCategoryId
                };
                OrderLogic.ReceiptOrderVModel.TransParamVModelList.Add(trans);
            }
        }

        /// <summary>
        /// 挂账 支付订单
        /// </summary>
        public async Task CreditPay(CreditPayParamVModel param, BiPaymentPatternInfo pay)
        {
            // Credit goes only into CreditReceiptOrderVModel, not into PaymentModeList or the
            // ordinary receipt, and OtherAmount is left unchanged. The amount is converted with
            // ToNormalNoRoundingDecimal at param.Decimal places, and param.BusinessDate is carried
            // onto the entry.
            OrderLogic.CreditReceiptOrderVModel.TransParamVModelList.Add(new BusinessLogicCommon.Models.PaymentModeDetailVModel
            {
                PatternName = pay.PayPatternName,
                BusinessDate = param.BusinessDate,
                OrderPaymentType = (int)OrderPaymentType.Credit,
                RelationPayTypeId = pay.PayPatternId,
                PayPatternInfo = pay,
                ReceiptAmount = param.CreditAmount.ToNormalNoRoundingDecimal(param.Decimal),
                BelongingAreaId = OrderLogic.Consumption.BelongingAreaId,
                BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                ReceiptDate = MyContext.Instance.CurrentDateTime,
                ReceiptShopId = OrderLogic.Consumption.LogonShopId,
                ReceiptUserName = OrderLogic.Consumption.CashierName,
                Remark = pay.Remark,
                ShiftId = OrderLogic.Consumption.ShiftId,
                CreateUserId = OrderLogic.Consumption.CashierId,
                ShiftBillType = (int)OrderLogic.Consumption.ShiftBillType
            });
            // The method does no asynchronous work; awaiting a completed task keeps the async Task
            // signature.
            await Task.CompletedTask;
        }

        #endregion

        #region Member Sign Out Effective Task

        /// <summary>
        /// 消费成功后发送消息
        /// </summary>
        private async Task AddConsumeSuccessedMsgData(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic consumption, PosConsumptionPayInfo payInfo, SqlSugarClient db)
        {
            // Nothing is added unless the consume-success template is subscribed and the
            // consumption amount is positive.
            if (!DataCache.Instance.VerifySubscribedFormType(SubscribeTemplateFormType.MemberConsumeSuccessed))
                return;
            if (consumption.Consumption.ConsumeAmount <= 0)
            {
                return;
            }

            // The message is skipped only when every metric is below its configured threshold;
            // reaching any one threshold is enough to send it. The config is read with ?., so when
            // it is missing each comparison is against null and evaluates false, and the message
            // is then added. Example: with ConsumeMoney 50, a consume of 30 is skipped only if
            // every other figure is also below its own threshold.
            if (consumption.Consumption.ConsumeAmount < DataCache.Instance.ConsumerTaskConfig?.ConsumeMoney.ToDecimal() &&
                 consumption.Consumption.ConsumeScore < DataCache.Instance.ConsumerTaskConfig?.ConsumerScore &&
                 consumption.Consumption.ConsumeCount < DataCache.Instance.ConsumerTaskConfig?.ConsumerOrder &&
                 consumption.AlreadyReceiptAmount < DataCache.Instance.ConsumerTaskConfig?.PayMoney.ToDecimal() &&
                 consumption.UsedStorageAmount < DataCache.Instance.ConsumerTaskConfig?.StoreValuePay.ToDecimal() &&
                 consumption.DeductedItemAmount < DataCache.Instance.ConsumerTaskConfig?.StoreValuePresent.ToDecimal() &&
                 consumption.ConsumeScoreUsed < DataCache.Instance.ConsumerTaskConfig?.ScorePay.ToDecimal() &&
                 consumption.ConsumeScoreGive < DataCache.Instance.ConsumerTaskConfig?.ScorePresent.ToDecimal())
            {
                return;
            }
            // The payload is stored on payInfo.RelationExpand under the send-message key.
            payInfo.RelationExpand.Add(KeyWords.XdxfRequestSendMsgDataKey, await this.BuildConsumeSuccessedMsgData(consumption));
        }

        /// <summary>
        /// 构建请求数据
        /// </summary>
        private async Task SetConsumeSuccessedMsgData(BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, SqlSugarClient db)
        {
            // img stays null if every QR source fails or throws. The message is still built, with
            // a null QrCodeUrl.
            string img = null;
            try
            {
                // First choice is the restaurant QR code: restaurant info is fetched for the
                // company and today's date, and the scene of the first QR result is used.
                var user = await OpenApiService_V2.GetRestaurantInfoAsync(DataCache.Instance.DeviceCodeEntity.CompId, MyContext.Instance.CurrentDateTime.ToString(KeyWords.DateFormat));
                var resultBase64String = await OpenApiService_V2.InvokeAsync(() => UnionService.Instance.GetRestaurantQrCode(user.CompId,
                    user.Mall,
                    user.Mall,
                    0,
                    user.DetailShopId + ","+ user.SummaryShopId,
                    string.Format(KeyWords.UnionQrCodeScene, MyContext.Instance.CurrentDateTime.ToString(KeyWords.DateFormat))).FirstOrDefault()?.Scene);
                img = resultBase64String;
                // Second choice is a business QR code for this order number, rendered with the
                // cached sale theme and the device number.
                if (string.IsNullOrEmpty(img))
                {
                    img = await OpenApiService_V2.GetQrCodeBase64StringAsync(DataCache.Instance.DeviceCodeEntity.CompId, KeyWords.BusinessQrCodeType_ConsumeOrder, logic.Consumption.OrderNo, DataCache.Instance.SaleQrcodeTheme, DataCache.Instance.DeviceCodeEntity.DeviceNo);
                }
                // Last choice renders the dish share URL into a bitmap and encodes it as Base64
                // BMP data.
                if (string.IsNullOrEmpty(img))
                {
                    var url = OpenApiService_V2.InvokeAsync(
                                                                    () => PrintUtil.GetDishQrcodeShareUrl(
                                                                        new UnionRestaurantParamModel(
                                                                            logic.Consumption.BelongingShopId,
                                                                            DataCache.Instance.AppCode,
                                                                            logic.CardTypeInfo)))?.Result;

                    var bitmapResult = (await PrintUtil.GetQrCodeBitmap(url, out _));
                    var data = bitmapResult?.Item1;
                    if (data != null)
                    {
                        using (var stream = await Utils.Convert(data, System.Drawing.Imaging.ImageFormat.Bmp))
                        {
                            img = Convert.ToBase64String(stream.ToArray());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the QR chain is logged with the order number and swallowed, so
                // building the message continues.
                await LogRecord.EventSeedingLog("MemberConsumeSuccessedInform", $"OrderNo={logic.Consumption.OrderNo}", exception: ex);
            }
            // The group consume id is used when it is set, otherwise the group recharge id. An id
            // with no matching group order gives an empty third-party order number.
            var thirdOrderNo = await GetThirdOrderNo(logic.Consumption.GroupConsumeId == 0 ? logic.Consumption.GroupRechargeId : logic.Consumption.GroupConsumeId);
            // OrderMode is ConsumeMode when that is non-zero, and DiningMode otherwise, so it is 0
            // only when both are 0.
            var msgData = new
            {
                Amount = logic.Consumption.ConsumeAmount,
                CardFaceNo = logic.CardInfo.CardFaceNo,
                CardName = logic.CardInfo.Name,
                CardNo = logic.CardInfo.CardNo,
                CompId = logic.OpenSubscribedFormData.CompanyId.ToString(),
                DeviceNo = logic.OpenSubscribedFormData.DeviceCode,
                DeviceType = logic.OpenSubscribedFormData.DeviceType.ToString(),
                FormId = logic.OpenSubscribedFormData.FormId,
                FormType = (int)SubscribeTemplateFormType.MemberConsumeSuccessed,
                OrderMode = logic.Consumption.ConsumeMode == 0 ? (logic.Consumption.DiningMode == 0 ? 0 : logic.Consumption.DiningMode) : logic.Consumption.ConsumeMode,
                OrderNo = logic.Consumption.OrderNo,
                OrderTime = logic.OpenSubscribedFormData.NoticeTime.ToString(KeyWords.TimeFormat),
                Remark = logic.Consumption.ConsumeScore != 0 ? $"积分消费：{logic.Consumption.ConsumeScore}" : "积分消费：0",
                SendType = logic.OpenSubscribedFormData.SendType,
                ShopName = logic.OpenSubscribedFormData.ShopName,
                Url = logic.OpenSubscribedFormData.RedirectTo,
                QrCodeUrl = img,
                thirdOrderNo = thirdOrderNo
            };
            // The payload is attached to the consumption's RelationExpand under the same
            // send-message key that AddConsumeSuccessedMsgData uses.
            logic.Consumption.RelationExpand.Add(KeyWords.XdxfRequestSendMsgDataKey, msgData);

            // Finds the group order by id. When one exists, it reads ThirdNo from the platform
            // code relation that has the same SaleNo and PlatformType.
            async Task<string> GetThirdOrderNo(long id)
            {
                var groupOrder = await db.Queryable<BiGroupOrderInfo>().FirstAsync(x => x.Id == id);
                var thirdOrderNo = "";
                if (groupOrder != null)
                {
                    thirdOrderNo = db.Queryable<BiGroupPlatformCodeRelationInfo>()
                        .Where(x => x.SaleNo == groupOrder.SaleNo && x.PlatformType == groupOrder.PlatformType)
                        .Select(x => x.ThirdNo).First();
                }

                return thirdOrderNo;
            }
        }

        /// <summary>
        /// 撤销消费成功后发送消息
        /// </summary>
        private static async Task SetRevokeConsumeSuccessedMsgData(BusinessLogicCommon.OrderAmountLogic.ConsumptionData consumption, BusinessLogicCommon.OrderAmountLogic.OrderData order, BusinessLogicCommon.Models.CardDetailVModel card, SqlSugarClient db)
        {
            // Returns without a message when the revoke template is not subscribed, when the
            // consumption amount is zero, or when a positive consumption has already been revoked
            // in full.
            if (!DataCache.Instance.VerifySubscribedFormType(SubscribeTemplateFormType.MemberRevokeConsumeSuccessed))
                return;
            if ((consumption.ConsumeAmount == 0m) || (consumption.ConsumeAmount > 0 && consumption.RevokeAmount >= consumption.ConsumeAmount))
            {
                return;
            }
            // The time captured here becomes the message Remark, formatted with the normal
            // date-time format.
            var beginTime = MyContext.Instance.CurrentDateTime;
            // Only the Id of one pay row for the order is read, and it is sent as maxPayId.
            var orders = await db.Queryable<PosConsumptionPayInfo>()
                .Where(x => x.OrderId == consumption.OrderId)
                .Select(x => x.Id)
                .Take(1)
                .ToListAsync();
            var maxPayId = orders.Max();
            // Amount is what remains after this revoke. For a non-negative ConsumeAmount, it is
            // ConsumeAmount minus the earlier and current revoke amounts. For a negative one, the
            // magnitude of that sum is added back. Example: 100 consumed, 20 revoked earlier and
            // 30 now gives 50; -100 consumed with -30 revoked gives -70.
            var data = new
            {
                Amount = consumption.ConsumeAmount >= 0 ? consumption.ConsumeAmount - (consumption.RevokeAmount + order.Params.RevokeAmount) : (consumption.ConsumeAmount + Math.Abs(consumption.RevokeAmount + order.Params.RevokeAmount)),
                CardFaceNo = card.CardFaceNo,
                CardName = card.Name,
                CardNo = card.CardNo,
                CompId = MyContext.Instance.CurrentCompId,
                DeviceNo = DataCache.Instance.DeviceCodeEntity.DeviceNo,
                DeviceType = MyContext.Instance.CurrentUser.DeviceVersionType,
                maxPayId = maxPayId,
                FormId = order.OpenSubscribedFormData.FormId,
                FormType = (int)SubscribeTemplateFormType.MemberRevokeConsumeSuccessed,
                OrderMode = consumption.ConsumeMode == 0 ? (consumption.DiningMode == 0 ? 0 : consumption.DiningMode) : consumption.ConsumeMode,
                OrderNo = consumption.OrderNo,
                OrderTime = order.OpenSubscribedFormData.NoticeTime.ToString(KeyWords.TimeFormat),
                Remark = beginTime.ToString(KeyWords.NormalFormatDateTime),
                SendType = order.OpenSubscribedFormData.SendType,
                ShopName = order.OpenSubscribedFormData.ShopName,
                Url = order.OpenSubscribedFormData.RedirectTo
            };
            // Adding the payload is guarded, so a failure is logged with the payload as JSON
            // instead of aborting the revoke.
            try
            {
                order.Consumption.RelationExpand.Add(KeyWords.XdxfRequestRevokeSendMsgDataKey, data);
            }
            catch (Exception ex)
            {
                await LogRecord.EventSeedingLog("MemberRevokeConsumeSuccessedInform", data.ToJson(), exception: ex);
            }
        }


        #endregion

        #region Revoke

        /// <summary>
        /// 撤销现金支付
        /// </summary>
        public async Task RevokeCashPay(RevokePayParamVModel param)
        {
            // Cash revoke has no payment-specific handling. Like most revoke methods here, it goes
            // through RevokePay with OrderLogic and the context database.
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }


        /// <summary>
        /// 撤销代金券支付
        /// </summary>
        public async Task RevokeDedecutionCouponPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }

        /// <summary>
        /// 撤销其他三方券支付
        /// </summary>
        private static async Task RevokeCouponPay(RevokePayParamVModel param, BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, SqlSugarClient db)
        {
            // UserRefreshPay is turned on only when the current device is a POS. Unlike RevokePay,
            // this path passes false and true as the last two RevokeConsume arguments.
            logic.Consumption.UserRefreshPay = MyContext.Instance.CurrentUser.DeviceVersionType == (int)DeviceVersionType.Pos;
            //撤销消费的时候，如果支付类型是退款的状态不做许可证的退款
            await RevokeManager.RevokeConsume(logic, param.NeedSaveSideNumber, param.ExpandedAttributes, false, true);
        }

        /// <summary>
        /// 撤销银行卡支付
        /// </summary>
        public async Task RevokeBankPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }


        /// <summary>
        /// 撤销自定义支付
        /// </summary>
        public async Task RevokeCustomPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }


        /// <summary>
        /// 撤销挂账支付
        /// </summary>
        public async Task RevokeCreditPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }

        /// <summary>
        /// 撤销团购券支付
        /// </summary>
        public async Task RevokeGroupCouponPay(RevokePayParamVModel param, List<GroupCouponVerfityDetailVModel> revokeCodes)
        {
            // Group-purchase vouchers take the coupon revoke path rather than RevokePay.
            await RevokeCouponPay(param, OrderLogic, MyContext.Instance.DB);
        }


        /// <summary>
        /// 撤销会员支付
        /// </summary>
        public async Task RevokeMemberCardPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }

        /// <summary>
        /// 撤销储值卡支付
        /// </summary>
        public async Task RevokeGiftCardPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }
        /// <summary>
        /// 撤销积分支付
        /// </summary>
        public async Task RevokeMemberScorePay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }

        /// <summary>
        /// 撤销支付
        /// </summary>
        private static async Task<string> RevokePay(RevokePayParamVModel param, BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, SqlSugarClient db) => await RevokeManager.RevokeConsume(logic, param.NeedSaveSideNumber, param.ExpandedAttributes, param.NeedSaveSideNumber, false);

        /// <summary>
        /// 撤销扫码支付
        /// </summary>
        public async Task RevokeScanPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }

        /// <summary>
        /// 撤销定金支付
        /// </summary>
        public async Task RevokeDepositPay(RevokePayParamVModel param)
        {
            await RevokePay(param, OrderLogic, MyContext.Instance.DB);
        }

        #endregion

        #region Cancel


        /// <summary>
        /// 退交易
        /// </summary>
        public async Task RefundPayAmount(RefundPayAmountParam param)
        {
            await RevokeAndRefundPayAmount(param);
        }

        /// <summary>
        /// 撤销消费订单(原退交易流程)并退钱
        /// </summary>
        private async Task RevokeAndRefundPayAmount(RefundPayAmountParam param)
        {
            // A consumption never saved at the POS has nothing to refund, so the method returns
            // without changes.
            if (OrderLogic.Consumption.PosConsumeId <= 0)
            {
                return;
            }

            // A new ConsumptionLogic describes the refund. ConsumeAmount is 0, so the refund is
            // not counted as consumption; RevokeType is RefundPay; and the cashier is the current
            // user, not the original one.
            var logic = new BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic()
            {
                Consumption =
                {
                    //退钱不需要设置本次消费金额为退现金额
                    ConsumeAmount = 0,
                    ConsumeTypeRemark = $@"消费单({OrderLogic.Consumption.OrderNo})退交易",
                    DiningMode = OrderLogic.Consumption.DiningMode,
                    PayTypes = OrderLogic.Consumption.PayTypes,
                    BelongingBrand = OrderLogic.Consumption.BelongingBrand,
                    BelongingShopId = OrderLogic.Consumption.BelongingShopId,
                    OrderNo = OrderLogic.Consumption.OrderNo,
                    RevokeType = RevokeType.RefundPay,
                    SupplyOrder = false,
                    IsNotEffectQrcodeOrder = true,
                    WaitSaveSqlOnCharge = true,
                    CashierId = MyContext.Instance.CurrentUser.UserId,
                    CashierName = MyContext.Instance.CurrentUser.UserName,
                    Type = IDCodeType.Eud
                }
            };
            // The refund logic is tied to the original order through RelationOrderId, and to the
            // same card.
            logic.ExplicitSetOrderId(OrderLogic.Consumption.RelationOrderId);
            var cardId = OrderLogic.CardId;
            logic.ExplicitSetCardId(cardId);


            // The original POS consumption record is loaded by param.PosConsumptionId. If it is
            // missing, the method stops before writing anything.
            var orderInfo = await MyContext.Instance.DB.Queryable<BiPosConsumptionInfo>()
                .Where(x => x.Id == param.PosConsumptionId)
                .FirstAsync();
            if (orderInfo == null)
            {
                return;
            }

            // The copy gets Id 0 and RelationOrderId 0, so it is inserted as a new record. Its
            // amounts come from the current OrderLogic and its creation time is now. The insert is
            // synchronous and runs before any pay row is touched.
            var newConsumeRecord = new BiPosConsumptionInfo();
            newConsumeRecord = orderInfo.ConvertTo(newConsumeRecord);
            newConsumeRecord.RelationOrderId = 0;
            newConsumeRecord.Id = 0;
            newConsumeRecord.OrderAmount = OrderLogic.Consumption.OrderAmount;
            newConsumeRecord.ItemAmount = OrderLogic.Consumption.ItemAmount;
            newConsumeRecord.CreateTime = MyContext.Instance.CurrentDateTime;
            MyContext.Instance.DB.Insertable(newConsumeRecord).ExecuteCommand();

            //撤销的时候，如果支付类型是退款的状态不做许可证的退款
            var revokeOrdersQuery =
                await
                MyContext.Instance.DB.Queryable<PosConsumptionPayInfo>()
                .Where(x => param.PosConsumeId == x.PosConsumptionId)
                .Where(x => (int)x.OrderPaymentType != (int)OrderPaymentType.Refund)
                .OrderByDescending(x => x.Id)
                .ToListAsync();

            // The pay rows for param.PosConsumeId were read newest first, leaving out rows that
            // are already of Refund type. Each one is dispatched by payment type inside
            // BatchExecExecution.
            await MyContext.Instance.BatchExecExecution(2, 600, null, async () =>
            {
                foreach (var p in revokeOrdersQuery)
                {
                    // Only CashPay goes to RefundCashPay. The other refundable types go to their
                    // own handlers, while the conforming, refund and listed adjustment types are
                    // skipped.
                    switch ((OrderPaymentType)p.OrderPaymentType)
                    {
                        case OrderPaymentType.CashPay:
                            await RefundCashPay(param);
                            break;
                        case OrderPaymentType.CustomPay:
                            await b(param);
                            break;
                        case OrderPaymentType.ScanPay:
                            await c(param);
                            break;
                        case OrderPaymentType.BankPay:
                            await d(param);
                            break;
                        case OrderPaymentType.AccountPay:
                            await e(param);
                            break;
                        case OrderPaymentType.ConformingPrice:
                            //会员操作不退钱，也不允许撤销操作
                            break;
                        case OrderPaymentType.ConformingPassword:
                            break;
                        case OrderPaymentType.Credit:
                            await f(param);
                            break;
                        case OrderPaymentType.CouponPay:
                            await g(param);
                            break;
                        case OrderPaymentType.MemberPay:
                            await h(param);
                            break;
                        case OrderPaymentType.GiftCardPay:
                            await i(param);
                            break;
                        case OrderPaymentType.MemberScorePay:
                            await j(param);
                            break;
                        case OrderPaymentType.Refund:
                            break;
                        case OrderPaymentType.Invite:
                        case OrderPaymentType.ChangeDish:
                        case OrderPaymentType.ConsumeIncludeFree:
                        case OrderPaymentType.Comp:
                        case OrderPaymentType.Disparity:
                        case OrderPaymentType.DeductionCouponPay:
                        case OrderPaymentType.Groupon3rdCouponPay:
                        case OrderPaymentType.ShiftDifference:
                        case OrderPaymentType.DepositPay:
                            break;
                    }
                }

                // When DoPayment is set, every dispatched pay row is flagged IsRevoked and
                // IsNotNeedAccountPream in a single statement.
                if (param.DoPayment)
                {
                    await MyContext.Instance.DB.Ado.ExecuteCommandAsync(@"UPDATE Bi_Pos_Consumption_Pay SET IsRevoked = 1,IsNotNeedAccountPream = 1 WHERE Id in @ids;", new { ids = revokeOrdersQuery.Select(x => x.Id).ToArray() });
                }
            });

            // The refund consumption mirrors each original pay row: amount, pay type, pattern,
            // shift and flow number are copied, and OriginalOrderType keeps the original payment
            // type. Order and pay totals are 0, printing and integral validation are off, and the
            // score range is empty.
            logic.AddConsumption(new PosConsumptionPayParamVModel
            {
                Decimal = 2,
                OrderAmount = 0,
                PayAmount = 0,
                PayList = revokeOrdersQuery.Select((x, i) => new ConsumptionPayParamItemVModel()
                {
                    PayAmount = x.Amount,
                    RelationPayTypeId = x.RelationPayTypeId,
                    PayPatternInfo = x.PayPatternInfo,
                    PatternName = x.PayPatternInfo.PayPatternName,
                    Remark = $@"消费单(POSId:{OrderLogic.Consumption.PosConsumeId}订单号:{OrderLogic.Consumption.OrderNo})退交易",
                    OrderPaymentType = (OrderPaymentType)x.OrderPaymentType,
                    ShiftId = x.ShiftId,
                    ShiftBillType = x.ShiftBillType,
                    OriginalOrderType = x.OrderPaymentType,
                    RelationFlowNo=x.RelationFlowNo,
                    PatternSource=x.PatternSource
                }).ToList(),
                NeedPrint = false,
                NeedValidationIntegral = false,
                ScoreRangeParam = BusinessLogicCommon.OrderAmountLogic.AfterOrder.ConsumptionCalculationModel.Empty
            });

            // With DoPayment, each pay row is flagged revoked again, but this update is limited to
            // the payment types listed in the SQL.
            if (param.DoPayment)
            {
                foreach (var p in revokeOrdersQuery)
                {
                    //状态只允许消费和退款
                    await MyContext.Instance.DB.Ado.ExecuteCommandAsync("Update Bi_Pos_Consumption_Pay set IsRevoked = 1 where Id = @Id and OrderPaymentType in(1,25)", new { Id = p.Id });
                }
            }

            await B(logic);
        }

        /// <summary>
        /// 撤销并退还现金消费=>消费现金支付
        /// </summary>
        private async Task RefundCashPay(RefundPayAmountParam param)
        {
            // Without an explicit cash amount, the magnitude of RevokeAmount plus RefundAmount,
            // rounded to two places, is refunded. Example: RevokeAmount -30 and RefundAmount -20
            // give 50.
            if (!param.CashAmount.HasValue)
            {
                param.CashAmount = Math.Abs((param.RevokeAmount + param.RefundAmount).ToDecimal(2));
            }

            // Nothing is refunded or written when the cash amount is zero.
            if (Math.Abs(param.CashAmount.ToDecimal()) <= 0)
            {
                return;
            }

            // A new GUID in hex form is used as the refund number, so every cash refund gets a
            // distinct one.
            var hex = Guid.NewGuid().ToHexString();
            var order = await MyContext.Instance.DB.Queryable<PosConsumptionPayInfo>().Where(x => x.Id == param.CashPayId)
                .FirstAsync();

            // The refund row copies the order, consumption, original payment type and flow number
            // from the pay row found by param.CashPayId.
            PosConsumptionPayRefundInfo posConsumptionPayRefundInfo = new PosConsumptionPayRefundInfo
            {
                RelationPayId = param.CashPayId,
                RelationRefundNo = hex,
                RelationOrderId = order.OrderId,
                RelationPosConsumptionId = order.PosConsumptionId,
                OriginalOrderType = order.OrderPaymentType,
                RefundAmount = param.CashAmount.ToDecimal(),
                RelationFlowNo = order.RelationFlowNo
            };
            //现金退交易
            await MyContext.Instance.DB.Insertable(posConsumptionPayRefundInfo).ExecuteCommandAsync();
            // The pay row is flagged revoked after the refund row is saved. RefreshPayAmount then
            // runs with excludeBackRefundAmount and skipRevertTraText set.
            await MyContext.Instance.DB.Ado.ExecuteCommandAsync("Update Bi_Pos_Consumption_Pay set IsRevoked = 1 where Id = @Id", new { Id = param.CashPayId });
            //退钱只做去掉营业科目的操作
            PosAmountDomainSearcher.RefreshPayAmount(MyContext.Instance.DB, OrderLogic.OrderData.BelongingShopId, OrderLogic.OrderData.OrderId, param.CashPayId, OrderPaymentType.CashPay, excludeBackRefundAmount: true, skipRevertTraText: true);
        }

        /// <summary>
        /// 撤销代金券支付
        /// </summary>
        private static async Task RefundDeductionCouponPay(RefundPayAmountParam param, ConsumptionLogic logic, SqlSugarClient db)
        {
            // The original voucher pay row must exist; otherwise a plain Exception aborts the
            // refund.
            var pay = await db.Queryable<PosConsumptionPayInfo>()
                .Where(x => x.Id == param.DeductionCouponPayId)
                .FirstAsync();
            if (pay == null)
            {
                throw new Exception("退交易失败:代金券作废失败,原始支付单不存在");
            }

            // The refund uses the refund logic's order number, relation order id and POS
            // consumption id. This method does not pass back the duplicate-refund message from
            // SaveRefundRecord.
            await SaveRefundRecord(db, new PosConsumptionPayRefundInfo
            {
                RelationPayId = param.DeductionCouponPayId,
                RelationRefundNo = logic.Consumption.OrderNo,
                RelationOrderId = logic.Consumption.RelationOrderId,
                RelationPosConsumptionId = logic.Consumption.PosConsumeId,
                OriginalOrderType = (int)OrderPaymentType.DeductionCouponPay,
                RefundAmount = param.Amount.ToDecimal(),
                RelationFlowNo = pay.RelationFlowNo
            }, pay);
        }

        /// <summary>
        /// 撤销第三方代金券支付
        /// </summary>
        private static async Task<string> RefundThirdGroupCouponPay(RefundPayAmountParam param, BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic logic, SqlSugarClient db)
        {
            // Same flow as RefundDeductionCouponPay, for third-party vouchers, except that the
            // SaveRefundRecord result is returned to the caller.
            var pay = await db.Queryable<PosConsumptionPayInfo>().Where(x => x.Id == param.ThirdGroupCouponPayId).FirstAsync();
            if (pay == null)
            {
                throw new Exception("退交易失败:第三方代金券作废失败,原始支付单不存在");
            }

            var err = await SaveRefundRecord(db, new PosConsumptionPayRefundInfo
            {
                RelationPayId = param.ThirdGroupCouponPayId,
                RelationRefundNo = logic.Consumption.OrderNo,
                RelationOrderId = logic.Consumption.RelationOrderId,
                RelationPosConsumptionId = logic.Consumption.PosConsumeId,
                OriginalOrderType = (int)OrderPaymentType.Groupon3rdCouponPay,
                RefundAmount = param.Amount.ToDecimal(),
                RelationFlowNo = pay.RelationFlowNo
            }, pay);
            return err;
        }

        /// <summary>
        /// 标记支付单已撤销并保存退款记录
        /// </summary>
        private static async Task<string> SaveRefundRecord(SqlSugarClient db, PosConsumptionPayRefundInfo refundInfo, PosConsumptionPayInfo pay)
        {
            // An existing refund row with this pay id and the pay row's own payment type marks a
            // repeat; nothing is written and a message is returned. An empty string means the
            // refund was saved.
            var existRefundInfo = await db.Queryable<PosConsumptionPayRefundInfo>()
                .Where(x => x.RelationPayId == pay.Id && x.OriginalOrderType == pay.OrderPaymentType)
                .FirstAsync();
            if (existRefundInfo == null)
            {
                // On a first refund, the pay row is flagged revoked, its amounts are refreshed,
                // and then the refund row is inserted, so the existence check above finds it next
                // time.
                await db.Ado.ExecuteCommandAsync("Update Bi_Pos_Consumption_Pay set IsRevoked = 1 where Id = @Id",new{Id = pay.Id});
                PosAmountDomainSearcher.RefreshPayAmount(QueryExpression.Of<PosConsumptionPayInfo>().Where(x=>x.Id == pay.Id).Build(),db: db,skipRevertTraText: true);
                await db.Insertable(refundInfo).ExecuteCommandAsync();
                return "";
            }

            return "已退款，请勿重复操作";
        }
        #endregion
    }
}
