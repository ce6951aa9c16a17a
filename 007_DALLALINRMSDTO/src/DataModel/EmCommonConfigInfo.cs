/*
 * Maps rows of em_common_config. Each row pairs a long id with a JSON text column and an org id,
 * plus created, modified, status and sync columns. ConfigJson is kept as a raw string, and nothing
 * here parses it.
 */
using Evt.Framework.DataAccess;
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// This class has no [Serializable] attribute, unlike the takeout order classes, so
    /// BinaryFormatter rejects an instance with a SerializationException.
    /// </summary>
    [TableMapping(TableName = "em_common_config")]
	public class EmCommonConfigInfo:Model
	{
        public EmCommonConfigInfo()
		{
		}
        #region Model
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        [TableMapping(FieldName = "config_json")]
        public string ConfigJson { get; set; }

        [TableMapping(FieldName = "org_id")]
        public int OrgId { get; set; }

        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }
        #endregion Model
    }
}
