using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// role表的实体类：角色
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "role")]
    public class RoleInfo : Model
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        [TableMapping(FieldName = "role_id", PrimaryKey = true)]
        public int RoleId { get; set; }

        /// <summary>
        /// 所属机构
        /// </summary>
        [TableMapping(FieldName = "role_organization_id")]
        public int OrganizationId { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
