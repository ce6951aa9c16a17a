/*
 * Serves the pad and handheld API by turning each HTTP call into order, table, discount, rights
 * and reservation work in the business layer, then reshaping the results into API response models.
 * Each call gets a fresh facade from Instance, which keeps the HttpRequestMessage so later steps
 * can read the device id, terminal type and operation authorizer from it through PadApiHelper.
 * Shared helpers parse dish JSON, build an in-memory network printer description and pick the
 * settle mode for an order. The table endpoints project the same table data into several shapes,
 * and the handheld variant adds an MD5 hash so an unchanged table list is sent back empty. The V2
 * discount endpoints check the order group and the result of the rights check before anything is
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Evt.Framework;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;

using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.CloudPOS;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using static DALLALIN.RMS.Infrastructure.POSSystem;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// TypeNameHandling.All writes $type metadata into the JSON, so deserializing with these
        /// same settings brings back the concrete runtime types of polymorphic members instead of
        /// their declared base types.
        /// </summary>
        private Newtonsoft.Json.JsonSerializerSettings padSettleDataJsonSetting = new Newtonsoft.Json.JsonSerializerSettings()
        {
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All
        };


        /// <summary>
        /// Private, so instances come only from Instance; the request is kept because device id,
        /// terminal type and authorizer are all read from it later.
        /// </summary>
        private PadApiServiceFacade(HttpRequestMessage request, bool isCloudPOS)
        {
            this.IsCloudPOSMode = isCloudPOS;
            this._request = request;
        }

        /// <summary>
        /// Builds a new facade on every call with nothing cached, so mode and request never leak
        /// between HTTP calls; isCloudPOS is false unless the caller passes it.
        /// </summary>
        public static PadApiServiceFacade Instance(HttpRequestMessage request, bool isCloudPOS = false)
        {
            return new PadApiServiceFacade(request, isCloudPOS);
        }

        #region 公用数据方法
        #region construction data


        /// <summary>
        /// Fills a PosPrinterInfo for a network-port printer from an IP and port alone. The port
        /// string goes into BaudRate, with 9100 passed as the ToInt argument. Id and audit fields
        /// are left at 0 or DateTime.MinValue, the IP serves as both name and type name, and
        /// cutting, deepen and the font are fixed.
        /// </summary>
        private static PosPrinterInfo BindIpPrinterInfo(string printerIp, string printerPort, int headerLines, int footerLines)
        {
            return new PosPrinterInfo()
            {
                BaudRate = printerPort.ToInt(9100),
                CreatedBy = 0,
                CreatedOn = DateTime.MinValue,
                ModifiedBy = 0,
                ModifiedOn = DateTime.MinValue,
                PrinterId = 0,
                PrinterName = printerIp,
                PrinterType = (int)DALLALIN.RMS.DTO.PrintPortType.NetPort,
                PrinterWay = (int)BoundVia.None,
                PrinterTypeName = printerIp,
                StatusCode = 1,
                CutPaper = (int)CutPaperMode.Cut,
                HeaderLine = headerLines,
                FooterLine = footerLines,
                ControlType = (int)StationRelatePrinterType.未定义,
                EnableDeepen = 1,
                PrinterBrand = string.Empty,
                Font = "黑体"
            };
        }

        #endregion

        //终端注册检查
        internal void CheckAndRegisterTerminal()
        {
            // Terminal type and device id both come from the incoming request through
            // PadApiHelper.
            TerminalsType terminalType = PadApiHelper.GetRegisterTerminalType(this._request);
            string deviceId = PadApiHelper.GetClientDeviceId(this._request);
            // A missing device id fails at once, before the registration service is called.
            if (string.IsNullOrEmpty(deviceId))
            {
                throw new MessageException("设备号为空，请检查！");
            }
            try
            {
                // A non-blank message from the service means registration was refused. That
                // exception is thrown inside the try, so the catch below logs it and rethrows it
                // with the "注册终端失败：" prefix, just as it does for real errors.
                string message = SystemService.Instance.CheckAndRegisterTerminal(deviceId, terminalType);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    throw new MessageException(message);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("注册终端失败：" + ex?.ToString());
                throw new MessageException("注册终端失败：" + ex.Message);
            }
        }

        /// <summary>
        /// Parses a JSON array of order dishes and fills in the server-side fields: creator,
        /// creation time and status 1. Blank input gives an empty list rather than an exception.
        /// </summary>
        private List<OrderDishViewModel> GetDishesFromOrderDishQuery(string jsonDishes)
        {
            if (string.IsNullOrWhiteSpace(jsonDishes))
            {
                return new List<OrderDishViewModel>();
            }
            List<OrderDishViewModel> dishes = SerializerUtil.DeserializeWithJSON<List<OrderDishViewModel>>(jsonDishes);
            foreach (OrderDishViewModel dish in dishes)
            {
                dish.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                dish.CreatedOn = RMSDateTime.Now;
                dish.StatusCode = 1;
                if (dish.IsMainPackage)
                {
                    // Package children are looked up in this same list by the parent's
                    // OrderDishId, so a package's sub-dishes must come in the same JSON to get
                    // their prices.
                    OrderBiz.Instance.CalculatePackageSubDishPrice(dish, OrderDishExtend.GetPackageChildDishes(dishes, dish.OrderDishId));
                }
            }
            // A separate second pass means every dish amount is worked out only after all package
            // sub-dish prices have been set, whatever order parents and children have in the
            // array.
            foreach (OrderDishViewModel dish in dishes)
            {
                OrderBiz.Instance.CalculateDishInfoAmount(dish);
            }
            return dishes;
        }

        /// <summary>
        /// Convenience overload that always loads settle data with LoadROMDataType.FromROM.
        /// </summary>
        private ConsumptionSettle GetConsumptionSettle(long orderId)
        {
            return GetConsumptionSettle(orderId, LoadROMDataType.FromROM);
        }

        /// <summary>
        /// Picks the settle constructor from the order: order property 3 uses
        /// SettleMode.SnackDining, and any other value uses the constructor taking an empty string.
        /// </summary>
        private ConsumptionSettle GetConsumptionSettle(long orderId, LoadROMDataType loadROMDataType)
        {
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderId);
            // A missing order or one with status 99 can't be settled; the same check guards the
            // discount endpoints below.
            if (order == null || order.OrderStatus == 99)
            {
                throw new MessageException("付款的订单错误！");
            }
            ConsumptionSettle settle = null;
            if (order.OrderProperty == 3)
            {
                settle = new ConsumptionSettle(orderId, SettleMode.SnackDining, loadROMDataType);
            }
            else
            {
                settle = new ConsumptionSettle(orderId, loadROMDataType, "");
            }
            return settle;
        }

        #endregion

        #region 桌台相关
        //获取桌台信息
        public ApiDiningTableViewModel GetDiningTables(GetDiningTablesQueryModel query)
        {
            List<FloorSettingInfo> floors;
            List<DiningTableTypeInfo> tableTypes;
            // Floors and table types come back through out parameters, and the tables are then
            // fetched separately with the caller's query.
            GetDiningTablesFloorAndTypeList(out floors, out tableTypes);
            List<DiningTableViewModel> tables = GetDiningTableList(query);
            // Flattens the three lists into API DTOs; boolean flags such as IsVirtualTable become
            // 1 or 0 for the client.
            ApiDiningTableViewModel model = new ApiDiningTableViewModel()
            {
                FloorList = floors.Select(o => new ApiDiningTableViewModel.Floor()
                {
                    FloorId = o.FloorSettingId,
                    FloorName = o.FloorName
                }).ToList(),
                DiningTableTypeList = tableTypes.Select(o => new ApiDiningTableViewModel.DiningTableType()
                {
                    DiningTableTypeId = o.DiningTableTypeId,
                    DiningTableTypeName = o.TypeName
                }).ToList(),
                DiningTableList = tables.Select(o => new ApiDiningTableViewModel.DiningTable()
                {
                    TableId = o.DiningTableId,
                    TableName = o.TableName,
                    TableSerial = o.TableSerial,
                    IsVirtualTable = o.IsVirtualTable ? 1 : 0,
                    DiningTableTypeId = o.DiningTableTypeId,
                    FloorId = o.FloorSettingId,
                    Capacity = o.TablePeopleNum,
                    TableFeeStr = o.TypeFeeStr,
                    DiningRemark = o.DiningRemark
                }).ToList()
            };
            // A booking is shown only when the table is Empty, and in that case PeopleNum is
            // forced to 0. GroupName is "团" plus the serial when it is positive, e.g. GroupSerial
            // 2 gives "团2", and otherwise it is empty. An occupied table costs one extra order
            // lookup for BusinessTimespanId and another through GetIsAbleCancelTable.
            model.DiningTableStatusList = tables.Select(o =>
            {
                ReservationOrder bookOrder = null;
                if (o.BookOrder != null && o.DiningTableStatus == DiningTableStatusType.Empty)
                {
                    bookOrder = o.BookOrder;
                }
                return new ApiDiningTableViewModel.DiningTableStatus()
                {
                    TableId = o.DiningTableId,
                    TableStatus = (int)o.DiningTableStatus,
                    PeopleNum = bookOrder != null ? 0 : o.PeopleNum,
                    DiningOrderId = o.OrderId.ToString(),
                    ConsumptionId = o.ConsumptionId.ToString(),
                    GroupSerial = o.GroupSerial,
                    GroupName = o.GroupSerial > 0 ? "团" + o.GroupSerial.ToString() : string.Empty,
                    OrderAmount = o.OrderAmount,
                    IsMainTable = o.IsMainTable ? 1 : 0,
                    BookDetail = bookOrder == null ? null : new ApiDiningTableViewModel.BookInfo()
                    {
                        BookSerail = bookOrder.BookSerial,
                        BookUser = bookOrder.CustomerName,
                        BookMobile = bookOrder.CustomerPhone,
                        BookArriveTime = bookOrder.ArriveTime.ToString("HH:mm"),
                        BookCancelTime = bookOrder.CancelTime.ToString("HH:mm")
                    },
                    WaiterName = UserBiz.Instance.GetLoginNameById(o.Waiter),
                    BusinessTimespanId = o.OrderId > 0 ? OrderBiz.Instance.GetOrder(o.OrderId).BusinessTimespanId : 0,
                    VirtualTableSerial = o.VirtualTableSerial,
                    Waiter = o.Waiter,
                    IsAbleCancelTable = GetIsAbleCancelTable(o.OrderId),
                    TableName = o.TableName
                };
            }).ToList();
            return model;
        }

        //桌台状态列表
        public object ShowDiningTableList()
        {
            // Same projection as GetDiningTables but over OrderBiz.FindDiningTableList, adding
            // floor, serial and capacity and leaving out the cancel flag.
            List<ApiDiningTableViewModel.DiningTableStatus> statusList = OrderBiz.Instance.FindDiningTableList().Select(o =>
            {
                ReservationOrder bookOrder = null;
                if (o.BookOrder != null && o.DiningTableStatus == DiningTableStatusType.Empty)
                {
                    bookOrder = o.BookOrder;
                }
                ApiDiningTableViewModel.DiningTableStatus status = new ApiDiningTableViewModel.DiningTableStatus()
                {
                    TableId = o.DiningTableId,
                    TableStatus = (int)o.DiningTableStatus,
                    PeopleNum = bookOrder != null ? 0 : o.PeopleNum,
                    DiningOrderId = o.OrderId.ToString(),
                    ConsumptionId = o.ConsumptionId.ToString(),
                    GroupSerial = o.GroupSerial,
                    GroupName = o.GroupSerial > 0 ? "团" + o.GroupSerial.ToString() : string.Empty,
                    OrderAmount = o.OrderAmount,
                    IsMainTable = o.IsMainTable ? 1 : 0,
                    BookDetail = bookOrder == null ? null : new ApiDiningTableViewModel.BookInfo()
                    {
                        BookSerail = bookOrder.BookSerial,
                        BookUser = bookOrder.CustomerName,
                        BookMobile = bookOrder.CustomerPhone,
                        BookArriveTime = bookOrder.ArriveTime.ToString("HH:mm"),
                        BookCancelTime = bookOrder.CancelTime.ToString("HH:mm")
                    },
                    WaiterName = UserBiz.Instance.GetLoginNameById(o.Waiter),
                    BusinessTimespanId = o.OrderId > 0 ? OrderBiz.Instance.GetOrder(o.OrderId).BusinessTimespanId : 0,
                    VirtualTableSerial = o.VirtualTableSerial,
                    Waiter = o.Waiter,
                    TableName = o.TableName,
                    FloorSettingId = o.FloorSettingId,
                    TableSerial = o.TableSerial,
                    TablePeopleNum = o.TablePeopleNum
                };
                // When a booking is attached, a raw status of 1 is reported as 6 so the client can
                // draw it apart from a plain status 1 table.
                if (status.TableStatus == 1 && bookOrder != null)
                {
                    status.TableStatus = 6;
                }
                return status;
            }).ToList();
            // Wrapped in an anonymous object, so the JSON has a single "datas" array.
            return new { datas = statusList };
        }

        //手持端桌台状态列表
        public object ShowDiningTableListByMpos(string hashCode)
        {
            // Table list for handhelds, loaded through BusinessService with the four flags shown.
            List<DiningTableViewModel> diningTables = BusinessService.Instance.FindDiningTableList(true, false, false, false);
            SystemKeyValueCollect keyValueCollect = new SystemKeyValueCollect();
            // The amount display setting is read once and copied into every row.
            int tableShowAmountType = keyValueCollect.TableShowAmountType();
            var tables = diningTables.Select(o =>
            {
                ReservationOrder bookOrder = null;
                if (o.BookOrder != null && o.DiningTableStatus == DiningTableStatusType.Empty)
                {
                    bookOrder = o.BookOrder;
                }
                // Unlike the other two projections, PeopleNum is not zeroed for booked tables, and
                // the booking carries its id, salesman and full date-time strings instead of
                // HH:mm.
                ApiDiningTableViewModel.DiningTableStatus status = new ApiDiningTableViewModel.DiningTableStatus()
                {
                    TableId = o.DiningTableId,
                    TableStatus = (int)o.DiningTableStatus,
                    PeopleNum = o.PeopleNum,
                    DiningOrderId = o.OrderId.ToString(),
                    ConsumptionId = o.ConsumptionId.ToString(),
                    GroupSerial = o.GroupSerial,
                    GroupName = o.GroupSerial > 0 ? "团" + o.GroupSerial.ToString() : string.Empty,
                    OrderAmount = o.OrderAmount,
                    IsMainTable = o.IsMainTable ? 1 : 0,
                    BookDetail = bookOrder == null ? null : new ApiDiningTableViewModel.BookInfo()
                    {
                        BookOrderId = bookOrder.BookOrderId,
                        BookSerail = bookOrder.BookSerial,
                        BookUser = bookOrder.CustomerName,
                        BookMobile = bookOrder.CustomerPhone,
                        BookArriveTime = bookOrder.ArriveTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        BookCancelTime = bookOrder.CancelTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        BookSalesmanName = bookOrder.SalesmanName
                    },
                    TableName = o.TableName,
                    FloorSettingId = o.FloorSettingId,
                    TableSerial = o.TableSerial,
                    TablePeopleNum = o.TablePeopleNum,
                    VirtualTableSerial = o.VirtualTableSerial
                };
                if (status.TableStatus == 1 && bookOrder != null)
                {
                    status.TableStatus = 6;
                }
                // Minutes at the table are counted only for Taken tables, from order creation to
                // now and truncated by the int cast, e.g. 95.8 minutes gives 95; every other
                // status reports 0.
                int diningMinutes = 0;
                if (o.DiningTableStatus == DiningTableStatusType.Taken || o.DiningTableStatus == DiningTableStatusType.Taken)
                {
                    diningMinutes = (int)(RMSDateTime.Now - o.CreateOrderDate).TotalMinutes;
                }
                // Anonymous row type; this exact shape is what gets serialized and hashed below,
                // so adding or reordering members changes the hash every client holds.
                return new
                {
                    status.TableId,
                    status.PeopleNum,
                    status.DiningOrderId,
                    status.ConsumptionId,
                    status.GroupSerial,
                    status.OrderAmount,
                    status.IsMainTable,
                    status.BookDetail,
                    status.TableName,
                    status.FloorSettingId,
                    status.TableSerial,
                    status.TablePeopleNum,
                    status.TableStatus,
                    o.WholeBillId,
                    status.VirtualTableSerial,
                    o.Remark,
                    o.TableCard,
                    o.DiningRemark,
                    DiningMinutes = diningMinutes,
                    HasNotConfirmWeight = o.HasNotConfirmWeight > 1,
                    o.HasPay,
                    o.ObligationAmount,
                    TableShowAmountType = tableShowAmountType,
                    o.TimeChargeType
                };
            }).ToList();
            // When the device is bound to certain tables only those rows are kept; an empty
            // binding list means the device sees all tables.
            IList<int> binderTableIds = GetBindTableIdsByDevice();
            if (binderTableIds.Count > 0)
            {
                tables = tables.FindAll(o => binderTableIds.Contains(o.TableId));
            }
            // The hash is taken after the filtering, so two devices bound to different tables get
            // different hashes for the same data.
            string hash = SecurityUtil.ConvertToMD5(CommonUtil.ToJSON(tables));
            // No hash, or a different one, from the client means the full list is returned
            // together with the new hash.
            if (string.IsNullOrWhiteSpace(hashCode) || hashCode != hash)
            {
                return new { hashCode = hash, datas = tables };
            }
            // A matching hash returns the same hash with an empty list, telling the client to keep
            // the copy it already has.
            tables.Clear();
            return new { hashCode = hash, datas = tables };
        }

        /// <summary>
        /// Thin pass-through: the table and order ids from the query go straight to OrderBiz.
        /// </summary>
        public DiningTableViewModel FindDiningTable(FindDiningTableQueryModel query)
        {
            return OrderBiz.Instance.FindDiningTable(query.TableId, query.OrderId);
        }

        /// <summary>
        /// Returns 1 only for a real order (id above 0) that has no dishes yet, and 0 otherwise;
        /// e.g. an orderId of 0, or an order with one dish, gives 0.
        /// </summary>
        private int GetIsAbleCancelTable(long orderId)
        {
            int isAble = 1;
            if (orderId <= 0)
            {
                return 0;
            }
            if (OrderBiz.Instance.GetOrderDishByOrderId(orderId, false).Count > 0)
            {
                return 0;
            }
            return isAble;
        }
        #endregion

        #region PAD V2
        #region 折扣管理
        //v2-扣率优惠
        public CheckUserRightResultDTO PadDoApplyBillDiscount(PadV2Requests.DoPadDoApplyBillDiscountRequest request)
        {
            // The rate flag decides which right is checked: a rate discount needs 账单打折 and an
            // amount concession needs 账单优惠. The check runs before any order is read.
            Operation operation = request.IsRateDiscount ? Operation.账单打折 : Operation.账单优惠;
            this.CheckRole(operation, "");
            // The discount covers the whole group of related orders, and one order with status 99
            // rejects the whole request.
            List<DiningOrderInfo> dinningOrders = OrderBiz.Instance.FindRelationOrders(request.OrderId);
            if (dinningOrders == null || dinningOrders.Count == 0)
            {
                throw new MessageException("订单数据错误！");
            }
            foreach (DiningOrderInfo item in dinningOrders)
            {
                if (item.OrderStatus == 99)
                {
                    throw new MessageException("订单数据错误！");
                }
            }
            List<long> orderIds = dinningOrders.Select(o => o.OrderId).ToList();
            // The authorizer comes from the request and is passed on, so BusinessService can judge
            // the discount against that person's rights.
            int authorizer = PadApiHelper.GetOperateAuthorizer(this._request);
            CheckUserRightResultDTO checkUserRightResult = BusinessService.Instance.ApplyDiscount(orderIds, request.Discount, request.IsRateDiscount, authorizer, request.ReasonId);
            // A false flag becomes an AuthorizationException carrying the service message as both
            // arguments; on success the result object is returned unchanged.
            if (!checkUserRightResult.flag)
            {
                throw new AuthorizationException(checkUserRightResult.Message, checkUserRightResult.Message);
            }
            else
            {
                return checkUserRightResult;
            }
        }

        //v2-应用优惠方案
        public CheckUserRightResultDTO PadDoApplyDiscountScheme(PadV2Requests.DoApplyDiscountSchemeRequest request)
        {
            // Same order-group checks as the rate discount, but the scheme is applied by SchemeId.
            // Here only the flag returned by ApplyDiscount can stop the request.
            List<DiningOrderInfo> dinningOrders = OrderBiz.Instance.FindRelationOrders(request.OrderId);
            if (dinningOrders == null || dinningOrders.Count == 0)
            {
                throw new MessageException("订单数据错误！");
            }
            foreach (DiningOrderInfo item in dinningOrders)
            {
                if (item.OrderStatus == 99)
                {
                    throw new MessageException("订单数据错误！");
                }
            }
            List<long> orderIds = dinningOrders.Select(o => o.OrderId).ToList();
            int authorizer = PadApiHelper.GetOperateAuthorizer(this._request);
            CheckUserRightResultDTO checkUserRightResult = BusinessService.Instance.ApplyDiscount(orderIds, request.SchemeId, authorizer, request.ReasonId);
            if (!checkUserRightResult.flag)
            {
                throw new AuthorizationException(checkUserRightResult.Message, checkUserRightResult.Message);
            }
            else
            {
                return checkUserRightResult;
            }
        }
        #endregion
        #region 授权管理
        //v2-权限验证
        public LoginInfo PadCheckUserRole(PadV2Requests.CheckUserRoleRequest request)
        {
            // Every failure, whether blank name, blank password, unknown user, wrong password or
            // status 2, throws the same message, so the caller can't tell which one it was.
            if (string.IsNullOrWhiteSpace(request.LoginName))
            {
                throw new MessageException("用户名或密码错误！");
            }
            if (string.IsNullOrEmpty(request.Password))
            {
                throw new MessageException("用户名或密码错误！");
            }


            UserInfo userInfo = UserBiz.Instance.GetUserInfoByLoginName(request.LoginName);
            // The user is fetched by login name and the MD5 of the entered password is compared
            // with the stored hash, ignoring case; a null user stops the check before the hash is
            // used.
            if (userInfo == null || SecurityUtil.ConvertToMD5(request.Password).ToLower() != userInfo.LoginPassword.ToLower())
            {
                throw new MessageException("用户名或密码错误！");
            }
            if (userInfo.UserStatus == 2)
            {
                throw new MessageException("用户名或密码错误！");
            }

            // System users skip the right check and come back flagged as super admin.
            if (userInfo.IsSystem == 1) return new LoginInfo() { StaffId = userInfo.StaffId, IsSupperAdmin = true };
            // Anyone else must hold the requested operation right; the refusal message names the
            // operation by its remark.
            if (UserBiz.Instance.CheckUserRight(userInfo.StaffId, request.Operation).flag)
            {
                return new LoginInfo() { StaffId = userInfo.StaffId };
            }
            else { throw new MessageException("当前用户没有【" + request.Operation.GetRemark() + "】权限操作！"); }
        }

        //v2-权限操作验证
        public void PadRightVerifyPower(PadV2Requests.RightVerifyPowerRequest request)
        {
            // Does nothing but call CheckRole for the requested operation with an empty second
            // argument, and returns nothing.
            this.CheckRole(request.Operation, "");
        }
        #endregion
        #region 账单管理
        //v2-批量转台
        public object PadBatchChangeDishDiningTable(PadV2Requests.BatchChangeDishDiningTableRequest request)
        {
            // Only dishes of the original order whose ids are in the request are moved. Ids from
            // other orders are silently dropped, and the call fails only if nothing is left.
            List<OrderDishViewModel> orderDishes = OrderBiz.Instance.GetOrderDishViewsByOrderId(request.originalOrderId).Where(t => request.aimOrderDishIds.Contains(t.OrderDishId)).ToList();
            if (orderDishes == null || orderDishes.Count == 0)
            {
                throw new MessageException("转台的商品无效");
            }
            // Source and target table and order ids, the print flag and singleTransferNum are
            // passed on unchanged; the result is returned as an untyped object.
            return BusinessService.Instance.BatchChangeDishDiningTable(request.originalTableId, request.originalOrderId, request.aimTableId, request.aimOrderId, orderDishes, request.isPrint, request.singleTransferNum);
        }

        #endregion
        #region 开台API
        //v2-后端开台
        public long PadOpenTable(PadV2Requests.OpenTableRequest request)
        {
            // Copies the open-table request field by field into an AddOrderDTO and always sets
            // createTime to true.
            AddOrderDTO dto = new AddOrderDTO();
            dto.authorizer = request.authorizer;
            dto.businessTimespanId = request.businessTimespanId;
            dto.createBy = request.createBy;
            dto.createTime = true;
            dto.diningRemark = request.diningRemark;
            dto.diningTableIds = request.diningTableIds;
            dto.peopleNum = request.peopleNum;
            dto.tableCardNo = request.tableCardNo;
            dto.timerChargeId = request.timerChargeId;
            // A waiter id above 0 is looked up as a staff record; 0 or less leaves the waiter
            // null.
            dto.waiter = request.waiter > 0 ? StaffBiz.Instance.GetStaffById(request.waiter) : null;
            // Returns the long that ConsumptionOrder.AddOrderBySingle returns for the new order.
            return ConsumptionOrder.AddOrderBySingle(dto, true);
        }
        #endregion
        #endregion
        #region 预定相关
        public PadV2Responses.GetReservationVModelResponse PadGetReservationVModel(long id)
        {
            // The id is narrowed to int for the Reservation constructor, and the response is
            // filled from that one object.
            var model = new Reservation((int)id);
            var response = new PadV2Responses.GetReservationVModelResponse();
            response.BookAmountInfo = model.BookAmountInfo;
            response.BookAmountPayment = model.BookAmountPayment;
            response.BookInfo = model.BookInfo;
            response.Dishes = model.Dishes;
            response.EditTables = model.EditTables;
            // Unlike the other fields, this flag is worked out by calling a method on the
            // reservation model.
            response.IsNeedSelectTableForBookToOrder = model.IsNeedSelectTableForBookToOrder();
            response.Order = model.Order;
            response.Tables = model.Tables;
            return response;
        }
        #endregion
    }
}
