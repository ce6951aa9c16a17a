/*
 * Builds two kinds of settlement records for ConsumptionSettle. CreateOrderExceptionInfo turns one
 * dish's authorized operation into an exception record. It chooses the type and amount from the
 * operation type and fills in the authorizer and reason names through the user and reason lookups.
 * SettleConsumptionMemberTrade writes the bill's member trade row. It updates the existing row
 * when asked to and one is found, and adds a new row otherwise.
 */
using System;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle
    {
        /// <summary>
        /// 生成一条账单异常记录（赠送、退菜、菜品优惠、时价菜调价），记录授权人、原因、金额和桌台，随账单上传。
        /// </summary>
        /// <param name="settle">账单</param>
        /// <param name="dish">发生异常操作的菜品</param>
        /// <param name="authorizer">该操作的授权记录</param>
        private static UploadOrderExceptionInfo CreateOrderExceptionInfo(ConsumptionSettle settle, OrderDishViewModel dish, OrderDishOperationAuthorizerInfo authorizer)
        {
            OrderExceptionType exceptionType;
            decimal exceptionAmount;
            string discount = string.Empty;
            // The operation type is cast from the stored int. Any value other than present, return
            // or discount falls to the default price-change branch.
            switch ((OperationAuthoredType)authorizer.OperationType)
            {
                case OperationAuthoredType.Present:
                    exceptionType = OrderExceptionType.PresentDish;
                    exceptionAmount = dish.PresentAmount;
                    break;
                case OperationAuthoredType.Return:
                    exceptionType = OrderExceptionType.ReturnDish;
                    // Math.Abs makes the amount positive whatever the signs of price and quantity;
                    // for example, price 38 and quantity -2 give 76.
                    exceptionAmount = Math.Abs(dish.DishPrice * dish.DishNum);
                    break;
                case OperationAuthoredType.Discount:
                    exceptionType = OrderExceptionType.Discount;
                    exceptionAmount = dish.NormalDiscountAmount;
                    // The discount text drops trailing zeros: 8.50 becomes "8.5" and 9.00 becomes
                    // "9".
                    discount = authorizer.OperationAfterValue.ToString("0.##");
                    break;
                default:
                    // 改价类操作：按改价前后的单价差乘以数量
                    exceptionType = OrderExceptionType.ChangeDishPrice;
                    // Example: a price changed from 58 to 48 on 3 units gives (58-48)*3 = 30,
                    // while a raised price gives a negative amount.
                    exceptionAmount = (authorizer.OperationBeforeValue - authorizer.OperationAfterValue) * dish.DishNum;
                    break;
            }

            // The main order is used when the dish's order is not among the bill's orders, so a
            // table name can still be found. TableName is empty when neither order has a table.
            var order = settle.Orders.Find(o => o.Order.OrderId == dish.DiningOrderId) ?? settle.MainOrder;
            return new UploadOrderExceptionInfo()
            {
                OrderExceptionId = SnowFlakeUtil.GetId(),
                ExceptionType = (int)exceptionType,
                ExceptionAmount = exceptionAmount,
                ConsumptionId = settle.Consumption.ConsumptionId,
                Authorizer = UserBiz.Instance.GetUserNameById(authorizer.Authorizer),
                Reason = ReasonBiz.Instance.GetReasonTextById(authorizer.OperationReasonId),
                DishName = dish.DishName,
                TableName = order?.Table?.TableName ?? string.Empty,
                Discount = discount,
                OperationTime = authorizer.AuthorizeTime,
                PreviousSettleTime = settle.Consumption.BillDate,
                LastSettleTime = DateTime.Now,
                CreatedOn = DateTime.Now,
                CreatedBy = authorizer.Operator,
                StatusCode = 1,
                SyncStatus = 0
            };
        }

        /// <summary>
        /// 保存账单的会员积分交易记录（consumption_member_trade 中 consumption_payment_id 为 0 的一行）：
        /// 本单积分变化及会员卡当前的积分、余额。储值付款的交易记录在付款时另行保存。
        /// </summary>
        /// <param name="consumption">账单</param>
        /// <param name="memberCard">账单的会员卡（取当前积分和余额）</param>
        /// <param name="update">已有该账单的积分记录时更新它（反结账、退单后积分变化），否则新增一条</param>
        private static void SettleConsumptionMemberTrade(ConsumptionInfo consumption, MemberCardViewModel memberCard, bool update = false)
        {
            // Nothing is written when the bill has no member card or no card is loaded, so
            // non-member bills never get a trade row.
            if (consumption == null || memberCard == null || consumption.MemberCardId <= 0)
            {
                return;
            }
            // The existing row is looked up only in update mode. With update false a new row is
            // always added.
            ConsumptionMemberTradeInfo existing = update
                ? ConsumptionMemberTradeBiz.Instance.GetByConsumptionId(consumption.ConsumptionId)
                : null;

            ConsumptionMemberTradeInfo trade = existing ?? new ConsumptionMemberTradeInfo();
            trade.ConsumptionId = consumption.ConsumptionId;
            // Payment ID 0 marks this as the bill's score row, separate from the rows for
            // stored-value payments.
            trade.ConsumptionPaymentId = 0;
            trade.MemberCardId = memberCard.MemberCardId;
            trade.MemberCardNo = memberCard.MemberCardNo;
            trade.MemberNumber = memberCard.MemberNumber;
            trade.MemberName = memberCard.MemberName;
            trade.MemberPhone = memberCard.Mobile;
            trade.CardTypeName = memberCard.LevelName;
            trade.MemberCouponName = memberCard.CouponName;
            // ScoreIncrease comes from the bill, while ScoreRemain and MoneyRemain are copied from
            // the card passed in, so they are only as current as that card.
            trade.ScoreIncrease = consumption.Score;
            trade.ScoreRemain = memberCard.Score;
            trade.MoneyIncrease = 0m;
            trade.MoneyRemain = memberCard.ActualMoney;
            trade.StatusCode = 1;

            if (existing != null)
            {
                ConsumptionMemberTradeBiz.Instance.Update(trade);
            }
            else
            {
                // CreatedOn is set only on insert, so an updated row keeps its original creation
                // time.
                trade.CreatedOn = RMSDateTime.Now;
                ConsumptionMemberTradeBiz.Instance.Add(trade);
            }
        }
    }
}
