/*
 * Imports a mini-program fast-food order as a local order and consumption. Anything other than a
 * fast-food order is rejected. Otherwise it builds both records from a copy of the incoming order,
 * gives them fresh ids, shop settings and the current business date, and saves them. It then
 * builds a consumption logic object over them, applies the member and equities cards, writes the
 * incoming promos and pays, attaches the dishes, recalculates and runs ActivityShop. After writing
 * the recalculated records back and reloading them, it fails if anything is still owed; otherwise
 * it settles change and records the local ids on wctOrderInfo, returning an empty string on
 * success and a message otherwise.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 创建快餐订单
        /// </summary>
        public static async Task<string> CreateConsumptionOrder(WctOrderDataModel orderData, SqlSugarClient db,
         CardDetailVModel card, long operatorId, string operatorName, PosWctOrderInfo wctOrderInfo)
        {
            // Only fast-food orders are imported; any other property returns a message before
            // anything is written.
            if (orderData.Order.OrderProperty != OrderPropertyType.FastFood)
            {
                return "非快餐订单";
            }
            var obt = new OrderBusiness(db);
            // Work on a copy of the incoming order with a new snowflake id, so the local order
            // gets its own id while the online id goes into OnlineOrderIds below.
            var orderAmountData = ObjectCopyUtil.DeepCloneByEmit<OrderData>(orderData.Order);
            orderAmountData.Id = SnowFlakeUtil.GetId();
            var order = ObjectCopyUtil.CopyFrom<OrderData, PosOrderInfo>(orderAmountData);
            // The default consumption is derived from the copied order, then converted to
            // ConsumptionData so it can go through InitConsumptionAndOrder together with the order
            // data.
            var consumption = BaseService.CreateDefaultConsumption(order);
            var consumptionData = ObjectCopyUtil.CopyFrom<PosConsumptionInfo, ConsumptionData>(consumption);
            orderAmountData.OrderSource = orderData.OrderSource;
            // The remark is copied only when RemakStr holds non-blank text.
            if (!orderData.Order.RemakStr.IsNullOrWhiteSpace())
            {
                orderAmountData.OrderRemark = orderData.Order.OrderRemark;
            }
            consumptionData.OrderSource = orderData.OrderSource;
            orderAmountData.ChannelType = ChannelType.WxMiniProgram;
            consumption.ChannelType = (int)ChannelType.WxMiniProgram;
            orderAmountData.OnlineOrderIds = orderData.WctOrderId.ToStr();
            // InitConsumptionAndOrder fills the data-model forms; both entities are then recreated
            // from them by CopyFrom, so values set earlier on the entity objects do not carry
            // over, which is why ChannelType is set again below.
            await InitConsumptionAndOrder(consumptionData, orderAmountData, card, db);
            consumption = ObjectCopyUtil.CopyFrom<ConsumptionData, PosConsumptionInfo>(consumptionData);
            order = ObjectCopyUtil.CopyFrom<OrderData, PosOrderInfo>(orderAmountData);
            consumption.CreatedBy = operatorId;
            consumption.CreatedName = operatorName;
            consumption.StatusCode = 1;
            consumption.ConsumptionStatus = 1;
            consumption.OrderSource = (int)orderData.OrderSource;
            consumption.ChannelType = (int)ChannelType.WxMiniProgram;
            // Business date and shop identity come from the DataCache and ShopConfig singletons;
            // promos, pays and dishes later copy these values from the consumption.
            consumption.BusinessDate = DataCache.Instance.CurrentBusinessDate;
            consumption.ShopCode = ShopConfig.Instance.ShopCode;
            consumption.ShopName = ShopConfig.Instance.ShopName;
            consumption.BrandId = ShopConfig.Instance.BrandId;
            consumption.OrgId = ShopConfig.Instance.OrgId;
            // 消费与订单统一 设置额外Extra
            consumption.BusinessExtra = JsonConvert.SerializeObject(new ConsumptionBizExtraVModel()
            {
                HasRevokeAutoRoundOff = true,
            });
            // Link the order to the consumption before both are saved.
            order.ConsumptionId = consumption.Id;
            order.OrderSource = (int)orderData.OrderSource;
            order.ChannelType = (int)ChannelType.WxMiniProgram;
            order.CreatedBy = operatorId;
            order.CreatedName = operatorName;
            order.StatusCode = 1;
            order.OrderStatus = 1;
            order.BusinessDate = DataCache.Instance.CurrentBusinessDate;
            order.ShopCode = ShopConfig.Instance.ShopCode;
            order.ShopName = ShopConfig.Instance.ShopName;
            order.BrandId = ShopConfig.Instance.BrandId;
            order.OrgId = ShopConfig.Instance.OrgId;
            order.BusinessExtra = JsonConvert.SerializeObject(new OrderBusinessExtraVModel() { HasRevokeActivityPromo = orderData.Order.BusinessExtraVm.HasRevokeActivityPromo });
            CommonUtil.HandConfigNullValue(consumption); //转换特殊字符
            CommonUtil.HandConfigNullValue(order); //转换特殊字符
            // Storageable inserts or updates each row; both must be stored before the logic object
            // is built from the consumption.
            await db.Storageable(consumption).ExecuteCommandAsync();
            await db.Storageable(order).ExecuteCommandAsync();
            // Card, promos and dishes are applied to this in-memory logic object and written back
            // by the Update calls near the end.
            var consumptionLogic = await CreateConsumptionLogicByConsumption(consumption, db, null);
            if (card != null)
            {
                consumptionLogic.UseMemberCard(card, MemberLoginType.MiniProgram, false);
                // An equities card is applied only for a positive id; if the member's card list
                // lacks that id, the import just logs it and continues without the card.
                if (orderData.Order.EquitiesCardId > 0)
                {
                    var memberEquitiesCardVModel = card.EquitiesCards?.FirstOrDefault(e => e.Id == orderData.Order.EquitiesCardId);
                    if (memberEquitiesCardVModel != null)
                    {
                        consumptionLogic.UseEquitiesCard(memberEquitiesCardVModel);
                    }
                    else
                    {
                        LogUtil.Info("导入订单时无法获取到会员权益卡");
                    }
                }
            }
            // The incoming promos are appended to the logic's list, and each entry in that list is
            // stamped with this consumption, order and shop and inserted as a new row with its own
            // id.
            if (!orderData.OrderPromos.IsNullOrEmpty())
            {
                consumptionLogic.ConsumptionPromos.AddRange(orderData.OrderPromos);
                foreach (var promo in consumptionLogic.ConsumptionPromos)
                {
                    promo.ConsumptionId = consumption.Id;
                    promo.ConsumptionSerialNumber = consumption.SerialNumber;
                    promo.OrderId = orderAmountData.Id;
                    promo.ShopCode = consumption.ShopCode;
                    promo.ShopName = consumption.ShopName;
                    promo.BrandId = consumption.BrandId;
                    promo.OrgId = consumption.OrgId;
                    // A null SpecName is stored as an empty string.
                    promo.SpecName = promo.SpecName ?? string.Empty;
                    var consumptionPromoInfo = ObjectCopyUtil.CopyFrom<ConsumptionPromoData, PosConsumptionPromoInfo>(promo);
                    consumptionPromoInfo.StatusCode = 1;
                    consumptionPromoInfo.Id = SnowFlakeUtil.GetId();
                    await obt.CreateAsync(consumptionPromoInfo).ConfigureAwait(false);
                }
            }
            if (!orderData.OrderPays.IsNullOrEmpty())
            {
                foreach (var fee in orderData.OrderPays)
                {
                    // A pay is skipped when the logic already holds a pay whose OnlineTradeId
                    // equals the incoming pay's Id; pays inserted in this loop are not added to
                    // consumptionLogic.Pays, so the check sees only pays loaded before it.
                    if (consumptionLogic.Pays.Any(paycon => paycon.Pay.OnlineTradeId == fee.Pay.Id))
                    {
                        continue;
                    }
                    var consumptionPayInfo = ObjectCopyUtil.CopyFrom<ConsumptionPayData, PosConsumptionPayInfo>(fee.Pay);
                    consumptionPayInfo.Id = SnowFlakeUtil.GetId();
                    consumptionPayInfo.OnlineTradeId = fee.Pay.Id;
                    // Marks the pay as online-origin, with the online pay id kept in
                    // OnlineTradeId.
                    consumptionPayInfo.IsFromOnline = 1;
                    consumptionPayInfo.ConsumptionId = consumption.Id;
                    consumptionPayInfo.ConsumptionSerialNumber = consumption.SerialNumber;
                    consumptionPayInfo.BusinessDate = consumption.BusinessDate;
                    consumptionPayInfo.ShopCode = consumption.ShopCode;
                    consumptionPayInfo.ShopName = consumption.ShopName;
                    consumptionPayInfo.BrandId = consumption.BrandId;
                    consumptionPayInfo.OrgId = consumption.OrgId;
                    consumptionPayInfo.StatusCode = 1;
                    consumptionPayInfo.CreatedBy = operatorId;
                    consumptionPayInfo.CreatedName = operatorName;
                    await obt.CreateAsync(consumptionPayInfo).ConfigureAwait(false);
                }
            }
            if (!orderData.OrderDishes.IsNullOrEmpty())
            {
                // 在创建过程中附加菜品
                foreach (var od in orderData.OrderDishes)
                {
                    // The online order and dish ids are saved in OlOrderId and OlOrderDishId
                    // before OrderId is repointed at the local order.
                    od.OlOrderId = od.OrderId;
                    od.OlOrderDishId = od.Id;
                    od.OrderId = order.Id;
                    od.ConsumptionId = consumption.Id;
                    od.ConsumptionSerialNumber = consumption.SerialNumber;
                    od.BusinessDate = consumption.BusinessDate;
                    // 添加订单属性
                    od.IsShopCart = true;
                    od.ShopCode = consumption.ShopCode;
                    od.ShopName = consumption.ShopName;
                    od.BrandId = consumption.BrandId;
                    od.OrgId = consumption.OrgId;
                    // Dishes are only added to the main order in memory here.
                    consumptionLogic.MainOrder.OrderItems.Add(od);
                }
                // Amounts are recalculated with the new dishes before the parameters for
                // ActivityShop are built.
                consumptionLogic.CalcConsumptionAmount(false, false, false, false);
                // Sale-out checking is off and both print flags are on; GroupUniKeys collects the
                // key of every item in the logic, including the dishes just added.
                var cparam = new OrderDishParam()
                {
                    CheckSaleout = false,
                    IsCrossDish = true,
                    OperatorId = operatorId,
                    OperatorName = operatorName,
                    PrintKitBill = true,
                    PrintTableBill = true,
                    IsOrderDish = true,
                    GroupUniKeys = consumptionLogic.OrderItems.Select(v => v.GroupUniKey).ToList(),
                    WctOrder = orderData.Order,
                };
                await ActivityShop(consumptionLogic, cparam, db);
            }
            // Convert the logic back into entities and update them, then reload the logic by id so
            // the check below works on the stored state.
            var consumptionInfo = ConvertToConsumption(consumptionLogic);
            obt.Update(consumptionInfo);
            var orderInfos = ConvertToOrders(consumptionLogic);
            obt.Update(orderInfos);
            consumptionLogic = await CreateConsumptionLogicByConsumptionId(consumption.Id, db, null);

            // Any nonzero outstanding amount aborts the import with a message; this method does
            // not remove the rows already written.
            if (consumptionLogic.TotalObligationAmount != 0)
            {
                return "订单存在待收金额,导入失败";
            }
            // The same reloaded logic is passed as both logic arguments.
            await payByRevokeChangeAmount(consumptionLogic, consumptionLogic, operatorId, operatorName, db);

            // The caller's wctOrderInfo is updated in place with the local order id, consumption
            // id, serial number and business date.
            wctOrderInfo.LocalOrderId = orderAmountData.Id;
            wctOrderInfo.ConsumptionId = consumption.Id;
            wctOrderInfo.ConsumptionSerialNumber = consumption.SerialNumber;
            wctOrderInfo.BusinessDate = consumption.BusinessDate;
            return string.Empty;
        }
    }
}
