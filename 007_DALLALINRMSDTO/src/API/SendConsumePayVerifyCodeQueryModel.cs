/*
 * Carries a member card, real mobile number and consumption, with a decimal pay amount, for a
 * payment verification code.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SendConsumePayVerifyCodeQueryModel
    {
        public int MemberCardId { get; set; }

        public string RealMobile { get; set; }

        public long ConsumptionId { get; set; }
        /// <summary>
        /// 结账金额
        /// </summary>
        public decimal PayAmount { get; set; }
    }
}
