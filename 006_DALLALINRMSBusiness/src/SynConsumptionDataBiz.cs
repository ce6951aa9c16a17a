/*
 * Queues consumptions for synchronisation: each consumption gets one row in syn_consumption_data,
 * and its consumption row gets sync_status 127. Any existing queue rows for the same consumptions
 * are deleted first, so each consumption ends up with a single fresh queue row. Every queue row
 * gets a new snowflake ID. The inserts and updates are sent together as one multi-statement batch.
 */
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Text;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class SynConsumptionDataBiz : BaseBiz
    {
        private static object obj = new object();

        /// <summary>
        /// Shared instance, created on first use under the lock obj with the same double check as
        /// the other business classes.
        /// </summary>
        private static SynConsumptionDataBiz _instance = null;

        private SynConsumptionDataBiz()
        {
        }
        public static SynConsumptionDataBiz Instance
        {
            get                                                                                                                                                 
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new SynConsumptionDataBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Single-ID form: it removes any earlier queue row, then inserts and updates in one batch.
        /// Unlike the list form, it leaves consumption_history untouched.
        /// </summary>
        public void Create(long consumptionId)
        {
            Delete(new List<long>() { consumptionId });

            string sql = string.Format("INSERT INTO syn_consumption_data(syn_consumption_data_id,consumption_id, created_on) VALUES('{0}','{1}', NOW()); ",
                SnowFlakeUtil.GetId(), consumptionId);
            sql += string.Format("UPDATE consumption SET sync_status=127 WHERE consumption_id='{0}';", consumptionId);

            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        public void Create(List<long> consumptionIds)
        {
            // A null or empty list returns at once, before any delete or insert.
            if (consumptionIds == null || consumptionIds.Count == 0)
            {
                return;
            }

            Delete(consumptionIds);

            StringBuilder builder = new StringBuilder();
            foreach (long consumptionId in consumptionIds)
            {
                builder.Append(string.Format("INSERT INTO syn_consumption_data(syn_consumption_data_id,consumption_id, created_on) VALUES('{0}','{1}', NOW()); ",
                        SnowFlakeUtil.GetId(), consumptionId));
            }

            if (builder.Length > 0)
            {
                // The same IDs get sync_status 127 in both consumption and consumption_history, in
                // the same batch as the inserts.
                builder.Append("UPDATE consumption SET sync_status=127 WHERE consumption_id IN(" + string.Join(",", consumptionIds) + ");");
                builder.Append("UPDATE consumption_history SET sync_status=127 WHERE consumption_id IN(" + string.Join(",", consumptionIds) + ");");
                DbUtil.DataManager.IData.ExecuteNonQuery(builder.ToString());
            }
        }

        /// <summary>
        /// Reads the IDs of existing queue rows for these consumptions and deletes them with one
        /// DELETE statement per row, all sent in one batch. Nothing is sent when no rows exist.
        /// </summary>
        private void Delete(List<long> consumptionIds)
        {
            if (consumptionIds == null || consumptionIds.Count == 0)
            {
                return;
            }

            string sql = string.Format("SELECT syn_consumption_data_id FROM syn_consumption_data WHERE consumption_id IN({0});", string.Join(",", consumptionIds));
            var existsTable = DbUtil.DataManager.IData.ExecuteDataTable(sql);

            StringBuilder builder = new StringBuilder();
            foreach (System.Data.DataRow row in existsTable.Rows)
            {
                builder.AppendFormat("DELETE FROM syn_consumption_data WHERE syn_consumption_data_id={0};", row[0].ToString());
            }
            if (builder.Length > 0)
            {
                DbUtil.DataManager.IData.ExecuteNonQuery(builder.ToString());
            }
        }
    }
}
