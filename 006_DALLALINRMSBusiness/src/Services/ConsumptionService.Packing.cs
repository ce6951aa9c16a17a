/*
 * Adds, removes and bulk-sets packing boxes on cart lines. Adding or removing boxes on named lines
 * works on the cart logic returned by GetCurrentShopCart and ends by awaiting its SaveChanges.
 * Setting or clearing boxes for every item instead goes through the consumption logic and
 * ConsumptionUtil.HandleBusinessRes.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 点菜相关
    /// 包装相关
    /// </summary>
    public partial class ConsumptionService
    {
        #region 包装餐盒

        /// <summary>
        /// 移除包装餐盒
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        public async Task RemoveShopCartPackingBox(IEnumerable<string> groupUniFlags)
        {
            // GetCurrentShopCart returns the cart logic through an out parameter. SaveChanges is
            // then awaited on that same instance after the removal.
            GetCurrentShopCart(out var shopCartLogic);
            var result = shopCartLogic.RemoveShopCartPackingBox(groupUniFlags);
            await shopCartLogic.SaveChanges();
        }
        /// <summary>
        /// 添加包装餐盒
        /// </summary>
        /// <param name="itemBoxMaps"></param>
        public async Task AddShopCartPackingBox(IEnumerable<Dictionary<string, OrderItemData>> itemBoxMaps)
        {
            GetCurrentShopCart(out var shopCartLogic);
            // itemBoxMaps is a sequence of dictionaries, each mapping keys to a box item. The
            // whole sequence goes to AddShopCartPackingBox before the save.
            var result = shopCartLogic.AddShopCartPackingBox(itemBoxMaps);
            await shopCartLogic.SaveChanges();
        }
        /// <summary>
        /// 设置菜肴包装餐盒
        /// 全部菜肴 收取包装费
        /// </summary>
        /// <param name="itemBoxMap"></param>
        public async Task SetAllShopCartPackingBox(Dictionary<string, OrderItemData> itemBoxMap)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // One map is applied across all order items rather than to selected lines.
            var transits = logic.SetAllOrderItemPackingBox(itemBoxMap);
            await ConsumptionUtil.HandleBusinessRes(logic, transits);
        }

        /// <summary>
        /// 清除打包
        /// </summary>
        /// <returns></returns>
        public async Task RemoveAllShopCartPackingBox()
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // Clears packing boxes from every order item in one logic call, whose result goes to
            // HandleBusinessRes.
            var trans = logic.RemoveAllOrderItemPackingBox();
            await ConsumptionUtil.HandleBusinessRes(logic, trans);
        }
        #endregion
    }
}
