/*
 * Maps the printer_brand table: an int printer_brand_id key, the brand name, a status code and a
 * sort_index, each bound to its column by TableMapping.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// PrinterModelInfo has an int BrandId column of the same type as this key. SortIndex is a
    /// plain int, and no ordering is applied here.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "printer_brand")]
    public class PrinterBrandInfo : Model
    {

        /// <summary>
        /// printer_brand_id
        /// </summary>		
        [TableMapping(FieldName = "printer_brand_id", PrimaryKey = true)]
        public int PrinterBrandId { get; set; }

        /// <summary>
        /// brand_name
        /// </summary>		
        [TableMapping(FieldName = "brand_name")]
        public string BrandName { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// sort_index
        /// </summary>		
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }
    }
}
