/*
 * Carries shop authorization data: code, key, name, an unsigned organization number, a Mac string
 * and TZL.
 */
namespace DALLALIN.RMS.DTO.DataDTO
{
    public class DataAuthorizationResultModel
    {
        public string TZL { get; set; }

        public string ShopCode { get; set; }

        public string ShopKey { get; set; }

        public string ShopName { get; set; }

        public uint ShopOrg { get; set; }

        public string Mac { get; set; }
    }
}
