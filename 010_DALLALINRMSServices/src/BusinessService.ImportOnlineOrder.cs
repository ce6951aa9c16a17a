/*
 * Imports online (WeChat-style) orders into the restaurant system and returns one polling
 * acknowledgement per order. Each order is deduplicated, validated, attached to an existing dining
 * order or to a newly opened table, and turned into dish rows. It then goes through
 * CreateDiningOrderDish together with its online payments, which can lead to re-pricing, local
 * printing, voice prompts and an optional automatic settlement. A failure in one order is caught
 * and reported in that order's acknowledgement, so the remaining orders are still processed. A
 * global HTTP concurrency limit is raised for the whole batch and restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Evt.Framework.Common;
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
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services
{
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 导入微信点菜的数据
        /// </summary>
        public List<PollingHandledMessage> ImportOnlineOrderDish(List<OnlineOrderVModel> infos,bool fromLocal = false)
        {
            // A null or empty batch returns null, not an empty list, so callers must check for
            // null before using the result.
            if (infos == null || infos.Count == 0)
            {
                return null;
            }
            List<PollingHandledMessage> listHandleMsg = new List<PollingHandledMessage>();
            // The current limit is saved here so the finally block can put it back even if an
            // exception leaves the loop.
            int maxCurrCon = HttpClientUtil.ConcurrencyCount;
            HttpClientUtil.ConcurrencyCount = 500;
            PrtOrderCollection prtOrderDish = null;
           
            // Keeps only the first entry for each OlOrderId, so a batch that repeats an order
            // imports it once and produces one acknowledgement for it.
            infos = infos.GroupBy(g => g.Order.OlOrderId).ToDictionary(k => k.Key, v => v.ToList()).Select(o => o.Value.First()).ToList();
            try
            {
                // A single settings reader serves every order in the batch; AutoSettleCashSaler
                // and AutoPlayImportOnlineDishVoice are read through it further down.
                SystemKeyValueCollect skvCollect = new SystemKeyValueCollect();
                foreach (var info in infos)
                {
                    // The message stays empty unless the catch below stores an exception message;
                    // an empty ErrorMessage in the acknowledgement is how success is reported.
                    string message = string.Empty;
                    // Stays 0 when no order row is produced, and is reported back as
                    // DiningOrderId.
                    long orderId = 0;
                    try
                    {
                        // Because && binds tighter than ||, the last clause rejects an order only
                        // when both DiningOrderId and DiningTableId are 0; for example
                        // DiningOrderId 0 with DiningTableId 5 passes and opens a new table
                        // further down.
                        if (info == null || info.Order == null || info.Dishes == null || info.Dishes.Count == 0|| info.Order.DiningOrderId==0&& info.Order.DiningTableId==0)
                        {
                            listHandleMsg.Add(new PollingHandledMessage()
                            {
                                DataType = info.DataType,
                                Id = (int)info.Order.OlOrderId,
                                DataVersion = 0,
                                ErrorMessage = "订单数据不正确",
                                DiningOrderId = info.Order.DiningOrderId,
                                PId = info.PId
                            });
                            // Rejected orders are acknowledged here and skip the shared
                            // acknowledgement at the end of the loop body.
                            continue;
                        }
                        // An online order that already has a mapping is treated as imported and is
                        // not imported a second time.
                        OnlineOrderMappingInfo ooInfo = OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId(info.Order.OlOrderId);
                        if (ooInfo != null)
                        {
                            // When not fromLocal the message is still empty, so a polling source
                            // sees this as a success that points at the mapped OrderId; a local
                            // import gets an explicit "already imported" error instead.
                            listHandleMsg.Add(new PollingHandledMessage()
                            {
                                DataType = info.DataType,
                                Id = (int)info.Order.OlOrderId,
                                DataVersion = 0,
                                ErrorMessage = fromLocal ? "此订单已被导入" : message,
                                DiningOrderId = ooInfo.OrderId,
                                PId = info.PId
                            });
                            continue;
                        }
                        DiningOrderInfo diningOrderInfo = new DiningOrderInfo();
                        DiningTableInfo diningTableInfo = new DiningTableInfo();
                        // Appending to an existing dining order requires that order to be in the
                        // Take status, not to be a snack order, and to have a table; each failure
                        // throws and is caught per order below.
                        if (info.Order.DiningOrderId > 0)
                        {
                            diningOrderInfo = OrderBiz.Instance.GetOrder(info.Order.DiningOrderId);
                            if (diningOrderInfo == null||diningOrderInfo.OrderStatus!=(int)DiningOrderStatus.Take)
                            {
                                throw new BusinessException(string.Format("订单状态错误，订单ID：{0}，状态：{1}", info.Order.DiningOrderId, diningOrderInfo?.OrderStatus));
                            }
                            if (diningOrderInfo.OrderProperty == (int)OrderPropertyType.Snack)
                            {
                                throw new MessageException("快餐订单不能导入");
                            }
                            diningTableInfo = TableBiz.Instance.GetDiningTableById(diningOrderInfo.DiningTableId);
                            if (diningTableInfo == null)
                            {
                                throw new BusinessException("餐台未找到！");
                            }
                        }
                        MemberCardViewModel vipInfo = null;
                        // The member card is taken from the existing dining order; for a new table
                        // it may be replaced by the card sent with the online order.
                        if (diningOrderInfo.MemberCardId > 0)
                        {
                            vipInfo = ROMMemberProxy.Instance.GetMemberInfoByCardId(diningOrderInfo.MemberCardId, false);
                        }
                       
                        bool isAddNewOrder = false;
                        // A new table is opened only when no dining order is given and a positive
                        // table id is present.
                        if (info.Order.DiningOrderId == 0 && info.Order.DiningTableId > 0)
                        {
                            isAddNewOrder = true;
                        }
                        if (isAddNewOrder)
                        {
                            diningTableInfo = TableBiz.Instance.GetDiningTableById((int)info.Order.DiningTableId);
                            if (diningTableInfo == null)
                            {
                                throw new BusinessException("餐台未找到！");
                            }
                            if (info.Card != null)
                            {
                                // The online card model is copied into the view model type that
                                // GetOnlineOrderDishes expects.
                                vipInfo = ObjectCopyUtil.CopyFrom<MemberCardVModel,MemberCardViewModel>(info.Card);
                            }
                        }
                        MenuOrderViewModel runTimeMenuOrderView = null;
                        // Member pricing defaults to allowed; only an existing order (OrderId > 0)
                        // is checked against its consumption, and when it is not allowed the
                        // dishes are built with no member info.
                        bool canUseMemberPrivilege = true;
                        if (diningOrderInfo.OrderId > 0)
                        {
                            canUseMemberPrivilege = ConsumptionOrder.IsCanUseMemberPreferential(diningOrderInfo.ConsumptionId,vipInfo);
                        }
                        // Converts the online dishes into dish rows for CreateDiningOrderDish; the
                        // result may hold fewer rows than the online order, which is logged
                        // further down.
                        var dataSource = GetOnlineOrderDishes(info,diningOrderInfo, diningTableInfo, canUseMemberPrivilege?vipInfo:null, ref runTimeMenuOrderView,fromLocal);
                        LogUtil.WriteBizLog("转化后数据:" + (dataSource == null ? string.Empty : Newtonsoft.Json.JsonConvert.SerializeObject(dataSource)));

                        AddOrderDTO addNewOrder = null;
                        if (isAddNewOrder)
                        {
                            // For a local import, if the table's first entry is not Taken and some
                            // entry has VirtualTableSerial 0, that entry's consumption and order
                            // ids are reused, and no new table is opened.
                            if (fromLocal)
                            {
                                List<DALLALIN.RMS.DTO.DiningTableViewModel> tableList = OrderBiz.Instance.FindDiningTable((int)info.Order.DiningTableId);
                                if (tableList != null && tableList.Count > 0 && tableList[0].DiningTableStatus != DiningTableStatusType.Taken)
                                {
                                    if (tableList.Exists(o => o.VirtualTableSerial == 0))
                                    {
                                        DALLALIN.RMS.DTO.DiningTableViewModel dinfo = tableList.Find(o => o.VirtualTableSerial == 0);
                                        diningOrderInfo = new DALLALIN.RMS.DTO.DataModel.DiningOrderInfo
                                        {
                                            ConsumptionId = dinfo.ConsumptionId,
                                            OrderId = dinfo.OrderId
                                        };
                                        isAddNewOrder = false;
                                    }
                                }
                            }
                            if (isAddNewOrder)
                            {
                                // Opening a table needs a current business timespan; outside every
                                // timespan the order fails with an error message.
                                var businessTimespanInfo = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
                                if (businessTimespanInfo == null)
                                {
                                    throw new MessageException("当前时间不在市别内，开台失败");
                                }
                                addNewOrder = new AddOrderDTO
                                {
                                    authorizer = (int)ServiceContext.Current.User.StaffId,
                                    businessTimespanId = businessTimespanInfo.BusinessTimespanId, 
                                    diningRemark = string.Empty,
                                    diningTableIds = new List<int> { (int)info.Order.DiningTableId },
                                    peopleNum = (int)info.Order.PeopleNum,
                                    tableCardNo = string.Empty,
                                    waiter = new DALLALIN.RMS.DTO.DataModel.StaffInfo(),
                                   
                                };
                                // Online imports use the configured auto-settle cashier as creator
                                // only if that staff record exists; local imports use the current
                                // user.
                                if(!fromLocal)
                                {
                                    int staffId = skvCollect.AutoSettleCashSaler();
                                    if (staffId > 0)
                                    {
                                        if (StaffBiz.Instance.GetStaffById(staffId) != null)
                                        {
                                            addNewOrder.authorizer = staffId;
                                            addNewOrder.createBy = staffId;
                                        }
                                        else
                                        {
                                            staffId = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    addNewOrder.createBy = (int)ServiceContext.Current.User.StaffId;
                                }
                                // The people count is checked only after the DTO is built, so a
                                // count of 0 or less fails the order before anything is written.
                                if(addNewOrder.peopleNum <= 0)
                                {
                                    throw new MessageException("开台人数不能小于等于0");
                                }
                            }
                        }
                        // Staff id stamped on the dish rows and payments and used for
                        // auto-settlement: the current user for local imports, otherwise the
                        // configured cashier, or 0 when that cashier does not exist.
                        int autoSettleStaffId = 0;
                        if (fromLocal)
                        {
                            autoSettleStaffId = (int)ServiceContext.Current.User.StaffId;
                        }
                        else
                        {
                            autoSettleStaffId = skvCollect.AutoSettleCashSaler();
                            if (autoSettleStaffId > 0 && StaffBiz.Instance.GetStaffById(autoSettleStaffId) == null)
                            {
                                autoSettleStaffId = 0;
                            }
                        }
                        // When no dish rows are produced nothing is created, and the
                        // acknowledgement reports success with DiningOrderId 0.
                        if (dataSource != null)
                        {
                            dataSource.ForEach(t => t.CreatedBy = autoSettleStaffId);
                            List<IPaymentItem> listOnlinePayItems = new List<IPaymentItem>();
                            if (info.Payments != null && info.Payments.Count > 0)
                            {
                                // Online payments are converted against the dining order's
                                // ConsumptionId and marked as automatic online payments, so they
                                // are applied in the same CreateDiningOrderDish call as the
                                // dishes.
                                listOnlinePayItems = ConsumptionSettle.ConvertOnlinePayTOPaymentItem(info.Payments,
                                    diningOrderInfo.ConsumptionId, PaymentFromOnlineType.OnlineAuto,false);
                                if (listOnlinePayItems != null&& listOnlinePayItems.Count>0)
                                {
                                    listOnlinePayItems.ForEach(t => t.CreatedBy = autoSettleStaffId);
                                }
                            }
                            // A mismatch does not stop the import; only the dishes that were
                            // converted are ordered.
                            if (dataSource.Count != info.Dishes.Count)
                            {
                                LogUtil.WriteBizLog("收到的商品与实际下单的商品数据不一致，可能有商品已沽清、删除或停用");
                            }
                            // Kitchen tickets are printed by the service only for online imports;
                            // local imports print through the local printer below. The from flag
                            // records which path created the order, and addNewOrder is null when
                            // an existing order is used.
                            PrintGridDTO<PrtOrderCollection> printOrder= CreateDiningOrderDish(new List<long> { diningOrderInfo.OrderId }, dataSource, isPrintKit: fromLocal ? false : true, isAllowBill: true, onlineOrder: info, payments: listOnlinePayItems
                                , createDiningOrderInfo: addNewOrder, from: fromLocal ? (int)ImportOrderFromType.Off : (int)ImportOrderFromType.On
                                , remak: info.Order.UserRemark
                                );
                            prtOrderDish = printOrder.Data;
                            // The first printed order's id becomes the id reported back and the
                            // fallback consumption id used below.
                            if (printOrder.Data.ListPrtOrder.Any())
                            {
                                orderId = printOrder.Data.ListPrtOrder[0].OrderId;
                            }
                            // Re-pricing runs only when the first payment's
                            // IsOnlinePayRefetchPrice is 1. For a new table ConsumptionId is 0, so
                            // an orderId of 1234 gives conId 1234.
                            if (info.Payments != null && info.Payments.Count > 0 && info.Payments[0].IsOnlinePayRefetchPrice == 1)
                            {
                                long conId = diningOrderInfo.ConsumptionId > 0 ? diningOrderInfo.ConsumptionId : orderId;
                                ConsumptionSettle con = new ConsumptionSettle(conId);
                                con.ReFetchAllDishes();
                                LogUtil.Debug(string.Format("消费单ID:{0}重新取价，当前消费单情况:【{1}】", conId, Infrastructure.CommonUtil.ToJSON2(con)));
                            }
                            if (fromLocal)
                            {
                                // A missing device config only logs a warning; the order is still
                                // reported as imported, without local tickets.
                                DALLALIN.RMS.DTO.DeviceConfig devConfig = PosConfigHepler.GetDeviceConfig();
                                if (devConfig == null)
                                {
                                    LogUtil.Warn("找不到POS的打印相关配置");
                                }
                                if (devConfig != null)
                                {
                                    DALLALIN.RMS.Print.LocalPrint.Instance.PrintLocalKitBill(printOrder.ListPrtGridText, devConfig);
                                    // The table bill is printed straight away only when the print
                                    // parameter says tables print immediately.
                                    if(PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT==(int)TablePrintMoment.Immediate)
                                    {
                                        PrintService.Instance.PrintLocalTableBill(prtOrderDish, devConfig);
                                    }
                                }
                            }
                            
                            if (!fromLocal)
                            {
                                // A payment voice message is created only when the converted
                                // online payments add up to more than 0, with the amount rounded
                                // to 2 decimals.
                                if (listOnlinePayItems.Sum(x => x.Amount) > 0)
                                {
                                    VoiceMessageBiz.Instance.CreatePaymentMessage(info.Order.DiningOrderId, $"{diningTableInfo.TableName},收到线上支付结账,{CommonUtil.ToFixed(listOnlinePayItems.Sum(x => x.Amount), 2)}元");
                                }
                                if (skvCollect.AutoPlayImportOnlineDishVoice())
                                {
                                    PlayVoiceService.Play("桌台" + diningTableInfo.TableName + "扫码下单啦", 1, false);
                                }
                            }

                            // Settlement and its printing have their own catch, so a failure here
                            // is only logged and the order is still acknowledged as imported with
                            // its orderId.
                            try
                            {
                                // Auto-settlement needs both the global setting and the order flag
                                // IsMiniPayBeforeOrder equal to 1, and it uses the same
                                // consumption-id fallback as re-pricing.
                                if (ROMConfig.OnlineMiniPayBeforeOrderAutoSettle && info.Order.IsMiniPayBeforeOrder==1)
                                {
                                    if (diningOrderInfo.ConsumptionId > 0 || orderId > 0)
                                    {
                                        ConsumptionSettle cs = new ConsumptionSettle(diningOrderInfo.ConsumptionId > 0 ? diningOrderInfo.ConsumptionId : orderId);
                                        // The settlement is submitted under the auto-settle staff
                                        // id, which may be 0 for online imports.
                                        var settleResult = cs.SubmitSettle(false,
                                            autoSettleStaffId);
                                        if (settleResult != null)
                                        {
                                            try
                                            {
                                                DALLALIN.RMS.DTO.DeviceConfig devConfig = PosConfigHepler.GetDeviceConfig();
                                                if (devConfig == null)
                                                {
                                                    LogUtil.Warn("找不到POS的打印相关配置");
                                                }
                                                else
                                                {
                                                    // If PrintSetting.json exists under the Data folder
                                                    // of the application base directory, its printer
                                                    // connection and font fields override the device
                                                    // config; a file that cannot be read or parsed is
                                                    // logged and the unchanged config is used.
                                                    var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PrintSetting.json");
                                                    if (File.Exists(path))
                                                    {
                                                        try
                                                        {
                                                            ServicePrintConfig existSetting = Newtonsoft.Json.JsonConvert.DeserializeObject<ServicePrintConfig>(File.ReadAllText(path, Encoding.UTF8));
                                                            if (existSetting != null)
                                                            {
                                                                devConfig.PrintType = existSetting.PrintType;
                                                                devConfig.PrintDriveName = existSetting.PrintDriveName;
                                                                devConfig.PrintWay = existSetting.PrintWay;
                                                                devConfig.PrintPort = existSetting.PrintPort;
                                                                devConfig.PrintBaudRate = existSetting.PrintBaudRate;
                                                                devConfig.IP = existSetting.IP;
                                                                devConfig.NetPort = existSetting.NetPort;
                                                                devConfig.PrintDriveFont = existSetting.PrintDriveFont;
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            LogUtil.Error("加载打印设置文件错误", ex);
                                                        }
                                                    }
                                                }
                                                if (devConfig != null)
                                                {
                                                    // The cash bill is built from the consumption id
                                                    // returned by the settlement, which may differ from
                                                    // the one that was settled.
                                                    long snackCashbillConsumptionId = settleResult.ConsumptionId;
                                                    DateTime expire = DateTime.MinValue;
                                                    // A cash bill is printed only when both a bill
                                                    // format and a printer type are set; the print count
                                                    // is increased before the data is built, so it goes
                                                    // up even when nothing ends up printed.
                                                    if (devConfig.CashBillFormat > 0 && devConfig.PrintType > 0)
                                                    {
                                                        ConsumptionBiz.Instance.IncreasePrintTimesOfCashier(snackCashbillConsumptionId);
                                                        List<CashDataSource> cashDataSource = PrintService.Instance.GetSnackCashDataSource(snackCashbillConsumptionId, expire, string.Empty, devConfig.CashBillFormat);
                                                        try
                                                        {
                                                            if (cashDataSource != null && cashDataSource.Count > 0)
                                                            {
                                                                // The print grid is built in the configured format
                                                                // and sent to the POS printer as a cash bill; errors
                                                                // are logged without stopping the import.
                                                                PGrid pgridCash = PrtEngine.Instance.GetCashBill(cashDataSource, devConfig.CashBillFormat);
                                                                LocalPrint.Instance.PrintPOS(
                                                                    pgridCash, PrtBillType.CashBill, devConfig);
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            LogUtil.Error("打印收银单小票异常：" + e.ToString(), e);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex1)
                                            {
                                                LogUtil.Error("线上扫码点餐先支付后下单自动结账打印失败", ex1);
                                            }
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                LogUtil.Error("线上扫码点餐先支付后下单自动结账error", ex1);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message becomes the ErrorMessage, so one failing order is
                        // reported and the loop moves on to the next.
                        message = ex.Message;
                        LogUtil.Error("自动下单错误", ex);
                    }
                    // Every order that gets past the early checks is acknowledged here, with the
                    // stored message (empty on success) and orderId (0 when nothing was created).
                    listHandleMsg.Add(new PollingHandledMessage()
                    {
                        DataType = info.DataType,
                        Id = (int)info.Order.OlOrderId,
                        DataVersion = 0,
                        ErrorMessage = message,
                        DiningOrderId = orderId,
                        PId = info.PId
                    });
                }
                // The list holds one acknowledgement per distinct online order.
                return listHandleMsg;
            }
            finally
            {
                // Restores the limit saved before the batch, whether the loop finished or threw.
                HttpClientUtil.ConcurrencyCount = maxCurrCon;
            }
        }     
    }
}
