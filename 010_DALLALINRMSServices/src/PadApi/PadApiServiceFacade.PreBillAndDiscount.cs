/*
 * Handles pad API requests for pre-billing and discounts on a consumption. It pre-settles and
 * prints ready-to-pay bills, prints dishes not yet ordered, binds or unbinds member cards, and
 * toggles service fee, minimum charge and tea charges. It also applies manual cut amounts and
 * discounts, reverses settlement, and reads or records invoice amounts. Most methods load a
 * ConsumptionSettle or the related orders, take the authorizer from the current request, check a
 * user right or amount limit, and hand the change to the business layer. The printing paths share
 * GetLocalPOSConfigByService for printer settings and ConvertToMPOSPrintFormat to turn print grids
 * into rows the pad client can print.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;
using System.Web.Http.Controllers;
using MessageException = Evt.Framework.Common.MessageException;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {

        /// <summary>
        /// Pre-settles a consumption and prints its ready-to-pay bill. A cloud POS call prints
        /// locally or through the print center and returns null. Any other call returns the bill as
        /// rows for the caller to print, or an empty list when there is nothing to print.
        /// </summary>
        public List<List<ApiPrintGridViewModel>> PreBilledOrder(PreBilledOrderQueryModel query, bool fromCloudPos = false)
        {
            // The settle object is loaded once and drives the status checks, the pre-settlement,
            // the print-count update and the printing below.
            var consumptionSettle = new ConsumptionSettle(query.ConsumptionId, LoadROMDataType.FromROM, "");
            if (consumptionSettle.MainOrder.Order.OrderStatus == 99)
            {
                throw new MessageException("已经结账的订单不能预结");
            }
            // Only an order status of exactly 2 clears this flag. The flag picks which print right
            // is checked and whether a bill is produced at all.
            var isPrintReceipt = consumptionSettle.MainOrder.Order.OrderStatus != 2;

            // The authorizer comes from the current request, so a manager authorizing on the pad
            // is checked rather than the logged-in user.
            int authorId = PadApiHelper.GetOperateAuthorizer(this._request);
            CheckUserRightResultDTO checkUserRightResult = null;
            if (isPrintReceipt)
            {
                //打印购物单权限
                checkUserRightResult = UserBiz.Instance.CheckUserRight(authorId, Operation.PRINT_FOOD_BILL);
            }
            else
            {
                //打印结账单权限
                checkUserRightResult = UserBiz.Instance.CheckUserRight(authorId, Operation.PRINT_CONSUME_BILL);
            }


            // The right is checked before any pre-settlement or print-count change, so a refused
            // user changes nothing.
            if (!checkUserRightResult.flag)
                throw new MessageException(checkUserRightResult.Message);

            PayQrCodeResult payQrCodeResult = null;

            // Loaded before the branch because both the cloud bill id and the cloud printing path
            // below read it, and it may be null.
            var servicePosConfig = GetLocalPOSConfigByService();

            if (fromCloudPos)
            {
                // For cloud POS the caller's BillId is ignored and replaced by the configured
                // ready-pay format, or 0 when there is no config.
                query.BillId = servicePosConfig?.ReadyPayFormat ?? 0;
            }

            //打印结账单，处理预结付款码
            if (query.PreBilledOrderType == (int)PreBilledOrderTypeEnum.打印购物单和结账单)
            {
                // BeforehandSettle runs here for every order, and its pay QR code result is passed
                // to the printer below. A request type matching none of the three branches leaves
                // the result null.
                payQrCodeResult = consumptionSettle.BeforehandSettle(query.BillId);
            }
            else if (query.PreBilledOrderType == (int)PreBilledOrderTypeEnum.仅打印购物单)
            {
                // When only the shopping list is asked for, pre-settlement happens only if the
                // order is not in receipt mode.
                if (!isPrintReceipt)
                {
                    payQrCodeResult = consumptionSettle.BeforehandSettle(query.BillId);
                }
            }
            else if (query.PreBilledOrderType == (int)PreBilledOrderTypeEnum.仅打印结账单)
            {
                // When only the checkout bill is asked for, pre-settlement happens only in receipt
                // mode.
                if (isPrintReceipt)
                {
                    payQrCodeResult = consumptionSettle.BeforehandSettle(query.BillId);
                }
            }


            // 更新打印次数
            OrderBiz.Instance.IncreaseOrderPrintTimes(consumptionSettle.Orders.Select(o => o.Order.OrderId).ToList());

            // A single order prints as one merged table. With more than one order, for example two
            // merged tables, each table prints separately.
            MergeTablePrtType type = MergeTablePrtType.PrtMergeTable;
            if (consumptionSettle.Orders.Count > 1)//多单，如果是预结单打印黄单
            {
                type = MergeTablePrtType.PrtEveryTable;
            }

            // Print counts are already raised for every order in the consumption before this
            // return, so they rise even when no bill is produced.
            if (!isPrintReceipt)
            {
                return new List<List<ApiPrintGridViewModel>>();
            }

            // 查看并获取打印机打印出来的付款码
            if (!fromCloudPos)
            {
                // For pad callers, a BillId of 0 means no bill format was chosen, so an empty list
                // comes back instead of printing.
                if (query.BillId == 0 || (!isPrintReceipt && query.PreBilledOrderType != 3))//仅打印购物单不需要二维码
                {
                    return new List<List<ApiPrintGridViewModel>>();
                }
            }

            // The cloud path prints on the server side and never hands grids back to the caller.
            // All print errors are logged, not thrown.
            if (fromCloudPos)
            {
                try
                {
                    bool needPosPrint = true;
                    // Direct printing to the local POS is used only when a config exists, has a
                    // ready-pay format and a print type above 0, and has cloud print-center
                    // routing off.
                    if (servicePosConfig != null && servicePosConfig.ReadyPayFormat > 0 && servicePosConfig.PrintType > 0 && !servicePosConfig.CloudPOSPayForPrintCenter)
                    {
                        try
                        {
                            // Cleared before printing, so even if direct printing fails there is
                            // no fallback to the print-center route; the failure is only logged.
                            needPosPrint = false;
                            var payForPrintCenter = servicePosConfig.CloudPOSPayForPrintCenter;
                            // With print-center routing off, the grids are returned here and sent
                            // one by one to the local POS printer as ready-pay bills.
                            var grids = Printer.PrintOfReadyPay(consumptionSettle.WholeBillId, type, String.Empty, consumptionSettle.EnterOrder.Table.TableName, payQrCodeResult, payForPrintCenter, servicePosConfig.ReadyPayFormat);
                            if (grids != null)
                            {
                                grids.ForEach(pGrid =>
                                {
                                    DALLALIN.RMS.Print.LocalPrint.Instance.PrintPOS(pGrid, PrtBillType.ReadyPayBill, servicePosConfig);
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Infrastructure.LogUtil.Error("小票打印失败：" + ex.ToString(), ex);
                        }
                    }

                    if (needPosPrint)
                    {
                        try
                        {
                            // This fallback asks PrintOfReadyPay to route through the print
                            // center, so its returned grids are not printed locally.
                            bool payForPrintCenter = true;
                            Printer.PrintOfReadyPay(consumptionSettle.WholeBillId, type, String.Empty, consumptionSettle.EnterOrder.Table.TableName, payQrCodeResult, payForPrintCenter, servicePosConfig.ReadyPayFormat);
                        }
                        catch (Exception ex)
                        {
                            Infrastructure.LogUtil.Error("小票打印失败：" + ex.ToString(), ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Infrastructure.LogUtil.Error("收到线上支付自动结账打印失败", ex);
                }

                // Cloud POS callers get null, unlike the empty list the pad path returns.
                return null;
            }
            else
            {
                // On the pad path, BillId is passed as the bill format, and print-center routing
                // is always requested. Each returned grid becomes one inner list of rows.
                var grids = Printer.PrintOfReadyPay(consumptionSettle.WholeBillId, type, String.Empty, consumptionSettle.EnterOrder.Table.TableName, payQrCodeResult, true, query.BillId);
                var resultList = new List<List<ApiPrintGridViewModel>>();
                if (grids != null)
                {
                    grids.ForEach(o =>
                    {
                        resultList.Add(ConvertToMPOSPrintFormat(o));
                    });
                }
                return resultList;
            }
        }

        /// <summary>
        /// Prints the dishes in the request that have not been ordered yet as a slip on the local
        /// POS printer. It fails with a message when there are no dishes, no print format, no
        /// order, or the order is settled.
        /// </summary>
        public void PrintPreOrderDish(PrintPreOrderDishQueryModel query)
        {
            var dishes = GetDishesFromOrderDishQuery(query.Dishes);
            if (dishes == null || dishes.Count == 0)
            {
                throw new Evt.Framework.Common.MessageException("没有未下单的商品!");
            }

            var posConfig = GetLocalPOSConfigByService();
            // The config must exist, ask for at least one copy and have a format above 0. A null
            // config from GetLocalPOSConfigByService ends here with a message rather than a null
            // reference.
            if (posConfig == null || posConfig.PreOrderDishPrintNum < 1 || posConfig.PreOrderDishPrintFormat <= 0)
            {
                throw new Evt.Framework.Common.MessageException("未设置打印格式");
            }

            // Only the first order id from the query is used to find the order and its table.
            var orderIds = query.ToArgmentOrderIds();
            var order = OrderBiz.Instance.GetOrder(orderIds.FirstOrDefault());
            if (order == null)
            {
                throw new Evt.Framework.Common.MessageException("订单不存在");
            }
            if (order.OrderStatus == 99)
            {
                throw new Evt.Framework.Common.MessageException("订单已结账，不能打印！");
            }

            var table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);

            // The configured pre-order format picks the slip layout. The slip is sent with the
            // ready-pay bill type.
            var grid = Printer.GetHuangOrPreOrderDishBillGrid(order, table, dishes, posConfig.PreOrderDishPrintFormat);
            DALLALIN.RMS.Print.LocalPrint.Instance.PrintPOS(grid, PrtBillType.ReadyPayBill, posConfig);
        }

        /// <summary>
        /// 仅在Service环境调用，因为依赖Service的配置文件
        /// </summary>
        /// <returns></returns>
        private DeviceConfig GetLocalPOSConfigByService()
        {
            // Stays null when the device config cannot be found or loading throws, so callers must
            // handle null.
            DeviceConfig posConfig = null;
            try
            {
                posConfig = PosConfigHepler.GetDeviceConfig();

                if (posConfig == null)
                {
                    Infrastructure.LogUtil.Warn("找不到POS的打印相关配置");
                }
                else
                {
                    // The file sits under Data in the service's base directory. When it is
                    // missing, the device config is returned unchanged.
                    var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "PrintSetting.json");
                    if (System.IO.File.Exists(path))
                    {
                        try
                        {
                            // The file is read as UTF-8 JSON. Its printer type, driver, port,
                            // network, font and print-center routing values overwrite those on the
                            // device config object.
                            var servicePrintInfo = JsonConvert.DeserializeObject<ServicePrintConfig>(System.IO.File.ReadAllText(path, Encoding.UTF8));
                            if (servicePrintInfo != null)
                            {
                                posConfig.PrintType = servicePrintInfo.PrintType;
                                posConfig.PrintDriveName = servicePrintInfo.PrintDriveName;
                                posConfig.PrintWay = servicePrintInfo.PrintWay;
                                posConfig.PrintPort = servicePrintInfo.PrintPort;
                                posConfig.PrintBaudRate = servicePrintInfo.PrintBaudRate;
                                posConfig.IP = servicePrintInfo.IP;
                                posConfig.NetPort = servicePrintInfo.NetPort;
                                posConfig.PrintDriveFont = servicePrintInfo.PrintDriveFont;
                                posConfig.PayForPrintCenter = servicePrintInfo.PayForPrintCenter;
                                posConfig.CloudPOSPayForPrintCenter = servicePrintInfo.CloudPOSPayForPrintCenter;
                                posConfig.TableBillForPrintCenter = servicePrintInfo.TableBillForPrintCenter;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A bad settings file is only logged, so the device config is still
                            // returned without the overlay.
                            Infrastructure.LogUtil.Error("加载打印设置文件错误", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.LogUtil.Error("本地服务找POS本机参数设置异常", ex);
            }

            return posConfig;
        }

        /// <summary>
        /// Turns each grid row into entries with a type: 1 for merged text, 2 for an image, 3 for a
        /// barcode, 4 for a QR code. Non-text cells split the text around them. For example, a row
        /// of text "A", a QR cell and text "B" gives three entries: text "A", the QR code and text
        /// "B".
        /// </summary>
        private List<ApiPrintGridViewModel> ConvertToMPOSPrintFormat(PGrid grid)
        {
            var listRow = new List<ApiPrintGridViewModel>();
            if (grid == null)
            {
                return listRow;
            }
            grid.Rl.ForEach(row =>
            {
                var rowTxt = new StringBuilder();
                ApiPrintGridViewModel gridVM = new ApiPrintGridViewModel();
                // -1 marks that the size is not set yet, so only the first cell of the row decides
                // it.
                gridVM.size = -1;
                bool findText = false;
                foreach (PCell cell in row.Cl)
                {
                    if (gridVM.size == -1)
                    {
                        gridVM.size = 1;
                        var font = cell.Fs;
                        // Any double or quintuple height or width font makes the row size 2. Every
                        // other font gives 1.
                        if (cell.Fst == FontSizeType.DoubleHeight || cell.Fst == FontSizeType.DoubleWidth || cell.Fst == FontSizeType.DoubleHeightWidth || cell.Fst == FontSizeType.QuintupleHeight || cell.Fst == FontSizeType.QuintupleWidth)
                        {
                            gridVM.size = 2;
                        }
                    }

                    switch (cell.CellType)
                    {
                        case PCellType.Text:
                            // Text cells are appended in order onto the current entry until a
                            // non-text cell or the end of the row.
                            gridVM.text += cell.Txt;//需要把一行的内容合并成一个字符串
                            gridVM.type = 1;
                            findText = true;
                            break;
                        case PCellType.Image:
                            // Image cells with an empty or blank image are skipped, and the text
                            // gathered so far keeps growing.
                            if (!string.IsNullOrWhiteSpace(cell.Img))
                            {
                                //图片一行  前面积攒的字符串先弹出去
                                if (findText)
                                {
                                    // Text gathered before the image is emitted first, so the
                                    // order of the output matches the order of the cells.
                                    listRow.Add(gridVM);
                                }

                                gridVM = new ApiPrintGridViewModel();
                                gridVM.text = cell.Img;
                                gridVM.type = 2;
                                listRow.Add(gridVM);
                                //图片一行结束
                                gridVM = new ApiPrintGridViewModel();
                                findText = false;
                            }
                            break;
                        case PCellType.BarCode:
                            // Same flush-then-emit pattern as images, but barcode cells are
                            // emitted even when the value is empty.
                            if (findText)
                            {
                                listRow.Add(gridVM);
                            }

                            gridVM = new ApiPrintGridViewModel();
                            gridVM.text = TryConvertUtil.ToBigInt(cell.BarcodeValue).ToString();//long类型的字符串不需要BASE64编码
                            gridVM.type = 3;
                            listRow.Add(gridVM);

                            gridVM = new ApiPrintGridViewModel();
                            findText = false;
                            break;
                        case PCellType.QRCode:
                            if (findText)
                            {
                                listRow.Add(gridVM);
                            }

                            gridVM = new ApiPrintGridViewModel();
                            gridVM.text = cell.QRCode;//不需要BASE64编码
                            gridVM.type = 4;
                            listRow.Add(gridVM);
                            gridVM = new ApiPrintGridViewModel();
                            findText = false;
                            break;
                        default:
                            break;
                    }
                }
                // Text after the last non-text cell, or a row with only text, is added here. A row
                // with no text and no recognised cells adds nothing.
                if (findText)
                {  //还剩的文本行添加到 返回结果列表里面
                    listRow.Add(gridVM);
                }
            });
            return listRow;
        }

        /// <summary>
        /// Binds a member card to the consumption when MemberCardId is above 0. A value of 0 or
        /// below unbinds the current card, if any. Both paths return true; failures surface as
        /// exceptions.
        /// </summary>
        public bool SetMemberCard(SetMemberCardQueryModel query)
        {
            var ordersInConsumption = OrderBiz.Instance.GetOrderByConsumptionId(query.ConsumptionId);
            if (ordersInConsumption == null || ordersInConsumption.Count == 0)
            {
                throw new MessageException("无法找到订单！");
            }

            var settle = GetConsumptionSettle(ordersInConsumption[0].OrderId);
            // The card is looked up by id and passed on without a null check here.
            if (query.MemberCardId > 0)
            {
                var memberCardInfo = MemberService.Instance.GetMemberInfoByCardId(query.MemberCardId);
                settle.UseMemberCard(memberCardInfo);
                return true;
            }
            else
            {
                // Unbinding only happens when a card is attached, so clearing an unbound
                // consumption does nothing.
                if (settle.MemberCardInfo != null)
                {
                    settle.UnUseMemberCard(true);
                }
                return true;
            }
        }

        /// <summary>
        /// Flips the free-service-fee flag: a stored 0 sends true, any other value sends false.
        /// </summary>
        public void SetServiceFeeStatus(long orderId)
        {
            var settle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
            settle.SetServiceFreeStatus(settle.Consumption.IsFreeServiceFee == 0);
            return;
        }

        public void SetMinimumChargeFeeStatus(long orderId)
        {
            var settle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
            // Same toggle as the service fee, applied to the minimum-charge waiver.
            settle.SetMinimumChargeStatus(settle.Consumption.IsFreeMinCharge == 0);
            return;
        }

        public void SetTeaStatus(long orderId)
        {
            var settle = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
            // The tea charge is freed for every order in the consumption, with the bound member
            // card, if any, passed along.
            BusinessService.Instance.FreeTea(settle.Orders.Select(o => o.Order.OrderId).ToList(), settle.MemberCardInfo);
            return;
        }

        /// <summary>
        /// Sets a manual cut (rounding-off) amount on the consumption. A positive amount is first
        /// checked against the authorizer's limit; 0 or below skips the check and goes straight to
        /// the settle.
        /// </summary>
        public void SetManualCutMoney(SetManualCutMoneyQueryModel query)
        {
            var settle = this.GetConsumptionSettle(query.OrderId);
            int authorId = PadApiHelper.GetOperateAuthorizer(this._request);
            if (query.Amount > 0)
            {
                // The amount already paid through the Score payment type is counted, so the limit
                // covers all free money, not just this cut.
                var totalPaidFreeAmount = settle.CalculatePaidAmount(PaymentPatternType.Score, authorId);//已付数额    
                this.CheckFreeAmountPermission(totalPaidFreeAmount, query.Amount, authorId);//权限抹零
            }
            settle.SetManualCutMoney(query.Amount, authorId);
        }
        /// <summary>
        /// Throws an AuthorizationException, with the message used for both arguments, when the
        /// total free amount is over the operator's role limit. For example, 5 already paid plus a
        /// cut of 3 checks 8 against the limit.
        /// </summary>
        private void CheckFreeAmountPermission(decimal totalPaidFreeAmount, decimal cutAmount, int authorId)
        {
            var operatorId = authorId;
            var result = new CheckUserRightResultDTO() { flag = false, Message = string.Empty };
            var totalFreeMoney = totalPaidFreeAmount + cutAmount;
            result = ConsumptionBiz.Instance.CheckConsumptionRoleAmount(totalFreeMoney, operatorId);

            if (!result.flag)
                throw new Evt.Framework.Common.AuthorizationException(result.Message, result.Message);
        }

        /// <summary>
        /// Applies a rate or amount discount to all orders related to the given order, after
        /// checking the matching right and that none is settled.
        /// </summary>
        public void ApplyDiscount(ApplyDiscountQueryModel query)
        {
            // A rate discount needs the dish discount right; an amount discount needs the
            // drop-money right.
            Operation opAction = query.IsRateDiscount ? Operation.DISCOUNT_FOOD : Operation.DROP_MONEY;
            this.CheckRole(opAction);

            var ordersInConsumption = OrderBiz.Instance.FindRelationOrders(query.OrderId);
            if (ordersInConsumption == null || ordersInConsumption.Count == 0)
            {
                throw new MessageException("订单数据错误！");
            }

            // One settled order (status 99) rejects the whole request before any discount is
            // applied.
            foreach (var order in ordersInConsumption)
            {
                if (order.OrderStatus == 99)
                {
                    throw new MessageException("订单数据错误！");
                }
            }
            var orderIds = ordersInConsumption.Select(o => o.OrderId).ToList();

            var authorId = PadApiHelper.GetOperateAuthorizer(this._request);
            // The business layer checks the authorizer's discount limit; a failed check becomes an
            // AuthorizationException.
            var checkResult = BusinessService.Instance.ApplyDiscount(orderIds, query.Discount, query.IsRateDiscount, authorId, query.ReasonId);
            if (!checkResult.flag)
                throw new Evt.Framework.Common.AuthorizationException(checkResult.Message, checkResult.Message);
        }

        /// <summary>
        /// Lists the manual discount schemes valid now, given the holiday dates, as anonymous
        /// objects holding a detail list, a type label and the scheme itself.
        /// </summary>
        public object GetDiscountSchemes()
        {
            // Holiday dates are passed as yyyy-MM-dd strings so schemes can be matched against
            // today.
            var holidaySetingDates = HolidaysSettingBiz.Instance.FindHolidaysSettingList().Select(o => o.HolidayDate.ToString("yyyy-MM-dd")).ToList();
            var schemes = BusinessLogicBiz.FindManualDiscountSchemes(SpecialPriceSchemeBiz.Instance.DiscountPriceSchemes, RMSDateTime.Now, holidaySetingDates);
            if (schemes == null)
            {
                schemes = new List<DiscountPriceSchemeViewModel>();
            }

            var listReturn = new List<object>();
            schemes.ForEach(o =>
            {
                List<object> listDes = new List<object>();
                // Only DiscountType 1 is labelled a goods discount; any other value gets the
                // category discount label.
                var dt = o.PriceScheme.DiscountType == 1 ? "商品折扣" : "类别折扣";
                // Only type 2 gets per-category details; other types return an empty detail list.
                if (o.PriceScheme.DiscountType == 2)//类别折扣需要显示比例信息
                {
                    o.PriceSchemeDiscountDetails.ForEach(m =>
                    {
                        var type = DALLALIN.RMS.Business.DishCategoryBiz.Instance.GetDishTypeById(m.DishTypeId);
                        if (type != null)
                        {
                            // Categories that cannot be found are left out. A rate of 85 is shown
                            // as "85%".
                            listDes.Add(new { name = type.DishTypeName, value = m.DiscountRate.ToString() + "%" });
                        }
                    });
                }
                listReturn.Add(new { detail = listDes, discountType = dt, obj = o.PriceScheme });
            });
            return listReturn;
        }

        /// <summary>
        /// Same order and status checks as ApplyDiscount, but applies a saved scheme by id instead
        /// of a typed value.
        /// </summary>
        public void ApplyDiscountScheme(ApplyDiscountSchemeQueryModel query)
        {
            var ordersInConsumption = OrderBiz.Instance.FindRelationOrders(query.OrderId);
            if (ordersInConsumption == null || ordersInConsumption.Count == 0)
            {
                throw new MessageException("订单数据错误！");
            }

            foreach (var order in ordersInConsumption)
            {
                if (order.OrderStatus == 99)
                {
                    throw new MessageException("订单数据错误！");
                }
            }
            var orderIds = ordersInConsumption.Select(o => o.OrderId).ToList();

            var authorId = PadApiHelper.GetOperateAuthorizer(this._request);
            var checkResult = BusinessService.Instance.ApplyDiscount(orderIds, query.SchemeId, authorId, query.ReasonId);
            if (!checkResult.flag)
                throw new Evt.Framework.Common.AuthorizationException(checkResult.Message, checkResult.Message);
        }

        /// <summary>
        /// Reverses settlement of a consumption under the request's authorizer, with a withdraw
        /// reason.
        /// </summary>
        public void ReverseSettle(ReverseSettleQueryModel queryModel)
        {
            var authorzerId = PadApiHelper.GetOperateAuthorizer(_request);

            // A ReasonId of 0 or below uses an empty withdraw reason with id 0.
            var reason = new ReasonInfo() { ReasonId = 0, Reason = string.Empty, ReasonType = (int)ReasonType.WithDraw };
            if (queryModel.ReasonId > 0)
            {
                // A given reason must exist and be a withdraw reason, otherwise the request fails.
                reason = ReasonBiz.Instance.GetReasonById(queryModel.ReasonId);
                if (reason == null || reason.ReasonType != (int)ReasonType.WithDraw)
                {
                    throw new Evt.Framework.Common.MessageException("原因不存在");
                }
            }
            ConsumptionSettle.ReverseSettle(queryModel.ConsumptionId, reason, authorzerId);
            return;
        }

        /// <summary>
        /// Returns the invoice limit and the invoiceable amount paid so far for a consumption, as
        /// an anonymous object.
        /// </summary>
        public object GetConsumptionInvoiceConfig(long consumptionId)
        {
            //发票限额
            var invoiceMaxMoney = TryConvertUtil.ToDecimal(new SystemKeyValueCollect()["invoice_max_money"], 0);

            //已开发票金额

            List<ConsumptionPaymentInfo> consumptionPayment = new List<ConsumptionPaymentInfo>();
            // A consumption that is no longer in the current table is read from history, so
            // settled past consumptions still report their amounts.
            if (ConsumptionBiz.Instance.Get(consumptionId) == null)
                consumptionPayment = ConsumptionPaymentBiz.Instance.GetByConsumptionIdFromHistory(consumptionId, false);
            else
                consumptionPayment = ConsumptionPaymentBiz.Instance.GetByConsumptionId(consumptionId, false);
            // Only payments whose payment type is marked invoiceable (IsInvoice 1) count. For
            // example, 100 invoiceable and 50 not gives 100. Unknown payment types count as 0.
            var invoiceMoney = consumptionPayment.Sum(o =>
            {
                var paymentPattern = PaymentPatternBiz.Instance.GetById(o.PaymentTypeId);
                if (paymentPattern != null && paymentPattern.IsInvoice == 1)
                {
                    return o.PaymentMoney;
                }
                return 0;
            });

            return new { InvoiceMoney = invoiceMoney, InvoiceMaxMoney = invoiceMaxMoney };
        }

        /// <summary>
        /// Records the invoiced amount on the consumption, passing an empty string as the last
        /// argument.
        /// </summary>
        public void SetConsumptionInvoice(SetConsumptionInvoiceQueryModel query)
        {
            // 更新消费单发票信息
            ConsumptionSettle.UpdateConsumptionInvoiceMoney(query.ConsumptionId, query.InvoiceAmount, "");
        }

        /// <summary>
        /// 根据会员卡号查询会员资料
        /// </summary>
        /// <param name="query">会员卡Id</param>
        /// <returns></returns>
        public MemberCardViewModel GetMemberByMemberCardId(GetMemberByMemberCardIdQueryModel query)
        {
            // The card id is passed with false as the second argument.
            return ROMMemberProxy.Instance.GetMemberInfoByCardId(query.MemberCardId, false);
        }
    }
}
