/*
 * Scrambles money amounts in a reversible way. tommmme maps whole-cent absolute values below Prime
 * into a band starting at Mark, IsEncoded recognizes that band, and the extension method tommmmmde
 * maps such values back.
 */
namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 金额编码：保存前 tommmme 编码金额（Consts.EncodeAmt 开启时），实体的金额属性读取时 tommmmmde 还原。
    /// 以分为单位，对金额的绝对值做模素数的仿射置换，再加上标记偏移 Mark，符号不变。
    /// 编码后的绝对值落在 [Mark, Mark + Prime) 分之间，仍是两位小数，可存入 decimal(11,2) 列；
    /// 未编码的金额（绝对值小于 Mark）还原时原样返回，所以未开启编码时保存的数据照常读取。
    /// </summary>
    public static class emmmmm
    {
        private const decimal Mark = 50000000000m;
        private const decimal Prime = 49999999967m;
        private const decimal Multiplier = 829348951m;
        private const decimal MultiplierInverse = 24056640649m;
        private const decimal Shift = 13579246801m;

        /// <summary>
        /// 是否为编码后的金额
        /// </summary>
        public static bool IsEncoded(decimal value)
        {
            decimal cents = System.Math.Abs(value) * 100m;
            return cents >= Mark && cents < Mark + Prime && cents == decimal.Truncate(cents);
        }

        /// <summary>
        /// 编码金额。已编码的金额、超出编码范围的金额和不足一分的金额（多于两位小数）原样返回
        /// </summary>
        public static decimal tommmme(decimal value)
        {
            decimal cents = System.Math.Abs(value) * 100m;
            if (cents != decimal.Truncate(cents) || cents >= Prime)
            {
                return value;
            }
            // Example: 0 gives coded 13579246801 and returns 635792468.01. The largest product
            // stays about 20 digits long, within decimal's 28 digits, so the modulo is exact.
            decimal coded = (cents * Multiplier + Shift) % Prime;
            decimal result = (Mark + coded) / 100m;
            return value < 0 ? -result : result;
        }

        /// <summary>
        /// 还原 tommmme 编码的金额；未编码的金额原样返回
        /// </summary>
        public static decimal tommmmmde(this decimal value)
        {
            if (!IsEncoded(value))
            {
                return value;
            }
            decimal coded = System.Math.Abs(value) * 100m - Mark;
            // Decimal % keeps the dividend's sign, so adding Prime and taking % again brings a
            // negative difference back into [0, Prime). The round trip holds only while
            // MultiplierInverse is the inverse of Multiplier modulo Prime and Shift matches the
            // encoder.
            decimal cents = ((coded - Shift) % Prime + Prime) % Prime * MultiplierInverse % Prime;
            decimal result = cents / 100m;
            return value < 0 ? -result : result;
        }
    }
}
