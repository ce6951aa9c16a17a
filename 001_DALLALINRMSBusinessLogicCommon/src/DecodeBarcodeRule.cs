/*
 * Splits a 15-character scanned code into a four-character type flag and a number, undoing
 * EncodeBarcodeRule. The last 11 characters pass through BarcodeCodec.B and the fixed offset is
 * subtracted. Any other length, or input on which B throws, leaves the flag empty and the value 0,
 * so every Is… check is false. A null string throws from the constructor because Length is read
 * outside the try.
 */
using System;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    /// <summary>
    /// 条码编码规则
    /// 用作用 salesKey+value组成15位编码值，对扫描到的编码值进行解码获得原始salesKey和value
    /// 编码值前4位为编码标志，其余部分为 1000000000000000000+原始值 经 BarcodeCodec.A 转换后的字符
    /// 解码规则是
    /// 1)取出从第5位开始的字符串，经 BarcodeCodec.B 解析后减去 1000000000000000000 得到原始值
    /// 2)前4位做为编码标志
    /// </summary>
    public class DecodeBarcodeRule
    {
        private const long MIN_CODE_VALUE = 1000000000000000000;
        /// <summary>
        /// 原始数据
        /// </summary>
        private long rawValue = 0;

        /// <summary>
        /// 编码标志
        /// </summary>
        private string rawFlag = string.Empty;

        /// <summary>
        /// 指定解码的内容
        /// </summary>
        /// <param name="encodeValue"></param>
        public DecodeBarcodeRule(string encodeValue)
        {
            // Fifteen characters are four flag characters followed by eleven encoded characters.
            if (encodeValue.Length == 15)
            {
                try
                {
                    long originalValue = MessagePackResolvers.BarcodeCodec.B(encodeValue.Substring(4));
                    // The flag is set only after B succeeds, so a failed decode never leaves a
                    // flag with no value.
                    rawFlag = encodeValue.Substring(0, 4);
                    rawValue = originalValue - MIN_CODE_VALUE;
                }
                catch{}
            }
        }

        /// <summary>
        /// 是POS相关格式
        /// 统一用新规则
        /// </summary>
        public bool IsDallalinBarcode => rawFlag.Length == 4 && rawFlag.StartsWith("A0") && rawValue > 0;

        /// <summary>
        /// Returns 0 when nothing was decoded. IsDallalinBarcode also requires the value to be
        /// positive.
        /// </summary>
        public long Barcode => rawValue;

        public bool IsDespositBarcode => "A001".Equals(rawFlag);

        public bool IsMemberCardBarcode => "A002".Equals(rawFlag);

        public bool IsCouponBarcode => "A003".Equals(rawFlag);

        public bool IsCrossDishBarcode => "A004".Equals(rawFlag);

        public bool IsCreditCustomerBarcode => "A005".Equals(rawFlag);

        public bool IsDishCodeBarcode => "A006".Equals(rawFlag);

        public bool ExpiryMaterialBarcode => "A007".Equals(rawFlag);
    }
}
