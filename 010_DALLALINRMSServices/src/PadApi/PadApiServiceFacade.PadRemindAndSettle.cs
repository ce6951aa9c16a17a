/*
 * Implements pad-side operations on orders: reminding the kitchen about dishes, building
 * settlement data for a pad, toggling no-score and member-card use, printing table bills, editing
 * table headers, swapping tables and pre-settling. The dish reminder loads every dish of an order,
 * picks the dishes to remind, records each reminder through OrderBiz and logs it, prints a kitchen
 * bill, posts cross-remind messages, and then updates kitchen remarks and cross-dish marks on the
 * printed dishes. Settlement data starts from a ConsumptionSettle built for an order; member-card
 * errors abort, and timers are refreshed. The result is flattened into SettleDataVModel and
 * returned as Base64 text of Zstd-compressed MessagePack bytes. Pre-settling checks a user right
 * chosen by order status, calls BeforehandSettle and increases print counts, then prints through
 * the device config or to a given IP printer on a background task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using MessagePack;
using MessagePack.Resolvers;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using static DALLALIN.RMS.Infrastructure.POSSystem;


namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        #region 催菜

        /// <summary>
        /// 催菜
        /// </summary>
        /// <param name="request"></param>
        public bool PadReminderDish(PadV2Requests.ReminderDishRequest request)
        {
            // Every dish of the order is loaded once; the selection below and the set-meal child
            // lookup in the single-dish path both read this full list.
            var orderDishList = OrderBiz.Instance.GetOrderDishesByOrderId(request.OrderId);
            List<OrderDishViewModel> reminderDishList = null;
            // QuickAllDish reminds the whole order, so every dish is taken; otherwise only dishes
            // whose ids appear in request.OrderDishIds are taken. A null id list yields an empty
            // selection through "?? false", and the method then returns false without printing.
            if (request.PrintType == KitPrintType.QuickAllDish)
            {
                reminderDishList = orderDishList;
            }
            else
            {
                reminderDishList = orderDishList.Where(x => request.OrderDishIds?.Contains(x.OrderDishId) ?? false).ToList();
            }

            // Becomes the return value: true when at least one dish was selected, false when the
            // selection was null or empty.
            var hasOrderCard = false;
            //需要打印的菜品
            var printList = new List<OrderDishViewModel>();
            // Ids sent to the kitchen print in the single-dish path; the whole-order path passes
            // null instead of an id list.
            var printOrderDishIds = new List<long>();
            var reminderDishType = request.QuickDishType;
            if (reminderDishList != null && reminderDishList.Count > 0)
            {
                if (request.PrintType == KitPrintType.QuickAllDish)
                {
                    // Whole-order reminders cover only dishes that are placed (IsDoneOrder), whose
                    // status is not 2, that still have quantity left after returns and that are
                    // not return records. For example, DishNum 2 with DishReturnCount 2 is
                    // skipped, while DishNum 3 with DishReturnCount 1 is kept.
                    printList = orderDishList.Where(t => t.IsDoneOrder && t.OrderDishStatus != 2 &&
                    t.DishNum > t.DishReturnCount && t.ReturnOrderDishId <= 0).ToList();

                    // Merged dishes nested under any order dish are appended without passing
                    // through the filter above.
                    foreach (var od in orderDishList)
                    {
                        if (od.MergeOrderDishes != null && od.MergeOrderDishes.Count > 0)
                        {
                            printList.AddRange(od.MergeOrderDishes);
                        }
                    }

                    foreach (var od in printList)
                    {
                        // A failure in the check or in recording the reminder is caught per dish,
                        // so the remaining dishes are still processed and the log entry below is
                        // still written for this one.
                        try
                        {
                            CheckReminderDish(od);
                            OrderBiz.Instance.CreateReminderDish(od.OrderDishId, reminderDishType);
                        }
                        catch (Exception ex)
                        {
                        }

                        OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReminderDish,
                            new OperationLogViewModelNew()
                            {
                                OperationDetail = "商品:" + od.DishName + "  " + (reminderDishType == QuickDishType.Normal ? "" : "加急") + "催单"
                            }
                        );
                    }

                    // Urgent reminders switch the print type to UrgentQuickAllDish, and other
                    // reminders keep the request's print type. The order comes from the first
                    // selected dish, and every selected dish comes from the same order lookup.
                    PrintService.Instance.PrintKitDishBill(reminderDishType == QuickDishType.Urgent ? KitPrintType.UrgentQuickAllDish : request.PrintType, reminderDishList[0].DiningOrderId, null);
                    // Errors while looking up the order or table or posting the message are
                    // caught, so the method still goes on to set remarks and marks after the bill
                    // has printed.
                    try
                    {
                        var order = OrderBiz.Instance.GetOrder(reminderDishList[0].DiningOrderId);
                        var table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                        // One order-level message, keyed by the dining order id with data type
                        // Order; its JSON payload carries reminderDishType 2 and the table name.
                        CrossRemindMessageBiz.Instance.AddMessage(
                            CrossRemindMessageDataType.Order,
                            reminderDishList[0].DiningOrderId,
                             "桌台[" + table.TableName + "]整单" + (reminderDishType == QuickDishType.Normal ? "" : "加急") + "催菜",
                                "整单" + (reminderDishType == QuickDishType.Urgent ? "加急" : "催菜"),
                            order.OrderId, reminderDishList[0].OrderDishId,
                             reminderDishType == QuickDishType.Urgent ? CrossMsgType.UrgentReminderDish : CrossMsgType.ReminderDish,
                                Newtonsoft.Json.JsonConvert.SerializeObject(new KdsMsgDataForReminderDishVModel()
                                {
                                    reminderDishType = 2,
                                    tableName = table.TableName
                                })
                            );

                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Dishes that each get their own cross-remind message, kept unique by
                    // OrderDishId.
                    var notCallFood = new List<OrderDishViewModel>();
                    foreach (var item in reminderDishList)
                    {
                        // Unlike the whole-order path, nothing is caught here, so an exception
                        // from the check or from recording the reminder stops the loop before any
                        // printing.
                        CheckReminderDish(item);
                        OrderBiz.Instance.CreateReminderDish(item.OrderDishId, reminderDishType);
                        printList.Add(item);

                        #region  整份套菜处理

                        // A main package is itself added to printList but not to
                        // printOrderDishIds. Its children are added in its place: dishes whose
                        // BelongOrderDishId is the package, which are not tea and have the normal
                        // dish property.
                        if (item.IsMainPackage)
                        {
                            foreach (var temp in orderDishList)
                            {
                                if (temp.BelongOrderDishId == item.OrderDishId &&
                                    temp.TeaType != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.Tea &&
                                    temp.DishProperty == (int)DALLALIN.RMS.DTO.DishProperty.NormalDish)
                                {
                                    printOrderDishIds.Add(temp.OrderDishId);
                                    printList.Add(temp);
                                    if (!notCallFood.Exists(t => t.OrderDishId == temp.OrderDishId))
                                    {
                                        notCallFood.Add(temp);
                                    }

                                }
                            }
                        }
                        else
                        {
                            // A plain dish is printed by its own id and queued once for a
                            // dish-level message.
                            if (!notCallFood.Exists(t => t.OrderDishId == item.OrderDishId))
                                notCallFood.Add(item);
                            printOrderDishIds.Add(item.OrderDishId);
                        }

                        #endregion

                        OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReminderDish,
                            new OperationLogViewModelNew()
                            {
                                OperationDetail = "商品:" + item.DishName + "  " + (reminderDishType == QuickDishType.Normal ? "" : "加急") + "催单"
                            }
                        );
                    }

                    // Urgent reminders use UrgentQuickDish, and other reminders keep the request's
                    // print type. The print is limited to the ids gathered above.
                    PrintService.Instance.PrintKitDishBill(reminderDishType == QuickDishType.Urgent ? KitPrintType.UrgentQuickDish : request.PrintType, reminderDishList[0].DiningOrderId, printOrderDishIds);
                    try
                    {
                        var order = OrderBiz.Instance.GetOrder(reminderDishList[0].DiningOrderId);
                        var table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                        foreach (var item in notCallFood)
                        {
                            // Guard keeps main-package entries out of the per-dish messages.
                            if (item.IsMainPackage == false)
                            {
                                // Per-dish message keyed by DishId with data type Dish; the JSON
                                // payload carries reminderDishType 1 plus dish name, dish id,
                                // order dish id and table name.
                                CrossRemindMessageBiz.Instance.AddMessage(
                              CrossRemindMessageDataType.Dish,
                              item.DishId,
                              "桌台[" + table.TableName + "]的[" + item.DishName + "]" + (reminderDishType == QuickDishType.Normal ? "" : "加急") + "催菜",
                              "单品" + (reminderDishType == QuickDishType.Urgent ? "加急" : "催菜"),
                              order.OrderId, item.OrderDishId,
                              reminderDishType == QuickDishType.Urgent ? CrossMsgType.UrgentReminderDish : CrossMsgType.ReminderDish,
                              Newtonsoft.Json.JsonConvert.SerializeObject(new KdsMsgDataForReminderDishVModel()
                              {
                                  reminderDishType = 1,
                                  dishName = item.DishName,
                                  dishId = item.DishId,
                                  orderDishId = item.OrderDishId,
                                  tableName = table.TableName
                              })
                               );

                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // Each printed dish gets a kitchen remark recomputed from its current remark and
                // the reminder kind (QuickDish or UrgentQuickDish), and the returned value is
                // stored back on the view model.
                printList.ForEach(o =>
                {
                    o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, reminderDishType == QuickDishType.Urgent ? KitchenRemarkType.UrgentQuickDish : KitchenRemarkType.QuickDish);
                });
                // Both CrossDishBiz and KdsCrossDishBiz receive FirstMark for every printed dish
                // id.
                Business.CrossDishBiz.Instance.SetCrossDishMark(printList.Select(o => o.OrderDishId).ToList(), CrossDishMarkType.FirstMark);
                Business.KdsCrossDishBiz.Instance.SetCrossDishMark(printList.Select(o => o.OrderDishId).ToList(), reminderDishType == QuickDishType.Urgent ? CrossDishMarkType.FirstMark : CrossDishMarkType.FirstMark);
                hasOrderCard = true;
            }
            else
            {
                hasOrderCard = false;
            }
            return hasOrderCard;
        }
        #endregion

        #region 结账

        /// <summary>
        /// 获取修改结账的结算明细
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public string PadGetSettleData(long orderId)
        {
            // Loads the settlement state for the order; the member checks, timer update and
            // serialization below all work on this one instance.
            var settle = new ConsumptionSettle(orderId);
            if (settle.HasMemberError)
            {
                // Any member-card error aborts the settlement; the throw inside the loop means
                // only the first error's message reaches the caller.
                foreach (var errorMemberCardId in settle.MemberCardError.Keys)
                {
                    throw new MessageException($"{settle.MemberCardError[errorMemberCardId]}，无法结账。");
                }
            }

            // When UpdateEndTimerForNoStop returns true, Refresh reloads the settlement so the
            // amounts reflect the new timer end.
            if (settle.UpdateEndTimerForNoStop())
            {
                settle.Refresh();
            }
            return ToPadSettleDataJsonString(settle);
        }

        /// <summary>
        /// The result is not JSON text: the view model is MessagePack-serialized with
        /// settleSerializerOptions, compressed with Zstd and Base64-encoded, so the pad must
        /// reverse these three steps.
        /// </summary>
        private string ToPadSettleDataJsonString(ConsumptionSettle settle)
        {
            //应收
            var mainOBVM = settle;
            // mainOBVM is the same object as settle, so these assignments write straight into
            // settle.Consumption, which is sent as Consumption in the payload. Source fields take
            // the raw values and the plain fields take the Last… values.
            mainOBVM.Consumption.SourceServiceFee = settle.ServiceFee;
            mainOBVM.Consumption.ServiceFee = settle.LastServiceFee;
            mainOBVM.Consumption.MinimumCharge = settle.MinimumCharge;
            mainOBVM.Consumption.SourceFillMinimumCharge = settle.MinimumChargeOfFill;
            mainOBVM.Consumption.FillMinimumCharge = settle.LastMinimumChargeOfFill;
            mainOBVM.Consumption.ChangeMoney = settle.ChangeAmount;
            mainOBVM.Consumption.SmallAmount = settle.SmallAmount;

            ConsumptionInfo amountConsumption = settle.Consumption;
            // In Restaurant mode the amount lines come from a freshly computed ConsumptionInfo;
            // other modes show settle.Consumption as it is.
            if (settle.Mode == SettleMode.Restaurant)//整单结账
            {
                //为了得到优免抹零的结果
                amountConsumption = settle.GetConsumptionInfo();
            }


            // Each amount line becomes a name and a text amount with two decimals plus its suffix,
            // e.g. 12.5 becomes "12.50" followed by AmountSuffix.
            List<AmountShowInfo> orderAmountItems = new ConsumptionAmountShow(amountConsumption).FindOrderAmountItems;

            var amountDesc = new List<PadV2Responses.SettleDataAmountInfoVModel>();
            for (int i = 0; i < orderAmountItems.Count; i++)
            {
                amountDesc.Add(new PadV2Responses.SettleDataAmountInfoVModel()
                {
                    AmountName = orderAmountItems[i].LabelName,
                    Amount = orderAmountItems[i].Amount.ToFixedStr(2) + orderAmountItems[i].AmountSuffix,
                });
            }

            // invoice_max_money is read from the system key-value settings, and a value that
            // cannot be converted counts as 0.
            var invoiceMoneyService = new SystemKeyValueCollect();
            //最大发票金额
            var maxInvoiceMoney = TryConvertUtil.ToDecimal(invoiceMoneyService["invoice_max_money"], 0);
            //可开发票金额
            var canInvoiceMoney = settle.GetMaxInvoiceMoney();

            // FlagId is a new snowflake id on every call, so two otherwise identical payloads
            // still differ.
            var data = new PadV2Responses.SettleDataVModel()
            {
                AmountDesc = amountDesc,
                TotalPayableAmount = settle.TotalPayableAmount,
                ReceivedAmount = settle.ReceivedAmount,
                TotalObligationAmount = settle.TotalObligationAmount,
                Orders = settle.Orders.Select(t => new PadV2Responses.SettleDataOrderVModel()
                {
                    Dishes = t.Dishes,
                    Order = t.Order,
                    OrderTimers = t.OrderTimers,
                    Table = t.Table,
                }).ToList(),
                EnterOrderId = settle.EnterOrder.Order.OrderId,
                MemberCard = settle.MemberCardInfo,
                PaymentItems = settle.PaymentItems,
                Consumption = settle.Consumption,
                IsFreeTea = settle.IsFreeTea,
                HasTea= settle.IsHasTea,
                AllowManualCutAmount = settle.AllowManualCutAmount,
                TotalPayableAmountNotForManualCutAmount = settle.TotalPayableAmountNotForManualCutAmount,
                VoucherAmount = settle.VoucherAmount,

                CanInvoiceMoney = canInvoiceMoney,
                MaxMoney = maxInvoiceMoney,
                HasNeedConfirmWeighted = settle.HasNeedConfirmWeighted,
                ChangeAmount = settle.ChangeAmount,
                ExistsUndoneDish = settle.ExistsUndoneDish,
                FlagId = SnowFlakeUtil.GetId().ToString()
            };
            // Compression runs on the MessagePack bytes, and the Base64 step turns the compressed
            // bytes into a string the method can return.
            return Convert.ToBase64String(DALLALIN.RMS.Infrastructure.Util.CompressUtil.CompressByZstd(MessagePackSerializerHelper.MessagePackSerialize(data, settleSerializerOptions)));
        }

        /// <summary>
        /// Builds the same SettleDataVModel fields as the method above, but returns plain JSON text
        /// written with padSettleDataJsonSetting instead of compressed MessagePack.
        /// </summary>
        private string ToPadSettleDataJsonString_old(ConsumptionSettle settle)
        {
            // Like the method above, this writes the fee fields into settle.Consumption in place.
            var consumption = settle.Consumption;
            consumption.SourceServiceFee = settle.ServiceFee;
            consumption.ServiceFee = settle.LastServiceFee;
            consumption.MinimumCharge = settle.MinimumCharge;
            consumption.SourceFillMinimumCharge = settle.MinimumChargeOfFill;
            consumption.FillMinimumCharge = settle.LastMinimumChargeOfFill;
            consumption.ChangeMoney = settle.ChangeAmount;
            consumption.SmallAmount = settle.SmallAmount;

            // Restaurant mode recomputes the consumption for the amount lines; other modes reuse
            // settle.Consumption.
            ConsumptionInfo amountConsumption = settle.Mode == SettleMode.Restaurant
                ? settle.GetConsumptionInfo()
                : settle.Consumption;

            var amountDesc = new ConsumptionAmountShow(amountConsumption).FindOrderAmountItems
                .Select(item => new PadV2Responses.SettleDataAmountInfoVModel()
                {
                    AmountName = item.LabelName,
                    Amount = item.Amount.ToFixedStr(2) + item.AmountSuffix,
                }).ToList();

            var maxInvoiceMoney = TryConvertUtil.ToDecimal(new SystemKeyValueCollect()["invoice_max_money"], 0);
            var canInvoiceMoney = settle.GetMaxInvoiceMoney();

            var data = new PadV2Responses.SettleDataVModel()
            {
                AmountDesc = amountDesc,
                TotalPayableAmount = settle.TotalPayableAmount,
                ReceivedAmount = settle.ReceivedAmount,
                TotalObligationAmount = settle.TotalObligationAmount,
                Orders = settle.Orders.Select(t => new PadV2Responses.SettleDataOrderVModel()
                {
                    Dishes = t.Dishes,
                    Order = t.Order,
                    OrderTimers = t.OrderTimers,
                    Table = t.Table,
                }).ToList(),
                EnterOrderId = settle.EnterOrder.Order.OrderId,
                MemberCard = settle.MemberCardInfo,
                PaymentItems = settle.PaymentItems,
                Consumption = settle.Consumption,
                IsFreeTea = settle.IsFreeTea,
                HasTea = settle.IsHasTea,
                AllowManualCutAmount = settle.AllowManualCutAmount,
                TotalPayableAmountNotForManualCutAmount = settle.TotalPayableAmountNotForManualCutAmount,
                VoucherAmount = settle.VoucherAmount,
                CanInvoiceMoney = canInvoiceMoney,
                MaxMoney = maxInvoiceMoney,
                HasNeedConfirmWeighted = settle.HasNeedConfirmWeighted,
                ChangeAmount = settle.ChangeAmount,
                ExistsUndoneDish = settle.ExistsUndoneDish,
                FlagId = SnowFlakeUtil.GetId().ToString()
            };
            return JsonConvert.SerializeObject(data, padSettleDataJsonSetting);
        }

        /// <summary>
        /// 设置无积分
        /// </summary>
        /// <param name="query"></param>
        public void PadSetConsumptionNoScore(PadV2Requests.SetConsumptionNoScoreRequest query)
        {
            // A missing consumption, StatusCode 0 or ConsumptionStatus 99 are all reported as
            // order not found, and nothing is updated.
            var consumption = ConsumptionBiz.Instance.Get(query.ConsumptionId);
            if (consumption == null || consumption.StatusCode == 0 || consumption.ConsumptionStatus == 99)
            {
                throw new MessageException("找不到订单！");
            }
            // The flag is stored as 1 or 0, and only the NoScore column is passed to the update.
            consumption.NoScore = query.NoScore ? 1 : 0;
            ConsumptionBiz.Instance.UpdateConsumption(consumption, "NoScore");
        }
        #endregion

        #region 会员相关
        /// <summary>
        /// 取消会员优惠
        /// </summary>
        /// <param name="orderId"></param>
        public void PadCancelMemberPreferential(long orderId)
        {
            // Builds a fresh settlement for the order and lets it remove the member discount.
            var s = new ConsumptionSettle(orderId);
            s.CancelMemberPreferential();
        }

        /// <summary>
        /// 会员卡使用退卡
        /// </summary>
        /// <param name="query"></param>
        public void PadUseMemberCard(PadV2Requests.UseMemberCardRequest query)
        {
            // The settlement is reached through the consumption's first order, via
            // GetConsumptionSettle rather than a direct ConsumptionSettle constructor.
            var orders = OrderBiz.Instance.GetOrderByConsumptionId(query.ConsumptionId);
            if (orders == null || orders.Count == 0)
            {
                throw new MessageException("无法找到订单！");
            }
            var s = GetConsumptionSettle(orders[0].OrderId);
            // A positive card id binds that member with the requested coupon type. Zero or a
            // negative id unbinds the current card, or does nothing when no card is bound.
            if (query.MemberCardId > 0)
            {
                var mc = MemberService.Instance.GetMemberInfoByCardId(query.MemberCardId);
                if (mc == null)
                {
                    throw new MessageException("无法找到会员卡！");
                }
                s.UseMemberCard(mc, (UseMemberCouponType)query.CouponType);
            }
            else
            {
                if (s.MemberCardInfo != null)
                {
                    s.UnUseMemberCard();
                }
            }
        }
        #endregion

        #region 打印

        /// <summary>
        /// 桌单打印
        /// </summary>
        /// <param name="request"></param>
        public void PadPrintTableBill(PadV2Requests.PrintTableBillRequest request)
        {
            // Orders are identified by a positive id; zero or negative ids are rejected before any
            // print setting is read.
            if (request.OrderId <= 0)
            {
                throw new BusinessException("您还没有输入订单ID！");
            }
            //本地打印
            if (PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT == (byte)TablePrintMoment.Settle)
            {
                // When table bills print at settle time, the bill is rendered here and sent to the
                // IP printer in the request, so both a bill format and a printer IP are required.
                if (request.PrintBillId <= 0)
                {
                    throw new BusinessException("请选择打印小票格式！");
                }
                if (string.IsNullOrWhiteSpace(request.PrinterIp))
                {
                    throw new BusinessException("请输入打印机IP！");
                }

                // A single-order collection with no dish ids; it is turned into an order-id to
                // dish-ids map for the grid lookup.
                PrtOrderCollection collect = new PrtOrderCollection();
                collect.Add(request.OrderId, null);


                var pGrids = PrintBiz.Instance.GetTableBillLocalGrid(collect.ListPrtOrder.ToDictionary(k => k.OrderId, v => v.ListOrderDishId),
                    request.PrintBillId, KitPrintType.TableBill, false);

                // A null grid list prints nothing; otherwise each grid goes to the same printer
                // binding, which carries the request's header and footer lines.
                if (pGrids != null)
                {
                    var posprinter = BindIpPrinterInfo(request.PrinterIp, request.PrinterPort, request.HeaderLines, request.FooterLines);
                    foreach (var pGrid in pGrids)
                    {
                        LocalPrint.Instance.Print(pGrid, posprinter);
                    }
                }
            }
            else
            {
                // For every other print moment the table bill is reprinted through PrintBiz for
                // this one order.
                PrintBiz.Instance.RePrintTableBill(new List<long>() { request.OrderId });
            }
        }
        #endregion

        /// <summary>
        /// 修改订单或桌台头信息
        /// </summary>
        /// <param name="query"></param>
        public void PadModifyDiningTableHeader(ModifyTableDTO query)
        {
            // A business time (市别) must be chosen; zero or negative ids are rejected before the
            // order is loaded.
            if (query.businessTimeId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }
            ConsumptionOrder o = new ConsumptionOrder(query.orderId);
            // The lock check on the whole bill runs before any header change is applied.
            CheckTableLocked(o.EnterOrder.Order.WholeBillId);
            // Only the listed fields are copied into a fresh DTO, so any other values on query do
            // not reach ModifyDiningTableHeader.
            var ctDTO = new ModifyTableDTO()
            {
                orderId = query.orderId,
                peopleNum = query.peopleNum,
                userId = query.userId,
                businessTimeId = query.businessTimeId,
                diningRemark = query.diningRemark,
                timerChargeId = query.timerChargeId,
                tableCardNo = query.tableCardNo
            };
            o.ModifyDiningTableHeader(ctDTO);
        }

        /// <summary>
        /// 换桌
        /// </summary>
        /// <param name="query"></param>
        public void PadChangeOrderTable(PadV2Requests.ChangeOrderTableRequest query)
        {
            // The swap is done by ConsumptionOrder, using the target table, the kitchen-print
            // flag, the new timer charge and the price-change flag from the request.
            ConsumptionOrder order = new ConsumptionOrder(query.OrderId);
            order.SwapTable(query.TableId, query.IsPrintKit, query.NewTimeChargeId, query.IsChangePrice);
        }


        /// <summary>
        /// 预结整单
        /// </summary>
        /// <param name="request"></param>
        public void PadPreBilledOrder(PadV2Requests.PreBilledOrderRequest request)
        {
            var s = new ConsumptionSettle(request.ConsumptionId);
            // Orders with status 99 cannot be pre-settled and are rejected before any right check.
            if (s.MainOrder.Order.OrderStatus == 99)
            {
                throw new MessageException("已经结账的订单不能预结");
            }
            // Status 2 means isPay is false: the LastSettle right is checked, and the method
            // returns after settling and counting prints, without printing. Any other status
            // checks the PreSettle right and goes on to print.
            var isPay = s.MainOrder.Order.OrderStatus != 2;
            // The authorizer code comes from the current request and is the user whose right is
            // checked below.
            var operationCode = PadApiHelper.GetOperateAuthorizer(_request);
            CheckUserRightResultDTO checkRet = null;
            if (isPay)
            {
                checkRet = UserBiz.Instance.CheckUserRight(operationCode, Operation.Account_PreSettle);
            }
            else
            {
                checkRet = UserBiz.Instance.CheckUserRight(operationCode, Operation.Account_LastSettle);
            }
            if (!checkRet.flag)
            {
                throw new MessageException(checkRet.Message);
            }

            PayQrCodeResult codeImgSrc = null;

            var deviceConfig = GetLocalPOSConfigByService();
            // BeforehandSettle returns the payment QR code result that is passed to every
            // pre-settle receipt below.
            codeImgSrc = s.BeforehandSettle(request.BillId);

            // Print counts go up for every order in the settlement, including the status 2 case
            // that returns before printing.
            OrderBiz.Instance.IncreaseOrderPrintTimes(
               s.Orders.Select(o => o.Order.OrderId).ToList());

            var mergeType = request.MergeType;
            // With more than one order, the merged-table print type replaces the requested merge
            // type.
            if (s.Orders.Count > 1)
            {
                mergeType = MergeTablePrtType.PrtMergeTable;
            }
            if (!isPay)
            {
                return;
            }
            // Without a printer IP, the device config decides the printing. A positive
            // ReadyPayFormat and PrintType with PayForPrintCenter off print locally; otherwise the
            // receipt goes through the merged front path below.
            if (string.IsNullOrWhiteSpace(request.PrinterIp))
            {
                try
                {
                    bool isToFront = true;
                    if (deviceConfig != null)
                    {
                        if (deviceConfig.ReadyPayFormat > 0 && deviceConfig.PrintType > 0 && !deviceConfig.PayForPrintCenter)
                        {
                            try
                            {
                                isToFront = false;
                                // The branch condition requires PayForPrintCenter to be false, so
                                // isMerge is false here.
                                bool isMerge = deviceConfig.PayForPrintCenter;
                                List<PGrid> listGrid = Printer.PrintOfReadyPay(s.WholeBillId,
                                        mergeType, string.Empty, s.EnterOrder.Table.TableName, codeImgSrc,
                                        isMerge, deviceConfig.ReadyPayFormat);
                                if (listGrid != null)
                                {
                                    // 结账打印小票需求
                                    listGrid.ForEach(pGrid =>
                                    {
                                        // Each grid is printed as a ReadyPayBill using the device
                                        // config's printer settings.
                                        LocalPrint.Instance.PrintPOS(pGrid, PrtBillType.ReadyPayBill, deviceConfig);
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("小票打印失败：" + ex.ToString(), ex);
                            }
                        }
                    }
                    // Runs when the device config was null or did not select local printing; the
                    // receipt is then built with isMerge true.
                    if (isToFront)
                    {
                        try
                        {
                            bool isMerge = true;
                            Printer.PrintOfReadyPay(s.WholeBillId, mergeType, string.Empty, s.EnterOrder.Table.TableName,
                                    codeImgSrc, isMerge, deviceConfig.ReadyPayFormat);
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("小票打印失败：" + ex.ToString(), ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("收到线上支付自动结账打印失败", ex);
                }
            }
            else if (request.BillId > 0)
            {
                var listGrid = Printer.PrintOfReadyPay(s.WholeBillId, mergeType, string.Empty,
                        s.EnterOrder.Table.TableName, codeImgSrc, false, request.BillId);
                // Printing runs on a background task that the caller does not wait for. The
                // current ServiceContext is passed as task state and restored inside the task
                // before the printer is bound.
                Task.Factory.StartNew((ctx) =>
                {
                    ServiceContext.Current = ctx as ServiceContext;
                    var posprinter = BindIpPrinterInfo(request.PrinterIp, request.PrinterPort, request.HeaderLines, request.FooterLines);
                    foreach (var pGrid in listGrid)
                    {
                        LocalPrint.Instance.Print(pGrid, posprinter);
                    }
                }, ServiceContext.Current);
            }
        }
    }
}
