/*
 * Attaches a member card to a settlement's dining orders or removes it, and submits snack
 * settlements. The private dish pass reprices each order's dishes for the card, table type and
 * floor, and collects the done ones. The public pass then writes those dishes and the order member
 * fields, through OrderBiz and a raw consumption update, optionally inside its own transaction,
 * and logs the card. UnUseMemberCard and RefreshMemberCard work on MemberCardInfo.
 * SubmitSnackDiningSettle wraps snack order creation, settlement and reload in one transaction.
 */
namespace DALLALIN.RMS.Services
{
    using Evt.Framework.Common;
    using DALLALIN.RMS.Business;
    using DALLALIN.RMS.Business.Infrastructure;
    using DALLALIN.RMS.DTO;
    using DALLALIN.RMS.DTO.DataModel;
    using DALLALIN.RMS.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// Fills listNeedUpdateDishes with the done dishes of every order after ReFetchDishPrice
        /// has repriced them for the card, the table type and the floor; it writes nothing to the
        /// database itself.
        /// </summary>
        private static void SetDiningOrderMemeber(ConsumptionSettle settle, MemberCardViewModel memberCard, List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo> listNeedUpdateDishes)
        {
            // Holds dishes entered but not yet on the order; it is filled only in Enter mode when
            // the cached entry data belongs to the entry order, and stays empty otherwise.
            List<OrderDishViewModel> enterOrderDishes = new List<OrderDishViewModel>();
            if (settle.Mode == SettleMode.Enter)
            {
                UserOrderDishDataBiz.OrderDishData data = UserOrderDishDataBiz.Instance.OrderData;
                if (data != null && data.OrderId == settle.EnterOrder.Order.OrderId)
                {
                    enterOrderDishes.AddRange(data.Dishes);
                }
            }
            foreach (DiningOrder diningOrder in settle.Orders)
            {
                List<OrderDishViewModel> orderDishes = new List<OrderDishViewModel>();
                int tableTypeId = diningOrder.Table.DiningTableTypeId;
                int floorId = diningOrder.Table.FloorSettingId;
                // 重新获取菜品价格
                ReFetchDishPrice refetch = new ReFetchDishPrice(memberCard, tableTypeId, floorId);
                // This is the order's own list; for the entry order a copy is taken so that the
                // entered dishes are not added to diningOrder.Dishes.
                orderDishes = diningOrder.Dishes;
                if (diningOrder.Order.OrderId == settle.EnterOrder.Order.OrderId)
                {
                    orderDishes = new List<OrderDishViewModel>(orderDishes);
                    orderDishes.AddRange(enterOrderDishes);
                }
                // ReFetch takes the list by ref, so the loop below walks whatever list it leaves
                // in orderDishes.
                refetch.ReFetch(ref orderDishes);
                foreach (OrderDishViewModel dishItem in orderDishes)
                {
                    // Only done dishes are queued, and the lookup takes the first dish in the same
                    // list with this OrderDishId, so when an id appears twice the earlier entry
                    // decides.
                    if (dishItem.IsDoneOrder)
                    {
                        OrderDishViewModel oldDish = orderDishes.Find(t =>
                        {
                            return t.OrderDishId == dishItem.OrderDishId;
                        });
                        if (oldDish != null && oldDish.IsDoneOrder)
                            listNeedUpdateDishes.Add(dishItem);
                    }
                }
            }
        }

