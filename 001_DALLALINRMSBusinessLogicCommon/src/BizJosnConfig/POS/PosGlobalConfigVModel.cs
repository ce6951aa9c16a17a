using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;

/// <summary>
/// POS通用配置文件
/// </summary>
public class PosGlobalConfigVModel
{


    /// <summary>
    /// UI运行模式 \"服务端':0 \"客户端':1  \"服务端单机':3 \"事件':4,广告机:5,离线打包成exe:6,打包exe服务端配置:7,在线客户端:8,在线配置:9.客户端多机版本28,
    /// </summary>
    public string ApiRunFlag { get; set; }

    /// <summary>
    /// 接口端口
    /// </summary>
    public string WebAPIPort { get; set; }

    /// <summary>
    /// 本地服务IP列表
    /// </summary>
    public List<string> ServiceIPList { get; set; }

    /// <summary>
    /// 是否启用KDS模块的数据与界面
    /// </summary>
    public bool EnableKds { get; set; }

    /// <summary>
    /// 图片地址链接
    /// </summary>
    public string ImageHost { get; set; }

    /// <summary>
    /// 服务器图片地址链接
    /// </summary>
    public string HostUrl { get; set; }

    /// <summary>
    /// 服务器题头
    /// </summary>
    public string OEM_CONTACT { get; set; }

    /// <summary>
    /// OEM_LOGO
    /// </summary>
    public string OEM_LOGO { get; set; }

    /// <summary>
    /// OEM_LOGINBG
    /// </summary>
    public string OEM_LOGINBG { get; set; }

    /// <summary>
    /// OEM_LOCKERBG
    /// </summary>
    public string OEM_LOCKERBG { get; set; }

    /// <summary>
    /// OEM_STARTBG
    /// </summary>
    public string OEM_STARTBG { get; set; }

    /// <summary>
    /// 服务器信息
    /// </summary>
    public string ServerHostPort { get; set; }


    /// <summary>
    /// 电子秤类型 0-电子碳秤 1-大华秤 2-天光秤 3-金辉秤 4-松兰秤 5-天星秤 6-友邦AD-A7B秤 7南华秤 8金康秤 9-顶尖秤 10-大田(dt)秤
    /// 11-顶尖(dj_ts)秤 12-顶尖(dj_fz)秤 13-美玲秤 14-大达金辉秤 15-友邦(yb)秤 16-友邦(yb_p)秤 17-凯丰秤 18-智坚秤 19-结天(jt)秤
    /// 20-结天(jt_p)秤 21-顶记电子秤 22-普天VC-415型 23-大昌AZ110型电子秤 24-力创普天PT V06C协议条码秤 25-条码云称 26-顶尖自动串口秤
    /// </summary>
    public int BarcodeScaleType { get; set; }

    /// <summary>
    /// 电子秤条码前缀数字
    /// </summary>
    public string BarcodeScaleFlag { get; set; } = "22";

    /// <summary>
    /// 电子秤条码格式类型金额部分 如:22 0301 0020 1 21
    /// </summary>
    public string BarcodeScaleAmountDegree { get; set; } = "2";

    /// <summary>
    /// 电子秤条码格式类型重量部分 如:22 0301 0020 1 21
    /// </summary>
    public string BarcodeScaleWeightDegree { get; set; } = "3";

    /// <summary>
    /// 临时口味菜阈值
    /// </summary>
    public  List<TempCookingVModel> TempCookingList { get; set; }

    /// <summary>
    /// 最新版本号
    /// </summary>
    public long HostVersion { get; set; }

    /// <summary>
    /// 最新版本号文本
    /// </summary>
    public string HostVersionName { get; set; }

}

/// <summary>
/// 临时口味菜配置
/// </summary>
public class TempCookingVModel
{

    /// <summary>
    /// Key of this temporary-flavour dish entry.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 金额类型:1-菜品原价 /2-会员价 /3-折扣价 4-固定金额 /5-规格价
    /// </summary>
    public RomRequestPriceType PriceType { get; set; }

    /// <summary>
    /// 菜品价格
    /// </summary>
    public decimal? Price { get; set; }

    /// <summary>
    /// 是否加钱:0-不加钱 /1-加钱
    /// </summary>
    public bool IsAddPrice { get; set; }

    /// <summary>
    /// 口味菜名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 是否外卖下单点菜只允许口味
    /// </summary>
    public bool IsTicketOutPrint { get; set; }

    /// <summary>
    /// 外卖口味菜品Id 固定 转寄存里源Id
    /// </summary>
    public long TicketOutId { get; set; }

}

/// <summary>
/// 桌台卡片信息配置
/// </summary>
public class TableCardInformationVModel
{
    /// <summary>
    /// 拖拽项集合
    /// </summary>
    public List<DragDropItemVModel> DragDropItems = new List<DragDropItemVModel>();
}

/// <summary>
/// 拖拽项
/// </summary>
public class DragDropItemVModel
{
    /// <summary>
    /// Key of this drag-and-drop item.
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 排序
    /// </summary>
    public int SortIndex { get; set; }

    /// <summary>
    /// 显示类型
    /// </summary>
    public int DisplayType { get; set; }

    /// <summary>
    /// 是否显示
    /// </summary>
    public bool IsShow { get; set; } = true;
}
