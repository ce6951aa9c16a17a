/*
 * Tracks per-terminal log upload tasks in upload_log_log. CreateMission queues one pending row per
 * terminal for a given day, and GetNeedUpload hands a terminal one pending task. UpdateHasUploaded
 * marks that task done, together with the terminal's other tasks on the same day up to its time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using DALLALIN.RMS.DTO.DataModel;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
	public class UploadLogBiz : BaseBiz
	{
		private static UploadLogBiz _instance = new UploadLogBiz();

		public static UploadLogBiz Instance
		{
			get
			{
				return _instance;
			}
		}

		private UploadLogBiz()
		{

		}

		/// <summary>
		/// Returns the log id and date of one pending task created in the last day for the
		/// terminal, or null when there is none.
		/// </summary>
		public Tuple<int, DateTime> GetNeedUpload(int terminalId)
		{
			var sql = $"SELECT log_id,log_date  FROM upload_log_log WHERE created_on > '{RMSDateTime.Now.AddDays(-1)}' AND terminal_id = {terminalId} AND is_uploaded = 0 LIMIT 1";
			var dt = DataManager.IData.ExecuteDataTable(sql);
			if (dt != null && dt.Rows.Count == 1)
			{
				var logId = TryConvertUtil.ToInt(dt.Rows[0][0], 0);
				var logDate = TryConvertUtil.ToDateTime(dt.Rows[0][1]);
				return new Tuple<int, DateTime>(logId, logDate);
			}
			return null;
		}

		public void UpdateHasUploaded(int logId)
		{
			// If logId is not found, only logId itself is marked.
			var sql = $"SELECT log_date,terminal_id  FROM upload_log_log WHERE  log_id='{logId}'";
			var dt = DataManager.IData.ExecuteDataTable(sql);
			var list = new List<int>();
			list.Add(logId);
			if (dt != null && dt.Rows.Count > 0)
			{
				var logDate = TryConvertUtil.ToDateTime(dt.Rows[0][0]);
				var terminalId = TryConvertUtil.ToInt(dt.Rows[0][1]);
				// Covers the same terminal from midnight of the task's day up to its log_date; for
				// example, a task at 15:00 also marks tasks from 00:00 through 15:00 that day.
				// Distinct drops the second copy of logId, which this query also returns.
				sql = $"SELECT log_id FROM upload_log_log WHERE log_date>='{logDate.Date}' AND log_date<='{logDate}' AND terminal_id={terminalId};";
				dt = DataManager.IData.ExecuteDataTable(sql);
				if (dt != null && dt.Rows.Count > 0)
				{
					foreach (DataRow dr in dt.Rows)
					{
						list.Add(TryConvertUtil.ToInt(dr[0]));
					}
				}
			}


			DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery($"UPDATE upload_log_log SET is_uploaded=1 WHERE log_id IN ({string.Join(",", list.Distinct())})");
		}

		/// <summary>
		/// Builds one INSERT per terminal, with log_date cut to its date, and sends them as a
		/// single batch. An empty list skips the call.
		/// </summary>
		public void CreateMission(List<int> terminalIds, DateTime logDate)
		{
			StringBuilder sb = new StringBuilder();
			terminalIds.ForEach(terminalId =>
			{
				sb.Append($@"INSERT INTO `upload_log_log` (`terminal_id`,`log_date`,`is_uploaded`,`created_on`) 
VALUES('{terminalId}','{logDate.Date}','0',NOW()) ;");
			});
			if (sb.Length > 0)
			{
				DataManager.IData.ExecuteNonQuery(sb.ToString());
			}
		}
	}
}
