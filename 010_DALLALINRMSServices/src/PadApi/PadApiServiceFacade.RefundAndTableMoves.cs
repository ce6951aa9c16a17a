/*
 * Serves pad-client operations for reprinting and refunding recharges, turning member score into
 * money, and moving orders or dishes between dining tables. Most methods validate input or role,
 * load a business object such as Recharge, ConsumptionOrder or ConsumptionSettle by id, hand the
 * change to it or to a biz singleton, and return an anonymous object to the client. Swaps and dish
 * moves return JSON print grids, which are deserialized and converted by ConvertToMPOSPrintFormat
 * into separate kitchen total-bill and single-bill lists. The target-table lookups share one
 * pattern: filter tables by status, project them, and put a pseudo floor with id 0 first. The type
 * also holds a static MessagePack options object and a nested DishAmountCalc that totals dish
 * amounts.
 */
using System;
using System.Transactions;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Infrastructure.Util;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.API;
using Evt.Framework.DataAccess;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {

        /// <summary>
        /// Reprints a recharge slip. FormatMasterId must be set before RetryRecharge is called so
        /// the slip is printed in that format; RetryRecharge returns the print grid as JSON, or a
        /// blank string.
        /// </summary>
        public object RetryRecharge(RetryRechargeQueryModel query)
        {
            CheckRole(Operation.重打充值单);
            var recharge = Recharge.CreateRecharge(query.RechargeId);
            recharge.FormatMasterId = query.FormatMasterId;//设置以哪个单据格式类型打印
            var msg = recharge.RetryRecharge();
            List<ApiPrintGridViewModel> data = new List<ApiPrintGridViewModel>();
            // A blank message, a null grid or a grid with no rows leaves data as an empty list, so
            // the client still gets code 1 with nothing to print.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                var pg = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(msg);
                if (pg is not null && pg.Rl.Count > 0) data = ConvertToMPOSPrintFormat(pg);
            }
            return new { code = 1, data };
        }

        /// <summary>
        /// 充值退款参数
        /// </summary>
        /// <param name="rechargeId"></param>
        /// <returns></returns>
        public object LklRechargeReturnMoney(int rechargeId)
        {
            // Access uses the Operation.重打充值单 role, the same check that RetryRecharge and
            // RechargeReturnMoney use.
            CheckRole(Operation.重打充值单);
            Recharge recharge = Recharge.CreateRecharge(rechargeId);
            // A refund is allowed only when IsLklPay and IsCanReturnMoney are both true; either
            // failing throws BusinessException before any pay data is read.
            if (!recharge.IsLklPay)
            {
                throw new BusinessException("非拉卡拉支付，无法退款");
            }
            if (!recharge.IsCanReturnMoney)
            {
                throw new BusinessException("当前状态无法退款");
            }
            // The refund amount is the whole recharge Amount. The trade order number and payment
            // type come from the current pay info held by RechargeLklPay, so the client gets
            // everything it needs to issue the refund.
            var rechargeLklPay = new RechargeLklPay(recharge);
            // The app block is filled from an IBoxPayConfig built by CreateEmpty, and
            // alipayCertFileName is always sent as an empty string.
            IBoxPayConfig boxPayConfig = DALLALIN.RMS.Business.IBoxPayConfig.CreateEmpty();
            int payMethodType = rechargeLklPay.CurrentPayInfo.UsedPaymentType;
            return new
            {
                rechargeId,
                rechargeSerialNumber = recharge.RechargeInfo.SerialNumber,
                tradeOrderNo = rechargeLklPay.CurrentPayInfo.TradeOrderNo,
                refundMoney = recharge.RechargeInfo.Amount,
                payMethodType = payMethodType,
                app = new
                {
                    apiKey = boxPayConfig.ApiKey,
                    appCode = boxPayConfig.AppCode,
                    md5Salt = boxPayConfig.Md5Salt,
                    alipayCertFileName = ""
                }
            };
        }

        /// <summary>
        /// 充值退款
        /// </summary>
        /// <param name="query"></param>
        public void RechargeReturnMoney(RechargeReturnMoneyQueryModel query)
        {
            //递交用户权限
            CheckRole(Operation.重打充值单);

            // This method does not repeat the IsLklPay and IsCanReturnMoney checks made in
            // LklRechargeReturnMoney; it passes OutTradeNo straight to ReturnRechargeMoney.
            Recharge recharge = Recharge.CreateRecharge(query.RechargeId);
            recharge.ReturnRechargeMoney(query.OutTradeNo);
        }

        /// <summary>
        /// 积分兑换金额
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public object GetScoreConvertionMoney(int cardId, int score)
        {
            //返回变量定义
            var result = new { d = 0M, msg = "" };

            // In every return, d carries the money and -1 means an error explained by msg. A score
            // of zero or less returns d 0 with an empty msg, without looking up the card.
            if (score <= 0)
            {
                return result;
            }

            // The card is read from the cache first. A missing card, or a requested score above
            // the card's current Score (e.g. 600 asked, 500 held), returns d -1.
            var card = MemberBiz.Instance.TryGetFormCacheFirst(cardId, "", false);
            if (card == null)
            {
                return new { d = -1M, msg = "找不到会员卡" };
            }
            if (card.Score < score)
            {
                return new { d = -1M, msg = "输入积分不能大于会员最大积分" };
            }

            // The proxy gets the card's TotalScore and card level along with the requested score,
            // so the rate can depend on both.
            int totalScore = (int)card.TotalScore;

            //所选会员卡类型
            int cardLevelId = card.CardLevelId;

            // Any exception from the proxy is returned as d -1 with its message instead of being
            // thrown to the caller.
            try
            {
                decimal money = ROMMemberProxy.Instance.GetScoreConvertionMoney(totalScore, score, cardLevelId);
                return new { d = money, msg = string.Empty };
            }
            catch (Exception ex)
            {
                return new { d = -1M, msg = ex.Message };
            }
        }

        /// <summary>
        /// 积分兑换现金
        /// </summary>
        /// <param name="query"></param>
        public void ScoreFillMoney(ScoreFillMoneyQueryModel query)
        {
            // Redeems score for stored money. The card is looked up from the cache, its card and
            // member ids are cast to uint, and the staff id comes from the current service user.
            var card = MemberBiz.Instance.TryGetFormCacheFirst(query.CardId, "", false);
            ROMMemberProxy.Instance.ScoreFillMoney((uint)card.MemberCardId, (uint)card.MemberId, 0, query.Score, query.Amount, (int)ServiceContext.Current.User.StaffId);
        }

        public object QueryCanUseChangeOrderTable(long diningOrderId)
        {
            // The settle object supplies only the whole-bill id for the lock check and the current
            // table name. A locked bill throws MessageException naming the user who holds the
            // lock.
            ConsumptionSettle settle = new ConsumptionSettle(diningOrderId, LoadROMDataType.FromEmpty);
            //校验是否被锁定
            var lockInfo = TableBiz.Instance.CheckTableLocked(settle.WholeBillId);
            if (lockInfo != null)
            {
                throw new MessageException($"此单被{POSLocalDataCache.Instance.GetLoginNameAndRealNameByUserId(lockInfo.LockUser)}锁定，暂不能操作！");
            }
            string tableName = settle.EnterOrder.Table.TableName;
            // Only tables in Free status are offered as swap targets, each with its floor id and
            // time-charge type.
            var tables = OrderBiz.Instance.FindDiningTableList(0, DiningTableStatusType.Free);
            var tableModels = tables.Select(o => new { name = o.TableName, tableId = o.DiningTableId, area = o.FloorSettingId, timeChargeType = o.TimeChargeType }).ToList();
            //首先获取所有的区域信息
            var list_floor = ObjectCopyUtil.DeepCloneByEmit(FloorBiz.Instance.FindFloorList());
            list_floor.Insert(0, new FloorSettingInfo() { FloorName = "[全部]", FloorSettingId = 0 });
            var floorModels = list_floor.Select(o => new { name = o.FloorName, id = o.FloorSettingId }).ToList();

            return new { name = tableName, tables = tableModels, floors = floorModels };
        }

        public object MPosSwapTable(ChangeOrderTableQueryModel query)
        {
            //主单处理逻辑
            var order = new ConsumptionOrder(query.OrderId);

            // IsPrintKit 1 asks the swap to print to the kitchen. The swap returns the print items
            // produced for the move.
            var msgPrinters = order.SwapTable(query.TableId, query.IsPrintKit == 1, query.TimeChargeId);
            // Both lists stay null when there is nothing to print, so the client gets nulls rather
            // than empty lists.
            List<List<ApiPrintGridViewModel>> totalBills = null;
            List<List<ApiPrintGridViewModel>> sigleBills = null;
            if (msgPrinters != null && msgPrinters.Count > 0)
            {
                totalBills = new List<List<ApiPrintGridViewModel>>();
                sigleBills = new List<List<ApiPrintGridViewModel>>();
                // Each item is routed by type: KitTotalBill goes to totalBills, KitSigleBill to
                // sigleBills, and other types are ignored. A failure is logged for that item only,
                // so one bad grid neither stops the others nor undoes the swap that has already
                // run.
                msgPrinters.ForEach(gridContent =>
                {
                    try
                    {
                        if (gridContent.Type == KitPrintWayType.KitTotalBill)
                        {
                            var pg = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(gridContent.PrintContent);
                            if (pg is not null && pg.Rl.Count > 0) totalBills.Add(ConvertToMPOSPrintFormat(pg));
                        }
                        else if (gridContent.Type == KitPrintWayType.KitSigleBill)
                        {
                            var pg = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(gridContent.PrintContent);
                            if (pg is not null && pg.Rl.Count > 0) sigleBills.Add(ConvertToMPOSPrintFormat(pg));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"厨单本地打印异常：{ex},{gridContent}");
                    }
                });
            }

            return new { totalBills, sigleBills };
        }

        public void MPosCutTable(MPosCutTableQueryModel query)
        {
            // The business timespan is checked before the order is loaded.
            if (query.BusinessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }
            //主单处理逻辑
            var order = new ConsumptionOrder(query.OrderId);
            if (order == null)
            {
                throw new BusinessException("没有找到餐台");
            }
            // Only orders in the take-up or pre-bill state can share a table. CuttingTable then
            // gets the people count and timespan.
            if (!order.IsTakeUpOrPreBill)
            {
                throw new BusinessException("只有“占用”或“预结”状态的餐台才能搭台");
            }
            order.CuttingTable(query.PeopleNum, query.BusinessTimespanId, true);
        }

        public void MposAddTableOrders(AddTableOrdersQueryModel query)
        {
            // Inputs are checked in order: timespan, then people per table, then at least one
            // target table. The first failing check is the error reported.
            if (query.BusinessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }
            if (query.PeopleNum <= 0)
            {
                throw new BusinessException("请输入每桌人数");
            }
            if (query.ToTableIds.Count == 0)
            {
                throw new BusinessException("请选择被加的餐台!");
            }
            //主单处理逻辑
            var order = OrderBiz.Instance.GetOrder(query.OrderId);
            if (order == null)
            {
                throw new BusinessException("主单不存在");
            }

            //验证母单是否被锁定
            CheckTableLocked(order.WholeBillId);
            //订单对象
            var orderEntity = new ConsumptionOrder(query.OrderId, false);
            orderEntity.AddOrderByAddMoreTable(
                query.ToTableIds,
                query.PeopleNum, query.BusinessTimespanId);
        }
        /// <summary>
        /// 查询转菜单上所有餐台点菜
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public object GetChangeDishInfoByOrderId(long diningOrderId)
        {
            var settle = new ConsumptionOrder(diningOrderId, true);
            // A finished order cannot have its dishes moved, so IsOver raises an error before any
            // dish data is read.
            if (settle.IsOver)
            {
                throw new MessageException("要转台的商品订单已发生变化");
            }
            // Both cross-dish lists are loaded once and passed to ConvertOrderDishView for each
            // dish, so no per-dish query is made.
            var kdsCrossOrderDishList = KdsCrossDishBiz.Instance.FindByOrderId(diningOrderId);
            var crossOrderDishList = CrossDishBiz.Instance.FindByOrderId(diningOrderId);
            //商品列表
            var dishes = new List<object>();
            // Only dishes outside packages are listed, and these are further excluded: IsFreeDish
            // 3, multi-dish children, dishes with a ReturnOrderDishId above 0, and TeaType 1.
            settle.EnterOrder.NotExistsPackageSubDishes.FindAll(o => o.IsFreeDish != 3 && !o.IsMultiDishChild && o.ReturnOrderDishId <= 0 && o.TeaType != 1).ForEach(o =>
            {
                dishes.Add(ConvertOrderDishView(o, kdsCrossOrderDishList, crossOrderDishList));
            });
            string tableName = settle.EnterOrder.Table.TableName;

            return new
            {
                name = tableName,
                dishes = dishes
            };
        }

        /// <summary>
        /// 查询可以转菜到的餐台
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public object GetCanChangeDishTables(long diningOrderId)
        {
            // Targets are tables in Bill status, minus any table whose OrderId is the source
            // order. billType carries the table's OrderId as a string.
            var tables = OrderBiz.Instance.FindDiningTableList(0, DiningTableStatusType.Bill);
            tables = tables.FindAll(o => o.OrderId != diningOrderId);
            var tableModels = tables.Select(o => new { name = o.TableName, tableId = o.DiningTableId, area = o.FloorSettingId, billType = o.OrderId.ToString() }).ToList();
            //首先获取所有的区域信息
            var list_floor = ObjectCopyUtil.DeepCloneByEmit(FloorBiz.Instance.FindFloorList());
            list_floor.Insert(0, new FloorSettingInfo() { FloorName = "[全部]", FloorSettingId = 0 });
            var floorModels = list_floor.Select(o => new { name = o.FloorName, id = o.FloorSettingId }).ToList();
            return new { tables = tableModels, floors = floorModels };
        }

        public object MposChangeDishTable(ChangeDishTableQueryModel query)
        {
            // The request must name at least one dish and a target order id above zero; both
            // checks run before the source order is loaded.
            if (query.ToOrderDishIds.Count == 0)
            {
                throw new BusinessException("请选择要转台的商品");
            }
            if (query.AimOrderId <= 0)
            {
                throw new BusinessException("请选择要转到的餐台");
            }
            var currOrder = new ConsumptionOrder(query.OrderId, true);
            if (currOrder.IsOver)
            {
                throw new MessageException("商品已结账");
            }
            var dishIds = query.ToOrderDishIds;
            //验证母单是否被锁定
            CheckTableLocked(currOrder.EnterOrder.Order.WholeBillId);
            //验证目标餐台订单是否存在
            var aimOrderModel = OrderBiz.Instance.GetOrder(query.AimOrderId);
            if (aimOrderModel == null)
            {
                throw new BusinessException("订单不存在");
            }
            //验证目标母单是否被锁定
            CheckTableLocked(aimOrderModel.WholeBillId);

            //查询商品信息
            var dishes = currOrder.EnterOrder.Dishes.FindAll(o => dishIds.Contains(o.OrderDishId));
            if (dishes == null || dishes.Count == 0)
            {
                throw new BusinessException("未找到要转台的商品");
            }
            //执行转菜
            var msgPrinters = BusinessService.Instance.BatchChangeDishDiningTable(currOrder.EnterOrder.Table.DiningTableId, query.OrderId,
                aimOrderModel.DiningTableId, aimOrderModel.OrderId, dishes, query.IsPrintKit == 1, -1M);
            // The print items are split into total and single kitchen bills the same way as in
            // MPosSwapTable, with per-item failures logged.
            List<List<ApiPrintGridViewModel>> totalBills = null;
            List<List<ApiPrintGridViewModel>> sigleBills = null;
            if (msgPrinters != null && msgPrinters.Count > 0)
            {
                totalBills = new List<List<ApiPrintGridViewModel>>();
                sigleBills = new List<List<ApiPrintGridViewModel>>();
                msgPrinters.ForEach(gridContent =>
                {
                    try
                    {
                        if (gridContent.Type == KitPrintWayType.KitTotalBill)
                        {
                            var pg = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(gridContent.PrintContent);
                            if (pg is not null && pg.Rl.Count > 0) totalBills.Add(ConvertToMPOSPrintFormat(pg));
                        }
                        else if (gridContent.Type == KitPrintWayType.KitSigleBill)
                        {
                            var pg = SerializerUtil.DeserializeWithJSON<DALLALIN.RMS.Print.PrintEngine.PGrid>(gridContent.PrintContent);
                            if (pg is not null && pg.Rl.Count > 0) sigleBills.Add(ConvertToMPOSPrintFormat(pg));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"厨单本地打印异常：{ex},{gridContent}");
                    }
                });
            }
            return new { totalBills, sigleBills };
        }

        /// <summary>
        /// 查询可以复制订单到的餐台信息
        /// </summary>
        /// <returns></returns>
        public object QueryCanCopyOrderDishTable(QueryCanCopyOrderDishTableModel param)
        {
            //主单处理逻辑
            var settle = new ConsumptionSettle(param.DiningOrderId, LoadROMDataType.FromEmpty);
            string tableName = settle.EnterOrder.Table.TableName;
            var tables = OrderBiz.Instance.FindDiningTableList(0, DiningTableStatusType.Bill);
            //移除当前点单的餐台
            tables.RemoveAll(m => m.DiningTableId == settle.EnterOrder.Table.DiningTableId);
            var tableModels = tables.Select(o => new { name = o.TableName, tableId = o.DiningTableId, area = o.FloorSettingId, billType = o.OrderId }).ToList();
            //首先获取所有的区域信息
            var list_floor = ObjectCopyUtil.DeepCloneByEmit(FloorBiz.Instance.FindFloorList());
            list_floor.Insert(0, new FloorSettingInfo() { FloorName = "[全部]", FloorSettingId = 0 });
            var floorModels = list_floor.Select(o => new { name = o.FloorName, id = o.FloorSettingId }).ToList();

            return new { name = tableName, tables = tableModels, floors = floorModels };
        }
        /// <summary>
        /// 查询订单菜品
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public object QueryOrderDishes(QueryOrderDishesModel param)
        {
            // Returns the order's dishes from BusinessService as they are, passing false as its
            // flag.
            return BusinessService.Instance.GetOrderDishes(param.DiningOrderId, false);
        }

        /// <summary>
        /// A composite resolver tries PaymentItemMessagePackFormatter first and falls back to the
        /// contractless standard resolver for every other type. It is static, so it is built once
        /// and shared by every facade instance.
        /// </summary>
        private static MessagePackSerializerOptions settleSerializerOptions = MessagePackSerializerOptions.Standard.WithResolver(
            CompositeResolver.Create(
                new IMessagePackFormatter[] { new PaymentItemMessagePackFormatter() },
                new List<IFormatterResolver> { ContractlessStandardResolver.Instance }));

        /// <summary>
        /// Static field shared by every instance, starting null.
        /// </summary>
        private static List<DishImageViewModel> _dishImage = null;

        /// <summary>
        /// 商品金额汇总
        /// </summary>
        public class DishAmountCalc
        {
            public decimal AllMoney { get; private set; }

            public decimal DiscountMoney { get; private set; }

            public decimal AllCount { get; private set; }

            public decimal BeforeDiscountAllMoney { get; private set; }

            private List<OrderDishViewModel> _dishes = new List<OrderDishViewModel>();

            /// <summary>
            /// With null input every total stays 0 and _dishes stays an empty list. Otherwise the
            /// caller's list is kept and summed once here, so later changes to it are not reflected
            /// in the totals.
            /// </summary>
            public DishAmountCalc(List<OrderDishViewModel> dishes)
            {
                BeforeDiscountAllMoney = 0M;
                AllMoney = 0M;
                DiscountMoney = 0M;
                AllCount = 0M;
                if (dishes != null)
                {
                    _dishes = dishes;
                    CalcAmount();
                }
            }

            /// <summary>
            /// Each dish that is not a package child adds its sale amount, discount, pre-discount
            /// amount and count. For example, a dish with sale 30, discount 5, original 35 and
            /// count 2 plus a package child gives AllMoney 30, DiscountMoney 5,
            /// BeforeDiscountAllMoney 35 and AllCount 2.
            /// </summary>
            private void CalcAmount()
            {
                _dishes.ForEach(o =>
                {
                    //套餐子菜不计入
                    if (o.IsPackageDishChild) return;
                    AllMoney += o.DishSaleAmount;
                    DiscountMoney += o.DiscountAmount;
                    BeforeDiscountAllMoney += o.DishOrgSaleAmount;
                    AllCount += o.DishNum;
                });
            }
        }

 }
}
