using System.Collections.Generic;
using System.Data;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 下载/上传数据集数据存储容器
    /// </summary>
    public class SyncDataContainer
    {
        /// <summary>
        /// 获取表的主键信息
        /// </summary>
        public Dictionary<string, List<string>> SyncDataTableParimaryKeys { get; set; }
        /// <summary>
        /// 获取数据库同步数据的数据集对象
        /// </summary>
        public DataSet SyncData { get; set; }
    }
}
