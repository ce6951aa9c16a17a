/*
 * Copies fingerprint templates from an external SQL Server database, described by a JSON config
 * file, into a local MySQL table finger_tmp, and reads that table into memory. FingerStaff loads
 * finger_tmp into Staffs when constructed. Reload creates the table if needed and fetches rows
 * through SqlServerFinger.GetStaffs, reporting a running count through GetCountAction. It then
 * replaces the table contents and reports the result through Completed. Reload does not refresh
 * Staffs, so new data reaches memory only through a new FingerStaff.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class FingerStaff
    {
        public List<FingerStaffModel> Staffs { get; set; } = new List<FingerStaffModel>();
        public bool ExistsConfig { get => SqlFingerStaff.ExistsConfig; }
        /// <summary>
        /// Created before the constructor body runs, so each FingerStaff reads the config file
        /// once.
        /// </summary>
        private IFingerStaff SqlFingerStaff = new SqlServerFinger();
        public Action<int> GetCountAction { get; set; }
        public Action<string> Completed { get; set; }

        public FingerStaff()
        {
            Init();
        }

        /// <summary>
        /// Needs the config to have been read, since Config is null when the file is missing or
        /// unreadable.
        /// </summary>
        public string FingerVersion { get => (SqlFingerStaff as SqlServerFinger).Config.FingerVersion.ToString(); }

        private void Init()
        {
            try
            {
                // Columns are read by position: 0 is the staff serial and 1 the template. If the
                // query fails, for example before Reload has created the table, Staffs keeps its
                // empty initial list and only a warning is logged.
                DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable("SELECT staff_serial,template FROM finger_tmp", false);
                Staffs = new List<FingerStaffModel>();
                foreach (DataRow row in dt.Rows)
                {
                    Staffs.Add(new FingerStaffModel
                    {
                        FingerTemplate = row[1].ToString(),
                        StaffSerial = row[0].ToString()
                    });
                }
            }
            catch (Exception)
            {
                LogUtil.Warn("未找到指纹数据");
            }
        }

        public void Reload()
        {
            try
            {
                #region 创建临时查询表

                // DATABASE() limits the check to the current MySQL schema; the CREATE also carries
                // IF NOT EXISTS.
                string tableSql = @"SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'finger_tmp'";
                if (TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(tableSql)) == 0)
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(@"
CREATE TABLE IF NOT EXISTS finger_tmp
(
	staff_serial VARCHAR(50) DEFAULT '' COMMENT '员工编号',
	template TEXT COMMENT '指纹信息'
)ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='指纹数据';
");
                }
                #endregion

                List<FingerStaffModel> newList = new List<FingerStaffModel>();
                // The source is read before the DELETE, so if GetStaffs throws, the local table
                // keeps its previous rows.
                List<FingerStaffModel> list = SqlFingerStaff.GetStaffs(GetCountAction);
                DbUtil.DataManager.IData.ExecuteNonQuery("DELETE FROM finger_tmp");
                StringBuilder insertSql = new StringBuilder();
                List<StaffInfo> staffs = StaffBiz.Instance.FindStaffList();
                int i = 0;
                foreach (var item in list)
                {
                    // Values are escaped with MySqlHelper.EscapeString, and a null serial or
                    // template is stored as an empty string.
                    insertSql.Append(@"INSERT INTO finger_tmp(staff_serial,template) VALUES('"
                        + MySql.Data.MySqlClient.MySqlHelper.EscapeString(item.StaffSerial ?? string.Empty) + "','"
                        + MySql.Data.MySqlClient.MySqlHelper.EscapeString(item.FingerTemplate ?? string.Empty) + "')");
                    if (i % 50 == 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(insertSql.ToString());

                        insertSql.Clear();
                    }
                }
                if (insertSql.Length > 0)
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(insertSql.ToString());
                }

                // Completed receives an empty string on success and the exception message on
                // failure; errors are not rethrown to the caller.
                if (Completed != null)
                    Completed(string.Empty);
            }
            catch (Exception ex)
            {
                if (Completed != null)
                    Completed(ex.Message);
            }
        }
    }

    public class FingerStaffModel
    {
        public string StaffSerial { get; set; }
        public string FingerTemplate { get; set; }
    }

    public class SqlServerFinger : IFingerStaff
    {
        public SqlServerFingerConfig Config { get; set; }
        /// <summary>
        /// Checks only that the file exists, not that it parsed; GetStaffs also requires Config to
        /// be non-null.
        /// </summary>
        public bool ExistsConfig { get => File.Exists(SqlServerFingerConfig._configPath); }

        /// <summary>
        /// A read or parse error is logged and leaves Config null instead of failing construction.
        /// </summary>
        public SqlServerFinger()
        {
            SqlServerFingerConfig config = null;
            try
            {
                if (ExistsConfig)
                {
                    config = SerializerUtil.DeserializeWithJSON<SqlServerFingerConfig>(File.ReadAllText(SqlServerFingerConfig._configPath, Encoding.UTF8));
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("读取配置文件错误!", ex);
            }
            this.Config = config;
        }

        /// <summary>
        /// Throws MessageException when there is no config file or it could not be read. Read
        /// errors are logged and rethrown as MessageException.
        /// </summary>
        public List<FingerStaffModel> GetStaffs(Action<int> act)
        {
            if (!ExistsConfig || Config == null)
                throw new MessageException("同步指纹数据错误:配置文件不存在或读取失败");

            List<FingerStaffModel> list = new List<FingerStaffModel>();

            try
            {
                using (SqlConnection conn = new SqlConnection(Config.ConnectionString))
                {
                    conn.Open();
                    // Config.Sql must return the staff serial as column 0 and the template as
                    // column 1; any further columns are ignored.
                    using (SqlCommand cmd = new SqlCommand(Config.Sql, conn))
                    {
                        IDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                        int index = 1;
                        while (reader.Read())
                        {
                            list.Add(new FingerStaffModel
                            {
                                FingerTemplate = reader[1].ToString()
                                ,
                                StaffSerial = reader[0].ToString()
                            });
                            // act receives a 1-based running count after each row, so three rows
                            // give act(1), act(2), act(3).
                            if (act != null)
                                act(index);
                            index++;
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("从第三方读取指纹数据出错!", ex);
                throw new MessageException("同步指纹数据错误:" + ex.Message);
            }
            return list;
        }
    }

    public class SqlServerFingerConfig
    {
        public string ConnectionString { get; set; }
        public string Sql { get; set; }
        /// <summary>
        /// Used when the JSON omits FingerVersion.
        /// </summary>
        public int FingerVersion { get; set; } = 9;
        /// <summary>
        /// Shared by ExistsConfig and the SqlServerFinger constructor; the file sits in an
        /// ExternalSystems folder under the application base directory.
        /// </summary>
        internal static string _configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ExternalSystems", "SqlServerFingerConfig.json");
    }
}
