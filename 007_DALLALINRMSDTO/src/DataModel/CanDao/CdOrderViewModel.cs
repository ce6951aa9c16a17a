using System;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// Wraps one takeout order together with three int flags, each 0 or 1. The flags are
    /// independent, so more than one can be 1 at a time.
    /// </summary>
    [Serializable]
    public class CdOrderViewModel
    {
        /// <summary>
        /// 外卖订单信息
        /// </summary>
        public CdTakeoutOrderInfo Order { get; set; }

        /// <summary>
        /// 是否是新订单 
        /// 0=非新订单     
        /// 1=新订单
        /// </summary>
        public int IsNew { get; set; }

        /// <summary>
        /// 是否是取消订单 
        /// 0=非取消订单     
        /// 1=取消订单
        /// </summary>
        public int IsCancel { get; set; }

        /// <summary>
        /// 是否是申请退单 
        /// 0=非申请退单     
        /// 1=申请退单
        /// </summary>
        public int IsRefund { get; set; }
    }
}
