/*
 * Holds one organization record: identity and names, brand and distribution links, type and level,
 * contact fields, registration state, service terminal data, coordinates, a function string and
 * audit fields. Unlike most records in this namespace, its key is OrganizationId rather than Id
 * and OrgId. It only stores values.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncOrganizationVModel
    {
        public long OrganizationId { get; set; }
        public string OrganizationSerial { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationShortName { get; set; }
        public string MnemonicCode { get; set; }
        public string ShopCode { get; set; }
        public long BrandId { get; set; }
        public long DistributionCenterId { get; set; }
        public int OrganizationType { get; set; }
        public int IsEnable { get; set; }
        /// <summary>
        /// ParentId and LevelId are ints, so they hold values only up to int.MaxValue.
        /// </summary>
        public int ParentId { get; set; }
        public int LevelId { get; set; }
        public string Linkman { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// IsRegister is stored apart from RegisteredTime, which stays DateTime.MinValue until set.
        /// </summary>
        public int IsRegister { get; set; }
        public DateTime RegisteredTime { get; set; }
        public string RmsServiceMac { get; set; }
        public long RmsServiceTerminalId { get; set; }
        /// <summary>
        /// Longitude and Latitude are decimals with no range check here; both are 0 when unset.
        /// </summary>
        public decimal Longitude { get; set; }
        public decimal Latitude { get; set; }
        public string Function { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
