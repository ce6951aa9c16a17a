/*
 * Pairs an integer logo type code with a path string for a merchant logo; it holds no logic.
 */
using System.ComponentModel.DataAnnotations;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO
{
    public class MerchantLogoInfoViewModel
    {
        /// <summary>
        /// logo类型
        /// </summary>
        public int LogoType { get; set; }
        public string Path { get; set; }
    }
}
