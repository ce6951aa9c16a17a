/*
 * Reads and writes the payment rows of bills (consumptions), both in the live consumption_payment
 * table and in consumption_payment_history. Some reads choose the table from a condition: whether
 * the date is the current business date, or whether the bill still exists in the consumption
 * table. History rows are copied into the live payment model, so callers always receive one type.
 * Every write through Add or UpdateConsumptionPayment first passes the object to EncodAmount,
 * which rewrites four money fields in place when Consts.EncodeAmt is set. Many reads filter on
 * status_code 1 unless the caller asks for all rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using RmsConsumptionPayment = DALLALIN.RMS.DTO.DataModel.ConsumptionPaymentInfo;
using DALLALIN.RMS.Infrastructure.Util;
using Garlavex.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using System.Transactions;
using DALLALIN.RMS.Business.Infrastructure;
using Garlavex.Framework.DataAccess;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Business
{
    public class ConsumptionPaymentBiz : BaseBiz
    {
        /// <summary>
        /// Lock used only while the singleton is first created.
        /// </summary>
        private static object _instanceLock = new object();
        private static ConsumptionPaymentBiz _instance = null;

        #region [ Consturctor & Property ]

        private ConsumptionPaymentBiz() { }

        /// <summary>
        /// 单例实例化
        /// </summary>
        public static ConsumptionPaymentBiz Instance
        {
            get
            {
                // Double-checked lock: threads that both see null still create just one instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                            _instance = new ConsumptionPaymentBiz();
                    }
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// When Consts.EncodeAmt is true, runs the four amount fields of the given object through
        /// emmmmm.tommmme in place; otherwise it leaves them unchanged. Because the caller's object
        /// is mutated, the caller holds the rewritten values after Add or UpdateConsumptionPayment.
        /// Passing the same object to a write twice applies the transformation twice.
        /// </summary>
        public static void EncodAmount(RmsConsumptionPayment pay)
        {
            if (Consts.EncodeAmt)
            {
                pay.ActuallyPayMoney = emmmmm.tommmme(pay.ActuallyPayMoney);
                pay.PaymentMoney = emmmmm.tommmme(pay.PaymentMoney);
                pay.SaleIncome = emmmmm.tommmme(pay.SaleIncome);
                pay.PrincipalAmount = emmmmm.tommmme(pay.PrincipalAmount);
            }
        }
        #region [ 获取 ConsumptionPayment]
        /// <summary>
        /// 获取账单的ConsumptionPayment
        /// </summary>
        /// <param name="consumptionId">账单ID</param>
        /// <param name="isAllStatusCode">是否获取已经删除的ConsumptionPayment默认=false</param>
        /// <returns></returns>
        public List<RmsConsumptionPayment> GetByConsumptionId(long consumptionId, bool isAllStatusCode = false)
        {
            // A non-positive id returns an empty list without any query, so callers can iterate
            // without a null check.
            if (consumptionId <= 0)
            {
                return new List<RmsConsumptionPayment>();
            }
            // IsDeposit is the matching consumption_deposit_payment payment_id, or 0 when the
            // payment has no active deposit link, so any non-zero value marks a deposit payment.
            // With isAllStatusCode false, placeholder {1} adds p.status_code=1; with true it is
            // empty and deleted payments come back too. Rows are ordered oldest first by
            // created_on.
            var sql = string.Format(@"SELECT p.*,IFNULL(dp.payment_id,0) AS IsDeposit FROM consumption_payment p
LEFT JOIN consumption_deposit dep ON  dep.consumption_id = p.consumption_id AND dep.status_code=1
LEFT JOIN consumption_deposit_payment dp ON dp.payment_id = p.payment_id AND dp.status_code=1
WHERE p.consumption_id = {0} {1} 
ORDER BY p.created_on ASC", consumptionId, (isAllStatusCode ? "" : " AND p.status_code=1 "));
            return GetRepository<RmsConsumptionPayment>().ListModelBySql(sql);
        }

        /// <summary>
        /// 获取当前账单付款明细
        /// </summary>
        /// <returns></returns>
        public List<RmsConsumptionPayment> GetCurrentPayments()
        {
            // Returns the active payments of every active bill whose consumption_status is 99, not
            // the payments of just one bill.
            var sql = @"SELECT p.* FROM consumption_payment p 
INNER JOIN consumption c ON p.consumption_id = c.consumption_id 
WHERE c.status_code = 1 AND p.status_code = 1 AND c.consumption_status = 99";
            return GetRepository<RmsConsumptionPayment>().ListModelBySql(sql);
        }

        /// <summary>
        /// Active book deposits for one online order id; unlike the bill readers, it has no guard
        /// on a non-positive id.
        /// </summary>
        public List<OlBookDepositInfo> GetBookDeposit(long orderId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("ol_order_id", orderId));
            conditions.Add(new Condition("status_code", 1));
            return GetRepository<OlBookDepositInfo>().ListModel(conditions);
        }

        /// <summary>
        /// 获取账单的付款方式
        /// </summary>
        /// <param name="consumptionId">账单主键Id</param>
        /// <param name="isAllStatusCode">是否获取已删除的付款记录</param>
        /// <returns></returns>
        public List<RmsConsumptionPayment> GetByConsumptionIdFromHistory(long consumptionId, bool isAllStatusCode = false)
        {
            if (consumptionId <= 0)
            {
                return new List<RmsConsumptionPayment>();
            }

            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("consumption_id", consumptionId));
            if (!isAllStatusCode)
            {
                conditions.Add(new Condition("status_code", 1));
            }

            var modelList = new List<RmsConsumptionPayment>();
            // History rows have their own model, so each one is copied into the live payment type
            // and callers can handle both sources the same way.
            var historyModelList = GetRepository<ConsumptionPaymentHistoryInfo>().ListModel(conditions);
            foreach (var item in historyModelList)
            {
                var model = new RmsConsumptionPayment();
                model = ObjectCopyUtil.CopyFrom<ConsumptionPaymentHistoryInfo, RmsConsumptionPayment>(item);
                modelList.Add(model);
            }

            return modelList;
        }


        /// <summary>
        /// Lookup by primary key with no status_code filter, so a soft-deleted payment is found as
        /// well.
        /// </summary>
        public RmsConsumptionPayment GetById(long paymentId)
        {
            return GetRepository<RmsConsumptionPayment>().GetModel(paymentId);
        }

        /// <summary>
        /// 获取账单支付（流水表+历史表）
        /// </summary>
        /// <param name="consumptionId">账单主键Id</param>
        /// <returns></returns>
        public List<RmsConsumptionPayment> GetByConsumptionIdIncludeHistory(long consumptionId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("ConsumptionId", consumptionId));
            ConditionCollection paymentConditions = new ConditionCollection();
            paymentConditions.Add(new Condition("ConsumptionId", consumptionId));
            paymentConditions.Add(new Condition("status_code", 1));
            // Chooses the source by where the bill lives. If a consumption row with this id
            // exists, payments come from the live table; otherwise they come from history. Both
            // branches return only active payments. There is no guard on a non-positive id here.
            if (GetRepository<ConsumptionInfo>().IsExists(conditions))
            {
                return GetRepository<RmsConsumptionPayment>().ListModel(paymentConditions);
            }
            else
            {
                var psHistoryList = GetRepository<ConsumptionPaymentHistoryInfo>().ListModel(paymentConditions);
                List<RmsConsumptionPayment> returnList = new List<RmsConsumptionPayment>();
                psHistoryList.ForEach(o => returnList.Add(ObjectCopyUtil.CopyFrom<ConsumptionPaymentHistoryInfo, RmsConsumptionPayment>(o)));
                return returnList;
            }
        }

        /// <summary>
        /// 判断指定的订单是否使用过支付方式，无论状态
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="isAllStatusCode"></param>
        /// <returns></returns>
        public bool ExistsPaymentByConsumptionId(long consumptionId, bool isAllStatusCode = true)
        {
            // The default isAllStatusCode of true also counts soft-deleted payments, so a bill
            // whose payments were all removed still reports true.
            if (consumptionId <= 0)
            {
                return false;
            }

            var cc = new ConditionCollection();
            cc.Add(new Condition("consumption_id", consumptionId));
            if (!isAllStatusCode)
            {
                cc.Add(new Condition("status_code", 1));
            }
            return GetRepository<RmsConsumptionPayment>().IsExists(cc);
        }

        /// <summary>
        /// Maps the rows of an already loaded table onto the payment model; no query is run.
        /// </summary>
        public List<RmsConsumptionPayment> GetPaymentsByDataTable(DataTable dt)
        {
            return GetRepository<RmsConsumptionPayment>().ListModel(dt);
        }
        #endregion

        #region [ Update ]
        /// <summary>
        /// 全列更新ConsumptionPayment信息
        /// </summary>
        /// <param name="info"></param>
        public void UpdateConsumptionPayment(RmsConsumptionPayment info)
        {
            // Passes null as the column list, which is the case the summary describes as updating
            // every column.
            UpdateConsumptionPayment(info, null);
        }

        /// <summary>
        /// 按照指定列为条件更新ConsumptionPayment信息
        /// </summary>
        /// <param name="info"></param>
        public void UpdateConsumptionPayment(RmsConsumptionPayment info, string fileds)
        {
            // A null object is silently ignored. Otherwise the amounts go through EncodAmount
            // before the update, which changes info in place.
            if (info == null)
                return;
            EncodAmount(info);
            GetRepository<RmsConsumptionPayment>().Update(info, fileds);
        }
        #endregion

        #region [ Delete ]
        /// <summary>
        /// 根据付款方式ID删除付支付记录（手工删除付款记录）
        /// </summary>
        /// <param name="paymentId">付款方式ID</param>
        public void DeleteByPaymentId(long paymentId)
        {
            // A single statement soft-deletes the payment and its ticket mappings. The LEFT JOIN
            // means the payment is still updated when it has no mapping rows.
            string sql = string.Format(@"UPDATE `consumption_payment` cp
                                                                                LEFT JOIN `consumption_payment_ticket_mapping` tm ON cp.`payment_id` = tm.`payment_id`
                                                                        SET cp.`status_code` = 0, tm.`status_code` = 0
                                                                        WHERE cp.`payment_id` = {0};", paymentId);
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 根据账单Id删除它的所有ConsumptionPayment
        /// </summary>
        /// <param name="consumptionId"></param>
        public void DeleteByConsumptionId(long consumptionId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("consumption_id", consumptionId));
            // Uses the repository's Delete with a consumption_id condition instead of setting
            // status_code directly, and covers every payment of the bill whatever its status.
            GetRepository<RmsConsumptionPayment>().Delete(conditions);
        }
        #endregion

        #region [ Create ]
        /// <summary>
        /// 新增ConsumptionPayment
        /// </summary>
        /// <param name="infos"></param>
        public void Add(List<RmsConsumptionPayment> infos)
        {
            // Null or empty input does nothing.
            if (infos == null || infos.Count == 0)
                return;

            // Every item passes through EncodAmount before the single batch Create call.
            foreach (var pay in infos)
            {
                EncodAmount(pay);
            }
            GetRepository<RmsConsumptionPayment>().Create(infos, true);
        }

        /// <summary>
        /// 新增ConsumptionPayment
        /// </summary>
        /// <param name="info"></param>
        public void Add(RmsConsumptionPayment info)
        {
            if (info == null)
                return;
            EncodAmount(info);
            GetRepository<RmsConsumptionPayment>().Create(info);
        }
        #endregion

        #region 自定义sql

        /// <summary>
        /// 根据业务日期获取账单付款明细（特意为游戏模块签单日结功能而建）
        /// 由BizDate参数判断是否是当前营业日，是 查询消费付款流水表 否 查历史表
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="bizDate"></param>
        /// <returns></returns>
        public List<RmsConsumptionPayment> FindConsumptionPaymentList(long consumptionId, DateTime bizDate, PaymentPatternType? type = null)
        {
            // The business date picks the table: the current business date reads
            // consumption_payment, and any other date reads consumption_payment_history.
            bool isCurBizDate = BusinessSettingBiz.IsCurBizDate(bizDate);
            string sql = string.Format("SELECT cp.* FROM consumption_payment{0} cp ", isCurBizDate ? string.Empty : "_history");
            string where = " Where ";
            if (type.HasValue)
            {
                // When a pattern type is given, the query joins payment_pattern and puts its
                // filter first. For an enum value of 2 and bill 10, the statement ends "Where
                // pp.payment_pattern_type=2 AND  cp.status_code=1 And cp.consumption_id=10".
                sql += " \r\nLEFT JOIN payment_pattern pp \r\nON cp.payment_type_id=pp.payment_pattern_id";
                where += string.Format(" pp.payment_pattern_type={0} AND ", (int)type.Value);
            }
            where += string.Format(" cp.status_code=1 And cp.consumption_id={0}", consumptionId);
            var dt = DataManager.IData.ExecuteDataTable(sql + where, false);
            // Rows must be mapped with the model of the table they came from: live rows map
            // directly, while history rows map through the history model and are then copied into
            // the live type.
            if (isCurBizDate)
            {
                return GetRepository<RmsConsumptionPayment>().ListModel(dt);
            }
            else
            {
                List<RmsConsumptionPayment> result = new List<RmsConsumptionPayment>();
                GetRepository<ConsumptionPaymentHistoryInfo>().ListModel(dt).ForEach(o =>
                {
                    var model = new RmsConsumptionPayment();
                    model = ObjectCopyUtil.CopyFrom<ConsumptionPaymentHistoryInfo, RmsConsumptionPayment>(o);
                    result.Add(model);
                });
                return result;
            }
        }
        #endregion

        #region [ 按类型汇总查询 ]

        /// <summary>
        /// 根据账单ID、交易类型批量查询
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="patternTypes"></param>
        /// <param name="isAllStatusCode"></param>
        /// <returns></returns>
        public List<RmsConsumptionPayment> FindConsumptionPaymentList(long consumptionId, string patternTypes, bool isAllStatusCode = true)
        {
            if (consumptionId <= 0)
            {
                return new List<RmsConsumptionPayment>();
            }

            var typeValues = new List<int>();
            // patternTypes is a comma-separated list, and blank or non-numeric tokens are skipped.
            // For example, "1, x,3" gives [1, 3] and an IN (1,3) filter. Only parsed integers
            // reach the SQL text.
            foreach (var token in (patternTypes ?? string.Empty).Split(','))
            {
                int value;
                if (int.TryParse(token.Trim(), out value))
                {
                    typeValues.Add(value);
                }
            }
            // A null, empty or wholly unparsable list returns no rows, so no empty IN () is ever
            // built.
            if (typeValues.Count == 0)
            {
                return new List<RmsConsumptionPayment>();
            }

            var sql = string.Format(@"SELECT c.* FROM consumption_payment c, `payment_pattern` p 
                        WHERE c.`payment_type_id`=p.`payment_pattern_id` 
                        AND c.`consumption_id`={0} AND p.`payment_pattern_type` IN ({1}) ", consumptionId, string.Join(",", typeValues));
            // As in ExistsPaymentByConsumptionId, the default of true keeps soft-deleted payments
            // in the result.
            if (!isAllStatusCode)
            {
                sql += " and c.status_code=1";
            }
            var dt = DataManager.IData.ExecuteDataTable(sql, false);
            return GetRepository<RmsConsumptionPayment>().ListModel(dt);
        }

        public bool ExistsPaymentByPaySerialNum(string paySerialNum)
        {
            // The serial number is matched against the remark column and sent as a parameter. Null
            // is sent as an empty string, so it matches rows with an empty remark. Any matching
            // row counts, deleted or not.
            var sql = "SELECT COUNT(*) FROM consumption_payment WHERE remark=@paySerialNum";
            var p = new ParameterCollection();
            p.Add("@paySerialNum", paySerialNum ?? string.Empty);
            var count = DataManager.IData.ExecuteScalar(sql, p).ToInt();
            return count > 0;
        }


        #endregion
    }
}
