/*
 * Manages the links between bill payments and tickets in consumption_payment_ticket_mapping,
 * through a single lazily created instance. Links are added one at a time, and are read and
 * counted only while status_code is 1. They are removed by setting status_code to 0, the same soft
 * delete that ConsumptionPaymentBiz.DeleteByPaymentId applies to a payment's mappings.
 */
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public class ConsumptionPaymentTicketMappingBiz : BaseBiz
    {
        #region [ Property & Contructor ]
        private ConsumptionPaymentTicketMappingBiz() { }
        private static ConsumptionPaymentTicketMappingBiz _instance;
        private static object _lock = new object();

        public static ConsumptionPaymentTicketMappingBiz Instance
        {
            get 
            {
                // Double-checked lock, so concurrent first calls still create only one instance.
                if ( _instance == null )
                {
                    lock ( _lock )
                    {
                        if ( _instance == null )
                        {
                            _instance = new ConsumptionPaymentTicketMappingBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region [ Create Method ]

        /// <summary>
        /// 付款的小票关系表增加
        /// </summary>
        /// <returns></returns>
        public void AddMappings(ConsumptionPaymentTicketMappingInfo map)
        {
            // Stores the given link as passed; no duplicate check is made against existing links
            // for the same payment or ticket.
            GetRepository<ConsumptionPaymentTicketMappingInfo>().Create(map);
        }

        #endregion

        #region [ Retrieve ]
        /// <summary>
        /// 获取付款方式的小票关联记录
        /// </summary>
        /// <param name="paymentId">付款方式ID</param>
        /// <returns></returns>
        public List<ConsumptionPaymentTicketMappingInfo> GetListByPaymentId(long paymentId)
        {
            // Returns only active links, so rows soft-deleted by DeleteMapping or
            // DeleteByPaymentId are left out.
            string sql = string.Format("SELECT * FROM consumption_payment_ticket_mapping WHERE payment_id={0} AND status_code=1", paymentId);
            return GetRepository<ConsumptionPaymentTicketMappingInfo>().ListModelBySql(sql);
        }
        #endregion

        #region [ Delete ]
        /// <summary>
        /// 删除付款方式与小票的关系
        /// </summary>
        public void DeleteMapping(long paymentId)
        {
            // Marks every link of the payment inactive without touching the payment row itself,
            // unlike DeleteByPaymentId.
            string delSql = @"UPDATE consumption_payment_ticket_mapping  SET status_code = 0 WHERE payment_id = '{0}'";
            delSql = string.Format(delSql, paymentId);
            DataManager.IData.ExecuteNonQuery(delSql);
        }

        #endregion

        #region [ Customize Method ]

        public bool ExistsTicketPay(int ticketId)
        {
            string sql = string.Format("SELECT COUNT(*) FROM consumption_payment_ticket_mapping  WHERE ticket_id = '{0}' AND status_code = 1", ticketId);
            // ToInt is given 0 as its fallback, so a scalar that cannot be read as a number
            // reports false. Any active link for the ticket gives true.
            return DataManager.IData.ExecuteScalar(sql).ToInt(0) > 0;
        }

        #endregion
    }
}
