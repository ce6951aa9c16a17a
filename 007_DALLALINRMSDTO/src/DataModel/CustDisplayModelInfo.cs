using System;

namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;

    /// <summary>
    ///  [cust_display_model]
    /// </summary>
    [System.Serializable()]
    [TableMapping(TableName = "cust_display_model")]
    public class CustDisplayModelInfo : Model
    {
        #region Properties
        /// <summary>
        ///  [cust_display_model_id]
        /// </summary>
        [TableMapping(FieldName = "cust_display_model_id", PrimaryKey = true)]
        public int CustDisplayModelId { get; set; }
        /// <summary>
        ///  [cust_display_model_name]
        /// </summary>
        [TableMapping(FieldName = "cust_display_model_name")]
        public string CustDisplayModelName { get; set; }
        /// <summary>
        ///  [cmd_init]
        /// </summary>
        [TableMapping(FieldName = "cmd_init")]
        public string CmdInit { get; set; }
        /// <summary>
        ///  [cmd_light_on]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_on")]
        public string CmdLightOn { get; set; }
        /// <summary>
        ///  [cmd_light_black]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_black")]
        public string CmdLightBlack { get; set; }
        /// <summary>
        ///  [cmd_light_price]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_price")]
        public string CmdLightPrice { get; set; }
        /// <summary>
        ///  [cmd_light_total]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_total")]
        public string CmdLightTotal { get; set; }
        /// <summary>
        ///  [cmd_light_summoney]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_summoney")]
        public string CmdLightSummoney { get; set; }
        /// <summary>
        ///  [cmd_light_chge]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_chge")]
        public string CmdLightChge { get; set; }
        /// <summary>
        ///  [cmd_light_text]
        /// </summary>
        [TableMapping(FieldName = "cmd_light_text")]
        public string CmdLightText { get; set; }
        /// <summary>
        ///  [created_on]
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        #endregion
    }
}
