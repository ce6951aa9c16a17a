namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MemberSetting
{
    /// <summary>
    /// An org reference kept inside settings lists. OrganizationId is the only field that is not
    /// nullable; the code and name are optional and may be missing.
    /// </summary>
    public class OrgSettingVModel
    {
        /// <summary>
        /// OrganizationId
        /// </summary>
        public long OrganizationId { get; set; }

        /// <summary>
        /// ShopCode
        /// </summary>
        public string? ShopCode { get; set; }
        /// <summary>
        /// OrganizationName
        /// </summary>
        public string? OrganizationName { get; set; }
    }
}
