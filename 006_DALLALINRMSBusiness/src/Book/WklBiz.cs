/*
 * Builds floor, table and dish payloads with fixed field names for syncing, and keeps booking rows
 * in ol_wkl_order keyed by yuding_id and tied to a local booking and a dining order. Callers reach
 * it through the lazily created Instance. SaveOrder overwrites a known booking while keeping its
 * creation time and local links, or inserts a new one and takes its dining order from the first id
 * in YudingIdapi. GetModelByDiningOrderId finds a booking by dining order, and otherwise through
 * the ol_book mapping, then records the dining order on it. A queue of upload tasks is written by
 * CreatedUpload, read by GetWaitUploadList and closed by UpdateYdUploadStatus.
 */
using Garlavex.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.DataModels.Wkl;
using DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Wkl;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.Book
{
    public class WklBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static WklBiz _instance;
        public static WklBiz Instance
        {
            get
            {
                // The same double-checked creation as KbdBiz: the inner test stops a second
                // instance when two threads race past the outer one.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new WklBiz();
                        }
                    }
                }

                return _instance;
            }
        }
        private WklBiz() { }

        public object GetSyncAreaModel()
        {
            // Each floor becomes an anonymous object with lower-case keys, and its id is turned
            // into a string; the result is typed as object, so callers can only serialize it.
            return FloorBiz.Instance.FindFloorList().Select(x => new { s_id = x.FloorSettingId.ToString(), s_name = x.FloorName, s_isuse = x.StatusCode }).ToList();
        }
        public object GetSyncTableModel()
        {
            // t_type is fixed at 1, and both people fields take the same TablePeopleNum.
            return TableBiz.Instance.FindDiningTableList().Select(x => new { t_id = x.DiningTableId.ToString(), t_name = x.TableName, s_id = x.FloorId.ToString(), t_type = 1, t_renshu = x.TablePeopleNum, t_renshu_qiwang = x.TablePeopleNum, t_isuse = x.StatusCode }).ToList();
        }
        public WklSyncDishVModel GetSyncDishModel()
        {
            WklSyncDishVModel result = new WklSyncDishVModel();
            var dishcategoryList = DishCategoryBiz.Instance.FindDishTypesList();
            // Categories keep their parent id, so the receiver can rebuild the category tree.
            result.list = dishcategoryList.Select(x => new WklSyncDishVModel.list_model { menucate_id = x.DishTypeId.ToString(), menucate_parent = x.ParentId.ToString(), menucate_name = x.DishTypeName, menucate_code = x.DishTypeSerial, menucate_pinyin = x.MnemonicCode }).ToList();
            // Prices are read as they stand at the current time.
            var dishList = OrderBiz.Instance.FindDishPriceViewList(DateTime.Now);
            foreach (var dish in dishList)
            {
                // A dish counts as having sizes when it has more than one unit; it needs at least
                // one unit, because Units[0] gives the headline name and price.
                bool isGuige = dish.Units.Count > 1;
                var unit = dish.Units[0];
                // All four price fields carry the same current price of the first unit; pinyin is
                // sent empty and menu_isok is fixed at 1.
                result.list2.Add(new WklSyncDishVModel.list2_model
                {
                    menu_id = dish.Dish.DishId.ToString(),
                    menu_parent = dish.Dish.DishTypeId.ToString(),
                    menu_name = dish.Dish.DishName,
                    menu_code = dish.Dish.DishSerial,
                    menu_pinyin = "",
                    menu_unit1 = unit.PortionsName,
                    menu_isok = 1,
                    menu_isguige = isGuige ? 1 : 0,
                    menu_ispkg = dish.Dish.PackageCategory > 0 ? 1 : 0,
                    menu_pricey = unit.CurrentPrice.CurrentPrice,
                    menu_price = unit.CurrentPrice.CurrentPrice,
                    menu_pricem = unit.CurrentPrice.CurrentPrice,
                    menu_pricec = unit.CurrentPrice.CurrentPrice
                });
                // Every unit, the first one included, gets a size row, so a dish with one unit
                // still has one size entry.
                foreach (var u in dish.Units)
                {
                    result.list2_size.Add(new WklSyncDishVModel.list2_size_model
                    {
                        menu_id = dish.Dish.DishId.ToString(),
                        menuitem_id = u.PortionsId.ToString(),
                        menuitem_name = u.PortionsName,
                        menuitem_ismoren = u.IsDefault ? 1 : 0,
                        menuitem_pricey = u.CurrentPrice.CurrentPrice,
                        menuitem_price = u.CurrentPrice.CurrentPrice,
                        menuitem_pricem = u.CurrentPrice.CurrentPrice,
                        menuitem_pricec = u.CurrentPrice.CurrentPrice
                    });
                }
            }
            var practiceCategoryList = DishPracticeCategoryBiz.Instance.FindRequestTypeList();
            result.list3_cate = practiceCategoryList.Select(x => new WklSyncDishVModel.list3_cate_model
            {
                methodcate_id = x.RequestTypeId.ToString(),
                methodcate_name = x.Name
            }).ToList();
            var practiceList = DishPracticeBiz.Instance.FindAllRequestList();
            // A practice is marked as costing money only when its price is above zero; the other
            // flags are fixed.
            result.list3 = practiceList.Select(x => new WklSyncDishVModel.list3_model
            {
                method_id = x.RequestId.ToString(),
                method_name = x.RequestName,
                method_code = x.RequestSerial,
                method_pinyin = x.MnemonicCode,
                method_ismenu = 0,
                method_parent = x.RequestTypeId.ToString(),
                method_ismoney = x.RequestPrice > 0 ? 1 : 0,
                method_moneytype = 1,
                method_money = x.RequestPrice,
                method_moneybynum = 0,
                method_moneymodi = 0,
            }).ToList();
            return result;
        }
        public void SaveOrderLogs(List<WklOrderLogInfo> orders)
        {
            // The whole list is inserted as one batch.
            this.GetRepository<WklOrderLogInfo>().CreateBatch(orders);
        }
        public WklOrderInfo GetWklOrderById(int wklOrderId)
        {
            ConditionCollection conds = new ConditionCollection();
            conds.Add(new Condition("yuding_id", wklOrderId));
            // Looks the booking up by its yuding_id.
            return this.GetRepository<WklOrderInfo>().GetModel(conds);
        }


        public void SaveOrder(WklOrderInfo order)
        {
            // A null order or one without a positive YudingId is dropped without a write.
            if (order == null || order.YudingId <= 0)
            {
                return;
            }

            // Loads the stored row by the incoming YudingId.
            var olOrder = this.GetRepository<WklOrderInfo>().GetModel(order.YudingId);
            if (olOrder != null && olOrder.YudingId > 0)
            {
                // The incoming payload replaces the row, so the creation time and the local
                // booking and dining-order links are carried over; without this the update would
                // clear them.
                order.CreatedOn = olOrder.CreatedOn;
                order.PosBookId = olOrder.PosBookId;
                order.DiningOrderId = olOrder.DiningOrderId;
                this.GetRepository<WklOrderInfo>().Update(order);
            }
            else
            {
                // For a new booking, YudingIdapi is read as a comma list whose first number is
                // taken as the local dining order id; for example, "1024,1025" gives DiningOrderId
                // 1024, and a first entry that is not a number gives 0, which is skipped.
                if (!String.IsNullOrEmpty(order.YudingIdapi))
                {
                    List<long> idList = order.YudingIdapi.Split(',').Select(x => TryConvertUtil.ToLong(x, 0)).ToList();
                    if (idList != null && idList.Count > 0 && idList[0] > 0)
                    {
                        // DiningOrderId is set before the dining order is checked, so it stays set
                        // even when that order is not found.
                        order.DiningOrderId = idList[0];
                        var diningOrder = OrderBiz.Instance.GetOrder(idList[0]);//检测一次点菜单是否存在
                        // PosBookId is filled only when the dining order exists and already
                        // carries a booking id.
                        if (diningOrder != null && diningOrder.OrderId > 0 && diningOrder.BookOrderId > 0)
                        {
                            order.PosBookId = diningOrder.BookOrderId;
                        }
                    }
                }

                this.GetRepository<WklOrderInfo>().Create(order);
            }
        }
        public int GetOnlineIdByBookId(int posBookId)
        {
            var sql = $"SELECT ol_order_id FROM ol_book WHERE book_id={posBookId};";
            // The YmsOrderInfo repository serves here and in the SQL methods below only as the way
            // to the database connection for raw SQL.
            object objOnlineId = this.GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteScalar(sql);
            return TryConvertUtil.ToInt(objOnlineId);
        }
        /// <summary>
        /// 更新BookID
        /// </summary>
        /// <param name="yudingId"></param>
        /// <param name="bookId"></param>
        public void UpdateBookId(int yudingId, int bookId)
        {
            // Sets pos_book_id on the booking found by yuding_id.
            var sql = $"update ol_wkl_order set pos_book_id={bookId} where yuding_id={yudingId}";
            this.GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        public void DoneLog(int id)
        {
            // Marks one log row as done by its id.
            var sql = $"update ol_wkl_order_log set is_done=1 where id={id}";
            this.GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }
        /*
     * 
     * 余点点云预定-处理相关方法-开始
     * 
     */
        /// <summary>
        /// 跟新点菜单ID
        /// </summary>
        /// <param name="yuding_id"></param>
        /// <param name="diningOrderId"></param>
        public void UpdateYdDiningOrderId(int yuding_id, long diningOrderId)
        {
            // Sets dining_order_id on the booking found by yuding_id.
            var sql = $"UPDATE ol_wkl_order SET dining_order_id={diningOrderId} WHERE yuding_id={yuding_id};";
            this.GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 创建上传任务
        /// </summary>
        /// <param name="uploadType"></param>
        /// <param name="uploadParam"></param>
        public void CreatedUpload(WklOrderUploadType uploadType, object uploadParam)
        {
            // A null uploadParam is stored as an empty string, anything else as its JSON.
            WklOrderUpload taskInfo = new WklOrderUpload
            {
                UploadType = (sbyte)uploadType,
                UploadParam = uploadParam == null ? "" : JsonConvert.SerializeObject(uploadParam),
                CreatedOn = RMSDateTime.Now,
                ModifiedOn = RMSDateTime.Now,
                StatusCode = (sbyte)StatusCodeEnum.Normal
            };
            this.GetRepository<WklOrderUpload>().DBManager.Create(taskInfo);
        }

        /// <summary>
        /// 获取待上传列表
        /// </summary>
        /// <returns></returns>
        public List<WklOrderUpload> GetWaitUploadList()
        {
            ConditionCollection conds = new ConditionCollection();
            conds.Add(new Condition("upload_status", 0));
            // Unlike KbdBiz, no sort is applied, so the order is whatever the repository returns.
            return this.GetRepository<WklOrderUpload>().ListModel(conds);
        }

        /// <summary>
        /// 更新上传状态
        /// </summary>
        /// <param name="wklOrderUploadId"></param>
        /// <param name="uploadSuccess"></param>
        /// <param name="errorMsg"></param>
        public void UpdateYdUploadStatus(int wklOrderUploadId, bool uploadSuccess, string errorMsg)
        {
            // 1 marks success and 2 failure; the error text passes through EscapeSqlText, and null
            // is written as an empty quoted string.
            var sql = $"UPDATE ol_wkl_order_upload SET upload_status={(uploadSuccess ? 1 : 2)},error_msg='{EscapeSqlText(errorMsg)}' WHERE wkl_order_upload_id={wklOrderUploadId};";
            this.GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 获取点菜单ID
        /// </summary>
        /// <param name="diningOrderId">本地点菜单ID</param>
        /// <param name="olOrderId">云预订点菜单ID</param>
        /// <returns></returns>
        public WklOrderInfo GetModelByDiningOrderId(long diningOrderId, int olOrderId)
        {
            // The local dining order id is tried first, and the online order id only when that
            // finds nothing.
            WklOrderInfo yds = null;
            //先查询本地的点菜单ID
            if (diningOrderId > 0)
            {
                ConditionCollection conds = new ConditionCollection();
                conds.Add(new Condition("dining_order_id", diningOrderId));
                yds = this.GetRepository<WklOrderInfo>().GetModel(conds);
            }

            //如果本地点菜单ID不存在，再查询云预定的点菜单ID
            if (yds == null && olOrderId > 0)
            {
                // Maps the online order id to a local booking id through ol_book, the same mapping
                // GetBookIdByOnlineId uses.
                var sql = $"SELECT book_id FROM ol_book WHERE ol_order_id={olOrderId};";
                // A missing mapping yields the conversion default, and no pos_book_id lookup is
                // made for it.
                int posBookId = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql));
                ConditionCollection conds = new ConditionCollection();
                conds.Add(new Condition("pos_book_id", posBookId));
                yds = posBookId > 0 ? this.GetRepository<WklOrderInfo>().GetModel(conds) : null;
                if (yds != null)
                {
                    //更新点菜单ID
                    yds.DiningOrderId = diningOrderId;
                    // Writes only the DiningOrderId column, so a later call with the same dining
                    // order id is answered by the first lookup.
                    this.GetRepository<WklOrderInfo>().Update(yds, "DiningOrderId");
                }
            }

            return yds;
        }
        /*
         * 
         * 余点点云预定-处理相关方法-结束
         * 
         */

        private static string EscapeSqlText(string value)
        {
            // Doubles each backslash and each single quote before the text goes inside quotes;
            // null comes back as null.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
