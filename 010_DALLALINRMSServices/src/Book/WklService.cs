/*
 * Keeps this POS in step with a remote booking service through signed JSON posts. Inbound,
 * SyncTable and SyncDish push local areas, tables and dishes. SyncOrder pulls online bookings,
 * logs them, then creates, cancels or converts local reservations according to each booking's
 * status. Outbound, POS events such as opening, swapping or cancelling a table and settling a bill
 * are queued through CreatedUpload as typed tasks with a JSON parameter; UploadWkl later drains
 * that queue and posts each task. Every request carries api_appid, a Unix-seconds timestamp and a
 * sign built from appId, that timestamp and key, all read once when Instance is first built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALLALIN.RMS.Services;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.DataModels.Wkl;
using DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Wkl;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Book;
using System.Security.Cryptography;
using DALLALIN.RMS.DTO.DataModel.ViewModels.Book;
using DALLALIN.RMS.Business;
using System.Web;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.Services.Book
{
    /// <summary>
    /// 旺客来
    /// </summary>
    public class WklService
    {
        /// <summary>
        /// 数据同步 桌台
        /// </summary>
        public static readonly string Wkl_Sync_Table = "https://s.wangkelai.cn/Api/Self/Areas.aspx";
        /// <summary>
        /// 数据同步 菜品
        /// </summary>
        public static readonly string Wkl_Sync_Dish = "https://s.wangkelai.cn/Api/Self/Menus.aspx";
        /// <summary>
        /// 列表 在线预定 订单
        /// </summary>
        public static readonly string Wkl_Sync_Order = "https://s.wangkelai.cn/Api/Self/YudingSelects.aspx";
        /// <summary>
        /// 用餐结算
        /// </summary>
        public static readonly string Wkl_Order_Settle = "https://s.wangkelai.cn/Api/Self/PosPay.aspx";
        /// <summary>
        /// 开台
        /// </summary>
        public static readonly string Wkl_Pos_Open = "https://s.wangkelai.cn/Api/Self/PosOpen.aspx";
        /// <summary>
        /// 换台
        /// </summary>
        public static readonly string Wkl_Pos_SwapTable = "https://s.wangkelai.cn/Api/Self/PosChange.aspx";
        /// <summary>
        /// 撤台
        /// </summary>
        public static readonly string Wkl_Pos_Cancel = "https://s.wangkelai.cn/Api/Self/PosCancel.aspx";

        /// <summary>
        /// Shared instance, created lazily. Once set it is never replaced, so the settings below
        /// are loaded only on the first access.
        /// </summary>
        private static WklService _instance;
        /// <summary>
        /// The first access builds the instance and loads the enable flag, app id and secret. If
        /// loading throws, the error is logged but the instance is kept with IsEnable false and
        /// empty credentials, and later accesses do not retry.
        /// </summary>
        public static WklService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WklService();
                    try
                    {
                        // The shop setting decides IsEnable. In the code here, that flag only
                        // gates queuing in CreatedUpload; the sync and upload methods do not check
                        // it.
                        var shopres = ROMShopProxy.Instance.GetShopInfo(true, 15);
                        _instance.IsEnable = shopres.IsOpenWkl;
                        // Missing dictionary entries fall back to empty strings, so signing still
                        // runs with empty parts.
                        _instance.appId = DictionaryDataBiz.Instance.GetDictionaryItemByKey("Wkl_AppId")?.DataValue ?? "";
                        _instance.key = DictionaryDataBiz.Instance.GetDictionaryItemByKey("Wkl_Secret")?.DataValue ?? "";                            
                        // Logs the resulting flag so the module's state can be seen after startup.
                        LogUtil.Info("旺客来模块开启状态:" + _instance.IsEnable.ToString());
                    }
                    catch (Exception e)
                    {
                        // The instance is still returned below even when this fails.
                        LogUtil.Error("检查门店旺客来开通状态error", e);
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// App id and secret shared by every signed request. They are assigned only inside
        /// Instance.
        /// </summary>
        private string appId = string.Empty;
        private string key = string.Empty;

        /// <summary>
        /// Taken from the shop setting when Instance is built. The public setter lets other code
        /// change it afterwards.
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// Private, so the only way to obtain an instance is through Instance.
        /// </summary>
        private WklService()
        {

        }

        /// <summary>
        /// 同步桌台
        /// </summary>
        public void SyncTable()
        {
            // Pushes all local areas and tables in one request. Any failure in building, posting
            // or parsing is logged and swallowed, so the caller gets no result or error back.
            try
            {
                var areaDatas = WklBiz.Instance.GetSyncAreaModel();
                var tableDatas = WklBiz.Instance.GetSyncTableModel();
                // The timestamp and sign are computed together so the server can check the sign
                // against the same seconds value. For example, appId "a", timestamp 100 and key
                // "k" are hashed as the text "a100k".
                long timestamp = ConvertDateTimeInt(RMSDateTime.Now);
                string hash = MD5Encrypt(appId + timestamp.ToString() + key).ToLower();

                // areas and tables are embedded as JSON text strings inside the outer body, not as
                // nested objects.
                var param = new
                {
                    api_appid = appId,
                    timestamp = timestamp,
                    sign = hash,
                    areas = JsonConvert.SerializeObject(areaDatas),
                    tables = JsonConvert.SerializeObject(tableDatas)
                };

                var postData = JsonConvert.SerializeObject(param);
               
                // Posts the serialized body and returns the reply as a raw string.
                string postString = NetUtil.Post(Wkl_Sync_Table, postData);
                // A reply that is not valid JSON makes this throw into the catch below.
                JsonConvert.DeserializeAnonymousType(postString, new { code = "0", msg = "" });
            }
            catch (Exception ex)
            {
                LogUtil.Error("同步【旺客来】桌台失败", ex);
            }
        }

        /// <summary>
        /// 同步菜品
        /// </summary>
        public void SyncDish()
        {
            // Uses the same signed-request pattern as SyncTable, but the dish payload comes
            // prebuilt from WklBiz. Only the auth fields are filled in here.
            try
            {
                var param = WklBiz.Instance.GetSyncDishModel();
                param.timestamp = ConvertDateTimeInt(RMSDateTime.Now);
                param.api_appid = appId;
                // The sign must be computed after the timestamp is set on the model, because it
                // hashes that same value.
                param.sign = MD5Encrypt(appId + param.timestamp.ToString() + key).ToLower();

                var postData = JsonConvert.SerializeObject(param);
               
                string postString = NetUtil.Post(Wkl_Sync_Dish, postData);
                // Parsing only checks that the reply is JSON; a parse failure is logged by the
                // catch.
                var resultData = JsonConvert.DeserializeAnonymousType(postString, new { code = "0", msg = "" });
            }
            catch (Exception ex)
            {
                LogUtil.Error("同步【旺客来】商品失败", ex);
            }
        }

        /// <summary>
        /// 同步订单
        /// </summary>
        public void SyncOrder()
        {
            //同步在线订单数据
            long timestamp = ConvertDateTimeInt(RMSDateTime.Now);
            // Unlike the other sync methods, nothing here catches errors from building, posting or
            // parsing the order list, so those exceptions reach the caller. Only the per-order
            // processing below is guarded.
            string hash = MD5Encrypt(appId + timestamp.ToString() + key).ToLower();

            var param = new
            {
                api_appid = appId,
                timestamp = timestamp,
                sign = hash
            };

            var postData = JsonConvert.SerializeObject(param);
            
            string postString = NetUtil.Post(Wkl_Sync_Order, postData);

            // The reply's datalist is bound to WklOrderVModel items. A missing or empty list skips
            // all processing.
            var orderdata = JsonConvert.DeserializeAnonymousType(postString, new
            {
                code = "0",
                msg = "",
                datalist = new List<WklOrderVModel>()
            });


            if (orderdata != null && orderdata.datalist != null && orderdata.datalist.Count > 0)
            {
                List<WklOrderLogInfo> datalogs = new List<WklOrderLogInfo>();


                foreach (var item in orderdata.datalist)
                {
                    // Each remote booking becomes a log row with IsDone 0, and its dish list is
                    // kept as JSON text. All rows are saved before any processing, and a row moves
                    // out of IsDone 0 only when DoneLog runs for it below.
                    var datalog = new WklOrderLogInfo()
                    {
                        IsDone = 0,
                        YudingId = item.yuding_id,
                        YudingDate = item.yuding_date,
                        YudingShiduan = item.yuding_shiduan,
                        YudingDdtime = item.yuding_ddtime,
                        YudingUsername = item.yuding_username,
                        YdingUsertel = item.yuding_usertel,
                        YudingSex = item.yuding_sex,
                        LoginName1 = item.login_name1,
                        YudingZuoshu = item.yuding_zuoshu,
                        YudingRenshu = item.yuding_renshu,
                        YudingCanbiao = item.yuding_canbiao,
                        YudingMoneyd = item.yuding_moneyd,
                        YudingAreas = item.yuding_areas,
                        YudingAreasapi = item.yuding_areasapi,
                        YudingZuoshus = item.yuding_zuoshus,
                        YudingRenshus = item.yuding_renshus,
                        YudingIdapi = item.yuding_idapi,
                        YudingStatu = item.yuding_statu,
                        Menulist = JsonConvert.SerializeObject(item.menulist),
                        CreatedOn = RMSDateTime.Now,
                        ModifyOn = RMSDateTime.Now,
                        StatusCode = 1
                    };

                    datalogs.Add(datalog);
                }

                //保存到日志表
                WklBiz.Instance.SaveOrderLogs(datalogs);

                // Each logged order is processed inside its own try. A failing order is logged and
                // the loop moves on; DoneLog runs only when that order's whole case succeeds.
                foreach (var log in datalogs)
                {
                    try
                    {
                        // Builds the order model that WklBiz stores, and that the cases below
                        // read, from the log row.
                        var syncOrder = DALLALIN.RMS.BusinessLogicCommon.ObjectCopyUtil.CopyFrom<WklOrderLogInfo, WklOrderInfo>(log);
                        WklBiz.Instance.SaveOrder(syncOrder);

                        //预订所关联的所有桌台
                        var tableIds = syncOrder.YudingAreasapi.Split(",").Select(x => x.ToInt()).ToList();
                        // Remote table ids come from the comma-separated text in YudingAreasapi.
                        // For example, "3,5" gives ids 3 and 5, which are matched against local
                        // DiningTableId. The table names found are used only in the debug line.
                        var diningTables = TableBiz.Instance.FindDiningTableList().FindAll(x => tableIds.Contains(x.DiningTableId));

                        //预订编号关联的桌台KEy
                        var tableIdStr = string.Join(",", diningTables.Select(x => x.TableName).ToList());

                        LogUtil.Debug(string.Format("开始处理【旺客来】订单，单号:[{0}],状态:[{1}],桌台:[{2}],预订人:[{3}],预订手机:[{4}],预订时间:[{5}]", syncOrder.YudingId, ((WklOrderStatus)syncOrder.YudingStatu).ToString(), tableIdStr, syncOrder.YudingUsername, syncOrder.YdingUsertel, syncOrder.YudingDate.ToString("yyyy-MM-dd") + " " + syncOrder.YudingDdtime));
                        // The remote status picks the action. A status other than the three cases
                        // does nothing here but still marks the log done.
                        switch ((WklOrderStatus)syncOrder.YudingStatu)
                        {
                            case WklOrderStatus.Book:   //已经成功预约

                                // If an online booking id exists for this order's PosBookId,
                                // SaveBookOrder edits that booking; otherwise it creates a new
                                // one.
                                var ydOrderId = WklBiz.Instance.GetOnlineIdByBookId(syncOrder.PosBookId);
                                List<WklOrderDishVModel> dishList = JsonConvert.DeserializeObject<List<WklOrderDishVModel>>(syncOrder.Menulist);
                                // The set-meal amount YudingCanbiao is passed along so a merged
                                // package line can take that price.
                                var posdishList = ConvertToDishList(dishList, syncOrder.YudingCanbiao);

                                var bookId = SaveBookOrder(ydOrderId, syncOrder, posdishList);
                                // SaveBookOrder returns 0 when saving fails; the log is then left
                                // undone instead of storing that 0 as the booking id.
                                if (bookId <= 0)
                                {
                                    throw new InvalidOperationException("保存【旺客来】线上预订单失败");
                                }
                                // Stores the local booking id against the remote YudingId.
                                WklBiz.Instance.UpdateBookId(syncOrder.YudingId, bookId);
                                break;
                            case WklOrderStatus.CancenlBook:
                                // Cancels only when a local booking is found. The first configured
                                // booking-cancel reason is used, or 0 when none exist.
                                var olOrderId = WklBiz.Instance.GetOnlineIdByBookId(syncOrder.PosBookId);
                                if (olOrderId > 0)
                                {
                                    var reservation = new Reservation(olOrderId);
                                    var reasons = ReasonBiz.Instance.FindReasonList(ReasonType.BookCancel);
                                    reservation.Cancel(reasons == null || reasons.Count == 0 ? 0 : reasons.FirstOrDefault().ReasonId);
                                }
                                break;
                            case WklOrderStatus.Settlement:  //完成交易订单
                                // A settled remote booking converts the local booking into dining
                                // orders on all of its tables, and the first resulting order id is
                                // recorded against the remote booking.
                                var onlineOrderId = WklBiz.Instance.GetOnlineIdByBookId(syncOrder.PosBookId);
                                if (onlineOrderId > 0)
                                {
                                    var reservation = new Reservation();
                                    reservation = new Reservation(onlineOrderId);
                                    // BookToOrder receives every table id held by the reservation.
                                    var orders = reservation.BookToOrder(reservation.Tables.Select(z => z.DiningTableId).ToList());
                                    if (orders != null && orders.Count > 0)
                                    {
                                        WklBiz.Instance.UpdateYdDiningOrderId(syncOrder.YudingId, orders[0].OrderId);
                                    }
                                }
                                break;
                        }

                        //更新日志处理状态
                        WklBiz.Instance.DoneLog(log.Id);
                    }
                    catch (Exception e)
                    {
                        // A failed order stays undone in the log; the error message names its
                        // remote booking id.
                        LogUtil.Error(string.Format("【旺客来】订单[{0}]处理失败", log.YudingId), e);
                    }

                }
            }
        }

        /// <summary>
        /// Turns remote dish lines into POS order dishes. It matches each line by dish id and
        /// portion, applies temporary-dish overrides, requests and memos, and can optionally wrap
        /// everything under one temporary package line. Any exception is logged and the lines built
        /// so far are returned, so callers may receive a partial list.
        /// </summary>
        private List<OrderDishViewModel> ConvertToDishList(List<WklOrderDishVModel> menulist,decimal yuding_canbiao)
        {
            List<OrderDishViewModel> posDishList = new List<OrderDishViewModel>();

            try
            {
                // Null or empty input returns early with an empty list, which also skips the
                // package merge below.
                if (menulist == null || menulist.Count <= 0)
                {
                    return new List<OrderDishViewModel>();
                }

                var shopDishList = DishBiz.Instance.FindDishViewList();
                var requestList = DishPracticeBiz.Instance.FindAllRequestList();

                // Only lines whose menuorder_pkgid is "-1" are converted; every other line is
                // skipped without a log entry.
                foreach (var item in menulist)
                {
                    //节点标识，固定参数：-1
                    if (item.menuorder_pkgid == "-1")
                    {
                        var dishId = item.menuorder_menuidapi.ToInt();
                        var unitId = item.menuorder_menuitemidapi.ToInt();
                        // The quantity is used both to order the dish and as the count of each
                        // request attached to it.
                        var num = item.menuorder_numbe;

                        // A normal line matches a local dish by id. If it finds none, it is logged
                        // as missing below.
                        var shopDish = shopDishList.Find(d => d.Dish.DishId == dishId);

                        //是否为临时菜
                        if (item.menuorder_istmp == 1)
                        {
                            // A temporary line discards the id match and takes the first enabled
                            // temporary dish in the line's category, falling back to any enabled
                            // temporary dish. If neither exists, the line is reported as missing.
                            shopDish = shopDishList.Find(d => d.Dish.IsTemporary == 1 && d.Dish.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes && d.Dish.DishTypeId == (item.menuorder_cateidapi.ToInt()));

                            if (shopDish == null || shopDish.Dish == null || shopDish.Dish.DishId <= 0)
                            {
                                shopDish = shopDishList.Find(d => d.Dish.IsTemporary == 1 && d.Dish.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);
                            }
                        }

                        //菜品编号不为空
                        if (shopDish != null)
                        {
                            // The remote unit id must be one of the dish's portions. Otherwise the
                            // first portion is used, and 0 if the dish has none.
                            var shopDishUnit = shopDish.Portions.Find(p => p.PortionsId == unitId)?.PortionsId ?? 0;

                            //无此计量单位
                            if (shopDishUnit <= 0)
                            {
                                shopDishUnit = shopDish.Portions.FirstOrDefault()?.PortionsId ?? 0;
                            }


                            // OrderDish returns a list. The overrides below change only its first
                            // entry, while requests and memos are added to every entry.
                            var orderDishs = BusinessService.Instance.OrderDish(shopDish.ToDishPriceModel(), shopDishUnit, num);
                            //值为1时时： 变更菜品信息
                            if (item.menuorder_istmp == 1)
                            {
                                orderDishs[0].DishName = item.menuorder_menuname;

                                // The unit text is replaced only when the remote line supplies
                                // one.
                                if (!string.IsNullOrEmpty(item.menuorder_menuunit1))
                                {
                                    orderDishs[0].DishPortions = item.menuorder_menuunit1;
                                }

                                // Temporary lines take the remote price, and both amounts are
                                // price times quantity. For example, price 12.5 and quantity 2
                                // give 25 for the original and the sale amount.
                                orderDishs[0].DishPriceOrg = item.menuorder_price;
                                orderDishs[0].SalePrice = item.menuorder_price;
                                orderDishs[0].DishPrice = item.menuorder_price;
                                orderDishs[0].DishOrgSaleAmount = item.menuorder_price * item.menuorder_numbe;
                                orderDishs[0].DishSaleAmount = item.menuorder_price * item.menuorder_numbe;
                            }

                            //属性
                            if (item.menuorder_methodlist != null && item.menuorder_methodlist.Count > 0)
                            {
                                // Remote method ids are matched to local requests by RequestId;
                                // ids with no local match are dropped.
                                var methodIdList = item.menuorder_methodlist.Select(x => x.method_idapi.ToInt()).ToList();
                                var sys_methods = requestList.FindAll(x => methodIdList.Contains(x.RequestId));
                                if (sys_methods != null && sys_methods.Count > 0)
                                {
                                    foreach (var sys_method in sys_methods)
                                    {
                                        // A single request entry object is added to all returned
                                        // lines. DishNumMultiple is 1 only when the request is set
                                        // to count with the dish.
                                        var requestEntry = new OrderDishRequestMappingInfo()
                                        {
                                            RequestId = sys_method.RequestId,
                                            RequestName = sys_method.RequestName,
                                            RequestNum = num,
                                            RequestNumOriginal = num,
                                            RequestPrice = sys_method.RequestPrice,
                                            DishNumMultiple = sys_method.IsRequestNumWithDish == 1 ? 1 : 0
                                        };

                                        foreach (var orderDish in orderDishs)
                                        {
                                            orderDish.DishRequestList.Add(requestEntry);
                                        }
                                    }
                                }
                            }

                            //备注
                            if (!string.IsNullOrEmpty(item.menuorder_memo))
                            {
                                foreach (var orderDish in orderDishs)
                                {
                                    // The memo becomes a free-text request with id 0, quantity 1
                                    // and price 0, added to every line.
                                    orderDish.DishRequestList.Add(new OrderDishRequestMappingInfo()
                                    {
                                        RequestId = 0,
                                        RequestName = item.menuorder_memo,
                                        RequestNum = 1,
                                        RequestNumOriginal = 1,
                                        RequestPrice = 0
                                    });
                                }
                            }

                            // Lines are only collected here if a dish was found for the item.
                            posDishList.AddRange(orderDishs);
                        }
                        else//门店无此菜品
                        {

                            // The item is skipped, so the booking is saved without it.
                            LogUtil.Error(string.Format("宴秘书获取菜品错误，菜品ID:{0}被删除或者不存在!", dishId));
                        }
                    }
                }

               

                // Dictionary flag. Merging happens only when its value converts to 1; a missing
                // entry means no merge.
                var mergetemppack = DictionaryDataBiz.Instance.GetDictionaryItemByKey("Wkl_MergeTempPack")?.DataValue ?? "";

                //合并为临时菜
                if (mergetemppack.ToInt() == 1)
                {
                    // The first enabled dish whose package category is Temporary becomes the
                    // parent. If there is none, the lines are returned unmerged.
                    var meger = shopDishList.Find(x => x.Dish.PackageCategory == (int)DALLALIN.RMS.DTO.PackageCategoryType.Temporary && x.Dish.IsEnable == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.YesOrNo.Yes);

                    if (meger != null && meger.Dish.DishId > 0)
                    {
                        // The parent is ordered once, using the dish's first portion, and is
                        // marked as a temporary package dish.
                        var orderdishs = BusinessService.Instance.OrderDish(meger.ToDishPriceModel(), meger.Portions[0].PortionsId, 1);
                        orderdishs[0].DishProperty = (int)DishPropertyType.TempPackageDish;
                        // A positive set-meal amount replaces all five price and amount fields;
                        // for example, 588 sets each of them to 588. Zero or less keeps the dish's
                        // own price.
                        if (yuding_canbiao > 0)
                        {
                            orderdishs[0].DishPriceOrg = yuding_canbiao;
                            orderdishs[0].SalePrice = yuding_canbiao;
                            orderdishs[0].DishPrice = yuding_canbiao;
                            orderdishs[0].DishOrgSaleAmount = yuding_canbiao;
                            orderdishs[0].DishSaleAmount = yuding_canbiao;
                        }

                        // Every converted line is tied to the parent through BelongOrderDishId and
                        // reset to the common property.
                        foreach (var orderdish in posDishList)
                        {
                            var entry = ((OrderDishInfo)orderdish);
                            entry.BelongOrderDishId = orderdishs[0].OrderDishId;
                            entry.DishProperty = (int)DishPropertyType.Common;
                        }

                        // Inserting at index 0 puts the parent ahead of its children.
                        posDishList.Insert(0, orderdishs[0]);
                    }
                }

            }
            catch (Exception e)
            {
                LogUtil.Error("转换【旺客来】商品失败", e);
            }

            // Holds whatever was built before any exception occurred.
            return posDishList;
        }


        /// <summary>
        /// 保存 旺客来预订单数据
        /// </summary>
        /// <param name="olOrderId"></param>
        /// <param name="wklOrder"></param>
        /// <param name="dishList"></param>
        /// <returns></returns>
        public static int SaveBookOrder(int olOrderId, WklOrderInfo wklOrder, List<OrderDishViewModel> dishList)
        {
            // Builds or edits a local reservation from the remote order and saves it. The result
            // is the id returned by Save, or 0 when anything throws; in that case the error is
            // logged together with the remote order as JSON.
            var bookId = 0;
            try
            {
                var order = new Reservation();
                // With an existing online id, the reservation is loaded and its fields are
                // overwritten; otherwise a blank one is filled in.
                if (olOrderId > 0)
                {
                    order = new Reservation(olOrderId);
                }
                order.Order.Mobile = wklOrder.YdingUsertel;
                order.Order.RealName = wklOrder.YudingUsername;
                // The two recognised sex strings map to 1 and 2. Any other value, including null,
                // gives 0.
                order.Order.Sex = wklOrder.YudingSex == "先生" ? 1 : wklOrder.YudingSex == "女士" ? 2 : 0;
                order.Order.UserRemark = string.Empty;

                // The arrival text is the date in yyyy-MM-dd form, a space, then the remote time
                // text; it is parsed back into a DateTime.
                var dtstr = wklOrder.YudingDate.ToString("yyyy-MM-dd") + " " + wklOrder.YudingDdtime;

                var time = dtstr.ToDateTime();
                // The business timespan covering that time is set only when one is found;
                // otherwise the field keeps its previous value.
                var currentBusinessTimespan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(time);
                if (currentBusinessTimespan != null)
                {
                    order.BookInfo.BusinessTimespanId = currentBusinessTimespan.BusinessTimespanId;
                }
                // The remote head count is text and is converted to an int here.
                order.Order.PeopleNum = wklOrder.YudingRenshu.ToInt();
                order.BookInfo.ExpectedArrivalTime = time.ToDateTime(DateTime.MinValue);


                // The salesman is the first staff member whose name equals the remote LoginName1.
                // If none matches, the field is left unchanged.
                var staff = StaffBiz.Instance.FindStaffList().Find(x => x.StaffName == wklOrder.LoginName1);

                if (staff != null && staff.StaffId > 0)
                {
                    order.BookInfo.SalesmanId = staff.StaffId;
                }

                // Tables are held for 720 minutes after arrival. For example, an arrival at 18:00
                // holds them until 06:00 the next day.
                order.BookInfo.HoldTime = order.BookInfo.ExpectedArrivalTime.AddMinutes(720);

                //预订所关联的所有桌台
                var tableIds = wklOrder.YudingAreasapi.Split(",").Select(x => x.ToInt()).ToList();
                var diningTables = TableBiz.Instance.FindDiningTableList().FindAll(x => tableIds.Contains(x.DiningTableId));

                // Existing tables are cleared so an edited booking ends up with exactly the remote
                // table list. Remote ids with no local table are simply not added.
                order.EditTables.Clear();
                if (diningTables != null)
                {
                    foreach (var t in diningTables)
                    {
                        // New rows start with BookTableId and OlOrderId 0.
                        order.EditTables.Add(new OlBookTableInfo()
                        {
                            BookTableId = 0,
                            CreatedBy = 0,
                            CreatedOn = DateTime.Now,
                            CreatedOrg = Business.Infrastructure.ShopConfig.Instance.ShopOrg,
                            DiningTableId = t.DiningTableId,
                            OlOrderId = 0,
                            StatusCode = 1
                        });
                    }
                }

                // The remote deposit sets both the deposit and the paid amount.
                order.BookInfo.Deposit = order.BookAmountInfo.PaymentMoney = wklOrder.YudingMoneyd.ToDecimal();

                // A positive deposit is recorded as paid with the cash payment pattern, using id 0
                // if no cash pattern is returned.
                if (order.BookInfo.Deposit > 0)
                {
                    order.BookAmountPayment = PaymentPatternBiz.Instance.GetCashPayment();
                    order.BookAmountInfo.PaymentPatternId = order.BookAmountPayment?.PaymentPatternId ?? 0;
                }

                // The converted dish list replaces the reservation's dishes as given, even when it
                // is empty.
                order.Dishes = dishList;

                bookId = order.Save();
            }
            catch (Exception e)
            {
                LogUtil.Error(string.Format("保存【旺客来】线上预订单失败,OlOrderId:{0},wklModel:[{1}]", olOrderId, wklOrder.ToJSON2()), e);
            }

            return bookId;
        }


        /// <summary>
        /// time转int
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long ConvertDateTimeInt(DateTime time)
        {
            // Returns the seconds since the Unix epoch, with the epoch expressed in local time, so
            // the input is expected to be local. For example, a time 90.7 seconds after that local
            // epoch gives 90, because the cast truncates the fraction.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (long)(time - startTime).TotalSeconds;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two uppercase hex
        /// digits, giving 32 characters; a byte of 10, for example, becomes "0A". Callers lowercase
        /// the result before using it as the sign.
        /// </summary>
        private string MD5Encrypt(string strText)
        {
            string result = "";
            var md5 = new MD5CryptoServiceProvider();
            var bs = Encoding.UTF8.GetBytes(strText);
            var hs = md5.ComputeHash(bs);
            foreach (var item in hs)
            {
                result += item.ToString("X2");
            }
            return result;
        }

        /// <summary>
        /// Queues an outbound task of the given type along with its parameter object. Nothing is
        /// queued while IsEnable is false. Queuing failures are logged, not thrown, so the calling
        /// action continues.
        /// </summary>
        private void CreatedUpload(WklOrderUploadType uploadType, object uploadParam)
        {
            if (!IsEnable)
            {
                return;
            }

            try
            {
                WklBiz.Instance.CreatedUpload(uploadType, uploadParam);
            }
            catch (Exception e)
            {
                LogUtil.Error("创建旺客来上传任务error", e);
            }

        }

        #region 数据上报相关
        /// <summary>
        /// 创建换台任务
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="newTableSerial"></param>
        public void CreatedSwapTableTask(long orderId, string newTableSerial)
        {
            // These property names must match the ones UploadWkl reads back for SwapTable:
            // DiningOrderId and NewTableCode.
            CreatedUpload(WklOrderUploadType.SwapTable, new
            {
                DiningOrderId = orderId,
                NewTableCode = newTableSerial
            });
        }

        /// <summary>
        /// 创建换台任务
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="newTableSerial"></param>
        public void CreatedSwapBookTableTask(int bookId, string newTableSerial)
        {
            // Queued under ChangeYudingTable with the booking id and the new table code.
            CreatedUpload(WklOrderUploadType.ChangeYudingTable, new
            {
                BookId = bookId,
                NewTableCode = newTableSerial
            });
        }

        /// <summary>
        /// 创建结账任务
        /// </summary>
        /// <param name="consumptionId"></param>
        public void CreatedSettleTask(long consumptionId)
        {
            // UploadWkl later looks up every dining order under this consumption id and posts a
            // settlement for each one.
            CreatedUpload(WklOrderUploadType.Settlement, new
            {
                ConsumptionId = consumptionId,
            });
        }

        /// <summary>
        /// 创建开台任务
        /// </summary>
        /// <param name="orderId"></param>
        public void CreatedOpenTableTask(long orderId)
        {
            // UploadWkl reads DiningOrderId back from this object.
            CreatedUpload(WklOrderUploadType.OpenTable, new
            {
                DiningOrderId = orderId
            });
        }

        /// <summary>
        /// 撤台
        /// </summary>
        /// <param name="diningOrderId"></param>
        /// <param name="tableSerial"></param>
        public void CreateCancelOpenTableTask(long diningOrderId, string tableSerial)
        {
            // Carries the table code as well, but UploadWkl sends the order's DiningTableId in the
            // request.
            CreatedUpload(WklOrderUploadType.CancelOpenTable, new
            {
                DiningOrderId = diningOrderId,
                TableCode = tableSerial
            });
        }

        /// <summary>
        /// 同步桌台状态 --锁餐位
        /// </summary>
        /// <param name="bookId"></param>
        public void CreatedBookTableTask(int bookId)
        {
            // Queued under BookSeat with only the booking id.
            CreatedUpload(WklOrderUploadType.BookSeat, new
            {
                BookId = bookId
            });
        }

        /// <summary>
        /// Queues a CancelBook task carrying the booking id.
        /// </summary>
        public void CreatedCancelBookTableTask(int bookId)
        {
            CreatedUpload(WklOrderUploadType.CancelBook, new
            {
                BookId = bookId
            });
        }

        /// <summary>
        /// 上报回传
        /// </summary>
        public void UploadWkl()
        {
            // Drains waiting upload tasks one at a time. Whatever happens, each task's status and
            // raw reply are written in the finally block.
            var waitTasks = WklBiz.Instance.GetWaitUploadList();

            if (waitTasks != null && waitTasks.Count > 0)
            {
                waitTasks.ForEach(task =>
                 {
                     // Stays false unless a post returns a reply that parses as JSON. Breaks,
                     // early returns and exceptions all record false.
                     bool uploadStatus = false;
                     string uploadResult = "";

                     try
                     {
                         // A task type with no case below falls through and is recorded with
                         // status false.
                         switch ((WklOrderUploadType)task.UploadType)
                         {

                             case WklOrderUploadType.CancelOpenTable:
                                 {
                                     // Parameters are read back from the stored JSON; missing
                                     // fields keep the defaults 0 and "".
                                     var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new
                                     {
                                         DiningOrderId = 0L,
                                         TableCode = ""
                                     });

                                     // break leaves the switch, so the task is recorded as not
                                     // uploaded.
                                     if (param.DiningOrderId <= 0) break;

                                     //数据处理
                                     var order = OrderBiz.Instance.GetOrderIncludeDel(param.DiningOrderId);

                                     // Only orders tied to a remote booking are reported. With no
                                     // sync model, the cancellation is skipped and recorded as not
                                     // uploaded.
                                     var syncModel = WklBiz.Instance.GetModelByDiningOrderId(order.OrderId, order.BookOrderId);

                                     if (syncModel == null) break;

                                     // The inner try lets a post failure be logged with its own
                                     // message while the status stays false.
                                     try
                                     {
                                         long timestamp = ConvertDateTimeInt(RMSDateTime.Now);
                                         string hash = MD5Encrypt(appId + timestamp.ToString() + key).ToLower();

                                         // order_no carries the dining table id as text, and
                                         // order_date the order's creation day.
                                         var _param = new
                                         {
                                             api_appid = appId,
                                             timestamp = timestamp,
                                             sign = hash,
                                             meal = new
                                             {
                                                 order_id = order.OrderId.ToString(),
                                                 order_no = order.DiningTableId.ToString(),
                                                 order_date = order.CreatedOn.ToString("yyyy-MM-dd")
                                             }
                                         };

                                         var postData = JsonConvert.SerializeObject(_param);
                                         string postString = NetUtil.Post(Wkl_Pos_Cancel, postData);
                                         JsonConvert.DeserializeAnonymousType(postString, new { code = "0", msg = "" });
                                         // Reached only after the post returned and its reply
                                         // parsed.
                                         uploadStatus = true;
                                         uploadResult = postString;
                                     }
                                     catch (Exception e)
                                     {
                                         LogUtil.Error("同步【旺客来】撤台失败", e);
                                     }
                                 }
                                 break;
                             case WklOrderUploadType.OpenTable:
                                 {
                                     // Unlike a cancellation, an opening is posted for any order,
                                     // whether or not it came from a remote booking.
                                     var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new
                                     {
                                         DiningOrderId = 0L
                                     });
                                     if (param.DiningOrderId <= 0)
                                         break;
                                     //数据处理
                                     var order = OrderBiz.Instance.GetOrder(param.DiningOrderId);
                                     var tableInfo = TableBiz.Instance.GetDiningTableById(order.DiningTableId);

                                     try
                                     {
                                         long timestamp = ConvertDateTimeInt(RMSDateTime.Now);
                                         string hash = MD5Encrypt(appId + timestamp.ToString() + key).ToLower();

                                         // Here order_id and table_id are sent as numbers, and
                                         // create_time includes the time of day.
                                         var _param = new
                                         {
                                             api_appid = appId,
                                             timestamp = timestamp,
                                             sign = hash,
                                             meal = new
                                             {
                                                 order_id = order.OrderId,
                                                 table_id = order.DiningTableId,
                                                 create_time = order.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss"),
                                                 nums = order.PeopleNum
                                             }
                                         };

                                         var postData = JsonConvert.SerializeObject(_param);
                                         string postString = NetUtil.Post(Wkl_Pos_Open, postData);
                                         JsonConvert.DeserializeAnonymousType(postString, new { code = "0", msg = "" });
                                         uploadStatus = true;
                                         uploadResult = postString;
                                     }
                                     catch (Exception e)
                                     {
                                         LogUtil.Error("同步【旺客来】开台失败", e);
                                     }
                                 }
                                 break;
                             case WklOrderUploadType.Settlement:
                                 {
                                     var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new
                                     {
                                         ConsumptionId = 0L
                                     });

                                     if (param.ConsumptionId <= 0) break;

                                     // A single consumption can cover several dining orders.
                                     var ords = OrderBiz.Instance.FindDiningOrderByConsumptionId(param.ConsumptionId);

                                     // return exits only this task's lambda, not UploadWkl. The
                                     // finally still records the task as not uploaded, and the
                                     // next task runs.
                                     if (ords == null || ords.Count <= 0) return;

                                     // Each dining order is posted separately. Any success sets
                                     // the status to true, and uploadResult keeps the last
                                     // successful reply.
                                     foreach (var ord in ords)
                                     {
                                         try
                                         {
                                             long timestamp = ConvertDateTimeInt(RMSDateTime.Now);
                                             string hash = MD5Encrypt(appId + timestamp.ToString() + key).ToLower();

                                             // Settlement sends the bill date and NeedPayAmount,
                                             // with order_type fixed at 1.
                                             var _param = new
                                             {
                                                 api_appid = appId,
                                                 timestamp = timestamp,
                                                 sign = hash,
                                                 meal = new
                                                 {
                                                     order_id = ord.OrderId.ToString(),
                                                     order_no = ord.DiningTableId.ToString(),
                                                     order_date = ord.BillDate.ToString("yyyy-MM-dd"),
                                                     order_type = 1,
                                                     order_price = ord.NeedPayAmount
                                                 }
                                             };

                                             var postData = JsonConvert.SerializeObject(_param);
                                             string postString = NetUtil.Post(Wkl_Order_Settle, postData);
                                             JsonConvert.DeserializeAnonymousType(postString, new { code = "0", msg = "" });
                                             uploadStatus = true;
                                             uploadResult = postString;
                                         }
                                         catch (Exception e2)
                                         {
                                             LogUtil.Error("同步【旺客来】结算失败", e2);
                                         }
                                     }
                                 }
                                 break;
                             case WklOrderUploadType.SwapTable:
                                 {
                                     var param = JsonConvert.DeserializeAnonymousType(task.UploadParam, new
                                     {
                                         DiningOrderId = 0L,
                                         NewTableCode = ""
                                     });
                                     // Both the order id and the new table code are required.
                                     if (param.DiningOrderId <= 0 || string.IsNullOrEmpty(param.NewTableCode))
                                         break;

                                     //取新桌台
                                     DiningTableInfo newTable = TableBiz.Instance.GetDiningTableBySerial(param.NewTableCode);

                                     //数据处理
                                     var order = OrderBiz.Instance.GetOrder(param.DiningOrderId);

                                     var syncModel = WklBiz.Instance.GetModelByDiningOrderId(order.OrderId, order.BookOrderId);

                                     try
                                     {
                                         long timestamp = ConvertDateTimeInt(RMSDateTime.Now);
                                         string hash = MD5Encrypt(appId + timestamp.ToString() + key).ToLower();

                                         // originalmeal and newmeal share the order id and date;
                                         // they differ only in order_no, which holds the old and
                                         // new table ids.
                                         var _param = new
                                         {
                                             api_appid = appId,
                                             timestamp = timestamp,
                                             sign = hash,
                                             originalmeal = new
                                             {
                                                 order_id = order.OrderId.ToString(),
                                                 order_no = order.DiningTableId.ToString(),
                                                 order_date = order.CreatedOn.ToString("yyyy-MM-dd")
                                             },
                                             newmeal = new
                                             {
                                                 order_id = order.OrderId.ToString(),
                                                 order_no = newTable.DiningTableId.ToString(),
                                                 order_date = order.CreatedOn.ToString("yyyy-MM-dd")
                                             }
                                         };

                                         var postData = JsonConvert.SerializeObject(_param);
                                         string postString = NetUtil.Post(Wkl_Pos_SwapTable, postData);
                                         JsonConvert.DeserializeAnonymousType(postString, new { code = "0", msg = "" });
                                         uploadStatus = true;
                                         uploadResult = postString;
                                     }
                                     catch (Exception e)
                                     {
                                         LogUtil.Error("同步【旺客来】换台失败", e);
                                     }
                                 }
                                 break;
                         }
                     }
                     catch (Exception ex)
                     {
                         // Catches errors outside the inner post blocks, such as a failed order or
                         // table lookup.
                         LogUtil.Error("上传旺客来数据error", ex);
                     }
                     finally
                     {
                         // Records the outcome and the reply for every task, including failed
                         // ones.
                         WklBiz.Instance.UpdateYdUploadStatus(task.WklOrderUploadId, uploadStatus, uploadResult);
                     }
                 });
            }
        }


        #endregion

    }
}
