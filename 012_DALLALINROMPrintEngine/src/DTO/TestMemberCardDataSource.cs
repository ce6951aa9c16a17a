/*
 * Builds member-card test data sources whose properties are filled from a print template's
 * format-detail rows instead of real transactions. Each public getter creates an empty data source
 * and passes it with the template id to setTestValue. setTestValue loads that template's detail
 * rows through PrintBizROM and copies each row's test value onto the model property named by the
 * row's ItemCode, converted by the row's DataType. The exchange-dish and credit-pay getters then
 * add hard-coded list rows that single detail values cannot supply.
 */
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.RMS.PrintModel.ROM;
using DALLALIN.RMS.Infrastructure;


namespace DALLALIN.ROM.PrintEngine.DTO
{
    public class TestMemberCardDataSource 
    {
        /// <summary>
        /// Converts a detail row's TestValue to the type the target property expects. DataType 1
        /// goes through ConvertUtil.ToDecimal and 2 through ConvertUtil.ToDateTime. Any other code
        /// returns TestValue unchanged, because value is set to it before the switch.
        /// </summary>
        private static object convertTestValue(PrintFormatDetailModel info)
        {
            object value = info.TestValue;
            switch (info.DataType)
            {
                case 1:
                    value = ConvertUtil.ToDecimal(info.TestValue);
                    break;
                case 2:
                    value = ConvertUtil.ToDateTime(info.TestValue);
                    break;
            }
            return value;
        }
        /// <summary>
        /// Fills model in place by reflection. GetProperty runs on the runtime type, so a public
        /// property must be named exactly like ItemCode, case included. Rows with no matching
        /// property are skipped without notice. A converted value that cannot be assigned to the
        /// property's type makes SetValue throw ArgumentException, and the remaining rows are not
        /// applied.
        /// </summary>
        private static void setTestValue(object model, int masterId)
        {
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            var plans = PrintBizROM.Instance.FindPrintFormatDetailList(masterId);
            LogUtil.Debug("获取打印明细 " + watch.ElapsedMilliseconds);
            // Restart sets the timer back to zero, so the second log entry measures only the
            // reflection loop and not the detail fetch logged above.
            watch.Restart();
            foreach (var item in plans)
            {
                var property = model.GetType().GetProperty(item.ItemCode);
                if (property != null)
                    property.SetValue(model, convertTestValue(item), null);
            }
            LogUtil.Debug("获取数据源反射 " + watch.ElapsedMilliseconds);
        }


