/*
 * Assembles the data that print jobs need, working from orders and settings held in the database.
 * Two methods build delivery receipt data for snack orders placed through Douyin and through JD
 * takeout, and they share one set of steps: staff lookups, table and snack-type labels, money
 * fields from the dining order, dish and payment lines, member details, and then platform fields
 * such as order numbers, expected arrival and the delivery person. Other methods check whether a
 * log row is the first one recorded for an order, return a fixed QR notice text, and gather
 * kitchen, printer and format rows plus the print parameters into one model for upload.
 * GetPrintParamConfig turns the PrtParameter key/value store into typed settings and is called by
 * both receipt builders and by the upload method.
 */
using System.Transactions;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using Newtonsoft.Json.Converters;
using DALLALIN.RMS.Business.Models;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Business
{
    public partial class PrintBiz : BaseBiz
    {
        /// <summary>
        /// 快餐抖音外卖结账小票数据
        /// </summary>
        /// <param name="order"></param>
        /// <param name="takeout"></param>
        /// <param name="memberCard"></param>
        /// <returns></returns>
        public SendBillDataSource GetSnackDySendDataSource(DiningOrderInfo order, DyOrderViewModel takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource tableBill = null;

            // Staff are fetched once and the list is reused for the waiter, cashier, order-taker
            // and delivery-person lookups; a staff id with no match leaves that pair of bill
            // fields unset rather than failing.
            List<StaffInfo> lstStaff = StaffBiz.Instance.FindStaffList();
            tableBill = new SendBillDataSource();
            tableBill.TranFlowNo = order.SerialNumber;
            int tempStaffId = order.Waiter;
            StaffInfo serverStaff = lstStaff.Find(u => u.StaffId == tempStaffId);
            if (serverStaff != null)
            {
                tableBill.WaiterNo = serverStaff.StaffSerial;
                tableBill.WaiterName = serverStaff.StaffName;
            }

            int cashierNo = order.CreatedBy;
            StaffInfo cashierStaff = lstStaff.Find(u => u.StaffId == cashierNo);
            if (cashierStaff != null)
            {
                tableBill.CashierNo = cashierStaff.StaffSerial;
                tableBill.CashierName = cashierStaff.StaffName;
            }
            tableBill.OpenTableTime = order.CreatedOn;
            tableBill.SettleTime = order.BillDate;

            int diningTableId = order.DiningTableId;
            // A table id of 0 or below skips the table lookup, so BrandNo and TableName stay unset
            // unless the takeaway case below fills TableName.
            if (diningTableId > 0)
            {
                DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(diningTableId);
                if (diningTable != null)
                {
                    tableBill.BrandNo = diningTable.TableSerial;
                    tableBill.TableName = diningTable.TableName;
                }
            }
            

            // OpenTableNo is the same serial number as TranFlowNo, stored as text.
            tableBill.OpenTableNo = order.SerialNumber.ToString();
            tableBill.PersonNum = order.PeopleNum;
            tableBill.MerchantName = ServiceContext.Current.Shop.ShopName;
            tableBill.PrintCount = 1;

            // The switch runs after the table lookup on purpose: for CustomerTake it overwrites
            // any table name with the same "外带" label it gives SnackBillType, and an unknown snack
            // type gets an empty label.
            SnackOrderType snackOrderType = (SnackOrderType)order.SnackType;
            switch (snackOrderType)
            {
                case SnackOrderType.Room:
                    tableBill.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    tableBill.TableName = tableBill.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    tableBill.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    tableBill.SnackBillType = "快餐" + ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    tableBill.SnackBillType = "";
                    break;
            }
            

            // The address parts are joined with no separator, so province "P", city "C", district
            // "D" and location "Street 1" print as "PCDStreet 1"; a null part adds nothing,
            // because C# string concatenation treats null as empty.
            tableBill.CustomerAddr = takeout.Order.province + takeout.Order.city + takeout.Order.district + takeout.Order.locationAddress;
            tableBill.CustomerName = takeout.Order.receiverName;
            tableBill.CustomerPhone = takeout.Order.receiverPhone;

            tableBill.TotalDiscountAmount = order.DiscountAmount;
            tableBill.BillDiscount = order.Discount;

            List<string> lstPreferential = new List<string>();

            // The price-cooking flag is read fresh from the print parameters on each call and
            // decides how GetPrintOrderDishList builds the dish lines.
            bool isPriceCooking = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
            tableBill.ListOrderDish = GetPrintOrderDishList(order.OrderId, isPriceCooking, DateTime.MinValue, false, false, false, false);

            // The order-taker is derived from the dish list just built, so this step must follow
            // the dish load.
            StaffInfo orderDishStaff = GetDataSourceOrderDisher(tableBill.ListOrderDish, lstStaff);
            if (orderDishStaff != null)
            {
                tableBill.OrderDisher = orderDishStaff.StaffSerial;
                tableBill.OrderDisherName = orderDishStaff.StaffName;
            }

            tableBill.ServiceCost = order.ServiceFee;
            // Charges that this takeout bill does not take from the order are fixed at 0 here.
            tableBill.FillMinimumChargeCost = 0;
            tableBill.TimeOutCost = 0;
            tableBill.ManualCutMoney = order.ManualCutMoney;
            tableBill.OtherCost = 0;
            tableBill.ConsumptionAmount = order.ConsumptionAmount;
            tableBill.PreferentialAmount = order.PreferentialAmount;
            tableBill.SmallAmount = order.SmallAmount;
            tableBill.ShowPayAmount = order.NeedPayAmount;
            tableBill.ListPaymentPattern = new List<PaymentPatternPrt>();
            tableBill.MemberCardId = order.MemberCardId;
            tableBill.InvoiceMoney = 0;

            // Payment lines are loaded by ConsumptionId, not by OrderId, and they replace the
            // empty list set just above.
            tableBill.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue, null);

            # region 会员信息
            // Member fields are filled only when a card is passed in; the mobile goes through
            // CommonUtil.HideMoblie with the merchant code before it reaches the bill.
            if (memberCard != null)
            {
                tableBill.VipName = memberCard.MemberName;
                tableBill.VipCardNo = memberCard.MemberCardNo;
                tableBill.VipPhone = CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode); 
            }
            #endregion
            // The platform remark is the base of CustomerMessage; the lines in lstPreferential are
            // appended, joined by CRLF, only when TakeoutPrintNoPreferential returns false and the
            // joined text is not blank.
            tableBill.CustomerMessage = takeout.Order.remark;
            if (!new SystemKeyValueCollect().TakeoutPrintNoPreferential())
            {
                string preferenialStr = string.Join("\r\n", lstPreferential);
                if (!string.IsNullOrWhiteSpace(preferenialStr))
                {
                    tableBill.CustomerMessage = tableBill.CustomerMessage +
                        "\r\n" + preferenialStr;
                }
            }

            tableBill.TakeoutCreatedOn = takeout.Order.CreatedOn;
            // TakeoutNo carries the platform's short shop number as text, while TakeoutLongNo
            // carries the full order id.
            tableBill.TakeoutNo = takeout.Order.shopNumber.ToString();
            tableBill.TakeoutLongNo = takeout.Order.orderId;
            tableBill.TakeoutSource = "抖音";

            // The bill shows "立即送达" unless isBook equals 2 and the expected time is both present
            // and not DateTime.MinValue; only then is the time printed as month-day hour:minute
            // with "(预订)" after it.
            string expectedArrival = "立即送达";
            if (takeout.Order.isBook == 2)
            {
                if (takeout.Order.sysExpectTime != null && takeout.Order.sysExpectTime != DateTime.MinValue)
                {
                    expectedArrival = takeout.Order.sysExpectTime.Value.ToString("MM-dd HH:mm") + "(预订)";
                }
            }
            tableBill.ExpectedArrival = expectedArrival;

            // The delivery record is looked up by the code 9 together with the platform order id;
            // when no record or no matching staff is found, the send-man fields stay empty.
            TakeoutDeliveryInfo delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(9, takeout.Order.orderId);
            if (delivery!= null) {
                StaffInfo deliveryStaff = lstStaff.Find(u => u.StaffId == delivery.DeliveryManId);
                if (deliveryStaff != null)
                {
                    tableBill.SendManNo = deliveryStaff.StaffSerial;
                    tableBill.SendManName = deliveryStaff.StaffName;
                }
            }

            return tableBill;

        }

        /// <summary>
        /// 快餐京东外卖结账小票数据
        /// </summary>
        /// <param name="order"></param>
        /// <param name="takeout"></param>
        /// <param name="memberCard"></param>
        /// <returns></returns>
        public SendBillDataSource GetSnackJdSendDataSource(DiningOrderInfo order, JdTakeoutOrderViewModel takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource tableBill = null;

            // Follows the same steps as the Douyin builder; only the buyer, remark, order-number,
            // arrival, delivery-lookup and barcode fields differ.
            List<StaffInfo> lstStaff = StaffBiz.Instance.FindStaffList();
            tableBill = new SendBillDataSource();
            tableBill.TranFlowNo = order.SerialNumber;
            int tempStaffId = order.Waiter;
            StaffInfo serverStaff = lstStaff.Find(u => u.StaffId == tempStaffId);
            if (serverStaff != null)
            {
                tableBill.WaiterNo = serverStaff.StaffSerial;
                tableBill.WaiterName = serverStaff.StaffName;
            }

            int cashierNo = order.CreatedBy;
            StaffInfo cashierStaff = lstStaff.Find(u => u.StaffId == cashierNo);
            if (cashierStaff != null)
            {
                tableBill.CashierNo = cashierStaff.StaffSerial;
                tableBill.CashierName = cashierStaff.StaffName;
            }
            tableBill.OpenTableTime = order.CreatedOn;
            tableBill.SettleTime = order.BillDate;

            int diningTableId = order.DiningTableId;
            if (diningTableId > 0)
            {
                DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(diningTableId);
                if (diningTable != null)
                {
                    tableBill.BrandNo = diningTable.TableSerial;
                    tableBill.TableName = diningTable.TableName;
                }
            }


            tableBill.OpenTableNo = order.SerialNumber.ToString();
            tableBill.PersonNum = order.PeopleNum;
            tableBill.MerchantName = ServiceContext.Current.Shop.ShopName;
            tableBill.PrintCount = 1;

            SnackOrderType snackOrderType = (SnackOrderType)order.SnackType;
            switch (snackOrderType)
            {
                case SnackOrderType.Room:
                    tableBill.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    tableBill.TableName = tableBill.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    tableBill.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    tableBill.SnackBillType = "快餐" + ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    tableBill.SnackBillType = "";
                    break;
            }


            // JD supplies the buyer's full address and full name ready-made, so no joining is
            // needed here.
            tableBill.CustomerAddr = takeout.Order.BuyerFullAddress;
            tableBill.CustomerName = takeout.Order.BuyerFullName;
            tableBill.CustomerPhone = takeout.Order.BuyerMobile;

            tableBill.TotalDiscountAmount = order.DiscountAmount;
            tableBill.BillDiscount = order.Discount;

            List<string> lstPreferential = new List<string>();

            bool isPriceCooking = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
            tableBill.ListOrderDish = GetPrintOrderDishList(order.OrderId, isPriceCooking, DateTime.MinValue, false, false, false, false);

            StaffInfo orderDishStaff = GetDataSourceOrderDisher(tableBill.ListOrderDish, lstStaff);
            if (orderDishStaff != null)
            {
                tableBill.OrderDisher = orderDishStaff.StaffSerial;
                tableBill.OrderDisherName = orderDishStaff.StaffName;
            }

            tableBill.ServiceCost = order.ServiceFee;
            tableBill.FillMinimumChargeCost = 0;
            tableBill.TimeOutCost = 0;
            tableBill.ManualCutMoney = order.ManualCutMoney;
            tableBill.OtherCost = 0;
            tableBill.ConsumptionAmount = order.ConsumptionAmount;
            tableBill.PreferentialAmount = order.PreferentialAmount;
            tableBill.SmallAmount = order.SmallAmount;
            tableBill.ShowPayAmount = order.NeedPayAmount;
            tableBill.ListPaymentPattern = new List<PaymentPatternPrt>();
            tableBill.MemberCardId = order.MemberCardId;
            tableBill.InvoiceMoney = 0;

            tableBill.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue, null);

            # region 会员信息
            if (memberCard != null)
            {
                tableBill.VipName = memberCard.MemberName;
                tableBill.VipCardNo = memberCard.MemberCardNo;
                tableBill.VipPhone = CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode);
            }
            #endregion
            tableBill.CustomerMessage = takeout.Order.BuyerRemark;
            if (!new SystemKeyValueCollect().TakeoutPrintNoPreferential())
            {
                string preferenialStr = string.Join("\r\n", lstPreferential);
                if (!string.IsNullOrWhiteSpace(preferenialStr))
                {
                    tableBill.CustomerMessage = tableBill.CustomerMessage +
                        "\r\n" + preferenialStr;
                }
            }

            // A missing start time is stored as DateTime.MinValue instead of leaving the field
            // unset.
            tableBill.TakeoutCreatedOn = takeout.Order.OrderStartTime.HasValue ? takeout.Order.OrderStartTime.Value : DateTime.MinValue;
            tableBill.TakeoutNo = takeout.Order.OrderNum.ToString();
            // JdOrderId is turned into a string here and the same text is the key for the delivery
            // lookup below.
            tableBill.TakeoutLongNo = takeout.Order.JdOrderId.ToString();
            tableBill.TakeoutSource = "京东外卖";

            string expectedArrival = "立即送达";
            // The booked-time text replaces "立即送达" only when IsDjAgingImmediately compares equal
            // to false and OrderPreEndDeliveryTime has a value.
            if (takeout.Order.IsDjAgingImmediately == false)
            {
                if (takeout.Order.OrderPreEndDeliveryTime.HasValue)
                {
                    expectedArrival = takeout.Order.OrderPreEndDeliveryTime.Value.ToString("MM-dd HH:mm") + "(预订)";
                }
            }
            tableBill.ExpectedArrival = expectedArrival;

            // JD delivery records are looked up by the code 10 with the order id as text; the
            // barcode below is set only when a record exists.
            TakeoutDeliveryInfo delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(10, takeout.Order.JdOrderId.ToString());
            if (delivery != null)
            {
                StaffInfo deliveryStaff = lstStaff.Find(u => u.StaffId == delivery.DeliveryManId);
                if (deliveryStaff != null)
                {
                    tableBill.SendManNo = deliveryStaff.StaffSerial;
                    tableBill.SendManName = deliveryStaff.StaffName;
                }

                //把配送单ID转成条码
                tableBill.TakeoutBarCode = "994" + delivery.TakeoutDeliveryId.ToString().PadLeft(20, '0');
            }

            return tableBill;

        }


        private static object prtLock = new object();

        /// <summary>
        /// 前N单打印机只打印菜名
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool IsFirstDoOrder(long orderId, long diningOrderLogId)
        {
            long id = 0;
            if (_dicFirstOrderLogId.ContainsKey(orderId))
            {
                id = _dicFirstOrderLogId[orderId];
            }

            // Takes the smallest dining_order_log_id with status_code 1 for the order across both
            // the live and the history log tables; MIN ignores the null produced by a table with
            // no matching rows, so one populated table is enough.
            string sql = @"SELECT MIN(dining_order_log_id) dining_order_log_id
                            FROM
                            (
                            SELECT MIN(dining_order_log_id) dining_order_log_id FROM dining_order_log WHERE order_id = @orderId AND status_code = 1
                            UNION ALL 
                            SELECT MIN(dining_order_log_id) dining_order_log_id FROM dining_order_log_history WHERE order_id = @orderId AND status_code = 1
                            ) AS t ;";
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@orderId", orderId);
            id = TryConvertUtil.ToLong(DbUtil.DataManager.IData.ExecuteScalar(sql, pc));
            // A result that converts to 0 means no active log row was found, so the method answers
            // false.
            if (id == 0)
            {
                return false;
            }
            if (id > 0 && _dicFirstOrderLogId.ContainsKey(orderId))
            {
                _dicFirstOrderLogId.Add(orderId, id);
            }

            // True only when the given log id is that minimum; for example, live ids 101 and 102
            // with history id 95 give 95, so log 95 returns true and log 101 returns false.
            return id == diningOrderLogId;


        }

        private static Dictionary<long, long> _dicFirstOrderLogId = new Dictionary<long, long>();

        /// <summary>
        /// 获取订阅点餐的url
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public string GetTableOrderEntranceUrl(long orderId)
        {
            try
            {
                // The orderId argument is not used; every call gets the same fixed notice text.
                return "此二维码不再使用"; 
            }
            catch (Exception ex)
            {
                LogUtil.Error("获取微信二维码出错：", ex);
                return "网络异常";
            }
        }

        /// <summary>
        /// 获取上传给云的打印数据
        /// </summary>
        /// <returns></returns>
        public InitOfflinePrintDataVModel GetUploadPrintDatas()
        {
            InitOfflinePrintDataVModel viewModel = new InitOfflinePrintDataVModel();
            // Kitchen offer details and custom format details are loaded whole, while the other
            // tables keep only rows with status_code 1.
            viewModel.KitchenOfferDetails = this.GetRepository<PosKitchenOfferDetailInfo>(null).ListModelBySql("SELECT * FROM kitchen_offer_detail");
            viewModel.KitchenOfferExtends = this.GetRepository<PosKitchenOfferExtendInfo>(null).ListModelBySql("SELECT * FROM kitchen_offer_extend WHERE status_code=1");
            viewModel.KitchenOffers = this.GetRepository<PosKitchenOfferInfo>(null).ListModelBySql("SELECT * FROM kitchen_offer WHERE status_code=1");
            viewModel.Printers = this.GetRepository<PosPrinterInfo>(null).ListModelBySql("SELECT * FROM printer WHERE status_code=1");
            viewModel.PrintFormatCustomDetails = this.GetRepository<PosPrintFormatItemCustomDetailsInfo>(null).ListModelBySql("SELECT * FROM print_format_item_custom_details");
            viewModel.PrintFormatDetails = this.GetRepository<PosPrintFormatDetailInfo>(null).ListModelBySql("SELECT * FROM print_format_detail");
            viewModel.PrintFormatMasters = this.GetRepository<PosPrintFormatMasterInfo>(null).ListModelBySql("SELECT * FROM print_format_master WHERE status_code=1");
            // Custom items are those flagged is_custom_item or referenced as custom_item_id by a
            // custom detail row, so items used by custom formats are sent even when they are not
            // flagged.
            viewModel.PrintCustomItems = this.GetRepository<PosPrintFormatItemInfo>(null).ListModelBySql("SELECT * FROM print_format_item WHERE is_custom_item=1 OR (print_format_item_id IN (SELECT custom_item_id FROM print_format_item_custom_details))");

            PrtParameterKeyValueCollect ppkv = new PrtParameterKeyValueCollect();


            // A blank stored format id falls back to the default for that bill type, picked from
            // the masters loaded above, so this must come after PrintFormatMasters is filled.
            string formatCallUpAll = ppkv["format_call_up_all"];
            if (string.IsNullOrWhiteSpace(formatCallUpAll))
            {
                var defaultId = PrtUnitl.GetBillFormatDefaulId(viewModel.PrintFormatMasters, PrtBillType.CashBill);
                formatCallUpAll = defaultId.ToString();
            }
            string formatChangeDishTable = ppkv["format_change_dish_table"];
            if (string.IsNullOrWhiteSpace(formatChangeDishTable))
            {
                var defaultId = PrtUnitl.GetBillFormatDefaulId(viewModel.PrintFormatMasters, PrtBillType.ChangeDishTableBill);
                formatChangeDishTable = defaultId.ToString();
            }
            string formatSwapTable = ppkv["format_swap_table"];
            if (string.IsNullOrWhiteSpace(formatSwapTable))
            {
                formatSwapTable = PrtUnitl.GetBillFormatDefaulId(viewModel.PrintFormatMasters, PrtBillType.SwapTableBill).ToString();
            }

            // GetPrintParamConfig reads the raw stored format ids, which can be 0 when unset, so
            // the three ids resolved above are written over them.
            viewModel.ParamSetting = GetPrintParamConfig();
            viewModel.ParamSetting.FORMAT_CALL_UP_ALL = TryConvertUtil.ToInt(formatCallUpAll); //结账单
            viewModel.ParamSetting.FORMAT_CHANGE_DISH_TABLE = TryConvertUtil.ToInt(formatChangeDishTable);//换菜
            viewModel.ParamSetting.FORMAT_SWAP_TABLE = TryConvertUtil.ToInt(formatSwapTable); //换台

            viewModel.KitchenOfferGroups = new List<PosKitchenOfferGroupInfo>();
            foreach (PosKitchenOfferInfo kitchenOffer in viewModel.KitchenOffers)
            {
                // Each kitchen offer becomes its own group: the offer's group id is set to its own
                // id on the loaded object, and the new group uses that same id.
                kitchenOffer.KitchenOfferGroupId = kitchenOffer.KitchenOfferId;
                PosKitchenOfferGroupInfo kitchenOfferGroup = new PosKitchenOfferGroupInfo()
                {
                    GroupName = kitchenOffer.OfferName,
                    Remark = kitchenOffer.Remark,
                    CreatedBy = kitchenOffer.CreatedBy,
                    StatusCode = 1,
                    CreatedOn = kitchenOffer.CreatedOn,
                    ModifiedBy = kitchenOffer.ModifiedBy,
                    ModifiedOn = kitchenOffer.ModifiedOn,
                    OrgId = ShopConfig.Instance.ShopOrg,
                    KitchenOfferGroupId = kitchenOffer.KitchenOfferId
                };
                // PrintBillType sets at most one Contain flag on the group, chosen by the values
                // 500, 400, 999, 200 and 150; any other value leaves every flag at its default.
                if (kitchenOffer.PrintBillType == 500)
                {
                    kitchenOfferGroup.ContainSingleBill = 1;
                }
                else if (kitchenOffer.PrintBillType == 400)
                {
                    kitchenOfferGroup.ContainTotalBill = 1;
                }
                else if (kitchenOffer.PrintBillType == 999)
                {
                    kitchenOfferGroup.ContainTableBill = 1;
                }
                else if (kitchenOffer.PrintBillType == 200)
                {
                    kitchenOfferGroup.ContainPreSettleBill = 1;
                }
                else if (kitchenOffer.PrintBillType == 150)
                {
                    kitchenOfferGroup.ContainTakeoutBill = 1;
                }
                viewModel.KitchenOfferGroups.Add(kitchenOfferGroup);
            }
            return viewModel;
        }

        /// <summary>
        /// 打印参数（字典 PrtParameter）；单据格式未设置时为0，由调用方取默认格式
        /// </summary>
        public PrintParamSettingVModel GetPrintParamConfig()
        {
            // A new PrtParameterKeyValueCollect is made on each call, so the result reflects the
            // stored values at that moment; string flags are true only when the stored text is
            // exactly "1", KIT_AUTO_PRINT_TABLE and POS_GROUP_DETAIL are true only when the
            // converted number equals 1, and PRINT_DEFAULT_SHOP_NAME is false for a blank value.
            PrtParameterKeyValueCollect ppkv = new PrtParameterKeyValueCollect();
            return new PrintParamSettingVModel()
            {
                FORMAT_CALL_UP_ALL = TryConvertUtil.ToInt(ppkv["format_call_up_all"]), //结账单
                FORMAT_CHANGE_DISH_TABLE = TryConvertUtil.ToInt(ppkv["format_change_dish_table"]),//换菜
                FORMAT_SWAP_TABLE = TryConvertUtil.ToInt(ppkv["format_swap_table"]), //换台

                HideSubPackageDishOrgAmount = ppkv["HideSubPackageDishOrgAmount"].Equals("1"),
                KIT_AUTO_PRINT_TABLE = (TryConvertUtil.ToInt(ppkv["kit_auto_print_table"], 1)).Equals(1),
                KIT_SINGLE_DISHSERIALNO_BY_REAL_DISHNUM = ppkv["Kit_Single_DishSerialNo_By_Real_DishNum"].Equals("1"),
                KIT_SINGLE_MULTI_TABLE = ppkv["kit_single_multi_table"].Equals("1"),
                KIT_SINGLE_PACKAGE_DETAIL = ppkv["kit_single_package_detail"].Equals("1"),
                KIT_SINGLE_RED_MULT_DISH = ppkv["kit_single_red_mult_dish"].Equals("1"),
                KIT_SINGLE_WITH_NO_PACKAGE_MAIN = ppkv["kit_single_with_no_package_main"].Equals("1"),
                KIT_TABLE_BILL_GROUP = TryConvertUtil.ToInt(ppkv["kit_table_bill_group"], 0),
                KIT_TABLE_DISH_ADD = ppkv["kit_table_dish_add"].Equals("1"),
                KIT_TABLE_DISH_RETURN = ppkv["kit_table_dish_return"].Equals("1"),
                KIT_TABLE_NUMBER = TryConvertUtil.ToInt(ppkv["kit_table_number"], 1),
                KIT_TABLE_PACKAGE_DETAIL = ppkv["kit_table_package_detail"].Equals("1"),
                KIT_TABLE_PRINT_MONENT = TryConvertUtil.ToInt(ppkv["kit_table_print_monent"], 1),
                KIT_TABLE_RETURN_ENABLE = ppkv["kit_table_return_enable"].Equals("1"),
                KIT_TOTAL_GROUP = TryConvertUtil.ToInt(ppkv["kit_total_group"], 0),
                KIT_TOTAL_MULTI_TABLE = ppkv["kit_total_multi_table"].Equals("1"),
                KIT_TOTAL_PACKAGE_DETAIL = TryConvertUtil.ToInt(ppkv["kit_total_package_detail"], 1),
                MergeTableBill = ppkv["MergeTableBill"].Equals("1"),
                PackageSubDishOrderType = TryConvertUtil.ToInt(ppkv["PackageSubDishOrderType"], 0),
                POS_BOOK_GROUP = TryConvertUtil.ToInt(ppkv["pos_book_group"], 0),
                POS_BOOK_GROUP_MONEY_TYPE = TryConvertUtil.ToInt(ppkv["pos_book_group_money_type"], 1),
                POS_COOK_WITH_PRICE = ppkv["pos_cook_with_price"].Equals("1"),
                POS_DISH_ADD = ppkv["pos_dish_add"].Equals("1"),
                POS_GROUP_DETAIL = TryConvertUtil.ToInt(ppkv["pos_group_detail"], 1) == 1,
                POS_GROUP_MONEY_TYPE = TryConvertUtil.ToInt(ppkv["pos_group_money_type"], 1),
                POS_PACKAGE_DETAIL = ppkv["pos_package_detail"].Equals("1"),
                POS_PRINT_BY_DISH_OR_TYPE = ppkv["pos_print_by_dish_or_type"].Equals("1"),
                POS_PRINT_GROUP = TryConvertUtil.ToInt(ppkv["pos_print_group"], 0),
                POS_RETURN_DISH_DETAIL = ppkv["pos_return_dish_detail"].Equals("1"),
                PRICECOOKING_PRINT_NEWLINE = TryConvertUtil.ToInt(ppkv["PRICECOOKING_PRINT_NEWLINE"], 0) == 1,//价格菜品数量是否分开打印
                PRINT_BILL_TIMER_PRICE_SHOW = ppkv["PRINT_BILL_TIMER_PRICE_SHOW"] == "1",
                PRINT_BILL_TIMER_UNIT_SHOW = ppkv["PRINT_BILL_TIMER_UNIT_SHOW"] == "1", //称重菜品打印是否品台价格单位
                PRINT_DEFAULT_SHOP_NAME = !string.IsNullOrWhiteSpace(ppkv["PRINT_DEFAULT_SHOP_NAME"]) && ppkv["PRINT_DEFAULT_SHOP_NAME"] == "1", //单据抬头是否打印门店名称
                PRINT_READYPAY_BILL_TYPE = TryConvertUtil.ToInt(ppkv["PRINT_READYPAY_BILL_TYPE"], 1)
            };
        }
    }
}
