/*
 * Deposit and held-order operations on a consumption order. Deleting a held snack order runs in
 * its own transaction and refuses held orders that are paid or already placed. Each deposit
 * operation (table change, full refund, batch refund, deposit payment) hands a callback to
 * ExecuteAmountLogic. That method serializes callers with an in-process semaphore and a database
 * row write. It then reloads the stored shop cart into a fresh ConsumptionLogic, runs the callback
 * on it, writes the result back, commits, and adopts the fresh logic as _orderLogic.
 */
using Azure;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using Polly.Caching;
using SqlSugar;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Linq;
using System.Linq.Expressions;
using static DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ConsumptionLogic;
using static DALLALIN.RMS.BusinessLogicCommon.SmartStoreBusiness.SaasSmartStoreClient;

namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// 删除挂单
        /// </summary>
        /// <param name="hangId"></param>
        /// <returns></returns>
        public async Task DeleteSnackHangAsync(long hangId)
        {
            var bll = new OrderBusiness();
            var dbTran = bll.GetDb();
            // The context covers the lookup, the delete and the linked order update, and Commit is
            // reached only after all of them succeed.
            using var trandb = dbTran.CreateContext(dbTran.Ado.IsNoTran());
            // Locking before the query keeps the status checks and the delete under the same lock.
            LockBusiness.LockForSnackHangOrder(dbTran);
            // Only hang type 2 with status 1 qualifies, and any other row is reported as not
            // found.
            var hangEntity = await bll.QueryFirstOrDefaultAsync<PosHangOrderInfo>(t => t.Id == hangId && t.HangType == 2 && t.StatusCode == 1);
            if (hangEntity == null)
                throw new MessageException("无法找到对应的挂单信息");
            //挂单数据
            var hangOrderFields =
                ConsumptionLogic.DeserializeAmountLogic(hangEntity.HangContent);

            if (hangOrderFields.ExistsPay)
            {
                throw new MessageException("挂单已支付，不能删除！");
            }

            // Any item whose StatusCode is not 0 blocks removal; one item with status 1 is enough.
            if (hangOrderFields.OrderItems.Exists(t => t.StatusCode != 0))
            {
                throw new MessageException("已下单的订单不能从挂单列表移除");
            }

            await bll.DeleteAsync(hangEntity);
            // dbTran is passed so that voiding the linked consumption joins this transaction; a
            // ConsumptionId of zero or less means no order is linked.
            if (hangEntity.ConsumptionId > 0)
            {
                //删除空订单
                await UpdateConsumptionOrderInfoTaskAsync(hangEntity.ConsumptionId, "删除挂单作废订单", dbTran: dbTran);
            }

            trandb.Commit();
            hangEntity = null;
        }

        /// <summary>
        /// 订金用完全换桌
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task DepositChangeTableAsync(DepositChangeConsumptionParamVModel param)
        {
            var errMsg = string.Empty;
            // true makes ExecuteAmountLogic throw OrderChangedException, before the table change
            // runs, when the stored order no longer matches _orderLogic.
            await ExecuteAmountLogic(async (amountLogic, db) =>
            {
                await amountLogic.DepositChangeTableAsync(param.VirtualPayments);
                await OptimisticLockAndSnackBillAddPayCheckTNoneAsync(db, amountLogic);
            }, true);

            if (!string.IsNullOrWhiteSpace(errMsg))
                throw new MessageException("订金换桌错误:" + errMsg);

        }

        /// <summary>
        /// 订金用完全退款
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task DepositFullRefundAsync(DepositFullRefundParamVModel param)
        {
            await ExecuteAmountLogic(async (amountLogic, db) =>
            {
                await amountLogic.DepositFullRefundAsync(param.VirtualPayments);
                await OptimisticLockAndSnackBillAddPayCheckTNoneAsync(db, amountLogic);
            }, true);
        }

        /// <summary>
        /// 批量订金用完全退款
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public async Task DepositFullRefundBatchAsync(List<DepositFullRefundParamVModel> list)
        {
            // Each entry gets its own ExecuteAmountLogic call and commit, so a failure stops the
            // loop while earlier refunds stay committed.
            foreach (var param in list)
            {
                await ExecuteAmountLogic(async (amountLogic, db) =>
                {
                    await amountLogic.DepositFullRefundAsync(param.VirtualPayments);
                    await OptimisticLockAndSnackBillAddPayCheckTNoneAsync(db, amountLogic);
                }, true);
            }
        }

        private async Task<A> ExecuteAmountLogic<A>(
            Func<ConsumptionLogic, SqlSugarClient, Task<A>> action,
            bool checkDataHasChanged = false,
            SqlSugarClient dbTran = null)
        {
            // Records whether this call acquired the semaphore, so that only that call releases it
            // in finally.
            var lockTaken = false;
            // A nested call from the same flow finds amountLogicLockOwned already true and skips
            // WaitAsync instead of waiting on a lock it already holds.
            if (!this.amountLogicLockOwned.Value)
            {
                await amountLogicLock.WaitAsync();
                this.amountLogicLockOwned.Value = true;
                lockTaken = true;
            }
            
            try
            {
                var returnResult = default(A);
                var orderBll = new OrderBusiness(dbTran);
                //添加事务
                var dbTransaction = orderBll.GetDb();
                // The UPDATE flips lock_status 0 to 1 or 1 to 0. The value itself is not read back
                // here; the write keeps the row locked for the rest of the transaction, so
                // concurrent processes queue behind it.
                using (var trandb = dbTransaction.CreateContext(dbTransaction.Ado.IsNoTran()))
                {
                    // 用自增方式更新字段，相当于在数据库层面加了一把更新锁，多个进程依次更新，不会数据错误
                    await orderBll.AdoExecuteNoneAsync("UPDATE pos_shop_cart SET lock_status=1-lock_status WHERE id=@Id", new { Id = this._shopCartInfo.Id });
                    //取最新的订单数据
                    var shopCart = await orderBll.GetByIdAsync<PosShopCartInfo>(this._shopCartInfo.Id);
                    if (shopCart == null)
                        throw new MessageException("数据错误，无法找到订单信息！");

                    ConsumptionLogic newLogic = null;
                    try
                    {
                        newLogic = ConsumptionLogic.DeserializeAmountLogic(shopCart.Content);
                        SetPromoActivity(newLogic);
                        // A true result from CheckDataConsistency is treated as changed, and the
                        // fresh copy is adopted first so a retry works on current data.
                        if (checkDataHasChanged && CheckDataConsistency(newLogic, this._orderLogic))
                        {
                            this._orderLogic = newLogic;
                            throw new OrderChangedException(OrderChangedException.ExceptionType.OrderChanged, "订单数据已发生变化");
                        }

                        // Hashes are taken before the callback so that afterwards the code can
                        // tell whether the callback replaced _orderLogic or _shopCartInfo.
                        var orderLogicHash = this._orderLogic.GetHashCode();
                        var shopCartHash = this._shopCartInfo.GetHashCode();
                        // The callback mutates newLogic rather than _orderLogic, so a failure here
                        // leaves the current order object as it was.
                        returnResult = await action.Invoke(newLogic, dbTransaction);

                        // A StatusCode other than 1 also skips the write-back, but the commit
                        // below still runs.
                        if (this._shopCartInfo.StatusCode == 1 &&
                            shopCartHash == this._shopCartInfo.GetHashCode())
                        {
                            //购物车对象未被替换时，才更新数据(更新pos_shop_cart数据)
                            shopCart.TerminalId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;
                            shopCart.DeviceSn = ServiceContext.Current?.RequestTerminal?.Code ?? string.Empty;
                            shopCart.Content = ConsumptionLogic.SerializeAmountLogic(newLogic);
                            await orderBll.UpdateAsync(shopCart).ConfigureAwait(false);
                        }

                        trandb.Commit();//事务提交
                        // If the callback installed its own _orderLogic, that one is kept instead
                        // of newLogic.
                        if (orderLogicHash == this._orderLogic.GetHashCode())
                        {
                            //订单对象为传进来的对象
                            this._orderLogic = newLogic;
                        }
                    }
                    catch
                    {
                        // A null newLogic means reading the stored content failed, so there is
                        // nothing to restore. Otherwise _orderLogic is rebuilt from
                        // shopCart.Content, replacing whatever the failed callback left.
                        if (newLogic != null)
                        {
                            //重新还原
                            var oldShopCart = ConsumptionLogic.DeserializeAmountLogic(shopCart.Content);
                            SetPromoActivity(oldShopCart);
                            //重新获取数据库变化后的订单对象
                            this._orderLogic = oldShopCart;
                        }
                        throw;
                    }
                    shopCart = null;
                    newLogic = null;
                }
                // These run only after a successful commit; if they throw, the outer catch still
                // wraps the error, but the order changes remain committed.
                await AfterDbExecute(dbTransaction);
                CompleteOrderPayment(dbTransaction);
                return returnResult;
            }
            catch (Exception ex)
            {
                // MessageException passes through unchanged; any other exception is logged and
                // rethrown as a MessageException carrying only the original message.
                if (ex is MessageException)
                    throw;
                LogUtil.Error("操作数据错误！", ex);
                throw new MessageException(ex.Message);
            }
            finally
            {
                // Releasing only when this call acquired the semaphore keeps nested calls from
                // freeing it early.
                if (lockTaken)
                {
                    this.amountLogicLockOwned.Value = false;
                    this.amountLogicLock.Release();
                }
            }
        }

        /// <summary>
        /// 使用订金支付
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <exception cref="MessageException"></exception>
        public async Task DepositPayAsync(DepositPayParamVModel param)
        {
            //获取订金支付方式
            var depositPayPattern = DataCache.Instance.PaymentTypes.FirstOrDefault(t => t.SystemKey == MasterAccountCodeEnum.Deposit);
            if (depositPayPattern == null)
                throw new MessageException("不存在订金支付方式");

            // The payment info is built from the in-memory order before ExecuteAmountLogic takes
            // the lock.
            var payInfo = await CreatePaymentInfo(depositPayPattern, this._orderLogic.Consumption, param);
            //订金全部转化为正常收入
            payInfo.PaidPromoAmount = 0;
            // For example, an Amount of 50 gives PaidAmount 50, PaidIncomeAmount 50 and
            // PaidPromoAmount 0.
            payInfo.PaidAmount = payInfo.PaidIncomeAmount = param.Amount;

            var errMsg = string.Empty;
            // true aborts with OrderChangedException before the deposit payment is applied if the
            // stored order has changed.
            await ExecuteAmountLogic(async (amountLogic, db) =>
            {
                await amountLogic.PayAsync(payInfo);
                await OptimisticLockAndSnackBillAddPayCheckTNoneAsync(db, amountLogic);
            }, true);

            if (!string.IsNullOrWhiteSpace(errMsg))
                throw new MessageException("使用订金使败:" + errMsg);
        }
    }
}
