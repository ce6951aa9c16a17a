/*
 * Serializable holder for a single logo file string, with no logic.
 */
using System;

namespace DALLALIN.RMS.DTO.API.QueryModels
{
    [Serializable]
    public class UploadLogoImageQueryModel
    {
        public string LogoFile { get; set; }
    }
}
