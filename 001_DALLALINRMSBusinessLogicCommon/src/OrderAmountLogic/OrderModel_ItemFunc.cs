/*
 * Applies staff operations to one order's dish lines and fee lines held in OrderModel: splitting
 * and returning quantities, urgent, call-up, sold-out and remind flags, locking, waiter changes,
 * crossing, and service fee calculation and timing. Most dish operations look up the line whose
 * GroupUniFlag matches a key and use GetItemAllSubItems to collect it with its related sub-lines,
 * then change each collected line. Quantity changes go through DeepCloneAndSet, which takes a
 * quantity off the source line and returns cloned lines that the caller inserts into OrderItems
 * just after the source. Service fees are recalculated from OrderItems and Order.PeopleNum unless
 * staff set the amount by hand, and time-based fees keep a start/stop record that CountDown keeps
 * serialized into TimeFeeExtra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Exceptions;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class OrderModel
    {
        /// <summary>
        /// 对菜品进行拆分
        /// </summary>
        internal OrderItemData SplitOrderItem(string groupUniFlag, int num)
        {
            //源拆分菜品
            var waitSplitItem = OrderItems.FirstOrDefault(x => x.GroupUniFlag == groupUniFlag);
            if (waitSplitItem.PackageFlag == OrderDishPackageFlag.Child || waitSplitItem.MultiFlag == OrderDishMultiFlag.Child || waitSplitItem.CohereFlag == OrderDishCohereFlag.Child)
                throw new BusinessLogicException("子菜品不允许拆菜");
            if (waitSplitItem.IsReturn == 1)
                throw new BusinessLogicException("已退菜品不允许拆菜");
            if (waitSplitItem.ConfirmWeightStatus >= OrderDishConfirmWeightType.WaitConfirmWeigh)
                throw new BusinessLogicException("称重菜不允许拆菜");

            // The split quantity must be strictly less than the line's quantity, so a whole line
            // can never be split off; DeepCloneAndSet also rejects zero or negative values.
            if (waitSplitItem.ItemNum <= num)
            {
                throw new BusinessLogicException("最大允许拆菜数量为:" + waitSplitItem.ItemNum.ToString("g0"));
            }

            // Example: a line with ItemNum 5 split by 2 leaves the source at 3 and returns clones
            // carrying 2, each with fresh GroupUniFlag and UId values.
            var allSplitItems = OrderModel.DeepCloneAndSet(waitSplitItem, num);

            var splitItem = allSplitItems.FirstOrDefault();
            // Inserting right after the source keeps the split lines next to the line they came
            // from in OrderItems.
            OrderItems.InsertRange(OrderItems.FindIndex(x => x.GroupUniFlag == groupUniFlag) + 1, allSplitItems);

            // The first returned line takes the source's SortIndex so the two sort together.
            splitItem.SortIndex = waitSplitItem.SortIndex;
            return splitItem;
        }

        internal void UrgentItemBatch(List<string> uniKeys, bool isUrgent)
        {
            foreach (var key in uniKeys)
            {
                var item = OrderItems.FirstOrDefault(x => x.GroupUniFlag == key);
                var allItems = new List<OrderItemData>();
                GetItemAllSubItems(allItems, item, false, false);
                foreach (var uItem in allItems)
                {
                    // The check reads the keyed line, not the collected line, so when the keyed
                    // line is a cohere child nothing in its group changes.
                    if (item.CohereFlag == OrderDishCohereFlag.Child) continue;
                    if (uItem.ItemType == OrderDishItemType.Dish)
                    {

                        // Only collected lines of type Dish are changed; the flag gets 0 when
                        // isUrgent is true and 1 when it is false.
                        uItem.IsUrgent = isUrgent ? 0 : 1;

                    }
                }
            }
        }

        internal void UrgentItemOne(List<string> uniKeys)
        {
            // Every line whose IsUrgent is 1 is first passed with true, which sets it to 0; the
            // given keys are then passed with false, which sets them to 1. Afterwards only lines
            // reached from uniKeys keep IsUrgent 1.
            UrgentItemBatch(OrderItems.Where(x => x.IsUrgent == 1).Select(x => x.GroupUniFlag).ToList(),true);
            UrgentItemBatch(uniKeys, false);
        }

        internal void CallUpBatch(List<string> uniKeys, bool isCallUp)
        {
            
            foreach (var key in uniKeys)
            {
                var item = OrderItems.FirstOrDefault(x => x.GroupUniFlag == key);
                var allItems = new List<OrderItemData>();
                GetItemAllSubItems(allItems, item, false, false);
                foreach (var uItem in allItems)
                {   
                    if (item.CohereFlag == OrderDishCohereFlag.Child) continue;
                    if (uItem.ItemType == OrderDishItemType.Dish)
                    {
                        
                        // Same mapping as the urgent flag: isCallUp true writes 0 and false writes
                        // 1.
                        uItem.IsCallUp = isCallUp ? 0 : 1;
                        
                    }
                }
            }
        }

        internal void CallUpItemOne(List<string> uniKeys)
        {
            // As with urgent, every line whose IsCallUp is 1 is first cleared, then only the lines
            // reached from the given keys get 1.
            CallUpBatch(OrderItems.Where(x => x.IsCallUp == 1).Select(x => x.GroupUniFlag).ToList(),true);
            CallUpBatch(uniKeys, false);
        }

        internal void SoldoutBatch(List<string> uniKeys)
        {
            foreach (var key in uniKeys)
            {
                var item = OrderItems.FirstOrDefault(x => x.GroupUniFlag == key);
                var allItems = new List<OrderItemData>();
                GetItemAllSubItems(allItems, item, false, false);
                foreach (var uItem in allItems)
                {
                    if (item.CohereFlag == OrderDishCohereFlag.Child) continue;
                    if (uItem.ItemType == OrderDishItemType.Dish)
                    {

                        // Sold-out is stored in the call-up field as the value 2, and CallUpTime
                        // records when it was set.
                        uItem.IsCallUp = 2;
                        uItem.CallUpTime = DateTime.Now;
                    }
                }
            }
        }

        internal void RemindBatch(List<string> uniKeys)
        {
            
            foreach (var key in uniKeys)
            {
                var item = OrderItems.FirstOrDefault(x => x.GroupUniFlag == key);
                var allItems = new List<OrderItemData>();
                GetItemAllSubItems(allItems, item, false, false);
                foreach (var uItem in allItems)
                {
                    // Unlike the other batch flags, reminding needs the keyed line itself to be a
                    // Dish, and each call adds one to the count on every Dish line in its group.
                    if (item.ItemType == OrderDishItemType.Dish && uItem.ItemType == OrderDishItemType.Dish)
                    {
                        uItem.RemindCount += 1;
                        uItem.LastRemindTime = DateTime.Now;
                    }
                }
            }
            
        }

        internal void LockOrder(LockOrderParamVModel lockOrderParam)
        {
            // The lock can be taken again by the staff member who already holds it; only another
            // operator is refused while LockStatus is 1.
            if (Order.LockStatus == 1 && Order.LastLockStaffId != lockOrderParam.OperatorId)
                throw new BusinessLogicException($"订单已被[{Order.BusinessExtraVm.LastLockUser}]锁了");
            Order.LastLockStaffId = lockOrderParam.OperatorId;
            Order.LockStatus = 1;
            Order.BusinessExtraVm.LastLockUser = lockOrderParam.OperatorName;
            // The updated BusinessExtraVm is handed back through RefreshExtra so the lock holder's
            // name is stored with the order.
            Order.RefreshExtra(Order.BusinessExtraVm);
        }

        internal void UnLockOrder()
        {
            Order.LastLockStaffId = 0;
            Order.LockStatus = 0;
            Order.BusinessExtraVm.LastLockUser = string.Empty;
            Order.RefreshExtra(Order.BusinessExtraVm);
        }

        /// <summary>
        /// Only the line matching each key is changed, not its sub-lines, and keys with no match
        /// are skipped.
        /// </summary>
        public void ChangeItemWaiter(long staffId,string staffDisplayName, List<string> uniKeys)
        {
            foreach (var key in uniKeys)
            {
                var item = OrderItems.FirstOrDefault(x => x.GroupUniFlag == key);
                if (item != null)
                {
                    item.WaiterId = staffId;
                    item.WaiterName = staffDisplayName;
                }
            }
        }

        /// <summary>
        /// 退菜
        /// </summary>
        internal void ReturnItemById(OrderItemData groupItem, decimal returnNum, ReturnOrderItemParamVModel param, bool isIgnoreGroupFlag)
        {
            //判断是否套餐子项
            if (groupItem.PackageFlag == OrderDishPackageFlag.Child)
            {
                throw new BusinessLogicException("套餐子菜不能操作");
            }
            //剩余可退数量小于退菜数量，抛出异常
            if (groupItem.ItemNum < returnNum)
            {
                throw new BusinessLogicException($"退菜数量错误，不能大于{groupItem.ItemNum.ToString("g0")}");
            }
            //如果剩余数量=退菜数量,将关联菜品完整退菜
            if (groupItem.ItemNum == returnNum)
            {
                // A full return marks the line and every related sub-line, so nothing is cloned
                // and no quantity moves.
                var relationItems = new List<OrderItemData>();
                GetItemAllSubItems(relationItems, groupItem, false, false);
                //将完整菜品对应的菜品标记退菜
                foreach (var item in relationItems)
                {
                    // Unless isIgnoreGroupFlag is set, each returned line gets a new GroupUniFlag,
                    // so the old key no longer finds these lines.
                    if (!isIgnoreGroupFlag)
                        item.GroupUniFlag = Guid.NewGuid().ToString("N");
                    item.IsReturn = 1;
                    item.ReturnAuthId = param.AuthId;
                    item.ReturnAuthName = param.AuthName;
                    item.ReturnReason = param.ReasonName;
                    item.ReturnReasonId = param.ReasonId;
                    item.ReturnStaffId = param.OperatorId;
                    item.ReturnStaffName = param.OperatorName;
                    // Any free-dish marking is cleared on returned lines.
                    item.FreeType = FreeDishType.None;
                    item.ReturnTime = DateTime.Now;
                    item.ReturnType = (int)param.ReturnType;
                }
            }
            else
            {
                //退单个菜
                var allReturnItems = OrderModel.DeepCloneAndSet(groupItem, returnNum);

                foreach (var item in allReturnItems)
                {
                    item.IsReturn = 1;
                    item.ReturnAuthId = param.AuthId;
                    item.ReturnAuthName = param.AuthName;
                    item.ReturnReason = param.ReasonName;
                    item.ReturnReasonId = param.ReasonId;
                    item.ReturnStaffId = param.OperatorId;
                    item.ReturnStaffName = param.OperatorName;
                    item.FreeType = FreeDishType.None;
                    item.ReturnTime = DateTime.Now;
                    item.ReturnType = (int)param.ReturnType;
                }

                var nextItem = allReturnItems.FirstOrDefault();
            
                OrderItems.InsertRange(OrderItems.FindIndex(x => x.GroupUniFlag == groupItem.GroupUniFlag) + 1, allReturnItems);
                // The returned clone shares the source's SortIndex so it sorts beside the line it
                // was taken from.
                nextItem.SortIndex = groupItem.SortIndex;
            }
        }

        /// <summary>
        /// 退菜撤销
        /// </summary>
        internal void ReturnItemUndo(string key)
        {
            // Every line matching the key is restored with its related sub-lines; ReturnTime and
            // FreeType are not reset here.
            foreach (var item in OrderItems)
            {
                if (item.GroupUniFlag == key)
                {
                    var relationItems = new List<OrderItemData>();
                    GetItemAllSubItems(relationItems, item, false, false);
                    foreach (var subItem in relationItems)
                    {
                        subItem.IsReturn = 0;
                        subItem.ReturnAuthId = 0;
                        subItem.ReturnAuthName = string.Empty;
                        subItem.ReturnReason = string.Empty;
                        subItem.ReturnReasonId = 0;
                        subItem.ReturnStaffId = 0;
                        subItem.ReturnStaffName = string.Empty;
                        subItem.ReturnType = 0;

                    }
                }
            }
        }

        public void CrossItems(CrossItemParamVModel param)
        {
            // The query is deferred, so Any and the loop below each run the filter over OrderItems
            // again.
            var orderItems = OrderItems.Where(x => param.ItemUniKeys.Contains(x.GroupUniFlag));
            if (!orderItems.Any())
            {
                return;
            }
            foreach (var item in orderItems)
            {
                item.CrossedStaffId = param.OperatorId;
                item.CrossedStaffName = param.OperatorName;
                item.CrossedTime = DateTime.Now;
                item.IsCrossed = 1;
                // Crossing a package main line also crosses each line in its PackageChildItems.
                if (item.PackageFlag == OrderDishPackageFlag.Main)
                {
                    foreach (var subItem in item.PackageChildItems)
                    {
                        subItem.CrossedStaffId = param.OperatorId;
                        subItem.CrossedStaffName = param.OperatorName;
                        subItem.CrossedTime = DateTime.Now;
                        subItem.IsCrossed = 1;
                    }
                }
            }
        }

        /// <summary>
        /// 复制菜品并拆出指定数量
        /// </summary>
        internal static List<OrderItemData> DeepCloneAndSet(OrderItemData sourceItem, decimal num)
        {
            // Callers must pass a quantity above zero and below the source quantity; for ItemNum
            // 2, only values strictly between 0 and 2 pass.
            if (sourceItem.ItemNum <= num || num <= 0)
                throw new BusinessLogicException("参数错误！");

            // The whole line is cloned first, then its related sub-lines are collected from the
            // clone so new IDs go only to the copies.
            var newItem = ObjectCopyUtil.DeepCloneByEmit(sourceItem);
            var newItems = new List<OrderItemData>();
            GetItemAllSubItems(newItems, newItem, false, false);
            ConsumptionLogic.SetNewItemId(newItems);
            newItem.ItemNum = num;
            UpdateShopCartItem(newItem);
            // The source loses exactly the cloned quantity, so both lines together keep the
            // original total.
            sourceItem.ItemNum -= num;
            UpdateShopCartItem(sourceItem);
            // The collected list here is discarded.
            GetItemAllSubItems(new List<OrderItemData>(), sourceItem, false, false);
            // Origin amounts are recalculated only for the cloned lines, after their quantity is
            // set.
            CalcOrderItemOriginAmount(newItems);
            foreach (var item in newItems)
            {
                // New GroupUniFlag and UId values keep the clones apart from the source under
                // every lookup in this class.
                item.GroupUniFlag = Guid.NewGuid().ToString("N");
                item.UId = Guid.NewGuid().ToString("N");
            }
            return newItems;
        }

        internal void CalculateServiceFee()
        {
            foreach (var orderFee in OrderFees)
            {
                // Only fees of type ServiceFee are recalculated; other fee types keep their
                // amounts.
                switch (orderFee.FeeType)
                {
                    case OrderFeeType.ServiceFee:
                        CalcServiceFee(orderFee);
                        break;
                }

            }
        }

        public OrderFeeData SetServiceFeeTimeStatus(ServiceFeeTimeStatus status, long feeId, int stopDuration = 0)
        {
            var fee = OrderFees.FirstOrDefault(x => x.Id == feeId);
            // Timing changes apply only to fees billed by consumption time; the fee is returned as
            // found, or null when the id is unknown.
            if (fee != null && fee.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime)
            {
                CountDown(status, fee, stopDuration);
            }

            return fee;
        }
        
        /// <summary>
        /// 修改服务费从时间开始计算的时间戳
        /// </summary>
        public OrderFeeData UpdateServiceFeeBeginTime(long feeId, DateTime beginTime)
        {
            var fee = OrderFees.FirstOrDefault(x => x.Id == feeId);
            if (fee != null && fee.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime)
            {
                fee.ServiceTimeRecord.BeginTime = beginTime;
                // The record is serialized again so TimeFeeExtra matches the new start time.
                fee.TimeFeeExtra = SystemJsonConvert.Serialize(fee.ServiceTimeRecord);
            }

            return fee;
        }

        internal void ChangeServiceFee(long feeId, BusinessParams.ChangeServiceFeeParamVModel param)
        {
            var fee = OrderFees.FirstOrDefault(x => x.Id == feeId);
            if (fee == null)
                throw new Exceptions.BusinessLogicException("服务费不存在");

            fee.OriginAmount = param.Amount;
            fee.ActualAmount = param.Amount;
            // IsChangedAmount 1 makes CalcServiceFee leave this fee alone from now on, so the
            // amount entered here stays.
            fee.IsChangedAmount = 1;
            fee.ChangeAmountStaffId = param.OperatorId;
            fee.ChangeAmountStaffName = param.OperatorName;
            fee.BizExtraVm.ChangeAmountReasonId = param.ReasonId;
            fee.BizExtraVm.ChangeAmountReason = param.Reason;
            fee.BizExtraVm.ChangeAmountAuthId = param.AuthId;
            fee.BizExtraVm.ChangeAmountAuth = param.AuthName;
            // OriginPrepareAmount is cleared for every fee and set again only for deposits, which
            // also have their refund flag cleared.
            fee.BizExtraVm.OriginPrepareAmount = 0;
            if (fee.FeeType == OrderFeeType.DepositFee)
            {
                fee.BizExtraVm.OriginPrepareAmount = param.Amount;
                fee.IsPrepareAmountRefund = 0;
            }
            if (fee.ServiceFeeType == ServiceFeePlanType.ByConsumptionTime)
            {
                // A hand-set amount stops the running clock of a time-based fee, with no delayed
                // restart.
                CountDown(ServiceFeeTimeStatus.Stop, fee, 0);
            }
            // BizExtraVm changes are handed back through RefreshBizExtra so the reason and
            // authorizer are stored with the fee.
            fee.RefreshBizExtra(fee.BizExtraVm);
            
        }

        public OrderFeeData CalcServiceFee(long feeId)
        {
            var fee = OrderFees.FirstOrDefault(x => x.Id == feeId);
            if (fee != null)
            {
                CalcServiceFee(fee);
            }
            return fee;
        }

        /// <summary>
        /// 服务费计算
        /// </summary>
        public void CalcServiceFee(OrderFeeData fee)
        {
            var serviceFeePlanVm = fee.FeeRuleVm;
            if (serviceFeePlanVm == null)return;
            // A fee with no rule, one set by hand, or one that is not a service fee is left
            // unchanged.
            if(fee.IsChangedAmount==1)return;
            if (fee.FeeType != OrderFeeType.ServiceFee)
            {
                return;
            }
            switch (serviceFeePlanVm.ServiceFeePlan.ServiceFeeType)
            {
                //固定服务费
                case ServiceFeePlanType.FixedAmount:
                    fee.OriginAmount = serviceFeePlanVm.ServiceFeePlan.ServiceFeeAmount.Ceiling(2);
                    break;
                //按人收取
                case ServiceFeePlanType.ByPeopleNum:
                    // Per-person example: an amount of 5 with PeopleNum 4 gives 20.
                    fee.OriginAmount = (serviceFeePlanVm.ServiceFeePlan.ServiceFeeAmount * Order.PeopleNum).Ceiling(2);
                    break;
                //按消费金额比例
                case ServiceFeePlanType.ByConsumptionRatio:
                    // Only top-level dish lines count (ParentItemId 0), so sub-lines are not added
                    // twice.
                    var items = OrderItems.Where(x => x.ItemType == OrderDishItemType.Dish && x.ParentItemId == 0).ToList();
                    decimal baseAmount = 0;
                    if (serviceFeePlanVm.ServiceFeePlan.ValidDish == 1)
                    {
                        // With ValidDish 1, free lines and returned lines are left out of the
                        // base.
                        items = items.Where(x => x.FreeType == FreeDishType.None && x.IsReturn == (int)YesOrNo.No)
                            .ToList();
                    }
                    else if (serviceFeePlanVm.ServiceFeePlan.ValidDish != 1)
                    {
                        // Otherwise a line counts when its actual amount is above zero, or when it
                        // is both free and returned.
                        items = items.Where(x => (x.ItemActualAmount > 0 || (x.FreeType != FreeDishType.None && x.IsReturn != (int)YesOrNo.No)))
                            .ToList();
                    }
                    // PricingType 0 uses the actual amount. Any other value uses the dish origin
                    // amount plus its add-ons.
                    if (serviceFeePlanVm.ServiceFeePlan.PricingType == 0)
                    {
                        baseAmount = items.Sum(x => x.TotalActualAmount);
                    }
                    else
                    {
                        baseAmount = items.Sum(x => x.ItemOriginAmount);
                        // The two sums together equal the sum of TotalOriginAmount, split into
                        // dish price and add-on price.
                        var itemOption = items.Sum(x => x.TotalOriginAmount - x.ItemOriginAmount);
                        baseAmount += itemOption;
                    }
                    // ServiceFeeAmount is a percentage here: a base of 235.5 at 10 gives 23.55,
                    // then Ceiling(2) is applied.
                    fee.OriginAmount = (baseAmount * serviceFeePlanVm.ServiceFeePlan.ServiceFeeAmount/100)
                        .Ceiling(2);
                    break;
                //最低消费
                case ServiceFeePlanType.LowConsumption:
                    var orderItems =OrderItems.Where(x => x.ItemType == OrderDishItemType.Dish && x.ParentItemId == 0).ToList();
                    if (serviceFeePlanVm.ServiceFeePlan.PricingType == 0)
                    {
                        // The fee makes up the shortfall to the minimum: a minimum of 500 against
                        // 320 of dishes gives 180, and 620 of dishes gives 0.
                        var dishAmt = serviceFeePlanVm.ServiceFeePlan.ServiceFeeAmount - orderItems.Sum(x => x.TotalActualAmount);
                        fee.OriginAmount = dishAmt > 0 ? dishAmt : 0;
                    }
                    else
                    {
                        // Same minimum rule, but measured against origin prices including add-ons;
                        // these results are not passed through Ceiling.
                        var dishAmt = orderItems.Sum(x => x.ItemOriginAmount);
                        var optionAmt = orderItems.Sum(x => x.TotalOriginAmount - x.ItemOriginAmount);
                        var amt = serviceFeePlanVm.ServiceFeePlan.ServiceFeeAmount -
                                       ((dishAmt + optionAmt));
                        fee.OriginAmount = amt > 0 ? amt : 0;
                    }

                    break;
                case ServiceFeePlanType.ByConsumptionTime:
                    // Time-based fees are worked out by CalcTimeLengthServiceFee from the fee's
                    // timing record and the plan.
                    fee.OriginAmount = CalcTimeLengthServiceFee(fee, serviceFeePlanVm).Ceiling(2);
                    break;
            }
        }

        private static OrderFeeData CountDown(ServiceFeeTimeStatus status, OrderFeeData fee, int stopDuration)
        {
            var order = fee.ServiceTimeRecord;
            var now = DateTime.Now;
            switch (status)
            {
                case ServiceFeeTimeStatus.Ruining:
                    // Starting is allowed only from None or Stop; a record already running returns
                    // at once, without the stop-duration and serialize steps below.
                    if (order.Status != ServiceFeeTimeStatus.None &&
                        order.Status != ServiceFeeTimeStatus.Stop) return fee;
                    if (order.Status == ServiceFeeTimeStatus.Stop)
                    {
                        // Resuming from a stop closes the most recent stop range at the current
                        // time, if one exists.
                        if (order.StopTimes?.Count > 0)
                        {
                            order.StopTimes.LastOrDefault().EndTime = DateTime.Now;
                        }
                    }

                    order.Status = ServiceFeeTimeStatus.Ruining;
                    break;
                case ServiceFeeTimeStatus.Stop:
                    // Stopping takes effect only from a running state; it opens a stop range whose
                    // end is now plus stopDuration and marks the record's EndTime.
                    if (order.Status == ServiceFeeTimeStatus.Ruining)
                    {
                        order.StopTimes ??= [];
                        order.StopTimes.Add(new Models.DateTimeRange()
                        {
                            BeginTime = DateTime.Now,
                            EndTime = DateTime.Now.AddMinutes(stopDuration)
                        });
                        order.Status = ServiceFeeTimeStatus.Stop;
                        order.EndTime = DateTime.Now;
                    }

                    break;
                case ServiceFeeTimeStatus.None:
                    break;
                default:
                    break;
            }

            // A stop duration only makes sense for a stop request, so every other status stores 0.
            if (status != ServiceFeeTimeStatus.Stop)
                stopDuration = 0;
            fee.ServiceTimeRecord.StopDuration = stopDuration;
            if (stopDuration > 0)
            {
                // Example: stopping at 14:10 with 30 minutes gives the text 14:40 followed by a
                // note that timing starts after it.
                fee.ServiceTimeRecord.AutoStartTime = $"{DateTime.Now.AddMinutes(stopDuration).ToString("HH:mm")}后开始计时";
            }
            else
            {
                fee.ServiceTimeRecord.AutoStartTime = "";
            }
            // TimeFeeExtra is rewritten last so the stored text holds every change to
            // ServiceTimeRecord made above.
            fee.TimeFeeExtra = SystemJsonConvert.Serialize(fee.ServiceTimeRecord);
            return fee;

        }
    }
}
