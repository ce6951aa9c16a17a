/*
 * Pairs one payment pattern with the payment items entered under it and derives the settlement
 * figures from them. The three totals sum either face value or paid amount over all items, round
 * to two places, and return zero when there are no items. ReceivedAmount and IsTicketPay call
 * PatternType, which checks the pattern first. They therefore throw the same MessageException when
 * the pattern is missing or when no item belongs to it.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using Evt.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 支付方式
    /// </summary>
    [Serializable()]
    public class SettlePayment
    {
        /// <summary>
        /// 支付面额(多种支付方式统计)
        /// </summary>
        public decimal FaceAmount
        {
            get
            {
                // ExistsPaid guards the sum, so a null Payments list gives 0 instead of an
                // exception.
                return ExistsPaid ? CommonUtil.ToFixed(Payments.Sum(o => o.FaceAmount), 2) : 0M;
            }
        }

        /// <summary>
        /// 支付金额(多种支付方式统计)
        /// </summary>
        public decimal RealPaymentAmount
        {
            get
            {
                return ExistsPaid ? CommonUtil.ToFixed(Payments.Sum(o => o.Amount), 2) : 0.00M;
            }
        }

        /// <summary>
        /// 收款金额(多种支付方式统计)
        /// </summary>
        public decimal ReceivedAmount
        {
            get
            {
                if (ExistsPaid)
                {
                    // Voucher and third-platform coupon payments count the summed Amount as
                    // received, and every other pattern counts the summed FaceAmount; items with
                    // face 100 and amount 80 give 80 for a voucher and 100 otherwise.
                    if (PatternType == PaymentPatternType.Voucher
                        || (PatternType == PaymentPatternType.ThirdPlatFormPay
                        && PaymentPatternBiz.Instance.IsThirdCouponPay(PaymentPattern.ThirdPaymentType)))
                    {
                        return CommonUtil.ToFixed(Payments.Sum(o => o.Amount), 2);
                    }
                    else
                    {
                        return CommonUtil.ToFixed(Payments.Sum(o => o.FaceAmount), 2);
                    }
                }
                else
                {
                    return 0.00M;
                }
            }
        }

        /// <summary>
        /// 条码付款编号（用于查询支付状态）
        /// </summary>
        public string BarCodeKey { get; set; } = string.Empty;

        /// <summary>
        /// 付款模式
        /// </summary>
        public PaymentPatternInfo PaymentPattern { get; set; }

        /// <summary>
        /// 付款信息
        /// </summary>
        public List<IPaymentItem> Payments { get; set; }

        /// <summary>
        /// 是否券类付款
        /// 
        /// 如果是券类型，所有同一套餐的发生修改时候需要同步修改份数
        /// </summary>
        public bool IsTicketPay
        {
            get
            {
                // Uses the same voucher or coupon test as ReceivedAmount, further limited to
                // system patterns (IsSystem == 1); unlike the totals, it does not check
                // ExistsPaid.
                return (PatternType == PaymentPatternType.Voucher || (PatternType == PaymentPatternType.ThirdPlatFormPay && PaymentPatternBiz.Instance.IsThirdCouponPay(PaymentPattern.ThirdPaymentType))) && PaymentPattern.IsSystem == 1;
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// toString 
        /// </summary>
        /// <param name="showShortcutKey"></param>
        /// <returns></returns>
        public string ToString(bool showShortcutKey = false)
        {
            string showText = PaymentPattern.PaymentPatternName;
            if (showShortcutKey && !string.IsNullOrWhiteSpace(PaymentPattern.ShortcutKey))
            {
                // Shortcut keys longer than two characters are left out of the text; a key F2
                // gives the pattern name followed by (F2).
                if (PaymentPattern.ShortcutKey.Length <= 2)
                {
                    showText += "(" + PaymentPattern.ShortcutKey + ")";
                }
            }
            // When items are present, a second line shows the pattern symbol and the face total
            // formatted to two places, in parentheses.
            if (ExistsPaid)
            {
                showText += Environment.NewLine;
                showText += string.Format("({0}{1})", PaymentPattern.Symbol, CommonUtil.ToFixedStr(FaceAmount, 2));
            }
            return showText;
        }

        /// <summary>
        /// 付款类型备注（比例折、金额折）
        /// </summary>
        public string RemarkName
        {
            get
            {
                return RemarkAttribute.GetRemark((PaymentPatternType)PaymentPattern.PaymentPatternType);
            }
        }

        /// <summary>
        /// 是否有付款数据
        /// </summary>
        public bool ExistsPaid
        {
            get
            {
                return Payments != null && Payments.Count > 0;
            }
        }

        /// <summary>
        /// 付款类型
        /// </summary>
        public PaymentPatternType PatternType
        {
            get
            {
                if (PaymentPattern == null)
                {
                    throw new MessageException("付款类型错误");
                }
                if (Payments != null && Payments.Count > 0)
                {
                    // One matching item is enough; items of other patterns raise no error as long
                    // as at least one item carries this pattern's id.
                    if (!Payments.Exists(o => o.PatternInfo.PaymentPatternId == PaymentPattern.PaymentPatternId))
                    {
                        throw new MessageException("付款类型错误");
                    }
                }
                return (PaymentPatternType)PaymentPattern.PaymentPatternType;
            }
        }
    }
}
