/*
 * Maps a row of the consumption_external_sys_map table, linking a consumption ID to an external
 * code and an external platform flag; the TableMapping attributes tie the class to that table and
 * each property to a column.
 */
namespace DALLALIN.RMS.DTO.DataModel
{
    using Evt.Framework.Common;
    using Evt.Framework.DataAccess;
    using System;
    /// <summary>
    /// MapId is the primary key and is a string, not a number.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_external_sys_map")]
    public class ConsumptionExternalSysMapInfo : Model
    {
        /// <summary>
        /// 映射ID
        /// </summary>
        [TableMapping(FieldName = "map_id", PrimaryKey = true)]
        public string MapId { get; set; }

        /// <summary>
        /// 消费Id
        /// </summary>
		[TableMapping(FieldName = "consumption_id")] 
		public string ConsumptionId { get; set; }

        /// <summary>
        /// 第三方编码
        /// </summary>
		[TableMapping(FieldName = "external_code")] 
		public string ExternalCode { get; set; }

        /// <summary>
        /// 第三方平台标识
        /// </summary>
		[TableMapping(FieldName = "external_flag")] 
		public string ExternalFlag { get; set; }

    }
}
