/*
 * Reads and writes pre-consumption rows and their payment and dish mappings through a lazily
 * created shared instance. Lookups filter on status_code 1. They either map rows with the generic
 * repository or, for the list view, read columns by name from a DataTable into view models. The
 * list query joins each pre-consumption to its consumption and to the comma-joined dining table
 * IDs of that consumption's orders. The mapping lookups take a list of IDs and join them into an
 * IN clause.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class PreConsumptionBiz : BaseBiz
    {
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static object obj = new object();

        private static PreConsumptionBiz _instance = null;

        private PreConsumptionBiz()
        {
        }
        public static PreConsumptionBiz Instance
        {
            get                                                                                                                                                 
            {
                // The outer test avoids the lock once the instance exists, and the inner test
                // stops a second creation when two threads race past the outer one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new PreConsumptionBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 获取等候中的预结单号或已付款的预结单号（不包括已转消费账单的预结单）
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<PreConsumptionInfo> GetByConsumptionIdAndStatus(long consumptionId, PreConsumptionStatus status)
        {
            string sql = $"SELECT * FROM pre_consumption WHERE consumption_id={consumptionId} AND pre_status={(int)status} AND status_code=1";

            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            // Returns an empty list instead of null when nothing matches, so callers can iterate
            // the result directly.
            if (table == null || table.Rows.Count == 0)
            {
                return new List<PreConsumptionInfo>();
            }
            return GetRepository<PreConsumptionInfo>().ListModel(table);
        }

        /// <summary>
        /// 获取等候中的预结单号或已付款的预结单号（consumptionId=0时，显示所有）
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public List<PreConsumptionViewModel> GetPreConsumptionList(long consumptionId, PreConsumptionStatus status)
        {
            // With consumptionId 0 or less the consumption filter is left out, so every
            // pre-consumption with the given status is listed. For example, 0 lists all of them,
            // and 1234 adds AND c.consumption_id=1234. GROUP_CONCAT gives one row per consumption,
            // so each pre-consumption appears once with its table IDs joined by commas. A
            // consumption with no dining_order rows is dropped by the inner join.
            string sql = $@"SELECT
pc.pre_consumption_id,
pc.created_on,
pc.created_by,
t1.table_ids,
pc.serial_number,
pc.dish_amount
FROM 
`pre_consumption` pc
INNER JOIN consumption c ON pc.consumption_id = c.consumption_id
INNER JOIN 
(
SELECT GROUP_CONCAT(dining_table_id) AS table_ids,consumption_id FROM dining_order o
GROUP BY o.consumption_id
) AS t1 ON c.consumption_id = t1.consumption_id
WHERE pc.pre_status = {(int)status} AND pc.status_code = 1 {(consumptionId > 0 ? " AND c.consumption_id=" + consumptionId.ToString() : "")}
ORDER BY created_on DESC";

            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql);

            List<PreConsumptionViewModel> list = new List<PreConsumptionViewModel>();
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    // dish_amount and pre_consumption_id fall back to 0 when they can't be
                    // converted. The serial and the table list are taken as text.
                    list.Add(new PreConsumptionViewModel
                    {
                        Amount = TryConvertUtil.ToDecimal(row["dish_amount"], 0),
                        CreatedBy = TryConvertUtil.ToInt(row["created_by"]),
                        CreatedOn = TryConvertUtil.ToDateTime(row["created_on"]),
                        PreConsumptionId = TryConvertUtil.ToLong(row["pre_consumption_id"], 0),
                        Serial = row["serial_number"].ToString(),
                        TableId = row["table_ids"].ToString(),
                    });
                }
            }
            return list;
        }

        public List<PreConsumptionInfo> GetByConsumptionId(long consumptionId)
        {
            string sql = $"SELECT * FROM pre_consumption WHERE consumption_id={consumptionId} AND status_code=1";

            return GetRepository<PreConsumptionInfo>().ListModelBySql(sql);
        }
        
        public void Create(PreConsumptionInfo info)
        {
            GetRepository<PreConsumptionInfo>().Create(info);
        }

        public void Create(PreConsumptionPayMappingInfo info)
        {
            GetRepository<PreConsumptionPayMappingInfo>().Create(info);
        }

        public void Update(PreConsumptionInfo info)
        {
            GetRepository<PreConsumptionInfo>().Update(info);
        }

        public PreConsumptionInfo GetById(long preConsumptionId)
        {
            return GetRepository<PreConsumptionInfo>().GetModel(preConsumptionId);
        }

        public void Update(PreConsumptionInfo info, string strCollects)
        {
            GetRepository<PreConsumptionInfo>().Update(info, strCollects);
        }

        /// <summary>
        /// 获取预结单支付方式
        /// </summary>
        /// <param name="preConsumptionIds"></param>
        /// <returns></returns>
        public List<PreConsumptionPayMappingInfo> GetPayMapping(List<long> preConsumptionIds)
        {
            // Joins to consumption_payment, so a mapping is returned only while both it and its
            // payment have status_code 1. The IDs are joined straight into the IN clause, so the
            // list must hold at least one ID.
            string sql = "SELECT * FROM pre_consumption_pay_mapping m\r\n" +
                "INNER JOIN consumption_payment p ON m.payment_id = p.payment_id \r\n" +
                "WHERE pre_consumption_id in (" + string.Join(",", preConsumptionIds) + ") " +
                "AND m.status_code = 1 AND p.status_code=1";
            return GetRepository<PreConsumptionPayMappingInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 是否有已收款的预结单需要转消费账单
        /// </summary>
        /// <returns></returns>
        public bool HasWinPayToOrder()
        {
            // Only consumptions with consumption_status below 99 and pre-consumptions with
            // pre_status 1 count. LIMIT 1 returns at most one ID, which ExecuteScalar reads, and a
            // positive ID gives true.
            string sql = @"SELECT
pc.pre_consumption_id
FROM `pre_consumption` pc
INNER JOIN consumption c ON pc.consumption_id = c.consumption_id
WHERE c.consumption_status < 99 AND pc.pre_status = 1 AND pc.status_code = 1 LIMIT 1;";
            return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql)) > 0;
        }

        /// <summary>
        /// 获取预结单菜品支付映射
        /// </summary>
        /// <param name="preConsumptionIds"></param>
        /// <returns></returns>
        public List<PreConsumptionDishMappingInfo> GetDishMapping(List<long> preConsumptionIds)
        {
            // As in GetPayMapping, the IDs go straight into the IN clause, so the list must not be
            // empty.
            string sql = "SELECT * FROM pre_consumption_dish_mapping WHERE pre_consumption_id in (" + string.Join(",", preConsumptionIds) +") AND status_code = 1";
            return GetRepository<PreConsumptionDishMappingInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 创建预结单菜品映射
        /// </summary>
        /// <param name="dishMappings"></param>
        public void CreateDishMapping(List<PreConsumptionDishMappingInfo> dishMappings)
        {
            // A null or empty list is skipped, so no batch insert is sent with nothing to write.
            if (dishMappings != null && dishMappings.Count > 0)
            {
                GetRepository<PreConsumptionDishMappingInfo>().CreateBatch(dishMappings);
            }
        }
    }
}
