/*
 * Each public method puts one change to the current order through AddOrder(...).ExecuteAsync(),
 * handing it a lambda that gets the order logic object and a database client and calls the
 * same-named method on that logic. The urgent and wait-call setters only change the logic. Call-up
 * and return-dish also save an operation log, pass shared state on through
 * HandleShareStateChanged, and queue a ticket with PrintService. LockOrder uses a sharded client
 * for the shop and writes each order's lock fields back through OrderBusiness.
 */
using System.Linq;
using System.Text.Json;
using Flurl.Http;
using Microsoft.IdentityModel.Tokens;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Services.Print;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services;
#pragma warning disable 1591

public partial class ConsumptionService
{
     

   #region 设置订单项是否加急
    /// <summary>
    /// 设置订单项是否加急
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <param name="isCancel"></param>
    /// <returns></returns>
    /// <exception cref="PromptException"></exception>
    public async Task SetItemIsUrgent(List<string> groupUniKeys,bool isCancel)
    {
        // The logic call is synchronous, so awaiting Task.CompletedTask only gives the async
        // lambda an await to match AddOrder's delegate.
        await AddOrder(async (logic, db) => {
            logic.SetItemIsUrgent(groupUniKeys, isCancel);
            await Task.CompletedTask;
        }).ExecuteAsync();
    }
    
    /// <summary>
    /// 批量设置订单项是否加急
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <returns></returns>
    /// <exception cref="PromptException"></exception>
    public async Task SetBatchItemsIsUrgent(List<string> groupUniKeys)
    {
        await AddOrder(async (logic, db) => {
            logic.SetBatchItemsIsUrgent(groupUniKeys);
            await Task.CompletedTask;
        }).ExecuteAsync();
    }

    
    
    
     #endregion

     #region 设置起菜状态
     /// <summary>
     /// 设置单品叫起
     /// </summary>
     /// <param name="groupUniKeys"></param>
     /// <param name="isCancel"></param>
     /// <exception cref="PromptException"></exception>
     public async Task SetItemWaitCall(List<string> groupUniKeys,bool isCancel)
     {
         await AddOrder(async (logic, db) => {
             logic.SetItemWaitCall(groupUniKeys, isCancel);
             await Task.CompletedTask;
         }).ExecuteAsync();
     }
    
    /// <summary>
    /// 批量设置单品叫起
    /// </summary>
    /// <param name="groupUniKeys"></param>
    /// <exception cref="PromptException"></exception>
    public async Task SetBatchItemsWaitCall(List<string> groupUniKeys)
    {
        await AddOrder(async (logic, db) => {
            logic.SetBatchItemsWaitCall(groupUniKeys);
            await Task.CompletedTask;
        }).ExecuteAsync();
    }
     
