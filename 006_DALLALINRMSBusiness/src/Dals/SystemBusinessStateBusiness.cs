/*
 * Reads and writes key/value rows in the pos_system_business_state table, with each key being the
 * name of a BusinessStateKey enum member. Writes go through CreateOrUpdate, single reads use a
 * scalar query, and batch reads load a DataTable into a dictionary. UpdateTakeNumberNotify wraps a
 * write in a transaction that takes a business lock before writing the value.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Dals
{
    /// <summary>
    /// 系统业务状态
    /// </summary>
    public class SystemBusinessStateBusiness : BaseBusiness
    {
        public SystemBusinessStateBusiness()
        {

        }

        /// <summary>
        /// Binds this instance to a client supplied by the caller, so its queries run on that
        /// client.
        /// </summary>
        public SystemBusinessStateBusiness(SqlSugarClient db)
        {
            this.SetDbClient(db);
        }


        /// <summary>
        /// 更新状态值
        /// </summary>
        /// <param name="key">状态键</param>
        /// <param name="value">值</param>
        public void UpdateValue(BusinessStateKey key, string value)
        {
            // The enum member name becomes the stored key, e.g. TakeNumberTerminal is stored as
            // the string "TakeNumberTerminal".
            PosSystemBusinessStateInfo info = new PosSystemBusinessStateInfo() { StateKey = key.ToString(), StateValue = value };
            this.CreateOrUpdate(info);
        }

        /// <summary>
        /// 获取状态值
        /// </summary>
        public string GetValue(BusinessStateKey key)
        {
            string sql = "SELECT `state_value` FROM pos_system_business_state WHERE `state_key` ='" + key.ToString() + "'";
            // When no row matches, the fallback makes the result an empty string.
            return TryConvertUtil.ToString(AdoGetScalar(sql), string.Empty);
        }

        /// <summary>
        /// 获取状态值
        /// </summary>
        /// <param name="keys">状态键</param>
        public async Task<Dictionary<string, string>> GetValues(params BusinessStateKey[] keys)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Null or empty keys skip the query, and the method returns an empty dictionary.
            if (keys != null && keys.Length > 0)
            {
                //string[] 包含引号
                string[] keyArray = keys.Select(x => "'" + x.ToString() + "'").ToList().ToArray();

                // Each name is quoted, so two keys produce IN('A','B').
                string sql = "SELECT `state_key`,`state_value` FROM pos_system_business_state WHERE `state_key` IN(" + string.Join(",", keyArray) + ")";
                DataTable dt = await AdoGetDataTableAsync(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        // Keys with no row are absent from the result, and Add throws if the same
                        // key is returned twice.
                        result.Add(dataRow[0].ToString(), dataRow[1].ToString());
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 更新取号通知
        /// </summary>
        /// <param name="msg"></param>
        public void UpdateTakeNumberNotify(string msg)
        {
            var db = this.GetDb();
            // Commit is reached only after both the lock and the write succeed, and an exception
            // leaves the block without committing.
            using (var tran = db.CreateContext(db.Ado.IsNoTran()))
            {
                // The lock is taken inside the transaction, before the value is written.
                LockBusiness.LockForBusiness(db, LockBusiness.LockBusinessType.TakeMeelTask);
                this.UpdateValue(BusinessStateKey.TakeNumberTerminal, msg);
                tran.Commit();
            }
        }
    }
}
