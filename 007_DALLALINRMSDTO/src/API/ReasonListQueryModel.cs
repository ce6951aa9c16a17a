/*
 * Carries one int ReasonType on top of the LoginNameModel fields.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class ReasonListQueryModel : LoginNameModel
    {
        /// <summary>
        /// 原因类型
        /// </summary>
        public int ReasonType { get; set; }
    }
}
