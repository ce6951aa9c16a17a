/*
 * Plain data holders with no logic of their own: one carries a coupon's pre-check details along
 * with a ticket and token, one carries a redemption outcome, and the third pairs that outcome with
 * a list of tickets for the front-end redemption page.
 */
using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 团购单验证优惠券信息
    /// </summary>
    public class CouponPrepareModel
    {
        public int count { get; set; }
        public decimal couponBuyPrice { get; set; }
        public string couponCode { get; set; }
        public string couponEndTime { get; set; }
        public string dealBeginTime { get; set; }
        public string dealTitle { get; set; }
        public string message { get; set; }
        public int minConsume { get; set; }
        /// <summary>
        /// Declared unsigned, so a negative group id cannot be stored here.
        /// </summary>
        public uint rms_group_id { get; set; }
        public int result { get; set; }
        public List<string> encrypted_codes { get; set; }
        public TickPaymentModel Ticket { get; set; }
        public string verify_token { get; set; }
    }

    /// <summary>
    /// 团购单核销返回结果
    /// </summary>
    public class CouponConsumeModel
    {
        public string[] couponCodes { get; set; }
        public string dealTitle { get; set; }
        public string dealid { get; set; }//此次团购单ID
        public string message { get; set; }
        public int result { get; set; }
    }

    /// <summary>
    /// 提供给前端团单核销页面显示的数据ViewModel
    /// </summary>
    public class CouponConsumeResultViewModel
    {
        public CouponConsumeModel CouponConsumeResult { get; set; }
        /// <summary>
        /// Nothing here initializes this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<TickPaymentModel> Tickets { get; set; }
    }
}
