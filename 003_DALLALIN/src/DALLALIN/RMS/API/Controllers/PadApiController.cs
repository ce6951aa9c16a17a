/*
 * Serves the HTTP endpoints used by tablet and handheld ordering clients, covering tables, dish
 * ordering, discounts, settlement, online and box payments, member recharge, wine storage and a
 * block of Pad-prefixed endpoints. Nearly every action builds
 * PadApiServiceFacade.Instance(Request) for the current request, passes the bound query model or
 * selected fields, and wraps the result with OK, Success, Confirm, Failed or RepeatSubmit. A few
 * actions call business singletons such as ReservationBiz, TableBiz, OrderBiz or the ROM proxies
 * directly. Shared per-client state lives in the dictionary from PadApiHelper.ApiSession(Request):
 * login endpoints write "login_info", DoOrder keeps "orderToken", VerifyOperation writes
 * "verify_operation", and Logout removes the session. Open, swap and add-table calls check
 * reservations first unless ForceOpen is nonzero.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.Services.PadApi;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services;
using Newtonsoft.Json;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using static DALLALIN.RMS.Services.PadApi.PadV2Requests;

namespace DALLALIN.RMS.API.Controllers
{
    /// <summary>
    /// Every action returns object and is limited to a verb by AcceptVerbs or HttpPost, which
    /// restrict it the same way. Most actions accept POST; GetTableStatus, GetBnShopConfigInfo,
    /// GetDishListForSaleOut and the wine-storage lookups accept GET. The three login actions,
    /// Login, LoginByMPos and PadLogin, are all marked SkipAuthorize, and they are the only actions
    /// that write "login_info" into the session.
    /// </summary>
    [PadApiFilter]
    public class PadApiController : BaseController
    {
        /// <summary>
        /// 是否要使用点餐同步PAD,只有来源于点餐的Pad才使用新接口
        /// </summary>
        protected virtual bool IsUseDishSyncPad()
        {
            // The result is recomputed from the request on every call and is never cached.
            // GetDishList, GetDishExtraList and GetDishBasicList forward it to the facade as their
            // isuse flag. Because the method is virtual, a derived controller can change which
            // requests receive that flag.
            return PadApiHelper.IsPadAppSign(Request);
        }

        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.开台)]
        [AcceptVerbs("POST")]
        public object OpenTable(OpenTableQueryModel query)
        {
            // This Split keeps empty entries, unlike the one in AddTable, so "5,,7" gives three
            // pieces and the empty piece later becomes table id 0. A null TableIds throws here,
            // before the reservation check runs.
            var openTableIds = query.TableIds.Split(',');
            var tableIds = new List<int>();
            foreach (var openTableId in openTableIds)
            {
                // Each piece goes through TryConvertUtil.ToInt with 0 as the fallback argument, so
                // "5,x" gives [5, 0]. The list keeps the input order and any duplicates.
                tableIds.Add(TryConvertUtil.ToInt(openTableId, 0));
            }
            // The reservation check runs only when ForceOpen is 0. It is one call over the whole
            // list, so a single reserved table among several returns Confirm and none of the
            // tables is opened. Any nonzero ForceOpen skips the check entirely.
            if (query.ForceOpen == 0 && ReservationBiz.Instance.IsBookDiningTable(tableIds))
            {
                //这些餐台中存在预订记录，请确认订单
                return Confirm("所选餐台中存在预订记录，是否继续开台？");
            }

            // The facade receives both the raw query and the parsed ids, so it does not need to
            // split TableIds again. Whatever it returns, such as the created orders, goes back
            // unchanged inside OK.
            var orders = PadApiServiceFacade.Instance(Request).OpenTable(query, tableIds);
            return OK(orders);
        }

        /// <summary>
        /// 修改餐台抬头
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.修改餐台抬头)]
        [AcceptVerbs("POST")]
        public object ModifyTableHeader(ModifyTableHeaderQueryModel query)
        {
            // The facade call returns nothing and OK follows it unconditionally. The only way this
            // endpoint can report a problem is an exception thrown out of the facade.
            PadApiServiceFacade.Instance(Request).ModifyTableHeader(query);
            return OK();
        }

        /// <summary>
        /// 加载全部有效的餐台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDiningTables(GetDiningTablesQueryModel query)
        {
            // Uses the same GetDiningTablesQueryModel as GetDiningTablesStatus below. This action
            // returns the facade's table list, while the other returns its status view.
            var tables = PadApiServiceFacade.Instance(Request).GetDiningTables(query);
            return OK(tables);
        }

        /// <summary>加载全部有效的餐台(混合多种类型,仅支持查询餐厅,酒吧,快餐类型的)根据编号或者名称查询出桌 TableStatus = 1</summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object FindDiningTable(FindDiningTableQueryModel query)
        {
            // The single table the facade finds is passed to OK as is; a null result is not
            // converted to anything else.
            var table = PadApiServiceFacade.Instance(Request).FindDiningTable(query);
            return OK(table);
        }

        /// <summary>获取自助点餐台</summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object GetSelfHelpTable()
        {
            // Takes no input at all, so the only context the facade has is the Request it was
            // built with.
            var model = PadApiServiceFacade.Instance(Request).GetSelfHelpTable();
            return OK(model);
        }

        /// <summary>
        /// 取得所有餐台的状态(状态，开台时长，开台时间)
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDiningTablesStatus(GetDiningTablesQueryModel query)
        {
            var tables = PadApiServiceFacade.Instance(Request).GetDiningTablesStatus(query);
            return OK(tables);
        }

        /// <summary>
        /// 根据餐厅查询餐台状态及预定信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ShowDiningTableList()
        {
            // No body fields are read. Which tables and reservations come back is decided inside
            // the facade from the request it was built with.
            var TableList = PadApiServiceFacade.Instance(Request).ShowDiningTableList();
            return OK(TableList);
        }

        /// <summary>
        /// 根据TableHash查询餐台状态及预定信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ShowDiningTableListByMpos(ShowDiningTableListByMposQueryModel query)
        {
            // Only TableHash is taken from the query model; any other field on it is ignored by
            // this action.
            var TableList = PadApiServiceFacade.Instance(Request).ShowDiningTableListByMpos(query.TableHash);
            return OK(TableList);
        }


        /// <summary>
        /// 获取所有含有状态及属性的餐台
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDiningTablesBasic()
        {
            // Takes no parameters; the combined status-and-attribute model comes entirely from the
            // facade.
            var model = PadApiServiceFacade.Instance(Request).GetDiningTablesBasic();
            return OK(model);
        }

        /// <summary>
        /// 换台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.换台)]
        [AcceptVerbs("POST")]
        public object SwapTable(SwapTableQueryModel query)
        {
            // Only the single AimTableId is checked for reservations, and the source table is not.
            // With ForceOpen 0 and a reserved target, the action returns Confirm without swapping;
            // any other ForceOpen value goes straight to the swap.
            if (query.ForceOpen == 0)
            {
                if (ReservationBiz.Instance.IsBookDiningTable(new List<int> { query.AimTableId }))
                {
                    //目标餐台存在预订记录，请确认订单
                    return Confirm("目标餐台已存在预订记录，是否继续换台？");
                }
            }

            // The swap runs only after the optional reservation check. Like the other void facade
            // calls, failure can only surface as an exception.
            PadApiServiceFacade.Instance(Request).SwapTable(query);
            return OK();
        }

        /// <summary>
        /// 合单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.合台)]
        [AcceptVerbs("POST")]
        public object MergeTable(MergeTableQueryModel query)
        {
            // Merging has no reservation check or ForceOpen handling here, unlike SwapTable and
            // AddTable.
            PadApiServiceFacade.Instance(Request).MergeTable(query);
            return OK();
        }

        /// <summary>
        /// 分单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.分单)]
        [AcceptVerbs("POST")]
        public object CutTable(CutTableQueryModel query)
        {
            // Splitting an order forwards the whole query with no local validation, and the action
            // returns an empty OK.
            PadApiServiceFacade.Instance(Request).CutTable(query);
            return OK();
        }

        /// <summary>
        /// 加台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.加台)]
        [AcceptVerbs("POST")]
        public object AddTable(AddTableQueryModel query)
        {
            if (query.ForceOpen == 0)
            {
                // This Split drops empty entries, so "3,,4" checks only 3 and 4. Each id is
                // checked in its own call, and the loop returns Confirm at the first reserved
                // table without checking the remaining ones.
                foreach (
                    var addDiningTableId in
                        query.DiningTableIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // An id that cannot be parsed becomes 0 through the fallback argument and is
                    // still passed to the reservation check as table 0.
                    if (ReservationBiz.Instance.IsBookDiningTable(new List<int> { TryConvertUtil.ToInt(addDiningTableId, 0) }))
                    {
                        //待加的餐台存在预订记录，请确认订单
                        return Confirm("待加的餐台已存在预订记录，是否继续加台？");
                    }
                }
            }
            // Unlike OpenTable, only the query is forwarded. The facade reads DiningTableIds
            // itself rather than receiving the ids parsed in the loop above. The value it returns
            // is sent back as the order id.
            var orderId = PadApiServiceFacade.Instance(Request).AddTable(query);
            return OK(orderId);
        }

        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.清台)]
        [AcceptVerbs("POST")]
        public object CleanUpTable(TableIdQueryModel query)
        {
            // Clearing a table forwards the TableIdQueryModel whole; nothing from the facade is
            // returned to the client.
            PadApiServiceFacade.Instance(Request).CleanUpTable(query);
            return OK();
        }

        /// <summary>
        /// 餐厅消息提醒
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object DiningTableCall(TableIdQueryModel query)
        {
            // Uses the same TableIdQueryModel as CleanUpTable but has no operation attribute. The
            // facade call returns nothing.
            PadApiServiceFacade.Instance(Request).DiningTableCall(query);
            return OK();
        }

        /// <summary>
        /// 取消整单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.取消整单)]
        [AcceptVerbs("POST")]
        public object CancelTable(CancelTableQueryModel query)
        {
            // Only OrderId is forwarded. PadCancelTable further down calls the same facade
            // CancelTable method with a LongIdRequest.Id.
            PadApiServiceFacade.Instance(Request).CancelTable(query.OrderId);
            return OK();
        }

        /// <summary>
        /// 预定信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetTableBookingList(DiningTableIdQueryModel query)
        {
            // Reservations are looked up from the DiningTableIdQueryModel and returned as the
            // facade produced them.
            var tableBookings = PadApiServiceFacade.Instance(Request).GetTableBookingList(query);
            return OK(tableBookings);
        }

        /// <summary>
        /// 开启餐厅预订
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.开启餐厅预订)]
        [AcceptVerbs("POST")]
        public object OpenBookedTable(OpenBookedTableQueryModel query)
        {
            return OK();
        }

        /// <summary>
        /// 获取楼层信息
        /// </summary>
        /// <returns>RSO</returns>
        [AcceptVerbs("POST")]
        public object FindFloors()
        {
            // Takes no input; the floor list is wrapped in OK unchanged.
            var floors = PadApiServiceFacade.Instance(Request).FindFloors();
            return OK(floors);
        }

        /// <summary>
        /// 用餐时间
        /// </summary>
        /// <returns></returns>
        [SkipAuthorize]
        // 用于头屏加
        [AcceptVerbs("GET")]
        public object GetTableStatus()
        {
            // FindDiningTableList is called with four false flags. The filter drops tables whose
            // status is CheckedOut and any table with a nonzero VirtualTableSerial. Empty and
            // Reservation tables map to Status 0 and Times 0, and every other status maps to
            // Status 1 with Times set to whole minutes since CreateOrderDate. For example, an
            // order created at 12:00 and read at 13:45:50 gives 105.8 minutes, which the int cast
            // truncates to 105.
            var tables =
                BusinessService.Instance.FindDiningTableList(false, false, false, false)
                    .Where(
                        o => o.DiningTableStatus != DiningTableStatusType.CheckedOut && o.VirtualTableSerial == 0)
                    .Select(
                        o =>
                            new
                            {
                                TableId = o.DiningTableId,
                                Status = (o.DiningTableStatus == DiningTableStatusType.Empty
                                          || o.DiningTableStatus == DiningTableStatusType.Reservation)
                                    ? 0
                                    : 1,
                                Times = (o.DiningTableStatus == DiningTableStatusType.Empty
                                         || o.DiningTableStatus == DiningTableStatusType.Reservation)
                                    ? 0
                                    : (int)(RMSDateTime.Now - o.CreateOrderDate).TotalMinutes
                            })
                    .ToList();

            return OK(tables);
        }

        /// <summary>
        /// 取得餐厅选择时间折扣方案
        /// </summary>
        /// <returns></returns>
        [SkipAuthorize]
        [AcceptVerbs("POST")]
        public object GetTableSelectTimeChargeOffers(TableTimeChargeOffersQueryModel query)
        {
            // The query is forwarded whole, and the facade's offers go straight into OK with no
            // local variable.
            return OK(PadApiServiceFacade.Instance(Request)
                .GetTableSelectTimeChargeOffers(query));
        }

        /// <summary>
        /// 拍照后台更新图片
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object UpdateDishImage()
        {
            // There is no bound model, so the only input the facade receives is the Request it was
            // built with.
            return OK(PadApiServiceFacade.Instance(Request).UpdateDishImage());
        }


        /// <summary>
        /// 获取菜谱分类
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object GetPackageDishInfo(PackageDishInfoQueryModel query)
        {
            // The PackageDishInfoQueryModel is forwarded whole, and the result is wrapped directly
            // in OK.
            return OK(PadApiServiceFacade.Instance(Request).GetPackageDishInfo(query));
        }


        /// <summary>
        /// 外卖商品
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetOutDishList()
        {
            // The facade method takes no arguments, and its result is returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).GetOutDishList();
            return OK(result);
        }

        /// <summary>
        /// 获取商品信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDishDetailInfo(GetDishDetailInfoQueryModel query)
        {
            // Only DishId is read from GetDishDetailInfoQueryModel.
            var result = PadApiServiceFacade.Instance(Request).GetDishDetailInfo(query.DishId);
            return OK(result);
        }

        /// <summary>
        /// 获取茶位费/海报费列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetTeaFeeList(TeaFeeListQueryModel query)
        {
            // Only DiningOrderId is forwarded, even though the model type is specific to this
            // action.
            var result = PadApiServiceFacade.Instance(Request).GetTeaFeeList(query.DiningOrderId);
            return OK(result);
        }


        /// <summary>
        /// 取得所有菜色
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public virtual object GetDishList(DishListQueyMode query)
        {
            //list有标识了新版Pad  
            //此标识用于区分老版本之前有Auth认证，影响到店流程，
            //其他App_Sign都忽略
            bool isuse = IsUseDishSyncPad();
            // Passes the table id together with the request-derived isuse flag, and the facade's
            // dish list is returned as is.
            return OK((PadApiServiceFacade.Instance(Request).GetDishList(query.DiningTableId, isuse)));
        }

        /// <summary>取得附加菜，套餐时需要用到</summary>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public virtual object GetDishExtraList(DishListQueyMode query)
        {
            var isuse = IsUseDishSyncPad();
            // Uses the same flag computation and the same DishListQueyMode model as GetDishList,
            // but asks the facade for the extra-dish list.
            return OK(PadApiServiceFacade.Instance(Request).GetDishExtraList(query.DiningTableId, isuse));
        }

        /// <summary>
        /// 取得所有菜色(只加载BOM关键字段)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDishBasicList()
        {
            var isuse = IsUseDishSyncPad();
            // No table id reaches the facade here; the isuse flag is the only argument.
            return OK((PadApiServiceFacade.Instance(Request).GetDishBasicList(isuse)));
        }

        /// <summary>
        /// 点单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public virtual object GetOrderInfo(GetOrderInfoQueryModel query)
        {
            // GetOrderInfo is virtual, like GetDishList and GetDishExtraList, so a derived
            // controller may replace it. Here only OrderId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetOrderInfo(query.OrderId);
            return OK(result);
        }

        /// <summary>
        /// 催单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object DoOrderConfirm(DoOrderQueryModel query)
        {
            try
            {
                // Forwards the same three fields that DoOrder forwards, but without DoOrder's
                // orderToken check, so repeated calls with the same payload are not rejected here.
                // The facade's result is returned inside OK.
                var info = PadApiServiceFacade.Instance(Request).DoOrderConfirm(query.DiningOrderIds,
                    query.DishInfo, query.OnlineOrderId);
                return OK(info);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 订单是否存放菜色
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object IsOrderHasDishes(OrderQueryModel query)
        {
            // The facade's bool is sent as 1 or 0 instead of true or false. IsOrderHasTea below
            // uses the same encoding.
            var flag = PadApiServiceFacade.Instance(Request).IsOrderHasDishes(query.DiningOrderId);
            return OK(flag ? 1 : 0);
        }

        /// <summary>
        /// 订单是否存放茶位费
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object IsOrderHasTea(OrderQueryModel query)
        {
            // The same 1/0 encoding as IsOrderHasDishes, but for the tea-fee check.
            var flag = PadApiServiceFacade.Instance(Request).IsOrderHasTea(query.DiningOrderId);
            return OK(flag ? 1 : 0);
        }

        /// <summary>
        /// 点单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.点单)]
        [AcceptVerbs("POST")]
        public object DoOrder(DoOrderQueryModel query)
        {
            // Duplicate-submit guard: the session remembers only the last OrderToken it saw. If
            // the incoming token equals the stored one, RepeatSubmit is returned before any order
            // is written. For example, submitting token A stores A, and resubmitting A is
            // rejected.
            if (PadApiHelper.ApiSession(Request).ContainsKey("orderToken"))
            {
                var token = PadApiHelper.ApiSession(Request)["orderToken"].ToString();

                if (token == query.OrderToken)
                {
                    return RepeatSubmit("重复提交的订单！");
                }

                // A different token replaces the stored one, so only the most recent token is
                // remembered. The sequence A, B, A is accepted all three times because B overwrote
                // A.
                PadApiHelper.ApiSession(Request)["orderToken"] = query.OrderToken;
            }
            else
            {
                // First order in this session: the token is stored before the facade runs, so a
                // concurrent request with the same token arriving during the call already sees it.
                PadApiHelper.ApiSession(Request)["orderToken"] = query.OrderToken;
            }

            try
            {
                // DoOrder returns nothing from the facade, so success is an empty OK.
                PadApiServiceFacade.Instance(Request)
                    .DoOrder(query.DiningOrderIds, query.DishInfo, query.OnlineOrderId);
                return OK();
            }
            catch (Exception)
            {
                // On failure the token is removed so that the client can retry with the same
                // token. The exception is then rethrown with a bare throw, which keeps its
                // original stack trace.
                PadApiHelper.ApiSession(Request).Remove("orderToken");
                throw;
            }
        }

        /// <summary>
        /// 获得电子点菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDishMenus(DishMenusQueryModel query)
        {
            // Menu data comes back from the facade for the given DishMenusQueryModel, unchanged.
            var result = PadApiServiceFacade.Instance(Request).GetDishMenus(query);
            return OK(result);
        }

        /// <summary>
        /// 确认电子点菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ConfirmDishMenu(ConfirmDishMenuQueryModel query)
        {
            // Confirmation is done in the facade, and the value it returns is passed back inside
            // OK.
            var result = PadApiServiceFacade.Instance(Request).ConfirmDishMenu(query);
            return OK(result);
        }

        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.退菜)]
        [AcceptVerbs("POST")]
        public object ReturnDish(ReturnDishQueryModel query)
        {
            // The operation constant passed to the facade is the same one named in this action's
            // VerifyOperation attribute. The facade's flag goes back unchanged.
            var flag = PadApiServiceFacade.Instance(Request).ReturnDish(query, Operation.退菜);
            return OK(flag);
        }

        /// <summary>
        /// 退菜原因
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetReasonList(ReasonListQueryModel query)
        {
            // The int ReasonType is cast straight to the ReasonType enum; a cast like this never
            // fails, so a number outside the defined members still reaches the facade.
            var resultModels = PadApiServiceFacade.Instance(Request).GetReasonList((ReasonType)query.ReasonType);
            return OK(resultModels);
        }

        /// <summary>
        /// 赠送菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.赠菜)]
        [AcceptVerbs("POST")]
        public object SetOrCanelFreeDish(SetOrCanelFreeDishQueryModel query)
        {
            // As with ReturnDish, the operation named in the attribute is also passed to the
            // facade, and its result is returned.
            var result = PadApiServiceFacade.Instance(Request).SetOrCanelFreeDish(query, Operation.赠菜);
            return OK(result);
        }

        /// <summary>
        /// 菜色打折
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.菜色折扣)]
        [AcceptVerbs("POST")]
        public object SetDishDiscount(DishDiscountQueryModel query)
        {
            // The facade returns a result object instead of throwing for a rights failure. Its
            // flag decides between Failed and OK.
            var checkUserRightResultDto = PadApiServiceFacade.Instance(Request).SetDishDiscount(query);
            if (!checkUserRightResultDto.flag)
            {
                // The facade's Message is appended after the fixed failure prefix, so a Message of
                // "X" produces the prefix followed by "X".
                return Failed("打折失败!" + checkUserRightResultDto.Message);
            }
            return OK("打折成功!");
        }

        /// <summary>
        /// 确认重量
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.确认称重)]
        [AcceptVerbs("POST")]
        public object ConfirmWeight(ConfirmWeightQueryModel query)
        {
            // The message variable starts empty but is always replaced, because the facade must
            // assign its out parameter.
            var message = string.Empty;
            var flag = PadApiServiceFacade.Instance(Request).ConfirmWeight(query, out message);
            if (!flag)
            {
                // When the facade reports false, its message is returned through Failed unchanged.
                return Failed(message);
            }
            return OK("重量确认成功!");
        }

        /// <summary>
        /// 菜品转台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.转台)]
        [AcceptVerbs("POST")]
        public object ChangeDishDiningTable(ChangeDishDiningTableQueryModel query)
        {
            // The facade returns nothing, so the fixed success text is sent whenever no exception
            // escapes the call.
            PadApiServiceFacade.Instance(Request).ChangeDishDiningTable(query);
            return OK("商品转台成功！");
        }

        /// <summary>
        /// 该菜为划单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.划单)]
        [AcceptVerbs("POST")]
        public object SetFinishOrderDish(OrderDishIdQueryModel query)
        {
            // Marks a dish finished through the facade and, if no exception escapes, replies with
            // fixed success text.
            PadApiServiceFacade.Instance(Request).SetFinishOrderDish(query);
            return OK("划单成功！");
        }

        /// <summary>
        /// 催菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.催菜)]
        [AcceptVerbs("POST")]
        public object ReminderDish(OrderDishIdQueryModel query)
        {
            // Per-dish reminder, using OrderDishIdQueryModel like SetFinishOrderDish. The
            // whole-order variant below carries the same operation attribute.
            PadApiServiceFacade.Instance(Request).ReminderDish(query);
            return OK("催单成功！");
        }
        /// <summary>
        /// 整单催菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.催菜)]
        [AcceptVerbs("POST")]
        public object ReminderWholeOrder(ReminderWholeOrderQueryModel query)
        {
            PadApiServiceFacade.Instance(Request).ReminderWholeOrder(query);
            // Reminder for a whole order; the fixed reply text differs from ReminderDish, but the
            // facade call again returns nothing.
            return OK("整单催菜成功！");
        }
        /// <summary>
        /// 复制账单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.点单)]
        [AcceptVerbs("POST")]
        public object CopyDiningOrder(CopyDiningOrderQueryModel query)
        {
            // This action always throws BusinessException, so it never reaches a normal response
            // even though it carries the 点单 attribute.
            throw new BusinessException("不支持此功能");
        }

        /// <summary>
        /// 挂账 / 撤单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.挂账_撤单)]
        [AcceptVerbs("POST")]
        public object PayOrCancelOrder(PayOrCancelOrderQueryModel query)
        {
            // Both branches, charge and cancel, are decided inside the facade from
            // PayOrCancelOrderQueryModel. Its result is returned as is.
            var result = PadApiServiceFacade.Instance(Request).PayOrCancelOrder(query);
            return OK(result);
        }

        /// <summary>
        /// 打印结账单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.打印预结单)]
        [AcceptVerbs("POST")]
        public object PrintTableBill(OrderIdQueryModel query)
        {
            // Printing goes through the facade and returns nothing. The Pad-prefixed
            // PadPrintTableBill further down carries the same operation attribute but calls a
            // separate facade method.
            PadApiServiceFacade.Instance(Request).PrintTableBill(query);
            return OK();
        }

        /// <summary>
        /// 出菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.叫起_整单叫起)]
        [AcceptVerbs("POST")]
        public object TakeOrderDish(DoDishQueryModel query)
        {
            // Serving dishes forwards DoDishQueryModel whole and replies with an empty OK.
            PadApiServiceFacade.Instance(Request).TakeOrderDish(query);
            return OK();
        }

        /// <summary>
        /// 连接测试
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object TestConnection()
        {
            // Body has no logic, so any request that gets this far receives OK.
            return OK();
        }

        /// <summary>
        /// 用户验证操作权力
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object VerifyOperation(VerifyOperationQueryModel query)
        {
            // The facade returns a model only when the operation check passes; null means nothing
            // is recorded. In either case the action still answers OK.
            var model = PadApiServiceFacade.Instance(Request).VerifyOperation(query);

            if (model != null)
            {
                // The record pairs the verifying staff member's StaffId with the requested
                // operation. The integer OperationType is cast to Operation without range
                // checking.
                var authorizationModel = new AuthorizationModel
                {
                    LoginUserId = model.StaffId,
                    OperationType = (Operation)query.OperationType
                };
                // Both branches leave exactly one "verify_operation" entry. The indexer overwrites
                // an earlier verification, while Add creates the first one, so at most one
                // operation is remembered per session.
                if (PadApiHelper.ApiSession(Request).ContainsKey("verify_operation"))
                {
                    PadApiHelper.ApiSession(Request)["verify_operation"] = authorizationModel;
                }
                else
                {
                    PadApiHelper.ApiSession(Request).Add("verify_operation", authorizationModel);
                }
            }

            return OK();
        }

        /// <summary>
        /// 测试连接加密狗是否可用
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object TestVerify(VerifyDongleQueryModel query)
        {
            return OK();
        }

        /// <summary>
        /// 验证是否有权限访问
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object Verify()
        {
            // The action body performs no checks of its own and always replies OK.
            return OK();
        }

        /// <summary>
        /// 获取打印单据格式
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetPrintBillFormat()
        {
            // Keeps only formats with IsEnable 1 whose BillTypeNo is one of the five listed
            // numbers. Any other bill type is excluded even when it is enabled.
            var list = PrintBiz.Instance.FindPrintFormatMasterList().FindAll(
                f => f.IsEnable == 1 && (f.BillTypeNo == 100 || f.BillTypeNo == 200 || f.BillTypeNo == 999 || f.BillTypeNo == 1301 || f.BillTypeNo == 1302));
            var listData = new List<object>();
            // Real formats carry Value as a string id, while the entries appended below use the
            // integer 0, so the JSON value type differs between the two kinds.
            list.ForEach(o => listData.Add(new { Name = o.FormatName, Value = o.PrintFormatMasterId.ToString(), BillTypeNo = o.BillTypeNo }));
            // After the real formats, one extra entry with Value 0 is appended for each of the
            // same five bill types, so each type always has at least one option even when no
            // format is enabled for it.
            listData.Add(new { Name = "不打印", Value = 0, BillTypeNo = 200 });
            listData.Add(new { Name = "不打印", Value = 0, BillTypeNo = 100 });
            listData.Add(new { Name = "不打印", Value = 0, BillTypeNo = 999 });
            listData.Add(new { Name = "不打印", Value = 0, BillTypeNo = 1301 });
            listData.Add(new { Name = "不打印", Value = 0, BillTypeNo = 1302 });
            return OK(listData);
        }

        [AcceptVerbs("POST")]
        void VerifyWrapper()
        {
        }

        /// <summary>
        /// 用户登陆
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [SkipAuthorize]
        [AcceptVerbs("POST")]
        public object Login(UserLoginQueryModel query)
        {
            // Null body check only; blank LoginName or Password values are left for the facade to
            // judge.
            if (query == null)
            {
                throw new BusinessException("登录信息不能为空！");
            }
            // The DBVersion comparison runs before credentials are checked, so when it is 11 or
            // higher, every Login call is rejected whatever the password. LoginByMPos and PadLogin
            // have no such check.
            if (ShopConfig.Instance.DBVersion >= 11)
            {
                throw new BusinessException("当前服务版本不支持Pad，请使用电子菜谱！");
            }
            var result = PadApiServiceFacade.Instance(Request).Login(query.LoginName, query.Password);
            // The indexer assignment overwrites any earlier "login_info", so logging in again in
            // the same session replaces the previous user.
            PadApiHelper.ApiSession(Request)["login_info"] = result;

            return OK(result);
        }

        /// <summary>
        /// 手机app登录
        /// </summary>
        [SkipAuthorize]
        [AcceptVerbs("POST")]
        public object LoginByMPos(UserLoginQueryModel query)
        {
            if (query == null)
            {
                throw new BusinessException("登录信息不能为空！");
            }
            // Same credential path and the same "login_info" session write as Login, without the
            // DBVersion check.
            var result = PadApiServiceFacade.Instance(Request).Login(query.LoginName, query.Password);
            PadApiHelper.ApiSession(Request)["login_info"] = result;
            var expiredMsg = string.Empty;
            try
            {
                // Any exception while fetching the shop info is swallowed, so a lookup failure
                // still allows the login and leaves expiredMsg empty.
                expiredMsg = DALLALIN.RMS.Business.ROMShopProxy.Instance.GetShopInfo(true, 15).TryExpiredMsg;
            }
            catch
            {
            }

            // A null, empty or whitespace message is normalised to "", so Message is never null in
            // the response.
            return OK(new { LoginInfo = result, Message = string.IsNullOrWhiteSpace(expiredMsg) ? "" : expiredMsg });
        }

        [AcceptVerbs("POST")]
        public object Logout()
        {
            // The logout is logged with the terminal type from ServiceContext before the session
            // is removed; running these two lines the other way round would log after the client's
            // session is already gone.
            PadApiServiceFacade.Instance(Request).LogoutLog(ServiceContext.Current.RequestTerminal.TerminalType);
            // Removes the whole session, so "login_info", "orderToken" and "verify_operation" all
            // disappear together.
            PadApiHelper.RemoveSession(Request);
            return OK();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ChangePassword(ChangePasswordQueryModel query)
        {
            // Checks the user from ServiceContext.Current, not the "login_info" session entry.
            // Without a current user, it throws before the facade is called.
            var login = ServiceContext.Current.User;
            if (login == null)
            {
                throw new MessageException("您还未登陆，不能进行此操作！");
            }

            // The current user object is passed along with the query, so the facade knows whose
            // password to change.
            PadApiServiceFacade.Instance(Request).ChangePassword(query, login);

            return OK();
        }

        /// <summary>
        /// 取得商家
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object GetShopInfo()
        {
            // Shop information is returned exactly as the facade supplies it.
            var result = PadApiServiceFacade.Instance(Request).GetShopInfo();
            return OK(result);
        }

        /// <summary>
        /// 取得所有服务员
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetServerUsers()
        {
            // The facade's list of users allowed push money is wrapped under WaitersInfo;
            // GetAllWaiters below builds a different shape from UserBiz directly.
            var result = PadApiServiceFacade.Instance(Request).FindUserListByAllowPushMoney();
            return OK(new
            {
                WaitersInfo = result
            });
        }

        /// <summary>
        /// 获取系统设置（用于头屏机开台）
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object GetShopConfigInfo()
        {
            // Shop configuration is returned exactly as the facade supplies it.
            var result = PadApiServiceFacade.Instance(Request).GetShopConfigInfo();
            return OK(result);
        }

        /// <summary>
        /// 获取需要确认的原因
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetReasonConfirm()
        {
            // The reasons needing confirmation come back in the shape the facade chose.
            var result = PadApiServiceFacade.Instance(Request).GetReasonConfirm();
            return OK(result);
        }

        /// <summary>
        /// 获取打折方案
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetOftenDiscounts()
        {
            // OftenDiscount is a comma-separated string from the dining configuration. A null,
            // empty or whitespace value leaves the list empty rather than failing.
            var discountStr = BusinessSettingBiz.Instance.GetDiningConfig().OftenDiscount;
            var discount = new List<string>();
            if (!string.IsNullOrWhiteSpace(discountStr))
            {
                // Empty pieces are dropped and every "%" is removed. For example, "90%,85%,,80"
                // becomes ["90", "85", "80"], all still strings.
                discount = discountStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Replace("%", "")).ToList();
            }
            return OK(discount);
        }

        /// <summary>
        /// GetCurrentBusinessDate
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetCurrentBusinessDate()
        {
            // The current business date is sent as a yyyy-MM-dd string, without any time part.
            return OK(new
            {
                BusinessDate = BusinessSettingBiz.Instance.CurrentBusinessDate.ToString("yyyy-MM-dd")
            });
        }

        /// <summary>
        /// 取得营业时间段
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetBusinessTimespanList()
        {
            // The facade's time spans are wrapped under BusinessTimespans. GetAllBusinessTimeSpan
            // below instead reads BusinessTimeSpanBiz directly and also marks the current span.
            return OK(new
            {
                BusinessTimespans = PadApiServiceFacade.Instance(Request).GetBusinessTimespanList()
            });
        }

        /// <summary>
        /// 根据设备id获取绑定餐台id
        /// </summary>
        [AcceptVerbs("POST")]
        public object GetBindTableIdsByDevice()
        {
            // The ids bound to this device are resolved by the facade from the request; the
            // controller only wraps them under TableIds.
            return OK(new
            {
                TableIds = PadApiServiceFacade.Instance(Request).GetBindTableIdsByDevice()
            });
        }


        /// <summary>
        /// 取得所有餐厅对应的备料打印机
        /// </summary>
        [AcceptVerbs("POST")]
        public object GetAllBiTerminalInfo()
        {
            // The facade's printer mapping is wrapped under BiTerminalInfo.
            return OK(new
            {
                BiTerminalInfo = PadApiServiceFacade.Instance(Request).GetAllBiTerminalInfo()
            });
        }

        /// <summary>
        /// 取得结账单信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetSettleInfo(GetSettleQueryModel query)
        {
            // Four fields of GetSettleQueryModel are forwarded in this order: OrderId,
            // AllowGetDish, IsSnackSettle and AllowGetPayment.
            return OK(PadApiServiceFacade.Instance(Request).GetSettleInfo(query.OrderId, query.AllowGetDish,query.IsSnackSettle, query.AllowGetPayment));
        }

        /// <summary>
        /// 获取账单信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetConsumptionInfo(ConsumptionIdQueryModel query)
        {
            // The consumption info is returned exactly as the facade supplies it.
            var result = PadApiServiceFacade.Instance(Request).GetConsumptionInfo(query);
            return OK(result);
        }
        /// <summary>
        /// 查询大票
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.大票查询)]
        [AcceptVerbs("POST")]
        public object QueryConsumptionBill(QueryConsumptionBillQueryModel query)
        {
            // Bill search runs under the 大票查询 attribute and returns the facade's result unchanged.
            var result = PadApiServiceFacade.Instance(Request).QueryConsumptionBill(query);
            return OK(result);
        }

        /// <summary>
        /// 获取打印信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetPrintBill(BillPrintQueryModel query)
        {
            // BillType 1 selects the cash-bill data. Every other value, including 0 and negative
            // numbers, falls through to the ready-pay bill below.
            if (query.BillType == 1)
            {
                var data = PadApiServiceFacade.Instance(Request)
                    .GetCashBill(query.ConsumptionId, query.BillId, true);
                return OK(data);
            }
            // MergeType comes from the query, while the last two arguments are fixed as true and
            // null.
            var grids = PadApiServiceFacade.Instance(Request)
                .GetPrintOfReadyPayBill(query.ConsumptionId, query.BillId, query.MergeType, true, null);
            return OK(grids);

        }

        /// <summary>
        /// 获取打印信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object PreBilledOrder(PreBilledOrderQueryModel query)
        {
            // The second argument is fixed at false for this endpoint.
            var grids = PadApiServiceFacade.Instance(Request).PreBilledOrder(query, false);
            return OK(grids);
        }

        /// <summary>
        /// 取得会员可使用的优惠券
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetMemberTicketCount(MemberTicketCountQueryModel query)
        {
            // The third argument is true exactly when ConsumptionId is 0 or negative. Only
            // TicketCount is taken from the proxy's result, and the rest is discarded.
            var result = new
            {
                TicketCount = ROMMemberProxy.Instance.GetDishesAndTicketsByMemberId(query.MemberId, query.ConsumptionId, query.ConsumptionId <= 0).TicketCount
            };
            return OK(result);
        }

        /// <summary>
        /// 搜索会员
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.搜索会员)]
        public object SearchMembers(KeywordQueryModel query)
        {
            // Member search runs under the 搜索会员 attribute, and the facade's matches are returned.
            var result = PadApiServiceFacade.Instance(Request).SearchMembers(query);
            return OK(result);
        }

        /// <summary>
        /// 录入会员卡号
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.录入会员)]
        [AcceptVerbs("POST")]
        public object SetMemberCard(SetMemberCardQueryModel query)
        {
            // Entering a member card returns nothing; the Pad-prefixed PadUseMemberCard calls a
            // separate facade method.
            PadApiServiceFacade.Instance(Request).SetMemberCard(query);
            return OK();
        }

        /// <summary>
        /// 设置服务费状态
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.设置服务费)]
        public object SetServiceFeeStatus(OrderIdQueryModel query)
        {
            // Each of these order-fee toggles reads only DiningOrderId from OrderIdQueryModel. The
            // Pad-prefixed versions further down take LongIdRequest.Id and call separately named
            // facade methods.
            PadApiServiceFacade.Instance(Request).SetServiceFeeStatus(query.DiningOrderId);
            return OK();
        }

        /// <summary>
        /// 设置低消费状态
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.设置最低消费)]
        public object SetMinimumChargeFeeStatus(OrderIdQueryModel query)
        {
            // Uses the same single-field pattern as SetServiceFeeStatus, for the minimum charge.
            PadApiServiceFacade.Instance(Request).SetMinimumChargeFeeStatus(query.DiningOrderId);
            return OK();
        }

        /// <summary>
        /// 取消会员优惠
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CancelMemberCoupon(OrderIdQueryModel query)
        {
            // Unlike the neighbouring toggles, this action has no operation attribute.
            PadApiServiceFacade.Instance(Request).CancelMemberCoupon(query.DiningOrderId);
            return OK();
        }

        /// <summary>
        /// 茶位费
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.茶位费)]
        public object SetTeaStatus(OrderIdQueryModel query)
        {
            // Tea-fee toggle, using the same single-field pattern as above.
            PadApiServiceFacade.Instance(Request).SetTeaStatus(query.DiningOrderId);
            return OK();
        }

        /// <summary>
        /// 抹零
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.抹零)]
        [AcceptVerbs("POST")]
        public object SetManualCutMoney(SetManualCutMoneyQueryModel query)
        {
            // Rounding-off forwards the whole query and returns nothing.
            PadApiServiceFacade.Instance(Request).SetManualCutMoney(query);
            return OK();
        }

        /// <summary>
        /// 账单折扣
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ApplyDiscount(ApplyDiscountQueryModel query)
        {
            // Applies a bill discount with no operation attribute, while ApplyDiscountScheme below
            // carries the 账单折扣 attribute.
            PadApiServiceFacade.Instance(Request).ApplyDiscount(query);
            return OK();
        }

        /// <summary>
        /// 账单折扣使用优惠方案
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.账单折扣)]
        [AcceptVerbs("POST")]
        public object ApplyDiscountScheme(ApplyDiscountSchemeQueryModel query)
        {
            // The scheme-based discount forwards the whole query and returns an empty OK.
            PadApiServiceFacade.Instance(Request).ApplyDiscountScheme(query);
            return OK();
        }

        /// <summary>
        /// 查询优惠方案（捞取账单折扣使用的优惠方案）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetDiscountSchemes()
        {
            // The list of discount schemes takes no input.
            var result = PadApiServiceFacade.Instance(Request).GetDiscountSchemes();
            return OK(result);
        }

        /// <summary>
        /// 反结账
        /// </summary>
        /// <param name="queryModel"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.反结账)]
        [AcceptVerbs("POST")]
        public object ReverseSettle(ReverseSettleQueryModel queryModel)
        {
            // Reversing a settlement is a void facade call, so only an exception can signal
            // failure here.
            PadApiServiceFacade.Instance(Request).ReverseSettle(queryModel);
            return OK();
        }

        /// <summary>
        /// 账单信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetConsumptionInvoiceConfig(ConsumptionIdQueryModel query)
        {
            // Only ConsumptionId is forwarded from ConsumptionIdQueryModel.
            var result = PadApiServiceFacade.Instance(Request).GetConsumptionInvoiceConfig(query.ConsumptionId);
            return OK(result);
        }

        /// <summary>
        /// 账单发票
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.开电子发票)]
        public object SetConsumptionInvoice(SetConsumptionInvoiceQueryModel query)
        {
            // Setting an invoice forwards the whole query and returns nothing.
            PadApiServiceFacade.Instance(Request).SetConsumptionInvoice(query);
            return OK();
        }

        /// <summary>
        /// 根据MemberCard查询会员信息(会员卡号,卡号密码)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetMemberByMemberCardId(GetMemberByMemberCardIdQueryModel query)
        {
            // The member lookup by card returns the facade's result unchanged.
            var result = PadApiServiceFacade.Instance(Request).GetMemberByMemberCardId(query);
            return OK(result);
        }

        /// <summary>
        /// 账单买单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SettlePayment(SettlePaymentQueryModel query)
        {
            // The settle-payment result is returned as the facade produced it.
            var result = PadApiServiceFacade.Instance(Request).SettlePayment(query);
            return OK(result);
        }

        /// <summary>
        /// 零头消费的时候先向账单中增加一个0元的支付记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SaveConsumptionPaySettle(SaveConsumptionPaySettleQueryModel query)
        {
            // Forwards the whole query, and the facade's result is returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).SaveConsumptionPaySettle(query);
            return OK(result);
        }

        /// <summary>
        /// 发送会员消费短信验证码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SendConsumePayVerifyCode(SendConsumePayVerifyCodeQueryModel query)
        {
            // The request is rejected when MemberCardId is 0 or less, or when RealMobile is blank
            // and ConsumptionId and PayAmount are both 0 or less. For example, card 5 with a blank
            // mobile, consumption 0 and amount 30 passes, while card 5 with a blank mobile,
            // consumption 0 and amount 0 fails.
            if (query.MemberCardId <= 0 || (string.IsNullOrWhiteSpace(query.RealMobile) && query.ConsumptionId <= 0 && query.PayAmount <= 0))
            {
                // The whole query is serialised with Newtonsoft.Json into the error log before the
                // exception is thrown.
                LogUtil.Error("发送会员消费短信验证码参数不对：" + JsonConvert.SerializeObject(query));
                throw new MessageException("发送会员消费短信验证码参数错误,请检查手机号或支付金额是否正确");
            }

            // This action bypasses the facade and calls ROMMemberProxy directly with four fields.
            ROMMemberProxy.Instance.SendConsumePayVerifyCode(query.MemberCardId, query.RealMobile, query.ConsumptionId, query.PayAmount);
            return OK();
        }

        /// <summary>
        /// 会员登录校验验证短信验证码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ValidConsumePayCode(ValidConsumePayCodeQueryModel query)
        {
            // Both Code and RealMobile must be non-blank; there are no other checks before the
            // proxy call.
            if (string.IsNullOrWhiteSpace(query.Code) || string.IsNullOrWhiteSpace(query.RealMobile))
            {
                throw new MessageException("校验会员消费短信验证码参数错误");
            }

            // The proxy's verdict is returned inside OK rather than being turned into an
            // exception.
            var rs = ROMMemberProxy.Instance.ValidConsumePayCode(query.RealMobile, query.Code);
            return OK(rs);
        }

        /// <summary>
        /// 打印加单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetPayToOrderPrintData(GetPayToOrderPrintDataQueryModel query)
        {
            // The print data is returned unchanged from the facade.
            var result = PadApiServiceFacade.Instance(Request).GetPayToOrderPrintData(query);
            return OK(result);
        }

        /// <summary>
        /// 消费校验解除异常
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.消费校验解除异常)]
        public object SkipMemberConsumeSmsValid()
        {
            // The body only answers "ok"; the only other thing attached to this action is its
            // VerifyOperation attribute.
            return OK("ok");
        }
        /// <summary>
        /// 结账
        /// </summary>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.结账)]
        public object SubmitSettle(SubmitSettleQueryModel query)
        {
            // The second argument is fixed at false. The Pad-prefixed PadSubmitSettle calls a
            // separate facade method.
            var result = PadApiServiceFacade.Instance(Request).SubmitSettle(query, false);
            return OK(result);
        }

        /// <summary>
        /// 清空支付方式
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ClearSettlePaymentItem(ClearSettlePaymentItemQueryModel query)
        {
            // Clearing payment items returns the facade's result, unlike most of the other
            // void-style actions.
            var result = PadApiServiceFacade.Instance(Request).ClearSettlePaymentItem(query);
            return OK(result);
        }

        /// <summary>
        /// 获取会员优惠券
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetMemberTickets(GetMemberTicketsQueryModel query)
        {
            // The member tickets are returned as the facade supplies them.
            var result = PadApiServiceFacade.Instance(Request).GetMemberTickets(query);
            return OK(result);
        }

        /// <summary>
        /// 根据优惠券单号捞取优惠券信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetTicketIdByTicketConsumptionNo(GetTicketIdByTicketConsumptionNoQueryModel query)
        {
            // Only ConsumptionNo is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetTicketIdByTicketConsumptionNo(query.ConsumptionNo);
            return OK(result);
        }

        /// <summary>
        /// 计算会员使用优惠券结账金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CalculateMemberSettleAmount(CalculateMemberSettleAmountQueryModel query)
        {
            // The calculated amount is returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).CalculateMemberSettleAmount(query);
            return OK(result);
        }

        /// <summary>
        /// 查询挂账单位
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object QueryCreditCustomers(KeywordQueryModel query)
        {
            // Only Keyword is forwarded, the same field SearchMembers uses from KeywordQueryModel.
            var result = PadApiServiceFacade.Instance(Request).QueryCreditCustomers(query.Keyword);
            return OK(result);
        }

        /// <summary>
        /// 查询挂账单位使用者
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object QueryCreditCustomerUsers(QueryCreditCustomerUsersQueryModel query)
        {
            // CustomerId and IsMember are the only fields forwarded.
            var result = PadApiServiceFacade.Instance(Request).QueryCreditCustomerUsers(query.CustomerId, query.IsMember);
            return OK(result);
        }

        #region 线上支付

        /// <summary>
        /// 查询订单是否有线上支付记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckHasOnlinePay(CheckHasOnlinePayQueryModel query)
        {
            // The facade's result is wrapped under Count, whatever its type.
            var countId = PadApiServiceFacade.Instance(Request).CheckHasOnlinePay(query);

            return OK(new { Count = countId });
        }

        /// <summary>
        /// 开始线上支付
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object BeginOnlinePay(BeginOnlinePayQueryModel query)
        {
            // The payment start result is wrapped under PayResult.
            var result = PadApiServiceFacade.Instance(Request).BeginOnlinePay(query);
            return OK(new
            {
                PayResult = result
            });
        }

        /// <summary>
        /// 查询线上支付结果
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckOnlinePayResult(CheckOnlinePayResultQueryModel query)
        {
            // The payment status is returned unwrapped.
            var result = PadApiServiceFacade.Instance(Request).CheckOnlinePayResult(query);
            return OK(result);
        }

        /// <summary>
        /// 餐厅结账前锁定餐台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object LockTableForSettle(LockTableForSettleQueryModel query)
        {
            // The facade returns a message; as named here, it is passed back through OK rather
            // than as a failure response.
            var errMsg = PadApiServiceFacade.Instance(Request).LockTableForSettle(query);
            return OK(errMsg);
        }

        /// <summary>
        /// 强制解锁餐台
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ForceUnLockTable()
        {
            try
            {
                // Takes no arguments; TableBiz works out which locks to release without any value
                // passed from this controller.
                TableBiz.Instance.UnLockBySessionId();
            }
            catch (Exception ex)
            {
                // Any unlock error is logged and swallowed, so the client always receives OK.
                LogUtil.Error("解锁错误", ex);
            }
            return OK();
        }

        /// <summary>
        /// 解锁餐台
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.解锁)]
        public object UnLockTableByWholeOrderId(LockTableForSettleQueryModel param)
        {
            try
            {
                // Unlocks by WholeOrderId; errors are logged and swallowed exactly as in
                // ForceUnLockTable.
                TableBiz.Instance.UnLockTableByWholeOrderId(param.WholeOrderId);
            }
            catch (Exception ex)
            {
                LogUtil.Error("解锁错误", ex);
            }
            return OK();
        }

        /// <summary>
        /// 检查餐台是否已经被餐厅锁定
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckTableLockedForSettle(LockTableForSettleQueryModel query)
        {
            var errMsg = string.Empty;
            try
            {
                // Any exception is swallowed and leaves errMsg as an empty string, which is the
                // same answer the client receives when the facade reports no lock.
                errMsg = PadApiServiceFacade.Instance(Request).CheckTableLockedForSettle(query);
            }
            catch
            {
            }
            return OK(errMsg);
        }
        /// <summary>
        /// 检查点菜页面的定时器检测锁定餐台(N秒 Ajax)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckTableLockedForOrderDish(LockTableForSettleQueryModel query)
        {
            var errMsg = string.Empty;
            try
            {
              // Calls TableBiz directly. A non-null model produces a message naming the lock user;
              // null or any exception leaves an empty string.
              var model  = TableBiz.Instance.CheckTableLockedForOrderDish(query.WholeOrderId);
                if (model != null)
                {
                    // LockUser is resolved to a display string through UserBiz before it is
                    // formatted into the message.
                    errMsg = string.Format("此单被{0}解锁，将退出餐台操作！",
                        UserBiz.Instance.GetLoginNameAndRealNameByUserId(model.LockUser));
                }
            }
            catch
            {
            }
            return OK(errMsg);
        }

        /// <summary>
        /// 该订单是否为外卖订单（true为外卖订单）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckAutoInputOnlinePay(CheckAutoInputOnlinePayQueryModel query)
        {
            var errMsg = false;
            try
            {
                // The result defaults to false, and any exception leaves it false, so an error and
                // a genuine false look the same to the client.
                errMsg = PadApiServiceFacade.Instance(Request).CheckAutoInputOnlinePay(query);
            }
            catch
            {
            }
            return OK(errMsg);
        }


        #endregion

        #region 盒子支付

        /// <summary>
        /// 取消盒子支付的密码签名
        /// </summary>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.收款_退款_撤销_查询)]
        public object CancelBoxPay(CancelBoxPayQueryModel query)
        {
            // The cancel request needs the 收款_退款_撤销_查询 attribute. The signature the facade returns
            // is sent back inside OK.
            var partnerSign = PadApiServiceFacade.Instance(Request).CancelBoxPay(query);
            return OK(partnerSign);
        }

        /// <summary>
        /// 取消请求结果，更新
        /// </summary>
        [AcceptVerbs("POST")]
        public object UpdateCancelBoxPay(UpdateCancelBoxPayQueryModel query)
        {
            // Recording the cancel result carries no operation attribute and returns nothing.
            PadApiServiceFacade.Instance(Request).UpdateCancelBoxPay(query);
            return OK();
        }

        /// <summary>
        /// 创建盒子支付的密码签名
        /// </summary>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.收款_退款_撤销_查询)]
        public object CreateBoxPay(CreateBoxPayQueryModel query)
        {
            // Creating a box payment carries the same attribute as CancelBoxPay and returns the
            // facade's result.
            var createResult = PadApiServiceFacade.Instance(Request).CreateBoxPay(query);
            return OK(createResult);
        }

        /// <summary>
        /// 更新盒子支付记录
        /// </summary>
        [AcceptVerbs("POST")]
        public object UpdateBoxPay(UpdateBoxPayQueryModel query)
        {
            // Updating the payment record has no attribute and no return data, just like
            // UpdateCancelBoxPay.
            PadApiServiceFacade.Instance(Request).UpdateBoxPay(query);
            return OK();
        }

        #endregion
        /// <summary>
        /// 获取菜品支付二维码
        /// </summary>
        [AcceptVerbs("POST")]
        public object GetPrepayBillQr(GetPrepayBillQrQueryModel query)
        {
            // The facade is built with null instead of Request here, as it is in
            // PadGetPrepayBillQr, so no request is handed to it.
            var url = PadApiServiceFacade.Instance(null).GetPrepayBillQr(query.OrderId);
            return OK(url);
        }

        /// <summary>
        /// 根据餐台二维码查询餐台
        /// </summary>
        [AcceptVerbs("POST")]
        public object QueryShopDiningTableQrcode(QueryShopDiningTableQrcodeQueryModel query)
        {
            int tableId = 0;
            var k = "";
            var diningTableId = 0;
            try
            {
                // The URL is decoded first and then parsed, so an encoded QR URL still exposes its
                // query parameters. Any parse failure is swallowed, leaving k as "" and
                // diningTableId as 0.
                var url = new Uri(HttpUtility.UrlDecode(query.Url));
                k = HttpUtility.ParseQueryString(url.Query).Get("k");
                diningTableId = TryConvertUtil.ToInt(HttpUtility.ParseQueryString(url.Query).Get("diningtableid"), 0);
            }
            catch { }
            // A non-blank k takes priority and is resolved through ROMWeiXinProxy. Otherwise the
            // diningtableid parameter is used directly, so "...?diningtableid=12" gives 12, and a
            // URL with neither gives 0.
            if (!string.IsNullOrWhiteSpace(k))
            {
                tableId = ROMWeiXinProxy.Instance.QueryShopDiningTableQrcode(k);
            }
            else
            {
                tableId = diningTableId;
            }
            return OK(new { TableId = tableId });
        }

        #region 客留言

        /// <summary>
        /// 获取所有新留言数量信息
        /// </summary>
        [AcceptVerbs("POST")]
        public object GetAllNewMessageCount()
        {
            // The new-message counts come from the facade with no input.
            var result = PadApiServiceFacade.Instance(Request).GetAllNewMessageCount();
            return OK(result);
        }

        /// <summary>
        /// 获取账单留言
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object FindConsumptionMessages(FindConsumptionMessagesQueryModel query)
        {
            // The messages for a consumption are returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).FindConsumptionMessages(query);
            return OK(result);
        }

        /// <summary>
        /// 手动设置消息为已查看
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SetMessageReader(SetMessageQueryModel query)
        {
            // Marks messages as read and returns nothing.
            PadApiServiceFacade.Instance(Request).SetMessageReader(query);
            return OK();
        }

        /// <summary>
        /// 设置消息为已服务
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SetMessageToServiced(SetMessageQueryModel query)
        {
            // Marks messages as serviced, using the same SetMessageQueryModel as SetMessageReader.
            PadApiServiceFacade.Instance(Request).SetMessageToServiced(query);
            return OK();
        }

        #endregion

        /// <summary>
        /// 验证会员卡密码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object VerifyMemberCardPassword(VerifyMemberCardPasswordQueryModel query)
        {
            // Verifies the card password directly through ROMMemberProxy and returns its verdict.
            var result = ROMMemberProxy.Instance.VerifyCardPass(query.MemberCardId, query.Password);
            return OK(result);
        }

        /// <summary>
        /// 保存Js异常日志
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object SaveJsLog(SaveJsLogQueryModel query)
        {
            // LogType 0 is logged as an error and 1 as a warning; any other value is accepted and
            // nothing is logged.
            if (query.LogType == 0)//错误日志
            {
                LogUtil.Error(query.ErrorMsg);
            }
            else if (query.LogType == 1)
            {
                LogUtil.Warn(query.ErrorMsg);
            }
            return OK();
        }

        /// <summary>
        /// 服务员
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetAllWaiters()
        {
            List<StaffInfo> staffWaiters = UserBiz.Instance.FindStaffListByAllowPushMoney();
            var listWaiters = new List<object> { };
            // Staff are sorted by StaffId ascending and projected to four fields.
            staffWaiters.OrderBy(o => o.StaffId).ToList().ForEach(o => listWaiters.Add(new { o.StaffId, o.StaffDisplayName, o.StaffSerial, o.StaffName }));
            // The placeholder with StaffId 0 is inserted at index 0 after sorting, so it always
            // comes first whatever ids the real staff have.
            listWaiters.Insert(0, new { StaffId = 0, StaffDisplayName = "服务员", StaffSerial = "", StaffName = "服务员" });
            return OK(listWaiters);
        }

        /// <summary>
        /// 当前营业时间段及所有的营业时间段
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetAllBusinessTimeSpan()
        {
            var businessTimeSpanList = BusinessTimeSpanBiz.Instance.FindBusinessTimespanList();
            // The current span is looked up with RMSDateTime.Now, the same clock GetTableStatus
            // uses.
            var businessTimeSpan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
            var spans = new List<object>();
            businessTimeSpanList.ForEach(o => spans.Add(new { o.BusinessTimespanId, o.Name }));

            // When no span covers the current time, DefalutId is 0 and DefalutName is "" rather
            // than null.
            return OK(new
            {
                SpanList = spans,
                DefalutId = businessTimeSpan == null ? 0 : businessTimeSpan.BusinessTimespanId,
                DefalutName = businessTimeSpan == null ? "" : businessTimeSpan.Name
            });
        }

        #region MPos

        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.开台)]
        public object OpenTableByMPOS(MPOSOpenTableQueryModel query)
        {
            // The MPOS table opening takes its own query model and skips the ForceOpen reservation
            // check that OpenTable performs in this controller.
            var orderIds = PadApiServiceFacade.Instance(Request).OpenTableByMPOS(query);
            return OK(orderIds);
        }

        /// <summary>
        /// 修改餐台抬头
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.修改餐台抬头)]
        public object ModifyTableHeaderByMPOS(ModifyTableHeaderByMPOSQueryModel query)
        {
            // Modifying the table header for MPOS is a void facade call that runs under the same
            // attribute as ModifyTableHeader.
            PadApiServiceFacade.Instance(Request).ModifyTableHeaderByMPOS(query);
            return OK();
        }

        /// <summary>
        /// 验证修改餐台抬头的数据准确性
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckModifyTableHeaderData(ModifyTableHeaderByMPOSQueryModel query)
        {
            // The validation result is returned instead of thrown, so the client can inspect it
            // before calling ModifyTableHeaderByMPOS.
            var result = PadApiServiceFacade.Instance(Request).CheckModifyTableHeaderData(query);
            return OK(result);
        }

        /// <summary>
        /// 打印预结单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.打印预结单)]
        public object PrintTableBillByMPOS(PrintTableBillByMPOSQueryModel query)
        {
            // Unlike PrintTableBill, this variant returns the facade's result.
            var result = PadApiServiceFacade.Instance(Request).PrintTableBillByMPOS(query);
            return OK(result);
        }

        /// <summary>
        /// 出菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.叫起_整单叫起)]
        public object TakeOrderDishes(TakeOrderDishesQueryModel query)
        {
            // Returns the facade's result, whereas TakeOrderDish returns nothing.
            var result = PadApiServiceFacade.Instance(Request).TakeOrderDishes(query);
            return OK(result);
        }


        /// <summary>
        /// 查询订单中的计重商品
        /// </summary>
        /// <param query="OrderId"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object FindNeedWeightDishes(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).FindNeedWeightDishes(query.DiningOrderId);
            return OK(result);
        }

        /// <summary>
        /// 确认重量
        /// </summary>
        /// <param query="ConfirmWeightQueryModel"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ConfirmWeightDishes(ConfirmWeightDishesQueryModel query)
        {
            // Weight confirmation for MPOS returns nothing, unlike ConfirmWeight, which reports
            // through Failed.
            PadApiServiceFacade.Instance(Request).ConfirmWeightDishes(query);
            return OK();
        }


        /// <summary>
        /// 保存预定信息(复台的)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SaveTableBookByMPOS(MPOSBookModel query)
        {
            // Saves the booking and returns nothing.
            PadApiServiceFacade.Instance(Request).SaveTableBookByMPOS(query);
            return OK();
        }

        /// <summary>
        /// 预定会员地带出key
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object GetBookCustomersByMPOS(string mobile)
        {
            //客户信息完整
            var customers = PadApiServiceFacade.Instance(Request).GetBookCustomersByMPOS(mobile);
            // The mobile parameter is a simple type on a GET action, so Web API binds it from the
            // query string. The customers are returned as the facade found them.
            return OK(customers);
        }

        /// <summary>
        /// 取最近1次预定的记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object GetLatestDiningBookByMPOS(int TableId)
        {
            var tableBook = PadApiServiceFacade.Instance(Request).GetLatestDiningBookByMPOS(TableId);
            // A missing booking is sent as an empty string instead of null.
            if (tableBook == null)
            {
                return OK("");
            }
            return OK(tableBook);
        }

        /// <summary>
        /// 开台时获取预订信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.开启餐厅预订)]
        public object OpenTableForBookInfo(OpenTableForBookInfoQueryModel query)
        {
            // The booking info for opening a table is returned unchanged.
            var bookInfo = PadApiServiceFacade.Instance(Request).OpenTableForBookInfo(query);
            return OK(bookInfo);
        }

        /// <summary>
        /// 加载点餐外包层
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object LoadOrderDishDatas(LoadOrderDishDatasQueryModel query)
        {
            int orderCount;
            // orderCount is filled by the facade but not used; only the dish tree is returned.
            var orderDishTree = PadApiServiceFacade.Instance(Request).LoadOrderDishDatas(query, out orderCount);
            return OK(orderDishTree);
        }

        /// <summary>
        /// 获取加载菜单已经点过的菜品
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetAlreadyOrderedDishes(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            var orderDishes = PadApiServiceFacade.Instance(Request).GetAlreadyOrderedDishes(query.DiningOrderId);
            return OK(orderDishes);
        }

        /// <summary>
        /// 购物车添加菜品
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object AddOrderDishes(AddOrderDishesQueryModel query)
        {
            // The updated cart state is returned as the facade produced it.
            var result = PadApiServiceFacade.Instance(Request).AddOrderDishes(query);
            return OK(result);
        }

        /// <summary>
        /// 购物车的菜品数量变化
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object IncreaseOrderDishNumForShoppingCar(IncreaseOrderDishNumForShoppingCarQueryModel query)
        {
            // Three fields are forwarded individually: OrderId, OrderDishId and Num.
            var result = PadApiServiceFacade.Instance(Request).IncreaseOrderDishNumForShoppingCar(query.OrderId, query.OrderDishId, query.Num);
            return OK(result);
        }

        /// <summary>
        /// 删除菜品、退菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object DeleteOrderDishesForShoppingCar(DeleteOrderDishesForShoppingCarQueryModel query)
        {
            // The model's ToArgmentOrderDishIds converts its ids into the argument shape the
            // facade expects before the call.
            var result = PadApiServiceFacade.Instance(Request).DeleteOrderDishesForShoppingCar(query.ToArgmentOrderDishIds());
            return OK(result);
        }

        /// <summary>
        /// 获取套餐的设置
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetPackageInfo(GetPackageInfoQueryModel query)
        {
            // Only DishId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetPackageInfo(query.DishId);
            return OK(result);
        }

        /// <summary>
        /// 购物车上改动菜品属性信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ChangeOrderDishInfoForShoppingCar(ChangeOrderDishInfoForShoppingCarQueryModel query)
        {
            // The changed cart is returned as the facade produced it.
            var result = PadApiServiceFacade.Instance(Request).ChangeOrderDishInfoForShoppingCar(query);
            return OK(result);
        }

        /// <summary>
        /// 购物车套餐选菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ChangePackageDishesForShoppingCar(ChangePackageDishesForShoppingCarQueryModel query)
        {
            // Package dish selection forwards the whole query and returns the facade's result.
            var result = PadApiServiceFacade.Instance(Request).ChangePackageDishesForShoppingCar(query);
            return OK(result);
        }

        /// <summary>
        /// 购物车菜品数量变化
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ChangeOrderDishNumShoppingCar(ChangeOrderDishNumShoppingCarQueryModel query)
        {
            // The quantity change forwards the whole query model, unlike
            // IncreaseOrderDishNumForShoppingCar, which passes three separate fields.
            var result = PadApiServiceFacade.Instance(Request).ChangeOrderDishNumShoppingCar(query);
            return OK(result);
        }

        /// <summary>
        /// 叫起/整单叫起
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.叫起_整单叫起, "叫起/整单叫起")]
        public object SetOrderDishHangUpDish(SetOrderDishHangUpDishQueryModel query)
        {
            // The attribute here also passes a display label along with the operation.
            var result = PadApiServiceFacade.Instance(Request).SetOrderDishHangUpDish(query);
            return OK(result);
        }


        /// <summary>
        /// 添加茶位费与海报费到购物车
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object AddTeaAndSnackToShoppingCar(AddTeaAndSnackToShoppingCarQueryModel query)
        {
            // Adds tea and snack fees to the cart and returns the result unchanged.
            var result = PadApiServiceFacade.Instance(Request).AddTeaAndSnackToShoppingCar(query);
            return OK(result);
        }


        /// <summary>
        /// 保存点菜单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.点单)]
        public object SaveOrderDishes(SaveOrderDishesQueryModel query)
        {
            // A null body is rejected before the facade call.
            if (query == null)
            {
                throw new MessageException("参数不能为空！");
            }
            var result = PadApiServiceFacade.Instance(Request).SaveOrderDishes(query);
            return OK(result);
        }

        /// <summary>
        /// 时价菜价格修改
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.变动价)]
        public object ChangeOrderDishPrice(ChangeOrderDishPriceQueryModel query)
        {
            // A price change for a market-price dish runs under the 变动价 attribute and returns
            // nothing.
            PadApiServiceFacade.Instance(Request).ChangeOrderDishPrice(query);
            return OK();
        }

        /// <summary>
        /// 创建快餐订单（快餐）
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CreateSnackOrder()
        {
            // Takes no input; whatever the facade returns for the new snack order goes back inside
            // OK.
            var result = PadApiServiceFacade.Instance(Request).CreateSnackOrder();
            return OK(result);
        }

        /// <summary>
        /// 清空快餐订单（快餐）
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ClearSnackOrder()
        {
            // Clearing the snack order takes no input and returns nothing.
            PadApiServiceFacade.Instance(Request).ClearSnackOrder();
            return OK();
        }
        /// <summary>
        /// 修改快餐牌号
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object UpdateSnackTableBrandNo(UpdateSnackTableBrandNoQueryModel model)
        {
            // The model is forwarded whole, and the action returns an empty OK.
            PadApiServiceFacade.Instance(Request).UpdateSnackTableBrandNo(model);
            return OK();
        }
        /// <summary>
        /// 查出快餐的牌号信息
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetSnackBrands()
        {
            // Reads TableBiz directly and keeps only tables whose StatusCode and TableStatus both
            // equal 1. Each table is reduced to its serial, name and id.
            var diningTables = TableBiz.Instance.FindDiningTableList().FindAll(m => m.StatusCode == 1 && m.TableStatus == 1);
            return OK(diningTables.Select(o => new { o.TableSerial, o.TableName, o.DiningTableId }).ToList());
        }

        /// <summary>
        /// 设置快吃订单到其他
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object SetSnackOrderToTakeOut(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            PadApiServiceFacade.Instance(Request).SetSnackOrderToTakeOut(query.DiningOrderId);
            return OK();
        }

        /// <summary>
        /// 导入线上订单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object ImportOnlineOrder(ImportOnlineOrderQueryModel query)
        {
            // The import result is returned unchanged.
            var data = PadApiServiceFacade.Instance(Request).ImportOnlineOrder(query);
            return OK(data);
        }

        #endregion


        //Web每次会缓存部分基础数据到浏览器，每次切菜请求参数md5
        //如果菜不一致则重新加载
        [SkipAuthorize, AcceptVerbs("POST")]
        public object LoadBaseDataCache(LoadBaseDataCacheQueryModel query)
        {
            // The facade compares the cache query and decides what to return; this controller adds
            // nothing.
            var result = PadApiServiceFacade.Instance(Request).LoadBaseDataCache(query);
            return OK(result);
        }


        /// <summary>
        /// 获取快餐结账信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetSnackSettle(GetSnackSettleQueryModel query)
        {
            // The snack settle info is returned as the facade supplies it.
            var result = PadApiServiceFacade.Instance(Request).GetSnackSettle(query);
            return OK(result);
        }

        /// <summary>
        /// 根据账单ID获取消费支付信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetConsumptionPaySettle(GetSnackSettleQueryModel query)
        {
            // Reuses GetSnackSettleQueryModel but calls a different facade method.
            var result = PadApiServiceFacade.Instance(Request).GetConsumptionPaySettle(query);
            return OK(result);
        }

        /// <summary>
        /// 获取结账之前的点过的菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetPayToOrderDishes(GetPrepayBillQrQueryModel query)
        {
            // Reuses GetPrepayBillQrQueryModel as input and forwards it whole.
            var result = PadApiServiceFacade.Instance(Request).GetPayToOrderDishes(query);
            return OK(result);
        }

        /// <summary>
        /// 获取加单明细
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetPayToOrdeDetails(GetPrepayBillQrQueryModel query)
        {
            // Uses the same model type as GetPayToOrderDishes, but the facade returns the detail
            // lines.
            var result = PadApiServiceFacade.Instance(Request).GetPayToOrdeDetails(query);
            return OK(result);
        }

        /// <summary>
        /// 团购码效验
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object CheckGrouponCode(CheckGrouponCodeQueryModel query)
        {
            // The code check result is returned rather than thrown.
            var result = PadApiServiceFacade.Instance(Request).CheckGrouponCode(query);
            return OK(result);
        }

        /// <summary>
        /// 使用团购码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object UseGrouponCode(UseGrouponCodeQueryModel query)
        {
            // Using the group-buy code returns the facade's result.
            var result = PadApiServiceFacade.Instance(Request).UseGrouponCode(query);
            return OK(result);
        }

        /// <summary>
        /// 获取非会员优惠的折后金额
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetNoMemPreferentialTotalObligationAmount(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetNoMemPreferentialTotalObligationAmount(query.DiningOrderId);
            return OK(result);
        }

        /// <summary>
        /// 获取积分和充值金额转换比例
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object GetScoreConvertionMoney(GetScoreConvertionMoneyQueryModel query)
        {
            // CardId and Score are forwarded individually.
            var result = PadApiServiceFacade.Instance(Request).GetScoreConvertionMoney(query.CardId, query.Score);
            return OK(result);
        }

        /// <summary>
        /// 积分充值
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object ScoreFillMoney(ScoreFillMoneyQueryModel query)
        {
            // Recharging with points is a void facade call.
            PadApiServiceFacade.Instance(Request).ScoreFillMoney(query);
            return OK();
        }

        /// <summary>
        /// 获取商家制作菜份额（出品份额）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object GetDishTypeTakeUpData(OrderIdQueryModel query)
        {
            // The whole OrderIdQueryModel is passed, unlike most actions, which unpack
            // DiningOrderId.
            var result = PadApiServiceFacade.Instance(Request).GetDishTypeTakeUpData(query);
            return OK(result);
        }

        /// <summary>
        /// 按照份额制作（出品用）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.叫起_整单叫起)]
        public object TakeOrderDishByDishType(TakeOrderDishByDishTypeQueryModel query)
        {
            // Dish-type production runs under the 叫起_整单叫起 attribute and returns the facade's
            // result.
            var result = PadApiServiceFacade.Instance(Request).TakeOrderDishByDishType(query);
            return OK(result);
        }

        /// <summary>
        /// 获取充值项目
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object GetRechargePayments()
        {
            // Takes no input.
            var result = PadApiServiceFacade.Instance(Request).GetRechargePayments();
            return OK(result);
        }

        /// <summary>
        /// 记录充值次卡
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object RechTicketTypeCount(RechTicketTypeCountQueryModel query)
        {
            // Goes straight to ROMRechargeProxy with StrategyId, TicketTypeId and Count, without
            // using the facade.
            var result = ROMRechargeProxy.Instance.RechTicketTypeCount(query.StrategyId, query.TicketTypeId, query.Count);
            return OK(result);
        }

        /// <summary>
        /// 充值赠送项目
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object GetRechargePresent(GetRechargePresentQueryModel query)
        {
            // Goes straight to ROMRechargeProxy with Amount and CardId.
            var result = ROMRechargeProxy.Instance.GetRechargePresent(query.Amount, query.CardId);
            return OK(result);
        }

        /// <summary>
        /// 会员充值（微信支付宝除外）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object RechargeNormalPay(RechargeNormalPayQueryModel query)
        {
            // The recharge result is returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).RechargeNormalPay(query);
            return OK(result);
        }

        /// <summary>
        /// 开始微信和支付宝充值支付
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object BeginWxOrAliRechargePay(BeginWxOrAliRechargePayQueryModel query)
        {
            // The start result for BeginWxOrAliRechargePay is returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).BeginWxOrAliRechargePay(query);
            return OK(result);
        }

        /// <summary>
        /// 获取微信或者支付宝的状态
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object CheckWxOrAliRechargePayResult(CheckWxOrAliRechargePayResultQueryModel query)
        {
            // The payment status is returned as the facade reports it.
            var result = PadApiServiceFacade.Instance(Request).CheckWxOrAliRechargePayResult(query);
            return OK(result);
        }

        /// <summary>
        /// 开始拉卡拉支付
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object CreateLklRechargePay(CreateLklRechargePayQueryModel query)
        {
            // The facade's creation result is returned.
            var result = PadApiServiceFacade.Instance(Request).CreateLklRechargePay(query);
            return OK(result);
        }

        /// <summary>
        /// 充值
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object UpdateLklRechargePay(UpdateLklRechargePayQueryModel query)
        {
            // The update result is returned.
            var result = PadApiServiceFacade.Instance(Request).UpdateLklRechargePay(query);
            return OK(result);
        }

        /// <summary>
        /// 查询充值记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object QueryRecharges(QueryRechargesQueryModel query)
        {
            // The recharge records are returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).QueryRecharges(query);
            return OK(result);
        }

        /// <summary>
        /// 获取充值记录详情
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object GetRechargeDetail(RechargeIdQueryModel query)
        {
            // The whole RechargeIdQueryModel is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetRechargeDetail(query);
            return OK(result);
        }

        /// <summary>
        /// 充值页面的重试
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object RetryRecharge(RetryRechargeQueryModel query)
        {
            // The retry result is returned.
            var result = PadApiServiceFacade.Instance(Request).RetryRecharge(query);
            return OK(result);
        }

        /// <summary>
        /// 拉卡拉，退款
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object LklRechargeReturnMoney(RechargeIdQueryModel query)
        {
            // Only RechargeId is forwarded, from the same RechargeIdQueryModel that
            // GetRechargeDetail uses.
            var result = PadApiServiceFacade.Instance(Request).LklRechargeReturnMoney(query.RechargeId);
            return OK(result);
        }

        /// <summary>
        /// 会员退款
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object RechargeReturnMoney(RechargeReturnMoneyQueryModel query)
        {
            // A member refund is a void facade call.
            PadApiServiceFacade.Instance(Request).RechargeReturnMoney(query);
            return OK();
        }

        /// <summary>
        /// 获取联机的打印格式
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object GetRechargePrintFormat()
        {
            // The proxy list is narrowed to BillTypeNo 20 only.
            var list = ROMRechargeProxy.Instance.GetOnlinePrintFormat();
            list = list.FindAll(o => o.BillTypeNo == 20);
            // A "不打印" entry with id 0 is always appended, so the list is never empty even when the
            // proxy has no matching formats.
            list.Add(new MemberOperationFormatDTO { BillTypeNo = 20, FormatName = "不打印", PrintFormatMasterId = 0 });
            return OK(list);
        }

        /// <summary>
        /// 换台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object QueryCanUseChangeOrderTable(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).QueryCanUseChangeOrderTable(query.DiningOrderId);
            return OK(result);
        }

        /// <summary>
        /// 换台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        [VerifyOperation(Operation.换台)]
        public object ChangeOrderTable(ChangeOrderTableQueryModel query)
        {
            // Calls MPosSwapTable, not the SwapTable used by the older action, and has no
            // ForceOpen reservation check.
            var result = PadApiServiceFacade.Instance(Request).MPosSwapTable(query);
            return OK(result);
        }

        /// <summary>
        /// 分单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.分单)]
        [AcceptVerbs("POST")]
        public object MPosCutTable(MPosCutTableQueryModel query)
        {
            // The MPOS split forwards its own query model and returns nothing.
            PadApiServiceFacade.Instance(Request).MPosCutTable(query);
            return OK();
        }

        /// <summary>
        /// 加台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.加台)]
        [AcceptVerbs("POST")]
        public object AddTableOrders(AddTableOrdersQueryModel query)
        {
            // Calls MposAddTableOrders with no reservation pre-check, unlike AddTable.
            PadApiServiceFacade.Instance(Request).MposAddTableOrders(query);
            return OK();
        }

        /// <summary>
        /// 转菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetChangeDishInfoByOrderId(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetChangeDishInfoByOrderId(query.DiningOrderId);
            return OK(result);
        }

        /// <summary>
        /// 查询可转菜的桌台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetCanChangeDishTables(OrderIdQueryModel query)
        {
            // Only DiningOrderId is forwarded.
            var result = PadApiServiceFacade.Instance(Request).GetCanChangeDishTables(query.DiningOrderId);
            return OK(result);
        }

        /// <summary>
        /// 转菜-确认转菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [VerifyOperation(Operation.转台)]
        public object ChangeDishTable(ChangeDishTableQueryModel query)
        {
            // Calls MposChangeDishTable and returns its result, while ChangeDishDiningTable
            // returns fixed text.
            var result = PadApiServiceFacade.Instance(Request).MposChangeDishTable(query);
            return OK(result);
        }

        #region 清理沽清
        /// <summary>
        ///获取店铺基本信息(手机默认负责个外卖的)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [SkipAuthorize]
        public object GetBnShopConfigInfo()
        {
            // ShopKey is included only when the session already has "login_info"; otherwise Key is
            // null, while code, name and registration state are always returned.
            return OK(new
            {
                ShopCode = ShopConfig.Instance.ShopCode,
                ShopName = ShopConfig.Instance.ShopName,
                Key = PadApiHelper.ApiSession(Request).ContainsKey("login_info") ? ShopConfig.Instance.ShopKey : null,
                IsRegistered = ShopConfig.Instance.IsRegistered
            });
        }

        /// <summary>
        /// 查询所有菜品(用于沽清)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [SkipAuthorize]
        public object GetDishListForSaleOut()
        {
            // A GET action with no input; the facade supplies the full dish list.
            var result = PadApiServiceFacade.Instance(Request).GetDishListForSaleOut();
            return OK(result);
        }

        /// <summary>
        /// 设置与取消沽清
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [SkipAuthorize]
        public object DishSaleOut(MPosDishSaleOutQueryModel query)
        {
            // Setting and clearing sell-outs share this one action, and the query decides which
            // happens inside the facade.
            var result = PadApiServiceFacade.Instance(Request).DishSaleOut(query);
            return OK(result);
        }
        #endregion

        #region 寄存酒水
        /// <summary>
        /// 获取所有寄存信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object GetSaveWineList(MPosSaveWineListQueryModel query)
        {
            // The storage list is returned unchanged.
            var result = PadApiServiceFacade.Instance(Request).GetSaveWineList(query);
            return OK(result);
        }

        /// <summary>
        /// 寄存(会员才有)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object AddSaveWineStorage(MPosSaveWineAddModel query)
        {
            // The initial new object() is never seen by the client, because the facade must assign
            // its out parameter before returning.
            object message = new object();
            //增加寄存
            var result = PadApiServiceFacade.Instance(Request).AddSaveWineStorage(query, out message);
            return OK(new { IsSuccess = result, Message = message });
        }

        /// <summary>
        /// 存酒取酒
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object AddFetchWine(AddMPosFetchWine query)
        {
            // Same pattern as AddSaveWineStorage: the facade's bool becomes IsSuccess and its out
            // value becomes Message.
            object message = new object();
            var result = PadApiServiceFacade.Instance(Request).AddFetchWine(query, out message);
            return OK(new { IsSuccess = result, Message = message });
        }

        /// <summary>
        /// 获取寄存记录详情
        /// </summary>
        /// <param name="StorageSaveId"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object GetSaveWineDetail(long StorageSaveId)
        {
            // StorageSaveId is a simple GET parameter bound from the query string.
            var result = PadApiServiceFacade.Instance(Request).GetSaveWineDetail(StorageSaveId);
            return OK(result);
        }

        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object GetFindMember(string mobile)
        {
            // Only the first match is used. When there is none, member is null and the
            // null-conditional accesses produce an object whose four fields are all null.
            var member = ROMMemberProxy.Instance.ExactFindMember(mobile, true, 1).FirstOrDefault();
            return OK(new { member?.MemberId, member?.MemberCardId, member?.Mobile, member?.MemberName });
        }

        /// <summary>
        /// 获取员工信息
        /// </summary>
        /// <param name="staffId"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object GetStaffById(int staffId)
        {
            // The staff object from StaffBiz is returned whole under Staff, including null when
            // none is found.
            StaffInfo staff = StaffBiz.Instance.GetStaffById(staffId);
            return OK(new { Staff = staff });
        }

        /// <summary>
        /// 存酒取酒，位置
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object GetAllWinePosition()
        {
            // Each position is projected with its id converted to a string Value and its
            // DisplayName.
            var result = WineStoragePositionBiz.Instance.FindAll().Select(t => new
            {
                Value = t.StoragePositionId.ToString(),
                Name = t.DisplayName
            });
            return OK(result);
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object SendFetchValidSms(string mobile)
        {
            // Only mobile varies; the first and third arguments are passed as empty strings.
            ROMStoreWineProxy.Instance.SendFetchWineVerifyCode("", mobile, "");
            return OK();
        }

        /// <summary>
        /// 核对验证码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        public object ValidFetchSms(string mobile, string code)
        {
            // A true result from the proxy gives OK, and anything else throws BusinessException.
            if (ROMStoreWineProxy.Instance.ValidFetchWineCode(mobile, code))
            {
                return OK();
            }
            throw new BusinessException("验证输入错误");
        }
        #endregion

        /// <summary>
        /// 添加日志
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        public object AddLog(string content)
        {
            // Web API binds a simple string parameter from the URI by default, so content comes
            // from the query string even though the action accepts POST.
            LogUtil.Debug("MPOS前端日志:" + content);
            return OK();
        }

        /// <summary>
        /// 仅用于检测通信是否正常	
        /// /// 应该使用POST去掉认证拜访/check-is-ok.ashx
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SkipAuthorize]
        public object CheckIsOk()
        {
            // Returns the fixed string "success" and does nothing else.
            return OK("success");
        }

        /// <summary>
        /// 检测终端设备是否已注册，未注册并保存设备id信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SkipAuthorize]
        public object CheckAndRegisterTerminal()
        {
            var type = TerminalsType.PAD;
            var clientDeviceId = PadApiHelper.GetClientDeviceId(Request);
            try
            {
                // The device id comes from the request and the terminal type is always PAD. A
                // non-blank message from the service counts as failure.
                var message = SystemService.Instance.CheckAndRegisterTerminal(clientDeviceId, type);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    // This exception is thrown inside the try, so the catch below logs it and
                    // wraps it again. A message "X" therefore reaches the client as the fixed
                    // prefix followed by "X".
                    throw new MessageException(message);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the one thrown above, is logged in full and rethrown as
                // a MessageException carrying only ex.Message after the prefix.
                LogUtil.Error("注册终端失败：" + ex);
                throw new MessageException("注册终端失败：" + ex.Message);
            }
            return OK();
        }

        #region PadApi重构新接口

        #region 获取系统基本配置
        /// <summary>
        /// 获取系统基本配置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SkipAuthorize]
        public object PadGetSystemConfigs()
        {
            // The Pad-prefixed actions return data through Success and void operations through OK,
            // instead of wrapping data in OK.
            var datas = PadApiServiceFacade.Instance(Request).PadGetSystemConfigs();
            return Success(datas);
        }
        #endregion

        #region 获取餐厅基础数据
        /// <summary>
        /// 获取餐厅基础数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        [SkipAuthorize]
        public object PadGetBaseData(PadGetBaseDataRequest query)
        {
            // The variable is named gzipJsonStr. The controller passes it to Success untouched and
            // never decodes it.
            var gzipJsonStr = PadApiServiceFacade.Instance(Request).PadGetBaseData(query);
            return Success(gzipJsonStr);
        }
        #endregion

        #region 服务员登录
        /// <summary>
        /// 服务员登录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        [SkipAuthorize]
        public object PadLogin(UserLoginQueryModel query)
        {
            // Same null check and facade Login as the older Login action, but with no DBVersion
            // restriction.
            if (query == null)
            {
                throw new BusinessException("登录信息不能为空！");
            }
            var result = PadApiServiceFacade.Instance(Request).Login(query.LoginName, query.Password);
            // eMenuState starts at 0 and keeps that value when the shop lookup fails.
            var eMenuState = 0; //0：未开启 1：试用状态 2：成功开启
            try
            {
              // Any exception in this block is swallowed. In that case eMenuState stays 0, and
              // MerchantRealHost is not copied onto the result.
              var shopInfo =  ROMShopProxy.Instance.GetShopInfo(true, 15);
                eMenuState = shopInfo.EMenuVerType;
                result.MerchantRealHost = ROMBase.MerchantRealHost;
            }
            catch
            {
            }           
            // The session is written after the try block, so the login is stored whether or not
            // the shop lookup succeeded.
            PadApiHelper.ApiSession(Request)["login_info"] = result;
            return Success(new { LoginInfo=result, EMenuState= eMenuState });
        }
        #endregion

        #region 加载餐厅餐台详情数据
        /// <summary>
        /// 加载餐厅餐台详情数据
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object PadFindDiningTableList()
        {
            // Loads the table list through the facade's FindDiningTableList, not the
            // BusinessService method that GetTableStatus uses.
            var result = PadApiServiceFacade.Instance(Request).FindDiningTableList();
            return Success(result);
        }
        #endregion

        #region 加载餐台对应详情数据
        /// <summary>
        /// 加载餐台对应详情数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetTableDetailInfo(GetTableDetailInfoRequest query)
        {
            // orderId and tableTypeId are forwarded individually.
            var result = PadApiServiceFacade.Instance(Request).GetTableDetailInfo(query.orderId,query.tableTypeId);
            return Success(result);
        }
        #endregion

        #region 开台
        /// <summary>
        /// 开台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.开台)]
        [HttpPost]
        public object PadOpenTable(OpenTableRequest request)
        {
            // Opening a table here has no ForceOpen reservation check; the facade's returned order
            // id is sent through Success.
            var orderId = PadApiServiceFacade.Instance(Request).PadOpenTable(request);
            return Success(orderId);
        }
        #endregion

        #region 获取预订信息
        /// <summary>
        /// 获取预订信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetReservationVModel(LongIdRequest request)
        {
            // Only Id is forwarded.
            var result = PadApiServiceFacade.Instance(Request).PadGetReservationVModel(request.Id);
            return Success(result);
        }
        #endregion

        #region 预订下单预订台下单
        /// <summary>
        /// 预订下单预订台下单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadBookToOrder(BookToOrderRequest request)
        {
            // The order result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadBookToOrder(request);
            return Success(result);
        }
        #endregion

        #region 清台
        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.清台)]
        [HttpPost]
        public object PadClearUpTable(ClearUpTableRequest request)
        {
            // Clearing the table returns a result here, unlike the void CleanUpTable.
            var result = PadApiServiceFacade.Instance(Request).PadClearUpTable(request);
            return Success(result);
        }
        #endregion

        #region 开始结账 锁台
        /// <summary>
        /// 开始结账 锁台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadLockTable(LockTableRequest request)
        {
            // A null lock result is replaced by a DiningTableOperateLockInfo with LockId -1, so
            // the client always receives an object and never null.
            var result =  PadApiServiceFacade.Instance(Request).PadLockTable(request);
            if (result == null)
                result = new DiningTableOperateLockInfo { LockId=-1};
            return Success(result);
        }
        #endregion

        #region 已点商品查询
        /// <summary>
        /// 已点商品查询
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetOrderDishViewModels(LongIdRequest request)
        {
            // Only Id is forwarded.
            var result = PadApiServiceFacade.Instance(Request).PadGetOrderDishViewModels(request.Id);
            return Success(result);
        }
        #endregion

        #region 强制解锁餐台
        /// <summary>
        /// 强制解锁餐台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadForceUnLockTable(LongIdRequest request)
        {
            // Calls the facade's PadForceUnLockTable with the id. Unlike ForceUnLockTable, errors
            // are not caught here.
            PadApiServiceFacade.Instance(Request).PadForceUnLockTable(request.Id);
            return OK();
        }
        #endregion

        #region 锁台解锁
        /// <summary>
        /// 锁台解锁
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadUnLockTable(LongIdRequest request)
        {
           // Unlocks by Id and lets exceptions propagate; the response is OK rather than Success
           // because nothing is returned.
           PadApiServiceFacade.Instance(Request).PadUnLockTable(request.Id);
            return OK();
        }
        #endregion

        #region 点单页面初始化数据
        /// <summary>
        /// 点单页面初始化数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SkipAuthorize]
        public object PadGetOrderDishPageInitData(LongIdRequest request)
        {
            // As with PadGetBaseData, the facade's string is passed through Success without
            // decoding.
            var gzipJsonStr = PadApiServiceFacade.Instance(Request).PadGetOrderDishPageInitData(request.Id);
            return Success(gzipJsonStr);
        }
        #endregion

        #region 菜色转台
        /// <summary>
        /// 菜色转台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.转台)]
        [HttpPost]
        public object PadBatchChangeDishDiningTable(BatchChangeDishDiningTableRequest request)
        {
            // The batch dish move is void and runs under the 转台 attribute.
            PadApiServiceFacade.Instance(Request).PadBatchChangeDishDiningTable(request);
            return OK();
        }
        #endregion

        #region 验证是否有操作权限
        /// <summary>
        /// 验证是否有操作权限
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadRightVerifyPower(RightVerifyPowerRequest request)
        {
            // A failed verification can only surface as an exception, because OK follows
            // unconditionally.
            PadApiServiceFacade.Instance(Request).PadRightVerifyPower(request);
            return OK();
        }
        #endregion

        #region 查询带权限操作用户
        /// <summary>
        /// 查询带权限操作用户
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCheckUserRole(CheckUserRoleRequest request)
        {
            // The matching users are returned through Success.
            var  result = PadApiServiceFacade.Instance(Request).PadCheckUserRole(request);
            return Success(result);
        }
        #endregion

        #region 打折校验用户密码
        /// <summary>
        /// 打折校验用户密码
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCheckUserPassword(PadCheckUserPasswordRequest request)
        {
            // The password check is void, so a mismatch can only appear as an exception.
            PadApiServiceFacade.Instance(Request).PadCheckUserPassword(request);
            return OK();
        }
        #endregion

        #region 优惠方案折扣
        /// <summary>
        /// 优惠方案折扣
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadDoApplyDiscountScheme(DoApplyDiscountSchemeRequest request)
        {
            // The scheme discount result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadDoApplyDiscountScheme(request);
            return Success(result);
        }
        #endregion

        #region 账单折扣
        /// <summary>
        /// 账单折扣
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadDoApplyBillDiscount(DoPadDoApplyBillDiscountRequest request)
        {
            // The bill discount result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadDoApplyBillDiscount(request);
            return Success(result);
        }
        #endregion

        #region 预结菜品
        /// <summary>
        /// 预结菜品
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadPreBilledOrder(PreBilledOrderRequest request)
        {
            // The pre-bill is void here, while PreBilledOrder returns grids.
            PadApiServiceFacade.Instance(Request).PadPreBilledOrder(request);
            return OK();
        }
        #endregion

        #region 前台打印预结单
        /// <summary>
        /// 前台打印预结单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [VerifyOperation(Operation.预结单打印)]
        public object PadPrintPrepayBill(PreBilledOrderRequest request)
        {
            // Printing the prepay bill uses the same PreBilledOrderRequest as PadPreBilledOrder
            // but runs under the 预结单打印 attribute.
            PadApiServiceFacade.Instance(Request).PadPrintPrepayBill(request);
            return OK();
        }
        #endregion

        #region 出品
        /// <summary>
        /// 出品
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.叫起_整单叫起)]
        [HttpPost]
        public object PadTakeOrderDishes(TakeOrderDishesReuest query)
        {
            // Taking dishes is void and runs under the 叫起_整单叫起 attribute.
            PadApiServiceFacade.Instance(Request).PadTakeOrderDishes(query);
            return OK();
        }
        #endregion

        #region 取消某个餐台营业
        /// <summary>
        /// 取消某个餐台营业
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.取消整单)]
        [HttpPost]
        public object PadCancelTable(LongIdRequest request)
        {
            // Calls the same facade CancelTable that CancelTable uses, passing Id where the older
            // action passes OrderId.
            PadApiServiceFacade.Instance(Request).CancelTable(request.Id);
            return OK();
        }
        #endregion

        #region 获取订单造菜时间
        /// <summary>
        ///  获取订单造菜时间
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetOrderTimers(LongIdRequest request)
        {
            // Reads DiningOrderTimerBiz directly by order id without going through the facade.
            var  result = DiningOrderTimerBiz.Instance.FindByOrderId(request.Id);
            return Success(result);
        }
        #endregion

        #region 换台
        /// <summary>
        /// 换台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.换台)]
        [HttpPost]
        public object PadChangeOrderTable(ChangeOrderTableRequest query)
        {
           // The table change is void and runs under the 换台 attribute.
           PadApiServiceFacade.Instance(Request).PadChangeOrderTable(query);
            return OK();
        }
        #endregion

        #region 查询DiningOrderInfo
        /// <summary>
        /// 查询DiningOrderInfo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetDiningOrderInfo(LongIdRequest request)
        {
            // Returns the order from OrderBiz directly, without going through the facade.
            var result = OrderBiz.Instance.GetOrder(request.Id);
            return Success(result);
        }
        #endregion

        #region 修改单头
        /// <summary>
        /// 修改单头
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.修改餐台抬头)]
        [HttpPost]
        public object PadModifyDiningTableHeader(ModifyTableDTO request)
        {
            // Takes a ModifyTableDTO rather than a request class, and the call is void.
            PadApiServiceFacade.Instance(Request).PadModifyDiningTableHeader(request);
            return OK();
        }
        #endregion

        #region 打印预结单
        /// <summary>
        /// 打印预结单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.打印预结单)]
        [HttpPost]
        public object PadPrintTableBill(PrintTableBillRequest query)
        {
            // Void printing under the 打印预结单 attribute, with a separate facade method from
            // PrintTableBill.
            PadApiServiceFacade.Instance(Request).PadPrintTableBill(query);
            return OK();
        }
        #endregion

        #region 录入会员卡号
        /// <summary>
        ///  录入会员卡号
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.录入会员)]
        [HttpPost]
        public object PadUseMemberCard(UseMemberCardRequest query)
        {
            // Entering the member card is void and runs under the 录入会员 attribute.
            PadApiServiceFacade.Instance(Request).PadUseMemberCard(query);
            return OK();
        }
        #endregion

        #region 取消会员优惠
        /// <summary>
        /// 取消会员优惠
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCancelMemberPreferential(LongIdRequest query)
        {
            // Only Id is forwarded, and the call is void.
            PadApiServiceFacade.Instance(Request).PadCancelMemberPreferential(query.Id);
            return OK();
        }
        #endregion

        #region 查询账单
        /// <summary>
        /// 查询账单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetConsumptionById(LongIdRequest query)
        {
            // Reads ConsumptionBiz directly by Id.
            var result = ConsumptionBiz.Instance.Get(query.Id);
            return Success(result);
        }
        #endregion

        #region 设置账单不积分
        /// <summary>
        /// 设置账单不积分
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadSetConsumptionNoScore(SetConsumptionNoScoreRequest query)
        {
            // The whole SetConsumptionNoScoreRequest is forwarded, and the call is void.
            PadApiServiceFacade.Instance(Request).PadSetConsumptionNoScore(query);
            return OK();
        }
        #endregion

        #region 获取结账数据
        /// <summary>
        /// 获取结账数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetSettleData(LongIdRequest request)
        {
            // The settle data string is passed through Success without decoding.
            var gzipJsonStr = PadApiServiceFacade.Instance(Request).PadGetSettleData(request.Id);
            return Success(gzipJsonStr);
        }
        #endregion

        #region 催菜
        /// <summary>
        /// 催菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.催菜)]
        [HttpPost]
        public object PadReminderDish(ReminderDishRequest request)
        {
          // Unlike ReminderDish, this action returns the facade's result.
          var result =  PadApiServiceFacade.Instance(Request).PadReminderDish(request);
            return Success(result);
        }
        #endregion

        #region 获取需要称重的菜品
        /// <summary>
        /// 获取需要称重的菜品
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadFindNeedWeightDishes(LongIdRequest request)
        {
          // Only Id is forwarded.
          var result =  PadApiServiceFacade.Instance(Request).PadFindNeedWeightDishes(request.Id);
            return Success(result);
        }
        #endregion

        #region 确认重量
        /// <summary>
        /// 确认重量
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadUpdateConfirmWeight(UpdateConfirmWeightRequest request)
        {
            // The weight update is void.
            PadApiServiceFacade.Instance(Request).PadUpdateConfirmWeight(request);
            return OK();
        }
        #endregion

        #region 一键免单
        /// <summary>
        /// 一键免单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadClearAllPreferential(LongIdRequest request)
        {
            // Clears all preferentials for the order Id; the call is void.
            PadApiServiceFacade.Instance(Request).PadClearAllPreferential(request.Id);
            return OK();
        }
        #endregion

        #region 取消全单折扣
        /// <summary>
        /// 取消全单折扣
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCancelAllDiscount(LongIdRequest request)
        {
            // Cancels the whole-order discount by Id and returns nothing.
            PadApiServiceFacade.Instance(Request).PadCancelAllDiscount(request.Id);
            return OK();
        }
        #endregion

        #region 赠转/取消赠菜
        /// <summary>
        ///  赠转/取消赠菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.赠菜)]
        [HttpPost]
        public object PadSetOrCanelFreeDish(SetOrCanelFreeDishRequest query)
        {
          // The facade's result goes back through Success.
          var result =  PadApiServiceFacade.Instance(Request).PadSetOrCanelFreeDish(query);
            return Success(result);
        }
        #endregion

        #region 设置账单是否取消茶位费
        /// <summary>
        /// 设置账单是否取消茶位费
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.茶位费)]
        [HttpPost]
        public object PadSetTeaStatus(LongIdRequest query)
        {
            // Only Id is forwarded, to PadSetTeaStatus.
            PadApiServiceFacade.Instance(Request).PadSetTeaStatus(query.Id);
            return OK();
        }
        #endregion

        #region 设置账单是否取消服务费
        /// <summary>
        /// 取消服务费
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.设置服务费)]
        [HttpPost]
        public object PadSetServiceFreeStatus(LongIdRequest query)
        {
            // Calls PadSetServiceFeeStatus with Id, and the call is void.
            PadApiServiceFacade.Instance(Request).PadSetServiceFeeStatus(query.Id);
            return OK();
        }
        #endregion

        #region 取消最低消费
        /// <summary>
        /// 取消最低消费
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.设置最低消费)]
        [HttpPost]
        public object PadSetMinimumChargeStatus(LongIdRequest query)
        {
            // Calls PadSetMinimumChargeFeeStatus with Id, and the call is void.
            PadApiServiceFacade.Instance(Request).PadSetMinimumChargeFeeStatus(query.Id);
            return OK();
        }
        #endregion

        #region 退菜
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.退菜)]
        [HttpPost]
        public object PadReturnDish(ReturnDishRequest query)
        {
            // The bound query parameter is not used. The raw body is read again as a string, with
            // .Result blocking until the read finishes.
            var request = Request.Content.ReadAsStringAsync().Result;
            // A fresh ReturnDishRequest is deserialised from that body with Newtonsoft.Json and
            // passed to the facade.
            PadApiServiceFacade.Instance(Request).PadReturnDish(Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnDishRequest>(request));
            return OK();
        }
        #endregion

        #region 菜品打折
        /// <summary>
        /// 菜品打折
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.菜色折扣)]
        [HttpPost]
        public object PadSetDishDiscount(SetDishDiscountRequest query)
        {
            // Dish discount is void and runs under the 菜色折扣 attribute.
            PadApiServiceFacade.Instance(Request).PadSetDishDiscount(query);
            return OK();
        }
        #endregion

        #region 抹零
        /// <summary>
        /// 抹零
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.抹零)]
        [HttpPost]
        public object PadSetManualCutMoney(SetManualCutMoneyRequest query)
        {
            // Rounding-off is void and runs under the 抹零 attribute.
            PadApiServiceFacade.Instance(Request).PadSetManualCutMoney(query);
            return OK();
        }
        #endregion

        #region 保存加菜
        /// <summary>
        /// 保存加菜
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.点单)]
        [HttpPost]
        public object PadSaveOrderDishes()
        {
            // There is no bound parameter; the body is read as a string, blocking on .Result, and
            // deserialised with Newtonsoft.Json.
            var request = Request.Content.ReadAsStringAsync().Result;
            var query = Newtonsoft.Json.JsonConvert.DeserializeObject<PadSaveOrderDishesRequest>(request);
            // A body of JSON null produces a null query, which is rejected here before the facade
            // call.
            if (query == null)
            {
                throw new MessageException("参数不能为空！");
            }
            PadApiServiceFacade.Instance(Request).PadSaveOrderDishes(query);
            return OK();
        }
        #endregion

        #region 加单线上支付二维码
        /// <summary>
        /// 加单线上支付二维码
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetPrepayBillQr(LongIdRequest query)
        {
            // As in GetPrepayBillQr, the facade is built with null instead of Request.
            var result = PadApiServiceFacade.Instance(null).GetPrepayBillQr(query.Id);
            return Success(result);
        }
        #endregion

        #region 验证订单是否有线上支付记录
        /// <summary>
        /// 验证订单是否有线上支付记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCheckHasOnlinePay(LongIdRequest query)
        {
            // Only Id is forwarded.
            var result = PadApiServiceFacade.Instance(Request).PadCheckHasOnlinePay(query.Id);
            return Success(result);
        }
        #endregion

        #region 开始线上支付
        /// <summary>
        /// 开始线上支付
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadBeginOnlinePay(BeginOnlinePayRequest query)
        {
            // The payment start result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadBeginOnlinePay(query);
            return Success(result);
        }
        #endregion

        #region 查询线上支付结果
        /// <summary>
        /// 查询线上支付结果
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCheckOnlinePayResult(LongIdRequest query)
        {
            // Only Id is forwarded.
            var result = PadApiServiceFacade.Instance(Request).PadCheckOnlinePayResult(query.Id);
            return Success(result);
        }
        #endregion

        #region 局域网打印机测试
        /// <summary>
        /// 局域网打印机测试
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadNetPrinterTest(NetPrinterTestRequest query)
        {
            // Builds an in-memory printer description. The requested Ip goes into PrinterTypeName,
            // and Port is converted with ToInt, which is given 9100, into BaudRate. The remaining
            // fields are fixed values.
            var printers = new PosPrinterInfo
            {
                BaudRate = query.Port.ToInt(9100),
                CreatedOn = DateTime.MinValue,
                ModifiedOn = DateTime.MinValue,
                PrinterName = "测试",
                PrinterType = 3,
                PrinterTypeName = query.Ip,
                StatusCode = 1,
                CutPaper = 1,
                HeaderLine = 0,
                FooterLine = 5,
                PrinterWay = 0,
                PrinterBrand = string.Empty,
                ControlType = -1,
                EnableDeepen = 1,
                EnableBuzzing = 1,
                TagPageSize = string.Empty,
                IsTagPrint = false,
                Font = string.Empty
            };
            // Prints the built-in test grid to that printer through LocalPrint, passing 1 and
            // false, and then answers OK.
            var grid = LocalPrint.Instance.GetTestPrintGrid();
            LocalPrint.Instance.Print(grid, printers, 1, false);
            return OK();
        }
        #endregion

        #region 根据订单Id查询点菜
        /// <summary>
        /// 根据订单Id查询点菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetOrderDishViewModelsByOrderIds(LongIdsRequest query)
        {
            // The whole Ids list is forwarded.
            var result = PadApiServiceFacade.Instance(Request).PadGetOrderDishViewModelsByOrderIds(query.Ids);
            return Success(result);
        }
        #endregion

        #region 加台
        /// <summary>
        /// 加台
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.加台)]
        [HttpPost]
        public object PadAddTable(AddTableRequest query)
        {
            // Adding tables returns a result through Success and has no reservation pre-check.
            var result = PadApiServiceFacade.Instance(Request).PadAddTable(query);
            return Success(result);
        }
        #endregion

        #region 根据订单ids查询订单(组合账单结账)
        /// <summary>
        /// 根据订单ids查询订单(组合账单结账)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetDiningOrdersInfo(LongIdsRequest request)
        {
            // Reads OrderBiz directly for all of the Ids.
            var result = OrderBiz.Instance.FindDiningOrderByIds(request.Ids);
            return Success(result);
        }
        #endregion

        #region 合台/解除合台
        /// <summary>
        /// 合台/解除合台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.合台)]
        [HttpPost]
        public object PadMergeTableOrCancelMergeTable(MergeTableOrCancelMergeTableRequest request)
        {
            // A single void action handles both merging and cancelling a merge; the request
            // decides which.
            PadApiServiceFacade.Instance(Request).PadMergeTableOrCancelMergeTable(request);
            return OK();
        }
        #endregion

        #region 分台
        /// <summary>
        /// 分台
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.分单)]
        [HttpPost]
        public object PadCuttingTable(CuttingTableRequest request)
        {
          // The split result is returned through Success.
          var result =  PadApiServiceFacade.Instance(Request).PadCuttingTable(request);
            return Success(result);
        }
        #endregion

        #region 买单
        /// <summary>
        /// 买单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadSettlePayment(SettlePaymentRequest query)
        {
            // The payment result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadSettlePayment(query);
            return Success(result);
        }
        #endregion

        #region 取消会员优惠
        /// <summary>
        /// 取消会员优惠
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCancelTempMemberPreferential(LongIdRequest query)
        {
            // Calls PadCancelTempMemberPreferential with Id and returns its result, whereas
            // PadCancelMemberPreferential is void.
            var result = PadApiServiceFacade.Instance(Request).PadCancelTempMemberPreferential(query.Id);
            return Success(result);
        }
        #endregion

        #region 转会员卡
        /// <summary>
        /// 转会员卡
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadApplyTempMemberCard(ApplyTempMemberCardRequest query)
        {
           // The result from applying the temporary member card is returned through Success.
           var result =  PadApiServiceFacade.Instance(Request).PadApplyTempMemberCard(query);
            return Success(result);
        }
        #endregion

        #region 清空支付方式（结账至显示订单优惠）

        /// <summary>
        /// 清空支付方式（结账至显示订单优惠）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadClearSettlePaymentItem(ClearSettlePaymentItemRequest query)
        {
            // The cleared settle state is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadClearSettlePaymentItem(query);
            return Success(result);
        }
        #endregion

        #region 会员退款
        /// <summary>
        /// 会员退款
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadMemberPayRefund(MemberPayRefundRequest query)
        {
            // The refund result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadMemberPayRefund(query);
            return Success(result);
        }
        #endregion

        #region 使用优惠券结账
        /// <summary>
        /// 使用优惠券结账
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadReUseTicketPay(ReUseTicketPayRequest query)
        {
            // The ticket pay result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadReUseTicketPay(query);
            return Success(result);
        }
        #endregion

        #region 团购码结账
        /// <summary>
        /// 团购码结账
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGrouponPaymentTicketPay(GrouponPaymentTicketPayRequest query)
        {
            // The group-buy payment result is returned through Success.
            var result = PadApiServiceFacade.Instance(Request).PadGrouponPaymentTicketPay(query);
            return Success(result);
        }
        #endregion

        #region 结账
        /// <summary>
        /// 结账
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [VerifyOperation(Operation.结账)]
        [HttpPost]
        public object PadSubmitSettle(SubmitSettleRequest query)
        {
            // Settlement runs under the 结账 attribute; unlike SubmitSettle, the facade takes only
            // the request.
            var result = PadApiServiceFacade.Instance(Request).PadSubmitSettle(query);
            return Success(result);
        }
        #endregion

        #region 根据订单获取会员卡信息
        /// <summary>
        /// 根据订单获取会员卡信息
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadGetMemberCardByOrderId(LongIdRequest query)
        {
            // Only Id is forwarded.
            var result = PadApiServiceFacade.Instance(Request).PadGetMemberCardByOrderId(query.Id);
            return Success(result);
        }
        #endregion

        #region 记录挂起的菜品
        /// <summary>
        /// 记录挂起的菜品
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadCreateRestaurantHangDish(CreateRestaurantHangDishRequest query)
        {
            // Recording the hung dish is void.
            PadApiServiceFacade.Instance(Request).PadCreateRestaurantHangDish(query);
            return OK();
        }
        #endregion

        #region 删除挂起的菜品记录
        /// <summary>
        /// 删除挂起的菜品记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpPost]
        public object PadDeleteRestaurantHangDish(LongIdRequest query)
        {
            // Deleting the hung dish record by Id is void.
            PadApiServiceFacade.Instance(Request).PadDeleteRestaurantHangDish(query.Id);
            return OK();
        }
        #endregion
        #endregion
    }

}
