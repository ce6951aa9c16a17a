using System;
using System.Collections.Generic;
using System.Drawing;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 餐台占用配置信息类
    /// </summary>
    [Serializable]
    public class TableTakeupDishConfig
    {
        /// <summary>
        /// 启用餐台占用打印
        /// </summary>
        public bool EnableTableTakeupPrint { get; set; }

        /// <summary>
        /// 楼面字体大小
        /// </summary>
        public float FloorFontSize { get; set; } = 16f;

        /// <summary>
        /// 楼面颜色
        /// </summary>
        public string FloorFontColor { get; set; } = (new ColorConverter()).ConvertToString(Color.Yellow);

        /// <summary>
        /// 餐台字体大小
        /// </summary>
        public float TableFontSize { get; set; } = 16f;

        /// <summary>
        /// 餐台字体颜色
        /// </summary>
        public string TableFontColor { get; set; } = (new ColorConverter()).ConvertToString(Color.White);

        /// <summary>
        /// 餐台宴会字体颜色
        /// </summary>
        public string TableBanquetFontColor { get; set; } = (new ColorConverter()).ConvertToString(Color.Red);

        /// <summary>
        /// 需要显示多少分钟内需要上的菜品 默认为20分钟
        /// </summary>
        public int Minutes { get; set; } = 20;

        /// <summary>
        /// 楼面清单
        /// </summary>
        public List<Floor> FloorList { get; set; } = new List<Floor>();

        /// <summary>
        /// 选中打印机
        /// </summary>
        public string SelectPrinters { get; set; } = "";

        /// <summary>
        /// 楼面内部类
        /// </summary>
        public class Floor
        {
            /// <summary>
            /// 楼面ID
            /// </summary>
            public int FloorId { get; set; }

            /// <summary>
            /// 楼面编号
            /// </summary>
            public string FloorSerial { get; set; }

            /// <summary>
            /// 楼面名称
            /// </summary>
            public string FloorName { get; set; }

            /// <summary>
            /// 长度比例
            /// </summary>
            public int HeightRate { get; set; }

            /// <summary>
            /// 排序
            /// </summary>
            public int SortIndex { get; set; }
        }
    }
}
