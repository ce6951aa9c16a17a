/*
 * Imports a batch of online snack orders and turns each new one into a settled local order. It
 * first drops repeated online order ids. An order that fails validation, or that already has a
 * local mapping, gets a result straight away. Any other order gets a local order on a table, plus
 * its dishes, member data, ticket and payment mappings and imported payments, and is settled
 * inside one transaction; voice prompts, score upload and receipt printing follow. Results are
 * built as PollingHandledMessage entries, mostly through CreatePollingHandledResult. The static
 * HttpClientUtil.ConcurrencyCount is raised for the whole run, and a shared per-order failure
 * counter is kept under a lock.
 */
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 导入快餐订单
        /// </summary>
        /// <param name="snackOrders"></param>
        /// <param name="fromLocal">是否从本机发起的导入</param>
        /// <returns></returns>
        public List<PollingHandledMessage> ImportSnackOnlineOrder(List<OnlineOrderVModel> snackOrders, bool fromLocal = false)
        {
            // A null or empty input returns null, not an empty list, so callers must handle a null
            // result.
            if (snackOrders == null || snackOrders.Count == 0) { return null; }
            List<PollingHandledMessage> result = new List<PollingHandledMessage>();
            // The old value of the static HttpClientUtil.ConcurrencyCount is kept so the finally
            // block can restore it on every exit path, including exceptions.
            var oldCount = HttpClientUtil.ConcurrencyCount;
            //整理订单数据
            snackOrders = snackOrders.GroupBy(k => k.Order.OlOrderId).ToDictionary(k => k, v => v.Select(t => t).ToList()).Select(t => t.Value.First()).ToList();
            // The list now holds one entry per OlOrderId, the first in input order; ids 7, 7, 9
            // become 7, 9. The concurrency limit stays at 500 for the whole batch, and any other
            // code reading HttpClientUtil.ConcurrencyCount meanwhile sees 500.
            HttpClientUtil.ConcurrencyCount = 500;
            try
            {
                // One settings collection serves the whole batch; it supplies the auto-settle
                // cashier and the switch for the import voice prompt.
                SystemKeyValueCollect systemKeyValueCollect = new SystemKeyValueCollect();

                //处理并保存快餐订单 支持批量导入线上快餐订单
                foreach (OnlineOrderVModel info in snackOrders)
                {
                    // orderId is read again after the try block, when the success message is
                    // built, so it must hold the new local order id by then.
                    long orderId;
                    int staffId;
                    DiningOrder mainOrder;
                    SettleResult settleResult;

                    //检验订单数据是否正确
                    if (info.Order.NeedPayAmount > 0)
                    {
                        // Payments are only required when NeedPayAmount is positive; an order with
                        // a zero amount may arrive with no payments and still be imported.
                        if (info.Payments == null || info.Payments.Count == 0)
                        {
                            result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, "订单没有付款数据", info.Order.DiningOrderId, info.PId));
                            continue;
                        }
                    }
                    // An order without dishes is always rejected. The result carries the online
                    // order's own DiningOrderId, because no local order exists yet.
                    if (info.Dishes == null || info.Dishes.Count == 0)
                    {
                        result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, "订单没有商品", info.Order.DiningOrderId, info.PId));
                        continue;
                    }

                    // A mapping means this online order was imported before. It is reported as
                    // handled with an empty message and the existing local OrderId, so repeated
                    // polling does not create a second local order.
                    var onlineOrderMappingInfo = OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId(info.Order.OlOrderId);
                    if (onlineOrderMappingInfo != null)
                    {
                        //如果当前是导入线上快餐订单
                        if (fromLocal)
                        {
                            //发送快餐订单状态和餐台
                            try
                            {
                                // On a local re-import the online side is told again which local
                                // order and table hold the order; table id 0 is sent if the local
                                // order is no longer found. A failure here is only logged, and the
                                // success result below is still added.
                                DiningOrderInfo diningOrderInfo = OrderBiz.Instance.GetOrder(onlineOrderMappingInfo.OrderId);
                                ROMOnlineOrderProxy.Instance.ImportOrder(ShopConfig.Instance.ShopCode, info.Order.OlOrderId, onlineOrderMappingInfo.OrderId, diningOrderInfo == null ? 0 : diningOrderInfo.DiningTableId);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("导入订单请求错误！", ex);
                            }
                        }
                        // An empty error message is what marks an entry as handled successfully.
                        result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, "", onlineOrderMappingInfo.OrderId, info.PId));
                        continue;
                    }
                    string errMsg = string.Empty;
                    // A DiningTableId of 0 means no table came with the online order, so the
                    // configured default snack table is used instead.
                    var tableId = (int)info.Order.DiningTableId;
                    if (tableId == 0)
                    {
                        //取默认快餐餐台的ID
                        var defaultTable = TableBiz.Instance.GetDefaultSnackTable();
                        // A default table whose TableStatus is 2 is rejected the same way as a
                        // missing one, and the order is skipped with local id 0.
                        if (defaultTable == null || defaultTable.TableStatus == 2)
                        {
                            result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, "定义的快餐餐台不存在或未启用", 0, info.PId));
                            continue;
                        }
                        tableId = defaultTable.DiningTableId;
                    }
                    // trans stays null unless the ticket path runs. The catch block relies on this
                    // to decide whether to roll back the XA transaction or the plain one.
                    TransactionManager trans = null;
                    orderId = 0;
                    MenuOrderViewModel menuOrder = null;
                    MemberCardViewModel memberInfo = null;
                    // The table is looked up again by id even when it came from the default-table
                    // step, so a stale or unknown online table id is rejected here.
                    var diningTable = TableBiz.Instance.GetDiningTableById(tableId);
                    if (diningTable == null)
                    {
                        result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, "未找到餐台", 0, info.PId));
                        continue;
                    }
                    // The remote member lookup runs before any transaction is opened, and only for
                    // a card id above 0; otherwise memberInfo stays null and every member step
                    // below is skipped.
                    if (info.Card != null && info.Card.MemberCardId > 0)
                    {
                        memberInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(info.Card.MemberCardId);
                    }

                    List<IPaymentItem> settledPayments = new List<IPaymentItem>();
                    // Online payments are converted into settlement payment items. If any item
                    // carries a TicketId above 0, the order takes the ticket path below.
                    settledPayments = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(info.Payments, 0, PaymentFromOnlineType.OnlineAuto);
                    bool isUserTicket = false;
                    if (settledPayments.Count > 0)
                    {
                        if (settledPayments.Exists(o => o.TicketId > 0))
                        {
                            isUserTicket = true;
                        }
                    }
                    try
                    {
                        string changeTicketSql = String.Empty;
                        // The ticket path also runs SQL through DbUtil.DataManagers.RZB and opens
                        // an XA transaction through a transaction manager. Other orders use a
                        // plain transaction on DbUtil.DataManager.
                        if (isUserTicket)
                        {
                            trans = DbUtil.GetTransactionManager();
                            trans.XAStart();
                        }
                        else
                            DbUtil.DataManager.BeginTransaction();
                        staffId = 0;
                        //如果不是oem简化版 需要发起请求
                        if (!fromLocal)
                        {
                            // Service-side imports take the cashier from settings and fall back to
                            // 0 when that staff id is unknown. Local imports use the signed-in
                            // user's StaffId instead.
                            staffId = systemKeyValueCollect.AutoSettleCashSaler();
                            //收款员不存在、留空
                            if (staffId > 0 && StaffBiz.Instance.GetStaffById(staffId) == null)
                            {
                                staffId = 0;
                            }
                        }
                        else
                            staffId = (int)ServiceContext.Current.User.StaffId;

                        //新建一张订单，并创建结帐对象
                        orderId = ConsumptionSettle.CreateSanckOrder(tableId, createBy: staffId);
                        // The settlement object in KFOnLine mode exposes MainOrder, Orders,
                        // EnterOrder and Consumption for the new order; later steps read and
                        // update it through these members.
                        ConsumptionSettle set = new ConsumptionSettle(orderId, SettleMode.KFOnLine);
                        mainOrder = set.MainOrder;
                        if (memberInfo != null)
                        {
                            // Member data is written to every order in the settlement and to the
                            // consumption. Only the named columns are updated, so other fields
                            // keep their stored values.
                            foreach (DiningOrder o in set.Orders)
                            {
                                o.Order.MemberId = memberInfo.MemberId;
                                o.Order.MemberCardId = memberInfo.MemberCardId;
                                o.Order.OnlineFansId = memberInfo.FansId;
                                OrderBiz.Instance.UpdateOrder(o.Order,
                                    "MemberId,MemberCardId,OnlineFansId");
                            }
                            var c = set.Consumption;
                            c.MemberCardId = memberInfo.MemberCardId;
                            c.MemberId = memberInfo.MemberId;
                            ConsumptionBiz.Instance.UpdateConsumption(c, "MemberCardId,MemberId");
                        }
                        // UserRemark is used as the dining remark by default. DiningRemark
                        // replaces it only when UserRemark is blank and DiningRemark is not.
                        mainOrder.Order.OrderSource = (int)OrderSourceType.ScanOrderDish;
                        mainOrder.Order.SnackTakeNumber = info.Order.OrderNum;
                        mainOrder.Order.PeopleNum = (int)info.Order.PeopleNum;
                        mainOrder.Order.DiningRemark = info.Order.UserRemark;
                        if (string.IsNullOrWhiteSpace(info.Order.UserRemark) && !string.IsNullOrWhiteSpace(info.Order.DiningRemark))
                        {
                            mainOrder.Order.DiningRemark = info.Order.DiningRemark;
                        }
                        SnackOrderType SnackType = SnackOrderType.CustomerTake;
                        // Items with TeaType 3 are ignored, and the order becomes Send only if all
                        // remaining dishes are takeaway. Two takeaway dishes plus one TeaType 3
                        // item give Send; one dine-in dish gives CustomerTake. If every item has
                        // TeaType 3, All over an empty set is true, so the result is Send.
                        if (info.Dishes.Where(t => t.Dish.TeaType != 3).All(t => t.Dish.IsTakeaway == 1))
                        {
                            SnackType = SnackOrderType.Send;
                        }
                        mainOrder.Order.SnackType = (int)SnackType;
                        OrderBiz.Instance.UpdateOrder(mainOrder.Order, "OrderSource,SnackTakeNumber,PeopleNum,DiningRemark,SnackType");
                        // These mapping rows are what the lookup near the top of the loop finds on
                        // later polls. OrderId, OrderWholeBillId and ConsumptionId are all set to
                        // the new orderId.
                        OnlineOrderMappingBiz.Instance.CreateOnlineOrderForMapping(info.Order);
                        OnlineOrderMappingBiz.Instance.CreateOnlineOrderMapping(new OnlineOrderMappingInfo()
                        {
                            OnlineNickName = info.Order.RealName,
                            OnlineOrderId = (int)info.Order.OlOrderId,
                            OnlineOrderType = (int)OnlineOrderType.Order,
                            OrderId = orderId,//导入线上快餐订单时，订单ID和整单ID保持一致
                            OrderWholeBillId = orderId,
                            WXFansId = (int)info.Order.FansId,
                            CreatedOn = RMSDateTime.Now,
                            ConsumptionId = orderId,
                            StatusCode = 1//状态码
                        }, info.Order.OrderNum);
                        //将订单菜品加入订单中
                        List<OrderDishViewModel> orderDishes = GetOnlineOrderDishes(info, set.EnterOrder.Order, diningTable, memberInfo, ref menuOrder);
                        // A dish-count mismatch is only logged, and the order goes on with
                        // whatever dishes were resolved.
                        if (orderDishes.Count != info.Dishes.Count)
                        {
                            LogUtil.WriteBizLog("收到的商品与实际下单的商品数据不一致，可能有商品已沽清、删除或停用");
                        }
                        //添加时统一重新计算订单金额
                        if (fromLocal)
                        {
                            //设置导入订单的下单人
                            orderDishes.ForEach(t => t.CreatedBy = staffId);

                        }
                        // Dishes are saved with kitchen printing on, and with IsUseTran false so
                        // no separate transaction is opened inside the one already running.
                        // Sold-out dishes are still allowed, and price checks are skipped.
                        CreateDiningOrderDish(new SaveOrderDishViewModel()
                        {
                            OrderIds = new List<long> { orderId },
                            OrderDishes = orderDishes,
                            IsPrintKit = true,
                            IsAllowBill = false,
                            IsSnack = false,
                            IsUseTran = false,
                            NeedCheckPrice = false,
                            SaleOutContinue = true,
                            SaleOutCanOrder = true,
                            Remark = info.Order.UserRemark//备注
                        });
                        // EnterOrder.Dishes is reloaded from the database so the member checks
                        // below see the dishes just saved. Each OnlyStorePayForCoupon rule applies
                        // only when the settlement has not used member-card payment, and each ends
                        // in cancelling member preferential pricing.
                        if (memberInfo != null)
                        {
                            set.EnterOrder.Dishes = OrderBiz.Instance.GetOrderDishesByOrderId(orderId);
                            //会员首单处理
                            if (memberInfo.OnlyStorePayForCoupon == 1 && !set.IsUsedMemberCardPay)
                            {
                                //如果使用了优惠券、储值优惠。
                                if (settledPayments.Exists(o => o.PatternType == PaymentPatternType.MemberCard) || settledPayments.Exists(o => o.PatternType == PaymentPatternType.Voucher))
                                {
                                    set.CancelMemberPreferential(false);
                                }
                            }
                            else if (memberInfo.OnlyStorePayForCoupon == 2 && !set.IsUsedMemberCardPay)
                            {
                                //如果只允许储值支付，使用优惠券或储值会员折扣等
                                if (settledPayments.Exists(o => o.PatternType == PaymentPatternType.MemberCard))
                                {
                                    set.CancelMemberPreferential(false);
                                }
                            }
                            else if (memberInfo.OnlyStorePayForCoupon == 3 && !set.IsUsedMemberCardPay)
                            {
                                //如果不能使用了会员消费，但也不能参加优惠券也不能储值消费，当作会员界面没有使用会员卡处理
                                if (!settledPayments.Exists(o => o.PatternType == PaymentPatternType.Cash))
                                {
                                    set.CancelMemberPreferential(false);
                                }
                            }
                        }
                        // Dish details are read after any member adjustments; they feed both the
                        // ticket parameters and the payment import.
                        var orderDishDetails = GetOrderDishes(orderId);
                        if (isUserTicket)
                        {
                            //使用优惠券
                            List<uint> ticketIds = settledPayments.FindAll(o => o.TicketId > 0).Select(o => (uint)o.TicketId).ToList();
                            // The remote ticket update returns SQL that is then run on the RZB
                            // data manager inside the XA transaction. A blank result means nothing
                            // is changed locally. The staff id sent is the signed-in user's, not
                            // staffId.
                            if (ticketIds != null && ticketIds.Count > 0)
                            {
                                changeTicketSql = ROMTicketProxy.Instance.UpdateTicketStatusToUesd(ConsumptionSettle.GetTicketPayParams(settledPayments, orderDishDetails), (uint)ServiceContext.Current.User.StaffId, orderId);
                                if (!string.IsNullOrWhiteSpace(changeTicketSql))
                                {
                                    //执行sql语句更改优惠券本地状态
                                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery(changeTicketSql);
                                }
                            }
                        }

                        // One payment mapping is recorded per settled payment, linked to the main
                        // order's ConsumptionId and the online payment order id.
                        settledPayments.ForEach(t =>
                        {
                            OnlineOrderMappingBiz.Instance.CreateOnlinePaymentMappingInfo(new OnlinePaymentMappingInfo()
                            {
                                ConsumptionId = mainOrder.Order.ConsumptionId,
                                CreatedOn = RMSDateTime.Now,
                                OnlinePaymentId = t.OnlinePayOrderId,
                                OnlineNickName = info.Order.RealName,
                                OnlinePaymentMappingId = 0,
                                StatusCode = 1,
                                WXFansId = (int)info.Order.FansId
                            });
                        });
                        //执行结账过程
                        ConsumptionOrder.ImportPayment(settledPayments, orderDishDetails, orderId, info.Payments, staffId);
                        // Amounts are recomputed after the payments are imported. If the last
                        // online payment asks for UseDishDiscount and any dish carries a discount,
                        // member or special preferential amount, other preferentials are
                        // cancelled.
                        ConsumptionOrder.UpdateOrderAmount(orderId);
                        if (info.Payments != null && info.Payments.Count > 0 && info.Payments.Last().DiscountComboType == OrderDiscountComboType.UseDishDiscount)
                        {
                            if (orderDishDetails.Sum(o => o.DiscountAmount) > 0 || orderDishDetails.Sum(o => o.MemberPreferentialAmount) > 0 ||
                                orderDishDetails.Sum(o => o.SpecialPreferentialAmount) > 0)
                                set.CancelOtherPreferential(false);
                        }
                        // Refresh recomputes totals before the shortfall check. With a payable of
                        // 50 and 5 still owed, the log shows 待付5 and 已付45; the transaction is
                        // rolled back, the order is reported with its local id, and the loop moves
                        // on.
                        set.Refresh();
                        if (set.TotalObligationAmount > 0)
                        {
                            LogUtil.Warn("付款金额不足，无法结账，待付：" + set.TotalObligationAmount + ",已付：" + (set.TotalPayableAmount - set.TotalObligationAmount));
                            result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, "付款金额不足，无法结账", orderId, info.PId));
                            if (isUserTicket)
                                trans.XARollback();
                            else
                                DbUtil.DataManager.RollbackTransaction();
                            continue;
                        }
                        // Settlement is submitted under staffId. The spoken payment message names
                        // the table and the payable amount to two decimals, and is only created
                        // for service-side imports.
                        settleResult = set.SubmitSettle(false, staffId);
                        if (!fromLocal) //oem机的处理在导入订单成功时处理
                        {
                            //创建付款语音消息
                            VoiceMessageBiz.Instance.CreatePaymentMessage(mainOrder.Order.OrderId,
                                string.Format("{0},收到线上支付结账,{1}元",
                                set.MainOrder.Table.TableName,
                                set.TotalPayableAmount.ToFixed(2)));
                        }

                        // Commit happens before the voice prompt, score upload, remote notice and
                        // printing, so these steps are outside the committed transaction.
                        if (isUserTicket)
                            trans.XACommit();
                        else
                            DbUtil.DataManager.CommitTransaction();

                        //线上点餐播报
                        if (!fromLocal && systemKeyValueCollect.AutoPlayImportOnlineDishVoice())
                        {
                            PlayVoiceService.Play("您有一笔新的扫码点餐订单", 1);
                        }
                        #region 上传会员积分
                        // The score upload runs on a background task; its outcome is not awaited,
                        // and its exceptions do not reach this method.
                        if (settleResult.ScoreInfo != null)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                RMSPayApiService.UploadMemberScore(settleResult.ScoreInfo);
                            });
                        }
                        #endregion

                        //如果是本地发起的导入
                        if (fromLocal)
                        {
                            //发送快餐订单状态和餐台
                            try
                            {
                                // After a successful local import, the online side receives the
                                // new local order id and table id. A failure here is logged only.
                                ROMOnlineOrderProxy.Instance.ImportOrder(ShopConfig.Instance.ShopCode, info.Order.OlOrderId, mainOrder.Order.OrderId, mainOrder.Order.DiningTableId);
                            }
                            catch (Exception ex)
                            {
                                LogUtil.Error("导入订单请求错误！", ex);
                            }
                        }
                        //统一处理自动接单打印事件
                        try
                        {
                            // Local imports print with DeviceConfig.Default. Service imports load
                            // the POS device config, then overwrite its printer fields from
                            // Data/PrintSetting.json under the application base directory when
                            // that file exists. A file that fails to read or parse is logged and
                            // ignored.
                            DeviceConfig posConfig = null;
                            if (fromLocal)
                            {
                                posConfig = DeviceConfig.Default;
                            }
                            else
                            {
                                posConfig = PosConfigHepler.GetDeviceConfig();
                            }
                            if (posConfig == null)
                            {
                                LogUtil.Warn("找不到POS的打印相关配置");
                            }
                            else
                            {
                                //先取本地设置覆盖一下，主要为POS端配置文件地址纠正一下
                                if (!fromLocal)
                                {
                                    string url = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PrintSetting.json");
                                    if (File.Exists(url))
                                    {
                                        try
                                        {
                                            var settings = JsonConvert.DeserializeObject<ServicePrintConfig>(File.ReadAllText(url, Encoding.UTF8));
                                            if (settings != null)
                                            {
                                                posConfig.PrintType = settings.PrintType;
                                                posConfig.PrintDriveName = settings.PrintDriveName;
                                                posConfig.PrintWay = settings.PrintWay;
                                                posConfig.PrintPort = settings.PrintPort;
                                                posConfig.PrintBaudRate = settings.PrintBaudRate;
                                                posConfig.IP = settings.IP;
                                                posConfig.NetPort = settings.NetPort;
                                                posConfig.PrintDriveFont = settings.PrintDriveFont;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            LogUtil.Error("加载打印设置文件错误", ex);
                                        }
                                    }
                                }

                                // Printing uses the ConsumptionId returned by settlement, and
                                // DateTime.MinValue as the shift time.
                                long consumptionId = settleResult.ConsumptionId;
                                DateTime shiftTime = DateTime.MinValue;
                                //执行打印：

                                //1. 执行自动打印现金小票，如果需要才打印
                                if (posConfig.CashBillFormat > 0 && posConfig.PrintType > 0)
                                {
                                    //增加打印次数，调用事务，防止并发造成业绩问题
                                    ConsumptionBiz.Instance.IncreasePrintTimesOfCashier(consumptionId);
                                    // A cash bill is printed only when both CashBillFormat and
                                    // PrintType are positive. The print counter is increased
                                    // before the data is fetched, so it rises even when nothing is
                                    // printed.
                                    var dataSource = PrintService.Instance.GetSnackCashDataSource(consumptionId, shiftTime, String.Empty, posConfig.CashBillFormat);
                                    try
                                    {
                                        if (dataSource != null && dataSource.Count > 0)
                                        {
                                            //生成报表并打印
                                            PGrid pGrid = PrtEngine.Instance.GetCashBill(dataSource, posConfig.CashBillFormat);
                                            LocalPrint.Instance.PrintPOS(pGrid, PrtBillType.CashBill, posConfig);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogUtil.Error("打印收银单小票异常：" + ex.ToString(), ex);
                                    }
                                }

                                //2. 自动打印标签
                                //2.1. 获取本次开台的所有订单信息
                                List<DiningOrderInfo> diningOrders = OrderBiz.Instance.GetOrdersByConsumptionId(consumptionId);

                                //2.2. 执行打印
                                if (diningOrders != null)
                                {
                                    // Tag labels are printed for every order of the consumption.
                                    // One order's data can yield several grids, each printed
                                    // separately, and a failure on one order is logged before the
                                    // next order is tried.
                                    if (diningOrders.Count > 0)
                                    {
                                        diningOrders.ForEach(order =>
                                        {
                                            //获取本次开台、指定主单的报表数据
                                            List<TagDataSource> dataSource = PrintBiz.Instance.GetSnackTagDataSource(order.OrderId, DateTime.MinValue);
                                            try
                                            {
                                                if (dataSource != null && dataSource.Count > 0)
                                                {
                                                    //生成报表并打印
                                                    var pGrids = DALLALIN.RMS.Business.PrintEngine.PrtEngine.Instance.GetTagBill
                                                        (dataSource, posConfig.TagBillFormat);
                                                    //生成报表并打印
                                                    pGrids.ForEach(pGrid =>
                                                    {
                                                        LocalPrint.Instance.PrintPOS(pGrid, PrtBillType.TagBill, posConfig);
                                                    });
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                LogUtil.Error("打印标签小票异常：" + ex.ToString());
                                            }
                                        });
                                    }
                                }
                            }
                        }
                        catch (Exception psEx)
                        {
                            // Print failures are logged only. The order is already committed and
                            // still gets a success result.
                            LogUtil.Error("快餐自动接单打印失败", psEx);
                        }
                    }
                    catch (Exception ex)
                    {
                        //失败，回滚
                        if (trans != null)
                            trans.XARollback();
                        else
                            DbUtil.DataManager.RollbackTransaction();
                        // The rollback chosen above depends on whether trans was created.
                        // Connection pools are then cleared based on the exception, and the result
                        // carries the online DiningOrderId with the exception message.
                        DbUtil.ClearPools(ex);
                        string exMsg = ex.Message;
                        LogUtil.Error("处理快餐订单出错！", ex);
                        result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, exMsg, info.Order.DiningOrderId, info.PId));

                        // The counter is shared across calls and guarded by a lock. Failures 1 to
                        // 4 only raise it; on the fifth, 5 > 4, so the entry is removed and a
                        // second result with the same message is added for this order.
                        lock (snackOnlineOrderErrorInfoLocker)
                        {
                            if (!_snackOnlineOrderErrorInfo.ContainsKey(info.Order.OlOrderId))
                            {
                                _snackOnlineOrderErrorInfo.Add(info.Order.OlOrderId, 0);
                            }
                            _snackOnlineOrderErrorInfo[info.Order.OlOrderId]++;
                            if (_snackOnlineOrderErrorInfo[info.Order.OlOrderId] > 4)
                            {
                                _snackOnlineOrderErrorInfo.Remove(info.Order.OlOrderId);
                                result.Add(CreatePollingHandledResult(info.DataType, (int)info.Order.OlOrderId, exMsg, info.Order.DiningOrderId, info.PId));
                            }
                        }

                        // continue skips the success message at the end of the loop body.
                        continue;
                    }

                    // This success entry carries the new local orderId and an empty error message.
                    result.Add(new PollingHandledMessage()
                    {
                        DataType = info.DataType,
                        Id = (int)info.Order.OlOrderId,
                        DataVersion = 0,
                        ErrorMessage = errMsg,
                        DiningOrderId = orderId, //2020/12/25 这里开始传主单ID
                        PId = info.PId
                    });
                }
                // The finally block runs after this return, so the concurrency limit is restored
                // before the caller gets the list.
                return result;
            }
            finally
            {
                //执行完成后恢复Http客户端请求数
                HttpClientUtil.ConcurrencyCount = oldCount;
            }
        }

        /// <summary>
        /// 生成一个拉取后处理的结果，用于线上接单服务回传消息给中台
        /// </summary>
        /// <param name="dateType"></param>
        /// <param name="onlineOrderId"></param>
        /// <param name="message"></param>
        /// <param name="diningOrderId"></param>
        /// <param name="pid"></param>
        /// <param name="dataVersion"></param>
        /// <returns></returns>
        private PollingHandledMessage CreatePollingHandledResult(int dateType, int onlineOrderId, string message, long diningOrderId, long pid, long dataVersion = 0)
        {
            // Builds a result without a local order record; dataVersion defaults to 0, and the
            // online id arrives already narrowed to int by the caller.
            return new PollingHandledMessage()
            {
                DataType = dateType,
                Id = onlineOrderId,
                DataVersion = dataVersion,
                ErrorMessage = message,
                DiningOrderId = diningOrderId, //2020/12/25 这里开始传主单ID
                PId = pid
            };
        }

    }
}
