using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
/// <summary>
/// 饿了吗 订单扩展字段
/// </summary>
public class ElmOrderExtraVModel
{
    /// <summary>
    /// 地址
    /// </summary>
    public string Address { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// 收货人
    /// </summary>
    public string Consignee { get; set; }

    /// <summary>
    /// 收货人 多个号码
    /// </summary>
    public List<string> PhoneList { get; set; }


    /// <summary>
    /// 子单号(从1开始，每被饿了么呼叫送单加1)
    /// </summary>
    public int DaySn { get; set; }

    /// <summary>
    /// 是否预约单(0:非预约单 1:预约单)
    /// </summary>
    public int Book { get; set; }

    /// <summary>
    /// 送达时间
    /// </summary>
    public DateTime DeliverTime { get; set; }
}
