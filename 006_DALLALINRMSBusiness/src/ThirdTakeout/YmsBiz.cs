/*
 * Stores reservation orders in ol_Yms_order and links each one to a POS booking in ol_book and to
 * a dining order. It also queues upload tasks and builds table, meal-period and dish snapshots for
 * the current shop. Save upserts by resv_order. GetModelByDiningOrderId can fall back through
 * ol_book to pos_book_id and then write the dining order id back onto the row. The upload queue
 * works in steps: CreatedUpload inserts a task, GetWaitUploadList reads tasks with upload_status
 * 0, and UpdateYdUploadStatus moves a task to 1 or 2. Every caller shares the single instance
 * exposed by Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;

namespace DALLALIN.RMS.Business.ThirdTakeout
{
    public class YmsBiz : BaseBiz
    {
        /// <summary>
        /// Private, so the only instance comes from the Instance property.
        /// </summary>
        private YmsBiz()
        {
        }

        /// <summary>
        /// Lock target used only while the singleton is being created.
        /// </summary>
        private static object obj = new object();
        private static YmsBiz _instance = null;
        public static YmsBiz Instance
        {
            get
            {
                // The outer check skips the lock on every call after the instance exists.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        // The second check, made inside the lock, stops two threads that both
                        // passed the outer check from each creating an instance.
                        if (_instance == null)
                        {
                            _instance = new YmsBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private static string EscapeSql(string value)
        {
            // Null becomes an empty string, so the quoted SQL literal comes out as ''. Any other
            // value goes through MySqlHelper.EscapeString so that quotes and backslashes stay
            // inside the single-quoted literal.
            return value == null ? "" : MySqlHelper.EscapeString(value);
        }


        #region 订单交换
        /// <summary>
        /// 保存YMS订单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public void Save(YmsOrderInfo model)
        {
            bool isInsert = false;
            // An upsert keyed on resv_order: the existing row is looked up first to decide between
            // Create and Update.
            ConditionCollection wc = new ConditionCollection();
            wc.Add(new Condition("resv_order", model.ResvOrder));
            var ydOrder = GetRepository<YmsOrderInfo>().GetModel(wc);
            // A found row whose YmsOrderId is zero or negative counts as missing, so a new row is
            // created.
            if (ydOrder == null || ydOrder.YmsOrderId <= 0)
            {
                isInsert = true;
            }
            else
            {
                // Copying the stored id makes Update target the existing row. Copying PosBookId
                // keeps the booking link already saved and overrides whatever the caller's model
                // held. Other columns are taken from the incoming model.
                model.YmsOrderId = ydOrder.YmsOrderId;
                model.PosBookId = ydOrder.PosBookId;
            }
            if (isInsert)
            {
                // CreatedOn is set only on insert, so an update leaves the caller's CreatedOn
                // value on the model.
                model.CreatedOn = DateTime.Now;
                model.ModifiedOn = DateTime.Now;
                GetRepository<YmsOrderInfo>().Create(model);
            }
            else
            {
                model.ModifiedOn = DateTime.Now;
                GetRepository<YmsOrderInfo>().Update(model);
            }
        }

        /// <summary>
        /// 更据预定单号获取订单
        /// </summary>
        /// <param name="resvOrder"></param>
        /// <returns></returns>
        public YmsOrderInfo GetModelByResvOrder(string resvOrder)
        {
            var wc = new ConditionCollection();
            wc.Add(new Condition("resv_order", resvOrder));
            return GetRepository<YmsOrderInfo>().GetModel(wc);
        }

        /// <summary>
        /// 更据diningOrderId获取订单
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public YmsOrderInfo GetModelByDiningOrderId(long diningOrderId, int olOrderId)
        {
            YmsOrderInfo model = null;
            // With zero or a negative diningOrderId the direct lookup is skipped and only the
            // ol_book fallback below can find a row.
            if (diningOrderId > 0)
            {
                var wc = new ConditionCollection();
                wc.Add(new Condition("dining_order_id", diningOrderId));
                model = GetRepository<YmsOrderInfo>().GetModel(wc);
            }
            //因为现在还存在点餐开台后，再进行预定的情况，此时订单里面还没有这个关系，所以由用
            if (model == null)
            {
                // The fallback goes from olOrderId to ol_book.book_id, then to the ol_Yms_order
                // row whose pos_book_id matches. Example: olOrderId 57 → book_id 12 → row with
                // pos_book_id 12.
                if (olOrderId > 0)
                {
                    string sqlOrder = string.Format($"SELECT book_id FROM ol_book WHERE ol_order_id={olOrderId};");
                    // With no ol_book row this yields 0, and no pos_book_id lookup is made for
                    // it.
                    int bookId = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sqlOrder), 0);
                    model = bookId > 0 ? GetModelByBookId(bookId) : null;
                    if (model != null)
                    {
                        // Writes the diningOrderId passed in back onto the found row. Only the
                        // DiningOrderId name is passed to Update. Later calls with the same
                        // diningOrderId then match in the direct lookup.
                        model.DiningOrderId = diningOrderId; 
                        GetRepository<YmsOrderInfo>().Update(model, "DiningOrderId");
                    }
                }
            }
            // Null when neither the direct lookup nor the ol_book fallback found a row.
            return model;
        }

        /// <summary>
        /// 更据bookId获取订单
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public YmsOrderInfo GetModelByBookId(int bookId)
        {
            var wc = new ConditionCollection();
            wc.Add(new Condition("pos_book_id", bookId));
            // Used by the fallback in GetModelByDiningOrderId to reach a row through its booking
            // id.
            return GetRepository<YmsOrderInfo>().GetModel(wc);
        }

        /// <summary>
        /// 直接更更新bookId，因为考虑到有可能把消费单关联密订单
        /// </summary>
        /// <returns></returns>
        public void UpdateYdOrderBookId(long YmsOrderId, int bookId)
        {
            // Raw SQL that sets only pos_book_id. Unlike Save, it does not touch ModifiedOn.
            string sql = string.Format($"UPDATE ol_Yms_order SET pos_book_id={bookId} WHERE Yms_order_id={YmsOrderId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 直接更更新订单号，因为考虑到有可能点菜单来关联此密订单
        /// </summary>
        /// <param name="YmsOrderId"></param>
        /// <param name="diningOrderId"></param>
        /// <returns></returns>
        public void UpdateYdDiningOrderId(long YmsOrderId, long diningOrderId)
        {
            // Sets only dining_order_id and leaves ModifiedOn as stored.
            string sql = string.Format($"UPDATE ol_Yms_order SET dining_order_id={diningOrderId} WHERE Yms_order_id={YmsOrderId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 更新密订单状态
        /// </summary>
        /// <param name="YmsOrderId"></param>
        /// <param name="orderStatus"></param>
        public void UpdateYdOrderStatus(long YmsOrderId, YmsOrderStatus orderStatus)
        {
            // The enum's integer value is written as a quoted literal. For example, a member with
            // value 3 produces order_status='3'.
            string sql = string.Format($"UPDATE ol_Yms_order SET order_status='{(int)orderStatus}' WHERE Yms_order_id={YmsOrderId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        public void UpdateYdOrderNo(long YmsOrderId, string resvOrder)
        {
            // The order number goes through EscapeSql before being placed inside the quoted
            // literal.
            string sql = string.Format($"UPDATE ol_Yms_order SET resv_order='{EscapeSql(resvOrder)}' WHERE Yms_order_id={YmsOrderId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        public void UpdateYdOrderTableCode(long YmsOrderId, string tableCode)
        {
            // The table code is escaped the same way as in UpdateYdOrderNo.
            string sql = string.Format($"UPDATE ol_Yms_order SET table_code='{EscapeSql(tableCode)}' WHERE Yms_order_id={YmsOrderId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        public int GetOnlineIdByBookId(int posBookId)
        {
            // The reverse of the ol_book step in GetModelByDiningOrderId: it maps book_id to
            // ol_order_id. Returns 0 when no ol_book row exists or the value does not convert.
            string sql = string.Format($"SELECT ol_order_id FROM ol_book WHERE book_id={posBookId};");
            return TryConvertUtil.ToInt(
                GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteScalar(sql), 0);
        }

        /// <summary>
        /// 修改Yms订单时间戳作为执行顺序
        /// </summary>
        /// <param name="YmsOrderId"></param>
        public void UpdateYdOrderTimestamp(long YmsOrderId)
        {
            // NOW() takes the database server's clock, not the application's DateTime.Now. Any
            // ordering by time_stamp therefore follows the server's time.
            string sql = string.Format($"UPDATE ol_Yms_order SET time_stamp=NOW() WHERE Yms_order_id={YmsOrderId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 获取接台订单账单
        /// </summary>
        /// <returns></returns>
        public List<YmsBookOrderForUpdateVModel.YmsBookOrderForUpdateVModel_Bill> GetOrderBill(long YmsOrderId)
        {
            // The returned list holds one bill, or none when the order row is not found.
            var bills = new List<YmsBookOrderForUpdateVModel.YmsBookOrderForUpdateVModel_Bill>();

            string sqlOrder = string.Format($"SELECT pos_book_id FROM `ol_Yms_order` where Yms_order_id={YmsOrderId}");
            // Chooses how to reach the dining order. With a booking link, the path is ol_book,
            // then the dining_order whose book_order_id equals the booking's ol_order_id
            // (pos_book_id 12 → ol_order_id 57 → book_order_id 57). Without a link, the stored
            // dining_order_id is used directly.
            if (TryConvertUtil.ToInt(GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteScalar(sqlOrder), 0) > 0)
            {
                sqlOrder = string.Format($@"SELECT * FROM `ol_Yms_order` yo
                        LEFT JOIN `ol_book` b ON yo.pos_book_id=b.book_id
                        LEFT JOIN dining_order o ON o.book_order_id=b.ol_order_id
                        WHERE yo.Yms_order_id={YmsOrderId}");
            }
            else
            {
                sqlOrder = string.Format($@"SELECT * FROM `ol_Yms_order` yo
                        LEFT JOIN dining_order o ON o.order_id=yo.dining_order_id
                        WHERE yo.Yms_order_id={YmsOrderId}");
            }

            // Only the first row of the joined result is read, so if several dining orders match,
            // only one feeds the bill.
            var tbOrder = GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteDataTable(sqlOrder);
            if (tbOrder != null && tbOrder.Rows.Count > 0)
            {
                var order = new YmsBookOrderForUpdateVModel.YmsBookOrderForUpdateVModel_Bill();
                order.area_code = TryConvertUtil.ToString(tbOrder.Rows[0]["area_code"], "");
                order.bbbc = TryConvertUtil.ToString(tbOrder.Rows[0]["meal_type_code"], "");
                // Formatted with a 24-hour clock, for example 2000-01-01 18:30:00.
                order.bbrq = TryConvertUtil.ToDateTime(tbOrder.Rows[0]["bill_date"]).ToString("yyyy-MM-dd HH:mm:ss");
                // The phone field is always sent empty.
                order.phone = "";
                order.sjje = TryConvertUtil.ToDecimal(tbOrder.Rows[0]["need_pay_amount"], 0m);
                order.table_code = TryConvertUtil.ToString(tbOrder.Rows[0]["table_code"], "");
                order.zdbh = TryConvertUtil.ToString(tbOrder.Rows[0]["serial_number"], "");
                // order_id comes from the joined dining_order. When the LEFT JOIN found none it
                // becomes 0, and mx is then never assigned here.
                long diningOrderId = TryConvertUtil.ToLong(tbOrder.Rows[0]["order_id"], 0);
                if (diningOrderId > 0)
                {
                    order.mx = new List<YmsBookOrderForUpdateVModel.YmsBookOrderForUpdateVModel_Bill_Dish>();
                    // The WHERE test on d.status_code also drops order lines whose dish row is
                    // missing. Only lines where both order_dish and dish have status_code 1 are
                    // listed.
                    var sqlDish = $@"SELECT 
                            d.dish_name, 
                            d.dish_serial,
                            od.dish_num,
                            od.actual_income
                            FROM order_dish od
                            LEFT JOIN dish d ON od.dish_id=d.dish_id
                            WHERE od.status_code=1 AND od.dining_order_id={diningOrderId} AND d.status_code=1";
                    var tbDish = GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteDataTable(sqlDish);
                    if (tbDish != null && tbDish.Rows.Count > 0)
                    {
                        tbDish.AsEnumerable()
                        .Select(x => new
                        {
                            DishName = TryConvertUtil.ToString(x["dish_name"], ""),
                            DishSerial = TryConvertUtil.ToString(x["dish_serial"], ""),
                            DishNum = TryConvertUtil.ToInt(x["dish_num"], 0),
                            ActualIncome = TryConvertUtil.ToDecimal(x["actual_income"], 0m),
                        })
                        .ToList()
                        .ForEach(x =>
                        {
                            // Each dish line repeats the bill's serial number in zdbh, and wdbz is
                            // always empty.
                            order.mx.Add(new YmsBookOrderForUpdateVModel.YmsBookOrderForUpdateVModel_Bill_Dish()
                            {
                                cmbh = x.DishSerial,
                                cmmc = x.DishName,
                                cmsl = x.DishNum,
                                sjje = x.ActualIncome,
                                zdbh = order.zdbh,
                                wdbz = "",
                            });
                        });
                    }
                }
                // The bill is added even when it has no dish lines.
                bills.Add(order);
            }

            return bills;
        }
        #endregion
        #region 订单执行上传

        /// <summary>
        /// 创建新的上传任务
        /// </summary>
        /// <param name="uploadType"></param>
        /// <param name="uploadParam"></param>
        public void CreatedUpload(YmsOrderUploadType uploadType, object uploadParam)
        {
            // Builds a queue entry; the task's parameters are stored as JSON text.
            var model = new YmsOrderUpload();
            // The cast to sbyte means the enum values must lie between -128 and 127.
            model.UploadType = (sbyte)uploadType;
            // A null parameter is stored as an empty string instead of the JSON text null.
            model.UploadParam = (uploadParam == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(uploadParam));
            // The timestamps come from RMSDateTime.Now, whereas Save uses DateTime.Now.
            model.CreatedOn = RMSDateTime.Now;
            model.ModifiedOn = RMSDateTime.Now;
            model.StatusCode = 1;
            GetRepository<YmsOrderUpload>().DBManager.Create(model);
        }

        /// <summary>
        /// 获取需要上传Yms订单
        /// </summary>
        /// <returns></returns>
        public List<YmsOrderUpload> GetWaitUploadList()
        {
            var wc = new ConditionCollection();
            // Selects pending tasks only. UpdateYdUploadStatus sets 1 or 2, so both successful and
            // failed tasks drop out of this query.
            wc.Add(new Condition("upload_status", 0));
            return GetRepository<YmsOrderUpload>().ListModel(wc);
        }

        /// <summary>
        /// 修改上传标志
        /// </summary>
        /// <param name="YmsOrderUploadId"></param>
        /// <param name="uploadSuccess"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public void UpdateYdUploadStatus(int YmsOrderUploadId, bool uploadSuccess, string errorMsg)
        {
            // Success maps to 1 and failure to 2, and a null errorMsg is stored as ''. The SQL
            // names the upload table itself; only the YmsOrderInfo repository's DBManager is used
            // to run it.
            string sql = string.Format($"UPDATE ol_Yms_order_upload SET upload_status={(uploadSuccess ? 1 : 2)},error_msg='{EscapeSql(errorMsg)}' WHERE Yms_order_upload_id={YmsOrderUploadId};");
            GetRepository<YmsOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }
        #endregion

        #region 盒子上传数据
        /// <summary>
        /// 获取桌台上传
        /// </summary>
        /// <returns></returns>
        public YmsSyncTableVModel GetSyncTableModel()
        {
            // Both lists start empty, so a query with no rows still returns empty lists, not null
            // ones.
            var yms = new YmsSyncTableVModel();
            yms.areas = new List<YmsSyncTableVModel.yms_areas>();
            yms.tables = new List<YmsSyncTableVModel.yms_tables>();
            //验证是否设置了楼层
            var sql = $@"
select 
fs.serial_number AS area_code,
fs.floor_name AS area_name,
fs.sort_index as area_index,
dt.table_serial AS table_code,
dt.table_name AS table_name,
dt.table_people_num AS max_people_num,
dt.status_code
from dining_table dt
inner join floor_setting fs on dt.floor_id=fs.floor_setting_id
where dt.status_code=1 and dt.is_allow_book=1 and dt.table_status=1 and dt.created_org={ShopConfig.Instance.ShopOrg}";
            // The inner join on floor_setting leaves out tables whose floor_id has no floor row.
            // The filters keep only active, bookable tables with table_status 1 that belong to the
            // current shop organization.
            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            if (dt != null)
            {
                // Areas come from grouping table rows by area_code, taking the name and sort index
                // from the first row in each group. Three tables on one floor therefore yield one
                // area entry.
                dt.AsEnumerable().Select(x => new
                {
                    area_code = TryConvertUtil.ToString(x["area_code"], ""),
                    area_name = TryConvertUtil.ToString(x["area_name"], ""),
                    area_index = TryConvertUtil.ToInt(x["area_index"], 0),
                    table_code = TryConvertUtil.ToString(x["table_code"], ""),
                    table_name = TryConvertUtil.ToString(x["table_name"], ""),
                    max_people_num = TryConvertUtil.ToString(x["max_people_num"], ""),
                    status_code = TryConvertUtil.ToInt(x["status_code"], 0),
                })
                 .ToList()
                 .GroupBy(x => x.area_code)
                 .Select(x => new
                 {
                     area_code = x.Key,
                     area_name = x.FirstOrDefault().area_name,
                     area_index = x.FirstOrDefault().area_index,
                 })
                 .ToList()
                 .ForEach(x =>
                 {
                     yms.areas.Add(new YmsSyncTableVModel.yms_areas()
                     {
                         area_code = x.area_code,
                         area_name = x.area_name,
                         sort_id = x.area_index,
                     });
                 });

                // Every returned table row becomes one table entry, and max_people_num is sent as
                // text.
                dt.AsEnumerable().Select(x => new
                {
                    area_code = TryConvertUtil.ToString(x["area_code"], ""),
                    area_name = TryConvertUtil.ToString(x["area_name"], ""),
                    area_index = TryConvertUtil.ToInt(x["area_index"], 0),
                    table_code = TryConvertUtil.ToString(x["table_code"], ""),
                    table_name = TryConvertUtil.ToString(x["table_name"], ""),
                    max_people_num = TryConvertUtil.ToString(x["max_people_num"], ""),
                    status_code = TryConvertUtil.ToInt(x["status_code"], 0),
                })
                .ToList()
                .ForEach(x =>
                {
                    // Since the query keeps only status_code 1, status comes out as "1" for each
                    // row it returns.
                    yms.tables.Add(new YmsSyncTableVModel.yms_tables()
                    {
                        table_code = x.table_code,
                        table_name = x.table_name,
                        area_code = x.area_code,
                        max_people_num = x.max_people_num,
                        status = (x.status_code == 1 ? "1" : "0"),
                    });
                });
            }
            return yms;
        }

        /// <summary>
        /// 获取营业下天段上传
        /// </summary>
        /// <returns></returns>
        public YmsSyncBusinessTimespanVModel GetSyncBusinessTimespanModel()
        {
            // mealtypes starts empty, so no matching rows gives an empty list.
            var yms = new YmsSyncBusinessTimespanVModel();
            yms.mealtypes = new List<YmsSyncBusinessTimespanVModel.yms_meal>();
            var sql = $@"
SELECT business_timespan_serial,`name` FROM `business_timespan` 
WHERE created_org={ShopConfig.Instance.ShopOrg} AND status_code=1 AND is_enabled=1";
            // Only enabled, active business time spans of the current shop organization are read.
            // Each serial is sent as mealtype_code.
            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            if (dt != null)
            {
                dt.AsEnumerable().Select(x => new
                {
                    business_timespan_serial = TryConvertUtil.ToString(x["business_timespan_serial"], ""),
                    name = TryConvertUtil.ToString(x["name"], ""),
                })
                .ToList()
                .ForEach(x =>
                {
                    yms.mealtypes.Add(new YmsSyncBusinessTimespanVModel.yms_meal()
                    {
                        mealtype_code = x.business_timespan_serial,
                        mealtype_name = x.name,
                    });
                });
            }
            return yms;
        }

        /// <summary>
        /// 获取普通菜品相关数据
        /// </summary>
        /// <returns></returns>
        public YmsSyncDishVModel_Normal GetSyncDishModel_Normal()
        {
            var yms = new YmsSyncDishVModel_Normal();
            //菜品数据
            var dishPriceList = OrderBiz.Instance.FindDishPriceViewList(DateTime.Now, null);
            // Keeps dishes with PackageCategory 0 and the Common dish property.
            var dishPriceValidList = dishPriceList.FindAll(x => x.Dish.PackageCategory == 0 && x.Dish.DishProperty == BusinessLogicCommon.Enums.DishPropertyType.Common);
            dishPriceValidList.ToList().ForEach(item =>
            {
                // One entry is added per unit, using that unit's Price0. A dish with three units
                // yields three entries that share yddisid and cmbh but differ in cmje and dwmc.
                item.Units.ForEach(unitItem =>
                {
                    yms.cms.Add(new YmsSyncDishVModel_Normal.yms_cms()
                    {
                        yddisid = (int)item.Dish.DishId,
                        xlbh = item.DishType.DishTypeSerial,
                        dishTypeId = (int)item.DishType.DishTypeId,
                        cmbh = item.Dish.DishSerial,
                        cmmc = item.Dish.DishName,
                        cmje = unitItem.CurrentPrice.Price0,
                        dwmc = unitItem.PortionsName,
                        pycode = item.Dish.DishSpell,
                        status = "1",
                    });
                });
            });
            //做法数据
            var requestAll = DishPracticeBiz.Instance.FindAllRequestList();
            // The loop runs per entry, not per dish. A dish with several units therefore has its
            // practices queried and added once for each unit.
            foreach (var item in yms.cms)
            {
                var practices = DishPracticeBiz.Instance.FindDishCookieMappingList(item.yddisid);
                if (practices != null && practices.Count > 0)
                {
                    foreach (var itemRequest in practices)
                    {
                        // method_name is null when no loaded request has the mapping's
                        // DishCookieId.
                        yms.making_method.Add(new YmsSyncDishVModel_Normal.yms_making_method()
                        {
                            cmbh = item.cmbh,
                            method_name = requestAll.Find(z => z.RequestId == itemRequest.DishCookieId)?.RequestName,
                        });
                    }
                }
            }

            //类别数据
            var allDishType = DishCategoryBiz.Instance.FindDishTypesList();
            // The categories are derived from the dish entries built above. Dishes in types 11 and
            // 12, both with parent 1, give small types 11 and 12 and big type 1.
            var smallDishTypeIds = yms.cms.Select(x => x.dishTypeId).Distinct().ToList();
            var smallDishTypeValid = allDishType.FindAll(x => smallDishTypeIds.Contains(x.DishTypeId)).ToList();
            var bigDishTypeIds = smallDishTypeValid.Select(x => x.ParentId).Distinct().ToList();
            var bigDishTypeValid = allDishType.FindAll(x => bigDishTypeIds.Contains(x.DishTypeId)).ToList();
            // Only small types with a ParentId above 0 and StatusCode 1 are included. dlbh is the
            // parent's serial, or "" when the parent is not in allDishType.
            yms.xls = smallDishTypeValid.FindAll(x => x.ParentId > 0 && x.StatusCode == 1).Select(x => new YmsSyncDishVModel_Normal.yms_xls()
            {
                dlbh = allDishType.Find(z => z.DishTypeId == x.ParentId)?.DishTypeSerial ?? "",
                xlbh = x.DishTypeSerial,
                xlmc = x.DishTypeName,
                status = "1",
            }).ToList();

            // Big types are every type whose id appeared as a ParentId above, with no status
            // filter.
            yms.dls = bigDishTypeValid.Select(x => new YmsSyncDishVModel_Normal.yms_dls()
            {
                dlbh = x.DishTypeSerial,
                dlmc = x.DishTypeName,
                status = "1",
            }).ToList();
            // The result holds the dish, making-method and category data gathered above.
            return yms;
        }
        #endregion
    }
}
