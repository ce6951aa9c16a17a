/*
 * Shared state for a takeout platform connection: order counters, whether the service is open, the
 * auto-confirm and init flags, and an expiry message. InitCounts resets only the new, cancelled
 * and returned counts, so ConfirmedOrderCount keeps its value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System.Collections.Concurrent;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 是否自动确认订单由上架管控
    /// </summary>
    public abstract class InternalTakeout
    {
        public int NewOrderCount { get; set; }

        public int CancelOrderCount { get; set; }

        public int ReturnOrderCount { get; set; }

        public int ConfirmedOrderCount { get; set; }

        /// <summary>
        /// 表示是否开通了外卖服务
        /// </summary>
        public bool IsOpen { get; set; }

        public bool IsAutoConfirmOrder { get; set; }

        public bool IsInit { get; set; }

        public string ExprieMessage { get; set; } = string.Empty;

        protected void InitCounts()
        {
            NewOrderCount = 0;
            CancelOrderCount = 0;
            ReturnOrderCount = 0;
        }
    }
}
