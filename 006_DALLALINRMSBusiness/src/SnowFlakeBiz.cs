/*
 * Gives each device and client type a snowflake id slot, shared through the snowflake_config
 * table. It then initializes SnowFlakeUtil with that slot's worker and data center ids. The static
 * constructor maps slot keys 1 to 961 to every worker/data center pair from 1 to 31. InitSnowFlake
 * and UnInitSnowFlake each run in a transaction that first updates translock row 7, so concurrent
 * callers contend on that row before touching slots.
 */
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
	public class SnowFlakeBiz
	{
		private static SnowFlakeBiz _instance;

		public static SnowFlakeBiz Instance
		{
			get
			{
				return _instance;
			}
		}

		private SnowFlakeBiz()
		{
		}

		/// <summary>
		/// Keys run in row-major order: key = (workerId - 1) * 31 + dataCenterId. For example, key
		/// 33 maps to worker 2, data center 2.
		/// </summary>
		static SnowFlakeBiz()
		{
			_instance = new SnowFlakeBiz();
			SnowFlakeIdMapping = new Dictionary<int, Tuple<int, int>>();
			int index = 1;
			for (int workerId = 1; workerId <= 31; workerId++)
			{
				for (int dataCenterId = 1; dataCenterId <= 31; dataCenterId++)
				{
					SnowFlakeIdMapping[index] = Tuple.Create(workerId, dataCenterId);
					index++;
				}
			}
		}

		private static Dictionary<int, Tuple<int, int>> SnowFlakeIdMapping;

		private static readonly DateTime MinDateTime = DateTime.Parse("2025-01-01");

		public void InitSnowFlake(ClientType clientType)
		{
			// A clock set earlier than the fixed minimum date is rejected before any slot is
			// taken.
			if (RMSDateTime.Now < MinDateTime)
			{
				throw new MessageException("您的电脑时间不正确，请纠正！");
			}
			var sn = SecurityUtil.ClientId;
			if (string.IsNullOrWhiteSpace(sn))
			{
				throw new MessageException("无法获取设备号");
			}
			DataManager.BeginTransaction();
			try
			{
				// The update holds the translock row until commit or rollback, so other callers of
				// either method wait until this one finishes.
				var lockSql = "UPDATE translock SET `status`=1-`status` WHERE id=7";
				DataManager.IData.ExecuteNonQuery(lockSql);
				var sql = "SELECT * FROM snowflake_config";
				var table = DataManager.IData.ExecuteDataTable(sql);
				var list = table.AsEnumerable().Select(dr => new { DeviceSn = dr["device_sn"].ToString(), AppType = TryConvertUtil.ToInt(dr["app_type"]), DatacenterId = TryConvertUtil.ToInt(dr["app_device_id"]), LastUpdate = TryConvertUtil.ToDateTime(dr["time_stamp"]) }).ToList();

				// A slot key held by more than one row is ambiguous. All its rows are deleted and
				// it is then treated as free.
				var dic = list.GroupBy(g => g.DatacenterId).ToDictionary(k => k.Key, v => v.Count());
				foreach (var key in dic.Keys)
				{
					if (dic[key] > 1)
					{
						var de = $"DELETE FROM `snowflake_config` WHERE `app_device_id`='{key}'";
						DataManager.IData.ExecuteNonQuery(de);
						list.RemoveAll(t => t.DatacenterId == key);
					}
				}
				bool isExists = false;
				// Reuses this device's own slot for the same client type if its key is still
				// valid, and only refreshes time_stamp.
				var model = list.Find(t => t.DeviceSn == sn && t.AppType == (int)clientType && SnowFlakeIdMapping.ContainsKey(t.DatacenterId));
				if (model != null)
				{
					var us = $"UPDATE `snowflake_config` SET `time_stamp`=NOW() WHERE app_device_id={model.DatacenterId}";
					DataManager.IData.ExecuteNonQuery(us);
					SnowFlakeUtil.InitIdWorker(SnowFlakeIdMapping[model.DatacenterId].Item1, SnowFlakeIdMapping[model.DatacenterId].Item2);
					isExists = true;
				}
				if (!isExists)
				{
					// Otherwise takes the first mapping key not in the list. Any older rows for
					// this device and client type are removed before the new row is inserted.
					foreach (var dataId in SnowFlakeIdMapping.Keys)
					{
						if (!list.Exists(t => t.DatacenterId == dataId))
						{
							var de = $"DELETE FROM `snowflake_config` WHERE `device_sn`='{MySqlHelper.EscapeString(sn)}' AND `app_type`={(int)clientType}";
							DataManager.IData.ExecuteNonQuery(de);
							var us = $"INSERT INTO `snowflake_config` (`app_type`, `device_sn`, `app_device_id`) VALUES('{(int)clientType}','{MySqlHelper.EscapeString(sn)}', '{dataId}')";
							DataManager.IData.ExecuteNonQuery(us);
							SnowFlakeUtil.InitIdWorker(SnowFlakeIdMapping[dataId].Item1, SnowFlakeIdMapping[dataId].Item2);
							isExists = true;
							break;
						}
					}
				}
				// Last resort when all 961 slots are taken: the row with the oldest time_stamp is
				// handed to this device. isExists becomes true even if no worker was set.
				if (!isExists)
				{
					model = list.OrderBy(t => t.LastUpdate).FirstOrDefault();
					if (model != null)
					{
						if (SnowFlakeIdMapping.ContainsKey(model.DatacenterId))
						{
							var de = $"UPDATE `snowflake_config` SET `device_sn`='{MySqlHelper.EscapeString(sn)}',`app_type`='{(int)clientType}' WHERE app_device_id={model.DatacenterId}";
							DataManager.IData.ExecuteNonQuery(de);
							SnowFlakeUtil.InitIdWorker(SnowFlakeIdMapping[model.DatacenterId].Item1, SnowFlakeIdMapping[model.DatacenterId].Item2);
						}
					}
					isExists = true;
				}
				DataManager.CommitTransaction();
				if (!isExists)
				{
					throw new MessageException("没有初始化ID算法");
				}
			}
			catch (Exception ex)
			{
				// Any failure rolls back the slot changes, logs the error and rethrows.
				DataManager.RollbackTransaction();
				LogUtil.Error("初始化ID法错误！", ex);
				throw;
			}
		}

		/// <summary>
		/// Releases every slot this device holds for the client type, under the same translock row
		/// update as InitSnowFlake.
		/// </summary>
		public void UnInitSnowFlake(ClientType clientType)
		{
			var sn = SecurityUtil.ClientId;
			if (string.IsNullOrWhiteSpace(sn))
			{
				throw new MessageException("无法获取设备号");
			}
			DataManager.BeginTransaction();
			try
			{
				var lockSql = "UPDATE translock SET `status`=1-`status` WHERE id=7";
				DataManager.IData.ExecuteNonQuery(lockSql);
				var sql = $"DELETE FROM `snowflake_config` WHERE `app_type` = '{(int)clientType}' AND device_sn='{MySqlHelper.EscapeString(sn)}'";
				DataManager.IData.ExecuteNonQuery(sql);
				DataManager.CommitTransaction();
			}
			catch (Exception ex)
			{
				DataManager.RollbackTransaction();
				LogUtil.Error("删除化雪花算法错误！", ex);
				throw;
			}
		}
	}
}
