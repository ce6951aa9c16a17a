namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd
{
    /// <summary>
    /// Mapping between a local desk and the platform's desk. KbdDeskId may be null while the desk
    /// is not yet linked, and IsUpdated flags a pending sync.
    /// </summary>
    public class KbdTableInfo
    {
        /// <summary>
        /// APPID
        /// </summary>
        public string AppID { get; set; } = null!;

        /// <summary>
        /// 区域名称
        /// </summary>
        public string? AreaName { get; set; } = null!;
        /// <summary>
        /// 系统 桌台ID
        /// </summary>
        public string CxjDeskId { get; set; } = null!;
        /// <summary>
        /// 是否有更新 0- 无， 1- 有
        /// </summary>
        public int IsUpdated { get; set; } = 0;

        /// <summary>
        /// 扣呗呗桌台ID
        /// </summary>
        public string? KbdDeskId { get; set; } = null!;

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string Name { get; set; } = null!;

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int People { get; set; }

        /// <summary>
        /// 桌台状态
        /// 0-未开台 
        /// 10-预约
        /// 20-暂时占用 
        /// 21-预定下单 
        /// 30-已入座 
        /// 31-已下单
        /// </summary>
        public int Status { get; set; } = 0;

        /// <summary>
        /// 桌台等级
        /// 0-普通桌 1-感应桌 
        /// 2-临时桌 3-专用桌 4-VIP桌 5-台位
        /// </summary>
        public int Type { get; set; } = 0;
    }
}
