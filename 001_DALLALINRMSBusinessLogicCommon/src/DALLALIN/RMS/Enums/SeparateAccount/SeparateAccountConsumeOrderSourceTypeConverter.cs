/*
 * Maps an order's business source onto the smaller set of source categories used when viewing
 * consumption orders for separate accounts. MTTakeout and ELETakeout keep their own categories,
 * and every other source falls into InStoreOrder.
 */
using System;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.Enums.SeparateAccount
{
    public static class SeparateAccountConsumeOrderSourceTypeConverter
    {
        /// <summary>
        /// 订单业务来源转换已方便在分账查看消费业务单
        /// </summary>
        public static SeparateAccountConsumeOrderSourceType Convert(OrderSourceType orderSource)
        {
            SeparateAccountConsumeOrderSourceType sourceType;
            switch (orderSource)
            {
                // These nine in-store sources are listed explicitly, but the default branch gives
                // them the same InStoreOrder result.
                case OrderSourceType.POS:
                case OrderSourceType.MPOS:
                case OrderSourceType.EMenu:
                case OrderSourceType.PosSelfOrder:
                case OrderSourceType.POSBooking:
                case OrderSourceType.CustomerSelfBooking:
                case OrderSourceType.WxScanOrderDish:
                case OrderSourceType.ZfbScanOrderDish:
                case OrderSourceType.YsfScanOrderDish:
                    sourceType = SeparateAccountConsumeOrderSourceType.InStoreOrder;
                    break;
                case OrderSourceType.MTTakeout:
                    sourceType = SeparateAccountConsumeOrderSourceType.MTTakeout;
                    break;
                case OrderSourceType.ELETakeout:
                    sourceType = SeparateAccountConsumeOrderSourceType.ELETakeout;
                    break;
                // Any OrderSourceType not named above, including values added later, is reported
                // as InStoreOrder. A new takeout channel is therefore counted as in-store unless
                // it gets its own case.
                default:
                    sourceType = SeparateAccountConsumeOrderSourceType.InStoreOrder;
                    break;
            }

            return sourceType;
        }
    }
}
