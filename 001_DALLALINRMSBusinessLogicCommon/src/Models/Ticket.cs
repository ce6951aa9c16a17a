using DALLALIN.RMS.BusinessLogicCommon.SyncData;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 票据样式基类：纸张尺寸
/// </summary>
public class BaseTicket
{
    /// <summary>
    /// 纸张宽度
    /// </summary>
    public int PaperWidth { get; set; }

    /// <summary>
    /// 纸张高度
    /// </summary>
    public int PaperHeight { get; set; }
}

/// <summary>
/// 小票样式
/// </summary>
public class Ticket : BaseTicket
{
    /// <summary>
    /// 小票行
    /// </summary>
    public List<TicketRow> Rows { get; set; } = new List<TicketRow>();
}

/// <summary>
/// 小票行
/// </summary>
public class TicketRow
{
    /// <summary>
    /// 行Id（如 100100 菜品表头）
    /// </summary>
    public int RowId { get; set; }

    /// <summary>
    /// 行开关项
    /// </summary>
    public List<TicketRowSwitch> Switchs { get; set; } = new List<TicketRowSwitch>();
}

/// <summary>
/// 小票行开关项，Value 为 0 表示开启
/// </summary>
public class TicketRowSwitch
{
    public string DataName { get; set; }

    public int Value { get; set; }
}

/// <summary>
/// 标签样式
/// </summary>
public class LabelTicket : BaseTicket
{
    /// <summary>
    /// 标签行
    /// </summary>
    public List<LabelTicketRow> Rows { get; set; } = new List<LabelTicketRow>();
}

/// <summary>
/// 标签行：位置、尺寸、内容与样式
/// </summary>
public class LabelTicketRow
{
    public LabelTicketRowType RowType { get; set; }

    public string Data { get; set; }

    public string ImgUrl { get; set; }

    public string Title { get; set; }

    public string DataNameList { get; set; }

    /// <summary>
    /// 是否显示标题 0：不显示、1：显示
    /// </summary>
    public int IsVisibleTitle { get; set; }

    public int X { get; set; }

    public int Y { get; set; }

    public int Height { get; set; }

    public int Width { get; set; }

    public int PrintLocation { get; set; }

    public int ExceedWidth { get; set; }

    public LabelTicketStyle Style { get; set; }

    /// <summary>
    /// 行内容前缀项
    /// </summary>
    public List<LabelTicketRowPre> Pres { get; set; } = new List<LabelTicketRowPre>();
}

/// <summary>
/// 标签行内容项
/// </summary>
public class LabelTicketRowPre
{
    public int IsVisible { get; set; }

    /// <summary>
    /// 0 固定文本 1 数据
    /// </summary>
    public int Type { get; set; }

    public string Title { get; set; }

    public string Data { get; set; }

    public string DataName { get; set; }
}

/// <summary>
/// 标签行样式
/// </summary>
public class LabelTicketStyle
{
    public int Align { get; set; }

    public int FontColor { get; set; }

    public int FontSize { get; set; }

    public int IsBold { get; set; }

    public int IsReverseColor { get; set; }
}

/// <summary>
/// 出品票据设置
/// </summary>
public class TicketOutVModel
{
    /// <summary>
    /// 票据主表
    /// </summary>
    public SyncTicketOutDataModel TicketOut { get; set; }

    /// <summary>
    /// 票据明细
    /// </summary>
    public List<SyncTicketOutDetailDataModel> TicketOutDetails { get; set; }

    /// <summary>
    /// 票据外卖明细
    /// </summary>
    public List<SyncTicketOutDetailTakeoutDataModel> TakeoutDetails { get; set; }
}