        /// <summary>
        /// Applies memberCard to the settle's dishes and orders, and a null card removes the
        /// member; with userTran true it begins, commits or rolls back its own transaction,
        /// otherwise none is begun here.
        /// </summary>
        public static void SetDiningOrderMemeber(ConsumptionSettle settle, MemberCardViewModel memberCard, bool userTran)
        {
            List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo> listNeedUpdateDishes = new List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo>();
            SetDiningOrderMemeber(settle, memberCard, listNeedUpdateDishes);

            // The amount column names are joined into one comma-separated list, so each dish
            // update writes only those fields.
            List<string> fiels = OrderBiz.Instance.GetDishInfoAmountField();
            // 更新菜品
            if (listNeedUpdateDishes.Count > 0)
            {
                // 更新菜品
                listNeedUpdateDishes.ForEach(o =>
                {
                    OrderBiz.Instance.UpdateOrderDish(o, string.Join(",", fiels));
                    // 如果此菜折扣被强制修改为100%,去掉以前的授权
                    if (o.NormalDiscount == 100 && settle.Dishes.Exists(t => t.OrderDishId == o.OrderDishId && t.OperationAuthorizers != null && t.OperationAuthorizers.Count > 0))
                    {
                        OrderBiz.Instance.DeleteOperationAuthorizers(o.OrderDishId, OperationAuthoredType.Discount);
                    }
                });
            }

            try
            {
                if (userTran)
                {
                    // The dish updates above ran before this point, so a rollback below leaves
                    // them in place.
                    DbUtil.DataManager.BeginTransaction();
                }
                // 更新账单
                foreach (DiningOrder order in settle.Orders)
                {
                    // With a null card the member id, card id, fans id and discount flag are all
                    // cleared, so UsedMemberDiscount ends as 0.
                    if (memberCard == null)
                    {
                        order.Order.UsedMemberDiscount = 0;
                        order.Order.MemberId = 0;
                        order.Order.MemberCardId = 0;
                        order.Order.UsedMemberDiscount = (memberCard == null ? 0 : 1);
                        order.Order.OnlineFansId = 0;
                    }
                    else
                    {
                        // A cross-member card for this shop code leaves the order untouched here,
                        // and the write below skips it as well.
                        if (!memberCard.IsCrossMember(ShopConfig.Instance.ShopCode))
                        {
                            order.Order.MemberCardId = memberCard.MemberCardId;
                            order.Order.MemberId = memberCard.MemberId;
                            order.Order.UsedMemberDiscount = (memberCard == null ? 0 : 1);
                            order.Order.OnlineFansId = memberCard.FansId;
                        }
                    }
                    if (memberCard == null || (memberCard != null && !memberCard.IsCrossMember(ShopConfig.Instance.ShopCode)))
                    {
                        OrderBiz.Instance.UpdateOrder(order.Order, "MemberCardId,MemberDiscount,MemberId,UsedMemberDiscount,OnlineFansId");
                        // is_use_member_discount follows the order's UsedMemberDiscount value.
                        var sql = "UPDATE consumption SET member_card_id='{0}', member_id='{1}',is_use_member_discount='{3}' WHERE consumption_id ='{2}';";

                        // For example, card 12, member 7, order 300 and flag 1 give
                        // member_card_id='12', member_id='7', is_use_member_discount='1' for
                        // consumption_id '300'; the placeholders are out of order, so {2} is the
                        // order id.
                        sql = string.Format(sql, order.Order.MemberCardId, order.Order.MemberId, order.Order.OrderId, order.Order.UsedMemberDiscount);
                        DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                    }

                    // 更改账单分拆状态,分餐不需要更新
                    if (order.Order.OrderProperty != 3 && order.Order.SnackType != 1 && order.Order.SnackType != 4)
                        ConsumptionOrder.UpdateOrderAmount(order.Order.OrderId);
                }
                if (userTran)
                {
                    DbUtil.DataManager.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                // With userTran false nothing is rolled back here; the exception is rethrown
                // either way.
                if (userTran)
                {
                    DbUtil.DataManager.RollbackTransaction();
                }
                throw ex;
            }

            // The log is written for any non-null card, including a cross-member card whose orders
            // were not changed; table names are joined as, for example, "A1,A2".
            if (memberCard != null)
            {
                string tableStr = string.Join(",", settle.Orders.Select(t => t.Table.TableName));
                OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.SetMemberCard,
                    new OperationLogViewModelNew()
                    {
                        Authorizer = 0,
                        BillId = settle.WholeBillId,
                        BillSerial = settle.EnterOrder.Order.SerialNumber,
                        OperationDetail = string.Format("桌台{2},卡编号:{0},卡类型,{1}",
                        memberCard.CardNumber,
                        memberCard.LevelName, tableStr),
                        Operator = (int)ServiceContext.Current.User.StaffId
                    });
            }
        }

        /// <summary>
        /// Reloads MemberCardInfo by its card id so that it matches what MemberService returns now;
        /// it does nothing when no card is held.
        /// </summary>
        public void RefreshMemberCard()
        {
            if (this.MemberCardInfo != null)
            {
                this.MemberCardInfo = MemberService.Instance.GetMemberInfoByCardId(this.MemberCardInfo.MemberCardId);
            }
        }
        /// <summary>
        /// 取消使用会员卡
        /// </summary>
        /// <param name="isForce"></param>
        public void UnUseMemberCard(bool isForce = false)
        {
            // Without isForce an absent card means there is nothing to undo; isForce runs the
            // detach anyway.
            if (!isForce)
            {
                if (this.MemberCardInfo == null)
                {
                    return;
                }
            }
            this.CheckOrders();
            this.SetDiningOrderMemeber(null, default(UseMemberCouponType), true);
            // Cleared last, after the orders have been processed with a null card.
            this.MemberCardInfo = null;
        }

        /// <summary>
        /// 开厨茶水专用结账方式
        /// </summary>
        public SettleResult SubmitSnackDiningSettle(out ConsumptionSettle newSettle)
        {
            // Consumption info is loaded before the transaction opens.
            this.GetConsumptionInfo();

            newSettle = null;
            try
            {
                // One transaction covers snack order creation, settlement and the reload, and
                // SubmitSettle is told not to open its own.
                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.BeginTransaction();

                long billId = CreateSanckOrder(0);
                var result = this.SubmitSettle(false, 0);

                // Reloads the new bill from cache in Special mode and drops the third-party
                // platform payment items whose ThirdPaymentType is not 0.
                newSettle = new ConsumptionSettle(billId, SettleMode.Special, LoadROMDataType.FromCache);
                newSettle.PaymentItems.RemoveAll(o => o.PatternType == PaymentPatternType.ThirdPlatFormPay && o.PaymentPattern.ThirdPaymentType != 0);

                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.CommitTransaction();
                // The score upload runs on a background task only after the commit, so it is not
                // awaited and a failure in it cannot roll back the settlement.
                if (result.ScoreInfo != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        DALLALIN.RMS.Services.RMSPayApiService.UploadMemberScore(result.ScoreInfo);
                    });
                }
                return result;
            }
            catch (Exception ex)
            {
                DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("结账失败！", ex);
                // Message and business exceptions keep their text for the caller; any other error
                // is logged and replaced by a generic retry message.
                if (ex is MessageException || ex is BusinessException)
                {
                    throw ex;
                }
                throw new MessageException("结账失败，请重试！");
            }
        }

        /// <summary>
        /// Delegates to the three-argument overload with true as its middle argument; userTran
        /// defaults to true and casher to 0.
        /// </summary>
        public SettleResult SubmitSettle(bool userTran = true, int casher = 0)
        {
            return this.SubmitSettle(userTran, true, casher);
        }

    }
}
