using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd;

/// <summary>
/// Envelope for requests from the platform. msgid lets a reply be matched to its request, and data
/// may be null.
/// </summary>
public class KbdRequestModel<T>
{
    /// <summary>
    /// 扣呗呗平台请求消息ID,用于跟踪消息
    /// </summary>
    public string msgid { get; set; } = null!;

    /// <summary>
    /// 第3方app标识
    /// </summary>
    public string appid { get; set; } = null!;

    /// <summary>
    /// 请求功能类型
    /// </summary>
    public string operatetype { get; set; } = null!;

    /// <summary>
    /// 请求内容
    /// </summary>
    public T? data { get; set; }
}

/// <summary>
/// 扣呗呗预约下单
/// </summary>
public class KbdRequestModel_PostPayDesk
{
    /// <summary>
    /// 扣呗呗单据号
    /// （测试：20059812）
    /// </summary>
    public string orderid { get; set; } = null!;

    /// <summary>
    /// 第三方桌台码
    /// （测试：b78jm94d）
    /// 多个桌台用","隔开
    /// </summary>
    public string deskids { get; set; } = null!;

    /// <summary>
    /// 顾客姓名
    /// </summary>
    public string customername { get; set; } = null!;

    /// <summary>
    /// 顾客联系电话
    /// </summary>
    public string telephone { get; set; } = null!;

    /// <summary>
    /// 性别：0-未知1-男2-女   
    /// （测试：0）
    /// </summary>
    public int gender { get; set; }

    /// <summary>
    /// 口味偏好：多个偏好用","隔开
    /// （测试："不辣,软硬少骨"）
    /// </summary>
    public string favor { get; set; } = null!;

    /// <summary>
    /// 用餐公司
    /// </summary>
    public string company { get; set; } = null!;

    /// <summary>
    /// 用餐人数
    /// （测试：2）
    /// </summary>
    public string people { get; set; } = null!;

    /// <summary>
    /// 用餐时间（秒级Unix时间戳）
    /// （测试：1528101648）
    /// </summary>
    public string mealtime { get; set; } = null!;

    /// <summary>
    /// 接餐员(预约)
    /// </summary>
    public string booksales { get; set; } = null!;

    /// <summary>
    /// 操作员（点菜员）
    /// </summary>
    public string? @operator { get; set; }

    /// <summary>
    /// 预订类型：0-用餐点菜 1-预定再点菜 2-宴会请勿扰1-预定再点菜
    /// （测试：1）
    /// </summary>
    public string ordertype { get; set; } = null!;

    /// <summary>
    /// 订金金额
    /// （测试：200.50）
    /// </summary>
    public string reservationmoney { get; set; } = null!;

    /// <summary>
    /// 多桌台人数 格式：{ "deskid": "xxx", "people": x }
    /// （测试：{ "deskid": "b78jm94d", "people": 2 }）
    /// </summary>
    public List<DeskPeople>? deskpeople { get; set; } = null!;

    /// <summary>
    /// 就餐标准
    /// </summary>
    public string mealstandard { get; set; } = null!;

    /// <summary>
    /// Converts a booking from the platform into the internal KbdOrderInfo record.
    /// </summary>
    public KbdOrderInfo ToKbdOrderDataModel()
    {
        // people is copied as a string. It is not parsed at this point.
        KbdOrderInfo model = new KbdOrderInfo
        {
            OrderId = orderid,
            DeskIds = deskids,
            CustomerName = customername,
            Telephone = telephone,
            Gender = gender,
            Favor = favor,
            Company = company,
            People = people,
        };
        // mealtime is in Unix seconds. The 1970-01-01 epoch is moved into local time first, so
        // adding seconds yields a local DateTime. For example, 1528101648 seconds after the local
        // epoch.
        var start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // The parsed int is added as seconds, so the value must fit in an int.
        var curDate = start.AddSeconds(TryConvertUtil.ToInt(mealtime));
        model.MealTime = curDate;
        model.BookSales = booksales;
        model.Operator = @operator;
        model.OrderType = ordertype;
        model.ReservationMoney = reservationmoney;
        // The desk list is stored as JSON text. A null list is written as the string "null".
        model.deskpeople = JsonConvert.SerializeObject(deskpeople);
        model.Mealstandard = mealstandard;
        // New records always start with StatusCode 1.
        model.StatusCode = 1;
        return model;
    }

    /// <summary>
    /// Per-desk headcount for bookings that span several desks.
    /// </summary>
    public class DeskPeople
    {
        public string deskid { get; set; } = null!;
        public int people { get; set; }
    }
}

/// <summary>
/// 交换桌台入参
/// </summary>
public class KbdRequestModel_SwapDeskReq
{
    /// <summary>
    /// 原始订单ID
    /// </summary>
    public string orderid { get; set; } = null!;
    /// <summary>
    /// 原始桌台，为多个时桌台码","切割
    /// </summary>
    public string odeskid { get; set; } = null!;
    /// <summary>
    /// 目标订单ID
    /// </summary>
    public string torderid { get; set; } = null!;
    /// <summary>
    /// 目标桌台，为多个时桌台码","切割
    /// </summary>
    public string tdeskid { get; set; } = null!;
}

/// <summary>
/// 取消桌台
/// </summary>
public class KbdRequestModel_PostCancelDeskReq
{
    /// <summary>
    /// 订单ID
    /// </summary>
    public string orderid { get; set; } = null!;
    /// <summary>
    /// 桌台编号
    /// </summary>
    public string deskid { get; set; } = null!;
}

/// <summary>
/// 修改就餐人数
/// </summary>
public class KbdRequestModel_OpenDesk
{
    /// <summary>
    /// 订单id
    /// </summary>
    public string orderid { get; set; } = null!;
    /// <summary>
    /// 编号
    /// </summary>
    public string deskid { get; set; } = null!;
}
