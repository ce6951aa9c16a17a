using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure.Modules.PagingHelper.Filter;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Logo path for a given LogoType.
    /// </summary>
    public class MerchantLogoInfoViewModel
    {
        /// <summary>
        /// logo类型
        /// </summary>
        public int LogoType { get; set; }
        public string Path { get; set; }
    }
}
