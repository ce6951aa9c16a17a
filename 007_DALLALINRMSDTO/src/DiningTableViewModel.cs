/*
 * Carries one dining table's state for display: table type and fee, the current order and its
 * amounts, reservation, waiter, weighing and virtual-table flags. Most members are plain settable
 * properties. Four read-only properties derive values from them: TypeFeeStr formats DiningFee
 * according to TypeFeeCalculateType, IsVirtualTable tests VirtualTableSerial,
 * DiningTableConfirmWeightType folds two int flags into one enum, and TableSignFlag joins the
 * table id and order id into one key. Nothing caches these, so each read reflects the current
 * property values.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class DiningTableViewModel
    {
        /// <summary>
        /// Sets BookOrder to null and IsMainTable to false, so a new instance starts with no
        /// reservation order attached and is not marked as the main table.
        /// </summary>
        public DiningTableViewModel()
        {
            BookOrder = null;
            IsMainTable = false;
        }

        public int DiningTableId { get; set; }
        public int DiningTableTypeId { get; set; }
        public int HasOnlinePay { get; set; }
        public bool HasPay { get; set; }
        public bool HasDeposit { get; set; }
        public string DiningTableTypeName { get; set; }
        /// <summary>
        /// TypeFeeStr reads this value in three ways depending on TypeFeeCalculateType: as a fixed
        /// amount per table, as an amount per person, or as a percentage.
        /// </summary>
        public decimal DiningFee { get; set; }
        public TableTypeFeeCalculateType TypeFeeCalculateType { get; set; }
        public bool IsTypeFeeDiscountBefore { get; set; }

        /// <summary>
        /// 台位费计算方式
        /// </summary>
        public string TypeFeeStr
        {
            get
            {
                // Starts empty, so any TypeFeeCalculateType other than Const, PerPerson or Rate
                // yields an empty string.
                string retStr = string.Empty;
                //按桌计算
                if (this.TypeFeeCalculateType == TableTypeFeeCalculateType.Const)
                {
                    // Math.Round on decimal rounds half to even, so a DiningFee of 12.345 becomes
                    // 12.34 and the text is "12.34元". The decimal-to-string conversion uses the
                    // current culture's decimal separator.
                    retStr = Math.Round(this.DiningFee, 2) + "元";
                }
                else if (this.TypeFeeCalculateType == TableTypeFeeCalculateType.PerPerson)
                {
                    retStr = Math.Round(this.DiningFee, 2) + "元/人";
                }
                else if (this.TypeFeeCalculateType == TableTypeFeeCalculateType.Rate)
                {
                     // Rate is shown as a whole number followed by a space and "%". Half-to-even
                     // rounding gives 16 for 15.5 and 14 for 14.5.
                     retStr = Math.Round(this.DiningFee, 0).ToString()+" %";
                    // The prefix marks whether the rate applies before or after the discount. For
                    // example, true with a rate of 15.5 gives "折前,16 %", and false gives "折后,16
                    // %".
                    if (this.IsTypeFeeDiscountBefore)
                    {
                        retStr = "折前," + retStr;
                    }
                    else
                    {
                        retStr = "折后," + retStr;
                    }
                }
                return retStr;
            }
        }

        public string DiningFeeStr { get; set; }
        public string TableSerial { get; set; }
        public string TableName { get; set; }
        public int TablePeopleNum { get; set; }
        public decimal TimerAmount { get; set; }
        public long OrderId { get; set; }
        public long ConsumptionId { get; set; }
        public int HasRemark { get; set; }

        /// <summary>
        /// 有单未上菜品已催菜次数
        /// </summary>
        public int RepaymentCount { get; set; }
        public string DiningRemark { get; set; }
        public int PeopleNum { get; set; }
        public DateTime BillDate { get; set; }

        public int VirtualTableSerial { get; set; }

        /// <summary>
        /// 现在只有添加AA分桌的时候用
        /// </summary>
        public string MemoryCode { get; set; }

        public bool IsVirtualTable
        {
            get
            {
                // Only a positive serial marks a virtual table; 0, the default, and negative
                // values count as a real table.
                return this.VirtualTableSerial > 0;
            }
        }

        /// <summary>
        /// 原始金额
        /// </summary>
        public decimal OrderAmount { get; set; }

        /// <summary>
        /// 已付金额
        /// </summary>
        public decimal HasPayAmount { get; set; }

        /// <summary>
        /// 欠账金额
        /// </summary>
        public decimal ObligationAmount { get; set; }

        /// <summary>
        /// 餐台，餐台在等待现金
        /// </summary>
        public DiningTableStatusType DiningTableStatus { get; set; }

        public int IsAllowBook { get; set; }
        /// <summary>
        /// 被预订了的桌台时，获取此订单的预定ID
        /// </summary>
        public ReservationOrder BookOrder { get; set; }

        public int GroupSerial { get; set; }

        public bool IsMainTable { get; set; }

        public DateTime CreateOrderDate { get; set; }

        /// <summary>
        /// 该桌餐台所分配区域ID
        /// </summary>
        public int FloorSettingId { get; set; }

        public int Waiter { get; set; }

        public string WaiterName { get; set; }

        public int OrderPropery { get; set; }

        public int OrderSource { get; set; }

        /// <summary>
        /// 预定收取定金金额
        /// </summary>
        public decimal BookMoney { get; set; }

        public long WholeBillId { get; set; }

        public string OrderSerialNumer { get; set; }

        public int OnlineFansId { get; set; }

        public int TimeChargeType { get; set; }//用来代表是按时还是按人上菜品

        public int HasTimerCharge { get; set; }

        /// <summary>
        /// 是否有为确认称重的称重项
        /// </summary>
        public int HasNotConfirmWeight { get; set; }

        /// <summary>
        /// 是否有已确认称重的称重项
        /// </summary>
        public int HasConfirmWeight { get; set; }

        /// <summary>
        /// 称重状态
        /// </summary>
        public DiningTableConfirmWeightType DiningTableConfirmWeightType
        {
            get
            {
                // The default applies when neither flag equals exactly 1; values such as 2 count
                // as unset.
                DiningTableConfirmWeightType confirmWeightType
                    = DiningTableConfirmWeightType.NotNeedConfirmWeight;
                if (this.HasConfirmWeight == 1)
                {
                    confirmWeightType = DiningTableConfirmWeightType.HasConfirmWeight;
                }
                // This check runs second, so it wins: if both flags are 1, the result is
                // WaitConfirmWeight, not HasConfirmWeight.
                if (this.HasNotConfirmWeight == 1)
                {
                    confirmWeightType = DiningTableConfirmWeightType.WaitConfirmWeight;
                }
                return confirmWeightType;
            }
        }

        public string TableCard { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// 页面筛选去重使用
        /// </summary>
        public string TableSignFlag
        {
            get
            {
                // Table 5 with order 1001 gives "5_1001", and the same table without an order
                // (OrderId 0) gives "5_0". The underscore keeps pairs such as 1/23 and 12/3
                // distinct.
                return this.DiningTableId.ToString() + "_" + this.OrderId.ToString();
            }
        }
        public int OrderDishCount { get; set; }
        public int MemberId { get; set; }

        /// <summary>
        /// 是否是拿菜牌还是拿椅子
        /// </summary>
        public int IsTakeupDish { get; set; }

        /// <summary>
        /// 实用椅子 vip包厢 寿宴模式（可以一直加抽成）
        /// 拿菜牌：不抽成（拿几张菜牌收费，什么消耗）
        /// </summary>
        public int TakeupBanquetNum { get; set; }

        /// <summary>
        /// 现在设置为餐台合计应付金额
        /// </summary>
        public decimal NeedPayAmount { get; set; }

        /// <summary>
        /// 等叫号，false为等下票
        /// </summary>
        public bool HasWaitCall { get; set; }

        public string PreSettleUser { get; set; }

        public DateTime LastPayTime { get; set; }
    }
}
