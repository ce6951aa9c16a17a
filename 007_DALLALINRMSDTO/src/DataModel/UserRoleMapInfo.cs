/*
 * Declares a serializable row tied to the user_role_map table that pairs one role id with one user
 * id under its own user_role_id key, plus audit and status fields.
 */
using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "user_role_map")]
    public class UserRoleMapInfo : Model
    {
        #region Field Mapping
        [TableMapping(FieldName = "user_role_id", PrimaryKey = true)]
        public int UserRoleId { get; set; }
        /// <summary>
        /// RoleId and UserId are plain ints. This class neither checks that they exist nor prevents
        /// duplicate user and role pairs.
        /// </summary>
        [TableMapping(FieldName = "role_id")]
        public int RoleId { get; set; }
        [TableMapping(FieldName = "user_id")]
        public int UserId { get; set; }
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
    }
}
