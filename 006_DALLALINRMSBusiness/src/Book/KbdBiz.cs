/*
 * Keeps booking rows in ol_kbd_order, found by their OrderId and tied to a local booking id and a
 * dining order, and keeps a queue of upload tasks in ol_kbd_upload_task. Callers reach it through
 * the lazily created Instance, because the constructor is private. Save either inserts a new row,
 * filling deskpeople as JSON built from DeskIds, or overwrites the stored row while keeping its
 * Id, PosBookId and DiningOrderId, and merges desks when a table is added. The other methods read
 * rows by one key or change one column by raw SQL. Upload tasks are written by CreatedUpload, read
 * back while upload_status is 0 by GetWaitUploadList, and moved to 1 or 2 by UpdateUploadStatus.
 */
using Garlavex.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.Book
{
    /// <summary>
    /// 客本点-接口业务处理
    /// </summary>
    public class KbdBiz : BaseBiz
    {
        /// <summary>
        /// Lock object that guards the first creation of _instance.
        /// </summary>
        private static readonly object obj = new object();
        private static KbdBiz _instance;
        public static KbdBiz Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on the lock from building a second
                // instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new KbdBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private KbdBiz() { }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        private void Add(KbdOrderInfo model)
        {
            // A model that already has a positive Id is not inserted and nothing else happens; the
            // timestamps come from DateTime.Now, not RMSDateTime as the upload tasks use.
            if (model.Id <= 0)
            {
                model.CreatedOn = DateTime.Now;
                model.ModifiedOn = DateTime.Now;
                this.GetRepository<KbdOrderInfo>().Create(model);
            }
        }

        /// <summary>
        /// 保存预订单数据
        /// </summary>
        /// <param name="model">预订单数据模型</param>
        /// <param name="isAddTableSave">true加桌时的保存;false:正常预约保存</param>
        public void Save(KbdOrderInfo model, bool isAddTableSave = false)
        {
            var conds = new ConditionCollection();
            conds.Add(new Condition(nameof(KbdOrderInfo.OrderId), model.OrderId));
            KbdOrderInfo kbdOrderinfo = this.GetRepository<KbdOrderInfo>().GetModel(conds);
            // No stored row for this OrderId, so the request becomes a new insert and the update
            // path below is skipped.
            if (kbdOrderinfo == null || kbdOrderinfo.Id <= 0)
            {
                // deskpeople is rebuilt only when it is empty or holds the text NULL in any letter
                // case, and there are desks to list; for example, DeskIds "3,5" with People "4"
                // gives two entries.
                if ((string.IsNullOrEmpty(model.deskpeople) || model.deskpeople.ToUpper() == "NULL") && !string.IsNullOrEmpty(model.DeskIds))
                {
                    List<KbdRequestModel_PostPayDesk.DeskPeople> deskpeoplelist = new List<KbdRequestModel_PostPayDesk.DeskPeople>();
                    string[] ids = model.DeskIds.Split(",");
                    if (ids != null && ids.Length > 0)
                    {
                        foreach (string deskid in ids)
                        {
                            // Each entry is keyed by its own desk id, so a booking for desks
                            // "3,5" produces entries "3" and "5", each carrying the full People
                            // count.
                            deskpeoplelist.Add(new KbdRequestModel_PostPayDesk.DeskPeople { deskid = deskid, people = TryConvertUtil.ToInt(model.People) });
                        }
                    }
                    // The list is kept as a JSON array text in deskpeople.
                    model.deskpeople = JsonConvert.SerializeObject(deskpeoplelist);
                }
                // Returns right after the insert, so a new row never goes through the update
                // below.
                Add(model);
                return;
            }
            // The incoming model replaces the stored row, so its Id and the local booking and
            // dining-order links are copied over first. Without this the update would clear them.
            model.Id = kbdOrderinfo.Id;
            model.PosBookId = kbdOrderinfo.PosBookId;
            model.DiningOrderId = kbdOrderinfo.DiningOrderId;
            // Only an add-table save merges desks; a normal save writes the request's DeskIds and
            // deskpeople as they are.
            if (isAddTableSave)
            {
                if (!string.IsNullOrEmpty(model.DeskIds))
                {
                    // The new ids are appended to the loaded copy of the stored string, not to the
                    // model; for example, stored "3,5" and request "5,7" become "3,5,7".
                    model.DeskIds.Split(',').ToList().ForEach(
                        (string newDeskId) =>
                        {
                            // The stored string is split into ids and compared id by id, so an
                            // existing "12" does not make a new "2" look present.
                            if (!kbdOrderinfo.DeskIds.Split(',').Contains(newDeskId))
                                kbdOrderinfo.DeskIds += $",{newDeskId}";
                        });

                    //处理桌台和人数
                    List<KbdRequestModel_PostPayDesk.DeskPeople> deskpeoplelist = new List<KbdRequestModel_PostPayDesk.DeskPeople>();
                    // With no stored deskpeople, entries are built only for the desks in this
                    // request, each with the request's People.
                    if (string.IsNullOrEmpty(kbdOrderinfo.deskpeople))
                    {
                        foreach (string deskid in model.DeskIds.Split(','))
                            deskpeoplelist.Add(new KbdRequestModel_PostPayDesk.DeskPeople { deskid = deskid, people = TryConvertUtil.ToInt(model.People) });
                    }
                    else
                    {
                        // Stored entries for desks not named in this request are kept as they are.
                        deskpeoplelist = JsonConvert.DeserializeObject<List<KbdRequestModel_PostPayDesk.DeskPeople>>(kbdOrderinfo.deskpeople);
                        if (deskpeoplelist != null)
                        {
                            // The entry of each desk id in this request is replaced, not summed,
                            // so resending the same add-table request leaves one entry per desk
                            // with the latest people count.
                            foreach (string deskid in model.DeskIds.Split(','))
                            {
                                deskpeoplelist.RemoveAll(d => d.deskid == deskid);
                                deskpeoplelist.Add(new KbdRequestModel_PostPayDesk.DeskPeople { deskid = deskid, people = TryConvertUtil.ToInt(model.People) });
                            }
                        }
                    }
                    // The merged list replaces whatever deskpeople the request carried.
                    model.deskpeople = JsonConvert.SerializeObject(deskpeoplelist);
                }

                // This runs even when the request has no DeskIds, so an add-table save writes the
                // stored desks plus any new ones and never drops a stored desk.
                model.DeskIds = kbdOrderinfo.DeskIds;//桌台单独处理一下
            }
            // Update writes the whole model, so every other field comes from the request.
            model.ModifiedOn = DateTime.Now;
            this.GetRepository<KbdOrderInfo>().Update(model);
        }
        /// <summary>
        /// 更新BookID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="bookId"></param>
        public void UpdateBookId(long id, int bookId)
        {
            // Writes only pos_book_id by row id; ModifiedOn is left as it was.
            var sql = $"UPDATE ol_kbd_order SET pos_book_id={bookId} WHERE id={id};";
            this.GetRepository<KbdOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 根据订单号查询预约单
        /// </summary>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public KbdOrderInfo GetOrderByOrderId(string orderid)
        {
            ConditionCollection conds = new ConditionCollection();
            conds.Add(new Condition("OrderId", orderid));
            // Matches one row by OrderId, the same key Save uses.
            return this.GetRepository<KbdOrderInfo>().GetModel(conds);
        }
        /// <summary>
        /// 根据点菜单查询预约单
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public KbdOrderInfo GetOrderByDiningOrderId(long diningOrderId)
        {
            ConditionCollection conds = new ConditionCollection();
            conds.Add(new Condition("dining_order_id", diningOrderId));
            return this.GetRepository<KbdOrderInfo>().GetModel(conds);
        }
        /// <summary>
        /// 根据BookId查询预约单
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public KbdOrderInfo GetOrderByBookId(int bookId)
        {
            ConditionCollection conds = new ConditionCollection();
            conds.Add(new Condition("pos_book_id", bookId));
            return this.GetRepository<KbdOrderInfo>().GetModel(conds);
        }

        /// <summary>
        /// Reads the ol_book mapping from a local booking id to its online order id;
        /// GetBookIdByOnlineId reads the same mapping the other way.
        /// </summary>
        public int GetOnlineIdByBookId(int posBookId)
        {
            var sql = $"SELECT ol_order_id FROM ol_book WHERE book_id={posBookId};";
            object objOnlineId = this.GetRepository<KbdOrderInfo>().DBManager.IData.ExecuteScalar(sql);
            return TryConvertUtil.ToInt(objOnlineId);
        }

        public int GetBookIdByOnlineId(int olOrderId)
        {
            var sql = $"SELECT book_id FROM ol_book WHERE ol_order_id={olOrderId};";
            object objBookId = this.GetRepository<KbdOrderInfo>().DBManager.IData.ExecuteScalar(sql);
            return TryConvertUtil.ToInt(objBookId);
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        public void UpdateOrderStatus(long id, KbdOrderStatus status)
        {
            // The status is stored as the enum's integer value.
            var sql = $"UPDATE ol_kbd_order SET order_status={(int)status} WHERE id={id};";
            this.GetRepository<KbdOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 通过OrderID更新预约订单状态
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="status"></param>
        public void UpdateYdOrderStatusByOrderId(string orderId, KbdOrderStatus status)
        {
            // Matches by orderId instead of row id, so every row with that OrderId changes; the
            // text is passed through EscapeSqlText before it is put in quotes.
            var sql = $"UPDATE ol_kbd_order SET order_status={(int)status} WHERE orderId='{EscapeSqlText(orderId)}';";
            this.GetRepository<KbdOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 跟新点菜单ID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="diningOrderId"></param>
        public void UpdateDiningOrderId(long id, long diningOrderId)
        {
            var sql = $"UPDATE ol_kbd_order SET dining_order_id={diningOrderId} WHERE id={id};";
            this.GetRepository<KbdOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 创建上传任务
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="uploadParam"></param>
        public void CreatedUpload(KbdUploadTaskType taskType, object uploadParam)
        {
            // A null uploadParam is stored as an empty string, anything else as its JSON.
            KbdUploadTaskInfo taskInfo = new KbdUploadTaskInfo
            {
                TaskType = (sbyte)taskType,
                UploadParam = uploadParam == null ? "" : JsonConvert.SerializeObject(uploadParam),
                CreatedOn = RMSDateTime.Now,
                ModifiedOn = RMSDateTime.Now,
                StatusCode = (sbyte)StatusCodeEnum.Normal
            };
            this.GetRepository<KbdUploadTaskInfo>().DBManager.Create(taskInfo);
        }

        /// <summary>
        /// 获取待上传列表
        /// </summary>
        /// <returns></returns>
        public List<KbdUploadTaskInfo> GetWaitUploadList()
        {
            ConditionCollection conds = new ConditionCollection();
            conds.Add(new Condition("upload_status", 0));
            // Loads the tasks still at upload_status 0 and sorts them by Id ascending in memory.
            return this.GetRepository<KbdUploadTaskInfo>().ListModel(conds).OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// 更新上传状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="uploadSuccess"></param>
        /// <param name="errorMsg"></param>
        public void UpdateUploadStatus(int id, bool uploadSuccess, string errorMsg)
        {
            // 1 marks success and 2 failure, so either one takes the task out of
            // GetWaitUploadList; a null errorMsg is written as an empty quoted string.
            var sql = $"UPDATE ol_kbd_upload_task SET upload_status={(uploadSuccess ? 1 : 2)},error_msg='{EscapeSqlText(errorMsg)}' WHERE id={id};";
            this.GetRepository<KbdUploadTaskInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Doubles each backslash and each single quote, so O'Brien\x becomes O''Brien\\x; null
        /// comes back as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
