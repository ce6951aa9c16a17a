/*
 * Saves a consumption's order by comparing a rebuilt ConsumptionLogic with the previous one,
 * refreshes stand-dish counts, uploads customer feedback scores with an MD5 signature, and builds
 * ConsumptionService instances from a cart, an order id or a consumption id. The factories put a
 * ConsumptionLogic into _orderLogic, which GetMustOrderItemForSaveOrder then reads to work out the
 * must-order dishes to add when an order is saved. UpdateDataLogic writes in a fixed order: main
 * order, then changed or new carts, then carts that vanished. BeginUploadScore runs on a
 * background task and finishes by calling the callback stored through SetUploadConsumptionAction,
 * so that callback should be set before any upload starts.
 */
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Business.Infrastructure;
using SqlSugar;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Diffs newLogic against oldLogic on the given client: new carts are matched to old ones
        /// by ShopCartId, carts missing from the old list are inserted, matched carts are inserted
        /// again or have single columns updated depending on their operations, and old carts
        /// missing from the new list get DeleteState written.
        /// </summary>
        async Task UpdateDataLogic(ConsumptionLogic newLogic, ConsumptionLogic oldLogic, SqlSugarClient db)
        {
            await db.Updateable(newLogic.MainOrder).ExecuteCommandAsync();

            //同步更新操作给订单增加了不必要的改动(如同步join表 changeType可能时0或2 均不代表真实变化)
            var newShopCarts = newLogic.ShopCart;
            var oldShopCarts = oldLogic.ShopCart;

            if (!newShopCarts.IsNullOrEmpty())
            {
                foreach (var newShopCart in newShopCarts)
                {
                    // FirstOrDefault means that if several old carts share an id, only the first
                    // one is compared.
                    var oldShop = oldShopCarts.FirstOrDefault(item => item.ShopCart.ShopCartId == newShopCart.ShopCart.ShopCartId);
                    if (oldShop != null)
                    {
                        var oldShopCartOperations = oldShop.ShopCartOperation;
                        var newShopCartOperation = newShopCart.ShopCartOperation;
                        // newAdd is the first new operation whose ChangeLogsId appears in none of
                        // the old operations, meaning the cart gained a change log since oldLogic
                        // was built.
                        var newAdd = newShopCartOperation.FirstOrDefault(item => oldShopCartOperations.All(t => t.ChangeLogsId != item.ChangeLogsId));
                        if(newAdd != null)
                        {
                            //old operation changeType 0 idempotentKey "" 猜测是更新join表引起的改变不进行创建
                            bool isTableUpdate = false;

                            // Only the first old operation with ChangeType 0 and an empty
                            // IdempotentKey is checked, even if there are more.
                            var oldKey = oldShopCartOperations.FirstOrDefault(item => item.ChangeType == 0 && item.IdempotentKey.IsNullOrEmpty());
                            if (oldKey != null)
                            {
                                var oldChangeLog = oldLogic.GetChangeLogById(oldKey.ChangeLogsId);

                                var newKey = newShopCartOperation.FirstOrDefault(item => item.ChangeLogsId == oldKey.ChangeLogsId);

                                if (newKey != null)
                                {
                                    var newChangeLog = newLogic.GetChangeLogById(newKey.ChangeLogsId);
                                    // The same change log id is looked up in both logics, and a
                                    // changed IdempotentKey marks the change as a table update, so
                                    // no new cart row is written. If neither logic finds the log,
                                    // both sides are null and compare equal, so the cart is
                                    // inserted.
                                    if (newChangeLog?.IdempotentKey != oldChangeLog?.IdempotentKey)
                                    {
                                        isTableUpdate = true;
                                    }
                                }
                            }

                            if (isTableUpdate == false)
                            {
                                // Clearing the id before the insert writes the cart as a new row
                                // instead of reusing the id of the old row it matched.
                                newShopCart.ShopCart.ShopCartId = 0;

                                await db.Insertable(newShopCart.ShopCart).ExecuteCommandAsync();
                            }
                        }
                        else
                        {
                            // With no new change log, each new operation is matched to an old one
                            // by ShopCartOperationId rather than by change log id.
                            foreach (var newOperation in newShopCartOperation)
                            {
                                var existOperation = oldShop.ShopCartOperation.FirstOrDefault(item => item.ShopCartOperationId == newOperation.ShopCartOperationId);

                                if (existOperation != null)
                                {
                                    // Only a different ItemNum triggers a write, and that write
                                    // takes the ItemNum column from the cart itself, not from the
                                    // operation.
                                    if (existOperation.ItemNum != newOperation.ItemNum)
                                    {
                                        await db.Updateable(newShopCart.ShopCart).UpdateColumns(it => it.ItemNum)
                                        .ExecuteCommandAsync();
                                    }
                                }
                                else
                                {
                                    //update items lead to other join table update, thus changeType is not 1
                                    await db.Updateable(newShopCart.ShopCart).UpdateColumns(it => it.DeleteState)
                                        .ExecuteCommandAsync();
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        // A cart id that oldLogic never had is written as a new row, with the id
                        // cleared first.
                        newShopCart.ShopCart.ShopCartId = 0;

                        await db.Insertable(newShopCart.ShopCart).ExecuteCommandAsync();
                    }
                }

            }

            //处理delete
            var deleteShopCarts = oldShopCarts.Where(item => !newShopCarts.Exists(t => t.ShopCart.ShopCartId == item.ShopCart.ShopCartId)).Select(item => item.ShopCart);
            // This runs after the loop, so it compares against the ShopCartId values the loop left
            // behind, including those cleared to 0 before an insert. When the new list is empty,
            // every old cart lands here, and only the DeleteState column of each old cart object
            // is written.
            if (!deleteShopCarts.IsNullOrEmpty())
            {
                foreach (var item in deleteShopCarts)
                {
                    await db.Updateable(item).UpdateColumns(it => it.DeleteState).ExecuteCommandAsync();
                }
            }
        }

        /// <summary>
        /// 使用旧的igs的时候 单独更新igs菜品数量
        /// 仅适合当前时段不做状态变化（加料）
        /// 套上两个字段 order_num delivery_num
        /// </summary>
        public async Task RefreshStandShopCart(long consumptionId, SqlSugarClient db, ConsumptionLogic? logic = null)
        {
            //统计 cancel igs 数量
            var refundConsumptionLogic = new ConsumptionLogic(consumptionId);
            await refundConsumptionLogic.BuildConsumptionAllInfo( ChannelType.PC,calcChangeLogs: false);

            var standOrderRepeat = new StandDishOrderRepeat(db);
            // CalcOrderNum returns a tuple; cancelRepeat is a dictionary whose values are added
            // into one cancel total, so values 2 and 1 give a cancelNum of 3. The optional logic
            // is passed through unchanged, null included.
            var orderAndCancel = await standOrderRepeat.CalcOrderNum(consumptionId, ChannelType.PC, logic);
            var orderRepeat = orderAndCancel.orderRepeat;
            decimal cancelNum = orderAndCancel.cancelRepeat.Values.Sum();

            //重新计算我们自己的order/delivery数量

            //非事务 菜品更新数量
            await standOrderRepeat.UpdateStandShopCart(orderRepeat, db, cancelNum);
        }

        #region ConsumptionScore

        /// <summary>
        /// 为消费反馈数据签名
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="scoreDataModel"></param>
        /// <returns></returns>
        public static string SignScoreData(long consumptionId, string scoreDataModel)
        {
            // The signature is the MD5 of the consumption id, the serialized score data and the
            // shop code joined with no separators. For id 42 the hashed string starts with "42"
            // and then the JSON, so changing the order or content of any part changes the
            // signature.
            return SecurityUtil.ConvertToMD5($"{consumptionId}{scoreDataModel}{ShopConfig.Instance.ShopCode}");
        }

        /// <summary>
        /// 开始上传满意度
        /// </summary>
        /// <returns></returns>
        public static async Task BeginUploadScore(PosConsumptionScoreInfo score)
        {
            // StartNew with an async lambda yields a Task<Task>, so awaiting it only waits until
            // the lambda reaches its first await. The caller returns before the HTTP post
            // finishes, and every failure is handled inside the lambda.
            await Task.Factory.StartNew(async () =>
            {
                // Declared outside the try so the catch can include whatever the server returned
                // in its log line.
                string json = null;
                // The product of the four ratings, each converted with ToInt(1), appears only in
                // the log messages. Ratings 5, 4, 3 and 2 give 120.
                var rateCount = score.PriceRate.ToInt(1) * score.TasteRate.ToInt(1) * score.ServeRate.ToInt(1) * score.OtherRate.ToInt(1);
                try
                {
                    var client = new FlurlClient("https://hub.example");

                    // Both "guid" and "Uuid" carry the consumption id. The fields are collected
                    // into one dictionary, which is serialized for the signature and then posted.
                    JsonDict par = new JsonDict();
                    par.Add("guid", score.ConsumptionId);
                    par.Add("consumeTime", score.ConsumeTime);
                    par.Add("ShopCode", ShopConfig.Instance.ShopCode);
                    par.Add("Price", score.PriceRate);
                    par.Add("Taste", score.TasteRate);
                    par.Add("Other", score.OtherRate);
                    par.Add("ShopId", ShopConfig.Instance.ShopId);
                    par.Add("notes", score.Notes);
                    par.Add("Uuid", score.ConsumptionId);

                    if (score.GridList.IsNotNullOrEmpty())
                    {
                        score.GridList.ForEach(item =>
                        {
                            // Each grid entry adds its own key, with the grid item's Id as text
                            // and its Score as the value.
                            par.Add(item.Id.ToString(), item.Score);
                        });
                    }

                    // The data is serialized before "sign" is added, so the signature covers every
                    // field except the signature itself.
                    var scoreData = JsonConvert.SerializeObject(par);

                    //签名校验防止截获滥用
                    var sign = SignScoreData((long)score.ConsumptionId, scoreData);

                    par.Add("sign", sign);

                    // The payload posted here includes the sign field, and the response body is
                    // read as a raw string so it can be logged if parsing fails.
                    json = await client.Request("https://reports.example/api/Pos/DiningReport").PostJsonAsync(par).ReceiveString();

                    var result = JsonConvert.DeserializeObject<JsonResult<string>>(json);

                    // A nonzero code is only logged. Execution goes on, so the score is still
                    // marked as uploaded and the callback still runs.
                    if (result.code != 0)
                    {
                        LogHelper.LogError($"上传消费反馈失败,堂食总分:{rateCount}, 总分>=5分,但全部子维度评分<=3分导致上传失败: {result.message}");
                    }

                    // The inner try keeps a database failure from being logged as an upload
                    // failure and from skipping the callback below.
                    try
                    {
                        //上送后 标记为已上传
                        var dbInstance = DbManager.Instance.GetDb(Extentions.ShopInfoDbContext);

                        // The flag is set on the object and then only the UploadState column is
                        // written, synchronously, to the shop-info database.
                        score.UploadState = 1;
                        dbInstance.Updateable(score).UpdateColumns(item => item.UploadState).ExecuteCommand();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError($"消费反馈删除数据库记录失败: {ex.Message}");
                    }

                    // Runs after every response that parses, whatever its code. If it has not been
                    // set, the call throws inside the outer try and is logged as an upload
                    // failure.
                    UploadConsumptionAction();
                }
                catch (Exception ex)
                {
                    //网络问题在网络恢复后再次触发上传
                    LogHelper.LogError($"上传消费反馈,堂食总分:{rateCount}, 总分>=5分,但全部子维度评分<=3分导致上传失败 失败原因: {ex.Message} 服务器回缩值: {json}");
                }
            });
        }

        /// <summary>
        /// Stores the callback that BeginUploadScore calls after each upload. A later call replaces
        /// the earlier callback.
        /// </summary>
        public static void SetUploadConsumptionAction(Action uploadConsumptionAction)
        {
            UploadConsumptionAction = uploadConsumptionAction;
        }

        #endregion

        #region 创建消费相关数据



        /// <summary>
        /// 消费logic
        /// 推荐使用该方法获取消费service
        /// </summary>
        /// <param name="cartInfo"></param>
        /// <returns></returns>
        internal static async Task<ConsumptionService> CreateConsumptionService(PosShopCartInfo cartInfo, SqlSugarClient db = null)
        {
            // The cart info and the optional client go to ConsumptionLogicTools, and the resulting
            // logic becomes the new service's _orderLogic.
            var logic = await ConsumptionLogicTools.CreateShopCartService(cartInfo, db);

            return new ConsumptionService
            {
                _orderLogic = logic
            };
        }
        /// <summary>
        /// 通过订单id建立消费服务 非消费消费服务推荐使用
        /// 使用createConsumptionServiceFromShopCart 如果已经预点菜可以直接保存
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<ConsumptionService> CreateConsumptionServiceByOrderId(long orderId, SqlSugar.SqlSugarClient db = null)
        {
            // With no client given, the user-info database is used.
            db ??= DbManager.Instance.GetDb(BusinessExtension.UserInfoDbContext);

            // FirstAsync takes the first cart whose OrderId matches. The client is used only for
            // this lookup and is not passed to CreateConsumptionService.
            var cartinfo = await db.Queryable<PosShopCartInfo>().FirstAsync(item => item.OrderId == orderId);

            return await CreateConsumptionService(cartinfo);
        }
        /// <summary>
        /// 通过消费id建立消费服务 非消费消费服务推荐使用
        /// 使用createConsumptionServiceFromShopCart 如果已经预点菜可以直接保存
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<ConsumptionService> CreateConsumptionServiceByConsumptionId(long consumptionId, SqlSugar.SqlSugarClient db = null)
        {
            // Same defaulting rule as the order-id lookup.
            db ??= DbManager.Instance.GetDb(BusinessExtension.UserInfoDbContext);

            // Matches on ConsumptionId instead of OrderId. Otherwise this follows the same path,
            // and the client is used only for the query.
            var cartinfo = await db.Queryable<PosShopCartInfo>().FirstAsync(item => item.ConsumptionId == consumptionId);

            return await CreateConsumptionService(cartinfo);
        }

        public static async Task<ConsumptionService> CreateConsumptionServiceFromShopCart(long consumptionId, SqlSugar.SqlSugarClient db = null)
        {
            db ??= DbManager.Instance.GetDb(BusinessExtension.UserInfoDbContext);
            // Builds the logic straight from the consumption id instead of from a cart row, then
            // loads all of its data for the PC channel before returning.
            var service = new ConsumptionService
            {
                _orderLogic = new ConsumptionLogic(consumptionId)
            };

            await service._orderLogic.BuildConsumptionAllInfo(ChannelType.PC);

            return service;
        }

        /// <summary>
        /// 该方法与Tozyq重复 先实现功能不重构了
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<ConsumptionLogic> GetConsumptionLogicByConsumptionId(long consumptionId, SqlSugar.SqlSugarClient db = null)
        {
            // Falls back to the user-info database when no client is passed.
            db ??= DbManager.Instance.GetDb(BusinessExtension.UserInfoDbContext);

            var logic = new ConsumptionLogic(consumptionId);

            // Uses the default arguments of BuildConsumptionAllInfo, unlike
            // CreateConsumptionServiceFromShopCart, which passes ChannelType.PC.
            await logic.BuildConsumptionAllInfo();

            return logic;
        }

        /// <summary>
        /// 通过订单id建立预点菜消费服务
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task<ConsumptionService> CreateConsumptionServiceFromShopCartByOrderId(long orderId, SqlSugar.SqlSugarClient db = null)
        {
            db ??= DbManager.Instance.GetDb(BusinessExtension.UserInfoDbContext);

            // If no cart has this OrderId, cartinfo is null and reading its ConsumptionId below
            // throws.
            var cartinfo = await db.Queryable<PosShopCartInfo>().FirstAsync(item => item.OrderId == orderId);

            return await CreateConsumptionServiceFromShopCart(cartinfo.ConsumptionId);

        }

        #endregion

        #region 点菜相关数据

        /// <summary>
        /// 获取自动增加菜品数据
        /// </summary>
        /// <returns></returns>
        public List<SaveOrderMustItemVModel> GetMustOrderItemForSaveOrder()
        {
            // Returns null, not an empty list, when the cart holds no items. An empty list is
            // returned when no plan applies.
            var orderItems = _orderLogic.GetShopCartItems();

            if (orderItems.IsNullOrEmpty())
            {
                return null;
            }

            var tableId = _orderLogic.MainOrder.Order.TableId;
            int shopPeoplNum = _orderLogic.MainOrder.Order.PeopleNum;
            // A FloorId of 0 is replaced by long.MaxValue for the plan cache lookup.
            var floorId = _orderLogic.MainOrder.Order.FloorId == 0 ? long.MaxValue : _orderLogic.MainOrder.Order.FloorId;

            var result = new List<SaveOrderMustItemVModel>();

            var mustOrderPlansNew = DataCache.Instance.GetSaveOrderMustOrderPlans(floorId, ChannelType.OrderMenu);


            if (!mustOrderPlansNew.IsNullOrEmpty())
            {
                // Ordered dishes are those that are not must items and have ItemState 0 or 2. They
                // are grouped by item, spec, type and names, so two lines of one dish and spec
                // share one key.
                var newOrderItems = orderItems.Where(item => item.IsMust == 0 && (item.ItemState == 0 || item.ItemState == 2))
                .GroupBy(items => new { items.ItemId, items.SpecId, items.ItemTypeId, items.ItemName, items.ItemTypeName }).ToDictionary(item => item.Key, item => item.ToList());
                // needItems counts every ItemState 0 line, must items included, to find what is
                // already ordered. It is re-evaluated each time it is used.
                var needItems = orderItems.Where(item => item.ItemState == 0);

                // Priced dishes for this table on the OrderMenu channel; a must dish is created
                // only if it is found here.
                var res = BusinessLogicBiz.FindDishPriceViewList(tableId, null, ChannelType.OrderMenu);
                foreach (var mustOrderPlan in mustOrderPlansNew)
                {
                    // Only details with TriggerType 1 count; a plan with none is skipped.
                    var mustOrderPlanDetails = mustOrderPlan.MustOrderPlanDetails.Where(item => item.TriggerType == 1);

                    if (mustOrderPlanDetails.IsNullOrEmpty())
                    {
                        continue;
                    }
                    // MustOrderType 2 means a fixed count. Any other type multiplies the count by
                    // the party size, so 4 people with a count of 2 give 8.
                    var mustNum = mustOrderPlan.MustOrderPlan.MustOrderType == 2 ? mustOrderPlan.MustOrderPlan.MustOrderTypeCount : shopPeoplNum * mustOrderPlan.MustOrderPlan.MustOrderTypeCount;

                    // TriggerRule 2 is triggered by a specific dish: details with OperationType 1
                    // name the dish ids that set the plan off.
                    if (mustOrderPlan.MustOrderPlan.TriggerRule == 2)
                    {

                        var tigerItems = mustOrderPlanDetails.Where(item => item.OperationType == 1);
                        var keys = newOrderItems.Keys.ToList();
                        foreach (var tigerItem in tigerItems)
                        {
                            // Only the first ordered key with a matching ItemId is used, whatever
                            // its spec.
                            var orderedItem = keys.FirstOrDefault(item => item.ItemId == tigerItem.DataId);

                            if (orderedItem != null)
                            {
                                // Every detail of the plan is tried as a must dish, the trigger
                                // details included. A detail adds nothing unless it resolves to a
                                // SingleCook dish with the given spec in the price list.
                                foreach (var moustItem in mustOrderPlanDetails)
                                {
                                    // Entries are unique per must dish, spec and triggering item,
                                    // so a trigger seen twice adds no second entry.
                                    if (!result.Any(item => item.Item.ItemId == moustItem.DataId && item.TrigeItemId == orderedItem.ItemId && item.Item.SpecId == moustItem.SpecId && item.TrigeType == 1))
                                    {
                                        var curItem = res.FirstOrDefault(item => item.Dish.DishId == moustItem.DataId && item.Dish.DishProperty == DishPropertyType.SingleCook);
                                        if (curItem?.Specs?.FirstOrDefault(item => item.SpecId == moustItem.SpecId) is DishSpecModel spec)
                                        {
                                            var mustItem = BusinessLogicBiz.OrderOneDish(curItem, spec, mustNum);
                                            mustItem.IsMust = 1;
                                            mustItem.BizExtraVm.MustTrigeOrderItem = new MustTrigeOrderItemVModel()
                                            {
                                                ItemId = orderedItem.ItemId,
                                                SpecId = orderedItem.SpecId,
                                                TrigeId = tigerItem.Id,
                                                TrigeType = 1
                                            };
                                            // RefreshBizExtra is called after MustTrigeOrderItem
                                            // is set so the item keeps the trigger data.
                                            mustItem.RefreshBizExtra(mustItem.BizExtraVm);
                                            if (mustOrderPlan.MustOrderPlan.MustOrderRule == 1)
                                            {
                                                // MustOrderRule 1 adds only the shortfall. With
                                                // mustNum 8 and 3 matching state-0 units already
                                                // ordered, 5 are added; with 8 or more ordered,
                                                // nothing is added.
                                                var consumedNum = needItems?.Where(item => item.ItemId == mustItem.ItemId && item.SpecId == mustItem.SpecId &&
                                                item.ToppingClass == mustItem.ToppingClass && item.OrderType == mustItem.OrderType).Sum(item => item.ItemNum) ?? 0;
                                                mustItem.ItemNum = mustNum - consumedNum;

                                                if (mustItem.ItemNum > 0)
                                                {
                                                    result.Add(new SaveOrderMustItemVModel()
                                                    {
                                                        Item = mustItem,
                                                        MustOrderPlan = mustOrderPlan.MustOrderPlan,
                                                        TrigeItemId = tigerItem.DataId,
                                                        TrigeType = 1,
                                                        MustNum = mustItem.ItemNum,
                                                        TrigeTypeName = orderedItem.ItemName,
                                                        TrigeSpecId = orderedItem.SpecId
                                                    });
                                                }
                                            }
                                            else
                                            {
                                                // Under any other rule the dish is listed with
                                                // ItemNum 0, and only if no state-0 line of it
                                                // exists yet.
                                                if (!needItems.Any(item => item.ItemId == mustItem.ItemId && item.SpecId == mustItem.SpecId &&
                                                item.ToppingClass == mustItem.ToppingClass && item.OrderType == mustItem.OrderType))
                                                {
                                                    mustItem.ItemNum = 0;
                                                    result.Add(new SaveOrderMustItemVModel()
                                                    {
                                                        Item = mustItem,
                                                        MustOrderPlan = mustOrderPlan.MustOrderPlan,
                                                        TrigeItemId = tigerItem.DataId,
                                                        TrigeType = 1,
                                                        TrigeTypeName = orderedItem.ItemName,
                                                        TrigeSpecId = orderedItem.SpecId
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else if (mustOrderPlan.MustOrderPlan.TriggerRule == 3)
                    {
                        // TriggerRule 3 is triggered by a category: details with OperationType 2
                        // hold item type ids that are compared with each ordered group's
                        // ItemTypeId.
                        var tigerItems = mustOrderPlanDetails.Where(item => item.OperationType == 2);
                        if (!tigerItems.IsNullOrEmpty())
                        {
                            // Every ordered group in a triggering category counts, so two
                            // different dishes of that category each add mustNum.
                            foreach (var orderdItem in newOrderItems)
                            {
                                foreach (var tigerItem in tigerItems)
                                {
                                    if (tigerItem.DataId == orderdItem.Key.ItemTypeId)
                                    {
                                        foreach (var moustItem in mustOrderPlanDetails)
                                        {
                                            // One entry per must dish, spec and trigger category,
                                            // which is reused to build up the quantity.
                                            var exist = result.FirstOrDefault(item => item.Item.ItemId == moustItem.DataId && item.TrigeItemId == tigerItem.DataId && item.Item.SpecId == moustItem.SpecId &&  item.TrigeType == 2);
                                            if (exist == null)
                                            {
                                                var curItem = res.FirstOrDefault(item => item.Dish.DishId == moustItem.DataId && item.Dish.DishProperty == DishPropertyType.SingleCook);
                                                if (curItem?.Specs?.FirstOrDefault(item => item.SpecId == moustItem.SpecId) is DishSpecModel spec)
                                                {
                                                    var mustItem = BusinessLogicBiz.OrderOneDish(curItem, spec, mustNum);
                                                    mustItem.IsMust = 1;
                                                    // The quantity starts at 0 here so the rule below
                                                    // decides the total.
                                                    mustItem.ItemNum = 0;
                                                    mustItem.BizExtraVm.MustTrigeOrderItem = new MustTrigeOrderItemVModel()
                                                    {
                                                        ItemId = orderdItem.Key.ItemTypeId,
                                                        TrigeId = tigerItem.Id,
                                                        TrigeType = 2
                                                    };
                                                    mustItem.RefreshBizExtra(mustItem.BizExtraVm);
                                                    exist = new SaveOrderMustItemVModel()
                                                    {
                                                        Item = mustItem,
                                                        MustOrderPlan = mustOrderPlan.MustOrderPlan,
                                                        TrigeItemId = tigerItem.DataId,
                                                        MustNum = 0,
                                                        TrigeType = 2,
                                                        TrigeTypeName = orderdItem.Key.ItemTypeName
                                                    };
                                                    result.Add(exist);
                                                }
                                            }

                                            var resultItem = exist.Item;
                                            if (mustOrderPlan.MustOrderPlan.MustOrderRule == 1)
                                            {
                                                // Under rule 1 the quantity grows by mustNum for
                                                // each matching group: two groups with mustNum 4
                                                // give 8.
                                                resultItem.ItemNum += mustNum;
                                                exist.MustNum += mustNum;
                                            }
                                            else
                                            {
                                                resultItem.ItemNum = 0;
                                            }
                                        }
                                    }
                                }
                            }

                            // After the loops, the entries of this plan, matched by plan
                            // reference, are checked against what is already ordered.
                            foreach (var item in result.Where(r => r.MustOrderPlan == mustOrderPlan.MustOrderPlan))
                            {
                                if (mustOrderPlan.MustOrderPlan.MustOrderRule == 1)
                                {
                                    // Ordered units are subtracted: 8 needed and 3 ordered leave
                                    // 5, while 8 ordered leaves 0. A result of 0 or less is set to
                                    // -1 so the RemoveAll below drops the entry.
                                    var consumedNum = needItems?.Where(needItem => needItem.ItemId == item.Item.ItemId && needItem.SpecId == item.Item.SpecId &&
                                        needItem.ToppingClass == item.Item.ToppingClass && needItem.OrderType == item.Item.OrderType).Sum(item => item.ItemNum) ?? 0;
                                    item.Item.ItemNum -= consumedNum;
                                    item.MustNum = item.Item.ItemNum;
                                    //已满足的菜不在点
                                    if (item.Item.ItemNum <= 0)
                                    {
                                        item.Item.ItemNum = -1;
                                    }
                                }
                                else
                                {
                                    // Under the other rule, any existing state-0 line of the dish
                                    // marks its entry with -1 for removal.
                                    if (needItems.Any(needItem => needItem.ItemId == item.Item.ItemId && needItem.SpecId == item.Item.SpecId &&
                                                needItem.ToppingClass == item.Item.ToppingClass && needItem.OrderType == item.Item.OrderType))
                                    {
                                        item.Item.ItemNum = -1;
                                    }
                                }
                            }

                            //清理点菜数量为负的
                            result.RemoveAll(item => item.Item.ItemNum < 0);
                        }
                    }
                }
            }

            // For TriggerRule 2, entries that were already met were never added, so only
            // TriggerRule 3 needs the removal pass.
            return result;
        }
        #endregion

        /// <summary>
        /// Maps GroupUniFlag to a packing box, for the dish itself and, for package dishes, for
        /// each child. A child sharing a flag with the parent or another child overwrites that
        /// earlier entry.
        /// </summary>
        public static Dictionary<string, OrderItemData> GetPackingBoxes(OrderItemData dish)
        {
            var result = new Dictionary<string, OrderItemData>();

            result[dish.GroupUniFlag] = GetPackingBox(dish);

            if (dish.PackageFlag == OrderDishPackageFlag.PackageDish)
            {
                foreach (var item in dish.PackageChildItems)
                {
                    result[item.GroupUniFlag] = GetPackingBox(item);
                }
            }

            return result;
        }

    }
}
