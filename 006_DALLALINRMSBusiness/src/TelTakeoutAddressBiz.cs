/*
 * Keeps an address book for phone takeout orders: Add writes the address to tel_takeout_address
 * and then adds it to an in-memory list, which is loaded from the table the first time CacheDatas
 * is read. The list is never reloaded after that, so rows written by other processes only show up
 * after the process restarts.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 电话外卖地址簿
    /// </summary>
    public class TelTakeoutAddressBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// 单例静态常量
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 单例的静态字段
        /// </summary>
        private static TelTakeoutAddressBiz _instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        public static TelTakeoutAddressBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new TelTakeoutAddressBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 单例构造函数   
        /// </summary>
        private TelTakeoutAddressBiz()
        {
        }
        #endregion

        public void Add(string address)
        {
            // Null, empty or whitespace-only addresses are ignored, with nothing written or
            // cached.
            if (string.IsNullOrWhiteSpace(address))
            {
                return;
            }
            // REPLACE INTO inserts the address, or replaces a row that clashes with it on a unique
            // key; quotes in the text are escaped before it is embedded.
            string sql = "REPLACE INTO tel_takeout_address(address) VALUES('" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(address) + "');";

            DataManager.IData.ExecuteNonQuery(sql);

            // If this is the first read of CacheDatas, the list is loaded after the insert and
            // already holds the address; the exact-match check keeps one string from being listed
            // twice.
            if (!CacheDatas.Contains(address))
            {
                CacheDatas.Add(address);
            }
        }

        /// <summary>
        /// Static, so the loaded list is shared by every instance and lasts for the life of the
        /// process.
        /// </summary>
        static List<string> _cacheDatas = null;

        public List<string> CacheDatas
        {
            get
            {
                // A null field triggers the query; an empty table gives an empty list, which is
                // kept and not queried again.
                if (_cacheDatas == null)
                {
                    var dt = DataManager.IData.ExecuteDataTable("select address FROM tel_takeout_address ");
                    var list = dt.AsEnumerable().Select(dr => dr[0].ToString()).ToList();

                    _cacheDatas = list;
                }

                return _cacheDatas;
            }
        }
    }
}
