/*
 * Pairs a verification code string with a real mobile number string.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ValidConsumePayCodeQueryModel
    {
        public string Code { get; set; }

        public string RealMobile { get; set; }
    }
}
