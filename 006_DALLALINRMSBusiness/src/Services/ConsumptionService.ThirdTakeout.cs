/*
 * Handles third-party takeout orders and some purchase-order member steps for ConsumptionService.
 * Checkout recalculates an order's amounts, then refreshes its dishes and saves it, inside the
 * caller's transaction when one is passed. Reject, refund and cancel choose a path by the order's
 * ChannelType and call per-channel services resolved from provider. A YiLianYun order with an
 * origin order number and a shop number counts as a merged order, and its sibling orders are
 * looked up first. Private helpers issue, recharge or debit a member card and return its card
 * number or null. Instance helpers strip a promo or round-off from a ConsumptionLogic, log the
 * change and recalculate.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Business.Dals;
using SqlSugar;
using System.Collections.Concurrent;
using System.Reflection;
using OnlineData = DALLALIN.RMS.Models.Entitys.OnlineData;
using System.Text.Json;
using DALLALIN.RMS.Business;
using MemberDishDetailVModel = DALLALIN.RMS.Models.ViewModels.Consumption.MemberDishDetailVModel;
using Polly;
using Newtonsoft.Json;
using MySqlConnector;
using RouteSplitPrintSplitPrintSplitModeEnum = DALLALIN.RMS.Models.Entitys.RouteSplitPrint.RouteSplitPrintSplitModeEnum;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {

        /// <summary>
        /// 外卖订单结账
        /// </summary>
        public static async Task ThirdTakeoutCheckout(long takeoutOrderId, SqlSugarClient dbTran = null)
        {
            // 1.计算金额
            var consumptionLogic = await ThirdTakeoutCalcAmount(takeoutOrderId);
            // The order detail is logged only when RefreshThirdDishesServiceType is 1 or 2. Other
            // values skip the log, and the save steps below run the same way either way.
            if (consumptionLogic.TakeoutOrder.RefreshThirdDishesServiceType == 1
                || consumptionLogic.TakeoutOrder.RefreshThirdDishesServiceType == 2)
            {
                NLLogEx.GetLogger(NLogCategory.ThirdTakeout).Info(
                $"execate {AthenaConstant.GetOrderDishes},{consumptionLogic.Consumption.Orders.ToJsonString()}");
            }

            // 2.事务执行：更新数据
            if (dbTran == null)
            {
                // With no caller transaction, the dish refresh and the save each run with their
                // default database handling. They run in the same order as in the transactional
                // branch: dishes first, then the order.
                await _orderLogic.RefreshTakeoutDish(consumptionLogic);
                await _orderLogic.SaveOrder(consumptionLogic);
            }
            else
            {
                // Passing dbTran to both calls puts them inside the caller's transaction, so the
                // dish refresh and the order save commit or roll back together with the caller's
                // other work.
                await _orderLogic.RefreshTakeoutDish(consumptionLogic, dbTran);
                await _orderLogic.SaveOrder(consumptionLogic, dbTran: dbTran);
            }

            // 3.返回客户端
            return;
        }
        /// <summary>
        /// 拒绝订单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        /// <exception cref="BizException"></exception>
        public static async Task ThirdTakeoutRejectOrder(TpThirdTakeoutOrderInfo order, SqlSugarClient dbTran = null)
        {
            // OneChange orders are only logged and are not sent on to any channel service. The
            // method returns before any lookup or reject call.
            if (order.ChannelType == (int)ChannelType.OneChange)
            {
                NLLogEx.GetLogger(NLogCategory.ThirdTakeout).Info(
                    $"易代点单，无需转发{nameof(ThirdTakeoutRejectOrder)}:{order.Channel}:{order.ChannelOrderNo}");

                return;
            }

            // By default only this order's own channel number is rejected. The merged-order case
            // below replaces the list with every order number found for the shop and origin order.
            var orderNos = new List<string>() { order.ChannelOrderNo };

            // A merged order needs ChannelType YiLianYun, a non-empty OriginOrderNo and a
            // non-empty ShopNo. For example, shop S1 with origin order O9 has all S1 orders tied
            // to O9 rejected together.
            var isMergeOrder = order.ChannelType == (int)ChannelType.YiLianYun && !order.OriginOrderNo.E_IsEmpty() && order.ShopNo.E_IsNotEmpty();
            if (isMergeOrder)
            {
                // 按门店，合单
                var orders = await new WmAggregationBusiness().GetByShopNoHaveThirdOrderNo(order.ShopNo, order.OriginOrderNo);
                // If the merged lookup finds no orders, the method returns without rejecting
                // anything, and it also skips the fallback branch at the end.
                if (orders.IsEmpty())
                {
                    return;
                }

                // Only the YiLianYun branch below reads orderNos, which it sends as OrderNos.
                // Every other branch passes the order itself or its channel number.
                orderNos = orders.Select(m => m.OrderNo).ToList();
            }

            // One branch runs, chosen by ChannelType. Each branch resolves its own service from
            // provider and hands it the order or its identifiers. MeiTuanCompanyEvent returns with
            // no call at all.
            if (order.ChannelType == (int)ChannelType.KeWei)
            {
                var koWeiBll = provider.GetRequiredServiceForBusiness<IKoWeiBll>();
                await koWeiBll.RejectThirdOrder(order);
            }
            else if (order.ChannelType == (int)ChannelType.Meituan)
            {
                var meituanBll = provider.GetRequiredServiceForBusiness<IMeituanService>();
                await meituanBll.RejectThirdOrder(order);
            }
            else if (order.ChannelType == (int)ChannelType.MeituanEScan)
            {
                var meituanEScanBll = provider.GetRequiredServiceForBusiness<IMeituanEScanBll>();
                await meituanEScanBll.RejectThirdOrder(order);
            }
            else if (order.ChannelType == (int)ChannelType.MeiTuanCompanyEvent)
            {
                // 由调用方解决
                return;
            }
            else if (order.ChannelType == (int)ChannelType.Ele)
            {
                var elemeBll = provider.GetRequiredServiceForBusiness<IElemeBll>();
                await elemeBll.RejectOrder(order.ChannelOrderNo);
            }
            else if (order.ChannelType == (int)ChannelType.MinYan)
            {
                // For MinYan, a reject is carried out by calling that service's refund method with
                // the whole order.
                var minYanService = provider.GetRequiredServiceForBusiness<IMinYanService>();
                await minYanService.RefundOrder(order);
            }
            else if (order.ChannelType == (int)ChannelType.PinDuoDuo)
            {
                var pddBll = provider.GetRequiredServiceForBusiness<IPinDuoDuoBll>();
                // The first argument joins company and shop with an underscore. For example,
                // company C1 and shop S2 give "C1_S2".
                await pddBll.RejectOrder($"{order.CompanyGid}_{order.ShopNo}", order.ChannelOrderNo);
            }
            else if (order.ChannelType == (int)ChannelType.DouYin)
            {
                var douYinBll = provider.GetRequiredServiceForBusiness<IDouYinService>();
                await douYinBll.RejectOrder(order);
            }
            else if (order.ChannelType == (int)ChannelType.YiLianYun)
            {
                var yiLianYunBll = provider.GetRequiredServiceForBusiness<IYiLianYunBll>();
                // The reject is sent with ShopNo and OriginOrderNo. OrderNos holds the single
                // channel number, or every number found for a merged order.
                await yiLianYunBll.AcceptOrRejectOrder(order.ShopNo, order.OriginOrderNo, new OrderOperateRequest()
                {
                    OrderNos = orderNos,
                    OrderCompanyGid = order.CompanyGid,
                    OrderOperateType = YiLianYunOrderOperateType.Reject
                });
            }
            else if (order.ChannelType == (int)ChannelType.EasyOrder)
            {
                var easyOrderCallbackService = provider.GetRequiredServiceForBusiness<EasyOrderCallbackService>();
                await easyOrderCallbackService.CancelOrderById(order);
            }
            else if (new List<int>() { (int)ChannelType.TaoTao, (int)ChannelType.TakeTaoCaster, (int)ChannelType.DaoDao, (int)ChannelType.Dada }.Contains(order.ChannelType))
            {
                // These four delivery channel types are rejected as delivery orders, by wrapping
                // the takeout order in a TpDeliveryOrder.
                await DeliverySupplierService.RejectDeliveryOrder(new TpDeliveryOrder(order));
            }
            else
            {
                // Any channel type not matched above falls back to the aggregation business
                // reject.
                await new WmAggregationBusiness().TPRejectOrder(order);
            }
        }

        /// <summary>
        /// 退单采购
        /// </summary>
        /// <param name="order"></param>
        /// <param name="isPrintRefundDish"></param>
        /// <returns></returns>
        /// <exception cref="BizException"></exception>
        public static async Task ThirdTakeoutRefundOrder(TpThirdTakeoutOrderInfo order, bool isPrintRefundDish, SqlSugarClient dbTran = null)
        {
            // This uses the same merged-order test as the reject method. There are three paths: a
            // merged order; a non-merged delivery order (IsDelivery 1), which posts an order
            // record and a courier record; and any other order, which posts only the courier
            // record.
            var isMergeOrder = order.ChannelType == (int)ChannelType.YiLianYun && !order.OriginOrderNo.E_IsEmpty() && order.ShopNo.E_IsNotEmpty();
            if (isMergeOrder)
            {
                // 按门店，合单
                var orders = await new WmAggregationBusiness().GetByShopNoHaveThirdOrderNo(order.ShopNo, order.OriginOrderNo);
                // With no matching orders, the refund ends without the supply-chain callback and
                // without a reprint.
                if (orders.IsEmpty())
                {
                    return;
                }

                // A false result throws BizException, so the reprint below is published only after
                // the supply-chain refund call succeeds. The reprint uses the order id prefixed
                // with S and a refund flag of 1 or 0 taken from isPrintRefundDish.
                var resp = AggregationInformation.ThirdTakeoutRefundOrder(orderCode: order.OrderCode, shopNo: order.ShopNo);
                if (resp == false)
                {
                    throw new BizException("退货回调供应链失败");
                }

                // 补打
                MqttPublishService.PublishPrint(order.ShopNo,
              MqttPublishService.Print_Type_PrintTakeout, new
              {
                  orderId = $"S{order.Id}",
                  refund = Convert.ToInt32(isPrintRefundDish)
              });
            }
            else if (!isMergeOrder && order.IsDelivery == 1)
            {

                // 订单数据
                TakeoutOrderRequest postInfo = new TakeoutOrderRequest
                {
                    companyGid = order.CompanyGid,
                    shopNo = order.ShopNo,
                    B3 = DateTimeUtils.ConvertToShopDbDateTimeText(order.AnticipateTime),
                    SerialNum = order.SerialNum,
                };

                // The first courier entry stands for the order itself, with Mode 2. Its OrderType
                // is 2 when order.OrderType is 3, and 1 otherwise.
                var couriers = new List<CourierRequest>()
                {
                    new()
                    {
                        // Fee and weight are sent as integer hundredths: multiplied by 100, then
                        // cut down to a whole number. For example, a DeliveryFee of 5.678 gives
                        // 567 and a Weight of 1.25 gives 125.
                        Code = order.OrderCode,
                        OrderType = order.OrderType == 3 ? 2 : 1,
                        Total = order.Money,
                        Mode = 2,
                        Distribution = (int)(order.DeliveryFee * 100),
                        Weight = (int)(order.Weight*100),
                    }
                };

                //配送单
                var deliveryInfo = new TpDeliveryOrder(order);
                // The second entry is the delivery record, with Mode 1 and OrderType 1. Its Code
                // is CallBackOrderNumber when set, otherwise OldOrderNumber. CourierInfo carries
                // the rider name as JSON only when a callback number exists, and is empty
                // otherwise.
                var furCourier = new CourierRequest()
                {
                    Code = deliveryInfo.CallBackOrderNumber.IsNotEmpty() ? deliveryInfo.CallBackOrderNumber : deliveryInfo.OldOrderNumber,
                    OrderType = 1,
                    Total = order.Money,
                    Mode = 1,
                    Distribution = (int)(deliveryInfo.Fee * 100),
                    Weight = (int)(order.Weight * 100),
                    ThirdCourierId = deliveryInfo.ThirdCourierId,
                    CourierId = deliveryInfo.CourierId,
                    CourierInfo = deliveryInfo.CallBackOrderNumber.IsNotEmpty() ?
                        deliveryInfo.RiderName.ToJsonString() : "",
                };

                // When ThirdCourierId is 0 and CourierId is positive, a query keyed by
                // OldCourierId, company and shop is sent. A false reply clears CourierInfo, so no
                // rider details are posted.
                if (deliveryInfo.ThirdCourierId == 0 && deliveryInfo.CourierId > 0)
                {
                    var b1000Service = new B1000WmAggregationService();
                    var dictCourierParams = new Dictionary<string, string>()
                    {
                        ["Type"] = "query",
                        ["companyGid"] = order.CompanyGid,
                        ["shopNo"] = order.ShopNo,
                        ["tableNo"] = "Delivery.A01",
                        ["byWhereParams"] = new
                        {
                            Id = deliveryInfo.OldCourierId.ToString(),
                            CompanyGid = order.CompanyGid,
                            ShopNo = order.ShopNo,
                        }.ToJsonString()
                    };
                    // Only the yes/no result of the query is used. A true reply leaves CourierInfo
                    // as it was set above.
                    var response = await b1000Service.SendBusinessAsync(JsonHelper.ToJsonString(dictCourierParams), CourierRequest.Method);
                    if (response == false)
                    {
                        furCourier.CourierInfo = "";
                    }
                }

                // The posted list ends with two entries in fixed order: the order record first,
                // then the delivery record.
                couriers.Add(furCourier);

                // 插入运单ZeroRetailOrdersBusiness
                TakeoutOrderResponse resp;
                var takeoutOrderBusiness = provider.GetRequiredServiceForBusiness<InterfaceTakeoutOrder>();

                postInfo.Couriers = couriers;
                // A response without success throws BizException carrying the service's own
                // message. On success the method returns with nothing else to do.
                resp = await takeoutOrderBusiness.PostForwardInsertTakeout(postInfo);
                if (!resp.success)
                {
                    throw new BizException(resp.msg);
                }
            }
            else
            {
                // 订单数据
                TakeoutOrderRequest postInfo = new TakeoutOrderRequest
                {
                    companyGid = order.CompanyGid,
                    shopNo = order.ShopNo,
                    B3 = DateTimeUtils.ConvertToShopDbDateTimeText(order.AnticipateTime),
                    SerialNum = order.SerialNum,
                };

                //配送单
                var deliveryInfo = new TpDeliveryOrder(order);
                // Orders that are neither merged nor delivery post only a delivery record. It is
                // built the same way as the second entry of the delivery branch.
                var couriers = new CourierRequest()
                {
                    Code = deliveryInfo.CallBackOrderNumber.IsNotEmpty() ? deliveryInfo.CallBackOrderNumber : deliveryInfo.OldOrderNumber,
                    OrderType = 1,
                    Total = order.Money,
                    Mode = 1,
                    Distribution = (int)(deliveryInfo.Fee * 100),
                    Weight = (int)(order.Weight * 100),

                    ThirdCourierId = deliveryInfo.ThirdCourierId,
                    CourierId = deliveryInfo.CourierId,
                    CourierInfo = deliveryInfo.CallBackOrderNumber.IsNotEmpty() ?
                        deliveryInfo.RiderName.ToJsonString() : "",
                };

                // This is the same courier lookup as in the delivery branch: a false reply clears
                // CourierInfo before posting.
                if (deliveryInfo.ThirdCourierId == 0 && deliveryInfo.CourierId > 0)
                {
                    var b1000Service = new B1000WmAggregationService();
                    var dictCourierParams = new Dictionary<string, string>()
                    {
                        ["Type"] = "query",
                        ["companyGid"] = order.CompanyGid,
                        ["shopNo"] = order.ShopNo,
                        ["tableNo"] = "Delivery.A01",
                        ["byWhereParams"] = new
                        {
                            Id = deliveryInfo.OldCourierId.ToString(),
                            CompanyGid = order.CompanyGid,
                            ShopNo = order.ShopNo,
                        }.ToJsonString()
                    };
                    var response = await b1000Service.SendBusinessAsync(JsonHelper.ToJsonString(dictCourierParams), CourierRequest.Method);
                    if (response == false)
                    {
                        couriers.CourierInfo = "";
                    }
                }

                postInfo.Couriers = new List<CourierRequest>
                    {
                        couriers
                    };

                // 插入运单ZeroRetailOrdersBusiness
                TakeoutOrderResponse resp;
                var takeoutOrderBusiness = provider.GetRequiredServiceForBusiness<InterfaceTakeoutOrder>();

                postInfo.Couriers = new List<CourierRequest>
                {
                    couriers
                };
                // As in the delivery branch, an unsuccessful response throws BizException with the
                // service message.
                resp = await takeoutOrderBusiness.PostForwardInsertTakeout(postInfo);
                if (!resp.success)
                {
                    throw new BizException(resp.msg);
                }
            }
        }

        /// <summary>
        /// 取餐单采购
        /// </summary>
        /// <param name="order"></param>
        /// <param name="extParam"></param>
        /// <returns></returns>
        public static async Task ThirdTakeoutOrderCancel(TpThirdTakeoutOrderInfo order, CancelOrderParamVModel extParam, SqlSugarClient dbTran = null)
        {
            // KeWei cancellations go through the reject path, which calls the KeWei service. Every
            // other channel notifies the supply-chain refund with the order code and shop number.
            if (order.ChannelType == (int)ChannelType.KeWei)
            {
                // The reject is called without a transaction argument, so it uses its own default
                // of null.
                await ThirdTakeoutRejectOrder(order);
            }
            else
            {
                AggregationInformation.ThirdTakeoutRefundOrder(order.OrderCode, order.ShopNo);
            }

            // After the step above, YiLianYun and MeiTuanCompanyEvent orders also send a reject,
            // but only when extParam carries YiLianYunData. The ?. makes a null extParam skip this
            // step. Shop, company and order numbers come from extParam, not from the order, and
            // only OriginOrderNo is taken from the order.
            if ((order.ChannelType == (int)ChannelType.YiLianYun || order.ChannelType == (int)ChannelType.MeiTuanCompanyEvent) && extParam?.YiLianYunData != null)
            {
                var yiLianYunBll = provider.GetRequiredServiceForBusiness<IYiLianYunBll>();
                await yiLianYunBll.AcceptOrRejectOrder(extParam.YiLianYunData.Shopholderno, order.OriginOrderNo, new OrderOperateRequest
                {
                    OrderCompanyGid = extParam.YiLianYunData.OrderCompanyGid,
                    OrderNos = extParam.YiLianYunData.OrderNos,
                    OrderOperateType = YiLianYunOrderOperateType.Reject
                });
            }
        }

        /// <summary>
        /// Finds the member for a card, or issues a new card and recharges it when no member
        /// exists. It returns the card number, or null when the card is null, the recharge fails or
        /// any exception occurs. An existing member is returned as-is, with no recharge.
        /// </summary>
        private static async Task<string> CreateMemberAndRechargeAsync(long operatorId, string operatorName, WctOrderDataModel orderData, CardDetailVModel card, List<BaseCouponVModel> coupons, PosWctOrderInfo wctOrderInfo, SqlSugarClient db)
        {
            // With a null card, nothing is queried and the method returns null at the end.
            if (card != null)
            {
                try
                {
                    // 1. 查询会员
                    var memberInfo = await new PosWctMemberBusiness().GetByConsumptionCardId(card.Id, db);
                    // Only a missing member triggers issuing and recharging. An existing member
                    // skips straight to returning its CardNo.
                    if (memberInfo == null)
                    {
                        // 2.创建会员
                        // 3.发卡 发卡返回的是实体卡号
                        var res = await new GiftCardService().IssueCardAsync(new IssueGiftCardParam
                        {
                            CompanyGid = compatyGid,
                            CardFaceNo = card.PhysicsCardNo,
                            RefCardFaceNo = card.PhysicsCardNo,
                            MobilePhone = card.MobilePhone,
                            CardFaceId = 0,
                            Password = PasswordHelper.EncryptAES(card.Grp8Password),
                            LineId = card.LineId,
                            MemberName =  card.Name,
                            OperatorId = operatorId,
                            OperatorName = operatorName,
                            Weixin = "",
                            DrinkingCapacity = "",
                            LicenseNo = ""
                        }, db);
                        // A failed issue is logged and thrown as BizException. The generic catch
                        // below turns that into a null result.
                        if (!res.IsSuccess)
                        {
                            var msg = $"ConsumptionService.Import(WorkOrder = {wctOrderInfo.WctOrderNo})2.7创建会员/卡调用发卡服务失败";
                            NLLogEx.Info(SysLogCategory.DbLinkService, msg);

                            throw new BizException(msg);
                        }

                        // 3.1 从数据库中查询会员详情
                        memberInfo = await new PosWctMemberBusiness().GetByConsumptionCardId(card.Id, db);

                        // If parsing fails, returnAmount stays 0. A missing or non-numeric
                        // incentive value therefore gives Grp1Money of 0 instead of an error.
                        decimal.TryParse(orderData.witness_incentive_wire_decimal, out var returnAmount);

                        // 4.会员充值
                        var param = new SaveMemberRechargeParam()
                        {
                            Id = WctIdGenService.GetNewId(),
                            CompanyGid = compatyGid,
                            ShopGid = shopNo,
                            WctOrderNo = orderData.wct_order_no,
                            CardId = card.Id,
                            CardFaceId = card.CardFaceId,
                            Remark = AppendRemark($"采购单创建：{wctOrderInfo.WctOrderNo}"),
                            EquitiesCardNo = memberInfo.CardNo,

                            // 账户收款
                            AccountAmounts = new List<AccountAmountVModel>
                            {
                                new AccountAmountVModel
                                {
                                    // The recharge amount is the order amount less the coupon
                                    // total, and never goes below zero. For example, 100 less 30 in
                                    // coupons gives 70, and 20 less 30 gives 0. With no
                                    // coupon list, the full amount is used.
                                    RecordType = 1,
                                    AccountType = 1,
                                    AccountModule = 3,
                                    Amount =  Math.Max(0, wctOrderInfo.Amount - (coupons?.Sum(x => x.ActualAmount) ?? 0)),

                                    CollectionCode = "",
                                    Type = (int) RechargeType.StaffCreate
                                }
                            },
                            RtIncentive = new RtIncentiveModel
                            {
                                Grp1Money = returnAmount,
                                TargetCardId = card.Id,
                                WorkOrderNo = orderData.wct_order_no,
                                SourceCardId = card.Id
                            },

                            CouponList = new List<CouponItem>
                            {

                            },
                            OrderBankGatewayNo = "",
                            IsCheckout = false,
                            AutoReceiveCode = false
                        };
                        // A failed recharge returns null. Success falls through and returns the
                        // new member's card number.
                        var result = await new MemberEquitiesCardBusiness().SaveMemberRechargeV2(param, db);
                        if (!result.IsSuccess)
                        {
                            return null;
                        }
                    }
                    return memberInfo?.CardNo;
                }
                catch (MySqlException dbex)
                {

                    // Database errors and every other exception end in null, so callers see any
                    // failure only as a missing card number.
                    return null;
                }
                catch (Exception ex)
                {

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// 余额抵扣
        /// </summary>
        /// <param name="operatorId"></param>
        /// <param name="operatorName"></param>
        /// <param name="orderData"></param>
        /// <param name="card"></param>
        /// <param name="coupons"></param>
        /// <param name="wctOrderInfo"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private static async Task<string> DeductMemberBalanceAsync(long operatorId, string operatorName, WctOrderDataModel orderData, CardDetailVModel card, List<BaseCouponVModel> coupons, PosWctOrderInfo wctOrderInfo,SqlSugarClient db)
        {
            // Debits the full purchase amount from an existing member's balance and returns the
            // card number. It returns null for a null card, an unknown member, a failed debit or
            // any exception.
            if (card != null)
            {
                try
                {
                    // 1. 查询会员
                    var memberInfo = await new PosWctMemberBusiness().GetByConsumptionCardId(card.Id, db);
                    // A card with no member record returns null without any debit call.
                    if (memberInfo == null)
                    {
                        return null;
                    }

                    // DepositAmount is the whole wctOrderInfo.Amount. Unlike the recharge helper,
                    // no coupon total is subtracted here.
                    var res = await new GiftCardService().RechargeDebitAsync(new MemberRechargeDebitRequest
                    {
                        CompanyGid = compatyGid,
                        ShopGid = shopNo,
                        DepositAmount = wctOrderInfo.Amount,
                        EquitiesCardNo = memberInfo.CardNo,
                        Remark = AppendRemark($"采购付款:{wctOrderInfo.WctOrderNo}"),
                        WctOrderNo = orderData.wct_order_no,
                        OperatorId = operatorId,
                        OperatorName = operatorName,
                    });


                        // A failed debit is logged and thrown as BizException. The BizException
                        // catch below converts it into a null return.
                        if (!res.IsSuccess)
                        {
                            var msg = $"ConsumptionService.Import(WorkOrder = {wctOrderInfo.WctOrderNo})2.8会员/卡调用【充值】服务失败";
                            NLLogEx.Info(SysLogCategory.DbLinkService, msg);

                            throw new BizException(msg);
                        }

                    return memberInfo?.CardNo;

                }
                catch (MySqlException dbex)
                    {

                        // Each catch below, for database, HTTP, business or any other error,
                        // returns null. Callers cannot tell the failure kinds apart.
                        return null;
                    }
                    catch (HttpRequestException ex)
                    {

                        return null;
                    }
                catch (BizException bx)
                {
                    return null;
                }
                catch (Exception ex)
                    {

                        return null;
                    }
                
            }

            return null;
        }
        /// <summary>
        /// 设置采购单状态
        /// </summary>
        /// <param name="id">采购单Id</param>
        /// <param name="status">状态</param>
        /// <param name="currentStaffId">处理人ID</param>
        /// <param name="currentStaffName">处理人名称</param>
        public static void SetWctOrderStatus(long id, int status, long currentStaffId, string currentStaffName)
        {
            // Builds an entity carrying only the id, the new status and the handler fields.
            // HandleTime is the server's local time when the call is made.
            var orderInfo = new PosWctOrderInfo()
            {
                Id = id,
                Status = status,
                HandleStaffId = currentStaffId,
                HandleStaffName = currentStaffName,
                HandleTime = DateTime.Now
            };


            var orderBus = new OrderBusiness();

            orderBus.Update(orderInfo, new[] { "Status,HandleStaffId,HandleStaffName,HandleTime" });
        }

        /// <summary>
        /// Holds the names of OrderItemData's calculated amount properties. nameof keeps each entry
        /// tied to the real property name, so a renamed property stays in step.
        /// </summary>
        private static readonly HashSet<string> CalculatedOrderItemAmountPropertyNames = new HashSet<string>
        {
            nameof(OrderItemData.ProfitAmount),
            nameof(OrderItemData.ItemPromoAmount),
            nameof(OrderItemData.ItemActualAmount),
            nameof(OrderItemData.ItemPayPromoAmount),
            nameof(OrderItemData.ItemTotalPromoAmount),
            nameof(OrderItemData.ItemIncomeAmount),
            nameof(OrderItemData.TotalOriginAmount),
            nameof(OrderItemData.TotalPromoAmount),
            nameof(OrderItemData.TotalOtherPromoAmount),
            nameof(OrderItemData.TotalSumPromoAmount),
            nameof(OrderItemData.TotalActualAmount),
            nameof(OrderItemData.TotalIncomeAmount),
            nameof(OrderItemData.TotalOtherIncomePromoAmount),
            nameof(OrderItemData.PromoExtra),
            nameof(OrderItemData.ServiceIncomeAmount),
            nameof(OrderItemData.SubitemServiceIncomeAmount),
            nameof(OrderItemData.FeedingOriginAmount),
            nameof(OrderItemData.BoxOriginAmount),
            nameof(OrderItemData.CookOriginAmount),
            nameof(OrderItemData.OtherIncomePromoAmount),
            nameof(OrderItemData.FeedingAmountExtra),
            nameof(OrderItemData.BoxAmountExtra),
            nameof(OrderItemData.CookAmountExtra),
            nameof(OrderItemData.SubItemAmountExtra),
        };
        /// <summary>
        /// Collects, once when the class is first used, every public OrderItemData property whose
        /// type is a value type. Strings and other reference-type properties are left out, while
        /// nullable numbers count as value types and are kept.
        /// </summary>
        private static readonly PropertyInfo[] ComparableOrderItemProperties = typeof(OrderItemData)
            .GetProperties()
            .Where(p => p.PropertyType.IsValueType)
            .ToArray();
        /// <summary>
        /// The steps run in a fixed order: cancel the whole-order manual discount, log the
        /// operation, then recalculate. The log therefore records the state after the cancel but
        /// before the recalculation.
        /// </summary>
        private async Task CancelWholeOrderManualDiscountAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            logic.CancelWholeOrderManualDiscount();
            await SaveOrderOperationLogByConsumption(db, LogOperationType.CANCELCONSUMPTIONDISCOUNT, logic);
            await RecalcConsumptionNotCalcPackage(logic, _orderLogic, db);
        }
        /// <summary>
        /// Looks for the system auto round-off by its fixed activity id and removes only the first
        /// match. It then zeroes AutoRoundoffAmount, marks the round-off as revoked, recalculates,
        /// logs and recalculates again. Nothing happens if no such promo exists.
        /// </summary>
        private async Task CancelSystemAutoRoundOffAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            var item = logic.ConsumptionPromos.FirstOrDefault(p => p.ActivityId == BizPromotionHelper.SystemAutoRoundOffActivityId);
            if (item != null)
            {
                logic.ConsumptionPromos.Remove(item);
                logic.Consumption.AutoRoundoffAmount = 0;
                logic.Consumption.BizExtraVm.HasRevokeAutoRoundOff = true;
                // RefreshBizExtra is called after the flag is set, which writes the changed
                // BizExtraVm back into the consumption so the revoke mark is kept with the order.
                logic.Consumption.RefreshBizExtra(logic.Consumption.BizExtraVm);

                logic.CalcConsumptionAmount();
                await SaveOrderOperationLogByConsumption(db, LogOperationType.CANCELROUNDOFF, logic, "系统抹零");
                await RecalcConsumptionNotCalcPackage(logic, _orderLogic, db);
            }
        }
        /// <summary>
        /// Removes every promo whose rule is a member birthday coupon rule, by its activity id. The
        /// log names only the first such activity, and nothing is logged or recalculated when none
        /// exist.
        /// </summary>
        private async Task CancelMemberBirthdayPromoAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            var memberBirthdayPromos = logic.ConsumptionPromos.Where(m => m.RuleEntity is MemberBirthdaySendCouponRuleModel).ToList();
            if (memberBirthdayPromos.Any())
            {
                var promoName = memberBirthdayPromos.FirstOrDefault().ActivityName;
                logic.ClearPromoByActivityId(memberBirthdayPromos.Select(x => x.ActivityId).ToList());
                await SaveOrderOperationLogByConsumption(db, LogOperationType.CancelBirthDaySendCoupon, logic, $"会员日促销：{promoName}");
                await RecalcConsumptionNotCalcPackage(logic, _orderLogic, db);
            }

        }
        /// <summary>
        /// Detaches the equities card and removes every whole-order auto round-off promo. It then
        /// resets the promo activities and recalculates, without writing an operation log.
        /// </summary>
        private async Task RemoveEquitiesCardAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            logic.UseEquitiesCard(null);
            logic.ConsumptionPromos.RemoveAll(p => p.RuleEntity.Kind == RuleKindEnum.BizWholeAutoRoundOffPromo);
            SetPromoActivity(logic);

            await RecalcConsumptionNotCalcPackage(logic, _orderLogic, db);
        }
        /// <summary>
        /// Unlike the system round-off helper, this one matches by rule kind instead of by activity
        /// id. It calls CalcConsumptionAmount with four false arguments before logging and
        /// recalculating. Only the first matching promo is removed.
        /// </summary>
        private async Task CancelOrderAutoRoundOffPromoAsync(ConsumptionLogic logic, SqlSugarClient db)
        {
            var item = logic.ConsumptionPromos.FirstOrDefault(p => p.RuleEntity.Kind == RuleKindEnum.BizWholeAutoRoundOffPromo);
            if (item != null)
            {
                logic.ConsumptionPromos.Remove(item);
                logic.Consumption.AutoRoundoffAmount = 0;
                logic.Consumption.BizExtraVm.HasRevokeAutoRoundOff = true;
                logic.Consumption.RefreshBizExtra(logic.Consumption.BizExtraVm);
                logic.CalcConsumptionAmount(false, false, false, false);

                await SaveOrderOperationLogByConsumption(db, LogOperationType.CancelOrderAutoRoundOffPromo, logic, "系统抹零");
                await RecalcConsumptionNotCalcPackage(logic, _orderLogic, db);
            }
        }
    }
}
