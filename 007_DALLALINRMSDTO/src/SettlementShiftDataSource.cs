/*
 * Carries the totals for a shift settlement report, on top of whatever BaseDataSource adds. It
 * covers sales, bill and people counts, breakdowns of preferential, discount, service-fee and
 * minimum-charge amounts, credit and booking payments, card recharge, issue, adjustment, deposit
 * and return events, direct-dish stock sales, delivery-platform figures and returned dishes. The
 * class has no logic: each member is a plain settable property, and nothing here checks that the
 * parts add up to the totals.
 */
using System;
using System.Collections.Generic;
namespace DALLALIN.RMS.DTO
{
    public class SettlementShiftDataSource : BaseDataSource
    {
        public string SltTitle { get; set; }
        public string SltStatus { get; set; }
        public string SltUser { get; set; }
        public string SltCashier { get; set; }
        public string SltPosName { get; set; }
        public DateTime SltBussDate { get; set; }
        /// <summary>
        /// Only the start time is nullable; null means no start time was set. Code reading the
        /// start time has to handle that case, while the end time defaults to DateTime.MinValue
        /// when unset.
        /// </summary>
        public DateTime? SltShiftStartTime { get; set; }
        public DateTime SltShiftEndTime { get; set; }
        public decimal SltFactAmount { get; set; }
        public decimal SltVritualAmount { get; set; }
        /// <summary>
        /// Counts such as bill, person, recharge and return-card counts are typed decimal here.
        /// DrpPackTakeOutCount, the platform order counts and ReSettleOrderCount are int, so mixing
        /// them in arithmetic needs a conversion.
        /// </summary>
        public decimal SltBillCount { get; set; }
        public decimal SltPersonCount { get; set; }
        public decimal SltTotalAmount { get; set; }
        public int DrpPackTakeOutCount { get; set; }
        public decimal DrpPackTakeOutAmount { get; set; }
        public decimal SltSpecailPreferentialAmount { get; set; }
        public decimal SltMemberPreferentialAmount { get; set; }
        public decimal SltPreferentialAmount { get; set; }
        public decimal SltOtherPreferentialAmount { get; set; }
        public decimal SltPresentAmount { get; set; }
        public decimal SltDiscountAmount { get; set; }
        public decimal SltManualCutMoney { get; set; }
        public decimal SltSmallAmount { get; set; }
        public decimal SltRoomEatAmount { get; set; }
        public decimal SltTakeOutBillCount { get; set; }
        public decimal SltTakeOutPersonCount { get; set; }
        public decimal SltTakeOutAmount { get; set; }
        public decimal SltHasInvoiceAmount { get; set; }
        public decimal SltServiceFee { get; set; }
        public decimal SltDiscountServiceFee { get; set; }
        public decimal SltFillMinimumCharge { get; set; }
        public decimal SltFreeFillMinimumCharge { get; set; }
        public decimal SltPayPOSCreditCount { get; set; }
        public decimal SltPayPOSCreditAmount { get; set; }
        public decimal SltPayBMCreditCount { get; set; }
        public decimal SltPayBMCreditAmount { get; set; }
        public decimal SltRechargeCount { get; set; }
        public decimal SltRechargeAmout { get; set; }
        public decimal SltRechargePresentAmount { get; set; }
        public decimal OnlineSltRechargeCount { get; set; }
        public decimal OnlineSltRechargeAmout { get; set; }
        public decimal OnlineSltRechargePresentAmount { get; set; }
        public decimal SltSendCardCount { get; set; }
        public decimal SltSendCardAmout { get; set; }
        public decimal SltSendCardPresentAmount { get; set; }
        public decimal SltAdjustCount { get; set; }
        public decimal SltAdjustAmout { get; set; }
        public decimal SltAdjustPresentAmount { get; set; }
        public decimal SltRechargeCostAmount { get; set; }
        public decimal SltDownPaymentCount { get; set; }
        public decimal SltDownPaymentAmount { get; set; }
        public decimal SltDownPaymentReturnAmount { get; set; }
        public decimal SltReturnCardCount { get; set; }
        public decimal SltReturnCardAmount { get; set; }
        /// <summary>
        /// There is no constructor, so this list stays null until assigned; check for null before
        /// iterating it. Each entry's RetainSaleNum is computed from its own last and sold
        /// quantities.
        /// </summary>
        public List<ShiftDirectDishSale> DirectDishList { get; set; }
        public decimal DrpTotalFactAmount { get; set; }
        public decimal DrpCardFactAmount { get; set; }
        public decimal DrpConsumptionFactAmount { get; set; }
        public decimal DrpFactSumAmountNoCard { get; set; }
        public decimal SltCreditFactSumAmount { get; set; }
        public decimal SltBookFactSumAmount { get; set; }
        #region 外卖平台统计
        //===========美团外卖===============
        public int MeituanOrderCount { get; set; }
        public decimal MeituanDeliveryFee { get; set; }
        public decimal MeituanTotalActivityAmount { get; set; }
        /*实收金额=菜品金额*/
        public decimal MeituanAmount { get; set; }
        public decimal MeituanCommisionAmount { get; set; }
        public decimal MeituanSettleAmount { get; set; }
        public decimal MeituanSettleAmount1 { get; set; }
        public decimal MeituanSettleAmount2 { get; set; }
        /*菜品金额=菜品结算价总和*/
        public decimal MeituanProductAmount { get; set; }

        //===========饿了么外卖===============
        public int ElmOrderCount { get; set; }
        public decimal ElmDeliveryFee { get; set; }
        public decimal ElmTotalActivityAmount { get; set; }
        /*实收金额=菜品金额*/
        public decimal ElmAmount { get; set; }
        public decimal ElmCommisionAmount { get; set; }
        public decimal ElmSettleAmount { get; set; }
        public decimal ElmSettleAmount1 { get; set; }
        public decimal ElmSettleAmount2 { get; set; }
        /*菜品金额=菜品结算价总和*/
        public decimal ElmProductAmount { get; set; }

        //===========微新外卖===============
        public int TelWMOrderCount { get; set; }
        public decimal TelWMDeliveryFee { get; set; }
        public decimal TelWMCouponAmt { get; set; }
        public decimal TelWMAmount { get; set; }

        //===========微信商家版外卖===============
        public int WxWMOrderCount { get; set; }
        public decimal WxWMDeliveryFee { get; set; }
        public decimal WxWMCouponAmt { get; set; }
        public decimal WxWMAmount { get; set; }
        #endregion
        #region 退菜统计
        /// <summary>
        /// 退菜数量
        /// </summary>
        public decimal ReturnDishNum { get; set; }
        /// <summary>
        /// 退菜金额
        /// </summary>
        public decimal ReturnDishAmount { get; set; }
        /// <summary>
        /// 重结账单数量
        /// </summary>
        public int ReSettleOrderCount { get; set; }
        #endregion
    }
}
