using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 送菜记录（send_dish），随消费数据上传到在线库 pos_send_dish
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "send_dish")]
    public class SendDishInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "send_dish";

        /// <summary>
        /// 送菜记录ID
        /// </summary>
        [TableMapping(FieldName = "send_id", PrimaryKey = true)]
        public long SendId { get; set; }
    }
}
