/*
 * Manages online recharge payment records and their refund records through the generic repository
 * that BaseBiz provides, behind a lazily created singleton. GetById and GetByRechargeId read
 * through the repository. GetByIdForUpdate runs a raw SELECT ... FOR UPDATE, which locks the row
 * until the surrounding database transaction ends. Update clears SyncStatus before a full save.
 * UdpateJHFPayInfo and UpdateRefundStatus write only the columns they name. CreateRefundInfo
 * inserts a refund row in status 1 and returns it, and UpdateRefundStatus later changes that row
 * by its RefundId.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Data;

namespace DALLALIN.RMS.Business
{
    public class MemRechargeOnlinePayBiz : BaseBiz
    {
        /// <summary>
        /// Lock object that guards the first creation of _instance.
        /// </summary>
        private static object obj = new object();
        private static MemRechargeOnlinePayBiz _instance = null;

        private MemRechargeOnlinePayBiz()
        {

        }

        /// <summary>
        /// 单例
        /// </summary>
        public static MemRechargeOnlinePayBiz Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building an
                // instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new MemRechargeOnlinePayBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 根据Id获取充值支付链接
        /// </summary>
        /// <param name="memRechargeOnlinePayId"></param>
        /// <returns></returns>
        public MemRechargeOnlinePayInfo GetById(long memRechargeOnlinePayId)
        {
            return GetRepository<MemRechargeOnlinePayInfo>().GetModel(memRechargeOnlinePayId);
        }
        /// <summary>
        /// 根据ID加锁获取实体
        /// </summary>
        /// <param name="memRechargeOnlinePayId"></param>
        /// <returns></returns>
        public MemRechargeOnlinePayInfo GetByIdForUpdate(long memRechargeOnlinePayId)
        {
            // The id is a long, so it is formatted straight into the SQL as a number.
            string sql = string.Format("SELECT * FROM mem_recharge_online_pay WHERE mem_recharge_online_pay_id={0} FOR UPDATE", memRechargeOnlinePayId);
            DataTable dt = Infrastructure.DbUtil.DataManager.IData.ExecuteDataTable(sql);
            // Returns null both when no row matches and when more than one row comes back.
            if (dt != null && dt.Rows.Count == 1)
            {
                return GetRepository<MemRechargeOnlinePayInfo>().GetModel(dt.Rows[0]);
            }
            return null;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="info"></param>
        public void Add(MemRechargeOnlinePayInfo info)
        {
            GetRepository<MemRechargeOnlinePayInfo>().Create(info);
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="info"></param>
        public void Update(MemRechargeOnlinePayInfo info)
        {
            // Every full update sets SyncStatus to 0, overwriting whatever value the caller left
            // on the object.
            info.SyncStatus = 0;
            GetRepository<MemRechargeOnlinePayInfo>().Update(info);
        }
        /// <summary>
        /// 根据充值记录id 获取
        /// </summary>
        /// <param name="rechargeId"></param>
        /// <returns></returns>
        public MemRechargeOnlinePayInfo GetByRechargeId(int rechargeId)
        {
            ConditionCollection cond = new ConditionCollection();
            // Only rows with status_code 1 that belong to the given recharge record are matched.
            cond.Add(new Condition("status_code", 1));
            cond.Add(new Condition("mem_recharge_record_id", rechargeId));
            return GetRepository<MemRechargeOnlinePayInfo>().GetModel(cond);
        }
 
        /// <summary>
        /// Inserts a new refund in RefundStatus 1 and StatusCode 1. RefundId comes from
        /// SnowFlakeUtil and RefundTradeNo is a GUID in "N" format (32 hex digits, no dashes).
        /// TradeNo stays empty until UpdateRefundStatus fills it. The inserted object is returned
        /// so the caller has the RefundId.
        /// </summary>
        public MemRechargeOnlinePayRefundInfo CreateRefundInfo(long memRechargeOnlinePayId, int createBy, int terminalId, decimal refundMoney)
        {
            MemRechargeOnlinePayRefundInfo refundInfo = new MemRechargeOnlinePayRefundInfo()
            {
                MemRechargeOnlinePayId = memRechargeOnlinePayId,
                CreatedBy = createBy,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                RefundId = SnowFlakeUtil.GetId(),
                RefundMoney = refundMoney,
                RefundStatus = 1,
                RefundTradeNo = Guid.NewGuid().ToString("N"),
                StatusCode = 1,
                TerminalId = terminalId,
                TradeNo = string.Empty,
                TradeTime = RMSDateTime.Now
            };
            GetRepository<MemRechargeOnlinePayRefundInfo>().Create(refundInfo);
            return refundInfo;
        }
        /// <summary>
        /// Partial update keyed by RefundId: only the four listed columns are written, so the
        /// default values on the other properties of this new object are never saved. errMsg falls
        /// back to an empty string.
        /// </summary>
        public void UpdateRefundStatus(long refundId, RefundStatus status, string outTradeId, string errMsg = "")
        {
            MemRechargeOnlinePayRefundInfo refundInfo = new MemRechargeOnlinePayRefundInfo()
            {
                RefundId = refundId,
                RefundStatus = (int)status,
                ErrMsg = errMsg,
                TradeNo = outTradeId
            };
            GetRepository<MemRechargeOnlinePayRefundInfo>().Update(refundInfo, "RefundId,RefundStatus,ErrMsg,TradeNo");
        }

        /// <summary>
        /// 存储杰和付支付数据（必须与杰和付接口交互后，杰和付返回数据保存到该方法）
        /// </summary>
        /// <param name="info"></param>
        /// <param name="jhfMerchantCode"></param>
        /// <param name="jhfAsesKey"></param>
        /// <param name="jhfPrivateKey"></param>
        public void UdpateJHFPayInfo(MemRechargeOnlinePayInfo info, string jhfMerchantCode,string jhfAsesKey,string jhfPrivateKey)
        {
            // The values are also set on the caller's object, so it matches the row after the
            // three-column update.
            info.JhfMerchantCode = jhfMerchantCode;
            info.JhfAesKey = jhfAsesKey;
            info.JhfPrivateKey = jhfPrivateKey;
            GetRepository<MemRechargeOnlinePayInfo>().Update(info, "JhfMerchantCode,JhfAesKey,JhfPrivateKey");
        }

    }
}
