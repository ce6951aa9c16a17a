/*
 * Provides data access for member credit-pay records, their payment rows, online-pay rows and
 * online-pay refund rows, all through one lazily created shared instance. Most methods hand an
 * entity to the generic repository from BaseBiz, while the lookups build SQL text and keep the
 * first or only matching row. GetByMemberId works as get-or-create: when no open record matches,
 * it fills in a fresh one with the current shop organisation and staff member and inserts it, so
 * callers always get a record back. Payment rows are removed by setting their status code to 0,
 * and the status_code=1 filters in the lookups then skip them.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class CreditPayBiz : BaseBiz
    {
        /// <summary>
        /// Created on the first read of Instance, and then shared. The lock object obj is declared
        /// at the end of the class.
        /// </summary>
        private static CreditPayBiz _instance;
        public static CreditPayBiz Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new CreditPayBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the object.
        /// </summary>
        private CreditPayBiz()
        {
        }

        public MemCreditPayRecordInfo GetById(int recordId)
        {
            return this.GetRepository<MemCreditPayRecordInfo>().GetModel(recordId);
        }

        /// <summary>
        /// Looks for this member's record of the given bill type whose bill_status and status_code
        /// are both 1, and FirstOrDefault keeps one if several match. If none is found, or the
        /// row's RecordId is 0 or less, a new record is built and inserted, so the result is never
        /// null.
        /// </summary>
        public MemCreditPayRecordInfo GetByMemberId(int memberId,int creditType)
        {
            string sql = string.Format("SELECT * FROM mem_credit_pay_record WHERE member_id='{0}' AND bill_type={1} and bill_status=1 and status_code=1",
               memberId, creditType);

            var record = this.GetRepository<MemCreditPayRecordInfo>().ListModelBySql(sql).FirstOrDefault();
            if (record == null || record.RecordId <= 0)
            {
                record = new MemCreditPayRecordInfo();
                // A new GUID string gives each created record its own serial number.
                record.SerialNumber = Guid.NewGuid().ToString();
                record.BillStatus = 1;
                record.MemberId = memberId;
                record.BillType = creditType;
                record.CreatedOrg = ShopConfig.Instance.ShopOrg;
                record.CreatedOn = RMSDateTime.Now;
                // Creator and modifier are both the current staff member, read from
                // ServiceContext.Current.User, so a current user is expected in the service
                // context.
                record.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                record.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
                record.ModifiedOn = RMSDateTime.Now;
                record.StatusCode = 1;
                // Inserted at once, so the returned record is already stored.
                this.Add(record);
            }
            return record;
        }

        public void Add(MemCreditPayRecordInfo info)
        {
            this.GetRepository<MemCreditPayRecordInfo>().Create(info);
        }

        /// <summary>
        /// An empty or whitespace fields string writes every column. Otherwise only the
        /// comma-separated properties named are written, as UdpateJHFPayInfo does with three names.
        /// </summary>
        public void Update(MemCreditPayRecordInfo info, string fields)
        {
            if (string.IsNullOrWhiteSpace(fields))
            {
                this.GetRepository<MemCreditPayRecordInfo>().Update(info);
            }
            else
            {
                this.GetRepository<MemCreditPayRecordInfo>().Update(info, fields);
            }
        }
        /// <summary>
        /// Same effect as the field-list overload with an empty list: every column is written.
        /// </summary>
        public void Update(MemCreditPayRecordInfo info)
        {
            this.GetRepository<MemCreditPayRecordInfo>().Update(info);
        }

        public MemCreditPayRecordPaymentInfo GetCreditPayRecordPaymentById(int paymentId)
        {
            string sql = string.Format("SELECT * FROM mem_credit_pay_record_payment WHERE payment_id='{0}'", paymentId);
            return this.GetRepository<MemCreditPayRecordPaymentInfo>().ListModelBySql(sql).FirstOrDefault();
        }
        /// <summary>
        /// Returns only this credit-pay record's rows with status_code 1, so rows passed through
        /// Del drop out of the list.
        /// </summary>
        public List<MemCreditPayRecordPaymentInfo> GetCreditPayRecordPayment(int creditPayRecordId)
        {
            string sql = string.Format("SELECT * FROM mem_credit_pay_record_payment WHERE credit_pay_record_id='{0}' and status_code=1"
                , creditPayRecordId);
            return this.GetRepository<MemCreditPayRecordPaymentInfo>().ListModelBySql(sql);
        }

        public void Add(MemCreditPayRecordPaymentInfo info)
        {
            this.GetRepository<MemCreditPayRecordPaymentInfo>().Create(info);

        }

        public void Update(MemCreditPayRecordPaymentInfo info, string fields)
        {
            if (string.IsNullOrWhiteSpace(fields))
            {
                this.GetRepository<MemCreditPayRecordPaymentInfo>().Update(info);
            }
            else
            {
                this.GetRepository<MemCreditPayRecordPaymentInfo>().Update(info, fields);
            }
        }
        public void Update(MemCreditPayRecordPaymentInfo info)
        {
            this.GetRepository<MemCreditPayRecordPaymentInfo>().Update(info);
        }

        /// <summary>
        /// Soft delete. A null argument does nothing. Otherwise the row stays in the table with
        /// StatusCode 0, and the current staff member and time are recorded as its last change.
        /// </summary>
        public void Del(MemCreditPayRecordPaymentInfo info)
        {
            if (info == null)
            {
                return;
            }
            info.StatusCode = 0;
            info.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            info.ModifiedOn = RMSDateTime.Now;
            CreditPayBiz.Instance.Update(info);
            this.GetRepository<MemCreditPayRecordPaymentInfo>().Update(info);
        }

        public void Add(MemCreditOnlinePayInfo info)
        {
            this.GetRepository<MemCreditOnlinePayInfo>().Create(info);
        }
        public void Update(MemCreditOnlinePayInfo info)
        {
            this.GetRepository<MemCreditOnlinePayInfo>().Update(info);
        }
        public void Update(MemCreditOnlinePayInfo info,string fields)
        {
            if (string.IsNullOrWhiteSpace(fields))
            {
                this.GetRepository<MemCreditOnlinePayInfo>().Update(info);
            }
            else
            {
                this.GetRepository<MemCreditOnlinePayInfo>().Update(info,fields);
            }
        }


        /// <summary>
        /// 获取一个记录来更新
        /// </summary>
        /// <param name="memCreditOnlinePayId"></param>
        /// <returns></returns>
        public MemCreditOnlinePayInfo GetByIdForUpdate(int memCreditOnlinePayId)
        {
            // FOR UPDATE makes MySQL lock the selected row until the surrounding transaction ends,
            // so a concurrent caller waits instead of reading and changing the same row. The lock
            // only lasts beyond this statement when the call runs inside a transaction.
            string sql = string.Format("SELECT * FROM mem_credit_online_pay WHERE mem_credit_online_pay_id={0} FOR UPDATE"
                , memCreditOnlinePayId);
            DataTable dt = DataManager.IData.ExecuteDataTable(sql);
            // Exactly one row must come back. Zero rows or several rows give null.
            if (dt != null && dt.Rows.Count == 1)
            {
                return this.GetRepository<MemCreditOnlinePayInfo>().GetModel(dt.Rows[0]);
            }
            return null;
        }

        public MemCreditOnlinePayInfo GetOnlinePay(int memCreditOnlinePayId)
        {
            // Same lookup as GetByIdForUpdate but without FOR UPDATE, so no row lock is taken.
            string sql = string.Format("SELECT * FROM mem_credit_online_pay WHERE mem_credit_online_pay_id={0}"
                , memCreditOnlinePayId);
            DataTable dt = DataManager.IData.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count == 1)
            {
                return this.GetRepository<MemCreditOnlinePayInfo>().GetModel(dt.Rows[0]);
            }
            return null;
        }

        public MemCreditOnlinePayInfo GetOnlinePayByPayment(int paymentId,string paySerial)
        {
            // Both the payment ID and the serial must match. The serial is escaped before it goes
            // between quotes, and a null serial becomes an empty string.
            string sql = string.Format("SELECT * FROM mem_credit_online_pay WHERE payment_id={0} and pay_serial_num='{1}'"
                , paymentId, MySql.Data.MySqlClient.MySqlHelper.EscapeString(paySerial ?? string.Empty));
            DataTable dt = DataManager.IData.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count == 1)
            {
                return this.GetRepository<MemCreditOnlinePayInfo>().GetModel(dt.Rows[0]);
            }
            return null;
        }

        public MemCreditOnlinePayRefundInfo CreateRefundInfo(int memCreditOnlinePayId,int createBy,int terminalId,decimal refundMoney)
        {
            // Inserts a refund row in the Start state with no trade number or error yet and a
            // fresh 32-character hyphen-free GUID (format "N") as RefundTradeNo, then returns the
            // inserted object.
            MemCreditOnlinePayRefundInfo info=new MemCreditOnlinePayRefundInfo
            {
                MemCreditOnlinePayId = memCreditOnlinePayId,
                CreatedBy = createBy,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                RefundId = 0,
                RefundMoney = refundMoney,
                RefundStatus = (int)RefundStatus.Start,
                RefundTradeNo = Guid.NewGuid().ToString("N"),
                StatusCode = 1,
                TerminalId = terminalId,
                TradeNo = string.Empty,
                TradeTime = RMSDateTime.Now
            };
            this.GetRepository<MemCreditOnlinePayRefundInfo>().Create(info);
            return info;
        }
        public void UpdateRefundStatus(int refundId,RefundStatus status,string outTradeId,string errMsg="")
        {
            // Builds a bare object holding only the key and three status values, and writes only
            // the four named properties, so RefundMoney and the other stored columns keep their
            // values.
            MemCreditOnlinePayRefundInfo info = new MemCreditOnlinePayRefundInfo
            {
                RefundId = refundId,
                RefundStatus = (int)status,
                ErrMsg = errMsg,
                TradeNo = outTradeId
            };
            this.GetRepository<MemCreditOnlinePayRefundInfo>().Update(info, "RefundId,RefundStatus,ErrMsg,TradeNo");
        }

        public void UdpateJHFPayInfo(MemCreditOnlinePayInfo info,string jhfMerchantCode,string jhfAsesKey,string jhfPrivateKey)
        {
            // Copies the three Jhf values onto the caller's object and then writes only those
            // three columns through the field-list Update.
            info.JhfMerchantCode = jhfMerchantCode;
            info.JhfAesKey = jhfAsesKey;
            info.JhfPrivateKey = jhfPrivateKey;
            this.Update(info, "JhfMerchantCode,JhfAesKey,JhfPrivateKey"); 
        }
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        static readonly object obj=new Object();
    }
}
