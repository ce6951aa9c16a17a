/*
 * Handles member-card login and its discount recalculation, rollback of stored-value and points
 * charges, restoring a suspended (hang) order, table clearing, time fees, cancel, return and
 * partial-return flows, item copy, split, remark and urgent edits, and building exception records.
 * Most instance methods work through the service's shared ConsumptionLogic, so they act on
 * whatever consumption that object holds. The static methods load or build their own
 * ConsumptionLogic from a database client. Edit methods mutate through ConsumptionLogic, run
 * ExecuteConsumption in the CalcConsumption scene with UpdateDish false, then persist with
 * SaveConsumptionDataRecusive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using SqlSugar;
using static DALLALIN.RMS.BusinessLogicCommon.Constants.RedisKeyConsts;
using MemberBenefitsSetService = DALLALIN.RMS.BusinessLogicCommon.MemberBenefitsSetService;
using CouponBenefitsSetService = DALLALIN.RMS.BusinessLogicCommon.MemberBenefits.CouponBenefitsSetService;
namespace DALLALIN.RMS.Business.Services
{

    public partial class ConsumptionService
    {
       #region 确认支付方式成功之后
        
        /// <summary>
        /// 找回消费的时候，需要把充值卡的转到对应积分种子的冻结余额（如果的确发行了的话，发行了，说明是做了积分种子逻辑）
        /// 如果已经积分了，那完事了，不能在撤销冻结余额了
        /// </summary>
        /// <returns></returns>
        public async Task CancelEquitiesCard()
        {
            // 处理储值卡上的
            List<ConsumptionPayVModel> payVModels =
                ConsumptionLogic.Pays.Where(t => t.CardPayDetailVModel?.CardActionInfo != null).ToList();
            // Only pays whose card detail carries card action info were selected above. Each one
            // goes to the member give service in turn, and each call is awaited before the next
            // starts.
            foreach (ConsumptionPayVModel pay in payVModels)
            {
                await MemberIGiveService.RemoveForPointsChargedCard(pay.CardPayDetailVModel);
            }
            // 处理积分上
            List<ConsumptionExchangeVModel> exchanges = ConsumptionLogic.GetConsumptionExchangeVModels();
            // Points exchanges are reversed after all card pays, again one at a time. An empty
            // list from either source makes its loop a no-op.
            foreach (ConsumptionExchangeVModel exchange in exchanges)
            {
                await MemberIGiveService.RemoveForPointsChargedIntegralFrozenBalance(exchange);
            }
        }

        /// <summary>
        /// Updates the in-memory card only when HasMemberCard reports one. The null-forgiving
        /// MemberCard below relies on that check having passed.
        /// </summary>
        public async Task SetHasMemberChecked()
        {
            // When no member card is present, the method returns without touching the consumption.
            if (await HasMemberCard())
            {
                await ConsumptionLogic.UpdateMemberCardInMem(CardOperation.MemberLogin, MemberCard!);
            }
        }

        /// <summary>
        /// 此逻辑也需要支持普通下单POS不走RT下单
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="usedFromType"></param>
        /// <param name="hasCheckCardPwd">此次交易是否已经验证过会员卡密码</param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task MemberLogin(CardDetailVModel memberCard, MemberLoginType usedFromType,bool hasCheckCardPwd=false,SqlSugarClient db=null)
        {
            // This guard runs before any state is touched. A refused login leaves the consumption
            // exactly as it was.
            if (!memberCard.IsAllowMemberLogin)
            {
                throw new Exception("该交易不支持会员登录。");
            }

            //新的会员卡优惠 
            if (ConsumptionLogic.IsOpenNewMemberBenefits)
            { 
                // The argument is true only outside a promo trial. The activity ids the
                // initialised logic reports as used, with a null filter, are then written back
                // onto the consumption record.
                var memberBenefitsLogic = await ConsumptionLogic.InitNewMemberDiscounts(PromoTrial.IsTrial == false);
                //初始化消费模型的会员卡优惠记录
                ConsumptionLogic.Consumption.MemberBenefitsActivityIds = memberBenefitsLogic.GetUsedActivityIds(null);
            }
            
            // The card's ex id is registered with the logic for every login type. Only the
            // explicit MemberLogin type below also calls the remote member login.
            ConsumptionLogic.AddMemberCardExID(memberCard.BaseCard.MemberCardExID);
            if (usedFromType == MemberLoginType.MemberLogin)
            {
                // Sends the card ex id, auth code, password and this device's serial to
                // LoginMemberCardV10. Other login types skip the remote call and go straight to
                // promotion and rights handling.
                await DIApp<MemberService>.Instance.LoginMemberCardV10(new MemberCardLoginReqDto()
                {
                    MemberCardExID = memberCard.MemberCardExID,
                    AuthCode = memberCard.AuthCode,
                    CardPassword = memberCard.CardPassword,
                    DeviceSN = ConsumptionLogic.DeviceSN,
                });
                 
            }


            // Reads the service's MemberCard, not the memberCard argument. It looks for the
            // hand-together promotion id in the promo info of the first card only.
            PromoInfoEntitys promoInfoEntitys = MemberCard!.MemInfo!.Cards.FirstOrDefault()
                ?.PromoInfo.FirstOrDefault(t => t.PromoId == MemberInnerConsts.HandTogetherPromotionID);
            if (promoInfoEntitys != null)
            {
                // Marks the consumption as carrying the hand-together promotion and keeps its
                // recharge statement id for later steps. When the promotion is absent, both values
                // keep whatever they held before.
                ConsumptionLogic.ExistHandTogetherPromo = true;
                ConsumptionLogic.HandTogetherRechargeStatementId = promoInfoEntitys.RechargeStatementID;
            }
            
            // The branch depends on whether the loaded card grants basic member rights. Only that
            // case writes the member ex id and identification code onto the consumption.
            if (MemberCard.HasMemberBasicRights)
            {
                ConsumptionLogic.Consumption.MemberCardExID = memberCard.MemberCardExID;
                ConsumptionLogic.Consumption.MemberIdentificationCode = memberCard.IdentificationCode;
                
                // Member info is fetched only when the member record is not reported deleted under
                // the given client. The client may be null when the caller passes none.
                if (!DsUtils.IsModelDeleted(MemberCard.MemInfo, db))
                {
                    string memberId = MemberCard!.MemInfo!.MemberInfoID;
                    var memberInfoQuery = DsUtils.GetMemberInfoQuery(memberId);
                    var memberInfo = await memberInfoQuery.FirstAsync();
                    // The outgoing-give card info is refreshed first. Then the statement-pay
                    // member id, name and ex id are copied from the freshly queried member info
                    // onto the consumption.
                    await UpdateOutGiveMemberCardInfo(memberInfo);
                    ConsumptionLogic.Consumption.StatementPayMemberCardID = memberInfo.StatementPayMemberID; 
                    ConsumptionLogic.Consumption.StatementPayMemberCardName = memberInfo.StatementPayMemberName;
                    ConsumptionLogic.Consumption.StatementPayMemberCardExID = memberInfo.StatementPayMemberExID;
                }

                // Stored-card pay amount is recalculated before any benefit checks, so the
                // activities below see the updated payable amount.
                await ConsumptionLogic.CalcStoreCardPayAmount();
                if (ConsumptionLogic.IsOpenNewMemberBenefits)
                {
                    //2025-5-6新增判断储值返券活动
                    await ConsumptionLogic.MemberBenefitsLogic.OrderBenefit.CheckExistActivity<CardFanConfigAddSetModel>();
                    // Activities are re-initialised for dine-in settlement, validated and
                    // recalculated only when the coupon check returns at least one id. This order
                    // matters: InitAppActivities replaces any existing application,
                    // CheckMemberBenefitsActivity validates, and CalculatingActivity computes
                    // amounts.
                    var activIds= await ConsumptionLogic.CheckCouponMemberBenefits();
                        if (activIds.Count>0)
                        {
                          
                            // 如果当前活动已经存在记录，则直接替换应用，存在多次调用
                         
                            ConsumptionLogic.MemberBenefitsLogic.OrderBenefit.InitAppActivities(OrderBenefitScene.DineInSetlement,true) ;
                                                            //按照新会员卡优惠做去验证
                                await ConsumptionLogic.CheckMemberBenefitsActivity();
                                await ConsumptionLogic.MemberBenefitsLogic.CalculatingActivity(true,OrderBenefitScene.DineInSetlement);
                     
                        }
                }
                else
                {
                    //实体卡优惠
                    await ConsumptionLogic.CalculationCardDishPromotionAmount();
                        
                }
            }
            else
            {
                
                // A card without basic rights still gets the stored-value coupon activity check
                // when new member benefits are on. The same init, validate and calculate sequence
                // is used.
                if (ConsumptionLogic.IsOpenNewMemberBenefits)
                {
                    //2025-5-6新增判断储值返券活动
                    await ConsumptionLogic.MemberBenefitsLogic.OrderBenefit.CheckExistActivity<CardFanConfigAddSetModel>();
                    var activIds= await ConsumptionLogic.CheckCouponMemberBenefits();
                    if (activIds.Count>0)
                    {
                        ConsumptionLogic.MemberBenefitsLogic.OrderBenefit.InitAppActivities(OrderBenefitScene.DineInSetlement,true) ;
                        //按照新会员卡优惠做去验证
                        await ConsumptionLogic.CheckMemberBenefitsActivity();
                        await ConsumptionLogic.MemberBenefitsLogic.CalculatingActivity(true,OrderBenefitScene.DineInSetlement);
                        
                    }
                }
                
                // Runs for every card without basic rights, whether or not new member benefits are
                // enabled and whether or not any activity was found.
                await SetUnknownDiscount();
            }

            //检查是否覆盖了聚合码支付
            await ConsumptionLogic.MergePaysIfNecessary();
        }

        /// <summary>
        /// 退掉优惠券信息
        /// </summary>
        /// <returns></returns>
        public async Task RefundCoupons()
        {
           
            
            // Pure delegation: the coupon refund work happens entirely inside ConsumptionLogic.
            await ConsumptionLogic
                    .RefundCoupons();
          
        }


        /// <summary>
        /// Rebuilds coupon usage for a settled consumption. First the category quantity collection
        /// runs. Then, unless UpdataCouponWithLogic handles everything, the code registers each
        /// coupon activity, sets the multiplex flags and calls UseActivity once per activity id. It
        /// then copies the resulting usage data onto the matching promotion coupon lines.
        /// </summary>
        private static async Task UpdateCouponUsageStatus(ConsumptionLogic logic)
        {
            // Any status other than Settled ends the method here, so restoring an unsettled order
            // to the cart leaves coupon usage untouched.
            if (logic.Consumption.ConsumptionStatus != DiningOrderStatus.Settled)
            {
                return;
            }


            try
            {
                // Only parameters matching the service's partial-number category types are
                // collected. The quantity collection is called with its last flag false.
                CouponIssuanceService couponIssuanceService = DIApp<CouponIssuanceService>.Instance;
                (List<PosPromotionCouponsInfo> filteredCoupons, List<PromotionParamForAmountV10> filteredAmount, List<PromotionSimpleParam> filteredPromotionParams) = logic.GetPromoParamCombination(couponIssuanceService!.PartialNumCategoryTypes);
                await couponIssuanceService.ExecuteCategoryQuantityCollection(filteredPromotionParams, logic.Consumption, false);
            }
            catch (Exception e)
            {
                // A failure is logged at info level with the root consumption id, and processing
                // continues with the usage rebuild.
                LogUtil.Info($"扣减优惠券类目的剩余数量，失败了,{logic.Consumption.ConsumptionRootId}");
            }
            
            
            // When this returns true, the activity-by-activity usage below is skipped entirely.
            if (await UpdataCouponWithLogic(logic))
            {
                return;
            }
            // No promotion coupons means there is nothing to link usages to, so the method stops.
            if (logic.PromotionCoupons.IsNullOrEmpty())
            {
                return;
            }

            try
            {
                (List<PosPromotionCouponsInfo> filteredCoupons,List<PromotionParamForAmountV10> filteredAmount,List<PromotionSimpleParam> filteredPromotionParams)  = logic.GetPromoParamCombination();
            }
            catch (Exception e)
            {
                LogUtil.Info($"扣减优惠券类目的剩余数量，失败了,{logic.Consumption.ConsumptionRootId}");
            }
            
           // Coupon lines are grouped by promotion id, so later usage results can be matched by
           // PromotionId first and by ConsumptionValue second.
           var htPms=(   logic.PromotionCoupons ?? new List<PosPromotionCouponsInfo>()).GroupBy(t => t.PromotionId)
                .ToDictionary(t => t.Key, t => t.ToList());
           //先分组，然后每组先按照是否核销与否进行二级分组，建立核销字典 
           var couponIds = logic.PromotionGroups.Select(t => t.ActivityId.ToLong()).Distinct().ToList();
           //使用范围活动id分组
           var ranIds = logic.PromotionGroups.GroupBy(it => it.ActivityId.ToLong())
               .ToDictionary(it => it.Key, it => it.ToList());
          
            // Iterates the distinct activity ids taken from the promotion groups. Duplicate groups
            // for the same activity register it only once.
            foreach (var coupon in couponIds)
            {
                // Ids that convert to zero or below are not registered as activities.
                if (coupon>0)
                {
                    // Each activity is registered on the order benefit in the dine-in settlement
                    // scene before multiplex flags are set.
                    await logic.MemberBenefitsLogic.OrderBenefit.AddActivityAsync( new MemberBenefitsAddSetModel() {ActivityId =coupon }
                        ,OrderBenefitScene.DineInSetlement);
                }
             
            }
            try
            {
                // A failure while setting the reuse-by-dish flags is logged and ignored, so usage
                // still proceeds.
                await  logic.MemberBenefitsLogic.SetMultiplexCheckByDishId();

            }
            catch (Exception e)
            {
                LogUtil.Info($"设置优惠券复用标志,{logic.Consumption.ConsumptionRootId}");
            }
            //轮循新的活动处理，每个活动可能有多个券
            var businessParams = ranIds.Select(t=> new MemberBenefitsUseParamVModel()
            {
                OperatorId = logic.Consumption.OperatorId,
                ActivityId = t.Key+"",
                OrderNo = logic.Consumption.ConsumptionSerialNumber,
                OrderNoType =(int)OrderBenefitsUseType.DineInOrder,
                RiskCode =logic.Consumption.BizLongFields.NeZkZfm,
                StoreId = logic.Consumption.ShopCode  ,
            }).ToList(); 
            // One UseActivity call is made per key of the activity grouping. For example, three
            // promotion groups with activity ids 5, 5 and 9 produce two calls.
            var dinApp = DIApp<MemberBenefitsSetService>.Instance;
            foreach (var item in businessParams)
            {
                try
                {
                    // The three boolean flags are passed as false, true, true. The result's
                    // HadCoupons lists the coupons this activity consumed.
                    var useResult = await dinApp!.UseActivity(item, false,true,true);
                    if (useResult.HadCoupons.Any())
                    {
                        foreach (var coupon in useResult.HadCoupons)
                        {
                            // A coupon without usages skips the usage link but still gets its
                            // restrict detail assigned below.
                            if (coupon.Usages.Any())
                            {
                                // The first usage record is stamped with the coupon's category
                                // type id and the root consumption id, then attached to every line
                                // in the same promotion group whose ConsumptionValue equals the
                                // coupon's ActivityId.
                                coupon.Usages.First().PartialNumCategoryTypesId = coupon.PartialNumCategoryTypesId;
                                coupon.Usages.First().DineOrderId = logic.Consumption.ConsumptionRootId;
                                htPms.GetOrDefault(coupon.PromotionId.ToLong())
                                    ?.Where(t => t.ConsumptionValue.ToLong() == coupon.ActivityId.ToLong())
                                    .ToList()
                                    .ForEach(t =>  t.PosCouponLinesUsages=   coupon.Usages.First());
                            }
                           
                            // The usage set id is written into the restrict detail before that
                            // same detail object is assigned to the matching lines, so the lines
                            // carry it.
                            coupon.PromotionRestrictDetailVModel.RestrictValue.CouponUsage.UsageSetId = coupon.CouponsUsageId;
                            htPms.GetOrDefault(coupon.PromotionId.ToLong())
                                ?.Where(t => t.ConsumptionValue.ToLong() == coupon.ActivityId.ToLong())
                                .ToList()
                                .ForEach(t =>
                                {
                                    t.PromotionRestrictDetailVModel = coupon.PromotionRestrictDetailVModel;

                                });
                            
                            // The usage list is emptied after linking. The first usage object
                            // already attached to the lines is still referenced by them.
                            coupon.Usages.Clear();
                        
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed activity waits one second, logs the serialized parameters, and the
                    // loop moves on to the next activity.
                    await Task.Delay(1000);
                    LogUtil.Info($"券核销失败：{JsonConvert.SerializeObject(item)}");
                }
            }

        }

        /// <summary>
        /// 只更新会员卡
        /// </summary>
        /// <param name="memberCard"></param>
        /// <returns></returns>
        /// <exception cref="NoToPosUiException"></exception>
        public async Task  OnlyUpdateMemberCard(CardDetailVModel memberCard)
        {
            // Rejects a card lacking basic member rights before any field is written.
            if (!memberCard.HasMemberBasicRights)
            {
                throw new NoToPosUiException("更新会员卡信息时，请传入有效的会员卡身份");
            }

            // Ex id and identification code come from the card itself. The MemberCardID assigned
            // next takes the base card's ex id.
            ConsumptionLogic.Consumption.MemberCardExID = memberCard.MemberCardExID;
            ConsumptionLogic.Consumption.MemberIdentificationCode = memberCard.IdentificationCode;
            ConsumptionLogic.Consumption.MemberCardID = memberCard.BaseCard.MemberCardExID;


            // Refreshes in-memory card data with the ChargeToCard operation. No card object is
            // passed here.
            await ConsumptionLogic.UpdateMemberCardInMem(CardOperation.ChargeToCard);
        }

        #endregion

        #region 挂单，还原，取消

        /// <summary>
        /// 挂单还原
        /// </summary>
        /// <param name="hangId"></param>
        /// <param name="deviceSn"></param>
        /// <param name="terminalId"></param>
        /// <returns></returns>
        /// <exception cref="NoToPosUiException"></exception>
        public async Task ReStoreFromHangOrder(long hangId, string deviceSn, long terminalId)
        {
//如果加不上redis锁
            if (!Db.CopyNew().SetCommand("NX", new { terminalId },()=> Db.CopyNew().Updateable<ContinueconsumptionHangconsumptionInfo>()
                    .SetColumns(it=>it.TerminalId==terminalId)
                    .Where(z=>z.HangupStatus==1&&z.TerminalId==0&&z.Id==hangId).ExecuteCommandAsync()))
            {
                //如果不为1则提示还未锁定，不为0提示被其他人还原了，为0证明已经还原
                ContinueconsumptionHangconsumptionInfo isHangupExist = await Db.CopyNew().Queryable<ContinueconsumptionHangconsumptionInfo>().FirstAsync(t => t.Id == hangId && t.StatusCode ==1 && t.IsDeleted == 0);
                // Reached only when claiming the hang row for this terminal failed. The row is
                // re-read, and it must have status code 1 and not be deleted, to tell the caller
                // why.
                if (isHangupExist==null)
                {
                 
                    throw new Exception("订单已不存在，不能被取回"); //不存在
                }
                
                // Still hung but claimed by another terminal: the message names that terminal.
                if (isHangupExist.HangupStatus==1 && isHangupExist.TerminalId != 0)
                {
                    throw new Exception($"该订单正被{isHangupExist.TerminalName}操作中");
                }
                // Hangup status 0 means the order was already restored. The message reports who
                // restored it and when.
                if (isHangupExist.HangupStatus == 0)
                {
                    throw new Exception($"该订单已被{isHangupExist.RestoreOprEmpName}于{isHangupExist.RestoreTime}成功取回");
                }
                ///根据主订单查询判断是否已经有子订单下单了 提示前端做对应更新
                ConsumptionInfo consumptionInfo= await Db.CopyNew().Queryable<ConsumptionInfo>().Where(z => z.HangupResourceId==isHangupExist.Id&&z.StatusCode==1).FirstAsync();
                // A live consumption created from this hang resource means another waiter already
                // took it over.
                if (consumptionInfo!=null)
                {
                    
                    throw new Exception($"该订单已被第[{consumptionInfo.StaffId}]号服务员{consumptionInfo.ConsumptionStatus.GetDescription()}于[{consumptionInfo.CreatedOn}成功取回");
                }
                
                // When none of the known states apply, the failed claim is reported as contention,
                // and the caller is asked to retry.
                throw new NoToPosUiException("请求过于频繁，请稍后重试");
            }

            // Code-first setup runs before the try block, so a failure here does not reach the
            // claim-release code below.
            await Db.CopyNew().CreateCodeFirst();

            try
            {


                //在本店有做挂单的情况下，先还原好，再对账单进行操作，而非远端挂单每次都得还原
                //远端挂单，还在打包时传了一个
                ContinueconsumptionHangconsumptionInfo hangInfo =
                    await Db.Queryable<ContinueconsumptionHangconsumptionInfo>().FirstAsync(t =>
                        t.Id == hangId && t.HangupStatus == 1 && t.IsDeleted == 0 && t.HangupStatus == 1);
                // Re-reads the hang row after the claim. A row no longer hung (status 1) aborts
                // the restore.
                if (hangInfo == null)
                {
                    string errMsg = "此订单仍未被锁定（取回）";
                    throw new NoToPosUiException(errMsg);
                    
                }

                // An empty hang payload cannot be restored and aborts before any logic state
                // changes.
                if (!hangInfo.HangupConsumption.NotNullOrEmpty())
                {
                    throw new NoToPosUiException("挂单信息确实，请传入有效的挂单信息");
                }

                 // The root consumption id comes from the hang row's payload id. The root serial
                 // number is that id as a decimal string.
                 long consumptionId = hangInfo.ContinuePaymentPayloadId;
                //生成主单号
                 string consumptionSerialNumber = consumptionId +"";
                //子单号
                var subcodeSerialNumber = $"{deviceSn}{DateTime.Now.ToDayIntStr()}";
                
                // The sub serial is the device serial plus the day string, followed by the next
                // sequence number padded to four digits. For example, sequence 41 yields a suffix
                // of 0042.
                int sn = await ConsumptionLogic.GetSerialNumber(subcodeSerialNumber);
                var subConsumptionSerialNumber = $"{subcodeSerialNumber}{sn + 1:D4}";

                //赋值账单主键Id
                ConsumptionLogic.ConsumptionId = consumptionId;
                //赋值子账单号
                ConsumptionLogic.Consumption.ConsumptionSerialNumber = subConsumptionSerialNumber;
                //指定主单号
                ConsumptionLogic.Consumption.ConsumptionRootId = consumptionId;
                // The table root id is taken from the hang row, not from the current table.
                ConsumptionLogic.Consumption.TableRootId = hangInfo.TableId;
                //获取主账单信息
                ConsumptionInfo consumptionInfo = await Db.CopyNew().Queryable<ConsumptionInfo>().Where(t => t.Id == consumptionId)
                        .FirstAsync()
                    ?? throw new NoToPosUiException($"挂单还原，获取主账单对应的账单信息错误,{consumptionId}");
                //如果是挂单的保留前菜 self 里面已经缓存了
                bool keepAppetizer=hangInfo.HangupType == (int)HangUpType.consumptionPlat.HangUpAddPreload ||
                    ConsumptionLogic.ConsumptionSetting
                        .ConsumptionComSetting.HangUpSelfEngine.OrderModel.RecoverRetainFront;
                // This branch runs for the HangUpAddPreload type, or when the init type is
                // FromHubTable and front items are retained. keepAppetizer drops the FromHubTable
                // condition, so retaining front items under another init type goes to the else
                // branch with keepAppetizer true.
                if (hangInfo.HangupType ==(int)HangUpType.consumptionPlat.HangUpAddPreload|| (ConsumptionLogic.ConsumptionSetting.ConsumptionComSetting.HangUpSelfEngine.ConsumptionOrderInitType==ConsumptionOrderInitType.FromHubTable&&
                        ConsumptionLogic.ConsumptionSetting
                            .ConsumptionComSetting.HangUpSelfEngine.OrderModel.RecoverRetainFront ))
                {
                    //挂单的以挂单的员工信息为准
                    SetCurrentOperatorV10 operate = new SetCurrentOperatorV10()
                    {
                        StaffId = consumptionInfo.StaffId,
                        EmployeeId = consumptionInfo.EmployeeId,
                        EmployeeName = consumptionInfo.EmployeeName
                    };
                    
                    //还原消费分类
                    await ConsumptionLogic.UpdateOrderParamFromSnaphoot(consumptionInfo.ConsumptionType,
                        new CurrentOrderParamV10()   { 
                            ConsumptionType = (int)consumptionInfo.ConsumptionType,
                            MemberCardExID = hangInfo.AuthNoMemberCardExid, 
                            IdentificationCode = string.IsNullOrEmpty(hangInfo.AuthNoCardIdentificationCode)?null: hangInfo.AuthNoCardIdentificationCode,
                            CardType = string.IsNullOrEmpty(hangInfo.AuthNoCardIdentificationCode)?null: int.Parse(hangInfo.AuthNoCardIdentificationCode.Substring(8,2)) ,

                        }, operate);
                   
                    //1 对人数进行处理（挂单） 还原的挂单送的正数，消费记录消费人数Id为正(这里存在错误，如果还原的单据和存在的可能是不同的台位，因此人数上需要拿新的人数而非挂单的人数，这里需要调整)
                    ConsumptionLogic.Consumption.AdultCount = ConsumptionLogic.InitParams.CurrentOrder?.AdultCount??0;
                    // Both head counts come from the current order parameters, not the hang
                    // record, and they fall back to 0 when no current order is set.
                    ConsumptionLogic.Consumption.ChildCount = ConsumptionLogic.InitParams.CurrentOrder?.ChildCount??0;
                    //2. 对备注进行还原 挂单享的备注是新账单的备注，加上老账单的挂单备注，需要汇总
                    //先查询出之前老账单的备注
                    var oldConsumptionRemarkList = await Db.CopyNew().Queryable<ConsumptionorderremarkInfo>().Where(t => t.RootConsumptionId == consumptionId && t.StatusCode==1 && t.IsDeleted==0).ToListAsync();
                    //查看挂单账单上是否有远程挂单挂上来的备注，如果有加进去
                  
                    //判断老账单备注与挂单备注，保证备注不重复
                    //如果是挂单账单的自带备注而非远端的需要加入进去
                    ConsumptionLogic.ConsumptionRemarkList.AddRangeIfThereIsAny(oldConsumptionRemarkList.Where(t => t.RemarkType !=1 && ConsumptionLogic.ConsumptionRemarkList.All(m => m.Remark != t.Remark)).ToList());
                    //3. 写入（以挂单为准，处理，这个处理是做了集团账号挂上来的会员信息情况，在挂单时检查会员合法性外）
                    //这个客户名称要不要？会议决定客户名称不要了，前端对应显示
                    ConsumptionLogic.Consumption.MemberCardExID = hangInfo.AuthNoMemberCardExid;
                    // Custom field 30 receives the identification code as stored. Field 40
                    // receives the auth tag, or an empty string when the tag is null.
                    ConsumptionLogic.Consumption.BizCustomFiled30 = hangInfo.AuthNoCardIdentificationCode;
                    ConsumptionLogic.Consumption.BizCustomFiled40 = hangInfo.AuthTag ?? "";
                    //强制使用挂单的创建时间作为业务日期
                    ConsumptionLogic.Consumption.BusinessDate = consumptionInfo.BusinessDate;
                    //初始化账单号sn用于给数据库使用
                    ConsumptionLogic.InitConsumption();
                    //4. 由于账单中可以会也有优惠券信息，因此这里要把优惠券逆向查出来  这里如果是多次挂单则存在若已经核销的优惠不是正确的取这些优惠券活动的问题，需要处理
                   //重建优惠券使用结果 如果是自助挂单，将使用结果清空，执行优惠预算
                   
                   await ConsumptionLogic.RebuildCouponUseTrace(hangInfo.ContinuePaymentPayload,keepAppetizer);
                }
                else
                {
                    //重新赋值
                    ConsumptionLogic.ProcessedOn = hangInfo.CreatedOn;
                    //还原消费分类
                    await ConsumptionLogic.UpdateOrderParamFromSnaphoot(consumptionInfo.ConsumptionType, ConsumptionParams.HangConsumptionV10Param.CurrentOrderParam, new SetCurrentOperatorV10());
                    //重建优惠券使用结果
                    await ConsumptionLogic.RebuildCouponUseTrace(hangInfo.ContinuePaymentPayload, keepAppetizer);
          
                }
                           
                
                //更新之前的账单为无效
                await ConsumptionLogic.PreUpdateConsumptions(new CancelAttachVm()
                    { ConsumptionId = consumptionId, Reason = ArchiveReason.Unpaid.GetDescription() }, true);
                
                // Runs only after the previous consumption has been archived as unpaid, so the
                // snapshot reflects the rebuilt state.
                await ConsumptionLogic.PrepareOrGetOriConsumptionSnaphoot();
               
            }
            catch (Exception e)
            {
                //如果使用redis标签自动释放，可避免此放锁失败导致账单取不了，当前统一用5分钟自动释放
                //2025-4-8补充等接口调用完成后再释放，之前会导致挂单已释放但是数据还是缓存的
                await Db.CopyNew().Updateable<ContinueconsumptionHangconsumptionInfo>()
                    .SetColumns(it => new ContinueconsumptionHangconsumptionInfo() {TerminalId = 0})
                    .Where(z => z.Id == hangId && z.TerminalId == terminalId)
                    .ExecuteCommandAsync();
                
                // Only the message is logged and rethrown as NoToPosUiException. The terminal
                // claim was released just above, and it is released again in finally.
                LogUtil.Error(e.Message);
                throw new NoToPosUiException(e.Message);
            }
            finally
            {
                //如果使用redis标签自动释放，可避免此放锁失败导致账单取不了，当前统一用5分钟自动释放
                //2025-4-8补充等接口调用完成后再释放，之前会导致挂单已释放但是数据还是缓存的
                await Db.CopyNew().Updateable<ContinueconsumptionHangconsumptionInfo>()
                    .SetColumns(it => new ContinueconsumptionHangconsumptionInfo() {TerminalId = 0})
                    .Where(z => z.Id == hangId && z.TerminalId == terminalId)
                    .ExecuteCommandAsync();
            }
        }

        /// <summary>
        /// Creates code-first tables, then hands the id to ConsumptionIntoSnack with the fixed
        /// value 2. Any exception caught is logged in full and rethrown carrying only its message.
        /// </summary>
        public async Task RestoreSnackOrder(long consumptionId, string deviceSn, long terminalId)
        {
            await Db.CopyNew().CreateCodeFirst();

            try
            {
                
                ConsumptionIntoSnack(consumptionId, 2);

            }
            catch (Exception ex)
            {
               
                LogUtil.Error(ex.ToString());
                throw new NoToPosUiException(ex.Message);
            }
        }
        
        /// <summary>
        /// 将订单放进购物车
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="deviceSn"></param>
        /// <param name="terminalId"></param>
        /// <param name="db"></param>
        public static async Task RestoreOrderToShopCart(long consumptionId, string deviceSn, long terminalId,SqlSugarClient db=null)
        {
            // A fresh client copy is used when none is given. Schema creation is skipped when the
            // client already has an open transaction.
            db??= Db.CopyNew();
            if (db.Ado.Transaction == null)
            {
                await db.CreateCodeFirst();
            }

            try
            {
                // Builds a standalone logic bound to the given client, with empty promo codes.
                // Shop code and user id come from the static consumption parameters.
                var logic = new ConsumptionLogic()
                {
                    Db = db,
                    ConsumptionId = consumptionId,
                    ShopCode = ConsumptionParams.DeviceParam.ShopCode,
                    DeviceSN = deviceSn,
                    UserId = ConsumptionParams.OperatorParam.UserId, //先放这里
                    PromoCodes = [],
                    TerminalId = terminalId
                };
                // The consumption is ensured to exist first. Only then are its remaining details
                // loaded from the database into the logic.
                var consumption = await logic.EnsureConsumptionCreatedAsync(consumptionId, db);
                logic.Consumption = consumption;
                await logic.SetConsumptionInfoFromDbAsync();


                // Coupon usage is rebuilt only for settled consumptions, as the method checks
                // internally.
                await UpdateCouponUsageStatus(logic);

                // Promo model state is released after the coupon rebuild, on the success path
                // only.
                logic.FreePromoModel();
            }
            catch (Exception ex)
            {
               
                LogUtil.Error(ex.ToString());
                throw new NoToPosUiException(ex.Message);
            }
          
        }

        /// <summary>
        /// 删除之前的挂单，如果不删除的话则会在还原对应的账单号
        /// 使用场景：Pos清空桌台，清空的桌台需要保证远程专属是否一致，不一致则有问题
        /// </summary>
        /// <param name="hangId"></param>
        /// <returns></returns>
        public async Task DeleteHangOrder(long hangId)
        {
          // The invalidation is started with Task.Run and not awaited. This method returns before
          // MarkHangInvalid completes, and its exceptions do not reach the caller.
          Task.Run(async ()=>   await ConsumptionLogic.MarkHangInvalid(hangId));
        }

        /// <summary>
        /// 清理伙台
        /// </summary>
        /// <returns></returns>
        public async Task ClearTable()
        {
            //关联单没有则直接返回
            if (ConsumptionLogic.InitParams.CurrentOrder?.AssociatedConsumption == null)
            {
                // Without an associated consumption on the current order, no hang record is
                // touched.
                return;
            }

            // Marks the associated consumption's hang record invalid and waits for it to finish.
            await ConsumptionLogic.MarkHangInvalid(ConsumptionLogic.InitParams.CurrentOrder
                .AssociatedConsumption.Value
                .ConsumptionId
            );
        }
        #endregion

        #region 时长费

        /// <summary>
        /// Instance form that applies the service's own ConsumptionLogic to the static overload.
        /// </summary>
        public async Task SaveTimeFee(long feeId, SqlSugarClient db)
        {
            await SaveTimeFee(ConsumptionLogic, feeId, db);
        }


        /// <summary>
        /// Persists the time fee through the given logic, on the client supplied by the caller.
        /// </summary>
        public static async Task SaveTimeFee(ConsumptionLogic logic, long feeId, SqlSugarClient db)
        {
            await logic.SaveTimeFee(feeId, db);
        }

        #endregion


        /// <summary>
        /// 执行取消账单
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="canceledReason"></param>
        /// <param name="delete"></param>
        /// <param name="db"></param>
        private static async Task ExecuteCancelOrder(long consumptionId, string canceledReason, bool delete,
            SqlSugarClient db)
        {
            // Cancellation is carried out by ConsumptionLogic. The delete flag and the client are
            // passed through unchanged.
            await ConsumptionLogic.CancelOrder(consumptionId, canceledReason, delete, db);
        }

        /// <summary>
        /// 取消订单 这个会被当做异常来计算
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelOrder(BusinessParams.CancelOrderParamVModel param)
        {
            // Cancels the consumption the service currently holds, using its client and the reason
            // and delete flag from the request.
            await ExecuteCancelOrder(ConsumptionLogic.ConsumptionId, param.CanceledReason, param.Delete, ConsumptionLogic.Db);
        }

        #region 退货 整单退款

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static async Task ReturnOrder(BusinessParams.ReturnOrderParamVModel param, SqlSugarClient dbTran = null)
        {
            // Uses the caller's transaction when given, otherwise a task transaction. The
            // consumption is loaded on that same client before the return runs.
            SqlSugarClient db = dbTran ?? DsUtils.GetTaskTran();
            ConsumptionLogic logic = await ConsumptionLogic.GetFromDb(param.ConsumptionId, db);

            await logic.ReturnOrder(param);
        }
        /// <summary>
        /// 全量退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public static async Task OrderItemPartReturn(BusinessParams.OrderItemPartReturnParamVModel param)
        {
            // A merged-refund marker with value 1 and a seven-day expiry is written only when a
            // key name is supplied and the business switch is on.
            if (!string.IsNullOrEmpty(param.RedisKeyName) && ConsumptionLogic.GlobalParams.BusinessSwitch.EnableAllPayMergedRefund)
            {
                //7天失效
                await RedisCacheManager.Db_17.SetAsync($"AllPayMergedRefund:{param.RedisKeyName}", 1, TimeSpan.FromDays(7));
            }

            // The consumption is loaded into a new logic under a task transaction before the
            // refund maps are applied.
            ConsumptionLogic logic = await ConsumptionLogic.GetFromDb(param.ConsumptionId, DsUtils.GetTaskTran());

            //参数转换
            ApplyPartReturn(logic, param);

            // After the in-memory adjustments, the item-part-return scene is executed with the
            // caller's operator and the local IP as terminal IP.
            await logic.ExecuteConsumption(new ConsumptionParams()
            {
                OperatorParam = logic.InitParams.OperatorParam,
                ConsumptionScene = ConsumptionScene.ItemPartReturnV10,
                DineInOrderParam = { TerminalIp = NetworkHelper.GetLocalIP() }
            });

            // The logic's invoke state is logged after execution.
            LogUtil.Info($@"退菜invoke:{logic.Invoke}");
        }

        private static void ApplyPartReturn(ConsumptionLogic logic, BusinessParams.OrderItemPartReturnParamVModel param)
        {
            // Each entry reduces one pay's PaidAmount by num and adds -num to RefundAmount. For
            // example, paid 100 and num 30 give paid 70 and PaidPartially; num 100 gives paid 0
            // and Refund.
            foreach (var (payId, num) in param.RefundPayMaps)
            {
                var consumptionPayVModel =
                    logic.Pays.FirstOrDefault(t => t.Pay.PaymentRecordID.ToLong() == payId);
               
                // The pay must exist among the loaded pays. The lookup compares PaymentRecordID as
                // a long with the map key.
                consumptionPayVModel!.Pay.PaidAmount-= num;
                consumptionPayVModel.Pay.RefundAmount += -num;
                
                if (consumptionPayVModel.Pay.PaidAmount > 0)
                {
                    consumptionPayVModel.Pay.PayStatus = PayStatus.PaidPartially;
                }
                else
                {
                    consumptionPayVModel.Pay.PayStatus = PayStatus.Refund;
                }
            }

            // Each returned item is sent as its own single-entry return request, in map order.
            foreach ((long key, decimal value) in param.ItemIdNumMaps)
            {
                logic.ReturnOrderItem(new BusinessParams.ReturnOrderItemParamVModel
                {
                    ItemIdNumMaps = new Dictionary<long, decimal>()
                    {
                        { key, value }
                    },
                });
            }
            
            
            //重新计算消费
            logic.Consumption.ConsumptionStatus = DiningOrderStatus.Paying;
            //重算一下折扣，避免折扣是用的退菜前的，引用了被退菜的菜品造成误差。2023-8. 经测试，生产有bug
            logic.CalcConsumptionAmount(recalcOverride: false,true,true,false);
            
            //理论上这里的金额是会被冲平的
            if (logic.TotalObligationAmount != 0)
            {
                // The recalculation above runs with the status set to Paying. If the total
                // obligation is not exactly zero afterwards, the partial return is refused and the
                // caller is told to reverse the settlement.
                throw new MessageException("退菜后金额可能会发生异常，无法正常退菜，请反结账进行操作");
            }
        }


        #endregion

        #region 整单转菜品

        /// <summary>
        /// 复制订单
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task<bool> CopyOrderItems(BusinessParams.CopyOrderItemParamVModel param)
        {
            // The caller must pick at least one item and supply a target order type. Cancelled
            // consumptions are rejected before any copy starts.
            List<long> groupIds = param.OrderItemIds;

            if (groupIds.Count < 1)
            {
                throw new MessageException("未选择任何菜品");
            }

            if (param.TargetOrderParam.NextOrderType == null)
            {
                throw new Exception("目标订单类型缺失");
            }

            //如果账单已经取消，则不允许进行这个操作
            if (ConsumptionLogic.Consumption.ConsumptionStatus == DiningOrderStatus.Cancelled)
            {
                throw new Exception("取消状态的订单不允许进行复制订单操作。");
            }

            // Copying is delegated with the non-null target order type and the selected item ids;
            // its boolean result is returned as is.
            return await ConsumptionLogic.CopyOrderItems(param.TargetOrderParam.NextOrderType.Value, groupIds);
        }
        
        
        /// <summary>
        /// 修改菜品单价
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task ChangeOrderItemUnitPrice(BusinessParams.ChangeOrderItemPriceParamVModel param)
        {
            // Price change, recalculation and saving all happen inside ConsumptionLogic.
            await ConsumptionLogic.ChangeOrderItemUnitPrice(param);
        }
        #endregion

        #region 拆单
        /// <summary>
        /// Splits one item group into splitNum parts. A false result throws before any
        /// recalculation or save takes place.
        /// </summary>
        public async Task SplitOrderItem(string groupUniFlag,int splitNum)
        {
            var isSuccess = await ConsumptionLogic.SplitConsumptionItem(groupUniFlag,splitNum);
            if (!isSuccess)  throw new LogicException("拆单失败。");
            
            // Recalculates without updating dishes, then saves recursively, so the split becomes
            // persistent only after amounts are recomputed.
            await ConsumptionLogic.ExecuteConsumption(new ConsumptionParams
            {
                ConsumptionScene = ConsumptionScene.CalcConsumption,
                ConsumptionCalcParam =
                {
                    UpdateDish = false
                }
            });
            await ConsumptionLogic.SaveConsumptionDataRecusive();
        }
        #endregion

        #region 设置订单备注
        /// <summary>
        /// 设置订单备注
        /// </summary>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public async Task SetOrderRemarks(List<string> remarks)
        {
            // Remarks are set first, then the consumption is recalculated and saved recursively so
            // the change is persisted.
            await ConsumptionLogic.SetOrderRemarks(remarks);
            await ConsumptionLogic.ExecuteConsumption(new ConsumptionParams
            {
                ConsumptionScene = ConsumptionScene.CalcConsumption,
                ConsumptionCalcParam =
                {
                    UpdateDish = false
                }
            });
            await ConsumptionLogic.SaveConsumptionDataRecusive();
        }
        #endregion
        
        /// <summary>
        /// 设置明细行加急状态
        /// </summary>
        /// <param name="groupUniKeys"></param>
        /// <param name="isCancel">是否取消加急 true：取消加急 false：加急当前菜品</param>
        /// <returns></returns>
        public async Task SetItemIsUrgent(List<string> groupUniKeys,bool isCancel)
        {
            // isCancel true removes the urgent flag and false sets it. The consumption is then
            // recalculated and saved.
            await ConsumptionLogic.SetItemIsUrgent(groupUniKeys,isCancel);
            await ConsumptionLogic.ExecuteConsumption(new ConsumptionParams
            {
                ConsumptionScene = ConsumptionScene.CalcConsumption,
                ConsumptionCalcParam =
                {
                    UpdateDish = false
                }
            });
            await ConsumptionLogic.SaveConsumptionDataRecusive();
        }
        /// <summary>
        /// 设置当前账单批量明细行加急状态，加急后不可取消
        /// </summary>
        /// <param name="groupUniKeys"></param>
        /// <returns></returns>
        public async Task SetBatchItemsIsUrgent(List<string>? groupUniKeys)
        {
            // Batch flagging follows the same set, recalculate and save order. The key list may be
            // null, and ConsumptionLogic decides what null means.
            await ConsumptionLogic.SetBatchItemsIsUrgent(groupUniKeys);
            await ConsumptionLogic.ExecuteConsumption(new ConsumptionParams
            {
                ConsumptionScene = ConsumptionScene.CalcConsumption,
                ConsumptionCalcParam =
                {
                    UpdateDish = false
                }
            });
            await ConsumptionLogic.SaveConsumptionDataRecusive();
        }

        #region 异常记录

        /// <summary>
        /// 生成菜品级别的异常记录（退菜、菜品优惠、改价）
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="consumption"></param>
        /// <param name="item"></param>
        /// <param name="promo"></param>
        /// <param name="exceptionType"></param>
        /// <returns></returns>
        private static PosConsumptionExceptionInfo CreateItemExceptionInfo(ConsumptionLogic logic, PosConsumptionInfo consumption,
            OrderItemData item, ConsumptionPromoData promo, OrderExceptionType exceptionType)
        {
            // ReturnItem records use the item's return authoriser, reason and creator. The
            // description shows the absolute quantity formatted with g0, and the amount is the
            // item's total origin amount.
            if (exceptionType == OrderExceptionType.ReturnItem)
            {
                return new PosConsumptionExceptionInfo
                {
                    BrandId = logic.Consumption.BrandId,
                    OrgId = logic.Consumption.OrgId,
                    ShopCode = logic.Consumption.ShopCode,
                    ShopName = logic.Consumption.ShopName,
                    Authorizer = item.ReturnAuthName,
                    ConsumptionId = consumption.Id,
                    CreatedOn = DateTime.Now,
                    ExceptionDesc = $"退菜：{item.ItemName}/{Math.Abs(item.ItemNum).ToString("g0")}{item.SpecName}",
                    DishId = item.ItemId,
                    DishName = item.ItemName,
                    ExceptionAmount = item.TotalOriginAmount,
                    ConsumptionActualAmount = consumption.TotalActualAmount,
                    DishOriginAmount = item.TotalOriginAmount,
                    ExceptionType = (int)exceptionType,
                    LastSettleTime = DateTime.Now,
                    Id = SnowFlakeUtil.GetId(),
                    DishNum = item.ItemNum,
                    PreviousSettleTime = Consts.RMS_MinDate,
                    Reason = item.ReturnReason,
                    StatusCode = 1,
                    CreatedBy = item.CreatedBy,
                    CreatedName = item.CreatedName,
                    OperationTime = item.CreatedOn,
                    TableName = consumption.TableNames,
                    SyncStatus = 0,
                    BusinessDate = consumption.BusinessDate,
                    ConsumptionSerialNumber = consumption.SerialNumber
                };
            }

            // For the gift, item promotion and item discount types, promo fields are used when a
            // promo is given. Otherwise the amount falls back to the item's total promo amount and
            // the operator fields to empty or zero.
            if (exceptionType == OrderExceptionType.GiveItem
                || exceptionType == OrderExceptionType.ItemPromotion
                || exceptionType == OrderExceptionType.ItemDiscount)
            {
                return new PosConsumptionExceptionInfo
                {
                    BrandId = logic.Consumption.BrandId,
                    OrgId = logic.Consumption.OrgId,
                    ShopCode = logic.Consumption.ShopCode,
                    ShopName = logic.Consumption.ShopName,
                    Authorizer = promo?.AuthName ?? string.Empty,
                    ConsumptionId = consumption.Id,
                    CreatedOn = DateTime.Now,
                    ExceptionDesc = promo?.ActivityName,
                    DishId = item.ItemId,
                    DishName = item.ItemName + "(" + item.SpecName + ")",
                    ExceptionAmount = promo == null ? item.TotalPromoAmount : promo.TotalPromoAmount,
                    DishOriginAmount = item.ItemOriginAmount,
                    ConsumptionActualAmount = consumption.TotalActualAmount,
                    ExceptionType = (int)exceptionType,
                    LastSettleTime = DateTime.Now,
                    Id = SnowFlakeUtil.GetId(),
                    PreviousSettleTime = Consts.RMS_MinDate,
                    Reason = promo?.Reason ?? "",
                    DishNum = item.ItemNum,
                    StatusCode = 1,
                    CreatedBy = promo?.CreatedBy ?? 0L,
                    CreatedName = promo?.CreatedName ?? "",
                    OperationTime = promo?.CreatedOn ?? DateTime.Now,
                    TableName = consumption.TableNames,
                    SyncStatus = 0,
                    BusinessDate = consumption.BusinessDate,
                    ConsumptionSerialNumber = consumption.SerialNumber
                };
            }

            // Change-price records take the original price minus the new unit price as the amount.
            // For example, 30 changed to 25 records 5, using the change-price operator and reason.
            if (exceptionType == OrderExceptionType.ChangePrice)
            {
                return new PosConsumptionExceptionInfo
                {
                    BrandId = logic.Consumption.BrandId,
                    OrgId = logic.Consumption.OrgId,
                    ShopCode = logic.Consumption.ShopCode,
                    ShopName = logic.Consumption.ShopName,
                    Authorizer = item.ChangePriceExtraVm.OperatorName,
                    ConsumptionId = consumption.Id,
                    CreatedOn = DateTime.Now,
                    ExceptionDesc = $"修改单价,原价:{item.ChangePriceExtraVm.OriginalPrice},修改后价格:{item.ItemOriginPrice}",
                    DishId = item.ItemId,
                    DishName = item.ItemName + "(" + item.SpecName + ")",
                    ExceptionAmount = item.ChangePriceExtraVm.OriginalPrice - item.ItemOriginPrice,
                    ExceptionType = (int)exceptionType,
                    DishOriginAmount = item.ItemOriginAmount,
                    ConsumptionActualAmount = consumption.TotalActualAmount,
                    LastSettleTime = DateTime.Now,
                    Id = SnowFlakeUtil.GetId(),
                    DishNum = item.ItemNum,
                    PreviousSettleTime = Consts.RMS_MinDate,
                    Reason = item.ChangePriceExtraVm.Reason ?? "",
                    StatusCode = 1,
                    CreatedBy = item.ChangePriceExtraVm?.OperatorId ?? 0L,
                    CreatedName = item.ChangePriceExtraVm?.OperatorName ?? "",
                    OperationTime = item?.ChangePriceExtraVm.LastChangeTime ?? DateTime.Now,
                    TableName = consumption.TableNames,
                    SyncStatus = 0,
                    BusinessDate = consumption.BusinessDate,
                    ConsumptionSerialNumber = consumption.SerialNumber
                };
            }

            // Any other exception type yields null, so callers must handle a missing record.
            return null;
        }

        /// <summary>
        /// The exceptionType parameter is ignored. The fixed number 11 passed on is what ends up
        /// stored.
        /// </summary>
        private static PosConsumptionExceptionInfo CreateOrderExceptionInfoType11(ConsumptionLogic logic, PosConsumptionInfo consumption,
            ConsumptionPromoData promo, OrderExceptionType exceptionType)
        {
            return BuildOrderExceptionInfo(logic, consumption, promo, 11);
        }

        /// <summary>
        /// Like the other wrappers, this ignores its exceptionType argument and stores the fixed
        /// number 7.
        /// </summary>
        private static PosConsumptionExceptionInfo CreateOrderExceptionInfoType7(ConsumptionLogic logic, PosConsumptionInfo consumption,
            ConsumptionPromoData promo, OrderExceptionType exceptionType)
        {
            return BuildOrderExceptionInfo(logic, consumption, promo, 7);
        }

        /// <summary>
        /// Stores the fixed number 9 regardless of the exceptionType argument.
        /// </summary>
        private static PosConsumptionExceptionInfo CreateOrderExceptionInfoType9(ConsumptionLogic logic, PosConsumptionInfo consumption,
            ConsumptionPromoData promo, OrderExceptionType exceptionType)
        {
            return BuildOrderExceptionInfo(logic, consumption, promo, 9);
        }

        /// <summary>
        /// Stores the fixed number 8 regardless of the exceptionType argument.
        /// </summary>
        private static PosConsumptionExceptionInfo CreateOrderExceptionInfoType8(ConsumptionLogic logic, PosConsumptionInfo consumption,
            ConsumptionPromoData promo, OrderExceptionType exceptionType)
        {
            return BuildOrderExceptionInfo(logic, consumption, promo, 8);
        }

        /// <summary>
        /// 生成整单级别的优惠异常记录
        /// </summary>
        private static PosConsumptionExceptionInfo BuildOrderExceptionInfo(ConsumptionLogic logic, PosConsumptionInfo consumption,
            ConsumptionPromoData promo, int exceptionType)
        {
            // The promo must not be null, because ActivityName and TotalPromoAmount are read
            // directly. Only the authoriser, reason and creator fields fall back on a null promo.
            return new PosConsumptionExceptionInfo
            {
                BrandId = logic.Consumption.BrandId,
                OrgId = logic.Consumption.OrgId,
                ShopCode = logic.Consumption.ShopCode,
                ShopName = logic.Consumption.ShopName,
                Authorizer = promo?.AuthName ?? string.Empty,
                ConsumptionId = consumption.Id,
                CreatedOn = DateTime.Now,
                ExceptionDesc = promo.ActivityName,
                DishName = string.Empty,
                ExceptionAmount = promo.TotalPromoAmount,
                ConsumptionActualAmount = consumption.TotalActualAmount,
                ExceptionType = exceptionType,
                LastSettleTime = DateTime.Now,
                Id = SnowFlakeUtil.GetId(),
                PreviousSettleTime = Consts.RMS_MinDate,
                Reason = promo?.Reason ?? "",
                StatusCode = 1,
                CreatedBy = promo?.CreatedBy ?? 0L,
                CreatedName = promo?.CreatedName ?? "",
                OperationTime = promo?.CreatedOn ?? DateTime.Now,
                TableName = consumption.TableNames,
                SyncStatus = 0,
                BusinessDate = consumption.BusinessDate,
                ConsumptionSerialNumber = consumption.SerialNumber
            };
        }

        #endregion
        
    }
}
