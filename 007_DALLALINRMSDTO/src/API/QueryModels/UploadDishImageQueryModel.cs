/*
 * Carries up to six image strings, a format string and two identifiers for a dish image upload. It
 * is marked Serializable and holds no logic.
 */
using System;

namespace DALLALIN.RMS.DTO.API.QueryModels
{
    [Serializable]
    public class UploadDishImageQueryModel
    {

        public string Img1 { get; set; }
        public string Img2 { get; set; }
        public string Img3 { get; set; }

        public string Img4 { get; set; }

        public string Img5 { get; set; }

        public string Img6 { get; set; }


        public string FormatStr { get; set; }

        /// <summary>
        ///  要保存的文件夹
        /// </summary>
        public string Shop_id { get; set; }

        //门店ID
        public string Merchant_id { get; set; }
    }
}
