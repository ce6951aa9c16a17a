using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 同步表配置
    /// </summary>
    public class SyncTable
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 目标表名（上传、下载同步的目标表）
        /// </summary>
        public string TargetTableName { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string PrimaryKey { get; set; }
        /// <summary>
        /// 目标表主键
        /// </summary>
        public string TargetPrimaryKey { get; set; }
        /// <summary>
        /// 版本字段
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 查询sql语句
        /// </summary>
        public string SelectSql { get; set; }
        /// <summary>
        /// 修改sql语句
        /// </summary>
        public string UpdateSql { get; set; }
        /// <summary>
        /// 列集
        /// </summary>
        public List<SyncColumn> Columns { get; set; }
    }
    /// <summary>
    /// 同步列
    /// </summary>
    public class SyncColumn
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 表ID
        /// </summary>
        public int TableID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 必需
        /// </summary>
        public bool Require { get; set; }
    }
    /// <summary>
    /// 同步数据配置
    /// </summary>
    public class SyncDataConfig
    {
        /// <summary>
        /// 列表数据
        /// </summary>
        public List<SyncTable> Tables { get; set; }
        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="tableName">列名称</param>
        /// <returns></returns>
        public SyncTable GetTableConfig(string tableName)
        {
            // GetTableConfigByTableName already matches on Name as well as on TargetTableName.
            var r = GetTableConfigByTableName(tableName);
            if (r != null)
            {
                return r;
            }

            // First() throws when nothing matches.
            return Tables.Where(t => t.Name == tableName).First();
        }
        /// <summary>
        /// 根据目标表名取得表数据描述
        /// </summary>
        /// <param name="targetTableName"></param>
        /// <returns></returns>
        public SyncTable GetTableConfigByTableName(string targetTableName)
        {
            // First() throws InvalidOperationException when no table matches, and it throws on a
            // null Tables list. It never returns null, so the null check in GetTableConfig never
            // falls through to the line after it.
            return Tables.Where(t => t.TargetTableName == targetTableName || t.Name == targetTableName).First();
        }
    }
}
