/*
 * Builds ticket print models and queues print jobs for an order across the ticket templates held
 * in DataCache. AddTicketPrintTask is the main path: FilterOrderItems first prunes order items in
 * place and may stop the print, GetTickeOut then picks templates by ticket type, terminal, table
 * or area, order source and order type, and the data is deep-copied through JSON. Next, each
 * template's target printers are resolved by its mode and passed to SaveOrderPrintV2. After all
 * templates, NoticePrintMsg drains the instance's pending printer-notice IDs under a lock, and a
 * settled order may trigger child-order settlement printing through SignalServiceClient.
 * GetPrintModel separately maps a ticket type to its model class and fills it.
 */
using System.Net.Sockets;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Booking;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Credit;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Deposit;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Handover;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.KitchenReceipt;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Wine;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;


namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// 打印服务
    /// </summary>
    public partial class PrintService : BaseService
    {
        /// <summary>
        /// 打印操作人
        /// </summary>
        public int OpertionBy { get; set; }

        /// <summary>
        /// 打印操作时间
        /// </summary>
        public DateTime? OpertionOn { get; set; }


        /// <summary>
        /// Starts false, so an instance runs in non-batch mode unless a caller sets it.
        /// </summary>
        public bool IsBatchSave { get; set; } = false;

        /// <summary>
        /// Per-instance buffer of record view models; the constructor replaces it, so each instance
        /// starts with its own empty list.
        /// </summary>
        private List<PrintOrderRecordViewModel> _batchSaveRecordVMs = new List<PrintOrderRecordViewModel>();
        
        /// <summary>
        /// 打印机状态禁用通知处理
        /// </summary>
        public static Func<List<BiPrinterInfo>, bool> NoticePrintAction;
        /// <summary>
        /// Assigns a fresh empty list even though the field initializer already made one, so the
        /// list is empty when construction ends.
        /// </summary>
        public PrintService()
        {
            _batchSaveRecordVMs = new List<PrintOrderRecordViewModel>();
        }

        /// <summary>
        /// 通过打印单据类型返回
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="printData"></param>
        /// <param name="ticketType"></param>
        /// <param name="ticketOutVModel"></param>
        /// <param name="ticket"></param>
        /// <param name="labelTicket"></param>
        public static BasePrintModel GetPrintModel<T>(T printData , PrintTicketType ticketType, TicketOutVModel ticketOutVModel, Ticket ticket, LabelTicket labelTicket)
        {
            // Stays null for any ticket type the switch does not list; the null check inside the
            // try below then turns that into an exception.
            BasePrintModel printModel = null;

            // Each listed ticket type maps to exactly one model class, e.g. Kitchen gives
            // KitchenPrintModel and TakeoutKitchen gives TakeoutKitchenPrintModel.
            switch (ticketType)
            {
                case PrintTicketType.TableBill:
                    printModel = new TableBillPrintModel();
                    break;
                case PrintTicketType.RefundDish:
                    printModel = new RefundDishPrintModel();
                    break;
                case PrintTicketType.PreSettlement:
                    printModel = new PreSettlementPrintModel();
                    break;
                case PrintTicketType.ScanPay:
                    printModel = new ScanPayPrintModel();
                    break;
                case PrintTicketType.Settlement:
                    printModel = new SettlementPrintModel();
                    break;
                case PrintTicketType.BookingSingle:
                    printModel = new BookingPrintModel();
                    break;
                case PrintTicketType.BookingList:
                    printModel = new BookingListPrintModel();
                    break;
                case PrintTicketType.E_InvoicePrint:
                    printModel = new E_InvoicePrintModel();
                    break;
                case PrintTicketType.TakeoutOrder:
                    printModel = new TakeoutPrintModel();
                    break;
                case PrintTicketType.CreditOrder:
                    printModel = new CreditPrintModel();
                    break;
                case PrintTicketType.CreditRepayment:
                    printModel = new CreditRepaymentPrintModel();
                    break;
                case PrintTicketType.InvalidOrder:
                    printModel = new InvalidPrintModel();
                    break;
                case PrintTicketType.DepositOrder:
                    printModel = new DepositPrintModel();
                    break;
                case PrintTicketType.RefundDepositOrder:
                    printModel = new RefundDepositPrintModel();
                    break;
                case PrintTicketType.SecurityDeposit:
                    printModel = new SecurityDepositPrintModel();
                    break;
                case PrintTicketType.PreOrderMenu:
                    printModel = new PreOrderMenuPrintModel();
                    break;
                case PrintTicketType.HandOver:
                    printModel = new HandoverPrintModel();
                    break;
                case PrintTicketType.DailySettlement:
                    printModel = new DailySettlementPrintModel();
                    break;
                case PrintTicketType.EvaluateReport:
                    printModel = new EvaluatePrintModel();
                    break;
                case PrintTicketType.POSReport:
                    printModel = new PosReportPrintModel();
                    break;
                case PrintTicketType.HistoryOrderReport:
                    printModel = new HistoryOrderReportPrintModel();
                    break;
                case PrintTicketType.DishSaleoutReport:
                    printModel = new DishSaleoutPrintModel();
                    break;

                case PrintTicketType.MemberOpenCard:
                    printModel = new MemberOpenCardPrintModel();
                    break;
                case PrintTicketType.MemberRecharge:
                    printModel = new MemberRechargePrintModel();
                    break;
                case PrintTicketType.RechargeConsumption:
                    printModel = new RechargeConsumptionPrintModel();
                    break;
                case PrintTicketType.MemberRechargeRefund:
                    printModel = new MemberRechargeRefundPrintModel();
                    break;
                case PrintTicketType.EquityCardBuy:
                    printModel = new EquityCardBuyPrintModel();
                    break;
                case PrintTicketType.EquityCardBuyRefund:
                    printModel = new EquityCardBuyRefundPrintModel();
                    break;
                case PrintTicketType.CouponPackageBuy:
                    printModel = new CouponPackageBuyPrintModel();
                    break;
                case PrintTicketType.CouponPackageBuyRefund:
                    printModel = new CouponPackageBuyRefundPrintModel();
                    break;
                case PrintTicketType.WineSave:
                    printModel = new WineSavePrintModel();
                    break;
                case PrintTicketType.KitchenTotal:
                    printModel = new KitchenTotalPrintModel();
                    break;
                case PrintTicketType.Kitchen:
                    printModel = new KitchenPrintModel();
                    break;
                case PrintTicketType.ChangeTable:
                    printModel = new ChangeTablePrintModel();
                    break;
                case PrintTicketType.MergeTable:
                    printModel = new MergeTablePrintModel();
                    break;
                case PrintTicketType.StartDish:
                    printModel = new StartDishPrintModel();
                    break;
                case PrintTicketType.MovingDish:
                    printModel = new MovingDishPrintModel();
                    break;
                case PrintTicketType.UrgeDish:
                    printModel = new UrgeDishPrintModel();
                    break;
                case PrintTicketType.PassDish:
                    printModel = new PassDishPrintModel();
                    break;
                case PrintTicketType.NoticePrint:
                    printModel = new NoticePrintModel();
                    break;
                case PrintTicketType.NoServeDishSum:
                    printModel = new NoServeDishSumPrintModel() ;
                    break;
                case PrintTicketType.DishLabel:
                    printModel = new DishLabelPrintModel();
                    break;
                case PrintTicketType.ExpiryLabel:
                    printModel = new ExpiryLabelPrintModel();
                    break;
                case PrintTicketType.RefundDishLabel:
                    printModel = new RefundDishLabelPrintModel();
                    break;
                case PrintTicketType.StoringWineLabel:
                    printModel = new StoringWineLabelPrintModel();
                    break;
                case PrintTicketType.Preview:
                    printModel = new PreviewPrintModel();
                    break;
                case PrintTicketType.TakeoutKitchenTotal:
                    printModel = new TakeoutKitchenTotalPrintModel();
                    break;
                case PrintTicketType.TakeoutKitchen:
                    printModel = new TakeoutKitchenPrintModel();
                    break;
                case PrintTicketType.RefundOrder:
                    printModel = new RefundOrderPrintModel();
                    break;
            }
            // The try covers both the null check and SetPrintModelData, so an unmapped type and a
            // failure while filling data both surface as the same wrapped exception prefixed with
            // the ticket type description.
            try
            {
                if (printModel == null)
                {
                    throw new Exception("打印实体不存在");
                }

                // All inputs are assigned before SetPrintModelData is called last, so every one of
                // these values is already on the model when it runs.
                printModel.ShopConfig = DataCache.Instance.OnlineConfig;
                printModel.PrintData = printData;
                printModel.TicketType = ticketType;
                // 门店Logo重新定义
                printModel.TicketOutVModel = ticketOutVModel;

                //打印机接单模式情况下需要数据实体
                printModel.Ticket = ticket;

                //标签打印
                printModel.LabelTicket = labelTicket;
                printModel.SetPrintModelData();
            }
            catch (Exception e)
            {
                // The caught exception is concatenated as text, so its message and stack trace end
                // up inside the new message and no InnerException is kept.
                throw new Exception(ticketType.GetDescription() + "：SetPrintModelData执行异常【" + e + "】");
            }
            // Never null here, since the unmapped case has already thrown.
            return printModel;
        }

        /// <summary>
        /// 获取满足条件的打印单据
        /// </summary>
        /// <param name="orderModel"></param>
        /// <param name="ticketType"></param>
        /// <param name="isChangeTable"></param>
        /// <returns></returns>
        public static List<TicketOutVModel> GetTickeOut(OrderModel orderModel, PrintTicketType ticketType , bool isChangeTable = false)
        {
            // -1 means "unknown": with no order, the order source and order type filters below are
            // skipped, and the table and area filters are skipped because -1 fails their ">= 0"
            // tests.
            int orderSourceType = -1;
            int snackOrderType = -1;

            long tableId = -1;
            long floorId = -1;

            // Falls back to 0 when there is no request context or terminal, and 0 still passes the
            // "terminalId >= 0" test, so the terminal filter applies even without a terminal.
            var terminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;
            // Only an order with a non-null Order supplies source, type, table and floor;
            // otherwise the -1 defaults stay.
            if (orderModel != null && orderModel.Order != null)
            {
                var orderData = orderModel.Order;
                //订单来源
                orderSourceType = (int)orderData.OrderSource;
                //订单类型
                snackOrderType = (int)orderData.OrderType;

                tableId = orderData.TableId;
                floorId = orderData.FloorId;
            }

            //获取门店所有的打印单据模版数量
            var ticketOutVModels = DataCache.Instance.TicketOutModels;

            //当前打印类型
            int ticketTypeValue = (int)ticketType;
            var list = new List<TicketOutVModel>();

            // Walks every cached template; the result keeps the cache's order.
            foreach (var item in ticketOutVModels)
            {
                var ticketout = item.TicketOut;
                var ticketoutdetail = item.TicketOutDetails;

                //判断是否勾选该打印类型
                var ticketConfig = ticketout.TicketConfigs.FirstOrDefault(t => t.PrintTicketTypeCode == ticketTypeValue);
                // A template that has no config for this ticket type is dropped, whatever its
                // other settings.
                if (ticketConfig == null)
                {
                    continue;
                }
                //换台【只要取单是否有换台单即可】
                if (ticketType == PrintTicketType.TableBill && isChangeTable)
                {
                    // Only a table bill printed for a table change looks at this flag; templates
                    // whose config says No to change-table tickets are dropped, and other ticket
                    // types ignore isChangeTable.
                    if (ticketConfig.IsPrintExchangeTableTicket == (int)CommonState.No)
                    {
                        continue;
                    }
                }
                //如果选择了打印机且有终端数据
                if (ticketout.RelatedTerminal == (int)PrintRelatedTerminal.YES && terminalId >= 0)
                {
                    //调价当底下有终端ID的时候
                    if (!ticketoutdetail.Exists(t => t.SectioneType == (int)PrintSectioneType.Term))
                    {
                        // A terminal-linked template needs at least one Term detail row; only the
                        // presence of such a row is checked, not its value.
                        continue;
                    }
                }
                // A table-selected template needs at least one TableNo detail row; as with
                // terminals, the row's value is not compared with tableId.
                if (ticketout.RelatedDiningTable == (int)PrintRelatedDiningTable.SELECT && tableId >= 0)
                {
                    //调价当底下有台号的时候
                    if (!ticketoutdetail.Exists(t => t.SectioneType == (int)PrintSectioneType.TableNo))
                    {
                        continue;
                    }
                }
                // An area template needs a TableAreaType row; if it also has TableArea rows, at
                // least one must list floorId among its comma-separated values, e.g. floorId 12
                // passes with "3,12" but fails with "3,120" because each part must match exactly.
                if (ticketout.RelatedDiningTable == (int)PrintRelatedDiningTable.AREA && floorId >= 0)
                {

                    //检查区域类型
                    if (!ticketoutdetail.Exists(t => t.SectioneType == (int)PrintSectioneType.TableAreaType))
                    {
                        continue;
                    }
                    //检查指定区域
                    if (ticketoutdetail.Exists(t => t.SectioneType == (int)PrintSectioneType.TableArea)
                        && !ticketoutdetail.Exists(t => t.SectioneType == (int)PrintSectioneType.TableArea && t.SectioneValue != null && t.SectioneValue.Split(',').Contains(floorId.ToString())))
                    {
                        continue;
                    }
                }
                //线上菜品来源【餐道APP、点餐二维码、自助点餐机、扫码点餐】
                //-1表示全部
                if (orderSourceType >= 0)
                {
                    //订单类型与打印模版勾选的是否匹配
                    var orders = ticketout.OrderSourceList.Split(",");
                    // Exact match against the comma-separated list, e.g. source 2 passes with
                    // "1,2,5" but fails with "12".
                    if (!orders.Any(o => o == orderSourceType.ToString()))
                    {
                        continue;
                    }
                }

                //快手类型
                if (snackOrderType >= 0)
                {
                    //订单类型与打印模版勾选的是否匹配
                    var orders = ticketout.OrderTypeList.Split(",");
                    // Same exact matching for the order type, e.g. type 0 passes with "0,3" and
                    // fails with "10".
                    if (!orders.Any(o => o == snackOrderType.ToString()))
                    {
                        continue;
                    }

                }

                // A template reaches this point only after passing every filter that applied to
                // it.
                list.Add(item);

            }
            // May be empty, in which case callers queue nothing.
            return list;
        }
        /// <summary>
        /// 批量创建打印任务
        /// </summary>
        /// <param name="printData"></param>
        /// <param name="ticketType"></param>
        /// <param name="isRepair"></param>
        /// <param name="title"></param>
        /// <param name="db"></param>
        /// <param name="defaultPrinterId"></param>
        /// <param name="printCount"></param>
        /// <param name="isChangeTable"></param>
        /// <returns></returns>
        public async Task AddTicketPrintTask<T>(T printData, PrintTicketType ticketType, bool isRepair = false, string title = "", SqlSugarClient db = null, long defaultPrinterId = 0, int printCount=0 , bool isChangeTable = false)
        {
            // Every exception inside is caught and logged at the end, so the returned task never
            // faults and failures show only in the logs.
            try
            {
                //过滤菜品【【过滤是否厨打菜品】【】标签】
                //类型转换
                var printOrderModel = printData as PrintOrderModel;

                // Only PrintOrderModel data is handled; any other T, or null, ends the call with
                // nothing queued and no notice sent.
                if (printOrderModel == null)
                {
                    return;
                }

                //过滤菜品【厨打、标签菜品中，存在已厨打或已出品就不允许打印】
                    var isPrint = FilterOrderItems(printOrderModel, ticketType, isRepair, title);
                    // FilterOrderItems may already have removed items from the order in place,
                    // even when it returns true; false means every considered item was filtered
                    // for a kitchen or label ticket.
                    if (!isPrint)
                    {
                        return;
                    }

                // Template selection runs on the pruned order, so the isChangeTable flag only
                // affects table bills.
                var _ticketOutVModels = PrintService.GetTickeOut(printOrderModel.OrderModel, ticketType , isChangeTable);
                // With no matching template the method returns before NoticePrintMsg, so pending
                // notices wait for a later call.
                if (_ticketOutVModels.Count == 0)
                {
                    return;
                }

                //结账单或者预结单的时候获取结果
                if (ticketType == PrintTicketType.Settlement || ticketType == PrintTicketType.PreSettlement)
                {
                    // Logic is replaced after FilterOrderItems has run, so that method's
                    // child-order pruning used the Logic the caller passed in, not this new
                    // instance.
                    printOrderModel.Logic = new OrderLogic();
                    // 点菜反结账
                    if (printOrderModel.OrderModel != null)
                    {
                        // 打印结账单的时候存在未结账订单数量
                        printOrderModel.NoSettleOrderCount = printOrderModel.OrderModel?.GetNoSettleOrderCount(isContainTakeout: false) ?? 0;
                    }
                }
                else if (ticketType == PrintTicketType.NoticePrint)
                {
                    //更新提醒单号
                    printOrderModel.OrderModel.Order.UpdateRemindNumberAndId(true, true);
                }

                



                //对数据进行深copy一份
                var buffer = JsonSerializer.Serialize(new PrintDataModel() { PrintData = printData, TicketType = (int)ticketType, IsRepair = isRepair, Title = title });

                //序列化
                var printModel = JsonSerializer.Deserialize<PrintDataModel>(buffer);
                //记录打印车间
                printModel._printKds = printOrderModel.KDS;

                //是否主打印机，用于标签记录打印车间
                bool isMainPrint = false;

                //一个打印模板可能关联多个打印服务器
                foreach (var ticketVModel in _ticketOutVModels)
                {
                    // Each template is handled on its own; one template can queue jobs on several
                    // printers, and a `continue` below skips only that template.
                    var ticketOut = ticketVModel.TicketOut;
                    // A new list per template, so removing terminal rows later leaves the cached
                    // TicketOutDetails collection unchanged.
                    var ticketoutdetail = ticketVModel.TicketOutDetails.ToList();
                    // Local copy of the mode: the designated-printer branch can switch it to
                    // waiting mode for this print while ticketOut.TicketMode stays as configured.
                    var ticketMode = ticketOut.TicketMode;
                    //是否主打印机，用于标签记录打印车间
                    isMainPrint = ticketOut.TicketMode == (int)PrintModeState.MainPrinter ? true : false;
                    //击硬主板ID
                    var mainBoardId = ServiceContext.Current.RequestTerminal?.MainBoardId;
                    //打印机接单
                    var printOrderVModels = new List<PrintOrderVModel>();
                    // Waiting mode keeps online printers on the requesting terminal's main board;
                    // with no Terminal IDs configured all of them qualify, otherwise the printer's
                    // MainBoardErpID must also be among those IDs.
                    if (ticketOut.TicketMode == (int)PrintModeState.PrintingWaitingMode)
                    {
                        //取有关联的主板ID
                        var relatedIds = ticketoutdetail.Where(w => w.SectioneType == (int)PrintSectioneType.Terminal && !string.IsNullOrEmpty(w.SectioneValue))
                            .SelectMany(s => s.SectioneValue?.Split(',') ?? new string[0])
                            .Where(s => !string.IsNullOrEmpty(s))
                            .Select(s =>
                            {
                                // A part that fails to parse yields 0 and the "> 0" filter drops
                                // it, e.g. "3,x,7" gives [3, 7].
                                int.TryParse(s, out var id);
                                return id;

                            }).Where(s => s > 0).ToList() ?? new List<int>();


                        //打印任务转移到打印机接单【一个模式存在多个打印机，设置转移到不同的打印机】
                        printOrderVModels = DataCache.Instance.PrintOrderVModels
                            .Where(w => w.MainBoardErpID == mainBoardId && w.IsOnine &&
                            //指定网络打印机IDs【打印模块关联【打印机选择：d当前终端】】
                                        ((relatedIds.Count == 0) || (relatedIds.Count > 0 && w.MainBoardErpID.HasValue && relatedIds.Contains(w.MainBoardErpID.Value))))
                            .ToList();
                        //将打印转移到不同的打印机，判断是否有创建一个新的打印任务

                        Logger.Write($"【打印任务】打印机状态在线数量为{printOrderVModels.Count}", LogType.Loggin);

                    }

                    //有多个指定打印机
                    if (ticketOut.RelatedTerminal == (int)PrintRelatedTerminal.YES
                        && ticketOut.TicketMode == (int)PrintModeState.MainPrinter)
                    {
                        //取有关联的主板ID
                        var relatedIds = ticketoutdetail.Where(w => w.SectioneType == (int)PrintSectioneType.Terminal && !string.IsNullOrEmpty(w.SectioneValue))
                            .SelectMany(s => s.SectioneValue?.Split(',') ?? new string[0])
                            .Where(s => !string.IsNullOrEmpty(s))
                            .Select(s =>
                            {
                                // Same parsing as the waiting-mode branch, but these IDs are
                                // matched against printer IDs, not main board IDs.
                                int.TryParse(s, out var id);
                                return id;

                            }).Where(s => s > 0).ToList() ?? new List<int>();
                        //打印任务转移到打印机接单【一个模式存在多个打印机，设置转移到不同的打印机】
                        printOrderVModels = DataCache.Instance.PrintOrderVModels
                            .Where(w => relatedIds.Contains(w.ID) && w.IsOnine).ToList();
                        // A designated ID that is offline or absent from the cache makes the
                        // counts differ; this is only logged and the print goes on.
                        if (printOrderVModels.Count != relatedIds.Count)
                        {
                            Logger.Write($"【打印任务】打印机状态在离线数量过滤后0，数据为当前【{ticketOut.Name}】设置指定打印机{relatedIds.Count}在线打印机{printOrderVModels.Count}个", LogType.Loggin);
                        }
                        //指定打印机还是离线状态下，那么就切换成普通打印机，没有指定设备任务
                        var offLineRelatedIds = ticketoutdetail.Where(w => w.SectioneType == (int)PrintSectioneType.Terminal && !string.IsNullOrEmpty(w.SectioneValue))
                            .SelectMany(s => s.SectioneValue?.Split(',') ?? new string[0])
                            .Where(s => !string.IsNullOrEmpty(s))
                            .Select(s =>
                            {
                                // Recomputes the same ID list, which is then shrunk to the IDs
                                // still usable once offline printers are taken out.
                                int.TryParse(s, out var id);
                                return id;
                            })
                            .Where(s => s > 0).ToList() ?? new List<int>();
                        // Designated printers that exist in the cache but are offline; IDs missing
                        // from the cache never show up here.
                        var offLinePrintOrderVModel = DataCache.Instance.PrintOrderVModels.Where(w => offLineRelatedIds.Contains(w.ID) && !w.IsOnine).ToList();
                        //离线打印机接单状态
                        if (offLinePrintOrderVModel.Count > 0)
                        {
                            Logger.Write($"【打印任务】打印机状态在离线数量为{offLinePrintOrderVModel.Count},设置离线指定打印机{offLineRelatedIds.Count}打印机", LogType.Loggin);
                            //这些指定打印机其中有指定打印机离线了，影响到打印任务转移到打印机接单打印中
                            //将这些离线的指定打印机切换成从打印机模式不指定单机打印任务
                            foreach (var printOrderVModel in offLinePrintOrderVModel)
                            {
                                //搜索明细
                                var listData = ticketoutdetail.Where(w => w.SectioneType == (int)PrintSectioneType.Terminal).Select(s =>
                                {
                                    // For each Terminal row the value is split into IDs; a row
                                    // listing this offline printer yields a message naming the
                                    // row's item, any other row yields an empty string.
                                    var sectioneValue = s.SectioneValue?.Split(',')
                                     .Where(i => !string.IsNullOrEmpty(i))
                                     .Select(i => int.Parse(i)).ToList();

                                    if (sectioneValue != null && sectioneValue.Exists(t => t == printOrderVModel.ID))
                                    {
                                        return $"【该终端【{s.ItemName}】处于离线状态，故打印任务设置为打印机模式】";
                                    }
                                    return "";

                                });

                                // Empty entries are kept in the join, e.g. three rows where only
                                // the second names the printer give ";msg;".
                                printOrderVModel.PrintErrorMsg = string.Join(';', listData);
                            }
                            //将已经添加到打印机接单的任务转移到从打印机模式，然后_PrintErrorMsg
                            SaveOrderPrintV2(DataCache.Instance.PrintOrderVModels.Where(w => offLineRelatedIds.Contains(w.ID) && !w.IsOnine).ToList(), printModel, ticketOut, db);

                            //因为其中指定的打印机出现了在离线状态的情况下，将打印机切换成从打印机模式进行打印，为保证其它多个指定打印机打印任务，离线打印机将不再指定打印机打印
                            offLineRelatedIds.RemoveAll(r => offLinePrintOrderVModel.Any(v => v.ID == r));
                            // This removes the offline printers' terminal rows from this print's
                            // copy of the detail list, so the waiting-mode matching further down no
                            // longer sees them.
                            ticketoutdetail.RemoveAll(r => r.SectioneType == (int)PrintSectioneType.Terminal && r.SectioneValue != null && offLinePrintOrderVModel.Any(v => r.SectioneValue.Split(',').Any(r => r == v.ID.ToString())));

                            // Emptied after handling, so the following log line always reports 0.
                            offLinePrintOrderVModel.Clear();
                            Logger.Write($"【打印任务】打印机状态在离线数量为处理后0'，离线指定打印机{offLinePrintOrderVModel.Count}打印机", LogType.Loggin);
                        }
                        // When designated printers remain, this print's mode is switched to
                        // printer-waiting. The mode branch below then routes the job to the
                        // waiting-mode path instead of the main-printer save.
                        if (offLineRelatedIds.Count > 0)
                        {
                            //打印机指定存在多个后再进来
                            printOrderVModels.AddRange(DataCache.Instance.PrintOrderVModels
                                .Where(w => offLineRelatedIds.Contains(w.ID) && !printOrderVModels.Any(p => p.ID == w.ID)).ToList());
                            // Trace: designated [3, 7] with 7 offline gives online list [3]; 7 is
                            // saved with its error message and removed, leaving [3]; the AddRange
                            // adds nothing new and the mode becomes waiting.
                            ticketMode = (int)PrintModeState.PrintingWaitingMode;
                        }

                    }
                    else if (ticketOut.RelatedTerminal == (int)PrintRelatedTerminal.CURRENT
                       && ticketOut.TicketMode == (int)PrintModeState.MainPrinter)
                    {
                        //设置IP打印机
                        if (defaultPrinterId > 0)
                        {
                            // The current-terminal main-printer mode relies on the caller's
                            // defaultPrinterId; an ID missing from the cache leaves the list
                            // empty.
                            var printOrderVModel = DataCache.Instance.PrintOrderVModels.FirstOrDefault(w => w.ID == defaultPrinterId);
                            if (printOrderVModel != null)
                            {
                                printOrderVModels.Add(printOrderVModel);
                            }
                        }
                        else
                        {
                            // With no default printer only a log line is written, and the list
                            // handed on below stays empty.
                            Logger.Write($"【打印任务】打印机关联的打印机IP不存在【{mainBoardId}】请检查该打印机IP{mainBoardId}设置问题", LogType.Loggin);
                        }
                    }


                    // The possibly switched local mode decides the route, not the template's
                    // configured mode.
                    if (ticketMode == (int)PrintModeState.MainPrinter)
                    {
                        // Main-printer mode saves to whatever was collected above, which is empty
                        // when the template is linked to neither designated nor current terminals.
                        SaveOrderPrintV2(printOrderVModels, printModel, ticketOut, db);
                    }
                    else if (ticketMode == (int)PrintModeState.PrintingWaitingMode)
                    {
                        //查找关联的单据
                        //查找所有的打印单据
                        var terminalEnabledPrinters = ticketoutdetail.FindAll(t => t.SectioneType == (int)PrintSectioneType.Terminal).Select(t => t.SectioneValue);
                        // A candidate must sit on the requesting main board and carry this
                        // template among its TicketOuts; for designated templates its ID string
                        // must also equal a whole Terminal row value, e.g. a row "7" matches
                        // printer 7.
                        var list = printOrderVModels
                        .Where(w =>
                        {
                            var whereRes = w.MainBoardErpID == mainBoardId && w.TicketOuts.Exists(e => e.TicketOutId == ticketOut.Id);
                            //如果是指定终端则判断设定的终端是否包含在集合中
                            if (ticketOut.RelatedTerminal == (int)PrintRelatedTerminal.YES && terminalEnabledPrinters.Any())
                            {
                                whereRes = whereRes && terminalEnabledPrinters.Contains(w.ID.ToString());
                            }
                            return whereRes;

                        }).ToList();



                        //# 防止出现两个及以上打印机，无关联的打印机，但是检索的集合大于0的情况
                        if (printOrderVModels.Count == 0)
                        {
                            // Tests the collected candidates, not the filtered list; with no
                            // candidates at all this template is skipped.
                            Logger.Write($"【打印任务】打印机关联的打印机为0,打印机模板未进行打印机关联", LogType.Loggin);
                            //取消打印
                            continue;
                        }

                        //打印机接单的任务集合与ERP关联不上，准备创建一个默认打印机
                        if (list.Count == 0)
                        {
                            //结账单与预打印单据直接跳过
                            //一单母多子
                            //将主打印机切换成从打印机
                            if (defaultPrinterId != 0)
                            {
                                // With no printer matched, the caller's default printer, if found
                                // in the cache, receives this template's job.
                                var printOrderVModel = DataCache.Instance.PrintOrderVModels.FirstOrDefault(w => w.ID == defaultPrinterId);
                                if (printOrderVModel != null)
                                {
                                    SaveOrderPrintV2(new List<PrintOrderVModel>() { printOrderVModel }, printModel, ticketOut, db);

                                    Logger.Write($"【打印任务】股票市场result,【{printOrderVModel.MainBoardErpID}】请检查该打印机IP{mainBoardId}设置问题", LogType.Loggin);
                                    // Skips the "nothing queued" log below once the default
                                    // printer has taken the job.
                                    continue;
                                }

                            }

                            // Neither a match nor a default printer: nothing is queued for this
                            // template and only this log records it.
                            Logger.Write($"【打印任务】打印机打开成功，没有添加到打印任务。result,【{mainBoardId}】请检查该打印机IP{mainBoardId}设置问题", LogType.Loggin);
                        }
                        else
                        {
                            // Each printer that passed the main-board, template and terminal
                            // checks gets the job.
                            SaveOrderPrintV2(list, printModel, ticketOut, db);
                        }
                    }
                    else if (ticketMode == (int)PrintModeState.Wifi)
                    {
                        // Wifi-mode templates go to SaveOrderPrintV2 with the list as collected
                        // above, without the main-board matching used for waiting mode.
                        SaveOrderPrintV2(printOrderVModels, printModel, ticketOut, db);
                    }






                }



                //发生通知
                NoticePrintMsg();

                //整合到发送请求接单后面
                //执行子项结账
                if (printModel.PrintData is PrintOrderModel orderModel)
                {
                    // An amount above zero skips child settlement below even when the order is
                    // fully paid.
                    var amount = orderModel.OrderModel.Order.AdvancedPaymentUsedUpAmount;
                    // Ticket types are compared by enum name, so only settlement and e-invoice
                    // prints can lead to child settlement.
                    if ((orderModel.TicketType == PrintTicketType.Settlement.ToString() ||
                        orderModel.TicketType == PrintTicketType.E_InvoicePrint.ToString()
                     ))
                    {
                        //验证订单类型
                        if (orderModel.OrderModel.Order.IsSettlemented == (int)OrderSettleStatus.FinallyPaied && amount <= 0)
                        {

                            //开启稳定性测试模式
                            int stressTestResult = IniHelper.ReadInt(IniFileNames.StressTestingToolConfig, IniFileNames.Section.StressTesting, "Enable", 0);
                            // Reads the Enable key with 0 as the fallback; DisablePrintModePrint
                            // runs only when the value equals CommonState.No.
                            if (stressTestResult == (int)CommonState.No)
                            {
                                this.DisablePrintModePrint();

                            }
                            //订单类型
                            var enumState = orderModel.OrderModel.OrderModelEnumState();
                            // A client is built per call with the order's shop code and is used by
                            // both branches below.
                            SignalServiceClient signalService = new SignalServiceClient(orderModel.OrderModel.Order.ShopCode);
                            // Online settlement prints call the child print only for normal
                            // mini-program orders when a positive service charge is set, the order
                            // has no service-charge exemption, and FreeServiceRateCode contains
                            // the table's type.
                            if (orderModel.IsOnlinePrint && orderModel.TicketType == PrintTicketType.Settlement.ToString())
                            {
                                //扫码线上点餐模式支持子订单打印
                                if (orderModel.OrderModel.Order.OrderType == (int)OrderType.Normal && orderModel.OrderModel.Order.OrderSource == (int)RmsSourceTypeEnum.Miniprogram)
                                {
                                    var tableVModel = ServiceContext.Current.ShopTableFactory.TableVModel(orderModel.OrderModel.Order.TableNo);
                                    var onlineOrderSetting = DataCache.Instance.CallbackInfoJson?.OnlineOrderSetting;
                                    if (tableVModel?.Data != null && onlineOrderSetting != null && onlineOrderSetting.ServiceCharge > 0)
                                    {
                                        bool isFreeService = (orderModel.OrderModel.Order?.ExemptServiceChargeCount ?? 0) > 0;
                                        if (!isFreeService && onlineOrderSetting.FreeServiceRateCode.Contains(tableVModel.Data.TableType.ToString()))
                                        {
                                            //打印子订单
                                            var r = await signalService.SettlementPrintChildAsync(orderModel.OrderModel.Order.ShopCode, orderModel.OrderModel.Order.ID, orderModel.OrderModel.Order.ShopCode);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //借用就结账那个位置，防止出现丢单问题
                                //执行子项结账

                                switch (enumState)
                                {
                                    // Only eat-in, takeout and pending orders trigger the blocking
                                    // child settlement call; other order states do nothing here.
                                    case OrderModelEnum.EatIn:
                                    case OrderModelEnum.Takeout:
                                    case OrderModelEnum.PendingOrder:
                                        var r = signalService.SettlementPrintChild(orderModel.OrderModel.Order.ShopCode, orderModel.OrderModel.Order.ID, ShopCode);
                                        // The log sums every item's DishFlags as integers and
                                        // shows 0 when the order has no item list.
                                        Logger.Write($"【打印执行结账流程】执行【{orderModel.OrderModel.Order.ID}】子订单结账DishFlags【{(orderModel.OrderModel.OrderItems == null ? 0 : orderModel.OrderModel.OrderItems.Sum(s => (int)s.DishFlags))}】,订单金额【{orderModel.OrderModel.Order.SettlementAmount}】", LogType.Loggin);
                                        break;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The catch writes two logs, one through LogUtil and one through Logger at Error
                // level, both with the full exception text.
                var nameTitle = ticketType.GetDescription();
                // Wraps the description in 【】 unless it already has one, e.g. "Kitchen" becomes
                // "【Kitchen】".
                var logTitle = nameTitle.Contains('【') ? nameTitle : $"【{nameTitle}】";
                LogUtil.Error($"{logTitle}【创建打印任务】 异常：" + e.ToString());
                Logger.Write($"{logTitle}控制器打印异常Id{ticketType}【{e.ToString()}】", LogType.Error);
            }




        }

        /// <summary>
        /// 过滤需过滤菜品，
        /// 返回：是否允许打印【不存在需要过滤的菜品 或者 过滤菜品后，订单还存在菜品】
        /// </summary>
        /// <param name="printOrderModel"></param>
        /// <param name="ticketType"></param>
        /// <param name="isRepair"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool FilterOrderItems(PrintOrderModel printOrderModel, PrintTicketType ticketType, bool isRepair, string title)
        {
            // No item list means nothing to filter: printing is allowed and no record is written.
            var printOrderItems = printOrderModel?.OrderModel?.OrderItems;
            if (printOrderItems == null)
            {
                return true;
            }
            // Only items passing PrintOrderKdsEnable are considered; items that fail it are never
            // put in the filtered set, so they stay in the order.
            printOrderItems = printOrderItems.Where(x => PrintOrderKdsEnable(x)).ToList();
            // Stays empty for ticket types not handled below, so those print with nothing removed
            // and no record.
            var filterOrderItems = new List<OrderItemData>();
            bool isFlag = true;
            string PrintErrorMsg = "";
            #region 【订单】过滤逻辑

            // Printing is refused only when every considered item lacks kitchen printing, e.g. 3
            // of 3 filtered gives false, 2 of 3 removes those 2 and prints, and 0 items prints.
            if (ticketType == PrintTicketType.Kitchen || ticketType == PrintTicketType.KitchenTotal)
            {
                //当未开启【厨打】状态下的菜品不能打印
                filterOrderItems = printOrderItems.Where(x => !PrintOrderKitchenEnable(x)).ToList();
                PrintErrorMsg = "未开启厨打";
                if (filterOrderItems.Count == printOrderItems.Count && filterOrderItems.Count != 0)
                {
                    //过滤后无菜品可打印时
                    isFlag = false;
                }
            }
            else if (ticketType == PrintTicketType.DishLabel || ticketType == PrintTicketType.RefundDishLabel)
            {
                //当未开启【标签】状态下的菜品不能打印
                filterOrderItems = printOrderItems.Where(x => !PrintOrderLabelEnable(x)).ToList();
                PrintErrorMsg = "未开启标签打印";
                // Labels follow the kitchen rule: false only when at least one item was considered
                // and all of them were filtered.
                if (filterOrderItems.Count == printOrderItems.Count && filterOrderItems.Count != 0)
                {
                    //过滤后无菜品可打印时
                    isFlag = false;
                }
            }
            else if (ticketType == PrintTicketType.TableBill)
            {
                // Table bill, settlement and pre-settlement still remove unflagged items but keep
                // isFlag true, so they print even when every item was removed.
                PrintErrorMsg = "未开启台单打印";
                //当未开启【台单】状态下的菜品不能打印
                filterOrderItems = printOrderItems.Where(x => !PrintOrderTableEnable(x)).ToList();
            }
            else if (ticketType == PrintTicketType.Settlement)
            {
                PrintErrorMsg = "未开启结账单打印";
                //当未开启【结账】状态下的菜品不能打印
                filterOrderItems = printOrderItems.Where(x => !PrintOrderCheckoutEnable(x)).ToList();
            }
            else if (ticketType == PrintTicketType.PreSettlement)
            {
                PrintErrorMsg = "未开启预结单打印";
                //当未开启【预结】状态下的菜品不能打印
                filterOrderItems = printOrderItems.Where(x => !PrintOrderPreSettlementEnable(x)).ToList();
            }

            // Any filtered items are removed in place from the caller's order, so the later
            // template selection and JSON copy see only the printable items.
            if (filterOrderItems.Count > 0)
            {
                //移除过滤后菜品，主要用于打印后端只用到主订单下的子订单菜品,不显示子订单标题
                printOrderModel.OrderModel.OrderItems.RemoveAll(x => filterOrderItems.Contains(x));

                //移除其他子订单过滤后的菜品
                if (printOrderModel.Logic?.Orders?.Count > 0)
                {
                    //获取过滤菜品ID集合
                    var filterIds = filterOrderItems.Select(x => x.ID);
                    foreach (var order in printOrderModel.Logic.Orders)
                    {
                        order.OrderItems?.RemoveAll(x => filterIds.Contains(x.ID));
                    }
                }

                //过滤后，更新于打印机内的菜品
                var printOrderModelAfter = printOrderModel.OrderModel.DeepClone();
                printOrderModelAfter.OrderItems.Clear();
                printOrderModelAfter.OrderItems.AddRange(filterOrderItems);
                var printData = new PrintOrderData()
                {
                    OrderItems = filterOrderItems,
                    OrderModel = printOrderModelAfter,
                    TicketType = ticketType,
                    PrintErrorMsg = PrintErrorMsg,
                    PrintStatus = PrintStatusEnum.AddTicketError,
                    IsRepair = isRepair,
                    Title = title,
                };
                //记录打印请求记录
                AddPrintOrderItemRecord(printData, title, false);
            }
            #endregion
            // True unless a kitchen or label ticket had every considered item filtered out.
            return isFlag;
        }

        /// <summary>
        /// 记录打印请求记录
        /// </summary>
        /// <param name="printData"></param>
        /// <param name="title"></param>
        /// <param name="result"></param>
        private static void AddPrintOrderItemRecord(PrintOrderData printData, string title, bool result)
        {
            var orderInfo = "";
            var dishInfo = "";
            // Success records carry no reason; failure records add the stored message ended with
            // "；".
            var resutlStatus = result ? "【成功】" : "【失败】";
            var decription = printData.TicketType.GetDescription();
            var errorMsg = result ? "" : printData.PrintErrorMsg + "；";
            //重打标志
            var repair = "";
            if (printData.IsRepair)
            {
                repair = "【订单补打】";
            }
            // A title without 【 is wrapped, e.g. "Reprint" becomes "【Reprint】"; an empty or
            // whitespace title stays as it is.
            if (!string.IsNullOrWhiteSpace(title))
            {
                if (!title.Contains('【'))
                {
                    title = $"【{title}】";
                }
            }

            //获取订单信息
            if (printData.OrderModel != null)
            {
                // Reads Order.SerialNumber directly, so the order model must carry a non-null
                // Order.
                orderInfo = $"单号：{printData.OrderModel.Order.SerialNumber}；";
                var orderItems = printData.OrderModel.OrderItems;
                var dishInfos = new List<string>();

                foreach (var dish in orderItems)
                {
                    // An item with children is shown as "【name-child1、child2】"; any other item as
                    // name*quantity, e.g. "Rice*2".
                    if (dish.ChildItems?.Count > 0)
                    {
                        dishInfos.Add($"【{dish.ItemName}-{string.Join("、", dish.ChildItems.Select(d => d.ItemName))}】");
                    }
                    else
                    {
                        dishInfos.Add(dish.ItemName + "*" + dish.ItemNum.DecimalToStr());
                    }

                }
                // An order with no items writes no dish segment at all.
                if (dishInfos?.Count > 0) { dishInfo = $"菜品：{string.Join("、", dishInfos)}；"; }

            }

            //添加菜品打印记录
            LogUtil.WritePrintLog($"【{decription}】{repair}{title}{resutlStatus}：{errorMsg}{orderInfo}{dishInfo}", PrintLogEnum.PrintRecord);
        }

        /// <summary>
        /// 打印机状态禁用时通知
        /// </summary>
        private List<long> _noticePrintIds
        {
            // Plain wrapper over the backing list; NoticePrintMsg swaps in a new list after each
            // notice instead of clearing the old one.
            get { return _noticePrintIdList; }
            set { _noticePrintIdList = value; }
        }
        /// <summary>
        /// A per-instance lock, so only calls on the same PrintService instance are serialized.
        /// </summary>
        private readonly object noticeLock = new object();
        private List<long> _noticePrintIdList = new List<long>();

        /// <summary>
        /// 通知
        /// </summary>
        public void NoticePrintMsg()
        {
            // Reads and reset both happen under the lock, so a concurrent call cannot notify the
            // same IDs twice.
            var printerIds = new List<long>();
            // The handler is invoked while the lock is held, so a slow handler delays other notice
            // calls on this instance.
            lock (noticeLock)
            {
                try
                {
                    //禁用账号通知处理（不需要实现继承）
                    printerIds = _noticePrintIds ?? new List<long>();
                    // Returning here skips the reset below, which is harmless since the list is
                    // already empty.
                    if (printerIds.Count == 0)
                    {
                        return;
                    }

                    // Only IDs with a cached printer info are reported; unknown IDs are dropped.
                    var noticeMsgs = DataCache.Instance.PrinterInfos.Where(x => printerIds.Contains(x.Id)).ToList();
                    if (noticeMsgs.Count > 0)
                    {
                        // Invoked only when at least one printer matched; with no handler attached
                        // nothing happens.
                        NoticePrintAction?.Invoke(noticeMsgs);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged, and the list is still reset below, so the same IDs are
                    // not reported again.
                    LogUtil.Error($"PrintService.NoticeMsg通知异常：{ex.ToString()}");
                }
                // A new empty list replaces the pending IDs after every attempt that reaches this
                // point.
                _noticePrintIds = new List<long>();
            }


        }

    }
}
