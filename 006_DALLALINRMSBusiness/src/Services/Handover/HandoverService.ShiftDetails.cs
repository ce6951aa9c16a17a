/*
 * Builds three handover figures from the SqlSugar client: repayments grouped by payment method,
 * group-coupon totals per coupon code, and the open handover record. The two report methods take a
 * handover record and use its store, business date and Modifieddate as the window's start. They
 * add every total through a correlated subquery that repeats the outer filters. GetHandoverIdAsync
 * relies on GetCurrentHandoverAsync, which reads the cached online config to pick shift-based or
 * staff-based lookup.
 */
using System.Linq.Expressions;
using SqlSugar;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using static DALLALIN.RMS.Business.Services.Handover.HandoverService;
using HandoverPrintRequest = DALLALIN.RMS.Models.Dto.Printer.HandoverPrintRequest;

namespace DALLALIN.RMS.Business.Services.Handover
{
    /// <summary>
    /// 交接班服务类
    /// </summary>
    public partial class HandoverService : BaseService
    {
        /// <summary>
        /// Reports repayments that the handover's staff member recorded on the handover's business
        /// date, from its Modifieddate onward, with one row per payment id and Paytag pair. The
        /// amount is summed per group, with a null ActualAmount counted as 0. The name comes from
        /// the first matching payment row for the same store.
        /// </summary>
        public async Task<List<HandoverCrossDayRepaymentViewModel>> GetHandoverCrossDayRepaymentDetails(PosHandoverInfo handoverInfo)
        {
            // SaleType is tested in the WHERE clause. A repayment with no matching order therefore
            // has a null SaleType and is dropped, so the left join keeps only repayments tied to
            // normal-sale orders. The count subquery matches on payment id alone, not Paytag. If a
            // payment id appears under two Paytag values, both rows show that payment's full
            // repayment count.
            return await DbClient.Queryable<PosRepaymentOrder>()
                   .LeftJoin<PosOrder>((po, o) => po.Ordid == o.Ordid)
                   .Where((po, o) => po.Storeid == handoverInfo.Storeid &&
                       po.Businessdate == handoverInfo.Businessdate &&
                       po.Modifiedby == handoverInfo.Staffid &&
                       po.Modifieddate >= handoverInfo.Modifieddate && 
                       o.SaleType == (int)PosOrderSaleType.Normal)
                   .GroupBy((po, o) => new { po.Paymentid, o.Paytag })
                       .Select((po, o) => new HandoverCrossDayRepaymentViewModel
                       {
                           Paymentid = po.Paymentid,
                           Paymentname = SqlFunc.Subqueryable<PosPayment>()
                               .Where(p => p.Storeid == handoverInfo.Storeid && p.Paymentid == po.Paymentid)
                               .FirstOrDefault().Paymentname,
                           RepaymentActualAmount = SqlFunc.Sum(po.ActualAmount ?? 0),
                           RepaymentCount = SqlFunc.Subqueryable<PosRepaymentOrder>()
                               .LeftJoin<PosOrder>((rp, ro) => rp.Ordid == ro.Ordid)
                               .Where((rp, ro) => rp.Storeid == handoverInfo.Storeid &&
                                   rp.Businessdate == handoverInfo.Businessdate &&
                                   rp.Modifiedby == handoverInfo.Staffid &&
                                   rp.Modifieddate >= handoverInfo.Modifieddate &&
                                   rp.Paymentid == po.Paymentid && 
                                   ro.SaleType == (int)PosOrderSaleType.Normal)
                               .Count()
                       })
                   .ToListAsync();
        }

        /// <summary>
        /// 查找当前交接班信息
        /// </summary>
        /// <returns>交接班信息，不存在则返回新实例</returns>
        public static async Task<PosHandoverInfo> GetCurrentHandoverAsync()
        {
            // Handover must be switched on (IsOpenHandover == 1), or no lookup runs. HandoverType
            // 2 looks up the current shift's handover. Any other value looks up the handover of
            // the signed-in user's staff id.
            var handoverInfo = DataCache.Instance.OnlineConfig.IsOpenHandover == 1
                ? (DataCache.Instance.OnlineConfig.HandoverType == 2
                    ? await FindCurrentShiftHandoverAsync()
                    : await FindCurrentStaffHandoverAsync(ServiceContext.Current.User.StaffId))
                : null;

            // Callers never get null. A disabled handover or a missing record both yield a blank
            // PosHandoverInfo.
            return handoverInfo ?? new PosHandoverInfo();
        }

