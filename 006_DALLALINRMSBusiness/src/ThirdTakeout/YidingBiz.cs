/*
 * Data access for orders from the Yiding booking channel, stored in ol_yiding_order and linked to
 * local bookings in ol_book and to dining orders. A single shared instance upserts orders by
 * reservation number and finds them by dining order, booking or reservation. It updates single
 * columns with hand-built SQL, assembles the bill payload for an order, and keeps a queue of
 * pending uploads in ol_yiding_order_upload. Numeric values go into the SQL as they are, while
 * text values pass through EscapeSql before being quoted.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yiding.YidingBookOrderForUpdateVModel;

namespace DALLALIN.RMS.Business.ThirdTakeout
{
    public class YidingBiz : BaseBiz
    {
        private static YidingBiz _instance = null;
        private static readonly object obj = new object();
        /// <summary>
        /// Lazily creates the one instance; the second null check inside the lock keeps two threads
        /// that both saw null from each creating one.
        /// </summary>
        public static YidingBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new YidingBiz();
                        }
                    }
                }

                return _instance;
            }
        }
        private YidingBiz()
        { }



        /// <summary>
        /// Upserts by resv_order. When a stored row with a positive id exists, its id and
        /// pos_book_id are copied onto the incoming model before the update, so an update never
        /// changes the booking link. Otherwise the row is inserted with both timestamps set.
        /// </summary>
        public void Save(YidingOrderInfo model)
        {
            bool isInsert = false;
            ConditionCollection wheres = new ConditionCollection();
            wheres.Add(new Condition("resv_order", model.ResvOrder));
            var dbModel = GetRepository<YidingOrderInfo>().GetModel(wheres);
            if (dbModel == null || dbModel.YidingOrderId <= 0)
            {
                isInsert = true;
            }
            else
            {
                model.YidingOrderId = dbModel.YidingOrderId;
                model.PosBookId = dbModel.PosBookId;
            }

            if (isInsert)
            {
                model.CreatedOn = DateTime.Now;
                model.ModifiedOn = DateTime.Now;
                GetRepository<YidingOrderInfo>().Create(model);
            }
            else
            {
                model.ModifiedOn = DateTime.Now;
                GetRepository<YidingOrderInfo>().Update(model);
            }
        }

        public YidingOrderInfo GetModelByResvOrder(string resvOrder)
        {
            ConditionCollection wheres = new ConditionCollection();
            wheres.Add(new Condition("resv_order", resvOrder));
            return GetRepository<YidingOrderInfo>().GetModel(wheres);
        }

        /// <summary>
        /// Looks up by dining_order_id first. If that finds nothing and an online order id is
        /// given, it follows ol_book from ol_order_id to book_id, then to the order whose
        /// pos_book_id matches.
        /// </summary>
        public YidingOrderInfo GetModelByDiningOrderId(long diningOrderId, int olOrderId)
        {
            YidingOrderInfo model = null;
            if (diningOrderId > 0)
            {
                ConditionCollection wheres = new ConditionCollection();
                wheres.Add(new Condition("dining_order_id", diningOrderId));
                model = GetRepository<YidingOrderInfo>().GetModel(wheres);
            }

            if (model == null && olOrderId > 0)
            {
                string sql = $@"SELECT book_id FROM ol_book WHERE ol_order_id={olOrderId};";
                // A missing booking row converts to 0, and no pos_book_id lookup is made for it.
                var bookId = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql), 0);
                model = bookId > 0 ? GetModelByBookId(bookId) : null;
                // Writes the given dining order id onto the order found through the booking, so
                // the next call with the same id is answered by the first lookup; only that column
                // is updated.
                if (model != null)
                {
                    model.DiningOrderId = diningOrderId;
                    GetRepository<YidingOrderInfo>().Update(model, "DiningOrderId");
                }
            }
            return model;
        }

        public YidingOrderInfo GetModelByBookId(int bookId)
        {
            ConditionCollection wheres = new ConditionCollection();
            wheres.Add(new Condition("pos_book_id", bookId));
            return GetRepository<YidingOrderInfo>().GetModel(wheres);
        }

        public void UpdateYdOrderBookId(long yidingOrderId, int bookId)
        {
            var sql = $@"UPDATE ol_yiding_order SET pos_book_id={bookId} WHERE yiding_order_id={yidingOrderId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        public void UpdateYdDiningOrderId(long yidingOrderId, long diningOrderId)
        {
            var sql = $@"UPDATE ol_yiding_order SET dining_order_id={diningOrderId} WHERE yiding_order_id={yidingOrderId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// The enum's integer value is written as a quoted literal, so a status with value 3 is
        /// stored as '3'.
        /// </summary>
        public void UpdateYdOrderStatus(long yidingOrderId, YidingOrderStatus orderStatus)
        {
            var sql = $@"UPDATE ol_yiding_order SET order_status='{(int)orderStatus}' WHERE yiding_order_id={yidingOrderId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Text parameters are escaped before being embedded; a null value stores an empty string
        /// rather than NULL.
        /// </summary>
        public void UpdateYdOrderNo(long yidingOrderId, string resvOrder)
        {
            var sql = $@"UPDATE ol_yiding_order SET resv_order='{EscapeSql(resvOrder)}' WHERE yiding_order_id={yidingOrderId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        public void UpdateYdOrderTableCode(long yidingOrderId, string tableCode)
        {
            var sql = $@"UPDATE ol_yiding_order SET table_code='{EscapeSql(tableCode)}' WHERE yiding_order_id={yidingOrderId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Returns 0 when no booking row has this book_id.
        /// </summary>
        public int GetOnlineIdByBookId(int posBookId)
        {
            var sql = $@"SELECT ol_order_id FROM ol_book WHERE book_id={posBookId};";
            return TryConvertUtil.ToInt(GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteScalar(sql), 0);
        }

        public void UpdateYdOrderTimestamp(long yidingOrderId)
        {
            var sql = $@"UPDATE ol_yiding_order SET time_stamp=NOW() WHERE yiding_order_id={yidingOrderId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Builds the bill payload for one order as a list with at most one entry. The first row of
        /// the query becomes the header, and when it has a dining order, its active dishes become
        /// the lines. An empty list means the order row was not found.
        /// </summary>
        public List<YidingBookOrderForUpdateVModel_Bill> GetOrderBill(long yidingOrderId, int settleAmountType)
        {
            var vms = new List<YidingBookOrderForUpdateVModel_Bill>();
            string sql = $"SELECT pos_book_id FROM `ol_yiding_order` where yiding_order_id={yidingOrderId}";
            // With a linked booking, the dining order is reached through ol_book by book_order_id;
            // without one, through the dining_order_id stored on the order. Both queries use left
            // joins, so the order row comes back even when nothing is linked yet.
            if (TryConvertUtil.ToInt(GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteScalar(sql), 0) > 0)
            {
                sql = $@"SELECT 
                        yo.area_code,yo.meal_type_code,o.bill_date,
                        o.need_pay_amount as order_need_pay_amount,c.sale_income as consumption_sale_income,
                        yo.table_code,o.serial_number,o.order_id
                        FROM `ol_yiding_order` yo
                        LEFT JOIN `ol_book` b ON yo.pos_book_id=b.book_id
                        LEFT JOIN dining_order o ON o.book_order_id=b.ol_order_id
                        LEFT JOIN consumption c on o.consumption_id=c.consumption_id
                        WHERE yo.yiding_order_id={yidingOrderId}";
            }
            else
            {
                sql = $@"SELECT 
                        yo.area_code,yo.meal_type_code,o.bill_date,
                        o.need_pay_amount as order_need_pay_amount,c.sale_income as consumption_sale_income,
                        yo.table_code,o.serial_number,o.order_id
                        FROM `ol_yiding_order` yo
                        LEFT JOIN dining_order o ON o.order_id=yo.dining_order_id
                        LEFT JOIN consumption c on o.consumption_id=c.consumption_id
                        WHERE yo.yiding_order_id={yidingOrderId}";
            }
            var orderDt = GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteDataTable(sql, false);
            // Only the first row is read; if the booking route matches several dining orders, the
            // rest are ignored.
            if (orderDt != null && orderDt.Rows.Count > 0)
            {
                var order = new YidingBookOrderForUpdateVModel_Bill();
                order.area_code = TryConvertUtil.ToString(orderDt.Rows[0]["area_code"], "");
                order.bbbc = TryConvertUtil.ToString(orderDt.Rows[0]["meal_type_code"], "");
                order.bbrq = TryConvertUtil.ToDateTime(orderDt.Rows[0]["bill_date"]).ToString("yyyy-MM-dd HH:mm:ss");
                order.phone = "";
                // A settleAmountType of 0 reports the order's need_pay_amount; any other value
                // reports the consumption's sale_income, converted to 0 when absent.
                if (settleAmountType == 0)
                {
                    order.sjje = TryConvertUtil.ToDecimal(orderDt.Rows[0]["order_need_pay_amount"], 0);
                }
                else
                {
                    order.sjje = TryConvertUtil.ToDecimal(orderDt.Rows[0]["consumption_sale_income"], 0);
                }
                order.table_code = TryConvertUtil.ToString(orderDt.Rows[0]["table_code"], "");
                order.zdbh = TryConvertUtil.ToString(orderDt.Rows[0]["serial_number"], "");
                var orderId = TryConvertUtil.ToLong(orderDt.Rows[0]["order_id"], 0);
                // An order_id of 0 means the left join found no dining order, so mx is not
                // assigned here rather than being set to an empty list.
                if (orderId > 0)
                {
                    order.mx = new List<YidingBookOrderForUpdateVModel_Bill_Dish>();
                    // Only dish lines with status_code 1 on dishes with status_code 1 are
                    // included; the WHERE test on d also drops lines whose dish row is missing.
                    sql = $@"SELECT 
                            d.dish_name, 
                            d.dish_serial,
                            od.dish_num,
                            od.actual_income
                            FROM order_dish od
                            LEFT JOIN dish d ON od.dish_id=d.dish_id
                            WHERE od.status_code=1 AND od.dining_order_id={orderId} AND d.status_code=1";
                    var dishDt = GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteDataTable(sql, false);
                    if (dishDt != null && dishDt.Rows.Count > 0)
                    {
                        var dishs = dishDt.AsEnumerable().Select(x => new
                        {
                            DishName = TryConvertUtil.ToString(x["dish_name"], ""),
                            DishSerial = TryConvertUtil.ToString(x["dish_serial"], ""),
                            DishNum = TryConvertUtil.ToInt(x["dish_num"], 0),
                            ActualIncome = TryConvertUtil.ToDecimal(x["actual_income"], 0),
                        }).ToList();
                        dishs.ForEach(x =>
                        {
                            // Each line repeats the bill's serial number in zdbh, and wdbz is
                            // always blank.
                            order.mx.Add(new YidingBookOrderForUpdateVModel_Bill_Dish()
                            {
                                cmbh = x.DishSerial,
                                cmmc = x.DishName,
                                cmsl = x.DishNum,
                                sjje = x.ActualIncome,
                                zdbh = order.zdbh,
                                wdbz = ""
                            });
                        });
                    }
                }

                vms.Add(order);
            }

            return vms;
        }

        /// <summary>
        /// Queues an upload. The parameter object is stored as JSON, or as an empty string when it
        /// is null, together with the upload type and status_code 1; upload_status is not set here.
        /// </summary>
        public void CreatedUpload(YidingOrderUploadType uploadType, object uploadParam)
        {
            YidingOrderUpload model = new YidingOrderUpload();
            model.UploadType = (sbyte)uploadType;
            model.UploadParam = uploadParam == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(uploadParam);
            model.CreatedOn = RMSDateTime.Now;
            model.ModifiedOn = RMSDateTime.Now;
            model.StatusCode = 1;
            GetRepository<YidingOrderUpload>().DBManager.Create(model);
        }

        /// <summary>
        /// Waiting uploads are the rows with upload_status 0. UpdateYdUploadStatus sets 1 on
        /// success or 2 on failure, so either outcome removes a row from this list.
        /// </summary>
        public List<YidingOrderUpload> GetWaitUploadList()
        {
            var where = new ConditionCollection();
            where.Add(new Condition("upload_status", 0));
            return GetRepository<YidingOrderUpload>().ListModel(where);
        }

        /// <summary>
        /// Records the outcome and error text of one queued upload; a null message is stored as an
        /// empty string.
        /// </summary>
        public void UpdateYdUploadStatus(int yidingOrderUploadId, bool uploadSuccess, string errorMsg)
        {
            var sql = $"UPDATE ol_yiding_order_upload SET upload_status={(uploadSuccess ? 1 : 2)},error_msg='{EscapeSql(errorMsg)}' WHERE yiding_order_upload_id={yidingOrderUploadId};";
            GetRepository<YidingOrderInfo>().DBManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// MySqlHelper.EscapeString escapes quotes and backslashes so the value can sit inside a
        /// single-quoted MySQL literal; null maps to an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : MySqlHelper.EscapeString(value);
        }
    }
}
