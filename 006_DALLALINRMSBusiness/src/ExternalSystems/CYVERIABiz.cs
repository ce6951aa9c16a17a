/*
 * Gathers data for bills with consumption_status 99 that have no row yet in
 * consumption_external_sys_map under the flag 'CYVERIA', and writes those map rows. The methods
 * support a flow where FindNeedSyncConsumption returns a batch of bill ids, the per-bill methods
 * return header, dish, member and payment rows as DataTables, and AddConsumptionExternalMap
 * records a bill so later batches leave it out. Every method builds its own SQL and runs it
 * through DataManager.IData; the class keeps no state besides its singleton.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.ExternalSystems
{
    /// <summary>
    /// 外部系统数据上传业务
    /// </summary>
    public class CYVERIABiz: BaseBiz
    {
        private static object obj = new object();
        private static CYVERIABiz _instance = null;
        /// <summary>
        /// Double-checked locking gives one shared instance; the second null test inside the lock
        /// stops two threads from each creating one.
        /// </summary>
        public static CYVERIABiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new CYVERIABiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The private constructor makes Instance the only way to get an object.
        /// </summary>
        private CYVERIABiz(){}
      

        /// <summary>
        /// 获取待上传的消费账单
        /// </summary>
        /// <returns></returns>
        public List<long> FindNeedSyncConsumption()
        {
            // Bills already recorded in the map under the CYVERIA flag are skipped, so each
            // settled bill is picked up until a map row is written for it; at most 50 are returned
            // per call.
            string sql = @"SELECT c.consumption_id FROM consumption c 
                        LEFT JOIN consumption_external_sys_map sm ON c.consumption_id=sm.consumption_id AND external_flag='CYVERIA'
                        WHERE c.consumption_status=99 AND c.status_code=1 AND sm.consumption_id IS NULL LIMIT 50";

            // A null or empty result gives an empty list, not null, so callers can iterate without
            // a check.
            DataTable dt = DataManager.IData.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.AsEnumerable().Select(x => TryConvertUtil.ToLong(x["consumption_id"])).ToList();
            }
            return new List<long>();
        }

        /// <summary>
        /// 获取待上传账单菜品列表
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public DataTable FindConsumptionDishList(long consumptionId)
        {
            // Only active dish lines of active orders of the bill are returned; the inner join to
            // dish_portions also drops lines whose portion row is missing.
            string sql = string.Format(@"SELECT 
                        od.dish_id,od.dish_name,od.dish_sale_amount,od.dish_property,p.dish_portions_name
                        FROM order_dish od
                        INNER JOIN dining_order o ON od.dining_order_id=o.order_id
                        INNER JOIN dish_portions p ON od.dish_portions_id=p.dish_portions_id
                        WHERE od.status_code=1 AND o.status_code=1 AND o.consumption_id={0}", consumptionId);
            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取待上传账单会员列表
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public DataTable FindConsumptionMemberList(long consumptionId)
        {
            //ID，会员名，手机号，卡号，类型名称
            string sql = string.Format(@"SELECT distinct
                        member_card_id,
                        member_name,
                        member_phone,
                        member_card_no,
                        card_type_name
                        FROM `consumption_member_trade` 
                        WHERE consumption_id={0} AND status_code=1", consumptionId);
            // DISTINCT merges the rows of a member with several trades on the bill, as long as all
            // five columns are identical.
            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取账单支付信息
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public DataTable FindConsumptionPayment(long consumptionId)
        {
            //支付编号、类型、名称、支付金额
            string sql = string.Format(@"SELECT  
                        p.payment_pattern_id,
                        p.payment_pattern_type,
                        p.payment_pattern_name,
                        cp.actually_pay_money
                        FROM consumption_payment cp 
                        LEFT JOIN `payment_pattern` p ON cp.payment_type_id=p.payment_pattern_id
                        WHERE cp.consumption_id={0} and cp.status_code=1", consumptionId);
            // The LEFT JOIN keeps payments whose type has no payment_pattern row, with the three
            // pattern columns null.
            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 根据账单Id获取账单数据
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public DataTable FindConsumption(long consumptionId)
        {
            string sql = string.Format(@"SELECT 
                        consumption_id,
                        serial_number,
                        order_property,
                        consumption_status,
                        created_on,
                        bill_date,
                        need_pay_amount,
                        consumption_amount,
                        need_pay_amount,
                        preferential_amount
                        FROM consumption 
                        WHERE consumption_id={0} AND status_code=1", consumptionId);
            // Returns an empty table when the bill doesn't exist or its status_code is not 1.
            return DataManager.IData.ExecuteDataTable(sql);
        }
        /// <summary>
        /// 判断账单是否已经添加到外部系统数据推送表
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <param name="externalFlag"></param>
        /// <returns></returns>
        public bool IsExistsConsumptionExternalMap(long consumptionId, string externalFlag)
        {
            // The flag goes in as a parameter while the numeric id is formatted into the SQL text.
            string sql = string.Format(@"SELECT 1 FROM consumption_external_sys_map WHERE consumption_id={0} AND external_flag=@external_flag", consumptionId);
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@external_flag", externalFlag);
            // True only when the scalar converts to 1, that is when a map row for this bill and
            // flag exists.
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql, pc)) == 1;
        }

        /// <summary>
        /// 添加账单到外部系统数据推送表
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public void AddConsumptionExternalMap(long consumptionId, string externalFlag)
        {
            // A new GUID string is the map_id for each insert.
            string id = Guid.NewGuid().ToString();
            // No existence check is made here, so calling twice for the same bill and flag stores
            // two rows unless the caller first checks IsExistsConsumptionExternalMap.
            string sql = string.Format(@"INSERT INTO consumption_external_sys_map(map_id,consumption_id,external_flag)VALUES('{0}','{1}',@external_flag)", id, consumptionId);
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@external_flag", externalFlag);
            DataManager.IData.ExecuteNonQuery(sql, pc);
        }
    }
}
