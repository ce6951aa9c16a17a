using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// role_operation表的实体类：角色拥有的操作权限
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "role_operation")]
    public class RoleOperationInfo : Model
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        [TableMapping(FieldName = "role_id")]
        public int RoleId { get; set; }

        /// <summary>
        /// 操作ID
        /// </summary>
        [TableMapping(FieldName = "operation_id")]
        public int OperationId { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
