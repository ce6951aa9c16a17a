using System.Text.Json.Serialization;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 门店台卡自定颜色 设置
    /// </summary>
    public class TableBackgroupCardCustomColorVModel
    {
        /// <summary>
        /// 启用默认壁纸
        /// </summary>
        public bool IsUseDefaultWallpaper { get; set; }

        /// <summary>
        /// 选择壁纸
        /// </summary>
        public string Wallpaper { get; set; }

        /// <summary>
        /// 背景图遮罩亮度
        /// </summary>
        public string WallpaperBrightness { get; set; }

        /// <summary>
        /// 卡片显示类型
        /// </summary>
        public int CardColorType { get; set; }

        /// <summary>
        /// 空闲
        /// </summary>
        public string Free { get; set; }

        /// <summary>
        /// 未接单
        /// </summary>
        public string NotOrder { get; set; }

        /// <summary>
        /// 已接单
        /// </summary>
        public string OrderPlace { get; set; }

        /// <summary>
        /// 待清台
        /// </summary>
        public string ClearTable { get; set; }

        /// <summary>
        /// 待结账
        /// </summary>
        public string PrePaid { get; set; }

        /// <summary>
        /// 预约
        /// </summary>
        public string Book { get; set; }
    }
}
