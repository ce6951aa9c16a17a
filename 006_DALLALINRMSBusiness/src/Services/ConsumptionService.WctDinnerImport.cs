/*
 * Imports a dinner order from the WCT channel into a local POS consumption (bill), either opening
 * a new group order on the table or merging into the consumption already open there. It first
 * resolves the target consumption, then applies member card, equity card, coupon trade numbers,
 * remark and round-off flags through a consumption logic object and saves the consumption and its
 * orders. Next it replaces the promo rows, adds pays, puts the dishes into the shop cart and
 * places them with OrderDish, then saves again and puts earlier cart items back. Finally it resets
 * coupons, refreshes the cart, may check out a fully paid bill, and triggers sync and a table
 * refresh. An empty string means success; any other return value is the reason the import stopped.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {

		/// <summary>
		/// Non-dinner orders are rejected before any database access; every read and write below
		/// goes through the passed SqlSugar scope.
		/// </summary>
		public static async Task<string> ImportWctOrderIntoConsumption(WctOrderDataModel orderData, CardVModel card, WctOrderInfo wctOrderInfo, List<BaseCouponVModel> coupons, long operatorId, string operatorName, SqlSugarScopeProvider db)
		{
			// 非正餐订单，不导入
			if (orderData.Order.OrderProperty != OrderPropertyType.Dinner)
				return "非正餐订单";

			// orderDal wraps the same db scope, so its reads and writes share that scope with the
			// service calls that also receive db.
			OrderBusiness orderDal = new OrderBusiness(db);
			PosConsumptionInfo consumptionInfo = null;
			// When ConsumptionId is 0 or negative, consumptionInfo stays null and the table lookup
			// below chooses or creates the target.
			if (orderData.Order.ConsumptionId > 0)
			{
				//优先使用关联的消费单Id
				consumptionInfo = orderDal.GetById<PosConsumptionInfo>(orderData.Order.ConsumptionId);
			}

            // 订单优惠券信息
            List<string> couponTradeNos = new List<string>();
		    if(!orderData.OrderPromos.IsNullOrEmpty()) {
				// Only promos flagged IsOwnerCoupons == 1 supply trade numbers, and Distinct keeps
				// each one once; promos with trade numbers A, A and B give [A, B].
				var ownCoupons = orderData.OrderPromos.Where(o => o.IsOwnerCoupons == 1);
		        if (!ownCoupons.IsNullOrEmpty()) {
                        couponTradeNos.AddRange(ownCoupons.Select(o => o.CouponTradeNo).Distinct());
                    }
            }

            //自动拼桌，若消费单为空，则创建消费单，添加订单，否则，读取消费单为当前消费订单
            bool isNewOrder = false;
            if (consumptionInfo == null)
            {
                // With no linked consumption, an order that has pays but no dishes is rejected; an
                // order with neither dishes nor pays passes this check.
                if (orderData.OrderDishes.IsNullOrEmpty() && !orderData.OrderPays.IsNullOrEmpty())
                {
                    LogUtil.Info("订单仅有支付，但没有消费单且没有菜品，流程终止");
                    return "订单数据错误";
                }

                // Open dinner orders on the same table are those not cleared and with status below
                // 99, the same threshold used below to treat a linked consumption as settled.
                List<PosOrderInfo> existTableOrders = await orderDal.QueryAsync<PosOrderInfo>(t => t.IsClearTable == 0 && t.TableId == orderData.Order.TableId
                && t.OrderProperty == (int)OrderPropertyType.Dinner && t.OrderStatus < 99);

                // Two or more open orders mean the table is shared, so there is no single
                // consumption to merge into.
                if (existTableOrders.Count > 1)
                {
                    LogUtil.Info("桌台存在拼桌，不能导入");
                    return "桌台存在拼桌，不能导入";
                }
                // No open order: a new group order is created using the WCT people count, time
                // span and table remark, with login type WeChatCard when CardId > 0 and System
                // otherwise.
                if (existTableOrders.Count == 0)
                {
                    long id = await OrderService.AddOrderBySingle(new AddOrderVModel
                    {
					    AuthId=0,
					    BanquetNum=0,
					    BusinessTimespanId=orderData.Order.BusinessTimespanId,
					    CreateBy=operatorId,
					    PeopleNum=orderData.Order.PeopleNum,
					    PropertyType=OrderPropertyType.Dinner,
					    TableId=orderData.Order.TableId,
					    TableRemark=orderData.Order.TableRemark,
					    WaiterId=0,
					    OrderSource=orderData.OrderSource,
					    BanquetTypeId=0, 
					    BanquetTypeName=string.Empty,
					    IsBanquet=false,
					    TableShare=false,
					    PreOrderMenuId=0,
					    OrderRemark=!orderData.Order.RemakStr.IsNullOrWhiteSpace()?orderData.Order.OrderRemark:"",
					    OrderType=OrderType.GroupOrder,
					    HasMemberChecked = false, 
					    LoginType = orderData.Order.CardId > 0?MemberLoginType.WeChatCard: MemberLoginType.System,
					    MemberCard = card
				     }, db);
                    // The new order's ConsumptionId leads to the consumption created with it;
                    // isNewOrder later skips member switching and coupon merging.
                    PosOrderInfo posOrderInfo = orderDal.GetById<PosOrderInfo>(id);
                    // 会员小程序，平台处理订单
                    consumptionInfo = orderDal.GetById<PosConsumptionInfo>(posOrderInfo.ConsumptionId);
                    isNewOrder = true;

                    // 新开桌，更新订单金额
                    if (!orderData.OrderFees.IsNullOrEmpty())
                    {
                        // Each WCT fee becomes a local fee row tied to the new consumption and
                        // order, marked Normal and stamped with the operator.
                        foreach (var fee in orderData.OrderFees)
                        {
                            PosOrderFeeInfo feeRecord = ObjectCopyUtil.CopyFrom<OrderFeeData, PosOrderFeeInfo>(fee);
                            feeRecord.StatusCode = (int)DataBaseEnums.StatusCode.Normal;
                            feeRecord.ConsumptionId = consumptionInfo.Id; //核心：必须指向消费单的ID
                            feeRecord.ConsumptionSerialNumber = consumptionInfo.SerialNumber; //同样设置消费单的ID，与ConsumptionId冗余，便于方便后台管理
                            feeRecord.BusinessDate = posOrderInfo.BusinessDate;
                            feeRecord.ShopCode = consumptionInfo.ShopCode;
                            feeRecord.ShopName = consumptionInfo.ShopName;
                            feeRecord.OrderId = posOrderInfo.Id;
                            feeRecord.OrgId = posOrderInfo.OrgId;
                            feeRecord.CreatedBy = operatorId;
                            feeRecord.CreatedName = operatorName;
                            orderDal.Create(feeRecord);
                        }
                    }
                }
                else
                {
                    // Exactly one open order: its consumption is the target and isNewOrder stays
                    // false.
                    consumptionInfo = orderDal.GetById<PosConsumptionInfo>(existTableOrders.FirstOrDefault().ConsumptionId);
                }
            }
            else if (consumptionInfo.ConsumptionStatus >= 99) {
            	// A linked consumption with status 99 or above is treated as settled and is not
            	// changed.
            	LogUtil.Info($"订单已结账单，不能导入，订单ID:{consumptionInfo.Id},消费号：{consumptionInfo.SerialNumber}");
            	return "订单已结账单，不能导入";
           	}

			// Reached when the linked or table consumption could not be loaded.
			if (consumptionInfo == null)
			{
				LogUtil.Info("消费单不存在，导入失败");
				return "消费单不存在，导入失败";
			}
            // logic holds the consumption with its orders, fees, promos and pays in memory;
            // changes to it are written back through ConvertToConsumption and ConvertToOrders.
            var logic = await CreateConsumptionLogicByConsumptionId(consumptionInfo.Id, db);

            if (card != null)
            {
                // 如果是新账单，则不存在更换会员问题
                if (!isNewOrder)
                {
                    // 如果切换会员，则撤销之前的优惠券
                    if (consumptionInfo.MemberId != card.MemberId)
                    {
                        // On an existing bill whose member differs from the card's member, the
                        // previous member's order promos are revoked, but only when a Normal
                        // coupon-card promo row exists, before the new card is applied.
                        LogUtil.WriteBizLog($"{consumptionInfo.SerialNumber}导入数据因切换会员，撤销原会员优惠券");
                        var currencyCoupont = orderDal.QueryFirstOrDefault<PosConsumptionPromoInfo>(t =>
                            t.ConsumptionId == consumptionInfo.Id && t.PromoCode == (int)PromoCodes.CouponsCard && t.StatusCode == (int)DataBaseEnums.StatusCode.Normal);
                        if (currencyCoupont != null) {
                             await RevokeOrderPromo(ObjectCopyUtil.CopyFrom<PosConsumptionInfo, ConsumptionData>(consumptionInfo)).ConfigureAwait(false);
                        }
                    }

                    // 使用会员信息，关联会员优惠，更新总价
                    logic.UseMemberCard(card, MemberLoginType.WeChatCard, false);
                }

                // The equity card is matched by UnifiedMemberCardNo against the order's CardCode,
                // not by EquitiesCardId; with no match only a log line is written and import
                // continues.
                if (orderData.Order.EquitiesCardId > 0)// 启用会员权益卡
                {
                    var equityCard = card.EquitiesCards?.FirstOrDefault(t=>t.UnifiedMemberCardNo == orderData.Order.CardCode);
                    if (equityCard != null)
                    {
                        logic.UseEquitiesCard(equityCard);
                    }
                    else
                    {
                        LogUtil.Info("导入订单时无法获取到会员权益卡");
                    }
			    }
            }

            if (isNewOrder)
            {
                // On a new bill the coupon trade number list is replaced outright.
                if (!couponTradeNos.IsNullOrEmpty()) {
                    logic.Consumption.BizExtraVm.CouponTradeNos = couponTradeNos; //设置新订单优惠券交易号               
                }
                // 调整当前所有服务费
                var fees = logic.OrderFees.Where(o => o.StatusCode == (int)DataBaseEnums.StatusCode.Normal);
                if (fees.Any())
                {
                    foreach (var fee in fees)
                    {
                        // Each Normal fee is recalculated through SaveTimeFee, so fees copied from
                        // WCT follow the local consumption.
                        await SaveTimeFee(logic, fee.Id, db);
                    }
                }
            }
            else
            {   // 已有订单，导入券，需要对券进行排重
                // On an existing bill imported trade numbers are appended only when absent;
                // existing [A] plus imported [A, B] gives [A, B].
                foreach (var item in couponTradeNos)
                {
                    if(!logic.Consumption.BizExtraVm.CouponTradeNos.Contains(item)) {
                        logic.Consumption.BizExtraVm.CouponTradeNos.Add(item);
                    }
                }

                // 重写备注
                foreach (var item in logic.Orders) {
                    // The WCT remark is appended to each order's remark list, blanks are dropped
                    // and the list is stored as JSON; ["x"] plus "y" gives ["x","y"].
                    if(!orderData.Order.RemakStr.IsNullOrWhiteSpace()) {
                         var remarks = item.Order.RemakList ?? new List<string>();
                         remarks.Add(orderData.Order.RemakStr);
                         remarks.RemoveAll(t=>t.IsNullOrWhiteSpace());
                         item.Order.OrderRemark = SystemJsonConvert.Serialize(remarks);
                    }
                }
            }
            logic.Consumption.BizExtraVm.HasRevokeAutoRoundOff = true;//导入订单不进行抹零
            // RefreshBizExtra writes the edited extra back onto the consumption so the round-off
            // flag is saved with it.
            logic.Consumption.RefreshBizExtra(logic.Consumption.BizExtraVm);

            foreach (var item in logic.Orders) {
                // The WCT order's activity-promo revoke flag is copied onto every local order of
                // the consumption.
                item.Order.BusinessExtraVm.HasRevokeActivityPromo = orderData.Order.BusinessExtraVm.HasRevokeActivityPromo;//是否撤销活动优惠
                item.Order.RefreshExtra(item.Order.BusinessExtraVm);
            }

            // 同步wct对应的消费id和id和wct订单表
            PosConsumptionInfo consumptionInfoInDB = ConvertToConsumption(logic);
            List<PosOrderInfo> ordersInDB = ConvertToOrders(logic);
            // The passed wctOrderInfo object is pointed at the local consumption here, and its
            // LocalOrderId is set in the loop below.
            wctOrderInfo.ConsumptionId = consumptionInfoInDB.Id;
            wctOrderInfo.ConsumptionSerialNumber = consumptionInfoInDB.SerialNumber;
            wctOrderInfo.BusinessDate = consumptionInfoInDB.BusinessDate;

                if(isNewOrder)
                    consumptionInfoInDB.OrderSource=(int)orderData.OrderSource;

            List<OrderItemData> shopCartItems = new List<OrderItemData> { }; //新订单不会产生质价菜
            // 已有订单，增加菜品操作,需要把购物车菜品拿出来
            if (!isNewOrder)
            {
                // For an existing bill the current shop-cart items are read now, because
                // ClearShopCart below empties the cart; they are added back after the dishes are
                // placed.
                var dishOperateLogic = await GetConsumptionLogicByConsumptionId(consumptionInfo.Id, db).ConfigureAwait(false);
                shopCartItems = dishOperateLogic.GetShopCartItems();
            }

            PosOrderInfo importOrder = null;
            // Only orders on the WCT table get the WCT order id appended to OnlineOrderIds as a
            // comma-terminated list, e.g. "" then "123," then "123,456,"; the last matching order
            // becomes importOrder.
            foreach (var item in ordersInDB)
            {
                // 1、营业模式：全部使用同一笔账单下的订单
                if (item.TableId == orderData.Order.TableId)
                {
                    item.OnlineOrderIds ??= string.Empty;
                    item.OnlineOrderIds += $"{orderData.WctOrderId},";
                    wctOrderInfo.LocalOrderId = item.Id;
                        if(isNewOrder)
                            item.OrderSource=(int)orderData.OrderSource;
                    importOrder = item;
                }
			}
			// Consumption and orders are saved before promos and pays, so the service rebuilt from
			// the database below sees the updated state.
			orderDal.Update(consumptionInfoInDB);
            orderDal.Update(ordersInDB);
            //先清除促销
            orderDal.AdoExecuteNone($"DELETE FROM pos_consumption_promo WHERE consumption_id={consumptionInfoInDB.Id}");
            logic.ConsumptionPromos.Clear();
            // 插入订单的所有促销信息
            if (!orderData.OrderPromos.IsNullOrEmpty())
            {
                logic.ConsumptionPromos.AddRange(orderData.OrderPromos);
                foreach (var item in logic.ConsumptionPromos)
                {
                    item.ConsumptionId = consumptionInfoInDB.Id;
                    item.ConsumptionSerialNumber = consumptionInfoInDB.SerialNumber;
                    item.OrderId = importOrder!.Id;
                    item.ShopCode = consumptionInfo.ShopCode;
                    item.ShopName = consumptionInfo.ShopName;
                    item.BrandId = consumptionInfo.BrandId;
                    item.OrgId = consumptionInfo.OrgId;
                    item.SpecName ??= string.Empty;
                    // Each promo becomes a new row with a fresh snowflake id and Normal status.
                    PosConsumptionPromoInfo posConsumptionPromoInfo = ObjectCopyUtil.CopyFrom<ConsumptionPromoData, PosConsumptionPromoInfo>(item);
                    posConsumptionPromoInfo.StatusCode = (int)DataBaseEnums.StatusCode.Normal;
                    posConsumptionPromoInfo.Id = SnowFlakeUtil.GetId();
                    await orderDal.CreateAsync<PosConsumptionPromoInfo>(posConsumptionPromoInfo).ConfigureAwait(false);
                } 
            }
            //支付
            if (!orderData.OrderPays.IsNullOrEmpty())
            {
                foreach (var pay in orderData.OrderPays)
                {
                    // 校验相同支付的支付流水号是否已经导入，不为空则不导入
                    if (logic.Pays.Any(t => t.Pay.BizTradeNo == pay.Pay.BizTradeNo)) {
                        continue;
                    }
                    PosConsumptionPayInfo posConsumptionPayInfo = ObjectCopyUtil.CopyFrom<ConsumptionPayData,PosConsumptionPayInfo>(pay.Pay);
                    posConsumptionPayInfo.Id = SnowFlakeUtil.GetId();
                    // The WCT pay's own id is kept as OnlineTradeId and IsFromOnline marks the row
                    // as an online pay.
                    posConsumptionPayInfo.OnlineTradeId = pay.Pay.Id;
                    posConsumptionPayInfo.IsFromOnline = 1;
                    posConsumptionPayInfo.ConsumptionId = consumptionInfoInDB.Id;
                    posConsumptionPayInfo.ConsumptionSerialNumber = consumptionInfoInDB.SerialNumber;
                    posConsumptionPayInfo.BusinessDate = consumptionInfoInDB.BusinessDate;
                    posConsumptionPayInfo.ShopCode = consumptionInfoInDB.ShopCode;
                    posConsumptionPayInfo.ShopName = consumptionInfoInDB.ShopName;
                    posConsumptionPayInfo.BrandId = consumptionInfoInDB.BrandId;
                    posConsumptionPayInfo.OrgId = consumptionInfoInDB.OrgId;
                    posConsumptionPayInfo.StatusCode =(int)DataBaseEnums.StatusCode.Normal;
                    posConsumptionPayInfo.CreatedBy = operatorId;
                    posConsumptionPayInfo.CreatedName = operatorName;
                    await orderDal.CreateAsync<PosConsumptionPayInfo>(posConsumptionPayInfo).ConfigureAwait(false);
                }
            }

            // A fresh service is built from the database so it works on the promos and pays just
            // written; its cart is cleared so only the imported dishes are placed.
            ConsumptionService consumptionService = await CreateConsumptionServiceByConsumptionId(consumptionInfo.Id, db);
            consumptionService.OrderLogic!.ClearShopCart();
            
            if (!orderData.OrderDishes.IsNullOrEmpty())
            {
                OrderModel orderModel = consumptionService.OrderLogic!.Orders.FirstOrDefault(t => t.Order.Id == importOrder!.Id);
                // 插入订单菜品
                foreach (var item in orderData.OrderDishes)
                {
                    // The WCT order and dish ids are kept in OlOrderId and OlOrderDishId before
                    // OrderId is re-pointed to the local order.
                    item.OlOrderId = item.OrderId;
                    item.OlOrderDishId = item.Id;
                    item.OrderId = orderModel.Order.Id;
                    item.ConsumptionId = consumptionInfoInDB.Id;
                    item.ConsumptionSerialNumber = consumptionInfoInDB.SerialNumber;
                    item.BusinessDate = consumptionInfoInDB.BusinessDate;
                    // Dishes enter as shop-cart items and OrderDish turns them into placed dishes.
                    item.IsShopCart = true;
                    item.ShopCode = consumptionInfoInDB.ShopCode;
                    item.ShopName = consumptionInfoInDB.ShopName;
                    item.BrandId = consumptionInfoInDB.BrandId;
                    item.OrgId = consumptionInfoInDB.OrgId;

                    if (!item.Remark.IsNullOrWhiteSpace()) {
                        // A plain remark is wrapped into a one-element JSON array, e.g. "no ice"
                        // becomes ["no ice"].
                        item.Remark = JsonConvert.SerializeObject(new List<string>() { item.Remark});
                    }
                    orderModel.OrderItems.Add(item);
                }
                // Amounts are recalculated with the new items before OrderDish runs.
                consumptionService.OrderLogic!.CalcConsumptionAmount(false, false);
                // OrderDish skips the sold-out check and prints kitchen and table bills;
                // GroupUniKeys lists every item not marked Invalid so their latest remarks are
                // saved.
                await OrderDish(consumptionService.OrderLogic!, new OrderDishParam
                {
                    CheckSaleout = false,
                    IsCrossDish = true,
                    OperatorId = operatorId,
                    OperatorName = operatorName,
                    PrintKitBill = true,
                    PrintTableBill = true,
                    IsOrderDish = true,
                    GroupUniKeys = consumptionService.OrderLogic.OrderItems.Where(o=>o.StatusCode !=(int)DataBaseEnums.StatusCode.Invalid).Select(o => o.UniqueKey).ToList(),//为了保存菜品最新备注
                    WctOrder = orderData.Order
                }, db);
            }

            // 菜品操作保存后，再次保存一次消费单信息
            var latestConsumptionInfoInDB = ConvertToConsumption(consumptionService.OrderLogic);
            // Saved again because OrderDish changes the amounts and items held by OrderLogic.
            orderDal.Update(latestConsumptionInfoInDB);

            var latestOrdersInDB = ConvertToOrders(consumptionService.OrderLogic);
            orderDal.Update(latestOrdersInDB);

            // 保存时考虑点了新菜时，还原先前赠菜
            consumptionService._shopCartInfo.StatusCode = (int)DataBaseEnums.StatusCode.Normal;

            // Earlier cart items are put back on the order they belonged to, matched by OrderId.
            if (!shopCartItems.IsNullOrEmpty())
            {
                // 还原
                foreach (var order in consumptionService.OrderLogic.Orders)
                {
                    var dishes = shopCartItems.Where(t=>t.OrderId == order.Order.Id);
                    if (dishes.Any()) {
                        order.OrderItems.AddRange(dishes);
                    }
                }
            }

            // 1.0.4.6 版本，添加优惠券导入处理
            if(!coupons.IsNullOrEmpty()) {
                // Coupons passed by the caller replace the current coupons through ResetCoupons.
                consumptionService.OrderLogic.ResetCoupons(coupons.Select(c => (PromoBaseVModel)c).ToList());
            }

            await consumptionService.RefreshStandShopCart(consumptionInfo.Id, db,consumptionService.OrderLogic);

            // 是否需要自动结账
            if(!orderData.OrderPays.IsNullOrEmpty() 
                && DataCache.Instance.OnlineConfig.AutoFinishOrder == (int)YesOrNoEnum.Yes 
                && DataCache.Instance.OnlineConfig.ScanOrderPaymentCompletedNotAutoFinishOrder == (int)YesOrNoEnum.No
                && !consumptionService.OrderLogic.OrderItems.IsNullOrEmpty()
            ){
                // Auto checkout needs pays on the WCT order, AutoFinishOrder set to Yes,
                // ScanOrderPaymentCompletedNotAutoFinishOrder set to No and at least one item; the
                // service is rebuilt to read the saved state.
                consumptionService = await CreateConsumptionServiceByConsumptionId(consumptionInfo.Id, db);

                // 余额没有清0，则不处理
                if(consumptionService.OrderLogic.TotalObligationAmount == decimal.Zero) {
                    // Checkout runs only when TotalObligationAmount is exactly zero, so a partly
                    // paid bill stays open.
                    await consumptionService.CheckOut(consumptionService.OrderLogic, operatorId, operatorName, db);
                    // The checkout message is stored in db.TempItems under a new GUID key rather
                    // than sent here.
                    db.TempItems[Guid.NewGuid().ToString()] = new Action(() => {
                        // 下发小票事件
                        MessageBus.Current.SendMessage(new InputMessage<string>(StringEnum.GetStringValue((EventEnums.Event.POSCheckOut)), consumptionService.OrderLogic.Consumption.Id));
                    });
                }
            }

            // Sync uses the consumption saved after dishing, not a reloaded copy after checkout.
            await TriggerConsumptionSync(latestConsumptionInfoInDB, db).ConfigureAwait(false);

            // The table refresh message is sent only when a handler is assigned.
            ClientBusinessDelegate.SendTableRefreshMsg?.Invoke();
            
            return string.Empty;
        }
    }
}
