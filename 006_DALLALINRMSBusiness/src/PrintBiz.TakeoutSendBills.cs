/*
 * Builds the SendBillDataSource that a takeout bill is printed from, with one public builder per
 * order source: the shop's own online orders, MT orders, CanDao orders and Elm orders. Each
 * builder fills the same common part from the DiningOrderInfo: staff looked up by id in one staff
 * list fetched per call, table, an order-type label, amounts, dish lines and payment lines. It
 * then adds that source's customer, remark, expected-arrival and delivery data. Two private
 * helpers turn a platform order id into an M- or E-prefixed barcode. When a local delivery record
 * is found, TakeoutBarCode gets a three-digit prefix that depends on the builder.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using Flurl.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;

namespace DALLALIN.RMS.Business
{
    public partial class PrintBiz : BaseBiz
    {
        #region 零售外卖单
        /// <summary>
        /// 零售外卖账单
        /// </summary>
        public SendBillDataSource GetSnackSendDataSource(DiningOrderInfo order, OlOnlineOrderInfo onlineOrder, OlTakeoutInfo takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource send = null;
            // The staff list is fetched once and reused for waiter, cashier, order taker and
            // delivery man lookups, so each lookup is an in-memory Find by StaffId rather than
            // another query.
            List<StaffInfo> list = StaffBiz.Instance.FindStaffList();
            
            send = new SendBillDataSource();

            send.TranFlowNo = order.SerialNumber;

            int tmpOrderBillerCode = order.Waiter;
            // If no staff matches order.Waiter, WaiterNo and WaiterName are simply left unset; the
            // bill prints without them.
            StaffInfo tempOrderBiller = list.Find(u => u.StaffId == tmpOrderBillerCode);
            if (tempOrderBiller != null)
            {
                send.WaiterNo = tempOrderBiller.StaffSerial;
                send.WaiterName = tempOrderBiller.StaffName;
            }

            // The cashier on the bill is whoever created the order (CreatedBy), not the waiter.
            int tmpCheckunBillerCode = order.CreatedBy;
            StaffInfo tempCheckunBiller = list.Find(u => u.StaffId == tmpCheckunBillerCode);
            if (tempCheckunBiller != null)
            {
                send.CashierNo = tempCheckunBiller.StaffSerial;
                send.CashierName = tempCheckunBiller.StaffName;
            }

            send.OpenTableTime = order.CreatedOn;
            send.SettleTime = order.BillDate;

            // A DiningTableId of zero or less means the order has no table, so no table lookup is
            // made and BrandNo and TableName stay unset.
            if (order.DiningTableId > 0)
            {
                DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                if (diningTable != null)
                {
                    send.BrandNo = diningTable.TableSerial;
                    send.TableName = diningTable.TableName;
                }
            }

            send.OpenTableNo = order.SerialNumber.ToString();
            // PeopleNum is cast to decimal here because PersonNum is assigned from it this way in
            // this builder.
            send.PersonNum =(decimal)order.PeopleNum;
            send.MerchantName = ServiceContext.Current.Shop.ShopName;
            send.PrintCount = 1;

            // Maps the snack order type to a printed label: dine-in, take-away, delivery, or the
            // fast-food prefix plus the configured return-order text. Any other value gets an
            // empty label.
            switch ((SnackOrderType)order.SnackType)
            {
                case SnackOrderType.Room:
                    send.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    // The chained assignment puts the take-away label into both SnackBillType and
                    // TableName, overwriting any table name set from the dining table above.
                    send.TableName = send.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    send.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    send.SnackBillType = "快餐"+ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    send.SnackBillType = "";
                    break;
            }
            // Self-pickup takes priority over the order-type label: whatever the switch chose,
            // SelfTaken == 1 replaces it with the self-pickup label.
            if (takeout.SelfTaken == 1)
            {
                send.SnackBillType = "自提";
            }
            // Customer details come from two places: the delivery address from the takeout record,
            // and name, phone and remark from the online order.
            send.CustomerAddr = takeout.Address;
            send.CustomerName = onlineOrder.RealName;
            send.CustomerPhone = onlineOrder.Mobile;
            send.CustomerMessage = onlineOrder.UserRemark;

            send.TotalDiscountAmount = order.DiscountAmount;
            send.BillDiscount = order.Discount;

            // POS_COOK_WITH_PRICE decides whether the dish lines returned for the order carry
            // prices.
            bool isPriced = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
            send.ListOrderDish = GetPrintOrderDishList(order.OrderId, isPriced);
            // The order taker is derived from the printed dish lines and the same staff list,
            // rather than from the order itself.
            StaffInfo tempOrderDisher = GetDataSourceOrderDisher(send.ListOrderDish, list);
            if (tempOrderDisher != null)
            {
                send.OrderDisher = tempOrderDisher.StaffSerial;
                send.OrderDisherName = tempOrderDisher.StaffName;
            }

            // This builder prints SourceServiceFee, while the MT, CanDao and Elm builders print
            // order.ServiceFee. Minimum-charge top-up, overtime and other costs are always printed
            // as 0 by every builder.
            send.ServiceCost = order.SourceServiceFee;
            send.FillMinimumChargeCost = 0;
            send.TimeOutCost = 0;
            send.ManualCutMoney = order.ManualCutMoney;
            send.OtherCost = 0;

            send.ConsumptionAmount = order.ConsumptionAmount;
            send.PreferentialAmount = order.PreferentialAmount;
            send.SmallAmount = order.SmallAmount;
            send.ShowPayAmount = order.NeedPayAmount;
            send.ListPaymentPattern = new List<PaymentPatternPrt>();


            send.MemberCardId = order.MemberCardId;
            send.InvoiceMoney = 0;

            // Payment lines are loaded by consumption id; DateTime.MinValue and null are passed
            // for the other two arguments.
            send.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue,null);
            // The consumption record is read here only to supply the points earned on this bill,
            // which are printed inside the member-card block below.
            ConsumptionInfo consumption = ConsumptionBiz.Instance.Get(order.ConsumptionId);
            if (memberCard != null)
            {
                send.VipName = memberCard.MemberName;
                send.VipCardNo = memberCard.MemberCardNo;
                // The member mobile is passed through HideMoblie together with the merchant code
                // before printing, rather than printed as stored.
                send.VipPhone = DALLALIN.RMS.Infrastructure.CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode);
                send.CardTotolScroe = memberCard.TotalScore;
                // Only this builder prints card points and balance; the other three builders print
                // just name, card number and masked phone.
                send.CardScroe = (decimal)consumption.Score;
                send.CardLeftAmount = memberCard.TotalMoney;
            }

            send.TakeoutCreatedOn = takeout.CreatedOn;
            send.TakeoutNo = takeout.ShortOrderNo;
            // Platform 3 is labelled as a phone order, anything else as a WeChat takeout. This
            // label is replaced at the end when a delivery record is found.
            send.TakeoutSource = onlineOrder.OrderPlatform == 3 ? "电话" : "微外卖";
            // Only the date part is compared with Consts.NullDateTime. A matching date prints "as
            // soon as possible"; otherwise the time prints as "MM-dd HH:mm" followed by the booked
            // marker.
            send.ExpectedArrival = takeout.ExpectedArrival.Date == Consts.NullDateTime.Date ? "尽快" : takeout.ExpectedArrival.ToString("MM-dd HH:mm") + "(预订)"; 
            // A self-pickup order gets the in-store pickup marker appended after the arrival text,
            // for example "尽快(到店自提)".
            send.ExpectedArrival += takeout.SelfTaken == 1 ? "(到店自提)" : "";
            // Nested conditional: not self-pickup gives an empty string; self-pickup with
            // SelfTakenMethod 1 gives take-away packing; any other method gives eat-in.
            send.SelfTakenMethod = takeout.SelfTaken == 1 ? takeout.SelfTakenMethod == 1 ? "打包带走" : "店内用餐" : "";
            TakeoutDeliveryInfo delivery = null;
            // Delivery records are keyed by a third-party type plus the online order id as text.
            // Phone orders look under the Tel type and all others under the Wx type.
            if (onlineOrder != null && onlineOrder.OrderPlatform == (int)OlOrderTerminal.PhoneOrder)
            {
                delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.Tel), takeout.OlOrderId.ToString());
            }
            else
            {
                delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.Wx), takeout.OlOrderId.ToString());
            }

            if(delivery!=null)
            {
                // The delivery man is resolved from the same staff list; an unknown DeliveryManId
                // leaves SendManNo and SendManName unset.
                StaffInfo tempDeliveryMan = list.Find(u => u.StaffId == delivery.DeliveryManId);
                if (tempDeliveryMan != null)
                {
                    send.SendManNo = tempDeliveryMan.StaffSerial;
                    send.SendManName = tempDeliveryMan.StaffName;
                }
                // The barcode is "991" plus the delivery id left-padded with zeros to 20 digits.
                // For example, id 42 gives "991" + "00000000000000000042", 23 characters in all.
                send.TakeoutBarCode = "991" + delivery.TakeoutDeliveryId.ToString().PadLeft(20, '0');
                // When a delivery record exists, its ThirdTakeoutType overrides the source label
                // set earlier: 0 is a phone takeout, any other value a WeChat takeout.
                send.TakeoutSource = delivery.ThirdTakeoutType == 0 ? "电话外卖" : "微外卖";
            }
            return send;
        }

        /// <summary>
        /// 美团外卖账单
        /// </summary>
        public SendBillDataSource GetSnackMTSendDataSource(DiningOrderInfo order, MtTakeoutOrderInfo takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource send = null;
            // Same common part as the snack builder, except PersonNum is assigned without a cast
            // and ServiceFee is used instead of SourceServiceFee.
            List<StaffInfo> list = StaffBiz.Instance.FindStaffList();
            send = new SendBillDataSource();

            send.TranFlowNo = order.SerialNumber;

            int tmpOrderBillerCode = order.Waiter;
            StaffInfo tempOrderBiller = list.Find(u => u.StaffId == tmpOrderBillerCode);
            if (tempOrderBiller != null)
            {
                send.WaiterNo = tempOrderBiller.StaffSerial;
                send.WaiterName = tempOrderBiller.StaffName;
            }

            int tmpCheckunBillerCode = order.CreatedBy;
            StaffInfo tempCheckunBiller = list.Find(u => u.StaffId == tmpCheckunBillerCode);
            if (tempCheckunBiller != null)
            {
                send.CashierNo = tempCheckunBiller.StaffSerial;
                send.CashierName = tempCheckunBiller.StaffName;
            }

            send.OpenTableTime = order.CreatedOn;
            send.SettleTime = order.BillDate;

            if (order.DiningTableId > 0)
            {
                DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                if (diningTable != null)
                {
                    send.BrandNo = diningTable.TableSerial;
                    send.TableName = diningTable.TableName;
                }
            }

            send.OpenTableNo = order.SerialNumber.ToString();
            send.PersonNum = order.PeopleNum;
            send.MerchantName = ServiceContext.Current.Shop.ShopName;
            send.PrintCount = 1;

            switch ((SnackOrderType)order.SnackType)
            {
                case SnackOrderType.Room:
                    send.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    send.TableName = send.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    send.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    send.SnackBillType = "快餐" + ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    send.SnackBillType = "";
                    break;
            }
            //判断是否存在防爆单信息（切割地址信息）
            string address = takeout.RecipientAddress.IndexOf("@#") > -1 ? takeout.RecipientAddress.Split("@#")[0] : takeout.RecipientAddress;

            // The address has already been cut at the first "@#" marker. For example, "A@#B"
            // prints as "A", and an address without the marker prints unchanged.
            send.CustomerAddr = address;
            send.CustomerName = takeout.RecipientName;
            send.CustomerPhone = takeout.RecipientPhone;

            send.TotalDiscountAmount = order.DiscountAmount;
            send.BillDiscount = order.Discount;

            bool isPriced = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
            send.ListOrderDish = GetPrintOrderDishList(order.OrderId, isPriced);
            StaffInfo tempOrderDisher = GetDataSourceOrderDisher(send.ListOrderDish, list);
            if (tempOrderDisher != null)
            {
                send.OrderDisher = tempOrderDisher.StaffSerial;
                send.OrderDisherName = tempOrderDisher.StaffName;
            }

            send.ServiceCost = order.ServiceFee;
            send.FillMinimumChargeCost = 0;
            send.TimeOutCost = 0;
            send.ManualCutMoney = order.ManualCutMoney;
            send.OtherCost = 0;

            send.ConsumptionAmount = order.ConsumptionAmount;
            send.PreferentialAmount = order.PreferentialAmount;
            send.SmallAmount = order.SmallAmount;
            send.ShowPayAmount = order.NeedPayAmount;
            send.ListPaymentPattern = new List<PaymentPatternPrt>();

            send.MemberCardId = order.MemberCardId;
            send.InvoiceMoney = 0;

            // Payment lines are loaded the same way as in the other builders. The empty list
            // assigned just above is replaced by this result.
            send.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue, null);
            if (memberCard != null)
            {
                send.VipName = memberCard.MemberName;
                send.VipCardNo = memberCard.MemberCardNo;
                send.VipPhone = DALLALIN.RMS.Infrastructure.CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode);
            }

            string remark = "";

            // FormatCaution combines the caution text, extras, invoice flag and title, and diner
            // count into the customer message. It also returns a separate remark through the out
            // parameter.
            send.CustomerMessage = PrintUnitl.FormatCaution(takeout.Caution, takeout.Extras, takeout.HasInvoiced==1, takeout.InvoiceTitle, takeout.DinnersNumber,out remark);
            // Every "\n" is removed, so the formatted caution prints as a single run of text.
            send.CustomerMessage = send.CustomerMessage.Replace("\n", "");
            if (!string.IsNullOrWhiteSpace(remark))
            {
                // A non-blank remark is printed after the customer phone, separated by ";", rather
                // than in the message.
                send.CustomerPhone = send.CustomerPhone+";"+remark;
            }

            send.TakeoutCreatedOn = takeout.CreatedOn;
            // The short number printed is the platform's daily sequence; the full order id view
            // goes into TakeoutLongNo.
            send.TakeoutNo = takeout.DaySeq.ToString();
            send.TakeoutLongNo = takeout.OrderIdView.ToString();
            send.TakeoutSource = "美团";

            //当为0时，表示“立即送出”；否则表示收单人要求的送餐时间的10位秒级时间戳。
            send.ExpectedArrival = (takeout.DeliveryTime == 0 ? "立即送达" : DateTimeUtil.GetDateTime(takeout.DeliveryTime).ToString("MM-dd HH:mm") + "(预订)")
                                + (takeout.PickType == 1 ? "(到店自取)" : string.Empty);

            // Delivery records for these orders are looked up under the Meituan type, using
            // MtOrderId as text.
            TakeoutDeliveryInfo delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.Meituan), takeout.MtOrderId.ToString());

            if (delivery != null)
            {
                StaffInfo tempDeliveryMan = list.Find(u => u.StaffId == delivery.DeliveryManId);
                if (tempDeliveryMan != null)
                {
                    send.SendManNo = tempDeliveryMan.StaffSerial;
                    send.SendManName = tempDeliveryMan.StaffName;
                }
                // This builder and the CanDao builder both use the "993" prefix; the snack builder
                // uses "991" and the Elm builder "992".
                send.TakeoutBarCode = "993" + delivery.TakeoutDeliveryId.ToString().PadLeft(20, '0');
            }

            // The platform barcode is always computed from MtOrderId, whether or not a delivery
            // record was found.
            send.MeiTuanBarCode = GetMeiTuanBarCodeValue(takeout.MtOrderId.ToString());
            return send;
        }
        
        /// <summary>
        /// 根据美团订单号计算美团条码值
        /// </summary>
        /// <param name="mtOrderId"></param>
        /// <returns></returns>
        private string GetMeiTuanBarCodeValue(string mtOrderId)
        {
            // Converts the numeric order id with ToBigInt and ConvertTo62, reverses the resulting
            // sequence, joins it into one string and prefixes "M".
            string barCode = mtOrderId;
            barCode = "M" + string.Join("", CommonUtil.ConvertTo62(TryConvertUtil.ToBigInt(barCode)).Reverse());
            return barCode;
        }

        /// <summary>
        /// 根据饿了么订单号计算饿了么条码值
        /// </summary>
        /// <param name="elemeOrderId"></param>
        /// <returns></returns>
        private string GetElemeBarCodeValue(string elemeOrderId)
        {
            // Same pattern as the M barcode, but using ConvertTo58 with no reversal and an "E"
            // prefix.
            string barCode = elemeOrderId;
            barCode = "E" + string.Join("", CommonUtil.ConvertTo58(TryConvertUtil.ToBigInt(barCode)));
            return barCode;
        }

        /// <summary>
        /// 餐道外卖账单
        /// </summary>
        public SendBillDataSource GetCanDaoSendDataSource(DiningOrderInfo order, CdTakeoutOrderInfo takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource send = null;
            List<StaffInfo> list = StaffBiz.Instance.FindStaffList();
            send = new SendBillDataSource();

            send.TranFlowNo = order.SerialNumber;

            int tmpOrderBillerCode = order.Waiter;
            StaffInfo tempOrderBiller = list.Find(u => u.StaffId == tmpOrderBillerCode);
            if (tempOrderBiller != null)
            {
                send.WaiterNo = tempOrderBiller.StaffSerial;
                send.WaiterName = tempOrderBiller.StaffName;
            }

            int tmpCheckunBillerCode = order.CreatedBy;
            StaffInfo tempCheckunBiller = list.Find(u => u.StaffId == tmpCheckunBillerCode);
            if (tempCheckunBiller != null)
            {
                send.CashierNo = tempCheckunBiller.StaffSerial;
                send.CashierName = tempCheckunBiller.StaffName;
            }

            send.OpenTableTime = order.CreatedOn;
            send.SettleTime = order.BillDate;

            if (order.DiningTableId > 0)
            {
                DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                if (diningTable != null)
                {
                    send.BrandNo = diningTable.TableSerial;
                    send.TableName = diningTable.TableName;
                }
            }

            send.OpenTableNo = order.SerialNumber.ToString();
            send.PersonNum = order.PeopleNum;
            send.MerchantName = ServiceContext.Current.Shop.ShopName;
            send.PrintCount = 1;

            switch ((SnackOrderType)order.SnackType)
            {
                case SnackOrderType.Room:
                    send.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    send.TableName=send.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    send.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    send.SnackBillType = "快餐" + ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    send.SnackBillType = "";
                    break;
            }
            //判断是否存在防爆单信息（切割地址信息）
            string address = takeout.Address.IndexOf("@#") > -1 ? takeout.Address.Split("@#")[0] : takeout.Address;

            send.CustomerAddr = address;
            send.CustomerName = takeout.Name;
            send.CustomerPhone = takeout.Phone;

            send.TotalDiscountAmount = order.DiscountAmount;
            send.BillDiscount = order.Discount;

            // Discount descriptions are collected here and appended to the customer message later,
            // unless the preferential-printing switch turns them off.
            List<string> discountContent = new List<string>();
            bool isPriced = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
            send.ListOrderDish = GetPrintOrderDishList(order.OrderId, isPriced);
            StaffInfo tempOrderDisher = GetDataSourceOrderDisher(send.ListOrderDish, list);
            if (tempOrderDisher != null)
            {
                send.OrderDisher = tempOrderDisher.StaffSerial;
                send.OrderDisherName = tempOrderDisher.StaffName;
            }

            send.ServiceCost = order.ServiceFee;
            send.FillMinimumChargeCost = 0;
            send.TimeOutCost = 0;
            send.ManualCutMoney = order.ManualCutMoney;
            send.OtherCost = 0;

            send.ConsumptionAmount = order.ConsumptionAmount;
            send.PreferentialAmount = order.PreferentialAmount;
            send.SmallAmount = order.SmallAmount;
            send.ShowPayAmount = order.NeedPayAmount;
            send.ListPaymentPattern = new List<PaymentPatternPrt>();

            send.MemberCardId = order.MemberCardId;
            send.InvoiceMoney = 0;

            send.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue, null);
            if (memberCard != null)
            {
                send.VipName = memberCard.MemberName;
                send.VipCardNo = memberCard.MemberCardNo;
                send.VipPhone = DALLALIN.RMS.Infrastructure.CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode);
            }

            //Discounts不为空时加在备注
            try
            {
                // takeout.Discounts holds JSON for a list of discount entries. Only each entry's
                // content text is kept. Any failure, such as unparsable JSON or a null result
                // making foreach throw, is swallowed and leaves the list empty.
                List<DALLALIN.RMS.DTO.DataModel.CanDao.GetOrderResult.Discount> discounts = SerializerUtil.DeserializeWithJSON<List<DALLALIN.RMS.DTO.DataModel.CanDao.GetOrderResult.Discount>>(takeout.Discounts);
                foreach (var d in discounts)
                {
                    discountContent.Add(d.content);
                }
            }
            catch { }

            //备注
            var userNote = takeout.UserNote ?? string.Empty;
            // Any exception inside this loop is swallowed, so the note keeps whatever removals
            // were made before it was thrown.
            try
            {
                // The note is split on spaces with empty entries removed, so runs of spaces do not
                // produce empty tokens to match against.
                List<string> tepList = userNote.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                for (int i = 0; i < tepList.Count; i++)
                {
                    // When the privacy-number label is found, the label and the token after it are
                    // both removed, and i++ skips that token. For tokens [A, label, B, C], both
                    // the label and B are removed and C is next.
                    if (tepList[i] == "收餐人隐私号")
                    {
                        // string.Replace removes every occurrence of the token anywhere in the
                        // note, not only the one at this position.
                        userNote = userNote.Replace(tepList[i], "");
                        userNote = userNote.Replace(tepList[i + 1], "");
                        i++;
                    }
                    else if (tepList[i].Contains("****"))
                    {
                        userNote = userNote.Replace(tepList[i], "");
                    }
                }
            }
            catch { }
            // A null note is read as an empty note before it reaches the try.
            send.CustomerMessage = userNote.Trim();

            // Discount lines are added only when TakeoutPrintNoPreferential returns false. They
            // are joined with "\r\n", and nothing is added when the joined text is blank.
            if (!new SystemKeyValueCollect().TakeoutPrintNoPreferential())
            {
                string strDes = string.Join("\r\n", discountContent);
                if (!string.IsNullOrWhiteSpace(strDes))
                {
                    send.CustomerMessage = send.CustomerMessage + "\r\n" + strDes;
                }
            }

            // IsInvoice == 1 adds an invoice-required line, plus a title line when a title is
            // present.
            if (takeout.IsInvoice == 1)
            {
                send.CustomerMessage += "\r\n需要发票";
                if (!string.IsNullOrWhiteSpace(takeout.Invoice))
                {
                    send.CustomerMessage = send.CustomerMessage + "\r\n抬头:" + takeout.Invoice;
                }
            }

            send.TakeoutCreatedOn = takeout.CreatedOn;
            send.TakeoutNo = takeout.Sn;
            send.TakeoutLongNo = takeout.ExtId;
            // The source label is the description of the CanDaoFromTypeEnum value that FromType is
            // cast to.
            send.TakeoutSource = ((CanDaoFromTypeEnum)takeout.FromType).GetDescription();

            // The default text is the full send time followed by the booked marker. SendType 1
            // replaces it with "deliver now". SendType 2 or 3 appends the pickup or in-store
            // dining marker to the booked text.
            string expectedArrival = takeout.SendTime.ToString("yyyy-MM-dd HH:mm:ss") + "(预订)";
            if (takeout.SendType == 1)
            {
                expectedArrival = "立即送达";
            }
            if (takeout.SendType == 2)
            {
                expectedArrival += "(到店自取)";
            }
            else if (takeout.SendType == 3)
            {
                expectedArrival += "(到店堂食)";
            }

            send.ExpectedArrival = expectedArrival;

            TakeoutDeliveryInfo delivery = null;
            // FromType 20 maps to the CdElem delivery type and an E barcode built from ExtId.
            // FromType 21 or 31 maps to CdMeituan and an M barcode from ExtId. Every other
            // FromType uses the plain Cd type and gets no platform barcode.
            if (takeout.FromType == 20)
            {
                delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.CdElem), takeout.OrderId.ToString());
                send.ElemeBarCode = GetElemeBarCodeValue(takeout.ExtId.ToString());
            }
            else if (takeout.FromType == 21 || takeout.FromType == 31)
            {
                delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.CdMeituan), takeout.OrderId.ToString());
                send.MeiTuanBarCode = GetMeiTuanBarCodeValue(takeout.ExtId.ToString());
            }
            else
            {
                delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.Cd), takeout.OrderId.ToString());
            }

            // Unlike the other builders, this one sets no delivery man from the delivery record;
            // only the barcode is taken from it.
            if (delivery != null)
            {
                send.TakeoutBarCode = "993" + delivery.TakeoutDeliveryId.ToString().PadLeft(20, '0');
            }
            return send;
        }

        /// <summary>
        /// 饿了么外卖账单
        /// </summary>
        public SendBillDataSource GetSnackElmSendDataSource(DiningOrderInfo order, ElmOrderViewModel takeout, MemberCardViewModel memberCard)
        {
            SendBillDataSource send = null;
            List<StaffInfo> list = StaffBiz.Instance.FindStaffList();
            send = new SendBillDataSource();

            send.TranFlowNo = order.SerialNumber;

            int tmpOrderBillerCode = order.Waiter;
            StaffInfo tempOrderBiller = list.Find(u => u.StaffId == tmpOrderBillerCode);
            if (tempOrderBiller != null)
            {
                send.WaiterNo = tempOrderBiller.StaffSerial;
                send.WaiterName = tempOrderBiller.StaffName;
            }

            int tmpCheckunBillerCode = order.CreatedBy;
            StaffInfo tempCheckunBiller = list.Find(u => u.StaffId == tmpCheckunBillerCode);
            if (tempCheckunBiller != null)
            {
                send.CashierNo = tempCheckunBiller.StaffSerial;
                send.CashierName = tempCheckunBiller.StaffName;
            }

            send.OpenTableTime = order.CreatedOn;
            send.SettleTime = order.BillDate;

            if (order.DiningTableId > 0)
            {
                DiningTableInfo diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                if (diningTable != null)
                {
                    send.BrandNo = diningTable.TableSerial;
                    send.TableName = diningTable.TableName;
                }
            }

            send.OpenTableNo = order.SerialNumber.ToString();
            send.PersonNum = order.PeopleNum;
            send.MerchantName = ServiceContext.Current.Shop.ShopName;
            send.PrintCount = 1;

            switch ((SnackOrderType)order.SnackType)
            {
                case SnackOrderType.Room:
                    send.SnackBillType = "堂食";
                    break;
                case SnackOrderType.CustomerTake:
                    send.TableName = send.SnackBillType = "外带";
                    break;
                case SnackOrderType.Send:
                    send.SnackBillType = "送餐";
                    break;
                case SnackOrderType.ReturnOrder:
                    send.SnackBillType = "快餐" + ROMConfig.ReturnOrderDescption;
                    break;
                default:
                    send.SnackBillType = "";
                    break;
            }



            send.CustomerAddr = takeout.Order.Address;
            send.CustomerName = takeout.Order.Consignee;
            // Only the first phone in PhoneList is printed. A null or empty list prints an empty
            // phone.
            send.CustomerPhone = takeout.PhoneList != null && takeout.PhoneList.Count > 0 ? takeout.PhoneList[0] : string.Empty;

            send.TotalDiscountAmount = order.DiscountAmount;
            send.BillDiscount = order.Discount;

            List<string> discountContent = new List<string>();
            bool isPriced = Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE;
            send.ListOrderDish = GetPrintOrderDishList(order.OrderId, isPriced);
            StaffInfo tempOrderDisher = GetDataSourceOrderDisher(send.ListOrderDish, list);
            if (tempOrderDisher != null)
            {
                send.OrderDisher = tempOrderDisher.StaffSerial;
                send.OrderDisherName = tempOrderDisher.StaffName;
            }

            send.ServiceCost = order.ServiceFee;
            send.FillMinimumChargeCost = 0;
            send.TimeOutCost = 0;
            send.ManualCutMoney = order.ManualCutMoney;
            send.OtherCost = 0;

            send.ConsumptionAmount = order.ConsumptionAmount;
            send.PreferentialAmount = order.PreferentialAmount;
            send.SmallAmount = order.SmallAmount;
            send.ShowPayAmount = order.NeedPayAmount;
            send.ListPaymentPattern = new List<PaymentPatternPrt>();

            send.MemberCardId = order.MemberCardId;
            send.InvoiceMoney = 0;

            send.ListPaymentPattern = GetPrtPaymentPatternList(order.ConsumptionId, DateTime.MinValue, null);
            if (memberCard != null)
            {
                send.VipName = memberCard.MemberName;
                send.VipCardNo = memberCard.MemberCardNo;
                send.VipPhone = DALLALIN.RMS.Infrastructure.CommonUtil.HideMoblie(memberCard.Mobile, ShopConfig.Instance.MerchantCode);
            }

            //OrderActivities不为空时加在备注
            try
            {
                // Each order activity becomes a line of its name followed by its amount, formatted
                // by ToFixedStr with 2. Any exception, including a null activity list, is
                // swallowed and leaves discountContent as filled so far.
                foreach (OActivity d in takeout.OrderActivities)
                {
                    var content = string.Format("{0}(金额:{1})", d.name, CommonUtil.ToFixedStr(d.amount, 2));
                    discountContent.Add(content);
                }
            }
            catch { }

            //备注
            send.CustomerMessage = takeout.Order.Description;

            // Activity lines are appended with "\r\n" unless TakeoutPrintNoPreferential returns
            // true, as in the CanDao builder.
            if (!new SystemKeyValueCollect().TakeoutPrintNoPreferential())
            {
                string strDes = string.Join("\r\n", discountContent);
                if (!string.IsNullOrWhiteSpace(strDes))
                {
                    send.CustomerMessage = send.CustomerMessage + "\r\n" + strDes;
                }
            }

            // Invoiced == 1 adds an invoice-required line, then the title when present. The
            // taxpayer id is printed only when a title was printed as well.
            if (takeout.Order.Invoiced == 1)
            {
                send.CustomerMessage += "\r\n需要发票";
                if (!string.IsNullOrWhiteSpace(takeout.Order.Invoice))
                {
                    send.CustomerMessage = send.CustomerMessage + "\r\n抬头:" + takeout.Order.Invoice;
                    if (!string.IsNullOrWhiteSpace(takeout.Order.TaxpayerId))
                    {
                        //添加纳税人识别号
                        send.CustomerMessage = send.CustomerMessage + "(税号:" + takeout.Order.TaxpayerId + ")";
                    }
                    
                }
            }

            send.TakeoutCreatedOn = takeout.Order.CreatedOn;
            send.TakeoutNo = takeout.Order.DaySn.ToString();
            send.TakeoutLongNo = takeout.Order.Id;
            send.TakeoutSource = "饿了么";

            // Prints "deliver now" unless the order is booked (Book == 1) and DeliverTime is not
            // DateTime.MinValue. In that case it prints the delivery time as "MM-dd HH:mm" with
            // the booked marker.
            string expectedArrival = "立即送达";
            if (takeout.Order.Book == 1 && takeout.Order.DeliverTime != DateTime.MinValue)
            {
                expectedArrival = takeout.Order.DeliverTime.ToString("MM-dd HH:mm") + "(预订)";
            }

            send.ExpectedArrival = expectedArrival;

            // The delivery record is keyed by the Elem type and the order Id as text.
            TakeoutDeliveryInfo delivery = TakeoutDeliveryBiz.Instance.GetByThirdId(Convert.ToInt32(DevliveryThirdTakeoutType.Elem), takeout.Order.Id);

            if (delivery != null)
            {
                StaffInfo tempDeliveryMan = list.Find(u => u.StaffId == delivery.DeliveryManId);
                if (tempDeliveryMan != null)
                {
                    send.SendManNo = tempDeliveryMan.StaffSerial;
                    send.SendManName = tempDeliveryMan.StaffName;
                }
                // For example, delivery id 7 gives "992" + nineteen zeros + "7".
                send.TakeoutBarCode = "992" + delivery.TakeoutDeliveryId.ToString().PadLeft(20, '0');
            }

            // The E barcode is computed from the same order Id whether or not a delivery record
            // exists.
            send.ElemeBarCode = GetElemeBarCodeValue(takeout.Order.Id);
            return send;
        }
        #endregion
    }
}
