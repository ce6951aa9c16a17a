/*
 * Takes a JSON request from a mobile ordering client and runs the matching restaurant operation.
 * The request header becomes an HttpRequestMessage and an ambient ServiceContext user. The
 * constructor parses the request and builds that message once. DoWork rejects a RequestId it has
 * already seen, using a static dictionary shared by every instance. It then rebuilds the message
 * and switches on RequestType to call PadApiServiceFacade or a business singleton. Most cases
 * first call CheckLoginAndOperation, which needs a "login_info" entry in the ApiSession for the
 * message and, when given an Operation, also checks the authorizer's rights.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.PadApi;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using static DALLALIN.RMS.Services.PadApi.PadV2Requests;
using System.Security.Authentication;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 移动点菜服务
    /// </summary>
    public class CloudEMenuService
    {
        /// <summary>
        /// Reply envelope: a payload string in data, a flag saying whether that payload is
        /// compressed, a numeric status and a request id.
        /// </summary>
        public class ResponseDataVModel
        {
            /// <summary>
            /// True when data holds compressed text rather than plain serialized output.
            /// </summary>
            public bool compressed { get; set; }
            public string data { get; set; }
            public int status { get; set; }
            public string requestId { get; set; }
        }

        /// <summary>
        /// 请求参数
        /// </summary>
        public class RequestVModel
        {
            /// <summary>
            /// 服务地址
            /// </summary>
            public string Host { get; set; }
            /// <summary>
            /// 请求类型
            /// </summary>
            public int RequestType { get; set; }
            /// <summary>
            /// 请求Id 50个字符  为了判断是否重复服务器端重复请求
            /// </summary>
            public string RequestId { get; set; }
            /// <summary>
            /// 协议头
            /// </summary>
            public RequestHeaderVModel RequestHeader { get; set; }
            /// <summary>
            /// 业务参数
            /// </summary>
            public string Data { get; set; }
            /// <summary>
            /// 时间戳
            /// </summary>
            public DateTime Ts { get; set; }
        }
        /// <summary>
        /// 协议头
        /// </summary>
        public class RequestHeaderVModel
        {
            /// <summary>
            /// 职员Id
            /// </summary>
            public int StaffId { get; set; }
            /// <summary>
            /// 授权人职员Id
            /// </summary>
            public int AuthorizerStaffId { get; set; }
            /// <summary>
            /// 拍idHeader信息
            /// </summary>
            public string CyterelHeader { get; set; }
            /// <summary>
            /// 会话标识
            /// </summary>
            public string SessionID { get; set; }
            /// <summary>
            /// 操作账号
            /// </summary>
            public string AuthorUser { get; set; }
            /// <summary>
            /// 操作密码
            /// </summary>
            public string AuthorPwd { get; set; }
        }
        /// <summary>
        /// 请求类型定义
        /// </summary>
        public enum RequestType
        {
            /// <summary>
            /// 登陆
            /// </summary>
            Login = 1,
            /// <summary>
            /// 获取门店系统配置信息
            /// </summary>
            GetSystemConfigs,
            /// <summary>
            /// 检查客户端
            /// </summary>
            CheckClient,
            /// <summary>
            /// 网络打印机打印测试
            /// </summary>
            NetPrinterTest,
            /// <summary>
            /// 检查是否成功收到付款
            /// </summary>
            CheckOnlinePayResult,
            /// <summary>
            /// 开始请求付款
            /// </summary>
            BeginOnlinePay,
            /// <summary>
            /// 检查该订单是否已经存在wx_code
            /// </summary>
            CheckHasOnlinePay,
            /// <summary>
            /// 获取预结单二维码
            /// </summary>
            GetPrepayBillQr,
            /// <summary>
            /// 保存订单菜品
            /// </summary>
            SaveOrderDishes,
            /// <summary>
            /// 设置手工总折率
            /// </summary>
            SetManualCutMoney,
            /// <summary>
            /// 设置菜品折扣调价
            /// </summary>
            SetDishDiscount,
            /// <summary>
            /// 菜品退菜
            /// </summary>
            ReturnDish,
            /// <summary>
            /// 免收/取消免收最低消费
            /// </summary>
            SetMinimumChargeStatus,
            /// <summary>
            /// 免收/取消免收服务费
            /// </summary>
            SetServiceFreeStatus,
            /// <summary>
            /// 免收/取消茶位费
            /// </summary>
            SetTeaStatus,
            /// <summary>
            /// 免单/取消免单
            /// </summary>
            SetOrCanelFreeDish,
            /// <summary>
            /// 取消全部折扣
            /// </summary>
            CancelAllDiscount,
            /// <summary>
            /// 取消全部优惠
            /// </summary>
            ClearAllPreferential,
            /// <summary>
            /// 菜品确认称重
            /// </summary>
            UpdateConfirmWeight,
            /// <summary>
            /// 需要称重的菜品
            /// </summary>
            FindNeedWeightDishes,
            /// <summary>
            /// 催菜
            /// </summary>
            ReminderDish,
            /// <summary>
            /// 获取结账相关的数据
            /// </summary>
            GetSettleData,
            /// <summary>
            /// 设置消费记录不积分
            /// </summary>
            SetConsumptionNoScore,
            /// <summary>
            /// 根据Id获取消费记录 2018-9-9
            /// </summary>
            GetConsumptionById,
            /// <summary>
            /// 取消会员优惠
            /// </summary>
            CancelMemberPreferential,
            /// <summary>
            /// 会员卡支付
            /// </summary>
            UseMemberCard,
            /// <summary>
            /// 小票翻打
            /// </summary>
            PrintTableBill,
            /// <summary>
            /// 修改桌台头信息
            /// </summary>
            ModifyDiningTableHeader,
            /// <summary>
            /// 获取就餐订单信息
            /// </summary>
            GetDiningOrderInfo,
            /// <summary>
            /// 转台
            /// </summary>
            ChangeOrderTable,
            /// <summary>
            /// 获取订单计时信息
            /// </summary>
            GetOrderTimers,
            /// <summary>
            /// 取消订单
            /// </summary>
            CancelTable,
            /// <summary>
            /// 落单
            /// </summary>
            TakeOrderDishes,
            /// <summary>
            /// 打印预结单
            /// </summary>
            PrintPrepayBill,
            /// <summary>
            /// 请求预结
            /// </summary>
            PreBilledOrder,
            /// <summary>
            /// 订单折扣
            /// </summary>
            DoApplyBillDiscount,
            /// <summary>
            /// 整单折扣方案
            /// </summary>
            DoApplyDiscountScheme,
            /// <summary>
            /// 校验用户密码
            /// </summary>
            CheckUserPassword,
            /// <summary>
            /// 校验用户角色权限
            /// </summary>
            CheckUserRole,
            /// <summary>
            /// 校验授权人权限
            /// </summary>
            RightVerifyPower,
            /// <summary>
            /// 根据订单Ids批量换桌
            /// </summary>
            BatchChangeDishDiningTable,
            /// <summary>
            /// 获取点菜页初始化数据 V1.9.0 2019-1-17
            /// </summary>
            GetOrderDishPageInitData,
            /// <summary>
            /// 解锁桌台锁
            /// </summary>
            UnLockTable,
            /// <summary>
            /// 强制解锁
            /// </summary>
            ForceUnLockTable,
            /// <summary>
            /// 获取桌台的订单菜品汇总信息
            /// </summary>
            GetOrderDishViewModels,
            /// <summary>
            /// 锁桌台
            /// </summary>
            LockTable,
            /// <summary>
            /// 桌台清台
            /// </summary>
            ClearUpTable,
            /// <summary>
            /// 预订单落单
            /// </summary>
            BookToOrder,
            /// <summary>
            /// 根据预订单Id获取预订单详情
            /// </summary>
            GetReservationVModel,
            /// <summary>
            /// 开台
            /// </summary>
            OpenTable,
            /// <summary>
            /// 查询台位的详细信息
            /// </summary>
            GetTableDetailInfo,
            /// <summary>
            /// 查找全部台位列表
            /// </summary>
            FindDiningTableList,
            /// <summary>
            /// 获取base数据
            /// </summary>
            GetBaseData,
            /// <summary>
            /// 注册终端
            /// </summary>
            CheckAndRegisterTerminal,
            /// <summary>
            /// 检查工具是否正常运行
            /// </summary>
            CheckIsOk,
            /// <summary>
            /// 获取桌台下的菜品(根据订单Id数组返回)
            /// </summary>
            GetOrderDishViewModelsByOrderIds,
            /// <summary>
            /// 新增加台
            /// </summary>
            AddTable,
            /// <summary>
            /// 获取就餐订单信息方法（根据订单id数组返回）
            /// </summary>
            GetDiningOrdersInfo,
            /// <summary>
            /// 并台或者撤台
            /// </summary>
            MergeTableOrCancelMergeTable,
            /// <summary>
            /// 拆台清台
            /// </summary>
            CuttingTable,
            /// <summary>
            /// 获取结账信息
            /// </summary>
            SettlePayment,
            /// <summary>
            /// 取消临时会员优惠
            /// </summary>
            CancelTempMemberPreferential,
            /// <summary>
            /// 使用临时会员卡
            /// </summary>
            ApplyTempMemberCard,
            /// <summary>
            /// 清除支付项
            /// </summary>
            ClearSettlePaymentItem,
            /// <summary>
            /// 会员卡退卡
            /// </summary>
            MemberPayRefund,
            /// <summary>
            /// 再次使用电子券
            /// </summary>
            ReUseTicketPay,
            /// <summary>
            /// 团购码验券
            /// </summary>
            GrouponPaymentTicketPay,
            /// <summary>
            /// 提交结账
            /// </summary>
            SubmitSettle,
            /// <summary>
            /// 根据pos订单获取会员卡
            /// </summary>
            GetMemberCardByOrderId,
            /// <summary>
            /// 创建厅店点菜挂单记录
            /// </summary>
            CreateRestaurantHangDish,
            /// <summary>
            /// 删除厅店点菜挂单记录
            /// </summary>
            DeleteRestaurantHangDish,
        }

        /// <summary>
        /// Static, so one map serves every instance and thread. The key is a client RequestId and
        /// the value is the local time it was first accepted. DoWork adds to it and prunes entries
        /// older than 30 minutes. Within that window a repeated id is refused, and after pruning
        /// the same id is accepted again.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> _hasHandlerRequests =
            new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// Never sent over the network here. It only carries the session id, the authorizer and the
        /// Cyterel headers that PadApiHelper and PadApiServiceFacade read back, and it is the
        /// handle that ApiSession state is looked up by.
        /// </summary>
        private HttpRequestMessage httpRequest;
        /// <summary>
        /// 请求信息
        /// </summary>
        public RequestVModel Request { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="requestData"></param>
        public CloudEMenuService(string requestData)
        {
            // Request.RequestHeader must be present in the JSON, because BuildHttpRequest
            // dereferences it immediately afterwards.
            this.Request = JsonConvert.DeserializeObject<RequestVModel>(requestData);

            // Building here means an unknown StaffId fails at construction, before DoWork is ever
            // reached.
            BuildHttpRequest();
        }

        /// <summary>
        /// Rebuilds the carrier message from Request.RequestHeader and resets the ambient
        /// ServiceContext user. When a staff id is given, it also resolves the staff member and
        /// seeds ApiSession with a LoginInfo, so later login checks pass without an explicit Login
        /// call. It can be called repeatedly; each call starts from a fresh message.
        /// </summary>
        private void BuildHttpRequest()
        {
            // A new message on each call keeps the headers from piling up. Headers.Add appends
            // values rather than replacing them, so a second build on the same message would give
            // each custom header two values.
            httpRequest = new HttpRequestMessage();
            // The context user is reset before anything else, so a LoginInfo from an earlier call
            // on this thread's context does not carry over when StaffId is 0.
            ServiceContext.Current.ContextUser = new DefaultServiceContextUser();
            httpRequest.Headers.Add("SessionID", this.Request.RequestHeader.SessionID);
            // A StaffId of 0 or below, as on a Login request, skips the staff lookup, the
            // authorizer headers and the session seeding entirely. Only the session id and Cyterel
            // headers are then set.
            if (this.Request.RequestHeader.StaffId > 0)
            {
                // The staff record supplies the identity fields copied into the new LoginInfo
                // below.
                StaffInfo staffInfo = StaffBiz.Instance.GetStaffById(this.Request.RequestHeader.StaffId);
                LoginInfo loginInfo = new LoginInfo();
                if (staffInfo != null)
                {
                    loginInfo.StaffId = staffInfo.StaffId;
                    loginInfo.LoginName = staffInfo.StaffSerial;
                    loginInfo.UserName = staffInfo.StaffName;
                    // The LoginInfo is installed as the ambient user, with the client's session id
                    // and the staff id stamped on it, for business code that reads
                    // ServiceContext.Current.
                    ServiceContext.Current.User = loginInfo;
                    ServiceContext.Current.User.LoginUserSessionId = this.Request.RequestHeader.SessionID;
                    ServiceContext.Current.User.StaffId = staffInfo.StaffId;
                }
                else
                {
                    // A positive StaffId with no matching staff record aborts the whole request.
                    // This propagates out of the constructor or out of DoWork.
                    throw new Exception("当前账号无该门店权限");
                }
                // The authorizer id and the user and pwd credentials travel as headers.
                // CheckLoginAndOperation later asks PadApiHelper.GetOperateAuthorizer for the
                // authorizer of this same message.
                this.httpRequest.Headers.Add("Authorizer-StaffId", this.Request.RequestHeader.AuthorizerStaffId.ToString());
                this.httpRequest.Headers.Add("user", this.Request.RequestHeader.AuthorUser);
                this.httpRequest.Headers.Add("pwd", this.Request.RequestHeader.AuthorPwd);
                // This seeds the "login_info" session entry that CheckLoginAndOperation requires.
                // It is reached only after a staff record was found, so the stored LoginInfo is
                // always the populated one.
                PadApiHelper.ApiSession(this.httpRequest)["login_info"] = loginInfo;
            }
            // Added whether or not a StaffId was given.
            this.httpRequest.Headers.Add("Cyterel-Header", this.Request.RequestHeader.CyterelHeader);
        }

        /// <summary>
        /// 操作业务
        /// </summary>
        /// <returns></returns>
        public object DoWork(out bool needCompressed)
        {
            // Results are compressed by default. Only cases that return bulk or settlement data
            // switch this off before returning.
            needCompressed = true;

            //验证是否重复请求
            DateTime result;
            // TryAdd is atomic, so two concurrent requests with the same id cannot both pass. The
            // id stays recorded even if the operation below throws. A retry with the same
            // RequestId is therefore refused until the entry is pruned.
            if (!_hasHandlerRequests.TryAdd(this.Request.RequestId, DateTime.Now))
                throw new MessageException("该次操作为重复操作，请确认后再操作!");

            // Pruning runs on every accepted request, so stale ids are dropped without a separate
            // timer.
            if (_hasHandlerRequests.Count > 0)
            {
                List<string> needRemoveKeys = new List<string>();
                // A snapshot of the keys lets entries be removed while the loop runs.
                foreach (var key in _hasHandlerRequests.Keys.ToList())
                {
                    var _time = _hasHandlerRequests[key];
                    // The cutoff is 30 minutes before RMSDateTime.Now. For example, with the clock
                    // at 12:30 the cutoff is 12:00, so an id accepted at 12:00 is removed and one
                    // accepted at 12:01 is kept.
                    if (_time <= RMSDateTime.Now.AddMinutes(-30))
                        needRemoveKeys.Add(key);
                }
                foreach (var key in needRemoveKeys)
                {
                    _hasHandlerRequests.TryRemove(key, out result);
                }
            }
            // Rebuilding just before dispatch re-applies the context user and session seeding for
            // this call rather than relying on the state from construction. It also repeats the
            // staff check.
            BuildHttpRequest();
            // The facade is bound to this message, so it sees the headers and session entries just
            // set up.
            var service = PadApiServiceFacade.Instance(this.httpRequest);

            // RequestType arrives as a plain int. Any value not matched below, including 0, falls
            // to the default branch and throws.
            switch ((RequestType)Request.RequestType)
            {
                // Login skips CheckLoginAndOperation because it is what establishes the session
                // user.
                case RequestType.Login:
                    {
                        var request = JsonConvert.DeserializeObject<UserLoginQueryModel>(Request.Data);
                        var logininfo = service.Login(request.LoginName, request.Password);

                        // The facade's result replaces any LoginInfo seeded from the header, so
                        // later checks on this session use the logged-in user.
                        PadApiHelper.ApiSession(this.httpRequest)["login_info"] = logininfo;

                        // The verification type defaults to 0. If fetching shop info throws, the
                        // failure is swallowed and 0 is returned, so a login never fails on this
                        // lookup.
                        int enableEmenuVerify = 0;
                        try
                        {
                            //获取门店是否启用微信验证模块
                            enableEmenuVerify = ROMShopProxy.Instance.GetShopInfo(true, 15).EMenuVerType;
                        }
                        catch
                        {
                        }

                        // The client receives the login info paired with the shop's verification
                        // type.
                        return new Tuple<LoginInfo, int>(logininfo, enableEmenuVerify);
                    }
                // System configs and client checks need no prior login.
                case RequestType.GetSystemConfigs:
                    return service.PadGetSystemConfigs();
                case RequestType.CheckClient:
                    {
                        var request = JsonConvert.DeserializeObject<PadCheckClientRequest>(Request.Data);
                        return service.PadCheckClient(request);
                    }
                // This case shows the pattern most cases follow. CheckLoginAndOperation runs with
                // the Operation the action needs, Request.Data is deserialized into the case's
                // request type, and the call is handed to the facade.
                case RequestType.BatchChangeDishDiningTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_菜品转台);
                        var request = JsonConvert.DeserializeObject<BatchChangeDishDiningTableRequest>(Request.Data);
                        return service.PadBatchChangeDishDiningTable(request);
                    }
                case RequestType.BeginOnlinePay:
                    {
                        // Called with no Operation, the check only requires a logged-in session;
                        // no per-action right is tested.
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<BeginOnlinePayRequest>(Request.Data);
                        return service.PadBeginOnlinePay(request);
                    }
                case RequestType.BookToOrder:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<BookToOrderRequest>(Request.Data);
                        return service.PadBookToOrder(request);
                    }
                case RequestType.CancelAllDiscount:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadCancelAllDiscount(request.Id);
                        // Facade calls without a result answer with the literal "ok".
                        return "ok";
                    }
                case RequestType.CancelMemberPreferential:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadCancelMemberPreferential(request.Id);
                        return "ok";
                    }
                case RequestType.CancelTable:
                    {
                        // Cancelling an order requires the authorizer to hold the Operation given
                        // here.
                        CheckLoginAndOperation(Operation.校验授权人_撤单权限);
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.CancelTable(request.Id);
                        return "ok";
                    }
                case RequestType.ChangeOrderTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_换台权限);
                        var request = JsonConvert.DeserializeObject<ChangeOrderTableRequest>(Request.Data);
                        service.PadChangeOrderTable(request);
                        return "ok";
                    }
                // Terminal registration has no braces and no login check. Its locals live in the
                // switch section's scope.
                case RequestType.CheckAndRegisterTerminal:
                    var TerminalsType = DALLALIN.RMS.DTO.TerminalsType.DCB;
                    var clientDeviceId = PadApiHelper.GetClientDeviceId(httpRequest);
                    try
                    {
                        // The device id comes from the message and the terminal is registered with
                        // type DCB. A non-empty string back from SystemService means failure.
                        string result_CheckAndRegisterTerminal = SystemService.Instance.CheckAndRegisterTerminal(clientDeviceId, TerminalsType);
                        if (!string.IsNullOrWhiteSpace(result_CheckAndRegisterTerminal))
                            throw new MessageException(result_CheckAndRegisterTerminal);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("注册终端失败：" + ex);
                        throw new MessageException("注册终端失败：" + ex.Message);
                    }
                    return "ok";
                case RequestType.CheckHasOnlinePay:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.PadCheckHasOnlinePay(request.Id);
                    }
                // A liveness probe with no login check and no facade call.
                case RequestType.CheckIsOk:
                    return "success";
                case RequestType.CheckOnlinePayResult:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.PadCheckOnlinePayResult(request.Id);
                    }
                case RequestType.CheckUserPassword:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<PadCheckUserPasswordRequest>(Request.Data);
                        service.PadCheckUserPassword(request);
                        return "ok";
                    }
                case RequestType.CheckUserRole:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<CheckUserRoleRequest>(Request.Data);
                        return service.PadCheckUserRole(request);
                    }
                case RequestType.ClearAllPreferential:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadClearAllPreferential(request.Id);
                        return "ok";
                    }
                case RequestType.ClearUpTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_弹出增台权限);
                        var request = JsonConvert.DeserializeObject<ClearUpTableRequest>(Request.Data);
                        // The facade's result is returned compressed, since needCompressed is left
                        // true.
                        return service.PadClearUpTable(request);
                    }
                case RequestType.DoApplyBillDiscount:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<DoPadDoApplyBillDiscountRequest>(Request.Data);
                        return service.PadDoApplyBillDiscount(request);
                    }
                case RequestType.DoApplyDiscountScheme:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<DoApplyDiscountSchemeRequest>(Request.Data);
                        return service.PadDoApplyDiscountScheme(request);
                    }
                // The table list skips compression.
                case RequestType.FindDiningTableList:
                    CheckLoginAndOperation();
                    needCompressed = false;
                    return service.FindDiningTableList();
                case RequestType.FindNeedWeightDishes:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.PadFindNeedWeightDishes(request.Id);
                    }
                case RequestType.ForceUnLockTable:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadForceUnLockTable(request.Id);
                        return "ok";
                    }
                // Base data needs no login and is returned uncompressed.
                case RequestType.GetBaseData:
                    {
                        var request = JsonConvert.DeserializeObject<PadGetBaseDataRequest>(Request.Data);
                        var res = service.PadGetBaseData(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.GetConsumptionById:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        // Reads the consumption record straight from ConsumptionBiz, bypassing the
                        // facade.
                        return ConsumptionBiz.Instance.Get(request.Id);
                    }
                case RequestType.GetDiningOrderInfo:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        // Reads the order straight from OrderBiz, bypassing the facade.
                        return OrderBiz.Instance.GetOrder(request.Id);
                    }
                // Page init data needs no login and is returned uncompressed.
                case RequestType.GetOrderDishPageInitData:
                    {
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        var res = service.PadGetOrderDishPageInitData(request.Id);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.GetOrderDishViewModels:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.PadGetOrderDishViewModels(request.Id);
                    }
                case RequestType.GetOrderTimers:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        // Timers are read straight from DiningOrderTimerBiz.
                        return DiningOrderTimerBiz.Instance.FindByOrderId(request.Id);
                    }
                case RequestType.GetPrepayBillQr:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.GetPrepayBillQr(request.Id);
                    }
                case RequestType.GetReservationVModel:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.PadGetReservationVModel(request.Id);
                    }
                case RequestType.GetSettleData:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        // Settlement data is returned uncompressed.
                        var res = service.PadGetSettleData(request.Id);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.GetTableDetailInfo:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<GetTableDetailInfoRequest>(Request.Data);
                        // Both the order id and the table type id come from the request.
                        return service.GetTableDetailInfo(request.orderId, request.tableTypeId);
                    }
                case RequestType.LockTable:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LockTableRequest>(Request.Data);
                        var lockTableResponse = service.PadLockTable(request);
                        // A null lock result becomes an object with LockId -1, so the client
                        // always receives an object.
                        return lockTableResponse ?? new DiningTableOperateLockInfo()
                        {
                            LockId = -1
                        };
                    }
                case RequestType.ModifyDiningTableHeader:
                    {
                        // Editing the table header is checked against the Operation shown here.
                        CheckLoginAndOperation(Operation.校验授权人_商品调价);
                        var request = JsonConvert.DeserializeObject<ModifyTableDTO>(Request.Data);
                        service.PadModifyDiningTableHeader(request);
                        return "ok";
                    }
                case RequestType.NetPrinterTest:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<NetPrinterTestRequest>(Request.Data);
                        // Builds a temporary printer description from the request. ToInt is given
                        // 9100 as its fallback, the IP travels in PrinterTypeName, and the
                        // remaining fields are fixed values for a test print.
                        var printerInfo = new PosPrinterInfo()
                        {
                            BaudRate = request.Port.ToInt(9100),
                            CreatedOn = DateTime.MinValue,
                            ModifiedOn = DateTime.MinValue,
                            PrinterName = "测试",
                            PrinterType = 3,
                            PrinterTypeName = request.Ip,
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
                        // The test grid is printed locally through LocalPrint rather than through
                        // the facade.
                        Print.PrintEngine.PGrid pGrid = LocalPrint.Instance.GetTestPrintGrid();
                        LocalPrint.Instance.Print(pGrid, printerInfo);
                        return "ok";
                    }
                case RequestType.OpenTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_开台);
                        var request = JsonConvert.DeserializeObject<OpenTableRequest>(Request.Data);
                        return service.PadOpenTable(request);
                    }
                case RequestType.PreBilledOrder:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<PreBilledOrderRequest>(Request.Data);
                        service.PadPreBilledOrder(request);
                        return "ok";
                    }
                case RequestType.PrintPrepayBill:
                    {
                        // Printing the pre-settlement bill reuses the pre-bill request type but
                        // requires its own Operation.
                        CheckLoginAndOperation(Operation.打印预结单);
                        var request = JsonConvert.DeserializeObject<PreBilledOrderRequest>(Request.Data);
                        service.PadPrintPrepayBill(request);
                        return "ok";
                    }
                case RequestType.PrintTableBill:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_小票翻打);
                        var request = JsonConvert.DeserializeObject<PrintTableBillRequest>(Request.Data);
                        service.PadPrintTableBill(request);
                        return "ok";
                    }
                case RequestType.ReminderDish:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_催菜);
                        var request = JsonConvert.DeserializeObject<ReminderDishRequest>(Request.Data);
                        return service.PadReminderDish(request);
                    }
                case RequestType.ReturnDish:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_菜品退菜);
                        var request = JsonConvert.DeserializeObject<ReturnDishRequest>(Request.Data);
                        service.PadReturnDish(request);
                        return "ok";
                    }
                case RequestType.RightVerifyPower:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<RightVerifyPowerRequest>(Request.Data);
                        service.PadRightVerifyPower(request);
                        return "ok";
                    }
                case RequestType.SaveOrderDishes:
                    {
                        // Saving dishes and taking the order are checked against different
                        // Operation values.
                        CheckLoginAndOperation(Operation.点菜落单);
                        var request = JsonConvert.DeserializeObject<PadSaveOrderDishesRequest>(Request.Data);
                        service.PadSaveOrderDishes(request);
                        return "ok";
                    }
                case RequestType.SetConsumptionNoScore:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<SetConsumptionNoScoreRequest>(Request.Data);
                        service.PadSetConsumptionNoScore(request);
                        return "ok";
                    }
                case RequestType.SetDishDiscount:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_菜品折扣);
                        var request = JsonConvert.DeserializeObject<SetDishDiscountRequest>(Request.Data);
                        service.PadSetDishDiscount(request);
                        return "ok";
                    }
                case RequestType.SetManualCutMoney:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_手工折让);
                        var request = JsonConvert.DeserializeObject<SetManualCutMoneyRequest>(Request.Data);
                        service.PadSetManualCutMoney(request);
                        return "ok";
                    }
                case RequestType.SetMinimumChargeStatus:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_最低消费);
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        // Only an order id is sent; the facade call decides whether the
                        // minimum-charge exemption is set or cleared.
                        service.PadSetMinimumChargeFeeStatus(request.Id);
                        return "ok";
                    }
                case RequestType.SetOrCanelFreeDish:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_菜品赠送);
                        var request = JsonConvert.DeserializeObject<SetOrCanelFreeDishRequest>(Request.Data);
                        // Setting or cancelling a free dish returns the facade's result instead of
                        // "ok".
                        return service.PadSetOrCanelFreeDish(request);
                    }
                case RequestType.SetServiceFreeStatus:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_免收服务费);
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadSetServiceFeeStatus(request.Id);
                        return "ok";
                    }
                case RequestType.SetTeaStatus:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_茶位费);
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadSetTeaStatus(request.Id);
                        return "ok";
                    }
                case RequestType.TakeOrderDishes:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_落单);
                        var request = JsonConvert.DeserializeObject<TakeOrderDishesReuest>(Request.Data);
                        service.PadTakeOrderDishes(request);
                        return "ok";
                    }
                case RequestType.UnLockTable:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        service.PadUnLockTable(request.Id);
                        return "ok";
                    }
                case RequestType.UpdateConfirmWeight:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<UpdateConfirmWeightRequest>(Request.Data);
                        service.PadUpdateConfirmWeight(request);
                        return "ok";
                    }
                case RequestType.UseMemberCard:
                    {
                        // Paying by member card requires the member-card-payment Operation.
                        CheckLoginAndOperation(Operation.会员卡支付);
                        var request = JsonConvert.DeserializeObject<UseMemberCardRequest>(Request.Data);
                        service.PadUseMemberCard(request);
                        return "ok";
                    }
                case RequestType.GetOrderDishViewModelsByOrderIds:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdsRequest>(Request.Data);
                        // Takes an array of order ids and returns the dish view models for all of
                        // them.
                        return service.PadGetOrderDishViewModelsByOrderIds(request.Ids);
                    }
                case RequestType.AddTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_新增加台权限);
                        var request = JsonConvert.DeserializeObject<AddTableRequest>(Request.Data);
                        return service.PadAddTable(request);
                    }
                case RequestType.GetDiningOrdersInfo:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdsRequest>(Request.Data);
                        // Reads several orders at once straight from OrderBiz.
                        return OrderBiz.Instance.FindDiningOrderByIds(request.Ids);
                    }
                case RequestType.MergeTableOrCancelMergeTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_并台);
                        var request = JsonConvert.DeserializeObject<MergeTableOrCancelMergeTableRequest>(Request.Data);
                        service.PadMergeTableOrCancelMergeTable(request);
                        return "ok";
                    }
                case RequestType.CuttingTable:
                    {
                        CheckLoginAndOperation(Operation.校验授权人_拆台);
                        var request = JsonConvert.DeserializeObject<CuttingTableRequest>(Request.Data);
                        return service.PadCuttingTable(request);
                    }
                // This case and the payment, ticket and refund cases after it return their facade
                // results uncompressed.
                case RequestType.SettlePayment:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<SettlePaymentRequest>(Request.Data);
                        var res = service.PadSettlePayment(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.CancelTempMemberPreferential:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        var res = service.PadCancelTempMemberPreferential(request.Id);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.ApplyTempMemberCard:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<ApplyTempMemberCardRequest>(Request.Data);
                        var res = service.PadApplyTempMemberCard(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.ClearSettlePaymentItem:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<ClearSettlePaymentItemRequest>(Request.Data);
                        var res = service.PadClearSettlePaymentItem(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.MemberPayRefund:
                    {
                        CheckLoginAndOperation();
                        MemberPayRefundRequest request = JsonConvert.DeserializeObject<MemberPayRefundRequest>(Request.Data);
                        var res = service.PadMemberPayRefund(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.ReUseTicketPay:
                    {
                        CheckLoginAndOperation();
                        ReUseTicketPayRequest request = JsonConvert.DeserializeObject<ReUseTicketPayRequest>(Request.Data);
                        var res = service.PadReUseTicketPay(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.GrouponPaymentTicketPay:
                    {
                        CheckLoginAndOperation();
                        GrouponPaymentTicketPayRequest request = JsonConvert.DeserializeObject<GrouponPaymentTicketPayRequest>(Request.Data);
                        var res = service.PadGrouponPaymentTicketPay(request);
                        needCompressed = false;
                        return res;
                    }
                case RequestType.SubmitSettle:
                    {
                        // Submitting the settlement requires the checkout Operation and returns
                        // the facade's result compressed.
                        CheckLoginAndOperation(Operation.收银结账);
                        var request = JsonConvert.DeserializeObject<SubmitSettleRequest>(Request.Data);
                        return service.PadSubmitSettle(request);
                    }
                case RequestType.GetMemberCardByOrderId:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        return service.PadGetMemberCardByOrderId(request.Id);
                    }
                case RequestType.CreateRestaurantHangDish:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<CreateRestaurantHangDishRequest>(Request.Data);
                        service.PadCreateRestaurantHangDish(request);
                        return "ok";
                    }
                case RequestType.DeleteRestaurantHangDish:
                    {
                        CheckLoginAndOperation();
                        var request = JsonConvert.DeserializeObject<LongIdRequest>(Request.Data);
                        // Deletes the hang-dish record by its id and answers with "ok".
                        service.PadDeleteRestaurantHangDish(request.Id);
                        return "ok";
                    }
                default:
                    // Reached for any RequestType value without a case.
                    throw new MessageException("未实现的方法");
            }
        }

        /// <summary>
        /// Enforces login and, when an Operation is given, the authorizer's right to it. Any
        /// failure throws, so the calling case does nothing. It first refreshes the stored
        /// LoginInfo's session id and pushes it into the facade's service context. It then fails
        /// with AuthenticationException if no usable LoginInfo is in the session. Last it resolves
        /// the authorizer and throws AuthorizationException unless the account is system-level or
        /// CheckUserRight passes.
        /// </summary>
        private void CheckLoginAndOperation(Operation? operatorType = null, string operationName = null)
        {
            LoginInfo logininfo = null;
            // The session entry is refreshed from this message's session id and handed to the
            // facade before any right check, so the facade acts as the stored user.
            if (PadApiHelper.ApiSession(httpRequest).ContainsKey("login_info"))
            {
                logininfo = PadApiHelper.ApiSession(httpRequest)["login_info"] as LoginInfo;
                if (logininfo != null)
                {
                    logininfo.LoginUserSessionId = PadApiHelper.GetSessionId(httpRequest);
                    PadApiServiceFacade.Instance(httpRequest).SetServiceContext(logininfo);
                }
            }
            // Two failure paths give the same message: the key is absent, or its value is null or
            // not a LoginInfo.
            if (!PadApiHelper.ApiSession(httpRequest).ContainsKey("login_info"))
            {
                throw new AuthenticationException("您还未登陆，不能进行此操作！");
            }
            if (logininfo == null)
            {
                throw new AuthenticationException("您还未登陆，不能进行此操作！");
            }

            // The last operate authorizer is recorded only when an ambient context user exists,
            // whatever Operation is passed.
            if (ServiceContext.Current != null
                && ServiceContext.Current.ContextUser != null
                && ServiceContext.Current.ContextUser.User != null)
            {
                ServiceContext.Current.LastOperateAuthorizer = PadApiHelper.GetOperateAuthorizer(httpRequest);
            }

            // With no Operation, a logged-in session is enough and the method returns here.
            if (operatorType != null)
            {
                // The authorizer's id comes from the message, so the right checked below belongs
                // to the authorizer, not necessarily to the logged-in user.
                var authorizer = UserBiz.Instance.GetUserInfoByUserId(PadApiHelper.GetOperateAuthorizer(httpRequest));
                var authorizerId = authorizer.StaffId;
                var operation = operatorType.Value;
                //停用账户
                if (authorizer.UserStatus == 2)
                {
                    // A disabled account (UserStatus 2) is refused with the operation's numeric
                    // code as both message arguments. No right lookup is made.
                    throw new AuthorizationException(((int)operation).ToString(), ((int)operation).ToString());
                }
                //系统账户直接放行
                if (authorizer.IsSystem == 1) return;

                // For accounts that are neither disabled nor system-level, the result of
                // CheckUserRight's flag decides whether the operation proceeds.
                if (UserBiz.Instance.CheckUserRight(authorizerId, operation).flag) return;

                // No caller in this class passes operationName, so the text here always comes from
                // GetOperationDescription.
                var message = string.IsNullOrWhiteSpace(operationName)
                    ? PadApiHelper.GetOperationDescription(operation)
                    : operationName;

                // The second message asks the client to enter an account that has the right. The
                // first names the missing operation.
                throw new AuthorizationException("没有【" + message + "】操作权限", "没有【" + message + "】操作权限，请输入有权限的账号和密码");
            }
        }
    }
}
