/*
 * Applies edits to existing cart lines: quantity, weight, waiter, price, add-on package, removal,
 * per-item discount and reduction, gifting, and spec. Almost every public method takes the same
 * three steps. It gets the consumption logic through GetConsumptionLogicWithoutSelectLog, calls
 * the matching operation on it with the arguments unchanged, and then awaits
 * ConsumptionUtil.HandleBusinessRes with both that logic instance and the returned result.
 * ClearShopCart is the one exception: it uses GetConsumptionLogic and awaits the logic's own clear
 * method, with no result handling. Lines are identified by their group flag strings throughout,
 * and the list overloads take several flags in one logic call.
 */
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using SqlSugar;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 不改变数量的修改，服务员编号、改价、逐项优折
    /// </summary>
    public partial class ConsumptionService
    {
        #region 改品

        /// <summary>
        /// 购物车改品
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task ChangeShopCartItemNum(string groupUniFlag, decimal num)
        {
            // No check is made on num here; it reaches ChangeShopCartItemNum exactly as received,
            // together with the flag of the line to change.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.ChangeShopCartItemNum(groupUniFlag, num);
            // This step runs only after the logic call has returned, because it takes that call's
            // result. The same logic instance that produced the result is passed with it, so the
            // logic and the result must come from one fetch.
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <param name="groupUniFlag"></param>
        /// <param name="itemNum"></param>
        /// <param name="orderUnitNum"></param>
        /// <returns></returns>
        public async Task ChangeSharCartWeight(string groupUniFlag, decimal itemNum, decimal orderUnitNum)
        {

            // Weighed-item variant: itemNum and orderUnitNum are forwarded together to
            // ChangeSharCartWeight, so both numbers always describe the same line in one call.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.ChangeSharCartWeight(groupUniFlag, itemNum, orderUnitNum);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <param name="groupUniFlag"></param>
        /// <param name="itemNum"></param>
        /// <param name="orderUnitNum"></param>
        /// <param name="printWeightBill"></param>
        /// <returns></returns>
        public async Task ConfirmItemWeight(string groupUniFlag, decimal itemNum, decimal orderUnitNum, bool printWeightBill)
        {

            // Takes the same inputs as ChangeSharCartWeight plus printWeightBill, which is only
            // forwarded. This method prints nothing itself and does nothing else with the flag.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.ConfirmItemWeight(groupUniFlag, itemNum, orderUnitNum, printWeightBill);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 分配服务员
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        /// <exception cref="MyException"></exception>
        public async Task AssignEmployee(string groupUniFlag, string sn)
        {
            // sn is forwarded unchecked. This method throws nothing itself, so the MyException
            // named in the summary can come only from the awaited calls.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.AssignEmployee(groupUniFlag, sn);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        #endregion

        #region 改价
        /// <summary>
        /// 购物车改价
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="priceExtra"></param>
        /// <returns></returns>
        /// <exception cref="MyException"></exception>
        public async Task ChangeItemPrice(string groupUniFlag, ChangePriceExtraVModel priceExtra)
        {
            // priceExtra carries all the price-change details as one model and is passed to
            // ChangeItemPrice without being inspected here.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.ChangeItemPrice(groupUniFlag, priceExtra);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 自动修改原价
        /// </summary>
        /// <param name="itemKeyAndPriceMaps"></param>
        /// <returns></returns>
        public async Task AutoChangeOriginalItemPrice(Dictionary<string, decimal> itemKeyAndPriceMaps)
        {
            // The whole map of item keys to new prices goes to AutoChangeItemSalePrice in one
            // call. An empty or many-entry map therefore yields a single result for
            // HandleBusinessRes, not one result per item.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.AutoChangeItemSalePrice(itemKeyAndPriceMaps);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }
        #endregion

        #region 附加商品

        /// <summary>
        /// 修改附加商品
        /// </summary>
        /// <param name="packageGroupUniFlag"></param>
        /// <param name="packageItems"></param>
        /// <returns></returns>
        public async Task ChangePackage(string packageGroupUniFlag, List<OrderItemData> packageItems)
        {
            // packageGroupUniFlag names the line whose add-on package is edited, and packageItems
            // is forwarded as the new package content of that line.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.ChangePackage(packageGroupUniFlag, packageItems);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        #endregion

        #region 清空购物车

        /// <summary>
        /// 清空购物车
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task ClearShopCart(SqlSugarClient? db = null)
        {
            // Uses GetConsumptionLogic, not the WithoutSelectLog variant that every other edit in
            // this file uses.
            var logic = await GetConsumptionLogic();
            // db is optional and forwarded as received, including null. The outcome is whatever
            // the awaited ClearShopCart task does; no result goes through HandleBusinessRes.
            await logic.ClearShopCart(db);
        }

        /// <summary>
        /// 移除购物车菜肴
        /// </summary>
        /// <returns></returns>
        public async Task RemoveShopCartItem(string groupUniFlag)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // Single-flag overload. The list overload below follows the same path and removes
            // several lines in one logic call.
            var transits = logic.RemoveShopCartItem(groupUniFlag);
            await ConsumptionUtil.HandleBusinessRes(logic, transits);
        }

        /// <summary>
        /// 移除购物车菜肴
        /// </summary>
        /// <returns></returns>
        public async Task RemoveShopCartItem(List<string> groupUniFlags)
        {
            var logic = await GetConsumptionLogicWithoutSelectLog();
            // All flags go to one RemoveShopCartItem call, so HandleBusinessRes receives a single
            // result for the whole batch.
            var transits = logic.RemoveShopCartItem(groupUniFlags);
            await ConsumptionUtil.HandleBusinessRes(logic, transits);
        }
        #endregion
                
        #region 逐项优折

        /// <summary>
        /// 取消逐项优折
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelManualItemDiscount(string groupUniFlag)
        {
            // Cancels the manual per-item discount on one line, forwarding the flag to
            // CancelManualItemDiscount.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.CancelManualItemDiscount(groupUniFlag);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 取消逐项优折
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelManualItemDiscount(List<string> groupUniFlags)
        {
            // List overload: every flag is handled by one CancelManualItemDiscount call and one
            // result.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.CancelManualItemDiscount(groupUniFlags);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 取消逐项优折
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelManualItemReduce(string groupUniFlag)
        {
            // Reduction counterpart of the discount cancel. It calls CancelManualItemReduce on the
            // logic, not CancelManualItemDiscount.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.CancelManualItemReduce(groupUniFlag);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 取消逐项优折
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelManualItemReduce(List<string> groupUniFlags)
        {
            // List overload of the reduction cancel; all flags are handled in one logic call.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.CancelManualItemReduce(groupUniFlags);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }
        /// <summary>
        /// 设置逐项优折
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task SetItemManualDiscount(ManualItemDiscountParamVModel val)
        {
            // val carries the discount settings and goes to SetManualItemDiscount. The logic
            // method name differs from this service method's name.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.SetManualItemDiscount(val);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }
        #endregion

        #region 订单菜肴加送
        /// <summary>
        /// 订单菜肴加送
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task OrderItemPresent(ManualPresentParamVModel param)
        {
            // Gifting is applied through AddOrderItemPresent, with param forwarded unchanged.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.AddOrderItemPresent(param);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 取消逐项加送
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelPresent(string groupUniFlag)
        {
            // Undoes gifting on one line through CancelItemPresent.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.CancelItemPresent(groupUniFlag);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }

        /// <summary>
        /// 取消逐项加送
        /// </summary>
        /// <param name="groupUniFlags"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task CancelPresent(List<string> groupUniFlags)
        {
            // List overload: all gifted lines named by groupUniFlags are cancelled in one
            // CancelItemPresent call.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            //传输
            var compositeResult = logic.CancelItemPresent(groupUniFlags);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }
        #endregion

        /// <summary>
        /// 变更菜规
        /// </summary>
        /// <param name="groupUniFlag"></param>
        /// <param name="specVModel"></param>
        /// <returns></returns>
        public async Task ChangeOrderItemSpec(string groupUniFlag, ChangeOrderItemSpecParamVModel specVModel)
        {
            // Spec change for one line; specVModel is forwarded together with the flag to
            // ChangeOrderItemSpec.
            var logic = await GetConsumptionLogicWithoutSelectLog();
            var compositeResult = logic.ChangeOrderItemSpec(groupUniFlag, specVModel);
            await ConsumptionUtil.HandleBusinessRes(logic, compositeResult);
        }
    }
}
