/*
 * Stores and queries member recharge records through a lazily created singleton. Basic create,
 * read, update and delete go through the repository from GetRepository<MemRechargeRecordInfo>().
 * Reporting queries use hand-built SQL run on DataManager.IData. FindStorePayFailedViewModel joins
 * each recharge to its online payment. FindRechargeViewModel pages a union of recharge rows,
 * enriches each row through UserBiz and PaymentPatternBiz, and keeps only cash-pattern rows. The
 * remaining methods turn a COUNT(*) into a boolean or map a status code to display text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    public class MemRechargeRecordBiz : BaseBiz
    {
        /// <summary>
        /// Lock object used only by Instance, so that concurrent first accesses create a single
        /// instance.
        /// </summary>
        private static object obj = new object();

        private static MemRechargeRecordBiz _instance = null;
        private MemRechargeRecordBiz()
        {
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops a second thread that waited on the lock from creating another one.
        /// </summary>
        public static MemRechargeRecordBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                            _instance = new MemRechargeRecordBiz();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 根据主键获取
        /// </summary>
        public MemRechargeRecordInfo GetById(int rechargeId)
        {
            DataAccessExtend<MemRechargeRecordInfo> repository = GetRepository<MemRechargeRecordInfo>();

            return repository.GetModel(rechargeId);

        }

        /// <summary>
        /// 插入
        /// </summary>
        public void Add(MemRechargeRecordInfo info)
        {
            DataAccessExtend<MemRechargeRecordInfo> repository = GetRepository<MemRechargeRecordInfo>();

            repository.Create(info);
        }

        /// <summary>
        /// 更新 [部分]
        /// </summary>
        public void Update(MemRechargeRecordInfo info, string fields)
        {
            // A blank or whitespace fields string means a full-row update, the same as
            // Update(info); otherwise the repository is given fields to restrict which columns are
            // written.
            if (string.IsNullOrWhiteSpace(fields))
            {
                DataAccessExtend<MemRechargeRecordInfo> repository = GetRepository<MemRechargeRecordInfo>();
                repository.Update(info);
            }
            else
            {
                DataAccessExtend<MemRechargeRecordInfo> repository = GetRepository<MemRechargeRecordInfo>();
                repository.Update(info, fields);
            }
        }

        /// <summary>
        /// 全部更新
        /// </summary>
        public void Update(MemRechargeRecordInfo info)
        {
            DataAccessExtend<MemRechargeRecordInfo> repository = GetRepository<MemRechargeRecordInfo>();
            repository.Update(info);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void Delete(int recordId)
        {
            DataAccessExtend<MemRechargeRecordInfo> repository = GetRepository<MemRechargeRecordInfo>();
            repository.Delete(recordId);
        }


        /// <summary>
        /// 根据消费ld查询储值支付失败的记录
        /// </summary>
        public List<StorePayFailedViewModel> FindStorePayFailedViewModel(long consumptionId)
        {
            // Selects stored-value recharges (is_stored = 1, status_code = 1) of one consumption
            // where either the payment's pay_status is not 3 or the record's recharge_status is
            // not 2, so a row appears when either step is incomplete.
            string sql = string.Format(@"SELECT pay.mem_recharge_online_pay_id,pay.trade_money,pay.pay_status,pay.created_on,pay.pay_platform,
r.amount,r.present_amount,r.card_number,r.recharge_status
 FROM `mem_recharge_online_pay` pay
INNER JOIN mem_recharge_record r ON pay.mem_recharge_record_id = r.mem_recharge_record_id
WHERE r.consumption_id = {0} AND r.is_stored = 1 AND (pay.pay_status <> 3 OR r.recharge_status<>2) AND r.status_code=1", consumptionId);

            DataTable dt = DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

            List<StorePayFailedViewModel> list = new List<StorePayFailedViewModel>();

            foreach (DataRow row in dt.Rows)
            {
                // StoreDesc joins the recharge amount and present amount, each passed through
                // ToFixedStr with 2, behind the labels 充 and 送; StatusDesc starts empty and is set
                // just below.
                StorePayFailedViewModel model = new StorePayFailedViewModel
                {
                    CardNumber = row["card_number"].ToString(),
                    CreatedOn = TryConvertUtil.ToDateTime(row["created_on"]),
                    MemRechargeOnlinePayId = TryConvertUtil.ToLong(row["mem_recharge_online_pay_id"]),
                    PayAmount = TryConvertUtil.ToDecimal(row["trade_money"]),
                    PayType = TryConvertUtil.ToInt(row["pay_platform"]),
                    StatusDesc = "",
                    StoreDesc = "充" + CommonUtil.ToFixedStr(TryConvertUtil.ToDecimal(row["amount"]), 2) + "送" + CommonUtil.ToFixedStr(TryConvertUtil.ToDecimal(row["present_amount"]), 2)
                };


                // The row's pay_status decides the message. Any status other than PaySuccess means
                // the payment step failed. Otherwise the payment succeeded, so the failure is in
                // the stored-value step.
                if (TryConvertUtil.ToInt(row["pay_status"]) != (int)DALLALIN.RMS.DTO.PayStatus.PaySuccess)
                {
                    model.StatusDesc = "支付异常，可尝试重试";
                }
                else
                {
                    model.StatusDesc = "储值异常，可尝试重试";
                }

                list.Add(model);
            }


            return list;
        }

        /// <param name="terminalsType">只适应自助机与POS 小程序无法查询(3:整单自助机,1:POS终端)</param>
        public List<RechargeViewModel> FindRechargeViewModel(DateTime date, int pageIndex, int pageSize,TerminalsType terminalsType)
        {
            // Only MPOS and POS set isStore to a non-zero enum value. Every other terminal type
            // leaves it at 0, and the method returns an empty list without querying.
            int isStore = 0;
            if (terminalsType == TerminalsType.MPOS)
            {
                isStore = (int)terminalsType;
            }
            else if (terminalsType == TerminalsType.POS)
            {
                isStore = (int)terminalsType;
            }
            if (isStore == 0)
            {
                return new List<RechargeViewModel>();
            }

            // Union of two sets over the same day. The first set holds active records with
            // recharge_status 1 or 3, with an empty reason. The second holds records with
            // recharge_status 0 whose online payment has pay_status 1 or 2 and used_payment_type
            // 0, carrying the payment's err_msg as reason. Both sets keep is_stored 0 or 2.
            string sql = @"
(
    SELECT r.*,'' AS reason FROM mem_recharge_record r
	WHERE r.status_code=1
	AND r.recharge_status>0 AND r.recharge_status IN (1,3) AND r.created_on>@beginDate AND r.created_on<@endDate  AND r.is_stored IN (0,2)
    ORDER BY r.mem_recharge_record_id DESC
)
UNION ALL 
(
    SELECT r.*,p.err_msg AS reason FROM mem_recharge_record r
	INNER JOIN `mem_recharge_online_pay` p ON r.mem_recharge_record_id = p.mem_recharge_record_id
	WHERE r.recharge_status = 0 AND p.pay_status IN (1,2) AND r.created_on>@beginDate AND r.created_on<@endDate AND p.used_payment_type = 0 AND r.is_stored  IN (0,2)
    ORDER BY r.mem_recharge_record_id DESC
) 
ORDER BY mem_recharge_record_id DESC
LIMIT {0},{1}
";

            // pageIndex is 1-based: for example, pageIndex 3 and pageSize 20 give LIMIT 40,20,
            // skipping the first 40 rows of the combined ordering.
            sql = string.Format(sql, (pageIndex - 1) * pageSize, pageSize,isStore);

            ParameterCollection param = new ParameterCollection();

            // The window runs from 00:00:00 to 23:59:59 of the given day, and the SQL uses strict
            // > and <, so rows stamped exactly at either bound are excluded.
            param.Add("@beginDate", new DateTime(date.Year, date.Month, date.Day, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss"));
            param.Add("@endDate", new DateTime(date.Year, date.Month, date.Day, 23, 59, 59).ToString("yyyy-MM-dd HH:mm:ss"));

            DataTable dt = DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql, param, false);
            List<RechargeViewModel> list = new List<RechargeViewModel>();
            if (dt != null && dt.Rows.Count > 0)
            {
                // Each row needs one user lookup and one payment-pattern lookup, so the cost grows
                // with the page size.
                foreach (DataRow row in dt.Rows)
                {
                    MemRechargeRecordInfo recordInfo = GetRepository<MemRechargeRecordInfo>().GetModel(row);
                    RechargeViewModel model = recordInfo.CopyFrom<MemRechargeRecordInfo, RechargeViewModel>();
                    model.CreatedBy = UserBiz.Instance.GetLoginNameAndRealNameByUserId(recordInfo.CreatedBy);
                    model.RechargeStatusDes = MemRechargeRecordBiz.GetRechargeStatusDescription(recordInfo.RechargeStatus);

                    PaymentPatternInfo patternInfo = PaymentPatternBiz.Instance.GetById(recordInfo.PaymentPatternId);
                    model.PaymentName = patternInfo == null ? string.Empty : patternInfo.PaymentPatternName;

                    model.ErrorReason = row["reason"].ToString();

                    model.PayType = TryConvertUtil.ToInt(row["is_stored"]); 

                    // The cash filter runs after LIMIT, so a page can hold fewer than pageSize
                    // items, or none, even when later pages have cash rows.
                    if (patternInfo != null && patternInfo.PaymentPatternType == (int)PaymentPatternType.Cash)
                    {
                        list.Add(model);
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// True when at least one active record tied to a row in pos_computer (through terminal_id)
        /// has recharge_status 1 or 3; no date or consumption filter applies.
        /// </summary>
        public bool ExistsRechargeFail()
        {
            string sql = @"SELECT COUNT(*) FROM mem_recharge_record r
INNER JOIN `pos_computer` c ON r.`terminal_id` = c.`pos_computer_id`
WHERE r.status_code=1 
AND r.recharge_status>0 AND r.recharge_status IN (1,3)";

            int cnt = TryConvertUtil.ToInt(DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(sql));

            return cnt > 0;
        }


        /// <summary>
        /// Failed and PreRecharge both map to the same failure text, Successed maps to success, and
        /// Unknown or any unlisted value maps to unknown.
        /// </summary>
        public static string GetRechargeStatusDescription(int status)
        {
            switch (status)
            {
                case (int)RechargeStatus.Failed://充值订单失败
                    return "失败";
                    
                case (int)RechargeStatus.PreRecharge://已提交充值请求，待充值成功回调
                    return "失败";
               
                case (int)RechargeStatus.Successed://已充值成功收到回调
                    return "成功";
                    
                case (int)RechargeStatus.Unknown: //未提交充值订单
                default:
                    return "未知";
                    
            }
        }

        /// <summary>
        /// 判断是否已成功储值支付
        /// </summary>
        public bool ExistsStorePay(long consumptionId)
        {
            // Counts stored-value records (is_stored = 1) of the consumption with recharge_status
            // 2; any count above zero returns true.
            string sql = string.Format("SELECT COUNT(*) FROM mem_recharge_record WHERE consumption_id={0} AND is_stored=1 AND recharge_status=2", consumptionId);
            
            int cnt = TryConvertUtil.ToInt(DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(sql));

            return cnt > 0;
        }
    }
}
