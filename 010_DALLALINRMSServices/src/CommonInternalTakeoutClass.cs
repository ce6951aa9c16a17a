using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.CanDao;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 拉取外卖订单统一结果
    /// </summary>
    public abstract class BaseThirdOrderData
    {
        /// <summary>
        /// 新订单数
        /// </summary>
        public int NewOrderCount { get; set; }

        /// <summary>
        /// 用户取消订单数
        /// </summary>
        public int CancelOrderCount { get; set; }

        /// <summary>
        /// 退单数量
        /// </summary>
        public int ReturnOrderCount { get; set; }
    }

    /// <summary>
    /// 饿了么新订单
    /// </summary>
    public class ElmOrderData : BaseThirdOrderData
    {
        /// <summary>
        /// 新订单
        /// </summary>
        public List<ElmReceiveOrderViewModel> NewOrders { get; set; }

        /// <summary>
        /// 退款单
        /// </summary>
        public List<ElmReceiveOrderViewModel> RefundOrders { get; set; }

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<ElmReceiveOrderViewModel> CancelOrders { get; set; }

        /// <summary>
        /// 确认时变成已取消订单或异常订单时需要同时从新列表中去掉
        /// </summary>
        public List<string> RemoveNewOrders { get; set; }
    }

    /// <summary>
    /// Mirrors the other platform order data: new, refund and cancelled lists, plus ids to drop
    /// from the new list.
    /// </summary>
    public class DyOrderData : BaseThirdOrderData
    {
        /// <summary>
        /// 新订单
        /// </summary>
        public List<DyReceiveOrderViewModel> NewOrders { get; set; }

        /// <summary>
        /// 退款单
        /// </summary>
        public List<DyReceiveOrderViewModel> RefundOrders { get; set; }

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<DyReceiveOrderViewModel> CancelOrders { get; set; }

        /// <summary>
        /// 确认时变成已取消订单或异常订单时需要同时从新列表中去掉
        /// </summary>
        public List<string> RemoveNewOrders { get; set; }
    }

    /// <summary>
    /// 京东外卖新订单
    /// </summary>
    public class JdTakeoutOrderData : BaseThirdOrderData
    {
        /// <summary>
        /// 新订单
        /// </summary>
        public List<JdReceiveOrderViewModel> NewOrders { get; set; }

        /// <summary>
        /// 退款单
        /// </summary>
        public List<JdReceiveOrderViewModel> RefundOrders { get; set; }

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<JdReceiveOrderViewModel> CancelOrders { get; set; }

        /// <summary>
        /// 确认时变成已取消订单或异常订单时需要同时从新列表中去掉
        /// </summary>
        public List<string> RemoveNewOrders { get; set; }
    }

    /// <summary>
    /// 美团新订单
    /// </summary>
    public class MtOrderData : BaseThirdOrderData
    {
        /// <summary>
        /// 新订单
        /// </summary>
        public List<MTOrderViewModel> NewOrders { get; set; }

        /// <summary>
        /// 退款单
        /// </summary>
        public List<MTOrderViewModel> RefundOrders { get; set; }

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<MTOrderViewModel> CancelOrders { get; set; }

        /// <summary>
        /// 确认时变成已取消订单或异常订单时需要同时从新列表中去掉
        /// </summary>
        public List<string> RemoveNewOrders { get; set; }
    }

    /// <summary>
    /// 蚕岛新订单
    /// </summary>
    public class CanDaoOrderData
    {
        /// <summary>
        /// 新订单
        /// </summary>
        public List<CdOrderViewModel> NewOrders { get; set; }

        /// <summary>
        /// 退款单
        /// </summary>
        public List<CdOrderViewModel> RefundOrders { get; set; }

        /// <summary>
        /// 已取消订单
        /// </summary>
        public List<CdOrderViewModel> CancelOrders { get; set; }
    }
}
