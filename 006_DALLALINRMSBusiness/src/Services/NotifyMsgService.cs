/*
 * Stores and reads point-of-sale notification messages for the current shop, device and staff
 * member. Reads keep only the last three days and match a level with a target: level 1 with the
 * shop org id, level 2 with the requesting device, level 3 with the logged-in staff member. Each
 * insert starts from a default entity, copies in the level, target, type and content, derives a
 * group from the type's numeric range, saves the row, then fires the refresh delegate so listeners
 * reload. The async void entry points wrap the insert for pushed MQTT JSON and for direct calls,
 * and log failures instead of throwing.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// 消息通知服务
    /// </summary>
    public class NotifyMsgService : BaseService
    {
        /// <summary>
        /// 查询所有消息通知(近3天的)
        /// </summary>
        /// <returns></returns>
        public static async Task<List<PosNotifyMessageInfo>> GetAllNotifyMsg()
        {
            var orgId = ShopConfig.Instance.OrgId;
            // Without a request context, device and staff fall back to 0, so level 2 and 3 rows
            // match only if their target id is 0.
            var deviceId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;
            var staffId = ServiceContext.Current?.User?.StaffId ?? 0;

            // The three level/target pairs are OR-ed inside one group, so the three-day limit
            // applies to every level.
            var list = await new NotifyMsgBusiness().QueryAsync<PosNotifyMessageInfo>(t => t.CreatedOn >= RMSDateTime.Now.AddDays(-3) && (t.NotifyMsgLevel == 1 && t.LevelTargetId == orgId
             || t.NotifyMsgLevel == 2 && t.LevelTargetId == deviceId || t.NotifyMsgLevel == 3 && t.LevelTargetId == staffId), 2000);
            // Newest-first ordering happens in memory after the query returns.
            return list.OrderByDescending(f => f.CreatedOn).ToList();
        }

        /// <summary>
        /// 查询所有未读消息通知数量
        /// </summary>
        /// <returns></returns>
        public static async Task<int> GetAllUnReadNotifyMsgCount()
        {
            var orgId = ShopConfig.Instance.OrgId;
            var deviceId = ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0;
            var staffId = ServiceContext.Current?.User?.StaffId ?? 0;

            // This uses the same filter as GetAllNotifyMsg plus IsRead == 0, so the two must be
            // changed together for the badge count to match the list.
            var count = await new NotifyMsgBusiness().CountAsync<PosNotifyMessageInfo>(t => t.IsRead == 0 && t.CreatedOn >= RMSDateTime.Now.AddDays(-3) && (t.NotifyMsgLevel == 1 && t.LevelTargetId == orgId
            || t.NotifyMsgLevel == 2 && t.LevelTargetId == deviceId || t.NotifyMsgLevel == 3 && t.LevelTargetId == staffId));
            return count;
        }

        /// <summary>
        /// 创建消息通知
        /// </summary>
        /// <returns></returns>
        public async Task AddNotifyMsg(SqlSugarClient db, NotifyMsgLevel notifyMsgLevel, long targetId, NotifyMsgType notifyMsgType, string content, string relationData = "")
        {
            var commonBusiness = new CommonBusiness(db);
            // The assignments below overwrite the notification fields on the entity returned by
            // DefaultEntity.
            var msg = await DefaultEntity<PosNotifyMessageInfo>(-1, -1, db);
            msg.NotifyMsgLevel = (int)notifyMsgLevel;
            msg.LevelTargetId = targetId;
            msg.NotifyMsgType = (int)notifyMsgType;
            // The title is the description text of the notification type enum value.
            msg.Title = notifyMsgType.GetDescription();
            msg.Content = content;
            msg.RelationData = relationData;
            // A new message starts unread with blank reader fields, and ReadMsg fills them in
            // later.
            msg.IsRead = 0;
            msg.ReadStaffId = 0;
            msg.ReadStaffSerial = string.Empty;
            msg.ReadStaffName = string.Empty;
            // The group follows the type's numeric range. For example, type 1500 gives group 1,
            // type 2000 gives group 2, and 999 or 3000 falls to group 3.
            if (msg.NotifyMsgType >= 1000 && msg.NotifyMsgType < 2000)
            {
                msg.NotifyMsgGroup = 1;
            }
            else if (msg.NotifyMsgType >= 2000 && msg.NotifyMsgType < 3000)
            {
                msg.NotifyMsgGroup = 2;
            }
            else
            {
                msg.NotifyMsgGroup = 3;
            }
            await commonBusiness.CreateAsync(msg);

            // The refresh runs only after the insert has been awaited, and the null-conditional
            // call does nothing when no listener is attached.
            ClientBusinessDelegate.NoticeRefreshMsg?.Invoke();
        }

        public static async Task AddNotifyMsg(SqlSugarClient db, NotifyMsgVModel msg)
        {
            // A null model returns without inserting or raising a refresh, which covers a JSON
            // payload of null.
            if (msg == null) return;

            var commonBusiness = new CommonBusiness(db);
            var dbMsg = await DefaultEntity<PosNotifyMessageInfo>(-1, -1, db);
            dbMsg.NotifyMsgLevel = (int)msg.NotifyMsgLevel;
            dbMsg.LevelTargetId = msg.TargetId;
            dbMsg.NotifyMsgType = (int)msg.NotifyMsgType;
            dbMsg.Title = msg.NotifyMsgType.GetDescription();
            dbMsg.Content = msg.Content;
            dbMsg.RelationData = msg.RelationData;
            dbMsg.IsRead = 0;
            dbMsg.ReadStaffId = 0;
            dbMsg.ReadStaffSerial = string.Empty;
            dbMsg.ReadStaffName = string.Empty;
            // This grouping repeats the instance overload and must stay in step with it.
            if (dbMsg.NotifyMsgType >= 1000 && dbMsg.NotifyMsgType < 2000)
            {
                dbMsg.NotifyMsgGroup = 1;
            }
            else if (dbMsg.NotifyMsgType >= 2000 && dbMsg.NotifyMsgType < 3000)
            {
                dbMsg.NotifyMsgGroup = 2;
            }
            else
            {
                dbMsg.NotifyMsgGroup = 3;
            }
            await commonBusiness.CreateAsync(dbMsg);

            ClientBusinessDelegate.NoticeRefreshMsg?.Invoke();
        }

        /// <summary>
        /// 添加测试数据
        /// </summary>
        /// <returns></returns>
        public async Task AddTestData()
        {
            var business = new NotifyMsgBusiness();
            var db = business.GetDb();
            // Rows with StatusCode 1 are deleted first, then eleven sample org-level messages are
            // inserted on the same db.
            await business.DeleteAsync<PosNotifyMessageInfo>(t => t.StatusCode == 1);

            // Sample messages target the org id from the service context rather than ShopConfig.
            var orgId = ServiceContext.Current.Shop.OrgId;
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.新外卖订单待接单, "有一笔新的外卖订单待接单");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.新扫码点餐订单待接单, "有一笔新的扫码点餐订单待接单");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.新团购点单订单待接单, "有一笔新的团购点单订单待接单");

            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.小票打印故障, $"单据[123456]打印失败");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.美团外卖退单, "美团订单[1234]退单");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.重复收款, "桌台[大厅001]重复收款");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.退款失败, "订单[1234]退款失败");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.商家过期提醒, $"门店即将过期，过期时间:2025-1-1");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.短信额度不足, $"短信额度即将不足，目前剩余:100");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.外卖额度不足, $"三方外卖额度即将不足，目前剩余:100");
            await AddNotifyMsg(db, NotifyMsgLevel.Org, orgId, NotifyMsgType.增值模块过期提醒, $"增值模块[小程序点餐]即将过期，过期时间:2025-1-1");
        }

        /// <summary>
        /// 消息已读
        /// </summary>
        /// <returns></returns>
        public static async Task ReadMsg(List<PosNotifyMessageInfo> readMsgList)
        {
            var db = new NotifyMsgBusiness();
            // The loop changes the caller's objects, so their in-memory read state matches what is
            // saved.
            foreach (var item in readMsgList)
            {
                item.IsRead = 1;
                item.ReadStaffId = ServiceContext.Current?.User?.StaffId ?? 0;
                item.ReadStaffSerial = ServiceContext.Current?.User?.LoginName ?? "";
                item.ReadStaffName = ServiceContext.Current?.User?.UserName ?? "";
                item.ReadTime = RMSDateTime.Now;
                item.ModifiedOn = RMSDateTime.Now;
            }
            // The column names given here are the read-tracking fields set in the loop, plus
            // ModifiedOn.
            await db.UpdateAsync(readMsgList, new string[] { "IsRead,ReadStaffId,ReadStaffSerial,ReadStaffName,ReadTime,ModifiedOn" });
        }

        /// <summary>
        /// 接收推送的消息通知
        /// </summary>
        /// <returns></returns>
        public static async void ReceiveNewNotifyMsgByMQTT(string msg)
        {
            // Because the method is async void, the caller cannot observe exceptions, so
            // deserialization and insert errors are caught and logged here.
            try
            {
                var jObject = JsonConvert.DeserializeObject<NotifyMsgVModel>(msg);
                await AddNotifyMsg(null, jObject);
            }
            catch (Exception ex)
            {
                LogUtil.Error("接收推送消息失败", ex);
            }
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        public static async void AddNotifyMsg(NotifyMsgVModel msg)
        {
            try
            {
                // This is a fire-and-forget wrapper, so callers cannot await the insert or see its
                // failure, which is only logged.
                await AddNotifyMsg(null, msg);
            }
            catch (Exception ex)
            {
                LogUtil.Error("添加消息失败", ex);
            }
        }
    }
}
