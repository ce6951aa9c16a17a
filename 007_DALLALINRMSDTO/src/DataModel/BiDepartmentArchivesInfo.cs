/*
 * Declares a serializable department record tied to the bi_department_archives table, one property
 * per mapped column, keyed by department_archives_id, plus one extra property that is not mapped.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_department_archives")]
    public class BiDepartmentArchivesInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "department_archives_id", PrimaryKey = true)]
        public int DepartmentArchivesId { get; set; }
        [TableMapping(FieldName = "department_serial")]
        public string DepartmentSerial { get; set; }
        [TableMapping(FieldName = "department_name")]
        public string DepartmentName { get; set; }
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }
        /// <summary>
        /// ParentId, UsingType and LevelId are plain ints. Any link to another department is kept
        /// only as a number, with no check in this class.
        /// </summary>
        [TableMapping(FieldName = "parent_id")]
        public int ParentId { get; set; }
        [TableMapping(FieldName = "using_type")]
        public int UsingType { get; set; }
        [TableMapping(FieldName = "level_id")]
        public int LevelId { get; set; }
        [TableMapping(FieldName = "department_code")]
        public string DepartmentCode { get; set; }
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
        #endregion

        /// <summary>
        /// Only this property sits outside the mapped region and has no TableMapping attribute, so
        /// it is not declared against any column. It stays null unless code sets it. String here is
        /// the same type as string.
        /// </summary>
        public String DepartmentNameEx { get; set; }
    }
}