        /// <summary>
        /// The simple getters all follow this pattern: a new instance, test values from masterId's
        /// detail rows, then the model is returned. If the detail list comes back empty, every
        /// property keeps its default.
        /// </summary>
        public static MemberCardIssuanceDataSource GetMemberCardIssuanceDataSource(int masterId)
        {
            MemberCardIssuanceDataSource model = new MemberCardIssuanceDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardRechargeDataSource GetMemberCardRechargeDataSource(int masterId)
        {
            MemberCardRechargeDataSource model = new MemberCardRechargeDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardAdjustBalanceDataSource GetMemberCardAdjustBalanceDataSource(int masterId)
        {
            MemberCardAdjustBalanceDataSource model = new MemberCardAdjustBalanceDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardAdjustScoreDataSource GetMemberCardAdjustScoreDataSource(int masterId)
        {
            MemberCardAdjustScoreDataSource model = new MemberCardAdjustScoreDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardExchangeDishDataSource GetMemberCardExchangeDishDataSource(int masterId)
        {
            MemberCardExchangeDishDataSource model = new MemberCardExchangeDishDataSource();
            setTestValue(model, masterId);
            // DishList is replaced after setTestValue, so any value a detail row put into a
            // DishList property is discarded.
            model.DishList = new List<ExchangeDishDataSource>();
            // Adds 22 rows. For row i, the quantity is i (3 gives 3.00), the score cost is i*10 (3
            // gives 30), and the valid score is fixed at 20. The name suffix comes from
            // ToZhTestNumber.
            for (int i = 1; i <= 22; i++)
            {
                ExchangeDishDataSource dish = new ExchangeDishDataSource();
                dish.ExchangeDish = "鱼香肉丝" + ToZhTestNumber(i);
                dish.ExchangeNum = i * 1.00M;
                dish.CostScore = i * 10;
                dish.ValidScore = 20M;
                dish.ExchangeUnit = "盘";
                model.DishList.Add(dish);
            }
            return model;
        }
        /// <summary>
        /// For i from 1 to 22 the returned suffix is exactly i characters long, so each test dish
        /// name is one character longer than the one before. Any other i yields an empty string.
        /// </summary>
        private static string ToZhTestNumber(int i)
        {
            switch (i)
            {
                case 1:
                    return "一";
                case 2:
                    return "一二";
                case 3:
                    return "一二三";
                case 4:
                    return "一二三四";
                case 5:
                    return "一二三四五";
                case 6:
                    return "一二三四五六";
                case 7:
                    return "一二三四五六七";
                case 8:
                    return "一二三四五六七八";
                case 9:
                    return "一二三四五六七八九";
                case 10:
                    return "一二三四五六七八九十";
                case 11:
                    return "一二三四五六七八九十一";
                case 12:
                    return "一二三四五六七八九十一二";
                case 13:
                    return "一二三四五六七八九十一二三";
                case 14:
                    return "一二三四五六七八九十一二三四";
                case 15:
                    return "一二三四五六七八九十一二三四五";
                case 16:
                    return "一二三四五六七八九十一二三四五六";
                case 17:
                    return "一二三四五六七八九十一二三四五六七";
                case 18:
                    return "一二三四五六七八九十一二三四五六七八";
                case 19:
                    return "一二三四五六七八九十一二三四五六七八九";
                case 20:
                    return "一二三四五六七八九十一二三四五六七八九十";
                case 21:
                    return "一二三四五六七八九十一二三四五六七八九十一";
                case 22:
                    return "一二三四五六七八九十一二三四五六七八九十一二";
            }
            return "";
        }

        public static MemberCardExchangeAmountDataSource GetMemberCardExchangeAmountDataSource(int masterId)
        {
            MemberCardExchangeAmountDataSource model = new MemberCardExchangeAmountDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardRepairDataSource GetMemberCardRepairDataSource(int masterId)
        {
            MemberCardRepairDataSource model = new MemberCardRepairDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardChangeDataSource GetMemberCardChangeDataSource(int masterId)
        {
            MemberCardChangeDataSource model = new MemberCardChangeDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardReturnDataSource GetMemberCardReturnDataSource(int masterId)
        {
            MemberCardReturnDataSource model = new MemberCardReturnDataSource();
            setTestValue(model, masterId);
            return model;
        }

        public static MemberCardCreditPayDataSource GetMemberCardCreditPayDataSource(int masterId)
        {
            MemberCardCreditPayDataSource model = new MemberCardCreditPayDataSource();
            setTestValue(model, masterId);
            // The two credit rows and two payment rows use fixed amounts. ConsumptionTime takes
            // DateTime.Now, so both rows show the moment of the call.
            model.CreditList = new List<CreditDetailDataSource>();
            CreditDetailDataSource credit = new CreditDetailDataSource();
            credit.ConsumptionSerial = "20151227000009";
            credit.ConsumptionTime = DateTime.Now;
            credit.CreditMoney = 535.40M;
            credit.CreditPay = 295.40M;
            credit.CreditCoupon = 30.00M;
            model.CreditList.Add(credit);
            // credit is pointed at a new instance instead of being changed. The first object is
            // already in CreditList, and editing it would change that row too.
            credit = new CreditDetailDataSource();
            credit.ConsumptionSerial = "20151227000023";
            credit.ConsumptionTime = DateTime.Now;
            credit.CreditMoney = 777.70M;
            credit.CreditPay = 335.40M;
            credit.CreditCoupon = 30.00M;
            model.CreditList.Add(credit);
            model.PaymentPatternList = new List<PaymentPatternDataSource>();
            PaymentPatternDataSource pay = new PaymentPatternDataSource();
            pay.PaymentPatternName = "人民币";
            pay.PaymentMoney = 100.00M;
            model.PaymentPatternList.Add(pay);
            // The two payments sum to 100.00 + 200.00 = 300.00, and this total does not depend on
            // the credit amounts above.
            pay = new PaymentPatternDataSource();
            pay.PaymentPatternName = "银行卡";
            pay.PaymentMoney = 200.00M;
            model.PaymentPatternList.Add(pay);
           
            return model;
        }
    }
}
