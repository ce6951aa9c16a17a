/*
 * Handles one cloud POS request at a time. It first rejects any request whose id was already seen
 * within the last 30 minutes. It then runs the request as the staff member who sent it, builds an
 * HTTP request carrying the device id, and hands the JSON payload to the PadApiServiceFacade or
 * business-singleton call chosen by the request type. Results and a numeric status leave through
 * out parameters, and any exception is logged and turned into the Error status with the exception
 * message as the result. Many write operations first pass verifyOperationRight, and the
 * order-saving paths also check that the caller's device still holds the order lock.
 */
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.API.QueryModels;
using DALLALIN.RMS.DTO.CloudPOS;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services.PadApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Apart from the static duplicate-request cache it holds no state, so any instance can serve a
    /// request; DoWork is the entry point, and SaveSettleOrderDishes is also public.
    /// </summary>
    public class CloudPOSService
    {
        /// <summary>
        /// Maps a request id to the time it was first accepted; finding an id here rejects the
        /// request as a repeat. Because the field is static, repeats are caught across all
        /// instances, and entries stay until a later request prunes them once they are 30 minutes
        /// old.
        /// </summary>
        static Dictionary<string, DateTime> dictOpera = new Dictionary<string, DateTime>();
        /// <summary>
        /// Guards every read and write of dictOpera. The contains-check and the add must happen as
        /// one step, so that two copies of the same request arriving together cannot both pass; a
        /// plain Dictionary also must not be changed by two threads at once.
        /// </summary>
        static readonly object lockOpera = new object();
        /// <summary>
        /// 做具体的业务处理，获取客户端传来的信息或发送的请求，并返回结果
        /// </summary>
        public void DoWork(CloudPOSParam param, out object result, out int status)
        {
            // Defaults for the reply: an empty object and status 0. Cases that only perform an
            // action never assign result, so the caller still gets a non-null result together with
            // status 0.
            result = new object();
            status = 0;
            try
            {
                // Holds the deserialized payload; it is typed as object because each case stores a
                // different model in it and casts it back before the facade call.
                object data = new object();
                if (CloudPOSService.dictOpera != null)
                {
                    // If RequestGuid is null, the Contains call throws and the outer catch reports
                    // Error before anything is recorded.
                    string requestGuid = param.RequestGuid;
                    if(requestGuid.Contains("/"))
                    {
                        // Only the segment after the first slash becomes the key. For example,
                        // "topic/abc123" gives "abc123", and "a/b/c" gives "b". Two requests that
                        // differ only in the part before the slash therefore count as the same
                        // request.
                        requestGuid= param.RequestGuid.Split('/')[1];
                    }
                    lock (CloudPOSService.lockOpera)
                    {
                        // A repeat gets status 1 and a message, and it returns before any business
                        // code runs, so a resent operation such as a settlement is not carried out
                        // twice. Leaving the lock block through return still releases the lock.
                        if (CloudPOSService.dictOpera.ContainsKey(requestGuid))
                        {
                            LogUtil.Error("云POS接收到重复请求，请求内容:" + CommonUtil.ToJSON2(param));
                            status = 1;
                            result = "该次操作为重复操作，请确认后再操作!";
                            return;
                        }
                        // The id is recorded before the work runs. A request that later fails
                        // therefore still blocks a retry with the same id until its entry is
                        // pruned.
                        CloudPOSService.dictOpera.Add(requestGuid, RMSDateTime.Now);

                        // Expired keys are collected first and removed in a second loop, because
                        // removing entries from a Dictionary while enumerating its Keys throws
                        // InvalidOperationException.
                        List<string> listDelVirtualGuid = new List<string>();
                        foreach (string key in dictOpera.Keys)
                        {
                            DateTime valueGuid = dictOpera[key];
                            // An entry recorded 31 minutes ago is at or before now minus 30
                            // minutes and is dropped; one recorded 29 minutes ago stays. Pruning
                            // only runs when a new id is accepted, so the cache is not trimmed
                            // while no new requests arrive.
                            if (valueGuid <= RMSDateTime.Now.AddMinutes(-30))
                            {
                                listDelVirtualGuid.Add(key);
                            }
                        }
                        foreach (string delKey in listDelVirtualGuid)
                        {
                            CloudPOSService.dictOpera.Remove(delKey);
                        }
                    }
                }
                // A default context user is installed before any business lookup in this request;
                // the LoginInfo built below is assigned to the separate User property once the
                // staff member is found.
                ServiceContext.Current.ContextUser = new DefaultServiceContextUser();

                // The staff serial in the message decides who the request runs as. An unknown
                // serial throws below, and the outer catch turns that into Error with the
                // no-store-rights text as the result.
                var staff = StaffBiz.Instance.GetStaffByStaffSerial(param.StaffSerial);
                LoginInfo user = new LoginInfo();
                if (staff != null)
                {
                    user.StaffId = staff.StaffId;
                    user.LoginName = staff.StaffSerial;
                    user.UserName = staff.StaffName;
                    ServiceContext.Current.User = user;
                    // The device id doubles as the session id. It is sent as the SessionID header,
                    // and later compared with LockSessionId when an order's lock owner is checked.
                    ServiceContext.Current.User.LoginUserSessionId = param.DeviceId;
                    ServiceContext.Current.User.StaffId = staff.StaffId;
                }
                else
                {
                    throw new Exception("当前账号无该门店权限");
                }

                // The message only carries the device headers and session that
                // PadApiServiceFacade.Instance and PadApiHelper.GetClientDeviceId read from it.
                // DeviceType is fixed at 3 for every cloud POS request.
                var request = new HttpRequestMessage();
                request.Headers.Add("Cyterel-Header", $"DeviceType=3;DeviceId={param.DeviceId};");
                // LoginUserSessionId was just set to DeviceId, so the empty-string fallback only
                // applies when the message carries no device id.
                request.Headers.Add("SessionID", ServiceContext.Current.User.LoginUserSessionId ?? "");
                // The LoginInfo is placed in this request's session under "login_info" before the
                // facade is created from the same request.
                PadApiHelper.ApiSession(request)["login_info"] = user;
                var service = PadApiServiceFacade.Instance(request, true);
                long orderId;
                // The integer RequestType is cast to the enum without validation. A value with no
                // matching case falls to default and yields NoFounded, not Error.
                switch ((CloudPOSMqttRequestType)param.RequestType)
                {
                    //获取门店基本信息
                    case CloudPOSMqttRequestType.GetShopConfigInfo:
                        result = service.GetShopConfigInfo();
                        break;
                    case CloudPOSMqttRequestType.LoadBaseDataCache:
                        // As in most cases, param.Param is deserialized into the model for this
                        // operation; malformed JSON throws, and the request ends as Error.
                        data = JsonConvert.DeserializeObject<LoadBaseDataCacheQueryModel>(param.Param);
                        result = service.LoadBaseDataCache((LoadBaseDataCacheQueryModel)data);
                        break;
                    //显示台位列表
                    case CloudPOSMqttRequestType.ShowDiningTableListByMpos:
                        data = JsonConvert.DeserializeObject<ShowDiningTableListByMposQueryModel>(param.Param);
                        result = service.ShowDiningTableListByMpos(((ShowDiningTableListByMposQueryModel)data).TableHash);
                        break;
                    //获取区域列表
                    case CloudPOSMqttRequestType.FindFloors:
                        result = service.FindFloors();
                        break;
                    case CloudPOSMqttRequestType.ForceUnLockTable:
                        // Releases every table lock held by the device id read from the request.
                        // It needs no operation right and returns only the default result.
                        TableBiz.Instance.UnLockByMac(PadApiHelper.GetClientDeviceId(request));
                        break;
                    case CloudPOSMqttRequestType.GetAllNewMessageCount:
                        result = service.GetAllNewMessageCount();
                        break;
                    //开台
                    case CloudPOSMqttRequestType.OpenTableByMPOS://开台
                        // Rights are checked before the payload is deserialized, so a caller
                        // without the right fails even when the payload is invalid.
                        verifyOperationRight(staff.StaffId, Operation.OPEN_TABLE);
                        data = JsonConvert.DeserializeObject<MPOSOpenTableQueryModel>(param.Param);
                        orderId = service.OpenTableByMPOS((MPOSOpenTableQueryModel)data);
                        var loadData = new LoadOrderDishDatasQueryModel();
                        // OrderIds is a JSON-array string; a new order id 1052 becomes "[1052]".
                        // The dishes of the newly opened order come back in the same reply, and
                        // LoadOrderDishDatas may set this reply's status through its out
                        // parameter.
                        loadData.OrderIds = $"[{orderId}]";
                        loadData.NeedClearOrderDish = true;
                        loadData.EnabledMutilOrderDish = 1;
                        // The reply pairs the order id, as a string, with the loaded dish data, so
                        // the client learns the new id without a second request.
                        result = new
                        {
                            orderId = orderId.ToString(),
                            data = service.LoadOrderDishDatas(loadData, out status)
                        };
                        break;
                    //查询已点单菜
                    case CloudPOSMqttRequestType.LoadOrderDishDatas:
                        // This case has its own try block so it can keep a status that
                        // LoadOrderDishDatas set through its out parameter before throwing; the
                        // outer catch would always overwrite that status with Error.
                        try
                        {
                            data = JsonConvert.DeserializeObject<LoadOrderDishDatasQueryModel>(param.Param);
                            var argmentOrderIds = ((LoadOrderDishDatasQueryModel)data).ToArgmentOrderIds();
                            orderId = 0;
                            // Only the first parsed id is used as the reply's orderId; the whole
                            // model, with any further ids, is still passed to the facade.
                            if (argmentOrderIds != null && argmentOrderIds.Count > 0)
                                orderId = argmentOrderIds[0];
                            if (orderId == 0)//没有单号，说明是预定转点餐
                            {
                                result = new
                                {
                                    orderId = orderId.ToString(),
                                    data = service.LoadBookOrderDishDatas((LoadOrderDishDatasQueryModel)data)
                                };
                            }
                            else
                            {
                                result = new
                                {
                                    orderId = orderId.ToString(),
                                    data = service.LoadOrderDishDatas((LoadOrderDishDatasQueryModel)data, out status)
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            // A status of IsOrderDish set by the facade survives, and only the
                            // result is replaced by the exception message; every other status
                            // becomes Error. Returning here skips the outer catch, so the request
                            // is logged only once.
                            if (status != (int)CloudPOSMqttResponseStatus.IsOrderDish)//判断已点单不走异常
                            {
                                status = (int)CloudPOSMqttResponseStatus.Error;
                            }
                            LogUtil.Error("云POS业务处理error,请求参数:[" + CommonUtil.ToJSON2(param) + "] ", ex);
                            result = ex.Message;
                            return;
                        }
                        break;
                    //保存点单数据
                    case CloudPOSMqttRequestType.SaveOrderDishes:
                        verifyOperationRight(staff.StaffId, Operation.POINT_DISH);
                        data = JsonConvert.DeserializeObject<SaveOrderDishesQueryModel>(param.Param);
                        var orderIds = ((SaveOrderDishesQueryModel)data).ToArgmentOrderIds();
                        // Only the first order id is checked for locks; an empty id list makes
                        // FirstOrDefault return 0.
                        var lockOrderList = TableBiz.Instance.GetOrderLockInfos(orderIds.FirstOrDefault());
                        // The save is refused as a forced unlock when the order has lock records
                        // and none of them is owned by this device. An order with no lock records
                        // passes without a check.
                        if (lockOrderList != null && lockOrderList.Count > 0 && !lockOrderList.Exists(t => t.LockSessionId == param.DeviceId))
                        {
                            throw new MessageException("检测到你已被强制解锁，请返回重新进入！");
                        }
                        result = service.SaveOrderDishes((SaveOrderDishesQueryModel)data);
                        break;
                    //当天全部时段
                    case CloudPOSMqttRequestType.GetAllBusinessTimeSpan:
                        result = service.GetAllBusinessTimeSpan();
                        break;
                    //保存并结账
                    case CloudPOSMqttRequestType.SaveSettleOrderDishes:
                        verifyOperationRight(staff.StaffId, Operation.POINT_DISH);
                        // SaveSettleOrderDishes applies a stricter lock check and returns settle
                        // info instead of the save result.
                        result = SaveSettleOrderDishes(JsonConvert.DeserializeObject<SaveOrderDishesQueryModel>(param.Param), param, service);
                        break;
                    //撤台
                    case CloudPOSMqttRequestType.CancelTable://撤台
                        verifyOperationRight(staff.StaffId, Operation.CANCEL_TABLE);
                        data = JsonConvert.DeserializeObject<CancelTableQueryModel>(param.Param);
                        // Cancelling returns nothing, so the reply carries the default result with
                        // status 0.
                        service.CancelTable(((CancelTableQueryModel)data).OrderId);
                        break;
                    //预定转点餐开台
                    case CloudPOSMqttRequestType.OpenTableForBookInfo:
                        verifyOperationRight(staff.StaffId, Operation.BOOK_OPEN_TABLE);
                        data = JsonConvert.DeserializeObject<OpenTableForBookInfoQueryModel>(param.Param);
                        result = service.OpenTableForBookInfo((OpenTableForBookInfoQueryModel)data);
                        break;
                    case CloudPOSMqttRequestType.CleanUpTable://清台
                        verifyOperationRight(staff.StaffId, Operation.CLEAN_TABLE);
                        data = JsonConvert.DeserializeObject<TableIdQueryModel>(param.Param);
                        // Cleaning up the table likewise returns only the default result on
                        // success.
                        service.CleanUpTable((TableIdQueryModel)data);
                        break;
                    //台位预约
                    case CloudPOSMqttRequestType.SaveTableBookByMPOS:
                        data = JsonConvert.DeserializeObject<MPOSBookModel>(param.Param);
                        service.SaveTableBookByMPOS((MPOSBookModel)data);
                        break;
                    //预结账
                    case CloudPOSMqttRequestType.PreBilledOrder:
                        data = JsonConvert.DeserializeObject<PreBilledOrderQueryModel>(param.Param);
                        result = service.PreBilledOrder((PreBilledOrderQueryModel)data, true);
                        break;
                    //主单修改
                    case CloudPOSMqttRequestType.CheckModifyTableHeaderData:
                        // This check needs no operation right, while ModifyTableHeaderByMPOS,
                        // which takes the same model, requires MODIFY_HEADER.
                        data = JsonConvert.DeserializeObject<ModifyTableHeaderByMPOSQueryModel>(param.Param);
                        result = service.CheckModifyTableHeaderData((ModifyTableHeaderByMPOSQueryModel)data);
                        break;
                    //主单修改
                    case CloudPOSMqttRequestType.ModifyTableHeaderByMPOS:
                        verifyOperationRight(staff.StaffId, Operation.MODIFY_HEADER);
                        data = JsonConvert.DeserializeObject<ModifyTableHeaderByMPOSQueryModel>(param.Param);
                        service.ModifyTableHeaderByMPOS((ModifyTableHeaderByMPOSQueryModel)data);
                        break;
                    //查询可转台的账台
                    case CloudPOSMqttRequestType.QueryCanUseChangeOrderTable:
                        data = JsonConvert.DeserializeObject<OrderIdQueryModel>(param.Param);
                        result = service.QueryCanUseChangeOrderTable(((OrderIdQueryModel)data).DiningOrderId);
                        break;
                    case CloudPOSMqttRequestType.GetTableOrderLogList:
                        data = JsonConvert.DeserializeObject<TableOrderLogListParamModel>(param.Param);
                        result = service.GetTableOrderLogList((TableOrderLogListParamModel)data);
                        break;
                    //账单打印
                    case CloudPOSMqttRequestType.PrintTableBillByMPOS:
                        verifyOperationRight(staff.StaffId, Operation.PRINT_BILL);
                        data = JsonConvert.DeserializeObject<PrintTableBillByMPOSQueryModel>(param.Param);
                        result = service.PrintTableBillByMPOS((PrintTableBillByMPOSQueryModel)data);
                        break;
                    //转台
                    case CloudPOSMqttRequestType.ChangeOrderTable:
                        verifyOperationRight(staff.StaffId, Operation.TABLE_TRANSFER);
                        data = JsonConvert.DeserializeObject<ChangeOrderTableQueryModel>(param.Param);
                        // A table transfer is served by MPosSwapTable, and its result is returned
                        // to the client.
                        result = service.MPosSwapTable((ChangeOrderTableQueryModel)data);
                        break;
                    //加台
                    case CloudPOSMqttRequestType.AddTableOrders:
                        verifyOperationRight(staff.StaffId, Operation.ADD_TABLE);
                        data = JsonConvert.DeserializeObject<AddTableOrdersQueryModel>(param.Param);
                        service.MposAddTableOrders((AddTableOrdersQueryModel)data);
                        break;
                    //查询账单详情
                    case CloudPOSMqttRequestType.GetChangeDishInfoByOrderId:
                        orderId = JsonConvert.DeserializeObject<OrderIdQueryModel>(param.Param).DiningOrderId;
                        // Both lookups use the same order id from one payload; the reply bundles
                        // the order's change info with the tables its dishes can be moved to.
                        result = new
                        {
                            ChangeDishInfo = service.GetChangeDishInfoByOrderId(orderId),
                            CanChangeDishTables = service.GetCanChangeDishTables(orderId),
                        }; ;
                        break;
                    //换菜
                    case CloudPOSMqttRequestType.ChangeDishTable:
                        verifyOperationRight(staff.StaffId, Operation.CHANGE_DISH);
                        data = JsonConvert.DeserializeObject<ChangeDishTableQueryModel>(param.Param);
                        result = service.MposChangeDishTable((ChangeDishTableQueryModel)data);
                        break;
                    //查询需要确认称重的菜品
                    case CloudPOSMqttRequestType.FindNeedWeightDishes:
                        data = JsonConvert.DeserializeObject<OrderIdQueryModel>(param.Param);
                        result = service.FindNeedWeightDishes(((OrderIdQueryModel)data).DiningOrderId);
                        break;
                    //确认称重
                    case CloudPOSMqttRequestType.ConfirmWeightDishes:
                        verifyOperationRight(staff.StaffId, Operation.CONFIRM_WEIGHT_DISH);
                        data = JsonConvert.DeserializeObject<ConfirmWeightDishesQueryModel>(param.Param);
                        service.ConfirmWeightDishes((ConfirmWeightDishesQueryModel)data);
                        break;
                    //拆台
                    case CloudPOSMqttRequestType.MPosCutTable:
                        verifyOperationRight(staff.StaffId, Operation.CUT_TABLE);
                        data = JsonConvert.DeserializeObject<MPosCutTableQueryModel>(param.Param);
                        service.MPosCutTable((MPosCutTableQueryModel)data);
                        break;
                    //查询赠送或退菜原因
                    case CloudPOSMqttRequestType.GetReasonList:
                        data = JsonConvert.DeserializeObject<ReasonListQueryModel>(param.Param);
                        // The integer reason type is cast to ReasonType without validation, so an
                        // unknown number reaches GetReasonList unchanged.
                        result = service.GetReasonList((ReasonType)(((ReasonListQueryModel)data).ReasonType));
                        break;
                    //赠送
                    case CloudPOSMqttRequestType.SetOrCanelFreeDish:
                        verifyOperationRight(staff.StaffId, Operation.PRESENT_DISH);
                        data = JsonConvert.DeserializeObject<SetOrCanelFreeDishQueryModel>(param.Param);
                        result = service.SetOrCanelFreeDish((SetOrCanelFreeDishQueryModel)data, Operation.PRESENT_DISH);
                        break;
                    case CloudPOSMqttRequestType.CheckSetOrCancelFreeDishRight:
                        // The right check itself requires PRESENT_DISH, so a caller without it
                        // gets an Error reply rather than a negative answer from the facade.
                        verifyOperationRight(staff.StaffId, Operation.PRESENT_DISH);
                        data = JsonConvert.DeserializeObject<CheckSetOrCanelFreeDishRightQueryModel>(param.Param);
                        result = service.CheckSetOrCancelFreeDishRight((CheckSetOrCanelFreeDishRightQueryModel)data, Operation.PRESENT_DISH);
                        break;
                    //点单列表中退菜
                    case CloudPOSMqttRequestType.ReturnDish:
                        verifyOperationRight(staff.StaffId, Operation.RETURN_DISH);
                        data = JsonConvert.DeserializeObject<ReturnDishQueryModel>(param.Param);
                        result = service.ReturnDish((ReturnDishQueryModel)data, Operation.RETURN_DISH);
                        break;
                    //退菜查询账单下点单
                    case CloudPOSMqttRequestType.GetAlreadyOrderedDishes:
                        data = JsonConvert.DeserializeObject<OrderIdQueryModel>(param.Param);
                        result = service.GetAlreadyOrderedDishes(((OrderIdQueryModel)data).DiningOrderId);
                        break;
                    //某个订单被作为优惠原因数量
                    case CloudPOSMqttRequestType.GetReasonConfirm:
                        result = service.GetReasonConfirm();
                        break;
                    //改菜价
                    case CloudPOSMqttRequestType.ChangeOrderDishPrice:
                        verifyOperationRight(staff.StaffId, Operation.MODIFY_PRICE);
                        data = JsonConvert.DeserializeObject<ChangeOrderDishPriceQueryModel>(param.Param);
                        service.ChangeOrderDishPrice((ChangeOrderDishPriceQueryModel)data);
                        break;
                    //起菜
                    case CloudPOSMqttRequestType.TakeOrderDishes:
                        verifyOperationRight(staff.StaffId, Operation.DISH_TASKING);
                        data = JsonConvert.DeserializeObject<TakeOrderDishesQueryModel>(param.Param);
                        result = service.TakeOrderDishes((TakeOrderDishesQueryModel)data);
                        break;
                    case CloudPOSMqttRequestType.GetOftenDiscounts:
                        // The configured value is a comma-separated list. For example,
                        // "90%,85%,,80" gives ["90","85","80"]: empty entries are dropped and
                        // percent signs removed, but spaces are not trimmed, so " 85" keeps its
                        // space. A blank or null setting gives an empty list.
                        string oftenDiscount = BusinessSettingBiz.Instance.GetDiningConfig().OftenDiscount;
                        List<string> discounts = new List<string>();
                        if (!string.IsNullOrWhiteSpace(oftenDiscount))
                        {
                            discounts = oftenDiscount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Replace("%", "")).ToList();
                        }
                        result = discounts;
                        break;
                    case CloudPOSMqttRequestType.SetDishDiscount:
                        verifyOperationRight(staff.StaffId, Operation.DISH_DISCOUNT);
                        data = JsonConvert.DeserializeObject<DishDiscountQueryModel>(param.Param);
                        result = service.SetDishDiscount((DishDiscountQueryModel)data);
                        break;
                    //获取会员支付信息
                    case CloudPOSMqttRequestType.CalculateMemberSettleAmount:
                        result = service.CalculateMemberSettleAmount(JsonConvert.DeserializeObject<CalculateMemberSettleAmountQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.UnLockTable:
                        // This unlock needs no operation right, while UnLockTableByWholeOrderId
                        // below requires UNLOCK_TABLE; both read WholeOrderId from the same
                        // payload model.
                        TableBiz.Instance.UnLockTable(JsonConvert.DeserializeObject<LockTableForSettleQueryModel>(param.Param).WholeOrderId);
                        break;
                    case CloudPOSMqttRequestType.UnLockTableByWholeOrderId:
                        verifyOperationRight(staff.StaffId, Operation.UNLOCK_TABLE);
                        TableBiz.Instance.UnLockTableByWholeOrderId(JsonConvert.DeserializeObject<LockTableForSettleQueryModel>(param.Param).WholeOrderId);
                        break;
                    case CloudPOSMqttRequestType.GetDishTypeTakeUpData:
                        result = service.GetDishTypeTakeUpData(JsonConvert.DeserializeObject<OrderIdQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.TakeOrderDishByDishType:
                        verifyOperationRight(staff.StaffId, Operation.DISH_TASKING);
                        result = service.TakeOrderDishByDishType(JsonConvert.DeserializeObject<TakeOrderDishByDishTypeQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.GetPrepayBillQr:
                        result = service.GetPrepayBillQr(JsonConvert.DeserializeObject<GetPrepayBillQrQueryModel>(param.Param).OrderId);
                        break;
                    case CloudPOSMqttRequestType.SetFinishOrderDish:
                        verifyOperationRight(staff.StaffId, Operation.FINISH_DISH);
                        service.SetFinishOrderDish(JsonConvert.DeserializeObject<OrderDishIdQueryModel>(param.Param));
                        break;

                    //获取预约台位信息
                    case CloudPOSMqttRequestType.FindTableBookOrderList:
                        var m = JsonConvert.DeserializeObject<FindTalbeBookOrderListQueryModel>(param.Param);
                        // Bookings are read straight from ReservationBiz for the given date range
                        // and table instead of going through the facade.
                        result = ReservationBiz.Instance.GetTableBookListByDate(m.BeginDate, m.EndDate, m.DiningTableId);
                        break;
                    //手机端预约台位
                    case CloudPOSMqttRequestType.BookTableSeat:
                        result = service.BookTableSeat(JsonConvert.DeserializeObject<FindBookOrderQueryModel>(param.Param));
                        break;
                    //查询有限量的菜品
                    case CloudPOSMqttRequestType.GetDishListForSaleOut:
                        result = service.GetDishListForSaleOut();
                        break;
                    //沽清
                    case CloudPOSMqttRequestType.DishSaleOut:
                        result = service.DishSaleOut(JsonConvert.DeserializeObject<MPosDishSaleOutQueryModel>(param.Param));
                        break;
                    //手工抹零
                    case CloudPOSMqttRequestType.SetManualCutMoney:
                        // Manual rounding-off requires the HAND_FREE right and returns only the
                        // default result.
                        verifyOperationRight(staff.StaffId, Operation.HAND_FREE);
                        service.SetManualCutMoney(JsonConvert.DeserializeObject<SetManualCutMoneyQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.GetDiscountSchemes:
                        result = service.GetDiscountSchemes();
                        break;
                    //点菜时优惠方案优惠
                    case CloudPOSMqttRequestType.ApplyDiscountScheme:
                        verifyOperationRight(staff.StaffId, Operation.ORDERED_DISCOUNT);
                        service.ApplyDiscountScheme(JsonConvert.DeserializeObject<ApplyDiscountSchemeQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.ApplyDiscount:
                        service.ApplyDiscount(JsonConvert.DeserializeObject<ApplyDiscountQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.CheckGrouponCode:
                        result = service.CheckGrouponCode(JsonConvert.DeserializeObject<CheckGrouponCodeQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.UseGrouponCode:
                        result = service.UseGrouponCode(JsonConvert.DeserializeObject<UseGrouponCodeQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.ReminderDish:
                        verifyOperationRight(staff.StaffId, Operation.DISH_REMIND);
                        result = service.ReminderDish(JsonConvert.DeserializeObject<OrderDishIdQueryModel>(param.Param));
                        break;
                    //整单催菜
                    case CloudPOSMqttRequestType.ReminderWholeOrder:
                        verifyOperationRight(staff.StaffId, Operation.DISH_REMIND);
                        result = service.ReminderWholeOrder(JsonConvert.DeserializeObject<ReminderWholeOrderQueryModel>(param.Param));
                        break;
                    case CloudPOSMqttRequestType.MergeTable:
                        verifyOperationRight(staff.StaffId, Operation.UNITE_TABLE);
                        service.MergeTable(JsonConvert.DeserializeObject<MergeTableQueryModel>(param.Param));
                        break;
                    //消费代付
                    case CloudPOSMqttRequestType.SaveConsumptionPaySettle:
                        result = service.SaveConsumptionPaySettle(JsonConvert.DeserializeObject<SaveConsumptionPaySettleQueryModel>(param.Param));
                        break;
                    //修改点菜单菜数
                    case CloudPOSMqttRequestType.ChangeOrderedDishNum:
                        verifyOperationRight(staff.StaffId, Operation.MODIFY_CHECK);
                        service.ChangeOrderedDishNum(JsonConvert.DeserializeObject<ChangeOrderedDishNumQueryModel>(param.Param));
                        break;
                    //设置会员卡
                    case CloudPOSMqttRequestType.SetMemberCard:
                        verifyOperationRight(staff.StaffId, Operation.SET_MEMBER);
                        data = JsonConvert.DeserializeObject<SetMemberCardQueryModel>(param.Param);
                        result = service.SetMemberCard((SetMemberCardQueryModel)data);
                        break;
                    //获取结算数据
                    case CloudPOSMqttRequestType.GetSettleInfo:
                        // The anonymous object only supplies the field names and types that the
                        // payload is deserialized into.
                        var @paramet = JsonConvert.DeserializeAnonymousType(param.Param
                        , new
                        {
                            OrderId = 0L,
                            AllowGetDish = false,
                            IsSnackSettle = false,
                            AllowGetPayment = false,
                            IsLock = 1
                        });
                        // Only an IsLock of exactly 1 locks the order for settlement before settle
                        // info is read. A non-empty lock description aborts the request, and its
                        // text becomes the Error message. For example, with OrderId 77 and IsLock
                        // 1, order 77 is locked and its settle info is then fetched.
                        if (@paramet.IsLock == 1)
                        {
                            string lockDesc = service.LockTableForSettle(new LockTableForSettleQueryModel()
                            {
                                WholeOrderId = @paramet.OrderId
                            });
                            if (!string.IsNullOrEmpty(lockDesc))
                                throw new Exception(lockDesc);
                        }
                        // The flags are passed in the order AllowGetDish, IsSnackSettle,
                        // AllowGetPayment; SaveSettleOrderDishes calls the same method with true,
                        // false, true.
                        result = service.GetSettleInfo(@paramet.OrderId, @paramet.AllowGetDish, @paramet.IsSnackSettle, @paramet.AllowGetPayment);
                        break;
                    //收款
                    case CloudPOSMqttRequestType.SettlePayment:
                        verifyOperationRight(staff.StaffId, Operation.SETTLE_PAYMENT);
                        data = JsonConvert.DeserializeObject<SettlePaymentQueryModel>(param.Param);
                        result = service.SettlePayment((SettlePaymentQueryModel)data);
                        break;
                    //清除收款
                    case CloudPOSMqttRequestType.ClearSettlePaymentItem:
                        data = JsonConvert.DeserializeObject<ClearSettlePaymentItemQueryModel>(param.Param);
                        result = service.ClearSettlePaymentItem((ClearSettlePaymentItemQueryModel)data);
                        break;
                    //结账
                    case CloudPOSMqttRequestType.SubmitSettle:
                        // Submitting a settlement needs SETTLE. SettlePayment needs
                        // SETTLE_PAYMENT, and ClearSettlePaymentItem needs no right at all.
                        verifyOperationRight(staff.StaffId, Operation.SETTLE);
                        data = JsonConvert.DeserializeObject<SubmitSettleQueryModel>(param.Param);
                        result = service.SubmitSettle((SubmitSettleQueryModel)data, true);
                        break;
                    //获取消费代付确认页
                    case CloudPOSMqttRequestType.GetConsumptionPaySettle:
                        data = JsonConvert.DeserializeObject<GetSnackSettleQueryModel>(param.Param);
                        result = service.GetConsumptionPaySettle((GetSnackSettleQueryModel)data);
                        break;
                    //开始无线支付
                    case CloudPOSMqttRequestType.BeginOnlinePay:
                        data = JsonConvert.DeserializeObject<BeginOnlinePayQueryModel>(param.Param);
                        result = service.BeginOnlinePay((BeginOnlinePayQueryModel)data);
                        break;
                    //查询线上支付结果
                    case CloudPOSMqttRequestType.CheckOnlinePayResult:
                        data = JsonConvert.DeserializeObject<CheckOnlinePayResultQueryModel>(param.Param);
                        result = service.CheckOnlinePayResult((CheckOnlinePayResultQueryModel)data);
                        break;
                    case CloudPOSMqttRequestType.QueryCanCopyOrderDishTable:
                        data = JsonConvert.DeserializeObject<QueryCanCopyOrderDishTableModel>(param.Param);
                        result = service.QueryCanCopyOrderDishTable((QueryCanCopyOrderDishTableModel)data);
                        break;
                    case CloudPOSMqttRequestType.QueryOrderDishes:
                        data = JsonConvert.DeserializeObject<QueryOrderDishesModel>(param.Param);
                        result = service.QueryOrderDishes((QueryOrderDishesModel)data);
                        break;
                    case CloudPOSMqttRequestType.PrintPreOrderDish:
                        verifyOperationRight(staff.StaffId, Operation.PRINT_BILL);
                        data = JsonConvert.DeserializeObject<PrintPreOrderDishQueryModel>(param.Param);
                        service.PrintPreOrderDish((PrintPreOrderDishQueryModel)data);
                        break;
                    case CloudPOSMqttRequestType.HeartBeat:
                        // The server time is sent as DateTime.ToString output, which follows the
                        // current thread culture, so clients should not assume one fixed format.
                        var now = RMSDateTime.Now;
                        result = new
                        {
                            SysTime = now.ToString(),
                        };
                        break;
                    default:
                        // No case matched. The result keeps the default object, and only the
                        // status tells the client that the type was not found.
                        status = (int)CloudPOSMqttResponseStatus.NoFounded;
                        break;
                }

            }
            catch (Exception ex)
            {
                // Any exception not handled by a case ends here: the full param JSON is logged
                // with the exception, and only the message goes back to the client with status
                // Error.
                status = (int)CloudPOSMqttResponseStatus.Error;
                LogUtil.Error("云POS业务处理error,请求参数:[" + CommonUtil.ToJSON2(param) + "] ", ex);
                result = ex.Message;
                return;
            }
        }
        /// <summary>
        /// A stopped user is refused even when marked as a system user; a system user (IsSystem ==
        /// 1) then skips the per-operation check; everyone else needs CheckUserRight to return flag
        /// true. A refusal is a BusinessException naming the operation's description, and DoWork
        /// turns it into Error with that text.
        /// </summary>
        private void verifyOperationRight(int staffId, Operation operation)
        {
            var op = PadApiHelper.GetOperationDescription(operation);
            var staff = UserBiz.Instance.GetUserInfoByUserId(staffId);
            if (staff.UserStatus == (int)DALLALIN.RMS.DTO.UserStatusType.Stop)
            {
                throw new BusinessException($"当前用户没有【{op}】操作权限");
            }
            if (staff.IsSystem == 1) { return; }
            var has = UserBiz.Instance.CheckUserRight(staff.StaffId, operation);
            if (!has.flag)
            {
                throw new BusinessException($"当前用户没有【{op}】操作权限");
            }
        }
        /// <summary>
        /// Saves the posted dishes, then returns settle info for the first order id, with dishes
        /// and payments included and IsSnackSettle false. DoWork calls it only after the POINT_DISH
        /// check has passed.
        /// </summary>
        public object SaveSettleOrderDishes(SaveOrderDishesQueryModel data, CloudPOSParam param, PadApiServiceFacade service)
        {
            var orderIds = data.ToArgmentOrderIds();
            var orderId = 0L;
            // Without any parsed id, orderId stays 0, and both the lock check and the settle
            // lookup run for order 0.
            if (orderIds != null && orderIds.Count > 0)
                orderId = orderIds[0];
            //先判断是否已解锁
            var lockOrderList = TableBiz.Instance.GetOrderLockInfos(orderId);
            // This check is stricter than the one in DoWork. A lock record counts as this device's
            // only if LockSessionId matches and LockOrderStatus is 1. With no lock records at all,
            // the save proceeds.
            if (lockOrderList != null && lockOrderList.Count > 0 && !lockOrderList.Exists(t => t.LockSessionId == param.DeviceId && t.LockOrderStatus == 1))
            {
                throw new MessageException("检测到你已被强制解锁点单，请返回重新进入！");
            }
            // The save result is not returned. Settle info is read only after the save, so it
            // reflects the dishes just stored.
            service.SaveOrderDishes(data);
            return service.GetSettleInfo(orderId, true, false, true);
        }
    }
}
