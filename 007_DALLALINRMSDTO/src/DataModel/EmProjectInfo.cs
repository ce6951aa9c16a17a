using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  平面设计图表
    /// </summary>
    [TableMapping(TableName = "em_project")]
    public class EmProjectInfo : Model
    {
        /// <summary>
        /// Maps one row of em_project, a floor-plan design. Snapshot and Content are both kept as
        /// plain strings, and Width and Height are int canvas sizes stored beside them. IsStop and
        /// IsSystem are int flags with 0 for no and 1 for yes. OrgId and CreatedOrg are separate
        /// columns, so the owning entity and the creating entity can differ. Unset dates default to
        /// DateTime.MinValue.
        /// </summary>
        public EmProjectInfo() { }

        /// <summary>
        ///  id
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "id")]
        public long Id { get; set; }

        /// <summary>
        ///  项目名称
        /// </summary>
        [TableMapping(FieldName = "name")]
        public string Name { get; set; }

        /// <summary>
        ///  项目描述
        /// </summary>
        [TableMapping(FieldName = "description")]
        public string Description { get; set; }

        /// <summary>
        ///  画布快照
        /// </summary>
        [TableMapping(FieldName = "snapshot")]
        public string Snapshot { get; set; }

        /// <summary>
        ///  绘图命令
        /// </summary>
        [TableMapping(FieldName = "content")]
        public string Content { get; set; }

        /// <summary>
        ///  纸张大小
        /// </summary>
        [TableMapping(FieldName = "size")]
        public string Size { get; set; }

        /// <summary>
        ///  方向
        /// </summary>
        [TableMapping(FieldName = "direction")]
        public string Direction { get; set; }

        /// <summary>
        ///  画布高
        /// </summary>
        [TableMapping(FieldName = "height")]
        public int Height { get; set; }

        /// <summary>
        ///  是否停售 0否 1是
        /// </summary>
        [TableMapping(FieldName = "is_stop")]
        public int IsStop { get; set; }

        /// <summary>
        ///  画布宽
        /// </summary>
        [TableMapping(FieldName = "width")]
        public int Width { get; set; }

        /// <summary>
        ///  业务实体Id
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public int OrgId { get; set; }

        /// <summary>
        ///  创建者业务实体Id
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        ///  创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        ///  创建日期
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        ///  修改人ID
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        ///  修改日期
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        ///  信息状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        ///  数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
        public int SyncStatus { get; set; }

        /// <summary>
        ///  是否是系统流程任务，后续传给Kettle执行
        /// </summary>
        [TableMapping(FieldName = "is_system")]
        public int IsSystem { get; set; }
    }
}
