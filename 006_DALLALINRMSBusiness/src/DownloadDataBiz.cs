/*
 * Downloads batches of sync data from a server over HTTP, keeps each batch in the local
 * sync_download_data table, writes the JSON rows inside a batch into local MySQL tables, and
 * reports batch status back to the server. DownloadMultiData returns the batches, SaveDownloadData
 * stores one with status Synchronized, and GetLocalDownloadData returns the oldest stored
 * Synchronized batch. SyncDownloadData applies a batch inside one transaction through
 * SaveDataWithNoConfigColumnMapping and then refreshes caches. The status methods update the local
 * row or the server, and CleanDownloadData removes rows marked Uploaded. Every server URL carries
 * the MD5 of ShopConfig.Instance.ShopKey, and the local methods share the sync_download_data
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using Newtonsoft.Json;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.DTO;
using System.Transactions;
using DALLALIN.RMS.DTO.DataDTO;
namespace DALLALIN.RMS.Business
{
    public class DownloadDataBiz
    {

        #region 数据同步

        /// <summary>
        /// Fetches up to downCount batches in one request; returns null when the server sends an
        /// empty body, throws MessageException when the response status is 0, and otherwise returns
        /// the parsed list with the request time stamped on each item.
        /// </summary>
        public List<DownloadData> DownloadMultiData(string url,int downCount)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // The action name and query are appended straight to url, so url must already end
            // where the action name belongs, normally with a '/'. The time parameter is
            // Environment.TickCount, the milliseconds since system start.
            url = url + string.Format("DownloadMulti?shopKey={0}&time={1}&downCount={2}&ver=81030",
                SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey),
                Environment.TickCount,
                downCount
            );

            var sys = new SystemKeyValueCollect();

            // The upload_data_with_compress setting falls back to true here; when it is on, the
            // request is sent with the compression flag and the response bytes go through
            // CommonUtil.UnCompressed, otherwise no decompressor is given.
            bool cansendratel = TryConvertUtil.ToBool(sys["upload_data_with_compress"],true);


            var result = HttpClientUtil.Instance.SendRequest(url, null, 300, cansendratel, cansendratel ? b => CommonUtil.UnCompressed(b) : (Func<byte[], byte[]>)null);
            string description = string.Empty;
            // Status 0 means the server rejected the call; its data is the message that is logged
            // and then thrown.
            if (result.status == 0)
            {
                LogUtil.Warn(result.data.ToString());
                throw new MessageException(result.data.ToString());
            }
            else
            {
                if (result.data == null || result.data.ToString().Length == 0)
                {
                    return null;
                }

                description = result.data.ToString();

                // Read after the response arrives and before JSON parsing, so the value covers the
                // round trip and any decompression but not deserialization.
                long timeConsuming = watch.ElapsedMilliseconds;

                // If parsing yields null, the loop is skipped and null is returned.
                var downloadDatas = SerializerUtil.DeserializeWithJSON<List<DownloadData>>(description);
                if (downloadDatas != null)
                {
                    downloadDatas.ForEach(o =>
                    {
                        o.TimeConsuming = timeConsuming;
                    });
                }
                return downloadDatas;
            }
        }

        /// <summary>
        /// 回更下载数据的状态
        /// </summary>
        /// <param name="dataId">本地下载数据的ID</param>
        /// <param name="url">路径",0:连接正常 -1:提交数据不合法, -2:服务器异常, -3:账户验证异常 -4:电子金额不足</param>
        public void UpdateDownloadDataStatusMulti(List<string> dataIds, DataStatus status, string url)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();




            // The UriBuilder Query setter adds the leading '?', and status is sent as the enum's
            // integer value.
            url = new UriBuilder(url+"UpdateDownloadDataStatusMulti"){Query=
                    string.Format("status={0}&shopKey={1}&time={2}",
                      Convert.ToInt32(status),
                      SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey),
                      Environment.TickCount
                    )}
                    .ToString();

            Dictionary<string, string> data = new Dictionary<string, string>();
            // The ids go in the POST body as a JSON array under dataIDs, for example ["12","13"],
            // not in the query string.
            data.Add("dataIDs", SerializerUtil.SerializeWithJSON(dataIds));

            LogUtil.Debug("同步数据【下载】更新状态:" + url);
            var result = HttpClientUtil.Instance.SendRequest(url, data, 90, false, null);
            // A null response raises a generic exception, while status 0 raises BusinessException
            // carrying the server's message.
            if (result == null)
            {
                throw new Exception("服务端返回错误");
            }
            if (result.status == 0)
            {
                throw new BusinessException(result.data.ToString());
            }
        }
        /// <summary>
        /// 回更下载数据的状态
        /// </summary>
        /// <param name="dataId">本地下载数据的ID</param>
        /// <param name="url">路径",0:连接正常 -1:提交数据不合法, -2:服务器异常, -3:账户验证异常 -4:电子金额不足</param>
        public void UpdateDownloadDataStatus(int dataID, DataStatus status, string url)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();


            // Single-id variant: dataID goes in the query, and the body is an empty dictionary.
            UriBuilder uri = new UriBuilder(url + "UpdateDownloadDataStatus");
            uri.Query = string.Format("dataID={0}&status={1}&shopKey={2}&time={3}",
                                        dataID,
                                        Convert.ToInt32(status),
                                        SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey),
                                        Environment.TickCount);

            url = uri.ToString();
            LogUtil.Debug("同步数据【下载】更新状态:" + url);
            var result = HttpClientUtil.Instance.SendRequest(url, new Dictionary<string, string>(), 90, false, null);
            // Only a null response raises an exception here; the response status is not inspected.
            if (result == null)
            {
                throw new Exception("服务端返回错误");
            }
        }

        /// <summary>
        /// 更新本地下载数据的提交状态
        /// </summary>
        /// <param name="dataID"></param>
        /// <param name="status"></param>
        public void UpdateLocalDownloadDataStatus(int dataID, DataStatus status)
        {
            // Changes only the local copy's status, for example marking a batch once it has been
            // applied.
            String sql = "update sync_download_data set status=@status where id=@dataID";
            ParameterCollection parameter = new ParameterCollection();
            parameter.Add("@status", Convert.ToInt32(status));
            parameter.Add("@dataID", dataID);
            DbUtil.DataManager.IData.ExecuteNonQuery(sql, parameter);
        }

        /// <summary>
        /// 保存下载数据到本地
        /// </summary>
        /// <param name="data"></param>
        public void SaveDownloadData(DownloadData data)
        {
            // If id is the table's key, REPLACE deletes the conflicting row and inserts the new
            // one, so saving the same DataID again overwrites the payload and resets status to
            // Synchronized.
            String sql = "REPLACE INTO sync_download_data(`id`,`download_data`,`time_consuming`,`status`) VALUES(@id,@download_data,@time_consuming,@status);";
            ParameterCollection parameter = new ParameterCollection();
            parameter.Add("@id", data.DataID);
            parameter.Add("@download_data", data.Data);
            parameter.Add("@time_consuming", data.TimeConsuming);
            parameter.Add("@status", Convert.ToInt32(DataStatus.Synchronized));

            DbUtil.DataManager.IData.ExecuteNonQuery(sql, parameter);
        }

        /// <summary>
        /// 读取本地下载数据
        /// </summary>
        public DownloadData GetLocalDownloadData()
        {
            // Takes the single oldest Synchronized batch by time_stamp, so batches are processed
            // in arrival order; time_consuming is not read back.
            String sql = "select id,download_data from sync_download_data where `status` = @status order by time_stamp limit 1;";
            ParameterCollection parameter = new ParameterCollection();
            parameter.Add("@status", Convert.ToInt32(DataStatus.Synchronized));

            DataTable list = DbUtil.DataManager.IData.ExecuteDataTable(sql, parameter, false);
            // No pending batch gives null instead of an empty object.
            if (list.Rows.Count == 0)
            {
                return null;
            }
            DataRow dr = list.Rows[0];
            DownloadData data = new DownloadData();
            data.DataID = Convert.ToInt32(dr["id"]);
            data.Data = dr["download_data"].ToString();
            return data;
        }

        /// <summary>
        /// 清除本地下载数据
        /// </summary>
        public void CleanDownloadData()
        {
            // Only batches marked Uploaded are deleted; Synchronized ones stay pending.
            String sql = "delete from sync_download_data where status=@status";
            ParameterCollection parameter = new ParameterCollection();
            parameter.Add("@status", Convert.ToInt32(DataStatus.Uploaded));
            DbUtil.DataManager.IData.ExecuteNonQuery(sql, parameter);
        }


        /// <summary>
        /// 返回下载数据到本地数据库
        /// </summary>
        /// <param name="config">同步配置</param>
        /// <param name="downloadData">下载数据</param>
        public void SyncDownloadData(SyncDataConfig config, DownloadData downloadData)
        {
            // Data is a JSON object mapping table names to arrays of row objects, for example
            // {"bi_image":[{"id":1,"name":"a"}]}.
            var tableData = Newtonsoft.Json.JsonConvert.DeserializeObject<IDictionary<String, Object>>(downloadData.Data);

            //保存下载结果（到本地数据库）
            List<String> tableNameTemp = new List<string>();
            // RequiresNew starts a transaction separate from any ambient one, so all tables in the
            // batch commit together at Complete, and an exception before that leaves none of them
            // committed.
            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.RequiresNew))
            {
                foreach (String key in tableData.Keys)
                {
                    SyncTable tableConfig = config.GetTableConfig(key);
                    // Tables whose config has no Columns are written; a table with configured
                    // Columns is only logged as a warning and skipped.
                    if (tableConfig.Columns == null || tableConfig.Columns.Count == 0)
                    {

                        var dtValue = JsonConvert.DeserializeObject<List<IDictionary<String, Object>>>(tableData[key].ToString());

                        // The query returns no rows but gives the table's schema, so each local
                        // column's .NET type is known; backticks in the name are doubled to keep
                        // the identifier quoted.
                        DataTable mysqlColInfo = DbUtil.DataManager.IData.ExecuteDataTable("select * from `" + key.Replace("`", "``") + "` where 1=0",false);

                        //获取表的列类型
                        Dictionary<string,Type> dicColType=new Dictionary<string, Type>();
                        foreach (DataColumn col in mysqlColInfo.Columns)
                        {
                            dicColType.Add(col.ColumnName,col.DataType);
                        }

                        // Rows are written with REPLACE into the table named by the config, and
                        // that name is queued for the cache refresh.
                        SaveDataWithNoConfigColumnMapping(dtValue,dicColType, tableConfig, true);
                        tableNameTemp.Add(tableConfig.Name);
                    }
                    else
                    {
                        LogUtil.Warn("没有配置同步的表:" + key);
                    }
                }
                // Cache refreshes run only after this commit, so they see the new rows.
                ts.Complete();
            }

            //更新缓存
            tableNameTemp.ForEach((t) =>
            {

                // For bi_organization, the organization name is refreshed and ShopConfig is reset
                // before its cache update; every written table then gets CacheUpdate in processing
                // order.
                if (t == "bi_organization")
                {
                    SystemBiz.Instance.UpdateSystemOrganizationName();//餐厅更名
                    ShopConfig.Instance.Reset();//餐厅更名
                }
                LogUtil.Debug("开始更新缓存:" + t);
                SystemBiz.Instance.CacheUpdate(t);
            });
        }
        /// <summary>
        /// 不需要字段映射关系的配置
        /// </summary>
        /// <param name="data"></param>
        public void SaveDataWithNoConfigColumnMapping(List<IDictionary<String, Object>> dt, Dictionary<string, Type> columns, SyncTable syncConfig, bool replaceInto = false)
        {
            // Empty or unparsable date values become this base time, written as "1900-01-01
            // 00:00:00".
            DateTime baseTime = DateTime.Parse("1900-01-01");//基准时间

            List<string> values = new List<string>();
            List<Dictionary<string, string>> rowValues = new List<Dictionary<string, string>>();
            HashSet<string> useColumns = new HashSet<string>();
            foreach (IDictionary<string, object> dr in dt)
            {
                var drKeys = dr.Keys;//上传数据的列名
                Dictionary<string, string> rowValue = new Dictionary<string, string>();
                foreach (string col in columns.Keys)
                {
                    string rowKeyCol = string.Empty;
                    // An exact key match wins; otherwise the first key equal to the column
                    // ignoring case is used, and a column with neither is left out of the row.
                    if (drKeys.Contains(col))//上传数据的包含这个列
                    {
                        rowKeyCol = col;
                    }
                    else
                    {//上传数据的不包含这个列,检查夜有大小写不匹配的问题
                        string matchCol = drKeys.ToList().Where(t => t.Equals(col, StringComparison.OrdinalIgnoreCase))
                            .FirstOrDefault();

                        if (!string.IsNullOrWhiteSpace(matchCol))
                        {
                            rowKeyCol = matchCol;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(rowKeyCol))
                    {
                        if (columns[col] == typeof(DateTime) || columns[col] == typeof(MySqlDateTime))
                        {
                            string value = string.Empty;
                            // Example: an empty string or a value the converter can't parse, such
                            // as "abc", gives "1900-01-01 00:00:00"; a parsable date is
                            // reformatted to yyyy-MM-dd HH:mm:ss.
                            if (dr[rowKeyCol] == null || string.IsNullOrWhiteSpace(dr[rowKeyCol].ToString()))
                            {
                                value = baseTime.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else
                            {
                                
                                value = TryConvertUtil.ToDateTime(dr[rowKeyCol], baseTime).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            rowValue[rowKeyCol] = value;
                        }
                        else
                        {
                           // Non-null values are kept as their ToString() text and quoted later.
                           if(dr[rowKeyCol]!=null)
                                  rowValue[rowKeyCol] = dr[rowKeyCol].ToString();
                            else
                            {
                              
                                // Null values are replaced by a type default matched by Type.Name:
                                // numeric types get "0", String and Char get an empty string,
                                // TimeSpan gets "00:00:00", and any other type stays null and is
                                // written as SQL null.
                                switch(columns[col].Name)
                                {
                                    case "UInt32":
                                    case "Int32":
                                    case "SByte":
                                    case "Decimal":
                                    case "Int64":
                                    case "UInt64":
                                    case "Int16":
                                    case "UInt16":
                                    case "Byte":
                                    case "Single":
                                    case "MySqlDecimal":
                                    case "Double":
                                        rowValue[rowKeyCol] = "0"; break;
                                    case "String":
                                    case "Char":
                                        rowValue[rowKeyCol] = "";break;
                                    case "TimeSpan":
                                        rowValue[rowKeyCol] = "00:00:00";break;
                                    default:
                                        rowValue[rowKeyCol] = null;break;
                                }
                            }
                        }
                        // The key is stored as spelled in the data, and that spelling becomes the
                        // column name in the SQL.
                        if(!useColumns.Contains(rowKeyCol))
                            useColumns.Add(rowKeyCol);
                        // For bi_image, every row that matched a column gets download_times "0"
                        // unless it already has a value; a download_times value from the data
                        // overwrites the 0 through the indexer whichever comes first.
                        if (syncConfig.Name == "bi_image")//菜谱图片增加时的下载次数
                        {
                            if (!rowValue.Keys.Contains("download_times"))
                            {
                                rowValue.Add("download_times", "0");
                            }

                            if (!useColumns.Contains("download_times"))
                                useColumns.Add("download_times");
                        }
                    }
                }
                rowValues.Add(rowValue);
            }
            foreach (Dictionary<string, string> rowValue in rowValues)
            {
                // Each row becomes a parenthesized tuple in useColumns order: an absent key gives
                // DEFAULT, null gives null, and any other value is escaped and single-quoted.
                // Example: columns {id,name} and row {id:"1"} give ('1',DEFAULT).
                values.Add("(" + string.Join(",", useColumns.Select(c => !rowValue.ContainsKey(c) ? "DEFAULT" : rowValue[c] != null ? "'" + MySqlHelper.EscapeString(rowValue[c]) + "'" : "null")) + ")");
            }
            // An empty input list yields no tuples, so no statement is run.
            if (values.Count == 0)
                return;
            // The table name is inserted unquoted, while column names are backtick-quoted.
            if (replaceInto)//覆盖，删除历史数据
            {
                String replaceIntoSql = "REPLACE INTO " + syncConfig.Name + " (" + string.Join(",", useColumns.Select(t => "`" + t + "`")) + ") VALUES " + string.Join(",", values) + ";";
                DbUtil.DataManager.IData.ExecuteNonQuery(replaceIntoSql);
            }
            else//不删除历史数据
            {
                String insertIntoSql = "INSERT INTO " + syncConfig.Name + " (" + string.Join(",", useColumns.Select(t => "`" + t + "`")) + ") VALUES " + string.Join(",", values) + ";";
                DbUtil.DataManager.IData.ExecuteNonQuery(insertIntoSql);
            }
        }

        /// <summary>
        /// 测试用(测试方法-假数据用)
        /// 通过映射关系将上传数据保存至本地数据库
        /// </summary>
        /// <param name="data"></param>
        public void SaveDataWithNoConfigColumnMapping(DataTable dt, SyncTable syncConfig)
        {
            List<string> dcol = GetDataColumnNames(dt.Columns);//数据源的列名列表

            List<string> updateCol = new List<string>();
            // The primary key is excluded from the update list by exact name, so a conflicting row
            // keeps its key and has every other column overwritten.
            updateCol = dcol.Where(t => t != syncConfig.PrimaryKey).ToList();


            updateCol = updateCol.Select(t => String.Format("`{0}`=@{0}", t)).ToList();//对应需要组织的更新数据列表
            String insertSql = String.Format("INSERT INTO {0} ({1}) VALUES ({2}) ON DUPLICATE KEY UPDATE {3};",
                syncConfig.Name,
                String.Join(",", dcol.Select(t => "`" + t + "`")),
                String.Join(",", dcol.Select(t => "@" + t)),
                String.Join(",", updateCol)
                );

            if (syncConfig.Name == "bi_image")//菜谱图片增加时的下载次数
            {
                // For bi_image the statement is rebuilt so that a conflicting row also has
                // download_times reset to 0; a new row gets the column's default.
                updateCol.Add("`download_times`=0");
                insertSql = String.Format("INSERT INTO {0} ({1}) VALUES ({2}) ON DUPLICATE KEY UPDATE {3};",
                syncConfig.Name,
                String.Join(",", dcol.Select(t => "`" + t + "`")),
                String.Join(",", dcol.Select(t => "@" + t)),
                String.Join(",", updateCol)
                );
            }

            foreach (DataRow item in dt.Rows)
            {
                ParameterCollection parameter = new ParameterCollection();
                foreach (String cItem in dcol)
                {
                    if (dt.Columns[cItem].DataType == typeof(DateTime) || dt.Columns[cItem].DataType == typeof(MySqlDateTime))
                    {
                        // Date columns are sent as yyyy-MM-dd HH:mm:ss text, with
                        // DateTime.MinValue as the fallback for values that can't be converted.
                        parameter.Add("@" + cItem, item[cItem] == null ? null : TryConvertUtil.ToDateTime(item[cItem], DateTime.MinValue).ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    else
                    {
                        // Other values are sent as text; empty cells arrive as DBNull.Value, whose
                        // ToString() is an empty string.
                        parameter.Add("@" + cItem, item[cItem] == null ? string.Empty : item[cItem].ToString());
                    }
                }

                DbUtil.DataManager.IData.ExecuteNonQuery(insertSql, parameter);
            }
        }
        #endregion



        #region 私有方法
        /// <summary>
        /// Returns the column names in table order, or an empty list when the collection is null or
        /// has no columns.
        /// </summary>
        List<string> GetDataColumnNames(DataColumnCollection colCollect)
        {
            List<string> list = new List<string>();
            if (colCollect != null && colCollect.Count > 0)
            {
                foreach (DataColumn col in colCollect)
                {
                    list.Add(col.ColumnName);
                }
            }
            return list;
        }
        #endregion
    }
}
