/*
 * Records a manual make-up order for a third-party online payment, and reverses (returns) ordered
 * dishes. OnlinePayRepair picks the platform's default payment pattern, then in one transaction
 * creates an order, adds a payment row and the dishes, settles the order, optionally switches it
 * to take-out, and links the online-payment record to the result. InternalCreateDishReturn first
 * validates the dish and builds negative-quantity return rows in memory for the dish and any
 * package children. It then writes them in one transaction: original rows, request mappings, new
 * return rows with authorizer records, and sale-out stock. When it owns the transaction, it also
 * recomputes order amounts and pushes the return through CrossOrderReturnDish. Both methods read
 * the acting staff from ServiceContext.Current.User and use the shared DbUtil.DataManager
 * transaction.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon;
namespace DALLALIN.RMS.Services
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;
    using DALLALIN.RMS.Business;
    using DALLALIN.RMS.Business.Infrastructure;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.DataModel;
    using DALLALIN.RMS.Infrastructure;
    using DALLALIN.RMS.Infrastructure.Util;
    using DALLALIN.RMS.Print;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization.Json;
    using System.Transactions;
    using System.Web;

    public partial class BusinessService : BaseService
    {
        #region 在线支付补单
        public DALLALIN.RMS.DTO.DataModel.ConsumptionInfo OnlinePayRepair(ConsumptionOnlinePayInfo pay, OrderPropertyType orderType, List<OrderDishViewModel> dishes)
        {
            // Only AliPay, WXPay and UnionPay map to a default pattern; any other platform leaves
            // payPattern null and the method throws before touching the database.
            PaymentPatternInfo payPattern = null;
            if (pay.PayPlatform == (int)ThirdPaymentType.AliPay)
            {
                payPattern = PaymentPatternBiz.Instance.GetDefaultAliPay();
            }
            else if (pay.PayPlatform == (int)ThirdPaymentType.WXPay)
            {
                payPattern = PaymentPatternBiz.Instance.GetDefaultWxPay();
            }
            else if (pay.PayPlatform == (int)ThirdPaymentType.UnionPay)
            {
                payPattern = PaymentPatternBiz.Instance.GetDefaultUnionPay();
            }
            if (payPattern == null)
                throw new MessageException("找不到支付方式！");


            // Declared outside the try so the value re-read after settlement, and after any
            // take-out switch, is what the method returns.
            DALLALIN.RMS.DTO.DataModel.ConsumptionInfo consumption = null;
            try
            {
                // All writes from order creation to the online-pay update share one transaction;
                // any exception rolls everything back in the catch, so no half-built make-up order
                // remains.
                DbUtil.DataManager.BeginTransaction();
                //创建账单
                long _orderId = ConsumptionSettle.CreateSanckOrder(0, false, 0);
                // If no dining table exists, table is null, the assignment to DiningTableId below
                // throws, and the catch rolls back.
                DiningTableInfo table = TableBiz.Instance.FindDiningTableList().FirstOrDefault();//随意找一个桌台
                DiningOrderInfo order = OrderBiz.Instance.GetOrder(_orderId);
                consumption = ConsumptionBiz.Instance.GetConsumptionByOrderId(_orderId);
                // The order is first marked as a Payment order whatever orderType is; the take-out
                // switch only happens after settlement.
                order.OrderProperty = (int)OrderPropertyType.Payment;
                order.SnackType = (int)DALLALIN.RMS.DTO.SnackOrderType.None;
                order.DiningRemark = "扫码支付异常补单";
                order.DiningTableId = table.DiningTableId;
                consumption.OrderProperty = (int)OrderPropertyType.Payment;
                OrderBiz.Instance.UpdateOrder(order);
                ConsumptionBiz.Instance.UpdateConsumption(consumption);

                /* 写桌台 */
                var tableMapping = new TableStatusMappingInfo
                {
                    CreatedOn = RMSDateTime.Now,
                    DiningOrderId = _orderId,
                    DiningTableId = order.DiningTableId,
                    TableStatus = (int)TableStatus.UnsettlementAccounts
                };
                // Marks the chosen table as holding an unsettled order for the new order id.
                TableStatusMappingBiz.Instance.Add(tableMapping);

                #region 支付方式
                //创建支付记录
                ConsumptionPaymentInfo pi = new ConsumptionPaymentInfo
                {
                    ActuallyPayMoney = pay.TradeMoney,
                    Authorizer = (int)ServiceContext.Current.User.StaffId,
                    ChangeMoney = decimal.Zero,
                    ConsumptionId = _orderId,
                    CreatedBy = (int)ServiceContext.Current.User.StaffId,
                    CreatedOn = RMSDateTime.Now,
                    IsFromOnline = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.No,
                    PaymentMoney = pay.TradeMoney,
                    PaymentTypeId = payPattern.PaymentPatternId,
                    Remark = pay.PaySerialNum,
                    SaleIncome = payPattern.PaymentProperty == (int)PaymentPropertyEnum.NormalSettlement ? pay.TradeMoney : decimal.Zero,
                    StatusCode = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal,
                };
                // SaleIncome counts the trade money only when the pattern is a normal-settlement
                // pattern, otherwise it is zero; the platform serial number is kept in Remark.
                ConsumptionPaymentBiz.Instance.Add(pi);
                #endregion
                #region 保存商品
                // Dishes are saved with price checking off, sold-out items allowed, and no kitchen
                // or table-bill printing.
                SaveOrderDishViewModel sovm = new SaveOrderDishViewModel
                {
                    OrderIds = new List<long>() { _orderId },
                    IsAllowBill = true,
                    IsFromDCB = false,
                    IsPrintKit = false,
                    IsPrintTableBill = false,
                    IsSnack = false,
                    NeedCheckPrice = false,
                    OrderDishes = dishes,
                    SaleOutCanOrder = true,
                    SaleOutContinue = true
                };
                CreateDiningOrderDish(sovm);
                #endregion
                #region 按支付
                // Settles with service fee and minimum charge waived, no full-cut amount, and
                // NeedSmall off, so the total is not reduced by those rules.
                ConsumptionSettle settle = new ConsumptionSettle(_orderId)
                {
                    NeedSmall = false,
                    NeedFullCutAmount = false,
                    Consumption =
                    {
                        FullCutAmount = decimal.Zero,
                        IsFreeServiceFee = (int) YesOrNo.Yes,
                        IsFreeMinCharge = (int) YesOrNo.Yes,
                    }
                };
                // Order matters: the order property is computed first, then all amounts are
                // refreshed, and only then is the settlement submitted under the current staff id.
                settle.CalculateOrderProperty();
                settle.RefreshAllAmount();
                settle.SubmitSettle(false, (int)DALLALIN.RMS.Business.Infrastructure.ServiceContext.Current.User.StaffId);
                #endregion

                #region 外卖订单改成 在线支付
                // Re-read after settlement so the returned consumption reflects what SubmitSettle
                // wrote.
                consumption = ConsumptionBiz.Instance.GetConsumptionByOrderId(_orderId);
                // Only TakeOut switches the order and consumption property; any other orderType
                // leaves them as Payment.
                if (orderType == OrderPropertyType.TakeOut)
                {
                    order = OrderBiz.Instance.GetOrder(_orderId);
                    order.OrderProperty = (int)OrderPropertyType.TakeOut;
                    order.SnackType = (int)DALLALIN.RMS.DTO.SnackOrderType.Send;
                    consumption.OrderProperty = (int)OrderPropertyType.TakeOut;
                    OrderBiz.Instance.UpdateOrder(order);
                    ConsumptionBiz.Instance.UpdateConsumption(consumption);

                }
                #endregion
                //写入支付有关记录
                pay.ConsumptionId = consumption.ConsumptionId;
                // Outside the take-out branch, order is still the instance loaded before
                // settlement.
                pay.OrderWholeBillId = order.WholeBillId;
                // PaymentId is read from pi after Add, so the online record points at the payment
                // row created above.
                pay.PaymentId = pi.PaymentId;
                // Marks the online payment as a manually made-up trade.
                pay.CheckStatus = (int)DALLALIN.RMS.DTO.ConsumptionOnlinePayCheckStatus.ManualTrade;
                ConsumptionOnlinePayBiz.Instance.Update(pay);
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back before logging, then rethrows with the inner message appended.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("支付扫码支付异常补单错误", ex);
                throw new BusinessException("支付扫码支付异常补单错误，" + ex.Message);
            }
            return consumption;
        }
        #endregion


        #region 反结账相关
        /// <summary>
        /// Returns the newly inserted negative-quantity return rows. When needTransaction is false,
        /// the caller owns the transaction, and the order-amount update and cross-order return are
        /// skipped. returnRequest is used as given only for a partial return of a dish that is not
        /// a package; full returns rebuild it and package children get none.
        /// </summary>
        public List<OrderDishInfo> InternalCreateDishReturn(long orderId, long orderDishId, decimal returnNum, int reasonId, int authorizer, List<OrderDishRequestMappingInfo> returnRequest, bool needTransaction = true, bool? isKitPrint = null)
        {
            LogUtil.WriteBizLog(string.Format("{4}操作开始【{4}商品明细ID：{0}；订单ID：{1}；{4}数量：{2}；原因：{3}】",
                orderDishId, orderId, returnNum, reasonId, ROMConfig.ReturnDishDescption));

            // Dishes and request mappings of the whole order are loaded once; the dish rows used
            // below are these in-memory instances and are modified before being saved.
            List<OrderDishInfo> orderDishes = OrderBiz.Instance.GetOrderDishByOrderId(orderId);
            List<OrderDishRequestMappingInfo> orderRequests = OrderBiz.Instance.FindOrderDishRequestsByOrderId(orderId);

            OrderDishInfo info = orderDishes.Find(o => o.OrderDishId == orderDishId);
            if (info == null)
                throw new BusinessException("1090017");
            var oldReturnDish = info.DeepClone();
            ReasonInfo reason = null;
            // With reasonId 0 or less, reason stays null and the authorizer record gets reason id
            // 0.
            if (reasonId > 0)
            {
                reason = ReasonBiz.Instance.GetReasonById(reasonId);
            }

            List<OrderDishRequestMappingInfo> updateRequests = new List<OrderDishRequestMappingInfo>();
            List<OrderDishInfo> updateOrderDishInfos = new List<OrderDishInfo>();

            #region 新增加的数据，及其关联做法，称重数据
            var createData = new List<Tuple<OrderDishInfo, List<OrderDishRequestMappingInfo>>>();
            #endregion

            DiningOrderInfo order = OrderBiz.Instance.GetOrder(info.DiningOrderId);
            // Quantity still returnable, e.g. DishNum 3 with DishReturnCount 1 gives 2.
            decimal returnCount = info.DishNum - info.DishReturnCount;
            var isTakeOut = order != null && order.OrderProperty == (int)OrderPropertyType.TakeOut;
            // && binds tighter than ||, so this throws when the order is missing, or when it is
            // neither Take nor Bill and not take-out; take-out orders pass at any status.
            if (order == null || order.OrderStatus != (int)DiningOrderStatus.Take && order.OrderStatus != (int)DiningOrderStatus.Bill && !isTakeOut)
            {
                throw new BusinessException("该餐台状态已发生变化。");
            }

            // The dish was matched by id only, so this confirms it still belongs to the requested
            // order.
            if (info.DiningOrderId != orderId)
            {
                throw new BusinessException("该商品信息已发生变化。");
            }

            // A row with ReturnOrderDishId set is itself a return row and cannot be returned
            // again.
            if (info.ReturnOrderDishId > 0)
            {
                throw new BusinessException("此商品已" + ROMConfig.ReturnDishDescption + "！");
            }

            if (info.IsFreeDish != (int)YesOrNo.No)
            {
                throw new BusinessException("赠送或兑换的商品不能退");
            }
            if (info.DishProperty == (int)DishPropertyType.ChildDish)
            {
                throw new BusinessException("套餐中的菜不能退！");
            }

            // E.g. with 2 returnable, a request for 3 is rejected here.
            if (returnNum > returnCount)
            {
                throw new BusinessException($"此商品可{ROMConfig.ReturnDishDescption}数量最多为 {returnCount.ToString("g0")}");
            }

            // A full return is one that takes exactly the remaining quantity.
            bool isAllReturn = returnCount == returnNum;
            List<OrderDishInfo> listReturnDish = FindReturnRelationDishList(info, orderDishes);
            // Partial returns of a package outside take-out require every row in the list (main
            // and children) to be weighed.
            if (!isAllReturn && !isTakeOut)
            {
                if (info.DishProperty == (int)DishPropertyType.GroupPackageDish)
                {
                    if (listReturnDish.Exists(d => d.IsConfirmWeight == (int)YesOrNo.No))
                    {
                        throw new BusinessException("套餐子商品未称重！");
                    }
                }
            }


            // listReturnDish always holds at least the dish itself, so Max is safe; new return
            // rows are numbered maxSortIndex+1 onward.
            int maxSortIndex = listReturnDish.Max(o => o.SortIndex);//获取最后一个关联商品的序号
            int sortIndexCount = maxSortIndex;
            for (int i = 0; i < listReturnDish.Count; i++)
            {
                OrderDishInfo currentDish = listReturnDish[i];
                // Each row is returned in proportion to the main dish: main DishNum 4, child
                // DishNum 8, returnNum 2 adds 8/4*2 = 4 to the child, and exactly returnNum to the
                // main dish.
                currentDish.DishReturnCount += currentDish.DishNum / info.DishNum * returnNum;
                // Cloned after the count increase, so DishReturnCount is reset on the copy further
                // down.
                OrderDishInfo returnInfo = currentDish.DeepClone();
                returnInfo.DishNum = (currentDish.DishNum / info.DishNum * returnNum) * -1;
                // Guarantees a return row always carries a negative quantity.
                if (returnInfo.DishNum > 0)
                {
                    LogUtil.Error($"检测到退货数量大于0,退货商品:{CommonUtil.ToJSON2(returnInfo)},CurrentDish:{CommonUtil.ToJSON2(currentDish)},Info:{CommonUtil.ToJSON2(info)},returnNum:{returnNum}");
                    returnInfo.DishNum = Math.Abs(returnInfo.DishNum) * -1;
                }
                // Restores the original unit price if the copy lost it while the source row has
                // one.
                if (returnInfo.DishPriceOrg == decimal.Zero && currentDish.DishPriceOrg > decimal.Zero)
                {
                    LogUtil.Error($"检测到原单价为0,退货商品:{CommonUtil.ToJSON2(returnInfo)},CurrentDish:{CommonUtil.ToJSON2(currentDish)},Info:{CommonUtil.ToJSON2(info)},returnNum:{returnNum}");
                    returnInfo.DishPriceOrg = currentDish.DishPriceOrg;
                }
                returnInfo.DishReturnCount = decimal.Zero;
                returnInfo.OrderDishId = 0;
                // Links the return row back to the row it reverses.
                returnInfo.ReturnOrderDishId = currentDish.OrderDishId;
                // Gives each return row the next free index in the gap opened by the sort_index
                // update below.
                returnInfo.SortIndex = ++sortIndexCount;
                returnInfo.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                returnInfo.CreatedOn = returnInfo.OrderDate = RMSDateTime.Now;
                returnInfo.IsAfterResettle = currentDish.IsAfterResettle;
                List<OrderDishRequestMappingInfo> needAddNewRequest = new List<OrderDishRequestMappingInfo>();

                #region 是否退当前菜下所有规格
                // Package main rows carry no request mappings; only plain dishes and children go
                // through request handling.
                if (currentDish.DishProperty != (int)DishPropertyType.GroupPackageDish)
                {
                    if (isAllReturn)
                    {
                        // A full return takes all remaining requests of this dish; a partial child
                        // return takes none; otherwise the caller's list is kept.
                        returnRequest = CreateAllReturnDishRequest(currentDish.OrderDishId, orderRequests);
                    }
                    else if (currentDish.DishProperty == (int)DishPropertyType.ChildDish)
                    {
                        returnRequest = new List<OrderDishRequestMappingInfo>();
                    }

                    List<OrderDishRequestMappingInfo> needUpdatedRequest = null;
                    // The rows produced here are re-pointed to the current dish and queued for
                    // update inside the transaction.
                    CreateNeedUpdatedAllCreatedDishReqeust(
                        currentDish.OrderDishId,
                        returnRequest,
                        orderRequests,
                        out needUpdatedRequest);

                    // Every request row queued for update is re-pointed to currentDish's id.
                    needUpdatedRequest.ForEach(o =>
                    {
                        o.OrderDishId = currentDish.OrderDishId;
                    });
                    updateRequests.AddRange(needUpdatedRequest);
                    updateOrderDishInfos.Add(currentDish);
                    if (returnRequest != null)
                    {
                        needAddNewRequest.AddRange(returnRequest);
                    }
                }
                else
                {
                    updateOrderDishInfos.Add(currentDish);
                }
                #endregion

                // Each entry pairs a return row with the requests to insert under it; inserts
                // happen later, inside the transaction.
                var newOne = new Tuple<OrderDishInfo, List<OrderDishRequestMappingInfo>>(returnInfo, needAddNewRequest);
                createData.Add(newOne);
            }

            List<OrderDishInfo> createList = new List<OrderDishInfo>();
            try
            {
                // Only this method's own transaction is opened here; with needTransaction false
                // the caller's transaction is relied on.
                if (needTransaction)
                    DbUtil.DataManager.BeginTransaction();

                //订单产品所有大过退货序列的序号加listReturnDish.Count
                DbUtil.DataManager.IData.ExecuteNonQuery(
                    string.Format("UPDATE `order_dish` SET `sort_index` = `sort_index` + {0} " +
                    "WHERE `dining_order_id` = '{1}' AND `sort_index` > {2};", listReturnDish.Count, orderId, maxSortIndex));

                #region 退原先的菜
                // Each original is re-read from the database to refuse a dish already fully
                // returned before saving its new count and recalculated amounts.
                updateOrderDishInfos.ForEach(o =>
                {
                    var orgDish = OrderBiz.Instance.GetOrderDish(o.OrderDishId);
                    if (orgDish == null)
                        throw new MessageException(ROMConfig.ReturnDishDescption + "错误，要退的菜不存在！");

                    if (orgDish.DishNum - orgDish.DishReturnCount <= 0)
                        throw new MessageException(ROMConfig.ReturnDishDescption + "错误，不能重复退货！");
                    var updateProperty = OrderBiz.Instance.CalculateDishInfoAmount(o);
                    OrderBiz.Instance.UpdateOrderDish(o, "DishNum,DishReturnCount," + string.Join(",", updateProperty));
                });
                #endregion

                #region 退菜的时候调整商品
                updateRequests.ForEach(o =>
                {
                    OrderBiz.Instance.UpdateOrderDishRequestMapping(o);
                });
                #endregion

                #region 新增退货数据
                // listReturnDish puts the package main first, so its new id is set before the
                // children reach this loop and can become their BelongOrderDishId.
                long mainOrderDishId = 0;
                OrderDishInfo mainDish = null;
                decimal mainDishCookingPrice = 0.00m;
                createData.ForEach(o =>
                {
                    // Cooking price is the sum of unreturned request quantity times price,
                    // negated, e.g. 2 requests at 1.5 with none returned gives -3.
                    decimal cookiePrice = 0.0m;
                    o.Item2.ForEach(t =>
                    {
                        cookiePrice += (t.RequestNum - t.ReturnRequestNum) * t.RequestPrice;
                    });
                    o.Item1.CookingPrice = cookiePrice * -1;
                    // The id is assigned before insert so authorizer records, request mappings and
                    // package children can reference it.
                    o.Item1.OrderDishId = SnowFlakeUtil.GetId();
                    if (o.Item1.DishProperty == (int)DishPropertyType.ChildDish)
                    {
                        o.Item1.BelongOrderDishId = mainOrderDishId;
                        // Children's cooking prices are summed to set on the main return row after
                        // the loop.
                        mainDishCookingPrice += o.Item1.CookingPrice;
                    }
                    CalculateDishInfoAmount(o.Item1);
                    OrderBiz.Instance.AddOrderDish(o.Item1);

                    if (o.Item1.DishProperty == (int)DishPropertyType.GroupPackageDish)
                    {
                        mainDish = o.Item1;
                        mainOrderDishId = o.Item1.OrderDishId;
                    }

                    // The authorization record uses the return row's original sale amount.
                    var amount = o.Item1.DishOrgSaleAmount;
                    var data = OrderBiz.CreateOperationAuthorizerInfo(OperationAuthoredType.Return, amount,
                        authorizer, o.Item1.OrderDishId, decimal.Zero, amount, reason == null ? 0 : reason.ReasonId);
                    data.OrderDishId = o.Item1.OrderDishId;
                    OrderBiz.Instance.CreateOrderDishOperationAuthorizerInfo(data);
                    o.Item2.ForEach(t =>
                    {
                        t.OrderDishId = o.Item1.OrderDishId;
                        t.MappingId = SnowFlakeUtil.GetId();
                        t.StatusCode = (int)DALLALIN.RMS.Business.StatusCodeEnum.Normal;
                        // Request quantities are stored negative on return rows; values already
                        // zero or negative are kept.
                        t.RequestNum = t.RequestNum > 0 ? t.RequestNum * -1 : t.RequestNum;
                        OrderBiz.Instance.CreateOrderDishRequestMapping(t);
                    });
                    createList.Add(o.Item1);
                });
                // After all children are inserted, the main return row gets their summed cooking
                // price and its amounts are recalculated and saved.
                if (mainDish != null)
                {
                    mainDish.CookingPrice = mainDishCookingPrice;
                    CalculateDishInfoAmount(mainDish);
                    OrderBiz.Instance.UpdateOrderDish(mainDish);
                }
                #endregion

                #region 增减菜品库存

                // Puts the returned quantity back into sale-out stock; the weight flag passed is
                // the inverse of IsConfirmWeight and the quantity is the absolute value.
                createData.ForEach(t =>
                {
                    DishSaleOutBiz.Instance.AddDishSaleOut(t.Item1.DishId,
                        t.Item1.DishPortionsId,
                        t.Item1.IsConfirmWeight == (int)YesOrNo.Yes ? (int)YesOrNo.No : (int)YesOrNo.Yes,
                        Math.Abs(t.Item1.DishNum)
                       );
                });
                #endregion
                // Order totals and the cross-order return run only when this method owns the
                // transaction, before it commits.
                if (needTransaction)
                {

                    var settle = ConsumptionOrder.UpdateOrderAmount(orderId);
                    CrossOrderReturnDish(settle, orderId, orderDishId);
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                // Rollback happens only for a transaction opened here; a caller's transaction is
                // left to the caller.
                if (needTransaction)
                    DbUtil.DataManager.RollbackTransaction();

                LogUtil.Error("退货错误！", ex);
                throw new BusinessException($"{ROMConfig.ReturnDishDescption}出现错误,原因：{ex.Message}");
            }

            // POS logs are written after the transaction, one per created return row, so a logging
            // failure does not roll back the return.
            createList.ForEach(o =>
            {
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.CancelDishes, new OperationLogViewModelNew
                {
                    Authorizer = ServiceContext.Current.LastOperateAuthorizer,
                    Operator = (int)ServiceContext.Current.User.StaffId,
                    BillId = o.DiningOrderId,
                    BillSerial = order.SerialNumber,
                    OperationDetail = string.Format("桌台:{5},{4}:{0},数量:{1},金额:{2},原因:{3}{6}",
                    o.DishName + "(" + DishDealBiz.Instance.GetPortionsNameById(o.DishPortionsId) + ")", CommonUtil.ToFixed(o.DishNum, 2),
                    CommonUtil.ToFixed(o.DishSaleAmount, 2), ReasonBiz.Instance.GetReasonTextById(reasonId), ROMConfig.ReturnDishDescption,
                    TableBiz.Instance.GetDiningTableNameById(order.DiningTableId),
                    isKitPrint.HasValue ? $",打印到厨房:{(isKitPrint.Value ? "是" : "否")}" : "")
                }, true);
            });
            // Closes the business-log pair opened at the start of the method.
            LogUtil.WriteBizLog(ROMConfig.ReturnDishDescption + "操作结束");
            return createList;
        }

        /// <summary>
        /// Looks up the order in the settlement result and the original dish by id. For a package
        /// dish it returns each child; otherwise it returns the dish itself. Each return goes to
        /// the cross-order handler and also to KDS when that is enabled. If the order is not found,
        /// nothing happens.
        /// </summary>
        public void CrossOrderReturnDish(ConsumptionSettle settle, long orderId, long orderDishId)
        {

            var order = settle.Orders.Find(o => o.Order.OrderId == orderId);
            if (order != null)
            {
                var kds = KdsCrossDishBiz.EnabledKds;
                var dish = order.Dishes.Find(o => o.OrderDishId == orderDishId);
                if (dish.DishProperty == (int)DishPropertyType.GroupPackageDish)
                {
                    var packageChildDish = OrderDishExtend.GetPackageChildDishes(order.Dishes, dish.OrderDishId);
                    foreach (var vm in packageChildDish)
                    {
                        CrossOrderDish.ReturnDish(vm);
                        if (kds)
                        {
                            KdsCrossOrderDish.ReturnDish(vm);
                        }
                    }
                }
                else
                {
                    CrossOrderDish.ReturnDish(dish);
                    if (kds)
                    {
                        KdsCrossOrderDish.ReturnDish(dish);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the dish's request mappings, so the shared orderRequests list stays unchanged.
        /// Fully returned ones are dropped and RequestNum is set to the remainder, e.g. RequestNum
        /// 3 with ReturnRequestNum 1 becomes 2 with 0 returned.
        /// </summary>
        private List<OrderDishRequestMappingInfo> CreateAllReturnDishRequest(long orderDishId,
            List<OrderDishRequestMappingInfo> listDishRequests)
        {
            var requests = listDishRequests.FindAll(o => o.OrderDishId == orderDishId);
            List<OrderDishRequestMappingInfo> returnRequest = null;
            if (requests != null)
            {
                returnRequest = requests.DeepCloneByEmit();
                returnRequest.RemoveAll(o => o.RequestNum - o.ReturnRequestNum == 0);
                returnRequest.ForEach(o =>
                {
                    o.RequestNum -= o.ReturnRequestNum;
                    o.ReturnRequestNum = decimal.Zero;
                });
                return returnRequest;
            }
            return new List<OrderDishRequestMappingInfo>();
        }

        /// <summary>
        /// Returns the dish first, then its package children; the sort-index and main-id logic
        /// above depend on this order.
        /// </summary>
        private List<OrderDishInfo> FindReturnRelationDishList(OrderDishInfo currentDish,
            List<OrderDishInfo> dishList)
        {
            List<OrderDishInfo> listReturnDish = new List<OrderDishInfo>();
            listReturnDish.Add(currentDish);
            if (currentDish.DishProperty == (int)DishPropertyType.GroupPackageDish)
            {
                listReturnDish.AddRange(dishList.GetPackageChildDishes(currentDish.OrderDishId));
            }
            return listReturnDish;
        }
        #endregion
    }
}
