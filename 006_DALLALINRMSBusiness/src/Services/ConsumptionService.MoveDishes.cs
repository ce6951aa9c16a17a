/*
 * Moves selected dishes from one table's consumption to another table's order, and imports a
 * deposit into a consumption. InnerMoveDishes checks the selection and the target, then rewrites
 * each selected dish's sub-items to the target order and saves them. It recalculates the target,
 * removes the moved rows from the source logic, recalculates the source, logs both tables and
 * prints a move ticket. CreateConsumptionDepositPayParam rejects a serial that is already
 * imported, saves the deposit row, then adds it to the logic.
 */
using Flurl;

using DALLALIN.RMS.Business.Apis;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

using SqlSugar;


namespace DALLALIN.RMS.Business.Services;
public partial class ConsumptionService : BaseService<ConsumptionService>
{
    #region 批量转菜
    private async Task InnerMoveDishes(BatchMoveDishesParamVModel param, ConsumptionLogic logic, SqlSugarClient db)
    {
        //检查菜品存在
        var items = logic.OrderItems.Where(x => param.ItemIds.Contains(x.Id));
        // The whole batch fails if none of the requested ids match an item in the source logic.
        if (!items.Any())
        {
            throw new MessageException("菜品不存在");
        }
        // One selected item already on the target order rejects the entire batch.
        if (items.Any(x => x.OrderId == param.AimOrderId))
        { throw new MessageException("目标桌台不能为当前桌台"); }

        var aimConsumptionService = await CreateConsumptionServiceFromShopCartByOrderId(param.AimOrderId, db);
        var aimOrderLogic = aimConsumptionService.OrderLogic;
        if (aimOrderLogic.IsGroupOrder)
        { throw new MessageException("目标桌台不能为联台"); }

        var allMoveItems = new List<OrderItemData>();
        foreach (var item in items)
        {
            var cloneItem = item.DeepCloneByEmit();
            var itemSubs = new List<OrderItemData>();
            // Only the items collected into itemSubs are rewritten, saved and later removed from
            // the source.
            OrderModel.GetItemAllSubItems(itemSubs, item, true, true);
            var sd = new List<PosOrderDishInfo>();
            foreach (var subItem in itemSubs)
            {
                // The source table and order are read from the source logic before the item's
                // order fields are changed to the target below.
                var bizExtra = subItem.BizExtraVm ?? new OrderItemBizExtraVModel();
                bizExtra.ST_FromTable = logic.MainOrder.Order.TableName;
                bizExtra.ST_FromOrderId = logic.MainOrder.Order.Id;
                bizExtra.ST_Time = DateTime.Now;
                bizExtra.ST_OperatorName = param.OperatorName;
                subItem.RefreshBizExtra(bizExtra);

                subItem.OrderId = aimOrderLogic.MainOrder.Order.Id;             //目标桌台订单id                
                // Each moved row gets a fresh identifier, so it no longer shares its old grouping
                // flag.
                subItem.GroupUniFlag = Guid.NewGuid().ToString("N");            //重新生成识别码                                                                
                subItem.TableId = aimOrderLogic.MainOrder.Order.TableId;        //目标桌台
                subItem.TableName = aimOrderLogic.MainOrder.Order.TableName;
                subItem.ConsumptionId = aimOrderLogic.MainOrder.Order.ConsumptionId;
                subItem.ConsumptionSerialNumber = aimOrderLogic.MainOrder.Order.ConsumptionSerialNumber;
                subItem.BusinessDate = aimOrderLogic.MainOrder.Order.BusinessDate;
                sd.Add(subItem.CopyFrom<PosOrderDishInfo>());
            }
            // One update is issued per selected item, using row copies taken after all target
            // fields were set.
            await db.Updateable<PosOrderDishInfo>(sd).ExecuteCommandAsync();
            allMoveItems.AddRange(itemSubs);
        }

        //刷新价格
        await aimConsumptionService.RefreshStandShopCart(aimOrderLogic.Consumption.Id, db, orderLogic: aimOrderLogic);

        //刷新目标主单价格明细
        await aimConsumptionService.InnerRefreshBizContent(aimConsumptionService.OrderLogic, aimOrderLogic, db);

        //删除原有菜品
        foreach (var orderModel in logic.Orders)
        {
            // Removal matches by Id across every order in the source logic, including group
            // sub-orders. It runs after the target has been refreshed.
            orderModel.OrderItems.RemoveAll(id => allMoveItems.Exists(t => t.Id == id.Id));
        }
        // Without this recalculation the source totals would still include the moved dishes.
        logic.CalcConsumptionAmount(false, false, false, false);

        //刷新主单价格明细
        await InnerRefreshBizContent(logic, _orderLogic, db);

        // For example, moving Fish and Rice from A01 to B02 gives "A01(Fish,Rice) 移至B02".
        var logMsg = $"{logic.MainOrder.Order.TableName}({string.Join(",", allMoveItems.Select(x => x.PClassesName))}) 移至{aimOrderLogic.MainOrder.Order.TableName}";
        // The same message and item list are logged once under the target logic and once under the
        // source logic.
        await SaveLog(db, LogOperationType.MoveDish, aimOrderLogic, allMoveItems, logMsg, true);//记录目标桌台日志
        await SaveLog(db, LogOperationType.MoveDish, logic, allMoveItems, logMsg, true);//记录源桌台日志

        var printService = new PrintService()
        {
            OpertionOn = DateTime.Now
        };
        var printTicketModel = new PrintOrderModel()
        {
            OrderModel = logic.MainOrder.DeepClone(),
            Logic = logic.DeepClone()
        };
        // Working on deep clones keeps this clearing from emptying the source logic's items. The
        // ticket lists only the moved dishes.
        printTicketModel.OrderModel.OrderItems.Clear();
        printTicketModel.OrderModel.OrderItems.AddRange(allMoveItems);
        await printService.AddTicketPrintTask(printTicketModel, PrintTicketType.MoveDish, false, "", db);
        await printService.BatchSaveRecord(db);

    }
    #endregion
    #region 账单/消费单订金
    private async Task CreateConsumptionDepositPayParam(ConsumptionLogic logic, CreateConsumptionDepositParamVModel param, SqlSugarClient db)
    {
        // A null deposit list passes this check.
        if (logic.ConsumptionDeposits?.Any(x => x.DepositSerial == param.SerialNumber) == true)
        {
            throw new MessageException("订单已导入");
        }
        var dal = new OrderBusiness(db);
        var dpInfo = CreatePosConsumptionDepositInfo(logic, param);
        await dal.CreateAsync(dpInfo).ConfigureAwait(false);
        // Adding the saved row to the logic lets later calculations in this request see the
        // deposit.
        logic.AddConsumptionDeposit(dpInfo.CopyFrom<ConsumptionDepositData>());
    }
    #endregion
}