     /// <summary>
     /// 设置单品起菜
     /// </summary>
     /// <param name="groupUniKeys"></param>
     /// <exception cref="PromptException"></exception>
     public async Task SetItemCallUp(List<string> groupUniKeys)
     {
         await AddOrder(async (logic, db) => {
             // Where is lazy, so this query runs again at Any, ToList and AddRange, and each of
             // those sees the items as they are after SetItemCallUp. The log label below is "批量"
             // when more than one key is passed and "单品" otherwise.
             var waitWatitCalls = logic.OrderItems.Where(p => groupUniKeys.Contains(p.GroupUniFlag));
             // When no order item has a matching GroupUniFlag, nothing is changed, logged or
             // printed.
             if (waitWatitCalls.Any()) {
                 logic.SetItemCallUp(groupUniKeys);
                 
                 //保存操作日志
                 await SaveOrderOperationLogByConsumption(db, LogOperationType.OpTypeOdrCallUp, logic, waitWatitCalls.ToList(),(groupUniKeys?.Count > 1 ? "批量": "单品") + "起菜");
                 
                 // This runs after the log is saved and before the ticket is queued.
                 await HandleShareStateChanged(logic, _orderLogic, db);
                 

                 // OperationOn gets the current local time before the task is added, so the queued
                 // ticket carries that time.
                 var printService = new PrintService();
                 printService.OpertionOn = DateTime.Now;
                 var printOrderModel = new PrintOrderModel()
                 {
                     OrderModel = logic.MainOrder.DeepClone(),
                     Logic = logic.DeepClone(),
                 };
                 // The print model's item list is replaced by the matched items, so the 起菜单 ticket
                 // lists only the dishes being called up, not the whole order.
                 printOrderModel.OrderModel.OrderItems.Clear();
                 printOrderModel.OrderModel.OrderItems.AddRange(waitWatitCalls);
                 await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.起菜单, false, "", db);
                 // Tasks queued by AddTicketPrintTask are saved through the same db client that
                 // AddOrder hands to the lambda.
                 await printService.BatchSaveRecord(db);
             }
         }).ExecuteAsync();
     }
     #endregion

     #region 锁台
     /// <summary>
     /// 锁台
     /// <para>1)用于多人开台时，需锁定店铺临时台位，将台位当前订单锁定给员工编辑</para>
     /// </summary>
     /// <param name="param">LockOrderParamVModel</param>
     /// <exception cref="PromptException"></exception>
     public async Task LockOrder(LockOrderParamVModel param)
     {
         // This builds a sharded client for param.ShopId and passes it as AddOrder's second
         // argument, while the other methods pass no client.
         var db = _sugarClient.ShardingBuilder(param.ShopId);
         await AddOrder(async (logic, db) => {
             logic.LockOrder(param);
             await SaveOrderOperationLogByConsumption(db, LogOperationType.OpTypeOdrLock, logic, "");

             OrderBusiness orderDal = new(db);
             foreach (var order in logic.Orders)
             {
                 // This is a partial update: only LockStatus, LastLockStaffId and BusinessExtra
                 // are written, with values that LockOrder has just set. There is one update for
                 // each order in logic.Orders.
                 await orderDal.UpdateAsync(
                     new PosOrderInfo()
                     {
                         Id = order.Order.Id,
                         LockStatus = order.Order.LockStatus,
                         LastLockStaffId = order.Order.LastLockStaffId,
                         BusinessExtra = order.Order.BusinessExtra,
                     },
                     new[] { "LockStatus", "LastLockStaffId", "BusinessExtra" }
                 ).ConfigureAwait(false);
             }
         },db).ExecuteAsync();
     }
     #endregion
     
     #region  退菜
     /// <summary>
     /// 退菜
     /// </summary>
     /// <param name="param">ReturnOrderItemParamVModel</param>
     /// <exception cref="PromptException"></exception>
     public async Task ReturnOrderItem(ReturnOrderItemParamVModel param)
     {
         await AddOrder(async (logic, db) => {
             logic.ReturnOrderItem(param);
            // The items put in the log are those whose Id is a key in ItemIdNumMaps, read after
            // ReturnOrderItem has run.
            await SaveOrderOperationLogByConsumption(db, LogOperationType.OpTypeOdrReturnItem, logic, logic.OrderItems.Where(f => param.ItemIdNumMaps.ContainsKey(f.Id)).ToList()); 
            
            
             // A refund-dish ticket is queued only when PrintOnLine is set. Otherwise the method
             // goes straight to the shared-state step.
             if (param.PrintOnLine) {
                //PrintTiket需要的数据订单全价,退菜后,状态栏消费金额全价,清除优惠、退菜等处理,
                var printService = new PrintService();
                printService.OpertionOn = DateTime.Now;
                var printOrderModel = new PrintOrderModel()
                {
                    OrderModel = logic.MainOrder.DeepClone(),
                    Logic = logic.DeepClone()
                };
                printOrderModel.OrderModel.OrderItems.Clear();
                // The ticket holds deep clones of only the returned items, chosen by the same
                // ItemIdNumMaps key test as the log.
                printOrderModel.OrderModel.OrderItems.AddRange(logic.OrderItems.Where(f => param.ItemIdNumMaps.ContainsKey(f.Id)).DeepClone());
                
        
                await printService.AddTicketPrintTask(printOrderModel, PrintTicketType.RefundDish, false, "", db);
                await printService.BatchSaveRecord(db);
             }          
             // This runs last, whether or not a ticket was printed, and goes through
             // _orderLogic.LogicFactory rather than this service's own HandleShareStateChanged.
             await _orderLogic.LogicFactory.HandleShareStateChanged(logic, _orderLogic, db);
         }).ExecuteAsync();
    }
     #endregion
   
}
