/*
 * Declares a serializable bill print template record tied to the bill_print_template table, keyed
 * by print_template_id, with the template body stored as one string column.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bill_print_template")]
    public class BillPrintTemplateInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "print_template_id", PrimaryKey = true)]
        public int PrintTemplateId { get; set; }
        [TableMapping(FieldName = "print_template_name")]
        public string PrintTemplateName { get; set; }
        /// <summary>
        /// The FieldName is written as bill_Type with a capital T. The mapping uses the string
        /// exactly as written.
        /// </summary>
        [TableMapping(FieldName = "bill_Type")]
        public int BillType { get; set; }
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { get; set; }
        /// <summary>
        /// IsEnable and IsDefault are int flags. Nothing here limits how many templates per bill
        /// type carry IsDefault.
        /// </summary>
        [TableMapping(FieldName = "is_default")]
        public int IsDefault { get; set; }
        [TableMapping(FieldName = "template_body")]
        public string TemplateBody { get; set; }
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
        #endregion
    }
}
