/*
 * Filters group-buy coupon verification details: one drops details whose VerifyRecordDetailId is
 * shared with another detail, the other drops details already matched by a reconciled record.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 消费操作
    /// </summary>
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 过滤有关联的团购核销退款
        /// </summary>
        /// <param name="refundCouponDetails"></param>
        /// <returns></returns>
        private GroupCouponVerfityDetailVModel[] FilterRelationRefundCouponDetails(IEnumerable<GroupCouponVerfityDetailVModel> refundCouponDetails)
        {
            // Materialized once so the nested scan below reads a fixed array rather than
            // re-enumerating the source.
            var details = refundCouponDetails.ToArray();
            // ReferenceEquals keeps a detail from matching itself; ids 5, 5, 7 yield only the 7
            // detail, since both 5s are removed rather than deduplicated.
            return details.Where(by => !details.Any(by1 => !ReferenceEquals(by1, by) && by1.VerifyRecordDetailId == by.VerifyRecordDetailId)).ToArray();
        }
        /// <summary>
        /// 过滤冲销的团购核销
        /// </summary>
        /// <param name="IsReservedCouponDetails"></param>
        /// <param name="reconcileds"></param>
        /// <returns></returns>
        private GroupCouponVerfityDetailVModel[] FilterIsReservedCouponDetails(GroupCouponVerfityDetailVModel[] IsReservedCouponDetails, IEnumerable<ThirdCouponReconciledExtraVModel> reconcileds)
        {
            // Matching uses VerifyRecordDetailId alone, rescanning reconcileds for each coupon.
            return IsReservedCouponDetails.Where(coupon => !reconcileds.Any(by => by.VerifyRecordDetailId == coupon.VerifyRecordDetailId)).ToArray();
        }
    }
}
