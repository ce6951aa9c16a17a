/*
 * Builds the barcode strings that DecodeBarcodeRule parses. The constructor shifts the value up by
 * a fixed offset and encodes it once with BarcodeCodec.A. Each property prefixes its own type
 * flag, A001 through A008, to that same encoding.
 */
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    /// <summary>
    /// 条码编码规则
    /// 用作用 salesKey+value转成15位编码，并对编码进行解码
    /// 编码的方式是 1000000000000000000+原始值 经 BarcodeCodec.A 转换成字符，前面加上4位编码标志
    /// 解码规则是
    /// 1)取出从第5位开始的字符串，经 BarcodeCodec.B 解析后减去 1000000000000000000 得到原始值
    /// 2)前4位做为编码标志
    /// </summary>
    public class EncodeBarcodeRule
    {
        private const long MAX_CODE_VALUE = 8999999999999999999;
        private const long MIN_CODE_VALUE = 1000000000000000000;

        /// <summary>
        /// 编码后的数据
        /// </summary>
        private string rawEncodeValue = string.Empty;

        public EncodeBarcodeRule(long codeValue)
        {
            // The limit is checked before the offset is added, so an over-limit value throws
            // BusinessLogicException before any encoding.
            if (codeValue >= MAX_CODE_VALUE) throw new BusinessLogicException($"数据值不能超过{MAX_CODE_VALUE}");
            // The decoder subtracts this same constant, so both classes must keep the same
            // MIN_CODE_VALUE.
            long newValue = codeValue + MIN_CODE_VALUE;
            rawEncodeValue = MessagePackResolvers.BarcodeCodec.A(newValue);
        }

        public string DespositBarcode => "A001" + rawEncodeValue;

        public string MemberCardBarcode => "A002" + rawEncodeValue;

        public string CouponBarcode => "A003" + rawEncodeValue;

        public string CrossDishBarcode => "A004" + rawEncodeValue;

        public string CreditCustomerBarcode => "A005" + rawEncodeValue;

        public string DishCodeBarcode => "A006" + rawEncodeValue;
        
        public string ExpiryMaterialBarcode => "A007" + rawEncodeValue;

        public string MealBarcode => "A008" + rawEncodeValue;
    }
}