        /// <summary>
        /// 获取当前班次交接班Id
        /// </summary>
        /// <returns>交接班Id</returns>
        public static async Task<long> GetHandoverIdAsync()
        {
            // The result is never null, so the null-conditional below only guards the Id value
            // itself.
            var handover = await GetCurrentHandoverAsync();
            // A blank instance from a disabled or missing handover gives whatever Id it carries,
            // with 0 as the fallback.
            return handover?.Id ?? 0;
        }

        /// <summary>
        /// Totals group-coupon use for the handover's store and business date, on orders modified
        /// since the handover's Modifieddate. Only normal sales with a positive coupon amount
        /// count. Unlike the repayment report, nothing here filters by staff member.
        /// </summary>
        public async Task<List<HandoverGroupCouponDataViewModel>> GetHandoverGroupCouponDetails(PosHandoverInfo handover)
        {
            // Rows are grouped by coupon code and group coupon code, and each total is filtered by
            // both. For example, two coupon codes priced 30 and 50 in one group give two rows,
            // one with Price 30 and one with Price 50, each with Qty 1.
            var query = DbClient.Queryable<PosOrderCoupon>()
                .LeftJoin<PosOrder>((oc, o) => oc.Ordid == o.Ordid)
                .Where((oc, o) => oc.Storeid == handover.Storeid && oc.Businessdate == handover.Businessdate && o.Modifieddate >= handover.Modifieddate && o.Couponamount > 0 && o.SaleType == (int)PosOrderSaleType.Normal)
                .GroupBy((oc) => new { oc.Couponcode, oc.Groupcouponcode })
                .Select((oc) => new HandoverGroupCouponDataViewModel
                {
                    Couponcode = oc.Couponcode,
                    Groupcouponcode = oc.Groupcouponcode,
                    Price = SqlFunc.Subqueryable<PosOrderCoupon>()
                        .LeftJoin<PosOrder>((c, co) => c.Ordid == co.Ordid)
                        .Where((c, co) => c.Couponcode == oc.Couponcode && c.Groupcouponcode == oc.Groupcouponcode &&
                            c.Storeid == handover.Storeid &&
                            c.Businessdate == handover.Businessdate &&
                            co.Modifieddate >= handover.Modifieddate && co.Couponamount > 0 &&
                            co.SaleType == (int)PosOrderSaleType.Normal)
                        .Sum(c => c.Price),
                    Discountprice = SqlFunc.Subqueryable<PosOrderCoupon>()
                        .LeftJoin<PosOrder>((c, co) => c.Ordid == co.Ordid)
                        .Where((c, co) => c.Couponcode == oc.Couponcode && c.Groupcouponcode == oc.Groupcouponcode &&
                            c.Storeid == handover.Storeid &&
                            c.Businessdate == handover.Businessdate &&
                            co.Modifieddate >= handover.Modifieddate && co.Couponamount > 0 &&
                            co.SaleType == (int)PosOrderSaleType.Normal)
                        .Sum(c => c.Discountprice),
                    Realprice = SqlFunc.Subqueryable<PosOrderCoupon>()
                        .LeftJoin<PosOrder>((c, co) => c.Ordid == co.Ordid)
                        .Where((c, co) => c.Couponcode == oc.Couponcode && c.Groupcouponcode == oc.Groupcouponcode &&
                            c.Storeid == handover.Storeid &&
                            c.Businessdate == handover.Businessdate &&
                            co.Modifieddate >= handover.Modifieddate && co.Couponamount > 0 &&
                            co.SaleType == (int)PosOrderSaleType.Normal)
                        .Sum(c => c.Realprice),
                    Qty = SqlFunc.Subqueryable<PosOrderCoupon>()
                        .LeftJoin<PosOrder>((c, co) => c.Ordid == co.Ordid)
                        .Where((c, co) => c.Couponcode == oc.Couponcode && c.Groupcouponcode == oc.Groupcouponcode &&
                            c.Storeid == handover.Storeid &&
                            c.Businessdate == handover.Businessdate &&
                            co.Modifieddate >= handover.Modifieddate && co.Couponamount > 0 &&
                            co.SaleType == (int)PosOrderSaleType.Normal)
                        .Count()
                });

            // Runs as one statement. Price, Discountprice, Realprice and Qty each come from their
            // own subquery, correlated on the group's two coupon codes.
            return await query.ToListAsync();
        }
    }
}
