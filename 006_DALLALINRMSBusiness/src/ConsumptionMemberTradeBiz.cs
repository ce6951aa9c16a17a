/*
 * Reads and writes member-card trade records for a bill (consumption) and its payments in the
 * consumption_member_trade table. Create only builds an unsaved record from a payment item and a
 * member card snapshot, and a caller stores it with Add. The delete methods never remove rows:
 * they set status_code to 0. Both readers return only rows with status_code 1, so a soft-deleted
 * trade drops out of lookups. GetByConsumptionId searches both the live consumption table and
 * consumption_history, so a bill can still be found after it has moved to history.
 */
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System.Transactions;
using Garlavex.Framework.Common;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Stateless business object reached through Instance; the private constructor stops any other
    /// construction.
    /// </summary>
    public class ConsumptionMemberTradeBiz : BaseBiz
    {
        #region [ Property & Contructor ]
        /// <summary>
        /// Lock object that guards only the first creation of _instance.
        /// </summary>
        private static object obj = new object();
        private ConsumptionMemberTradeBiz() { }
        private static ConsumptionMemberTradeBiz _instance = null;
        public static ConsumptionMemberTradeBiz Instance
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the instance exists, and
                // the inner test stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                            _instance = new ConsumptionMemberTradeBiz();
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region [ 内部方法 ]
        /// <summary>
        /// 新增 会员交易记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Add(ConsumptionMemberTradeInfo model)
        {
            return GetRepository<ConsumptionMemberTradeInfo>().Create(model);
        }

        /// <summary>
        /// 更新 会员交易记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Update(ConsumptionMemberTradeInfo model)
        {
            return GetRepository<ConsumptionMemberTradeInfo>().Update(model);
        }

        /// <summary>
        /// 创建 会员交易记录
        /// </summary>
        /// <param name="paymentId">付款ID</param>
        /// <param name="consumptionId">消费ID</param>
        /// <param name="item">付款项</param>
        /// <param name="card">会员卡</param>
        /// <returns></returns>
        public ConsumptionMemberTradeInfo Create(long paymentId, long consumptionId, IPaymentItem item, MemberCardViewModel card)
        {
            // Builds a record that mirrors the card at the moment of payment. A payment item with
            // Amount 50 gives MoneyIncrease -50, while MoneyRemain and ScoreRemain copy the card's
            // ActualMoney and Score as passed in. StatusCode 1 marks the row active, which is what
            // the readers filter on. Nothing is saved here.
            return new ConsumptionMemberTradeInfo
            {
                CardTypeName = card.LevelName,
                MemberCardId = card.MemberCardId,
                CreatedOn = RMSDateTime.Now,
                MemberCardNo = card.MemberCardNo,
                MemberCouponName = card.CouponName,
                MemberName = card.MemberName,
                MemberNumber = card.MemberNumber,
                MemberPhone = card.Mobile,
                MoneyIncrease = -item.Amount,
                MoneyRemain = card.ActualMoney,
                ScoreRemain = card.Score,
                ConsumptionId = consumptionId,
                ConsumptionPaymentId = paymentId,
                StatusCode = 1
            };
        }

        /// <summary>
        /// 删除 会员交易记录
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        public void DeleteByConsumptionId(long consumptionId)
        {
            // Soft delete of every trade row of the bill, whatever payment it belongs to. The rows
            // stay but get status_code 0, which hides them from GetConsumptionMemberTrade and
            // GetByConsumptionId.
            string sql = "UPDATE consumption_member_trade SET `status_code` = 0 WHERE consumption_id=" + consumptionId;
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 删除 会员交易记录
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        /// <param name="paymentId">付款方式ID</param>
        public void DeleteByConsumptionIdAndPaymentId(long consumptionId, long paymentId)
        {
            // Narrower soft delete that touches only the given payment of the bill and leaves the
            // bill's other trade rows active.
            string sql = "UPDATE consumption_member_trade SET `status_code` = 0 WHERE consumption_id=" + consumptionId + " AND consumption_payment_id=" + paymentId;
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        ///  获取 会员交易记录
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="paymentId"></param>
        /// <returns></returns>
        public ConsumptionMemberTradeInfo GetConsumptionMemberTrade(long consumptionId, long paymentId)
        {
            // All three conditions must match, so a soft-deleted row for the same bill and payment
            // is not returned.
            var cnd = new ConditionCollection();
            cnd.Add(new Condition("consumption_id", consumptionId));
            cnd.Add(new Condition("consumption_payment_id", paymentId));
            cnd.Add(new Condition("status_code", 1));
            return GetRepository<ConsumptionMemberTradeInfo>().GetModel(cnd);
        }

        /// <summary>
        /// 消费ID查询 会员交易记录
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public ConsumptionMemberTradeInfo GetByConsumptionId(long consumptionId)
        {
            var sql = string.Empty;
            // The two halves run the same query, against consumption and against
            // consumption_history. Each join also requires the bill's member_card_id to equal the
            // trade's, so trades on another card are left out. consumption_payment_id=0 keeps only
            // trade rows that are not tied to a specific payment. The aliases in the first half
            // name the result columns for both halves, and ToList maps them onto
            // ConsumptionMemberTradeInfo.
            sql = @"SELECT mt.`consumption_member_trade_id` AS 'ConsumptionMemberTradeId', mt.`consumption_id` AS 'ConsumptionId', mt.`member_card_id` AS 'MemberCardId',
	                                mt.`member_number` AS 'MemberNumber', mt.`member_card_no` AS 'MemberCardNo', mt.`member_phone` AS 'MemberPhone',
	                                mt.`member_name` AS 'MemberName', mt.`card_type_name` AS 'CardTypeName', mt.`score_increase` AS 'ScoreIncrease',
	                                mt.`score_remain` AS 'ScoreRemain', mt.`money_increase` AS 'MoneyIncrease', mt.`money_remain` AS 'MoneyRemain',
	                                mt.`created_on` AS 'CreatedOn'
                            FROM `consumption_member_trade` mt
                                    INNER JOIN `consumption` c ON mt.`consumption_id` = c.`consumption_id` AND c.`member_card_id` = mt.`member_card_id`
                            WHERE c.`consumption_id` = @consumptionId AND mt.status_code=1 AND consumption_payment_id=0
                            UNION ALL
                            SELECT mt.`consumption_member_trade_id`, mt.`consumption_id`, mt.`member_card_id`,
	                                mt.`member_number`, mt.`member_card_no`, mt.`member_phone`,
	                                mt.`member_name`, mt.`card_type_name`, mt.`score_increase`,
	                                mt.`score_remain`, mt.`money_increase`, mt.`money_remain`,
	                                mt.`created_on`
                            FROM `consumption_member_trade` mt
                                    INNER JOIN `consumption_history` c ON mt.`consumption_id` = c.`consumption_id` AND c.`member_card_id` = mt.`member_card_id`
                            WHERE c.`consumption_id` = @consumptionId AND mt.status_code=1 AND consumption_payment_id=0
                          ";

            var p = new ParameterCollection();
            p.Add("@consumptionId", consumptionId);
            var dt = DataManager.IData.ExecuteDataTable(sql, p, false);
            // No row in either table gives null rather than an empty record.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            var tradeList = dt.ToList<ConsumptionMemberTradeInfo>(false);
            if (tradeList == null || tradeList.Count == 0)
            {
                return null;
            }
            // When several rows match, only the first is used, in whatever order the database
            // returns them.
            return tradeList[0];
        }
        #endregion
    }
}
