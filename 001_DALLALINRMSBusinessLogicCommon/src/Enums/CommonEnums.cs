using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using System.ComponentModel.DataAnnotations;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// Marker attribute. The meaning of each DisplayType value is given only by its doc comment.
    /// </summary>
    public class ProperyAttribute : Attribute
    {
        /// <summary>
        /// 类型 1-集团 2-集团门店 3-门店
        /// </summary>
        public int DisplayType { get; set; }
    }



    public static class OrderSourceTypeHelper
    {
        /// <summary>
        /// Several order sources share one terminal. POS self-order and POS booking map to POS, and
        /// customer booking, scan-to-order and DALLALIN takeout map to WCT. Third-party takeout
        /// sources and any unlisted value fall back to Other rather than throwing, so a new source
        /// silently becomes Other until it is added here.
        /// </summary>
        public static TerminalType ToTerminalType(OrderSourceType orderSourceType)
        {
            return orderSourceType switch
            {
                OrderSourceType.POS => TerminalType.POS,
                OrderSourceType.MPOS => TerminalType.MPOS,
                OrderSourceType.EMenu => TerminalType.EMenu,
                OrderSourceType.PosSelfOrder => TerminalType.POS,
                OrderSourceType.POSBooking => TerminalType.POS,
                OrderSourceType.CustomerSelfBooking => TerminalType.WCT,
                OrderSourceType.WxScanOrderDish => TerminalType.WCT,
                OrderSourceType.ZfbScanOrderDish => TerminalType.WCT,
                OrderSourceType.YsfScanOrderDish => TerminalType.WCT,
                OrderSourceType.MTTakeout => TerminalType.Other,
                OrderSourceType.ELETakeout => TerminalType.Other,
                OrderSourceType.JdTakeout => TerminalType.Other,
                OrderSourceType.DyTakeout => TerminalType.Other,
                OrderSourceType.DALLALINTakeout => TerminalType.WCT,
                OrderSourceType.DALLALINSelftTakeout => TerminalType.WCT,
                _ => TerminalType.Other
            };
        }
    }
}
