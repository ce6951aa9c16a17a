/*
 * Holds column settings for one grid (index, name and width) and stores them as JSON in a file
 * named after that grid. New creates an empty set, Add appends entries, Save writes the file, and
 * Load reads it back by grid name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.SOLRITRA.WinControls.BM
{
    /// <summary>
    /// 表格列集合
    /// </summary>
    [Serializable]
    public class GridColumnSetCollection
    {

        public List<GridColumnSet> List { get; set; }
        /// <summary>
        /// 对应表格索引
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 表格列集合
        /// </summary>
        private GridColumnSetCollection(string name)
        {
            List = new List<GridColumnSet>();
            this.Name = name;
        }
        /// <summary>
        /// 增加表格列设置
        /// </summary>
        /// <param name="item"></param>
        public void Add(GridColumnSet item)
        {
            List.Add(item);
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static GridColumnSetCollection New(string name)
        {
            return new GridColumnSetCollection(name);
        }
        public void Save()
        {
            // The path comes from Name, so two collections with the same name write to the same
            // file.
            SerializerUtil.SerializeToFileWithJSON(this, GetFileName());
        }
        public static GridColumnSetCollection Load(string gridName)
        {
            return SerializerUtil.DeserializeFormFileWithJSON<GridColumnSetCollection>(GetFileName(gridName));
        }
        private string GetFileName()
        {
            return GetFileName(Name);
        }
        /// <summary>
        /// A grid named Orders maps to Data/Config/Orders.gcs under the application base directory.
        /// The folder is created on first use, which Load triggers too.
        /// </summary>
        private static string GetFileName(string gridName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Config");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.Combine(path, gridName + ".gcs");
        }
    }
    /// <summary>
    /// 表格列设置
    /// </summary>
    [Serializable]
    public class GridColumnSet
    {
        public GridColumnSet()
        {
        }
        /// <summary>
        /// 列序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 列名
        /// </summary>
        public string ColumnName { get; set; }
        /// <summary>
        /// 列宽
        /// </summary>
        public int Width { get; set; }
    }
}
