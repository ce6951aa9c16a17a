/*
 * Settles a full-order return, and also spreads consumption totals over dishes and records order
 * exceptions for upload. SettleForReturnOrder negates every dish, refreshes totals, then writes
 * the order, new dish rows, return authorizations, one payment and the consumption inside one
 * database transaction. It calls CalcDishSaleIncome before committing, so the per-dish income it
 * writes belongs to the same transaction. CalcDishSaleIncome splits SaleIncome, false income and
 * ServiceFee by each dish's share of sale amount, then rolls child totals up into package dishes.
 * LogExceptionData builds exception rows from repayments or from dish authorizations, depending on
 * IsReSettle.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using RabbitMQ.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 正餐快餐结账，支持拆台、合台、整单
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        #region 退菜
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="paymentTypeId">支付方式编码</param>
        /// <param name="reasonId">原因编码</param>
        /// <param name="author">授权人</param>
        /// <returns></returns>
        public SettleResult SettleForReturnOrder(int paymentTypeId, int reasonId, int author) {
            // The method runs only when the settlement was created in return-order mode; each
            // rejection message appends ROMConfig.ReturnOrderDescption to its own reason.
            if (Mode != SettleMode.SettleForReturnOrder) {
                throw new MessageException("当前模式不允许" + ROMConfig.ReturnOrderDescption);
            }
            if (Dishes.Count == 0) {
                throw new MessageException("没有商品，不允许" + ROMConfig.ReturnOrderDescption);
            }

            // Any existing payment blocks the return, because this method adds its own single
            // payment for the whole need-pay amount.
            if (this.UsedPaymentItems.Count > 0) {
                throw new MessageException("存在支付，不允许" + ROMConfig.ReturnOrderDescption);
            }

            if (Dishes.Exists(o => o.IsFreeDish == 1)) {
                throw new MessageException("存在赠送商品，不允许" + ROMConfig.ReturnOrderDescption);
            }

            // Each quantity is negated and its amounts recalculated from the new count, so a dish
            // ordered as 2 becomes -2. RefreshAllAmount then rebuilds the order totals from the
            // negated dishes before the consumption is read.
            Dishes.ForEach(o => {
                o.DishNum = -o.DishNum;
                OrderBiz.Instance.CalculateDishInfoAmount(o);
            });

            this.MainOrder.Order.SnackType = 4;
            RefreshAllAmount();
            // GetConsumptionInfo runs before BeginTransaction, so it works on the totals refreshed
            // just above; every later write is undone by the catch block.
            try {
                ConsumptionInfo consumption = GetConsumptionInfo();

                DbUtil.DataManager.BeginTransaction();

                // The return is closed at once, so begin, end and bill times all get the same
                // current time.
                this.MainOrder.Order.OrderStatus = 99;
                this.MainOrder.Order.BillDate = RMSDateTime.Now;
                this.MainOrder.Order.EndTime = RMSDateTime.Now;
                this.MainOrder.Order.BeginTime = RMSDateTime.Now;

                OrderBiz.Instance.UpdateOrder(this.MainOrder.Order);

                //重置订单菜品编码
                Dishes.ForEach(o => { if (!o.IsMainPackage && !o.IsMultiDishChild) o.OrderDishId = SnowFlakeUtil.GetId(); });

                //重新修改子套餐与多做半成品的 OrderDishId 与  BelongOrderDishId
                foreach (var item in Dishes) {
                    // Main packages and multi-dish children get a fresh id here and their
                    // dependants are re-pointed to it. Other dishes already got new ids in the
                    // ForEach above, which skipped these two kinds.
                    if (item.IsMainPackage || item.IsMultiDishChild) {
                        var newOrderDishId = SnowFlakeUtil.GetId();
                        // The dependants must be looked up by the old OrderDishId before the next
                        // line overwrites it; afterwards the lookup would find nothing.
                        var packageChildAndMultiDishes = OrderDishExtend.GetPackageChildAndMultiDishes(Dishes, item.OrderDishId);
                        item.OrderDishId = newOrderDishId;
                        foreach (var childDish in packageChildAndMultiDishes) {
                            var child = (OrderDishInfo)childDish;
                            child.OrderDishId = SnowFlakeUtil.GetId();
                            child.BelongOrderDishId = newOrderDishId;
                        }
                    }
                }

                // Only dishes that are neither package children nor multi-dish children are passed
                // to AddOrderDish here. Each is linked to the main order and gets
                // ReturnOrderDishId equal to its own new id.
                foreach (var dish in Dishes) {
                    if (!dish.IsMultiDishChild && !dish.IsPackageDishChild) {
                        dish.DiningOrderId = this.MainOrder.Order.OrderId;
                        dish.CreatedOn = RMSDateTime.Now;
                        dish.OrderDate = RMSDateTime.Now;
                        dish.ReturnOrderDishId = dish.OrderDishId;
                        OrderBiz.Instance.AddOrderDish(dish);

                        // One Return authorization per added dish records who authorized it and
                        // the reason id. Before, after and amount all hold the dish's already
                        // negated sale amount.
                        OrderDishOperationAuthorizerInfo orderDishOperationAuthorizerInfo = new OrderDishOperationAuthorizerInfo() {
                            Authorizer = author,
                            AuthorizeTime = RMSDateTime.Now,
                            OperationAfterValue = dish.DishSaleAmount,
                            OperationAmount = dish.DishSaleAmount,
                            OperationAuthorizerId = SnowFlakeUtil.GetId(),
                            OperationBeforeValue = dish.DishSaleAmount,
                            OperationReasonId = reasonId,
                            OperationType = (int)OperationAuthoredType.Return,
                            Operator = dish.CreatedBy,
                            OrderDishId = dish.OrderDishId,
                            StatusCode = 1
                        };
                        OrderBiz.Instance.AddOperationAuthorizers(orderDishOperationAuthorizerInfo);
                    }
                }

                // A single payment covers the whole NeedPayAmount with no change, using the
                // caller's payment type. The current staff member is recorded as both authorizer
                // and creator.
                ConsumptionPaymentInfo consumptionPaymentInfo = new ConsumptionPaymentInfo() {
                    PaymentId = SnowFlakeUtil.GetId(),
                    ActuallyPayMoney = consumption.NeedPayAmount,
                    Authorizer = (int)ServiceContext.Current.User.StaffId,
                    ChangeMoney = 0,
                    ConsumptionId = consumption.ConsumptionId,
                    CreatedBy = (int)ServiceContext.Current.User.StaffId,
                    CreatedOn = RMSDateTime.Now,
                    CreditCustomerName = string.Empty,
                    CreditUserName = string.Empty,
                    PaymentMoney = consumption.NeedPayAmount,
                    PaymentTypeId = paymentTypeId,
                    Remark = string.Empty,
                    SaleIncome = consumption.NeedPayAmount,
                    StatusCode = 1
                };
                ConsumptionPaymentBiz.Instance.Add(consumptionPaymentInfo);

                // SaleIncome is set equal to NeedPayAmount before CalcDishSaleIncome runs, so that
                // method allocates the full amount and its false-income share comes out as zero.
                consumption.SerialNumber = OrderSerialNumBiz.Instance.GenConsumptionSerialNumber();
                consumption.ConsumptionStatus = 99;
                consumption.SaleIncome = consumption.NeedPayAmount;
                consumption.ChangeMoney = 0;
                consumption.BillDate = RMSDateTime.Now;
                ConsumptionBiz.Instance.UpdateConsumption(consumption);

                //计算菜品实收
                this.CalcDishSaleIncome(consumption);

                // Runs inside the open transaction, so a failure here also rolls back the order,
                // dishes and payment written above.
                InsertImsBomForSettle(consumption.ConsumptionId);

                // Commits only after every write, including the per-dish income update, has
                // succeeded.
                DbUtil.DataManager.CommitTransaction();

                return new SettleResult() {
                    MainOrderId = this.MainOrder.Order.OrderId,
                    ConsumptionId = consumption.ConsumptionId
                };
            } catch (Exception ex) {
                // The transaction is rolled back and the error logged, then rethrown unchanged so
                // the caller still sees the original exception.
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("快餐" + ROMConfig.ReturnOrderDescption + "错误！", ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// 重算套餐子菜的商品金额
        /// </summary>
        public void CalcPackageDishSaleAmount() {
            // Exceptions are logged and swallowed, so callers never see a failure, and any dish
            // updates written before the exception stay in place.
            try {
                // Within this method a package is a dish with DishProperty 5, and its children
                // come from GetPackageChildDishes by its OrderDishId.
                List<OrderDishViewModel> packageDishes = Dishes.FindAll(o => o.DishProperty == 5);
                if (packageDishes == null || packageDishes.Count <= 0) return;

                foreach (OrderDishViewModel item in packageDishes) {
                    List<OrderDishViewModel> packageChildDishes = OrderDishExtend.GetPackageChildDishes(Dishes, item.OrderDishId);

                    if (packageChildDishes != null && packageChildDishes.Count > 0) {
                        //校验套餐子菜的金额合计是否等于菜品金额
                        decimal sum = packageChildDishes.Sum(x => x.DishSaleAmount);
                        // Example: a package of 30.00 with children 10.01 + 10.00 + 10.00 gives
                        // sum 30.01 and diff 0.01. The first child whose absolute amount exceeds
                        // 0.01 (the 10.01) drops to 10.00.
                        decimal diffAmount = sum - item.DishSaleAmount;
                        //如果不等于则找一个子菜调整
                        if (diffAmount != 0) {
                            var lastOne = new OrderDishInfo();
                            //大于则找到第一个大于diffAmount的菜品，
                            //然后该菜品减去diffAmount，(业务上保证每道子菜的金额都大于diffAmount)
                            if (diffAmount > 0) {
                                // For a negative diff the last child absorbs it instead. For
                                // example, children 9.99 + 10.00 + 10.00 under 30.00 give diff
                                // -0.01, and the last child becomes 10.01.
                                lastOne = packageChildDishes.Find(x => Math.Abs(x.DishSaleAmount) > diffAmount);
                                if (null != lastOne) lastOne.DishSaleAmount -= diffAmount;
                            }
                            //小于则找最后一个菜品，增加Math.Abs(diffAmount)
                            else if (diffAmount < 0) {
                                lastOne = packageChildDishes.Last();
                                if (null != lastOne) lastOne.DishSaleAmount += Math.Abs(diffAmount);
                            }
                            // Discount fields are shifted by the same signed diff only when they
                            // are already nonzero. NormalDiscountAmount takes precedence, so
                            // MemberDiscountAmount changes only when the normal discount is zero.
                            if (lastOne.DiscountAmount != 0) {
                                lastOne.DiscountAmount += (diffAmount);
                            }
                            if (lastOne.NormalDiscountAmount != 0) {
                                lastOne.NormalDiscountAmount += (diffAmount);
                            } else if (lastOne.MemberDiscountAmount != 0) {
                                lastOne.MemberDiscountAmount += (diffAmount);
                            }

                            // Only the four named columns are written back for the adjusted child;
                            // other changed fields on it are not persisted by this call.
                            OrderBiz.Instance.UpdateOrderDish(lastOne, "DishSaleAmount,DiscountAmount,NormalDiscountAmount,MemberDiscountAmount");
                        }

                        //校验套餐子菜的原金额合计是否等于菜品原金额
                        decimal sumoriginal = packageChildDishes.Sum(x => x.DishOrgSaleAmount);
                        // The original (pre-discount) amount is reconciled the same way, but no
                        // discount fields change and only DishOrgSaleAmount is saved.
                        decimal diffAmountoriginal = sumoriginal - item.DishOrgSaleAmount;
                        //如果不等于则找一个子菜调整
                        if (diffAmountoriginal != 0) {
                            var lastOne = new OrderDishInfo();
                            if (diffAmountoriginal > 0) {
                                lastOne = packageChildDishes.Find(x => Math.Abs(x.DishOrgSaleAmount) > diffAmountoriginal);
                                if (null != lastOne) lastOne.DishOrgSaleAmount -= diffAmountoriginal;
                            } else if (diffAmountoriginal < 0) {
                                lastOne = packageChildDishes.Last();
                                if (null != lastOne) lastOne.DishOrgSaleAmount += Math.Abs(diffAmountoriginal);
                            }
                            OrderBiz.Instance.UpdateOrderDish(lastOne, "DishOrgSaleAmount");
                        }
                    }
                }
            } catch (Exception ex) {
                LogUtil.Error("重新计算套餐子菜商品的商品金额异常", ex);
            }
        }

        /// <summary>
        /// 计算菜品的实收
        /// </summary>
        /// <param name="consumption"></param>
        public void CalcDishSaleIncome(ConsumptionInfo consumption) {
            List<OrderDishViewModel> dishs = Dishes;
            // The allocation runs over this list; package dishes later receive the sum of their
            // children rather than a share of their own.
            var packageChildDishes = OrderDishExtend.GetNotExistsMainPackageDishes(dishs);

            // These remainders start at the full totals and lose each dish's rounded share, so
            // whatever is left afterwards is the rounding leftover.
            decimal allActualIncome = consumption.SaleIncome;
            decimal allFalseIncome = consumption.NeedPayAmount - consumption.SaleIncome;
            decimal allServiceFee = consumption.ServiceFee;

            foreach (OrderDishViewModel packageChildDish in packageChildDishes) {
                // If the consumption's DishSaleAmount is zero, every share is set to zero to avoid
                // dividing by zero. The whole totals then stay in the remainders.
                if (consumption.DishSaleAmount != 0) {
                    //菜品实收按菜品销售金额占比分摊消费实收
                    packageChildDish.ActualIncome = (consumption.SaleIncome * (packageChildDish.DishSaleAmount / consumption.DishSaleAmount)).ToFixed(2);
                    allActualIncome -= packageChildDish.ActualIncome;

                    //假收按菜品销售金额占比分摊消费假收
                    packageChildDish.FalseIncome = ((consumption.NeedPayAmount - consumption.SaleIncome) * (packageChildDish.DishSaleAmount / consumption.DishSaleAmount)).ToFixed(2);
                    allFalseIncome -= packageChildDish.FalseIncome;

                    //菜品服务费
                    packageChildDish.ServiceFee = (consumption.ServiceFee * (packageChildDish.DishSaleAmount / consumption.DishSaleAmount)).ToFixed(2);
                    allServiceFee -= packageChildDish.ServiceFee;
                } else {
                    packageChildDish.ActualIncome = 0;
                    packageChildDish.FalseIncome = 0;
                    packageChildDish.ServiceFee = 0;
                }
            }

            //将菜品实收、假收和服务费的差额累加到第一道可累加的商品上
            OrderDishViewModel lastCanAccumulate = packageChildDishes
                                                .Where(o => o.ReturnOrderDishId == 0 && o.DishReturnCount == 0)
                                                .OrderBy(o => o.DishProperty)
                                                .FirstOrDefault();
            // Remainders go to the first dish with no return link and no return count, taking the
            // lowest DishProperty first. If no such dish exists, the remainders are dropped.
            if (allActualIncome != 0 && lastCanAccumulate != null) {
                lastCanAccumulate.ActualIncome += allActualIncome;
            }
            if (allFalseIncome != 0 && lastCanAccumulate != null) {
                lastCanAccumulate.FalseIncome += allFalseIncome;
            }
            if (allServiceFee != 0 && lastCanAccumulate != null) {
                lastCanAccumulate.ServiceFee += allServiceFee;
            }

            //菜品为套餐才计算菜品实收，（子菜的的实收总和)
            List<OrderDishViewModel> packageDishes = dishs.FindAll(o => o.DishProperty == 5);
            // Package totals are summed only after the remainders are placed, so a child that
            // received a remainder passes it on to its package.
            foreach (OrderDishViewModel packageDish in packageDishes) {
                List<OrderDishViewModel> packageChildDish = OrderDishExtend.GetPackageChildDishes(dishs, packageDish.OrderDishId);
                packageDish.ActualIncome = packageChildDish.Sum(o => o.ActualIncome);
                packageDish.FalseIncome = packageChildDish.Sum(o => o.FalseIncome);
                packageDish.ServiceFee = packageChildDish.Sum(o => o.ServiceFee);
            }

            //保存菜品实收
            StringBuilder orderDishSql = new StringBuilder();
            // One UPDATE per dish is batched into a single statement, with amounts taken from
            // GetEncodeAmount for each column. Every dish in the list, including package dishes,
            // is written.
            foreach (var item in dishs) {
                orderDishSql.AppendFormat("UPDATE order_dish SET actual_income='{0}',false_income='{1}',service_fee='{2}' WHERE order_dish_id={3};", item.GetEncodeAmount("actual_income"), item.GetEncodeAmount("false_income"), item.GetEncodeAmount("service_fee"), item.OrderDishId);
            }
            // The batch is empty only when there are no dishes. Otherwise the consumption's
            // SyncStatus is reset to 0, and only that column is updated.
            if (orderDishSql.Length > 0) {
                DbUtil.DataManager.IData.ExecuteNonQuery(orderDishSql.ToString());

                consumption.SyncStatus = 0;
                ConsumptionBiz.Instance.UpdateConsumption(consumption, "SyncStatus");
            }
        }

        /// <summary>
        /// Collects exception rows in one list and creates them in a single call at the end.
        /// Re-settlement records repayment and returns; a first settlement records presents,
        /// discounts, returns and price changes.
        /// </summary>
        private void LogExceptionData(ConsumptionInfo consumptionOld, List<ConsumptionPaymentInfo> paymentList) {
            List<UploadOrderExceptionInfo> exceptionInfos = new List<UploadOrderExceptionInfo>();
            if (IsReSettle) {
                //重新结账记录支付方式被更改或补收金额
                var repayment = RepaymentConsumptionBiz.Instance.GetByConsumptionId(Consumption.ConsumptionId);
                if (null != repayment) {
                    // The exception amount is the change in need-pay amount, for example 120 - 100
                    // = 20. Table names of all orders are joined with commas.
                    exceptionInfos.Add(new UploadOrderExceptionInfo() {
                        Authorizer = UserBiz.Instance.GetUserNameById(repayment.RepaymentAuthorizer),
                        ConsumptionId = Consumption.ConsumptionId,
                        CreatedOn = DateTime.Now,
                        Discount = string.Empty,
                        DishName = string.Empty,
                        ExceptionAmount = repayment.CurrentNeedPayAmount - repayment.NeedPayAmount,
                        ExceptionType = (int)OrderExceptionType.Repayment,
                        LastSettleTime = DateTime.Now,
                        OrderExceptionId = SnowFlakeUtil.GetId(),
                        PreviousSettleTime = consumptionOld.BillDate,
                        Reason = ReasonBiz.Instance.GetReasonTextById(repayment.RepaymentReasonId),
                        StatusCode = 1,
                        TableName = string.Join(",", Orders.Select(o => o.Table.TableName).ToList()),
                        OperationTime = repayment.OperationTime,
                        CreatedBy = repayment.RepaymentOperator,
                        SyncStatus = 0
                    });

                    // 反结账上传商场数据
                    if (exceptionInfos[0].ExceptionAmount != 0) {
                        // When the amount changed, a separate consumption record with the serial
                        // suffixed by "_R_" and the repayment consumption id is posted. Any
                        // failure is only logged, so the exception rows are still created.
                        try {
                            // Because of the post-increment, the new record gets the current
                            // ReSettleCount while Consumption.ReSettleCount itself goes up by one.
                            ConsumptionInfo consumption = new ConsumptionInfo {
                                BillDate = Consumption.BillDate,
                                SerialNumber = Consumption.SerialNumber + "_R_" + repayment.RepaymentConsumptionId,
                                ConsumptionId = Consumption.ConsumptionId,
                                ReSettleCount = Consumption.ReSettleCount++
                            };

                            // The payment type comes from the first given payment, falling back to
                            // 1 when the list is null or empty.
                            int paymentTypeId = paymentList == null || paymentList.Count == 0 ? 1 : paymentList[0].PaymentTypeId;
                            //需要重新支付金额 就是 exceptionInfos[0].ExceptionAmount

                            List<ConsumptionPaymentInfo> paymentFaceitList = new List<ConsumptionPaymentInfo>() {
                                new ConsumptionPaymentInfo() {
                                    PaymentTypeId = paymentTypeId,
                                    PaymentMoney = exceptionInfos[0].ExceptionAmount,
                                    SaleIncome = exceptionInfos[0].ExceptionAmount,
                                }
                            };
                            // PostConsumption receives a deep clone of all main-order dishes, so
                            // changes made there do not touch the live dish list.
                            PostConsumption(consumption, paymentFaceitList, MainOrder.AllDishes.DeepCloneByEmit());
                        } catch (Exception ex) {
                            LogUtil.Error("反结账上传商场数据出现异常！", ex);
                        }
                    }

                    // Returned dishes are those with ReturnOrderDishId > 0; each gets a row only
                    // if it carries a Return authorization.
                    foreach (OrderDishViewModel dishView in this.NotExistsPackageSubDishes
                                                                    .FindAll(o => o.ReturnOrderDishId > 0)) {
                        // 退菜
                        OrderDishOperationAuthorizerInfo opAuth = dishView.OperationAuthorizers.Find(o => o.OperationType == (int)OperationAuthoredType.Return);
                        if (null != opAuth) {
                            exceptionInfos.Add(CreateOrderExceptionInfo(this, dishView, opAuth));
                        }
                    }
                }
            } else {
                // 赠送
                foreach (OrderDishViewModel dishView in this.NotExistsPackageSubDishes.FindAll(o => o.IsFreeDish == 1)) {
                    // A present is recorded only when the free dish carries a Present
                    // authorization; free dishes without one are skipped.
                    OrderDishOperationAuthorizerInfo opAuth = dishView.OperationAuthorizers.Find(o => o.OperationType == (int)OperationAuthoredType.Present);
                    if (null != opAuth) {
                        exceptionInfos.Add(CreateOrderExceptionInfo(this, dishView, opAuth));
                    };
                }

                // Discount authorizations from every discounted dish are pooled, but only one row
                // is written, for the most recent one by AuthorizeTime.
                List<OrderDishOperationAuthorizerInfo> dishDiscountOperations = new List<OrderDishOperationAuthorizerInfo>();
                // 菜品优惠
                this.NotExistsPackageSubDishes.FindAll(o => o.NormalDiscountAmount > 0).ForEach(o => {
                    dishDiscountOperations.AddRange(o.OperationAuthorizers.FindAll(t => t.OperationType == (int)OperationAuthoredType.Discount));
                });
                // 取最近的一次授权人
                if (dishDiscountOperations.Count > 0) {
                    OrderDishOperationAuthorizerInfo op = dishDiscountOperations.OrderByDescending(o => o.AuthorizeTime).FirstOrDefault();
                    
                    // The row is tied to whichever dish that latest discount authorization belongs
                    // to, found by its OrderDishId.
                    OrderDishViewModel dishView = this.NotExistsPackageSubDishes.Find(o => o.OrderDishId == op.OrderDishId);
                    exceptionInfos.Add(CreateOrderExceptionInfo(this, dishView, op));
                }

                // 存在额外退菜
                foreach (OrderDishViewModel dishView in this.NotExistsPackageSubDishes
                                                                    .FindAll(o => o.ReturnOrderDishId > 0)) {

                    // 退菜
                    OrderDishOperationAuthorizerInfo opAuth = dishView.OperationAuthorizers.Find(o => o.OperationType == (int)OperationAuthoredType.Return);
                    if (null != opAuth) {
                        exceptionInfos.Add(CreateOrderExceptionInfo(this, dishView, opAuth));
                    }
                }

                // 账单中时价菜调价操作
                foreach (OrderDishViewModel dishView in this.NotExistsPackageSubDishes.FindAll(o 
                    => o.PriceType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Bargained 
                        && o.IsFreeDish == 0 
                        && o.ReturnOrderDishId == 0)) {
                    // For bargained-price dishes that are neither free nor returned, only the
                    // ChangePrice authorization with the highest OperationAuthorizerId is
                    // recorded.
                    OrderDishOperationAuthorizerInfo opAuth = dishView.OperationAuthorizers.Where(t => t.OperationType == (int)OperationAuthoredType.ChangePrice)
                                                                                           .OrderByDescending(o => o.OperationAuthorizerId).FirstOrDefault();

                    if (null != opAuth) {
                        exceptionInfos.Add(CreateOrderExceptionInfo(this, dishView, opAuth));
                    }
                }
            }

            // Upload rows are created only when at least one exception was collected.
            if (exceptionInfos.Count > 0) {
                UploadOrderExceptionBiz.Instance.Create(exceptionInfos);
            }
        }
    }
}
