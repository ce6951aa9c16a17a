/*
 * Reopens a paid dine-in consumption and handles two related shop-cart and sync tasks. ReSettle
 * checks the consumption, then inside one unit of work marks the consumption and each of its
 * orders Occupied and gives each order a table slot. It then writes a new shop cart, a snapshot of
 * the state before the change and a pending re-settle task, and reverts promotions. After the
 * commit it sends an upload notice. LoadShopCart and TriggerCloudSync pass their work through
 * ExecuteAmountLogic, and the private helper stores its built logic and shop cart in the shared
 * _orderLogic and _shopCartInfo fields.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 账单相关业务
    /// </summary>
    public partial class ConsumptionService : BaseConsumptionService
    {
        #region 挂单相关

        /// <summary>
        /// Passes the hang id, device serial and terminal to the amount logic's LoadShopCart. The
        /// lambda ignores its db argument.
        /// </summary>
        public async Task LoadShopCart(long hangId, string? deviceSn, long terminalId)
        {
            await ExecuteAmountLogic(async (logic, db) => { await logic.LoadShopCart(hangId, deviceSn, terminalId); }, true);
        }

        #endregion

        #region 反结账业务

        /// <summary>
        /// 反结账
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public async Task ReSettle(ConsumptionReSettleParamVModel param)
        {
            //反结前账单
            var orderLogic = await CreateConsumptionLogicByConsumptionId(param.ConsumptionId);
            // Only an existing consumption in Paid status can be re-settled. Any other case throws
            // before anything is written.
            if (orderLogic == null || orderLogic.Consumption.ConsumptionStatus != DiningOrderStatus.Paid)
            {
                throw new MessageException("订单参数错误");
            }
            // Only Ordinary orders qualify, which is the same property the occupancy query below
            // filters on.
            if (orderLogic.Consumption.OrderProperty != OrderPropertyType.Ordinary)
            {
                throw new MessageException("当前订单非正餐订单");
            }
            // The clone is taken before any field changes, so the snapshot and the promo reversal
            // see the paid state rather than Occupied.
            var reSettleBeforeConsumptionLogic = orderLogic.DeepClone();
            var dal = new OrderBusiness();
            var db = dal.GetDb();
            var tableIds = orderLogic.Orders.Select(i => i.TableId).ToList();
            // The argument tells CreateContext whether the client currently has no open
            // transaction. Every write below runs before Commit, so an exception from the table
            // checks stops the commit from being reached.
            using var uow = (db).CreateContext(db.Ado.IsNoTran());
            //块桌台检测
            var virtualTables = await dal.QueryAsync<PosOrderInfo>(t => tableIds.Contains(t.TableId) && t.OrderProperty == (int)OrderPropertyType.Ordinary && t.IsClearTable == 0);
            //更改账单状态
            orderLogic.Consumption.ConsumptionStatus = DiningOrderStatus.Occupied;
            // The consumption's re-settle count and time change on each re-settle. Each order's
            // count is raised separately in the loop.
            orderLogic.Consumption.ResettleCount += 1;
            orderLogic.Consumption.LastResettleTime = RMSDateTime.Now;
            //检查账单信息中的桌台
            var consumptionModel = ConvertToConsumption(orderLogic);
            consumptionModel.ModifiedOn = RMSDateTime.Now;
            // The consumption update runs before the table checks in the loop. A missing or
            // occupied table throws after this write but before Commit.
            await dal.UpdateAsync(consumptionModel).ConfigureAwait(false);
            foreach (var order in orderLogic.Orders)
            {
                // The table name is refreshed from the cache. A table that is no longer in the
                // cache fails the whole re-settle.
                var tableInfo = DataCache.Instance.GetTableById(order.Order.TableId);
                if (tableInfo == null)
                {
                    throw new MessageException($"桌台[{order.Order.TableName}]不存在，反结账失败");
                }
                order.Order.TableName = tableInfo.TableName;
                order.Order.ResettleCount += 1;
                order.Order.OrderStatus = DiningOrderStatus.Occupied;
                order.Order.IsClearTable = 0;
                // These are other uncleared Ordinary orders on this table, taken from the query
                // made before any order was updated.
                var tempVirtualTables = virtualTables.Where(i => i.TableId == order.Order.TableId);
                if (tempVirtualTables.Any())
                {
                    // An occupying order with serial 0 holds the base table itself, so the
                    // re-settled order cannot be given a slot.
                    if (tempVirtualTables.Any(i => i.VirtualTableSerial == 0))
                    {
                        throw new MessageException($"桌台[{order.Order.TableName}]已被占用，反结账失败");
                    }
                    // Example: occupying orders with serials 1 and 2 give serial 3 and the display
                    // name "TableName-3".
                    order.Order.VirtualTableSerial = tempVirtualTables.Max(i => i.VirtualTableSerial) + 1;
                    order.Order.DisplayTableName = order.Order.VirtualTableSerial > 0 ? $"{order.Order.TableName}-{order.Order.VirtualTableSerial}" : order.Order.TableName;
                }
                else
                {
                    // A free table gets the plain slot: serial 0 and the bare table name.
                    order.Order.VirtualTableSerial = 0;
                    order.Order.DisplayTableName = order.Order.TableName;
                }
                var orderModel = ObjectCopyUtil.CopyFrom<OrderData, PosOrderInfo>(order.Order);
                orderModel.ModifiedOn = RMSDateTime.Now;
                await dal.UpdateAsync(orderModel).ConfigureAwait(false);
            }
            // The new shop cart holds the serialized logic after the change, not hung and
            // unlocked, typed by the consumption's order property.
            var shopCartInfo = new PosShopCartInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                ConsumptionId = orderLogic.Consumption.Id,
                DeviceSn = param.DeviceSn,
                TerminalId = param.TerminalId,
                CreatedOn = RMSDateTime.Now,
                Content = ConsumptionLogic.SerializeAmountLogic(orderLogic),
                IsHang = 0,
                LockStatus = 0,
                OrderType = consumptionModel.OrderProperty,
                StatusCode = 1,
            };
            await dal.CreateAsync(shopCartInfo).ConfigureAwait(false);
            //记录反结账历史数据
            var reSettleSnapshotModel = new PosConsumptionBizSnapshotInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                AuthId = param.AuthId,
                AuthName = param.AuthName,
                BizType = (int)ConsumptionBizSnapshotBizType.ReSettle,
                ConsumptionBusinessDate = reSettleBeforeConsumptionLogic.Consumption.BusinessDate,
                ConsumptionData = ConsumptionLogic.SerializeAmountLogic(reSettleBeforeConsumptionLogic),
                CreatedBy = param.OperatorId,
                CreatedName = param.OperatorName,
                CreatedOn = RMSDateTime.Now,
                CurrentBusinessDate = DataCache.Instance.CurrentBusinessDate,
                ReasonId = param.ReasonId,
                ReasonName = param.ReasonName,
                TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0,
                TerminalName = ServiceContext.Current?.RequestTerminal?.Name ?? "",
                ConsumptionId = orderLogic.Consumption.Id,
                BizExtra = string.Empty,
            };
            // The snapshot keeps both the original business date and the current one, along with
            // the serialized paid state.
            await dal.CreateAsync(reSettleSnapshotModel).ConfigureAwait(false);
            //创建反结账任务
            var reSettleTaskModel = new PosResettleConsumptionInfo()
            {
                AuthorizerId = reSettleSnapshotModel.AuthId,
                AuthorizerName = reSettleSnapshotModel.AuthName,
                BusinessDate = reSettleSnapshotModel.CurrentBusinessDate,
                ConsumptionId = reSettleSnapshotModel.ConsumptionId,
                ConsumptionSerial = orderLogic.Consumption.SerialNumber,
                CreatedOn = reSettleSnapshotModel.CreatedOn,
                Id = SnowFlakeUtil.GetId(),
                OperationTime = reSettleSnapshotModel.CreatedOn,
                Reason = reSettleSnapshotModel.ReasonName,
                ReasonId = reSettleSnapshotModel.ReasonId,
                SettleStaffId = 0,
                SettleStaffName = "",
                SettleTime = Consts.RMS_MinDate,
                SnapshotId = reSettleSnapshotModel.Id,
                IsSettled = 0,
                OperatorId = reSettleSnapshotModel.CreatedBy,
                OperatorName = reSettleSnapshotModel.CreatedName,
            };
            // The task links back to the snapshot through SnapshotId. It starts unsettled, with
            // empty staff and the minimum date as its settle time.
            await dal.CreateAsync(reSettleTaskModel).ConfigureAwait(false);
            await TriggerConsumptionSync(consumptionModel, db).ConfigureAwait(false);
            // Promotions are reverted from the cloned paid state, because the live logic has
            // already changed.
            await RevertBaseGenePromos(reSettleBeforeConsumptionLogic.Consumption.BusinessDate, reSettleBeforeConsumptionLogic.OrderItems, reSettleBeforeConsumptionLogic.ConsumptionPromos, db).ConfigureAwait(false);
            await SaveOrderOperationLogByConsumption(db, LogOperationType.ReSettleOrder, orderLogic, $"原因：{param.ReasonName}").ConfigureAwait(false);
            // Commits every update and insert above together.
            uow.Commit();
            // The notify call runs only after a successful commit.
            SendUploadConsumptionNotify();
        }

        #endregion

        #region 触发云同步

        /// <summary>
        /// The lambda only calls CloudSyncStatusChanged, using the caller's transaction client. The
        /// saveChanged parameter is not read.
        /// </summary>
        public async Task TriggerCloudSync(SqlSugarClient dbTran, bool saveChanged = false)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                logic.CloudSyncStatusChanged();
            }, true, dbTran, null);
        }

        #endregion

        #region 私有方法

        private async Task CreateOrUpdateShopCartIfNotExists(PosConsumptionInfo consumption, SqlSugarClient db, ConsumptionLogic logic)
        {
            var orderLogic = await CreateConsumptionLogicByConsumption(consumption, db, logic);
            var shopCartInfo = await CreateOrUpdateShopCartIfNotExists(orderLogic, db);
            // Fills the shared fields only after both the logic and the shop cart have been built.
            _orderLogic = orderLogic;
            _shopCartInfo = shopCartInfo;
        }

        #endregion
    }
}
