/*
 * Carries an access token with two flat lists, areas and tables, whose entries are strings except
 * the int sort_id on areas. Both entry types carry area_code, and nothing here links a table to
 * its area other than that shared string.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms
{
    public class YmsSyncTableVModel
    {
        public string access_token { get; set; }
        public List<yms_areas> areas { get; set; }
        public List<yms_tables> tables { get; set; }
        public class yms_areas
        {
            /// <summary>
            /// 区域编号
            /// </summary>
            public string area_code { get; set; }
            /// <summary>
            /// 区域名称
            /// </summary>
            public string area_name { get; set; }
            /// <summary>
            /// 排序编号
            /// </summary>
            public int sort_id { get; set; }

        }
        /// <summary>
        /// max_people_num and status are strings, so a count such as 6 must be parsed before any
        /// comparison, and either value may be null.
        /// </summary>
        public class yms_tables
        {
            /// <summary>
            /// 区域编号
            /// </summary>
            public string area_code { get; set; }
            /// <summary>
            /// 座位编号
            /// </summary>
            public string table_code { get; set; }
            /// <summary>
            /// 座位名称
            /// </summary>
            public string table_name { get; set; }
            /// <summary>
            /// 最大人数
            /// </summary>
            public string max_people_num { get; set; }
            /// <summary>
            /// 1-启用  0-禁用
            /// </summary>
            public string status { get; set; }
        }
    }
}
