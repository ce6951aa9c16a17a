/*
 * Snaps an amount to a multiple of digits by dividing, rounding the quotient by the rule, then
 * multiplying back; a digits of zero makes the decimal division throw.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using System;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    public static class ConsumtpionAmountLogicBiz
    {
        /// <summary>
        /// 計算時間帯部分金額
        /// </summary>
        public static decimal CalculateSmallAmount(decimal amount, WipingZeroAlgorithmRules rule, decimal digits)
        {
            switch (rule)
            {
                case WipingZeroAlgorithmRules.Rounding:
                    // Midpoints go away from zero: 1235 with digits 10 gives 123.5, rounded to
                    // 124, so 1240.
                    return Math.Round(amount / digits, MidpointRounding.AwayFromZero) * digits;

                case WipingZeroAlgorithmRules.Ceiling:
                    // Ceiling rounds up toward positive infinity, so 1231 with digits 10 gives
                    // 1240.
                    return Math.Ceiling(amount / digits) * digits;

                case WipingZeroAlgorithmRules.Floor:
                    return Math.Floor(amount / digits) * digits;

                default:
                    // Any other rule value returns the amount unchanged, without dividing.
                    return amount;
            }
        }
    }
}
