/*
 * Shop flags for external systems: ordinary operation inside or outside the market.
 */
namespace DALLALIN.RMS.Services.ExternalSystems
{
    public enum ExternalShopFlg
    {
        CommonOH = 1, //普通营运-市场
        CommonOT = 2, //普通营运-市场外
    }
}
