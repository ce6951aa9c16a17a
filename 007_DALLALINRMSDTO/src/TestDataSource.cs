/*
 * Builds fixed sample data objects for the printable document templates: cash and delivery
 * receipts, dish transfer slips, deposit, recharge and wine storage vouchers, kitchen and table
 * bills, table swap and merge slips, bookings, shift hand-over and daily summary reports. Each
 * public Get…Source method creates a new object on every call and fills it with literal values and
 * current-time stamps, so two calls never share an object graph. Nested rows come from the helper
 * builders near the end (dish list, payment list, shift pattern, department and Drp… line lists),
 * and each of those also allocates fresh lists per call, so the same sample rows reappear in
 * several sources without being shared. FillNullProperty stands apart from the builders: it walks
 * a data source's public properties by reflection and writes placeholder values into those that
 * read back as null. The class holds no fields, so no call depends on an earlier one or on call
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// All members are static and the class declares no fields, so every method can be called
    /// without an instance and its results depend only on the literals below and the clock.
    /// </summary>
    public class TestDataSource
    {
        #region 收银凭证模版数据源
        /// <summary>
        /// 收银凭证模版数据源
        /// </summary>
        /// <returns></returns>
        public static CashDataSource GetCashDataTestSource()
        {
            // Fills the cash receipt sample in blocks: transaction and staff identity, table and
            // opening details, the dish list, money amounts, member card data, the two payment
            // lists, invoice and QR fields, and finally the timed-charge block.
            CashDataSource cashDataSource = new CashDataSource();
            cashDataSource.TranFlowNo = "20120601000001";
            cashDataSource.WaiterNo = "1001";
            cashDataSource.WaiterName = "王秀丽";
            cashDataSource.CashierNo = "1000";
            cashDataSource.CashierName = "李丽萍";

            cashDataSource.OrderDisher = "1005";
            cashDataSource.OrderDisherName = "张云峰";
            // Opening and settle times each read DateTime.Now on their own, so they can differ by
            // a few ticks and change on every call; templates comparing them should not expect a
            // fixed duration.
            cashDataSource.OpenTableTime = DateTime.Now;
            cashDataSource.SettleTime = DateTime.Now;
            cashDataSource.TableName = "桌0088";
            cashDataSource.TableCardNo = "台23";
            cashDataSource.OpenTableNo = "20130201";
            cashDataSource.PersonNum = 10;
            cashDataSource.SerialNo = "168";
            cashDataSource.BrandNo = "牌08";
            cashDataSource.BillCount = 1;
            cashDataSource.RepaymentStatus = "反结账";
            cashDataSource.TimeChargeOfferNameForHead = "测试计时方案名称";

            // GetOrderDishList builds its three dish rows anew on each call, so this receipt's
            // rows are separate objects from those of any other sample source.
            cashDataSource.ListOrderDish = GetOrderDishList();
            // The literal is a double converted to decimal; that conversion keeps at most fifteen
            // significant digits, so short values like this one arrive as the exact decimal
            // written.
            cashDataSource.ServiceCost = (decimal)82.88;
            cashDataSource.FillMinimumChargeCost = (decimal)84.88;
            cashDataSource.OtherCost = (decimal)28.88;
            cashDataSource.OtherPreferentialAmount = (decimal)1.88;
            cashDataSource.ConsumptionAmount = (decimal)60.8;
            cashDataSource.FreeServiceAmount = (decimal)8.8;
            cashDataSource.FreeMinAmount = (decimal)1.8;
            cashDataSource.SmallAmount = (decimal)8.88;
            cashDataSource.BookMoney = (decimal)0.99;
            cashDataSource.BookMoneyRefund = (decimal)0.26;
            cashDataSource.SaleIncomeSum = (decimal)35.38;
            cashDataSource.ConsumeSelfMoney = (decimal)12.34;
            cashDataSource.ConsumeGiveMoney = (decimal)3.72;
            cashDataSource.ShowPayAmount = (decimal)88.88;
            cashDataSource.SpecialDishSumConsumption = (decimal)15.23;
            cashDataSource.ReceivedAmount = (decimal)66.66;
            cashDataSource.TotalObligationAmount = (decimal)77.77;
            // The change amount and prefix set here are replaced by the later assignments in the
            // invoice block, so the returned object carries 20 and the shorter prefix, not these
            // values.
            cashDataSource.PaymentChangeMoney = (decimal)8.8;
            cashDataSource.PaymentChangePrefix = "人民币找零";

            cashDataSource.VipName = "张甜甜";
            cashDataSource.CardPreferentialRemark = "会员价";
            cashDataSource.CardTicketCanUsedCount = (decimal)88;
            cashDataSource.VipCardNo = "88800001";
            // The member phone is stored already masked, so no masking step runs on it here.
            cashDataSource.VipPhone = "150****4456";
            cashDataSource.CardScroe = (decimal)10;
            cashDataSource.CardTotolScroe = (decimal)888;
            cashDataSource.CardLeftAmount = (decimal)235.5;
            cashDataSource.Picture = null;
            // The prepared and actual payment lists come from two separate calls, so each holds
            // its own single payment row and editing one leaves the other untouched.
            cashDataSource.ListPreparePaymentPattern = GetPaymentInfoList();
            cashDataSource.ListPaymentPattern = GetPaymentInfoList();
            cashDataSource.PrintCount = 1;
            // Print time is read from RMSDateTime.Now, while the opening and settle times above
            // come from DateTime.Now.
            cashDataSource.PrintTime = RMSDateTime.Now;

            cashDataSource.InvoiceMoney = (decimal)8888;
            cashDataSource.Taxes = (decimal)1.1;
            // These two assignments run after the earlier change fields, so they decide the final
            // prefix and change amount of the returned receipt.
            cashDataSource.PaymentChangePrefix = "人民币";
            cashDataSource.PaymentChangeMoney = 20;
            cashDataSource.WxPayQRCode = "http://www.demo-restaurant.example/";
            cashDataSource.FPQRCode = "http://www.baidu.com/";
            // Holds two comma-separated numeric strings exactly as written; nothing here parses or
            // validates the pair.
            cashDataSource.SnackDepositQrCode = "88888,888888";

            cashDataSource.TicketExchangeNum = (decimal)88;
            // A timed-charge discount of 100 paired with a discount amount of 0 and equal pay and
            // total amounts (200 each) keeps the timed block internally consistent: nothing is
            // deducted.
            cashDataSource.TimeChargeDiscount = 100;
            cashDataSource.TimeChargeDiscountAmount = 0M;
            cashDataSource.TimeChargePayAmount = (decimal)200;
            cashDataSource.TimeChargeTotalAmount = (decimal)200;
            // One timed-charge row spanning 60 minutes whose before- and after-discount amounts
            // are both 100 and whose item discount is 100, so the row shows no reduction.
            cashDataSource.TimeChargeItems = new List<TimeChargeAmountItem> {
                new TimeChargeAmountItem(){
                    AfterDiscountAmount = 100,BeforeDiscountAmount = 100,TimeChargeItemDiscount = 100,TimeMinutes = 60,TimeSpan = "20:00-21:00",UnitOfAmount =100,TimeChargeOfferName = "测试计时方案1"
                }
            };

            cashDataSource.TimeSpanName = "晚市";

            return cashDataSource;
        }

        #endregion

        #region 送菜单模版数据源
        /// <summary>
        /// 送菜单模版数据源
        /// </summary>
        /// <returns></returns>
        public static SendBillDataSource GetSendBillDataTestSource()
        {
            // Delivery slip sample; it reuses the staff, table and member literals of the cash
            // sample and adds customer address and message, a delivery person and three platform
            // bar codes.
            SendBillDataSource sendBillDataSource = new SendBillDataSource();
            sendBillDataSource.TranFlowNo = "20120601000001";
            sendBillDataSource.WaiterNo = "1001";
            sendBillDataSource.WaiterName = "王秀丽";
            sendBillDataSource.CashierNo = "1000";
            sendBillDataSource.CashierName = "李丽萍";
            sendBillDataSource.OpenTableTime = DateTime.Now;
            sendBillDataSource.SettleTime = DateTime.Now;
            sendBillDataSource.TableName = "桌0088";
            sendBillDataSource.OpenTableNo = "20130201";
            sendBillDataSource.PersonNum = 10;
            sendBillDataSource.CustomerAddr = "深圳市南山区";
            sendBillDataSource.CustomerName = "欧阳";
            sendBillDataSource.CustomerPhone = "16816868688";
            sendBillDataSource.BrandNo = "牌08";

            sendBillDataSource.CustomerMessage = "请送饮料，谢谢！";
            sendBillDataSource.SnackBillType = "外卖";
            sendBillDataSource.OrderDisher = "1005";
            sendBillDataSource.OrderDisherName = "张云峰";
            sendBillDataSource.SendManNo = "1004";
            sendBillDataSource.SendManName = "王小再";
            sendBillDataSource.ListOrderDish = GetOrderDishList();
            // Service, minimum-charge, timeout and other costs all get 88.88, so a template cannot
            // tell these four fields apart by value.
            sendBillDataSource.ServiceCost = (decimal)88.88;
            sendBillDataSource.FillMinimumChargeCost = (decimal)88.88;
            sendBillDataSource.TimeOutCost = (decimal)88.88;
            sendBillDataSource.OtherCost = (decimal)88.88;
            sendBillDataSource.ConsumptionAmount = (decimal)80.8;
            sendBillDataSource.FreeAmount = (decimal)8.8;
            sendBillDataSource.SmallAmount = (decimal)88.88;
            sendBillDataSource.BookMoney = (decimal)0.99;
            sendBillDataSource.BookMoneyRefund = (decimal)0.26;
            sendBillDataSource.ShowPayAmount = (decimal)88.88;

            sendBillDataSource.VipName = "张甜甜";
            sendBillDataSource.VipCardNo = "88800001";
            sendBillDataSource.VipPhone = "150****4456";
            sendBillDataSource.CardScroe = (decimal)10;
            sendBillDataSource.CardTotolScroe = (decimal)888;
            sendBillDataSource.CardLeftAmount = (decimal)235.5;
            sendBillDataSource.Picture = null;
            // A fresh payment list with one cash row, built independently of the cash receipt's
            // lists.
            sendBillDataSource.ListPaymentPattern = GetPaymentInfoList();
            sendBillDataSource.PrintCount = 1;
            sendBillDataSource.InvoiceMoney = (decimal)8888;
            // All three bar code fields receive the same string, so whichever one a template
            // prints, the code is identical.
            sendBillDataSource.TakeoutBarCode = "991000000001";
            sendBillDataSource.MeiTuanBarCode = "991000000001";
            sendBillDataSource.ElemeBarCode = "991000000001";
            
            return sendBillDataSource;
        }

        #endregion

        #region 转菜单模版数据源
        /// <summary>
        /// 转菜单模版数据源
        /// </summary>
        /// <returns></returns>
        public static CrossDishBillDataSource GetCrossDishDataTestSource()
        {
            // Dish transfer slip sample; no dish list is assigned, so that property keeps whatever
            // default the class gives it.
            CrossDishBillDataSource crossDishBillDataSource = new CrossDishBillDataSource();
            crossDishBillDataSource.Operator = "1006";
            crossDishBillDataSource.OperatorName = "欧阳国";
            crossDishBillDataSource.OrderDisher = "1008";
            crossDishBillDataSource.OrderDisherName = "李志新";
            crossDishBillDataSource.WaiterNo = "1001";
            crossDishBillDataSource.WaiterName = "王秀丽";

            crossDishBillDataSource.OpenTableTime = DateTime.Now;
            crossDishBillDataSource.OrderDishTime = DateTime.Now;
            crossDishBillDataSource.TableName = "桌88888";
            crossDishBillDataSource.TableCardNo = "台88";
            crossDishBillDataSource.OpenTableNo = "20130201";
            crossDishBillDataSource.PersonNum = 10;
            crossDishBillDataSource.BrandNo = "88";
            // An empty string rather than null, so FillNullProperty would leave this title as is,
            // since it only replaces null values.
            crossDishBillDataSource.ExtendTitle = string.Empty;
            crossDishBillDataSource.SerialNo = "888";
            // Marks this slip as transfer 3 of 8 dishes; the values are set independently and
            // nothing here checks that the serial stays within the total.
            crossDishBillDataSource.CrossDishSerial = 3;
            crossDishBillDataSource.CrossTime = RMSDateTime.Now;
            crossDishBillDataSource.CrossTotalDishCount = 8;
            crossDishBillDataSource.ElapsedTime = 14;

            crossDishBillDataSource.CustomerAddr = "深圳市南山区";
            crossDishBillDataSource.CustomerName = "欧阳";
            crossDishBillDataSource.CustomerPhone = "16816868688";
            crossDishBillDataSource.CustomerMessage = "少辣";
            crossDishBillDataSource.OrderIsAddDish = "加菜";

            crossDishBillDataSource.OperatorPersonNo = "1009";
            crossDishBillDataSource.OperatorPersonName = "李爱国";
            // Bar code and QR code carry the same string.
            crossDishBillDataSource.CrossDishBarCode = "091";
            crossDishBillDataSource.CrossDishQRCode = "091";
            return crossDishBillDataSource;
        }

        #endregion

        #region 押金凭证模版数据源
        /// <summary>
        /// 押金凭证模版数据源
        /// </summary>
        /// <returns></returns>
        public static DepositDataSource GetDepositTestDataSouce()
        {
            // Deposit voucher sample built in a single object initializer; the opening time and
            // operator time read the clock separately.
            return new DepositDataSource
            {
                Title = "押金凭证",
                OperatorPersonName = "张三",
                OperatorPersonNo = "01",
                OperatorTime = DateTime.Now,
                OpenTableTime = DateTime.Now,
                MerchantName = "示例餐厅",
                PrintCount = 1,
                TableName = "A01",
                PersonNum = 5,
                CustomerName = "李四",
                Telephone = "13888888888",
                Payments = new List<DepositPaymentData>{
                    new DepositPaymentData{
                        // Two payment rows of 100 each under different payment names, each stamped
                        // with its own DateTime.Now read.
                        PayAmount = 100,
                        PaymentName = "人民币",
                        PayTime = DateTime.Now
                    },
                    new DepositPaymentData{
                        PayAmount = 100,
                        PaymentName = "微信",
                        PayTime = DateTime.Now
                    }
                },
                DepositRemark = "交押金"
            };
        }

        #endregion

        #region 转账单模版数据源
        /// <summary>
        /// 转账单模版数据源
        /// </summary>
        /// <returns></returns>
        public static HuangOrderBillDataSource GetHuangOrderDataSouce()
        {
            // Transfer bill sample of the HuangOrderBillDataSource type, with table details, a
            // consumption total and a dish count.
            HuangOrderBillDataSource huangOrderBillDataSource = new HuangOrderBillDataSource();
            huangOrderBillDataSource.OrderDisher = "0008";
            huangOrderBillDataSource.OrderDisherName = "李丽芬";
            huangOrderBillDataSource.Operator = "1006";
            huangOrderBillDataSource.OperatorName = "欧阳国";
            huangOrderBillDataSource.OperatorPersonNo = "1002";
            huangOrderBillDataSource.OperatorPersonName = "杨过";
            huangOrderBillDataSource.WaiterNo = "1001";
            huangOrderBillDataSource.WaiterName = "王秀丽";
            huangOrderBillDataSource.OpenTableTime = DateTime.Now;

            huangOrderBillDataSource.TableName = "桌88888";
            huangOrderBillDataSource.TableCardNo = "台88";
            huangOrderBillDataSource.OpenTableNo = "20290201";
            huangOrderBillDataSource.PersonNum = 10;
            huangOrderBillDataSource.BrandNo = "88";
            // The consumption amount and the all-dish amount are the same 8888.88, alongside a
            // dish count of 8.
            huangOrderBillDataSource.ConsumptionAmount = (decimal)8888.88;
            huangOrderBillDataSource.ConsumptionAmountAllDish = (decimal)8888.88;
            huangOrderBillDataSource.AllDishSumCount = 8;
            // These reassign the operator person number and name set near the top, so the returned
            // object carries these later values and changing the earlier pair has no visible
            // effect.
            huangOrderBillDataSource.OperatorPersonNo = "1009";
            huangOrderBillDataSource.OperatorPersonName = "李爱国";
            return huangOrderBillDataSource;
        }

        #endregion

        #region 新存酒凭证模版数据源
        /// <summary>
        /// 新存酒凭证模版数据源
        /// </summary>
        /// <returns></returns>
        public static WineStoreFetchDataSource GetWineFetchDataTestSource()
        {
            // Wine fetch voucher sample; the header FetchNum of 2 matches the two detail rows
            // fetching 1 each.
            return new WineStoreFetchDataSource
            {
                CustomerName = "张三",
                Title = "取酒单",
                SerialNo = "QJ2018050588888",
                WineStoreRemark = "说明",
                Operator = "0000",
                OperatorName = "系统管理员",
                OperatorTime = DateTime.Now,
                FetchNum = 2,
                Details = new List<WineStoreFetchDetail>
                {
                    new WineStoreFetchDetail
                    {
                        // Each detail row keeps its own arithmetic: saved 5, fetched 1, left 4, so
                        // 5 − 1 = 4; the access price is zero for both rows.
                        WSFDishName = "红酒",
                        WSFAccessPrice = 0.00M,
                        WSFFetchNum = 1.00M,
                        WSFLeftNum = 4.00M,
                        WSFPositionSerial = "001",
                        WSFPositionName = "A1",
                        WSFRemark = "说明",
                        WSFSaveNum = 5,
                        WSFUnitName = "支",
                        WSFHasFetchNum = 1.00M
                    },
                    new WineStoreFetchDetail
                    {
                        WSFDishName = "白酒",
                        WSFAccessPrice = 0.00M,
                        WSFFetchNum = 1.00M,
                        WSFLeftNum = 4.00M,
                        WSFPositionSerial = "002",
                        WSFPositionName = "A2",
                        WSFRemark = "说明",
                        WSFSaveNum = 5,
                        WSFUnitName = "支",
                        WSFHasFetchNum = 1.00M
                    }
                }
            };
        }

        #endregion

        #region 充值单模版数据源
        /// <summary>
        /// 充值单模版数据源
        /// </summary>
        /// <returns></returns>
        public static RechargeDataSource GetRechargeTestDataSource()
        {
            // Recharge voucher sample; recharge, bonus money, bonus score, cost and total recharge
            // are independent literals, and no sum between them is computed here.
            return new RechargeDataSource
            {
                TranFlowNo = "201308888888",
                ReTranFlowNo = "201308888168",
                Operator = "1006",
                OperatorName = "欧阳国",
                OperatorTime = DateTime.Now,
                DRechargeMoney = 88,
                DPresentMoney = (decimal)0.88,
                DPresentScore = 99,
                DCostMoney = 20,
                ListPaymentPattern = GetPaymentInfoList(),
                VipName = "张甜甜",
                VipCardNo = "88800001",
                VipPhone = "150****4456",
                CardScroe = 88,
                CardTotolScroe = 88,
                CardLeftAmount = 88,
                InvoiceMoney = 8888,
                TotalRechargeMoney = 9999
            };
        }

        #endregion

        #region 存酒单模版数据源
        /// <summary>
        /// 存酒单模版数据源
        /// </summary>
        /// <returns></returns>
        public static WineStoreSaveDataSource GetWineStoreSaveDataTestSource()
        {
            // Wine save voucher sample whose header counts equal the detail sums: saved 5 + 5 =
            // 10, fetched 0 + 1 = 1, left 5 + 4 = 9. ExpireDate is a plain string, not a DateTime.
            return new WineStoreSaveDataSource
            {
                CustomerPhone = "13888888888",
                CustomerName = "张三",
                Title = "存酒单",
                SerialNo = "CJ2018050588888",
                ExpireDate = "2028-01-01",
                WineStoreRemark = "说明",
                Operator = "0000",
                OperatorName = "系统管理员",
                OperatorTime = DateTime.Now,
                SaveNum = 10,
                FetchNum = 1,
                LeftNum = 9,
                Details = new List<WineStoreSaveDetail>
                {
                    new WineStoreSaveDetail
                    {
                        // The first row has nothing fetched yet (5 saved, 5 left); the second has
                        // one fetched (5 saved, 4 left).
                        WSSDishName = "红酒",
                        WSSAccessPrice = 0.00M,
                        WSSFetchNum = 0.00M,
                        WSSLeftNum = 5.00M,
                        WSSPositionSerial = "001",
                        WSSPositionName = "A1",
                        WSSRemark = "说明",
                        WSSSaveNum = 5,
                        WSSUnitName = "支"
                    },
                    new WineStoreSaveDetail
                    {
                        WSSDishName = "白酒",
                        WSSAccessPrice = 0.00M,
                        WSSFetchNum = 1.00M,
                        WSSLeftNum = 4.00M,
                        WSSPositionSerial = "002",
                        WSSPositionName = "A2",
                        WSSRemark = "说明",
                        WSSSaveNum = 5,
                        WSSUnitName = "支"
                    }
                }
            };
        }
        #endregion

        #region 餐桌二维码数据源
        /// <summary>
        /// 餐桌二维码模版数据源
        /// </summary>
        /// <returns></returns>
        public static TagDataSource GetTagDataTestSource()
        {
            // Table tag sample; the local is named tableBillDataSource but holds a TagDataSource.
            TagDataSource tableBillDataSource = new TagDataSource();
            tableBillDataSource.SerialNo = "2014010190000088";
            tableBillDataSource.CashierNo = "1000";
            tableBillDataSource.CashierName = "李丽萍";
            tableBillDataSource.SettleTime = DateTime.Now;
            tableBillDataSource.TableName = "桌0088";
            tableBillDataSource.BrandNo = "牌08";

            tableBillDataSource.PrintCount = 1;
            tableBillDataSource.SnackBillType = "快餐";
            // Marks the tag as dish 2 of 3; the two numbers are set independently of the single
            // dish kept below.
            tableBillDataSource.DishSerialNo = 2;
            tableBillDataSource.DishTotalCount = 3;
            // Take(1) keeps only the first of the three sample dishes, the one with order number
            // "1", and ToList copies it into a new list.
            tableBillDataSource.ListOrderDish = GetOrderDishList().Take(1).ToList();
            // The dictionary gets one entry keyed by a default GroupOrderDish whose value is the
            // same list instance as ListOrderDish, so a change made through either property is
            // seen through the other. A second Add with an equal key would throw.
            tableBillDataSource.DicOrderDish = new Dictionary<GroupOrderDish, List<OrderDish>>();
            tableBillDataSource.DicOrderDish.Add(new GroupOrderDish(), tableBillDataSource.ListOrderDish);
            return tableBillDataSource;
        }

        #endregion

        #region 厨房单模版数据源
        /// <summary>
        /// 厨房单模版数据源
        /// </summary>
        /// <returns></returns>
        public static TableBillDataSource GetTableBillDataTestSource()
        {
            // Kitchen bill sample with table, bar code and member QR fields plus consumption
            // totals.
            TableBillDataSource tableBillDataSource = new TableBillDataSource();
            tableBillDataSource.OrderDisher = "0008";
            tableBillDataSource.OrderDisherName = "李丽芬";
            tableBillDataSource.Operator = "1006";
            tableBillDataSource.OperatorName = "欧阳国";
            tableBillDataSource.OperatorPersonNo = "1002";
            tableBillDataSource.OperatorPersonName = "杨过";
            tableBillDataSource.WaiterNo = "1001";
            tableBillDataSource.WaiterName = "王秀丽";
            tableBillDataSource.OpenTableTime = DateTime.Now;

            tableBillDataSource.TableName = "桌88888";
            tableBillDataSource.TableCardNo = "台88";
            tableBillDataSource.OpenTableNo = "20130201";
            tableBillDataSource.PersonNum = 10;
            tableBillDataSource.BrandNo = "88";
            // The table bar code and the member QR value are plain strings; nothing here encodes
            // them.
            tableBillDataSource.TableBarcode = "2014082200000015";
            tableBillDataSource.QRCodeBeMember = "http://www.demo-restaurant.example/";
            tableBillDataSource.ConsumptionAmount = (decimal)8888.88;
            tableBillDataSource.ConsumptionAmountAllDish = (decimal)8888.88;
            tableBillDataSource.AllDishSumCount = 8;
            // These replace the operator person number and name assigned at the top of the method;
            // only these later values reach the returned object.
            tableBillDataSource.OperatorPersonNo = "1009";
            tableBillDataSource.OperatorPersonName = "李爱国";
            return tableBillDataSource;
        }

        #endregion

        #region 餐桌账单模版数据源
        /// <summary>
        /// 餐桌账单模版数据源
        /// </summary>
        /// <returns></returns>
        public static TotalBillDataSource GetTotalBillDataTestSource()
        {
            // Table bill sample of the TotalBillDataSource type; the local name is reused from the
            // kitchen bill builder.
            TotalBillDataSource tableBillDataSource = new TotalBillDataSource();
            tableBillDataSource.Operator = "1006";
            tableBillDataSource.OperatorName = "欧阳国";
            tableBillDataSource.OrderDisher = "1008";
            tableBillDataSource.OrderDisherName = "李志新";
            tableBillDataSource.WaiterNo = "1001";
            tableBillDataSource.WaiterName = "王秀丽";

            tableBillDataSource.OpenTableTime = DateTime.Now;
            tableBillDataSource.OrderDishTime = DateTime.Now;
            tableBillDataSource.TableName = "桌88888";
            tableBillDataSource.TableCardNo = "台88";
            tableBillDataSource.OpenTableNo = "20130201";
            tableBillDataSource.PersonNum = 10;
            tableBillDataSource.BrandNo = "88";
            tableBillDataSource.DishReturnReson = "退货原因";
            tableBillDataSource.SerialNo = "888";
            // BillNo is numeric while SerialNo just above is a string.
            tableBillDataSource.BillNo = 168;

            tableBillDataSource.CustomerAddr = "深圳市南山区";
            tableBillDataSource.TakeoutDeliveryType = "外卖配送";
            tableBillDataSource.CustomerName = "欧阳";
            tableBillDataSource.CustomerPhone = "16816868688";
            tableBillDataSource.CustomerMessage = "少辣";
            tableBillDataSource.OrderIsAddDish = "加菜";

            tableBillDataSource.OperatorPersonNo = "1009";
            tableBillDataSource.OperatorPersonName = "李爱国";
            return tableBillDataSource;
        }
        #endregion

        #region 单菜金额管理模版数据源

        /// <summary>
        /// 单菜金额管理模版数据源
        /// </summary>
        /// <returns></returns>
        public static SigelBillDataSource GetSigelBillDataTestSource()
        {
            // Sample for the SigelBillDataSource type, filled with the same staff, table and
            // customer literals as the table bill plus transfer bar and QR codes.
            SigelBillDataSource tableBillDataSource = new SigelBillDataSource();
            tableBillDataSource.Operator = "1006";
            tableBillDataSource.OperatorName = "欧阳国";
            tableBillDataSource.OrderDisher = "1008";
            tableBillDataSource.OrderDisherName = "李志新";
            tableBillDataSource.WaiterNo = "1001";
            tableBillDataSource.WaiterName = "王秀丽";

            tableBillDataSource.OpenTableTime = DateTime.Now;
            tableBillDataSource.OrderDishTime = DateTime.Now;
            tableBillDataSource.TableName = "桌88888";
            tableBillDataSource.TableCardNo = "台88";
            tableBillDataSource.OpenTableNo = "20130201";
            tableBillDataSource.PersonNum = 10;
            tableBillDataSource.BrandNo = "88";
            // Bar code and QR code carry the same string.
            tableBillDataSource.CrossDishBarCode = "811111111111";
            tableBillDataSource.CrossDishQRCode = "811111111111";
            tableBillDataSource.SerialNo = "888";
            tableBillDataSource.BillNo = 168;

            tableBillDataSource.CustomerAddr = "深圳市南山区";
            tableBillDataSource.CustomerName = "欧阳";
            tableBillDataSource.TakeoutDeliveryType = "外卖配送";
            tableBillDataSource.CustomerPhone = "16816868688";
            tableBillDataSource.CustomerMessage = "少辣";
            tableBillDataSource.OrderIsAddDish = "加菜";

            tableBillDataSource.OperatorPersonNo = "1009";
            tableBillDataSource.OperatorPersonName = "李爱国";
            return tableBillDataSource;
        }

        #endregion

        #region 并台账单模板数据源

        /// <summary>
        /// 并台账单模板数据源
        /// </summary>
        /// <returns></returns>
        public static SwapTableBillDataSource GetSwapTableBillDataTestSource()
        {
            // Table swap sample; the source and target table names differ, and the operator time
            // comes from RMSDateTime.Now while the opening time uses DateTime.Now.
            SwapTableBillDataSource swapTableBillDataSource = new SwapTableBillDataSource();
            swapTableBillDataSource.Operator = "1006";
            swapTableBillDataSource.OperatorName = "欧阳国";
            swapTableBillDataSource.OperatorPersonNo = "1002";
            swapTableBillDataSource.OperatorPersonName = "杨过";
            swapTableBillDataSource.WaiterNo = "1001";
            swapTableBillDataSource.WaiterName = "王秀丽";

            swapTableBillDataSource.OpenTableTime = DateTime.Now;
            swapTableBillDataSource.TableName = "桌8888";
            swapTableBillDataSource.TableCardNo = "台88";
            swapTableBillDataSource.TargetTableName = "桌9999";
            swapTableBillDataSource.OpenTableNo = "20130201";
            swapTableBillDataSource.PersonNum = 10;
            swapTableBillDataSource.OperatorTime = RMSDateTime.Now;

            swapTableBillDataSource.OperatorPersonNo = "1009";
            swapTableBillDataSource.OperatorPersonName = "李爱国";
            return swapTableBillDataSource;
        }
        #endregion

        #region 并台账单模板数据源
        /// <summary>
        /// 并台账单模板数据源
        /// </summary>
        /// <returns></returns>
        public static MergeTableBillDataSource GetMergeTableBillDataTestSource()
        {
            // Merge sample; there is no separate target field, and TableName holds the merged
            // tables as one comma-separated string with the main table marked inside it.
            MergeTableBillDataSource tableBillDataSource = new MergeTableBillDataSource();
            tableBillDataSource.Operator = "1006";
            tableBillDataSource.OperatorName = "欧阳国";
            tableBillDataSource.OperatorPersonNo = "1002";
            tableBillDataSource.OperatorPersonName = "杨过";
            tableBillDataSource.WaiterNo = "1001";
            tableBillDataSource.WaiterName = "王秀丽";

            tableBillDataSource.OpenTableTime = DateTime.Now;
            tableBillDataSource.TableName = "桌8888-主,桌9999";
            tableBillDataSource.TableCardNo = "台88";
            tableBillDataSource.OpenTableNo = "20130201";
            tableBillDataSource.PersonNum = 10;
            tableBillDataSource.OperatorTime = RMSDateTime.Now;

            tableBillDataSource.OperatorPersonNo = "1009";
            tableBillDataSource.OperatorPersonName = "李爱国";
            return tableBillDataSource;
        }

        #endregion

        #region 总取菜模板数据源

        /// <summary>
        /// 总取菜模板数据源
        /// </summary>
        /// <returns></returns>
        public static CallUpAllBillDataSource GetCallUpAllBillDataTestSource()
        {
            // Call-up-all sample; it carries only staff, table and time fields, with no dish list
            // assigned.
            CallUpAllBillDataSource callUpAllBillDataSource = new CallUpAllBillDataSource();
            callUpAllBillDataSource.Operator = "1006";
            callUpAllBillDataSource.OperatorName = "欧阳国";
            callUpAllBillDataSource.OperatorPersonNo = "1002";
            callUpAllBillDataSource.OperatorPersonName = "杨过";
            callUpAllBillDataSource.WaiterNo = "1001";
            callUpAllBillDataSource.WaiterName = "王秀丽";

            callUpAllBillDataSource.OpenTableTime = DateTime.Now;
            callUpAllBillDataSource.TableName = "桌8888";
            callUpAllBillDataSource.TableCardNo = "台88";
            callUpAllBillDataSource.OpenTableNo = "20130201";
            callUpAllBillDataSource.PersonNum = 10;
            callUpAllBillDataSource.OperatorTime = RMSDateTime.Now;

            callUpAllBillDataSource.OperatorPersonNo = "1009";
            callUpAllBillDataSource.OperatorPersonName = "李爱国";
            return callUpAllBillDataSource;
        }

        #endregion

        #region 换台、转台账单模板数据源
        /// <summary>
        /// 换台账单模板数据源
        /// </summary>
        /// <returns></returns>
        public static ChangeDishTableBillDataSource GetChangeDishTableBillDataSource()
        {
            // Table change sample filled like the swap sample, with distinct source and target
            // table names.
            ChangeDishTableBillDataSource changeDishTableBillDataSource = new ChangeDishTableBillDataSource();
            changeDishTableBillDataSource.Operator = "1006";
            changeDishTableBillDataSource.OperatorName = "欧阳国";
            changeDishTableBillDataSource.OperatorPersonNo = "1002";
            changeDishTableBillDataSource.OperatorPersonName = "杨过";
            changeDishTableBillDataSource.WaiterNo = "1001";
            changeDishTableBillDataSource.WaiterName = "王秀丽";

            changeDishTableBillDataSource.OpenTableTime = DateTime.Now;
            changeDishTableBillDataSource.TableName = "桌8888";
            changeDishTableBillDataSource.TableCardNo = "台88";
            changeDishTableBillDataSource.TargetTableName = "桌9999";
            changeDishTableBillDataSource.OpenTableNo = "20130201";
            changeDishTableBillDataSource.PersonNum = 10;
            changeDishTableBillDataSource.OperatorTime = RMSDateTime.Now;

            changeDishTableBillDataSource.OperatorPersonNo = "1009";
            changeDishTableBillDataSource.OperatorPersonName = "李爱国";
            return changeDishTableBillDataSource;
        }

        #endregion

        #region 预定单模板数据源

        /// <summary>
        /// 预定单模板数据源
        /// </summary>
        /// <returns></returns>
        public static BookOrderDataSource GetBookOrderDataTestSource()
        {
            // Booking view model; the booking start is five hours after the current time, and
            // CreatedOn reads the clock separately, so the gap is five hours plus a few ticks.
            DiningBookOrderViewModel diningBookOrderViewModel = new DiningBookOrderViewModel
            {
                BookUsername = "张有为",
                BookBeginDate = DateTime.Now.AddHours(5),
                TableName = "MVP006",
                PeopleNum = 12,
                BookSerialNum = "20130706342",
                Remark = "有可能晚点来",
                BookTel = "13900000000",
                CreatedOn = DateTime.Now,
                TotalAmount = (decimal)102.39,
                OrderDishCount = 5,
                BookMoney = (decimal)0.5,
                PaymentMethod = "现金",
                TableNum = 1
            };
            // The booking source is filled by its own initializer from the view model, so which
            // fields reach the template is decided by that call, not here.
            BookOrderDataSource obj = new BookOrderDataSource();
            obj.InitBookOrderDataSource(diningBookOrderViewModel);
            return obj;
        }

        #endregion

        #region 交班单模板数据源

        /// <summary>
        /// 交班单模板数据源
        /// </summary>
        /// <returns></returns>
        public static SettlementShiftDataSource GetSettlementShiftDataSource()
        {
            // Shift hand-over sample; each of the five cash lists comes from its own
            // GetShiftPatternList call. The credit totals match their line lists: customers 1 + 2
            // = 3 and 100 + 200 = 300, members 3 + 4 = 7 and 300 + 400 = 700.
            return new SettlementShiftDataSource()
            {
                SltTitle = "收银员交班",
                SltStatus = "已交班",
                SltUser = "1100[张三]",
                SltCashier = "张三",
                SltPosName = "demo-pos",
                SltBussDate = DateTime.Now,
                SltShiftStartTime = DateTime.Now,
                SltShiftEndTime = DateTime.Now,

                CashSummaryList = GetShiftPatternList(),
                CashConsumptionList = GetShiftPatternList(),
                CashBookList = GetShiftPatternList(),
                CashCreditList = GetShiftPatternList(),
                CashRechargeList = GetShiftPatternList(),

                SltFactAmount = (decimal)800,
                SltVritualAmount = (decimal)200,
                SltBillCount = (decimal)88,
                SltPersonCount = (decimal)88,
                SltTotalAmount = (decimal)88,
                SltSpecailPreferentialAmount = (decimal)88,
                SltMemberPreferentialAmount = (decimal)88,
                SltPreferentialAmount = (decimal)88,
                SltOtherPreferentialAmount = (decimal)88,
                SltPresentAmount = (decimal)88,
                SltDiscountAmount = (decimal)88,
                SltManualCutMoney = (decimal)8.56,
                SltSmallAmount = (decimal)88,
                SltRoomEatAmount = (decimal)88,
                SltTakeOutAmount = (decimal)88,
                SltPayPOSCreditCount = (decimal)88,
                SltPayPOSCreditAmount = (decimal)88,
                SltPayBMCreditCount = (decimal)88,
                SltPayBMCreditAmount = (decimal)88,
                SltHasInvoiceAmount = (decimal)88,
                SltTakeOutBillCount = (decimal)88,
                SltTakeOutPersonCount = (decimal)88,
                SltRechargeCount = (decimal)88,
                SltRechargeAmout = (decimal)88,
                SltRechargePresentAmount = (decimal)88,
                OnlineSltRechargeCount = (decimal)88,
                OnlineSltRechargeAmout = (decimal)88,
                OnlineSltRechargePresentAmount = (decimal)88,
                SltSendCardCount = (decimal)88,
                SltSendCardAmout = (decimal)88,
                SltSendCardPresentAmount = (decimal)88,
                SltAdjustCount = (decimal)88,
                SltAdjustAmout = (decimal)88,
                SltAdjustPresentAmount = (decimal)88,
                SltDownPaymentCount = (decimal)88,
                SltDownPaymentAmount = (decimal)88,
                SltDownPaymentReturnAmount = (decimal)88,
                DepartmentList = GetShifDepartmentList(),
                DirectDishList = GetShifDirectDishList(),
                CreditCustomerList = GetDrpCreditCustomerLine(),
                CreditMemberList = GetDrpCreditMemberLine(),
                DrpCreditCustomerTotalNum = 3,
                DrpCreditCustomerTotalAmount = (decimal)300,
                DrpCreditMemberTotalNum = 7,
                DrpCreditMemberTotalAmount = (decimal)700,
            };
        }

        /// <summary>
        /// Returns two payment pattern rows on every call; each call allocates new objects, so
        /// callers may edit the result freely.
        /// </summary>
        private static List<ShiftPattern> GetShiftPatternList()
        {
            return new List<ShiftPattern>
            {
                new ShiftPattern
                {
                    // The first row's count, amount and input amount are separate literals;
                    // nothing here derives one from another.
                    SltPatternName = "人民币",
                    SltPatternCount = (decimal)8,
                    SltPatternAmount = (decimal)8168,
                    SltPatternInputAmount = (decimal)9000,
                    SltActualIncome = (decimal)300,
                    SltPatternVritualAmount = (decimal)400,
                    SltPatternFactAmount = (decimal)200
                },
                new ShiftPattern
                {
                    SltPatternName = "银行卡",
                    SltPatternCount = (decimal)4,
                    SltPatternAmount = (decimal)168.87,
                    SltPatternInputAmount = (decimal)168.87,
                    SltActualIncome = (decimal)300,
                    SltPatternVritualAmount = (decimal)400,
                    SltPatternFactAmount = (decimal)200
                }
            };
        }

        /// <summary>
        /// Two department rows; the sale, face and income amounts are independent literals per row.
        /// </summary>
        private static List<ShifDepartment> GetShifDepartmentList()
        {
            return new List<ShifDepartment>
            {
                new ShifDepartment
                {
                    SltDepartmentName = "水吧",
                    SltDepartmentCount = (decimal)88,
                    SltDepartmentSaleAmount = (decimal)9168.68,
                    SltDepartmentFaceAmount = (decimal)8168.68,
                    SltDepartmentIncomeAmount = (decimal)8000.68
                },
                new ShifDepartment
                {
                    SltDepartmentName = "中厨",
                    SltDepartmentCount = (decimal)188,
                    SltDepartmentSaleAmount = (decimal)89168.68,
                    SltDepartmentFaceAmount = (decimal)88168.68,
                    SltDepartmentIncomeAmount = (decimal)8000.68
                }
            };
        }

        /// <summary>
        /// 获取班结单直接销售菜品数据源
        /// </summary>
        /// <returns></returns>
        private static List<ShiftDirectDishSale> GetShifDirectDishList()
        {
            // Three direct-sale dish rows, each with its current sale quantity and a separate
            // last-sale figure.
            return new List<ShiftDirectDishSale>
            {
                new ShiftDirectDishSale
                {
                    DishId = 10,
                    DishName = "贵州茅台",
                    DishSaleNum = (decimal)10,
                    LastSaleNum = (decimal)8823
                },
                new ShiftDirectDishSale
                {
                    DishId = 20,
                    DishName = "巴卡第",
                    DishSaleNum = (decimal)88,
                    LastSaleNum = (decimal)8897
                },
                new ShiftDirectDishSale
                {
                    DishId = 20,
                    DishName = "哈尔滨啤酒",
                    DishSaleNum = (decimal)300,
                    LastSaleNum = (decimal)4788
                }
            };
        }

        #endregion

        #region 日结单模板数据源

        /// <summary>
        /// 日结单模板数据源
        /// </summary>
        /// <returns></returns>
        public static DailySummaryDataSource GetDailySummaryDataSource()
        {
            // Daily summary sample; it reuses the shift pattern, department and credit builders,
            // so its credit totals follow the same sums as the shift sample (3, 300, 7, 700).
            return new DailySummaryDataSource
            {
                DrpTitle = "日汇总",
                DrpBusinessDay = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                DrpOperator = "王福明",
                DrpCurrentTime = DateTime.Now,
                TimeSpanName = "全部",

                CashSummaryList = GetShiftPatternList(),
                CashConsumptionList = GetShiftPatternList(),
                CashBookList = GetShiftPatternList(),
                CashCreditList = GetShiftPatternList(),
                CashRechargeList = GetShiftPatternList(),


                DrpTotalAmount = (decimal)88,
                DrpSpecailPreferentialAmount = (decimal)88,
                DrpMemberPreferentialAmount = (decimal)88,
                DrpPreferentialAmount = (decimal)88,
                DrpOtherPreferentialAmount = (decimal)88,
                DrpPresentAmount = (decimal)88,
                DrpDiscountAmount = (decimal)88,
                DrpManualCutMoney = (decimal)8.56,
                DrpSmallAmount = (decimal)88,
                DrpRoomEatAmount = (decimal)88,
                DrpTakeOutAmount = (decimal)88,

                DrpServiceFee = (decimal)88,
                DrpDiscountServiceFee = (decimal)88,
                DrpFillMinimumCharge = (decimal)88,
                DrpFreeFillMinimumCharge = (decimal)8.6,

                DrpSettleAmount = (decimal)88,
                DrpFactAmount = (decimal)80.08,
                DrpBillCount = (decimal)88,
                DrpPersonCount = (decimal)88,

                DrpPayPOSCreditCount = (decimal)88,
                DrpPayPOSCreditAmount = (decimal)88,
                DrpPayBMCreditCount = (decimal)88,
                DrpPayBMCreditAmount = (decimal)88,
                DrpRechargeCount = (decimal)88,
                DrpRechargeAmout = (decimal)88,
                DrpRechargePresentAmount = (decimal)88,
                DrpRechargeCostAmount = (decimal)8.3,

                DrpDownPaymentCount = (decimal)88,
                OpenTableCount = 88,
                DrpDownPaymentAmount = (decimal)88,
                DrpDownPaymentReturnAmount = (decimal)88,

                DrpReturnCardCount = (decimal)88,
                DrpReturnCardAmount = (decimal)88,
                DrpHasInvoiceAmount = (decimal)88,
                DrpRoomEatCount = (decimal)88,
                DrpPerBillAmount = (decimal)88,
                DrpPerCapitaAmount = (decimal)88,

                DrpTakeOutCount = (decimal)88,
                DrpTakeOutPersonCount = (decimal)88,
                DrpPerTakeOutAmount = (decimal)88,
                DrpPerTakeOutCapitaAmount = (decimal)88,

                DrpSendCardCount = (decimal)88,
                DrpSendCardAmout = (decimal)88,
                DrpSendCardPresentAmount = (decimal)88,

                DrpAdjustCount = (decimal)88,
                DrpAdjustAmout = (decimal)88,
                DrpAdjustPresentAmount = (decimal)88,

                DepartmentList = GetShifDepartmentList(),
                DrpDishTypeSaleList = GetDrpDishTypeSaleList(),
                DrpDishSmallTypeSaleList = GetDrpDishTypeSaleList(),

                DrpReturnDishSumNum = (decimal)88,
                DrpReturnDishSumAmount = (decimal)88,
                ReturnDishList = GetDrpDishReturnLine(),

                DrpPresentDishSumNum = (decimal)88,
                DrpPresentDishSumAmount = (decimal)88,
                PersentDishList = GetDrpDishPresentLine(),

                CreditCustomerList = GetDrpCreditCustomerLine(),
                CreditMemberList = GetDrpCreditMemberLine(),
                DrpCreditCustomerTotalNum = 3,
                DrpCreditCustomerTotalAmount = (decimal)300,
                DrpCreditMemberTotalNum = 7,
                DrpCreditMemberTotalAmount = (decimal)700

            };
        }

        /// <summary>
        /// Two dish-type sales rows; the daily summary calls this twice, so its large-type and
        /// small-type lists are separate objects with the same content.
        /// </summary>
        public static List<DrpDishTypeSale> GetDrpDishTypeSaleList()
        {
            return new List<DrpDishTypeSale>
            {
                new DrpDishTypeSale
                {
                    // Count, sale amount and actual amount per type are literal values with no
                    // derived relation.
                    DrpDishTypeName = "水吧",
                    DrpDishTypeCount = (decimal)188,
                    DrpDishTypeSaleAmount = (decimal)8888,
                    DrpDishTypeFactAmount = (decimal)8000
                },
                new DrpDishTypeSale
                {
                    DrpDishTypeName = "面食",
                    DrpDishTypeCount = (decimal)168,
                    DrpDishTypeSaleAmount = (decimal)8088,
                    DrpDishTypeFactAmount = (decimal)8008
                },
            };
        }

        //获取退菜数据
        public static List<DrpDishReturnLine> GetDrpDishReturnLine()
        {
            // Two returned-dish rows; the second has a fractional quantity of 4.7, showing that
            // returned quantities are decimals.
            return new List<DrpDishReturnLine>{
                new DrpDishReturnLine{
                    DrpReturnDishName = "小炒肉",
                    DrpReturnDishNum = (decimal)2,
                    DrpReturnDishAmount = (decimal)88.89,
                },
                new DrpDishReturnLine{
                    DrpReturnDishName = "紫菜蛋汤",
                    DrpReturnDishNum = (decimal)4.7,
                    DrpReturnDishAmount = (decimal)188.89,

                },
            };
        }

        //获取赠菜数据
        public static List<DrpDishPresentLine> GetDrpDishPresentLine()
        {
            // A single presented-dish row: quantity 1, amount 90.
            return new List<DrpDishPresentLine>{
                new DrpDishPresentLine{
                    DrpPresentDishName = "凉拌黄瓜",
                    DrpPresentDishNum = (decimal)1,
                    DrpPresentDishAmount = (decimal)90,
                },
            };
        }

        /// <summary>
        /// Two credit customer rows whose counts (1, 2) and amounts (100, 200) add up to the totals
        /// set in the shift and daily samples.
        /// </summary>
        public static List<DrpCreditCustomerLine> GetDrpCreditCustomerLine()
        {
            return new List<DrpCreditCustomerLine>()
            {
                new DrpCreditCustomerLine
                {
                    DrpCreditCustomerName="挂账客户1",
                    DrpCreditCustomerNum=1,
                    DrpCreditCustomerAmount=(decimal)100
                },
                new DrpCreditCustomerLine
                {
                    DrpCreditCustomerName="挂账客户2",
                    DrpCreditCustomerNum=2,
                    DrpCreditCustomerAmount=(decimal)200
                }
            };
        }

        /// <summary>
        /// Two credit member rows whose counts (3, 4) and amounts (300, 400) add up to the member
        /// totals of 7 and 700 used by the shift and daily samples.
        /// </summary>
        public static List<DrpCreditMemberLine> GetDrpCreditMemberLine()
        {
            return new List<DrpCreditMemberLine>()
            {
                new DrpCreditMemberLine
                {
                    DrpCreditMemberName="挂账会员1",
                    DrpCreditMemberNum=3,
                    DrpCreditMemberAmount=(decimal)300
                },
                new DrpCreditMemberLine
                {
                    DrpCreditMemberName="挂账会员2",
                    DrpCreditMemberNum=4,
                    DrpCreditMemberAmount=(decimal)400
                }
            };
        }
        #endregion

        #region 销售汇总单模板数据源

        /// <summary>
        /// 销售汇总单模板数据源
        /// </summary>
        /// <returns></returns>
        public static SaleSummaryDataSource GetSaleSummaryDataSource()
        {
            // Sales summary sample with an empty initializer, so every property keeps the default
            // of its type.
            return new SaleSummaryDataSource
            {

            };
        }

        #endregion

        #region 私有数据

        /// <summary>
        /// Builds three sample dishes. The four type objects, the portion and the portion price
        /// mapping are created once and shared by reference among the dishes, so changing one of
        /// them through any dish changes it for all three.
        /// </summary>
        public static List<OrderDish> GetOrderDishList()
        {
            // Dish type objects used as small and big categories; ids 1 to 4 only tell them apart
            // within this list.
            DishTypeInfo hotDishType = new DishTypeInfo
            {
                DishTypeId = 1,
                DishTypeName = "热菜"
            };
            DishTypeInfo kitchenDishType = new DishTypeInfo
            {
                DishTypeId = 2,
                DishTypeName = "厨房"
            };
            DishTypeInfo beerDishType = new DishTypeInfo
            {
                DishTypeId = 3,
                DishTypeName = "啤酒"
            };
            DishTypeInfo drinkDishType = new DishTypeInfo
            {
                DishTypeId = 4,
                DishTypeName = "水吧"
            };
            DishPortionsInfo dishPortion = new DishPortionsInfo
            {
                DishPortionsId = 1,
                DishPortionsName = "份"
            };

            // One portion price of 8.2 shared by all three dishes; it is separate from each dish's
            // own DishPrice set below.
            DishPortionsMappingInfo dishPortionMap = new DishPortionsMappingInfo
            {
                Price = (decimal)8.2
            };

            List<OrderDish> olist = new List<OrderDish>();

            DishInfo dishInfo1 = new DishInfo();
            // The first dish takes its order number from the initializer; the later dishes set it
            // by assignment, with the same effect.
            OrderDish orderDish = new OrderDish
            {
                OrderNum = "1",
            };
            dishInfo1.DishSerial = "1001";
            // The chained assignment gives the order line and its DishInfo the same name string.
            orderDish.DishName = dishInfo1.DishName = "青菜";
            dishInfo1.DishName2 = "青菜";
            var requestList1 = new List<OrderDishRequestMappingInfo>();
            requestList1.Add(new OrderDishRequestMappingInfo { RequestName = "加辣不加糖" });
            requestList1.Add(new OrderDishRequestMappingInfo { RequestName = "加糖" });
            // The request list is attached after filling, so both requests appear on this dish.
            orderDish.DishRequestList = requestList1;

            orderDish.CookingPrice = (decimal)1.88;
            // Only the first dish is flagged free (1); the other two set 0.
            orderDish.IsFreeDish = 1;
            orderDish.DishProperty = 1;
            orderDish.DishReturnCount = 0M;
            orderDish.DishProperty = 1;
            orderDish.DishPrice = (decimal)88.88;
            dishInfo1.ShelfLife = "3天";
            orderDish.DishNum = 1;
            // Sale amount is computed from the price and quantity assigned just above: 88.88 × 1 =
            // 88.88. It must stay after those assignments, or it would use their earlier values.
            orderDish.DishSaleAmount = orderDish.DishPrice * orderDish.DishNum;
            dishInfo1.IsServiceFee = 1;
            dishInfo1.IsRateDiscount = 1;
            orderDish.Discount = 80;
            StaffInfo staffInfo1 = new StaffInfo
            {
                StaffSerial = "2222",
                StaffName = "欧阳俊雄",
            };

            orderDish.DishSmallType = hotDishType;
            orderDish.DishBigType = kitchenDishType;
            orderDish.Dish = dishInfo1;
            orderDish.WaiterInfo = staffInfo1;
            orderDish.DishPortions = dishPortion;
            orderDish.DishPortionMap = dishPortionMap;
            // The compound OR keeps any bits KitchenRemark already holds and adds the value 4.
            orderDish.KitchenRemark |= 4;
            // Package contents are stored as one pre-formatted text with each child dish written
            // as name(portion)*quantity, comma-separated.
            orderDish.PackageOtherChildDish = "青椒肉丝(份)*1,米饭(份)*1,可乐(份)*1";
            olist.Add(orderDish);

            // The second dish has no waiter set, so WaiterInfo keeps its default.
            OrderDish orderDish2 = new OrderDish();
            DishInfo dishInfo2 = new DishInfo();
            orderDish2.OrderNum = "2";
            dishInfo2.DishSerial = "1002";
            orderDish2.DishName = dishInfo2.DishName = "清蒸鲫鱼";
            dishInfo2.DishName2 = "清蒸鲫鱼";
            var requestList2 = new List<OrderDishRequestMappingInfo>();
            requestList2.Add(new OrderDishRequestMappingInfo { RequestName = "加醋" });
            requestList2.Add(new OrderDishRequestMappingInfo { RequestName = "清淡" });
            requestList2.Add(new OrderDishRequestMappingInfo { RequestName = "不加糖" });
            orderDish2.DishRequestList = requestList2;

            // Cooking price 2.98 is set separately from the dish price and is not added into the
            // sale amount below.
            orderDish2.CookingPrice = (decimal)2.98;
            orderDish2.IsFreeDish = 0;
            orderDish2.DishProperty = 1;
            orderDish2.DishReturnCount = 0M;
            orderDish2.DishProperty = 1;
            orderDish2.DishPrice = (decimal)88.89;
            orderDish2.DishNum = 1;
            // 88.89 × 1 = 88.89 for the sale amount, while the discount amount on the next line is
            // a separate literal of 88.88.
            orderDish2.DishSaleAmount = orderDish2.DishPrice * orderDish2.DishNum;
            orderDish2.DishDiscountAmount = (decimal)88.88;
            orderDish.Discount = 80;
            orderDish2.DishSmallType = hotDishType;
            orderDish2.DishBigType = kitchenDishType;
            orderDish2.Dish = dishInfo2;
            orderDish2.DishPortions = dishPortion;
            orderDish2.DishPortionMap = dishPortionMap;
            olist.Add(orderDish2);

            OrderDish orderDish3 = new OrderDish();
            DishInfo dishInfo3 = new DishInfo();
            orderDish3.OrderNum = "3";
            // The third dish's name and second name differ, unlike the first two where both names
            // match.
            dishInfo3.DishSerial = "1002";
            orderDish3.DishName = dishInfo3.DishName = "青岛纯生";
            dishInfo3.DishName2 = "青岛";
            var requestList3 = new List<OrderDishRequestMappingInfo>();
            requestList3.Add(new OrderDishRequestMappingInfo { RequestName = "冰冻" });
            orderDish3.DishRequestList = requestList3;

            // Zero cooking price for the third dish.
            orderDish3.CookingPrice = 0M;
            orderDish3.IsFreeDish = 0;
            orderDish3.DishReturnCount = 0M;
            orderDish3.DishProperty = 1;
            orderDish3.DishPrice = (decimal)0.75;
            orderDish3.DishNum = 2;
            // Quantity 2 at 0.75 gives a sale amount of 0.75 × 2 = 1.50.
            orderDish3.DishSaleAmount = orderDish3.DishPrice * orderDish3.DishNum;
            orderDish3.DishDiscountAmount = (decimal)88.88;
            // A second StaffInfo instance with its own serial, so the first and third dishes do
            // not share a waiter object.
            StaffInfo staffInfo2 = new StaffInfo
            {
                StaffSerial = "8888",
                StaffName = "欧阳俊雄",
            };
            // The third dish uses the beer and drink types, so its category pair differs from the
            // first two dishes, which share the hot dish and kitchen types.
            orderDish3.DishSmallType = beerDishType;
            orderDish3.DishBigType = drinkDishType;
            orderDish3.Dish = dishInfo3;
            orderDish3.WaiterInfo = staffInfo2;
            orderDish3.DishPortions = dishPortion;
            orderDish3.DishPortionMap = dishPortionMap;
            olist.Add(orderDish3);
            return olist;
        }

        /// <summary>
        /// Returns a new list with one cash payment row; every caller gets its own list, so sources
        /// that call it more than once hold independent copies.
        /// </summary>
        public static List<PaymentPatternPrt> GetPaymentInfoList()
        {
            List<PaymentPatternPrt> paymentPatternList = new List<PaymentPatternPrt>();
            // The money, money-without-change and change amounts (100, 98, 20) are separate
            // literals; no relation between them is computed here.
            PaymentPatternPrt model1 = new PaymentPatternPrt
            {
                PaymentTypeNo = "01",
                PaymentTypeName = "人民币",
                PaymentTypeRMBMoney = 100,
                PaymentTypeRMBMoneyWithOutChange = 98,
                PaymentTypeRMBChangeMoney = 20,
                PaymentTypeRate = 1,
                PaymentTypeCreditNo = "2323423",
                PaymentTypeCreditAuthorizerNo = "0005",
                PaymentTypeCreditAuthorizer = "授权人",
                PaymentTypeCreditCustomer = "挂账客户",
                PaymentTypeCreditMan = "王二小",
                PaymentTypeTicketName = "优惠票券1",
                PaymentTypeTicketNo = "168888888",
                PaymentTypeTicketQuantity = 2,
                PaymentTypeUnit = "$",
                PaymentTypeRemark="备注"
            };
            paymentPatternList.Add(model1);

            return paymentPatternList;
        }

        #endregion

        /// <summary>
        /// Fills placeholder values into a data source's public properties that read back as null,
        /// leaving properties that already hold a value untouched.
        /// </summary>
        public static void FillNullProperty(BaseDataSource ds)
        {
            try
            {
                // A null data source returns at once and nothing is logged.
                if (ds == null)
                {
                    return;
                }

                // Properties are read from the runtime type, so a derived data source's own public
                // properties are walked as well as those it inherits.
                var pis = ds.GetType().GetProperties();

                foreach (var pi in pis)
                {
                    // IsValueType is also true for Nullable<T>; a plain value type reads back as a
                    // boxed value, never null, so only nullable properties that hold no value pass
                    // the check below.
                    if (pi.PropertyType.IsValueType)
                    {
                        if (pi.GetValue(ds, null) == null)
                        {
                            // A boxed Int32 88 is passed as it is; it is accepted only where
                            // reflection can convert an Int32 to the property type. Where it
                            // cannot, SetValue throws and the catch below ends the rest of the
                            // walk.
                            pi.SetValue(ds, 88, null);
                        }
                    }
                    else if (pi.PropertyType.Name.StartsWith("String", StringComparison.OrdinalIgnoreCase))
                    {
                        // Reached for reference types whose type name starts with "String",
                        // ignoring case, which covers System.String and any other type whose name
                        // begins that way.
                        if (pi.GetValue(ds, null) == null)
                        {
                            // The placeholder is set only where the property reads as null; an
                            // empty string is left as it is.
                            pi.SetValue(ds, "测试数据", null);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as from a read-only or indexed property or a type mismatch,
                // stops the loop where it occurred. Properties filled before it keep their
                // placeholders, and the error is logged rather than passed to the caller.
                LogUtil.Error("测试数据源填充数据出错：", ex);
            }

        }

    }
}
