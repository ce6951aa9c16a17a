/*
 * Serves the pad API's table screens and table operations for one restaurant terminal: reading
 * table status and basic data, and opening, swapping, merging, cutting, adding, clearing, calling,
 * cancelling and editing table orders. The read methods all pass through GetDiningTableList, which
 * loads every table view model from OrderBiz, filters it by floor, type, table and status, and is
 * then shaped into anonymous or ApiDiningTableViewModel objects. The write methods check their
 * query, resolve orders through OrderBiz, check the bill lock with CheckTableLocked and then hand
 * the work to ConsumptionOrder. The shared _request field supplies the device id, terminal type
 * and authorizer, so it must hold the current request before FindFloors, OpenTable or
 * DiningTableCall run.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Evt.Framework.Common;
using DALLALIN.RMS.Business;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Current HTTP request, read through PadApiHelper for the client device id, the registered
        /// terminal type and the operate authorizer; methods that read it depend on it having been
        /// assigned first.
        /// </summary>
        private HttpRequestMessage _request;

        /// <summary>
        /// 获取自助点餐台
        /// table_id [int] 台位ID
        /// table_serial [varchar] 台位订单
        /// is_virtual_table [int] 是否是虚台
        /// table_type_id [int] 台位类型
        /// floor_id [int] 台区ID
        /// table_default_people_num [int] 台位默认人数
        /// table_service_fee [varchar] 服务费
        /// table_status [int] 台位状态
        /// people_num [int] 台位人数
        /// order_id [int] 台位订单Id
        /// order_serial [varchar] 订单号
        /// group_serial [int] 订单成团序号
        /// table_group_name [varchar] 成团类型
        /// order_amount [decimal] 订单金融
        /// is_main_table [int] 是否是首台
        /// book_status [int] 预订标记
        /// book_arrive_time [varchar] 预订到达时间
        /// waiter_name [varchar] 预订餐台的服务员姓名
        /// </summary>
        /// <returns></returns>
        public object GetSelfHelpTable()
        {
            DateTime now = RMSDateTime.Now;
            // Zero means the device has no single bound table, so the method falls through and
            // returns null.
            int tableId = GetSelfHelpTableIdByDevice();
            if (tableId > 0)
            {
                GetDiningTablesQueryModel query = new GetDiningTablesQueryModel();
                // Only TableId is set, so GetDiningTableList skips the floor, type and status
                // filters and returns at most this one table.
                query.TableId = tableId;

                List<DiningTableViewModel> detailList = GetDiningTableList(query);

                if (detailList != null && detailList.Count > 0)
                {
                    DiningTableViewModel tableModel = detailList[0];

                    // Reservation fields come from BookOrder only when the table is in Reservation
                    // status and has a booking: people_num then comes from the booking,
                    // book_status is 1 and the arrival time is formatted as hours and minutes;
                    // otherwise the table's own people count, 0 and an empty string are used.
                    // GroupSerial 3 gives table_group_name "团3", and 0 gives an empty name.
                    // business_timespan_id costs one extra order lookup whenever OrderId is above
                    // zero.
                    return new
                    {
                        table_id = tableModel.DiningTableId,
                        table_serial = tableModel.TableName,
                        table_no = tableModel.TableSerial,
                        is_virtual_table = tableModel.IsVirtualTable ? 1 : 0,
                        table_type_id = tableModel.DiningTableTypeId,
                        floor_id = tableModel.FloorSettingId,
                        table_default_people_num = tableModel.TablePeopleNum,
                        table_service_fee = tableModel.TypeFeeStr,
                        table_status = (int)tableModel.DiningTableStatus,
                        people_num = (tableModel.DiningTableStatus != DiningTableStatusType.Reservation ? tableModel.PeopleNum : (tableModel.BookOrder == null ? tableModel.PeopleNum : tableModel.BookOrder.PeopleNum)),
                        order_id = tableModel.OrderId.ToString(),
                        order_serial = tableModel.ConsumptionId.ToString(),
                        group_serial = tableModel.GroupSerial,
                        table_group_name = (tableModel.GroupSerial > 0 ? "团" + tableModel.GroupSerial.ToString() : string.Empty),
                        order_amount = tableModel.OrderAmount,
                        is_main_table = tableModel.IsMainTable ? 1 : 0,
                        book_status = (tableModel.DiningTableStatus != DiningTableStatusType.Reservation ? 0 : (tableModel.BookOrder == null ? 0 : 1)),
                        book_arrive_time = (tableModel.DiningTableStatus != DiningTableStatusType.Reservation ? string.Empty : (tableModel.BookOrder == null ? string.Empty : TryConvertUtil.HoursMinuts(tableModel.BookOrder.ArriveTime))),
                        waiter_name = UserBiz.Instance.GetLoginNameById(tableModel.Waiter),
                        business_timespan_id = (tableModel.OrderId > 0 ? OrderBiz.Instance.GetOrder(tableModel.OrderId).BusinessTimespanId : 0),
                        virtual_table_serial = tableModel.VirtualTableSerial,
                        waiter_id = tableModel.Waiter
                    };
                }
            }
            return null;
        }

        public object FindFloors()
        {
            List<FloorSettingInfo> floors = FloorBiz.Instance.FindFloorList();
            // When the device has floor bindings, only those floors are returned; a null or empty
            // binding list leaves every floor in the result.
            List<int> listFloorIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request), 2, PadApiHelper.GetRegisterTerminalType(_request));//暂时默认手出pos.2
            if (listFloorIds != null && listFloorIds.Count > 0)
            {
                floors = floors.FindAll(l => listFloorIds.Contains(l.FloorSettingId));
            }
            // Sorting by SortIndex happens after filtering, so the device's floors keep the
            // back-office display order.
            floors = floors.OrderBy(x => x.SortIndex).ToList();

            List<object> list = new List<object>();
            floors.ForEach(o => list.Add(new { floor_id = o.FloorSettingId, floor_name = o.FloorName }));
            return list;
        }

        /// <summary>
        /// ！！！！！！！以下都是台位监控的~~！！！！！！！！！
        /// </summary>
        /// <returns></returns>
        private int GetSelfHelpTableIdByDevice()
        {
            // Returns a table id only when exactly one table is bound to the device; zero bindings
            // or several bindings both give 0, which callers treat as no self-help table.
            IList<int> listTableId = GetBindTableIdsByDevice();
            if (listTableId.Count == 1)
            {
                return listTableId[0];
            }
            return 0;
        }

        public object GetDiningTablesStatus(GetDiningTablesQueryModel query)
        {
            DateTime now = RMSDateTime.Now;
            // Unlike GetSelfHelpTable, the result here covers every table that passes the query
            // filters, and a reserved table with a booking reports PeopleNum 0 and fills
            // BookDetail instead.
            return new
            {
                table_list = GetDiningTableList(query).Select(o =>
                {
                    ReservationOrder bookModel = null;
                    // A booking is used only when the table is also in Reservation status; a
                    // BookOrder on a table in any other status is ignored, and BookDetail stays
                    // null.
                    if (o.BookOrder != null && o.DiningTableStatus == DiningTableStatusType.Reservation)
                    {
                        bookModel = o.BookOrder;
                    }
                    return new ApiDiningTableViewModel.DiningTableStatus
                    {
                        TableId = o.DiningTableId,
                        TableStatus = (int)o.DiningTableStatus,
                        PeopleNum = (o.DiningTableStatus != DiningTableStatusType.Reservation ? o.PeopleNum : (bookModel == null ? o.PeopleNum : 0)),
                        DiningOrderId = o.OrderId.ToString(),
                        ConsumptionId = o.ConsumptionId.ToString(),
                        GroupSerial = o.GroupSerial,
                        GroupName = (o.GroupSerial > 0 ? "团" + o.GroupSerial.ToString() : string.Empty),
                        OrderAmount = o.OrderAmount,
                        IsMainTable = o.IsMainTable ? 1 : 0,
                        BookDetail = (bookModel == null ? null : new ApiDiningTableViewModel.BookInfo
                        {
                            BookSerail = bookModel.BookSerial,
                            BookUser = bookModel.CustomerName,
                            BookMobile = bookModel.CustomerPhone,
                            BookArriveTime = bookModel.ArriveTime.ToString("HH:mm"),
                            BookCancelTime = bookModel.CancelTime.ToString("HH:mm")
                        }),
                        WaiterName = UserBiz.Instance.GetLoginNameById(o.Waiter),
                        BusinessTimespanId = (o.OrderId > 0 ? OrderBiz.Instance.GetOrder(o.OrderId).BusinessTimespanId : 0),
                        VirtualTableSerial = o.VirtualTableSerial,
                        Waiter = o.Waiter,
                        TableName = o.TableName,
                        FloorSettingId = o.FloorSettingId,
                        TableSerial = o.TableSerial
                    };
                }).ToList()
            };
        }

        public object GetDiningTablesBasic()
        {
            List<FloorSettingInfo> floorList = new List<FloorSettingInfo>();
            List<DiningTableTypeInfo> tableTypeList = new List<DiningTableTypeInfo>();

            // Floors come back sorted by name and table types by type name, so both lists in the
            // response are alphabetical.
            GetDiningTablesFloorAndTypeList(out floorList, out tableTypeList);

            List<DiningTableInfo> tables = TableBiz.Instance.FindDiningTableList();

            return new
            {
                floor_list = floorList.Select(o => new ApiDiningTableViewModel.Floor
                {
                    FloorId = o.FloorSettingId,
                    FloorName = o.FloorName
                }).ToList(),
                table_types = tableTypeList.Select(o => new ApiDiningTableViewModel.DiningTableType
                {
                    DiningTableTypeId = o.DiningTableTypeId,
                    DiningTableTypeName = o.TypeName
                }).ToList(),
                table_list = tables.FindAll(o => tableTypeList.Exists(t => t.DiningTableTypeId == o.DiningTableTypeId)).Select(o => new
                {
                    table_id = o.DiningTableId,
                    table_serial = o.TableName,
                    table_no = o.TableSerial,
                    table_type_id = o.DiningTableTypeId,
                    floor_id = o.FloorId,
                    table_default_people_num = o.TablePeopleNum,
                    table_service_fee = GetTypeFeeStr(tableTypeList.Find(d => d.DiningTableTypeId == o.DiningTableTypeId))
                }).ToList()
            };
        }

        public List<ApiDiningOrderIdViewModel> OpenTable(OpenTableQueryModel query, List<int> tableIdList)
        {
            // In auto mode the business timespan and people count are taken from the server clock
            // and the device's bound table rather than from the query; the table ids still come
            // from tableIdList.
            if (query.IsAuto == 1)
            {
                //获取当前市别
                BusinessTimespanInfo timespan = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(RMSDateTime.Now);
                if (timespan == null)
                {
                    throw new BusinessException("未定义市别时间，请在后台确认当前市别");
                }

                query.BusinessTimespanId = timespan.BusinessTimespanId;
                int selfHelpTableId = GetSelfHelpTableIdByDevice();
                if (selfHelpTableId == 0)
                {
                    throw new BusinessException("当前设备不存在绑定餐台，请在后台设置");
                }

                DiningTableViewModel table = OrderBiz.Instance.FindDiningTable(selfHelpTableId, 0);
                if (table != null)
                {
                    // If the bound table is not found, PeopleNum keeps whatever the query sent.
                    query.PeopleNum = table.TablePeopleNum;
                }
            }

            // Checked for both modes, so a manual request must name an existing timespan greater
            // than zero.
            if (query.BusinessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }
            if (BusinessTimeSpanBiz.Instance.GetBusinessTimespan(query.BusinessTimespanId) == null)
            {
                throw new BusinessException("所选的市别不存在!");
            }

            if (tableIdList == null || tableIdList.Count == 0)
            {
                throw new BusinessException("请选择餐台!");
            }

            // The waiter is looked up from the logged-in user id, so the order records the
            // operator as its waiter.
            StaffInfo waiter = StaffBiz.Instance.GetStaffById(query.LoginUserId);

            AddOrderDTO detail = new AddOrderDTO()
            {
                diningTableIds = tableIdList,
                peopleNum = query.PeopleNum,
                diningRemark = query.Remark,
                waiter = waiter,
                businessTimespanId = query.BusinessTimespanId,
                authorizer = PadApiHelper.GetOperateAuthorizer(_request),
                tableCardNo = string.Empty,
            };

            List<ApiDiningOrderIdViewModel> resultList = new List<ApiDiningOrderIdViewModel>();

            //开台
            if (tableIdList.Count == 1)
            {
                long orderId = ConsumptionOrder.AddOrderBySingle(detail, true);
                resultList.Add(new ApiDiningOrderIdViewModel
                {
                    TableId = tableIdList[0],
                    DiningOrderId = orderId.ToString()
                });
            }
            else
            {
                List<long> listOrderId = ConsumptionOrder.AddOrderByGroup(detail, tableIdList[0], true);
                // Order ids are paired with table ids by position, so AddOrderByGroup must return
                // them in the same order as tableIdList; with ids 5, 8 and 9, the first order id
                // goes to table 5.
                for (int i = 0; i < listOrderId.Count; i++)
                {
                    resultList.Add(new ApiDiningOrderIdViewModel
                    {
                        TableId = tableIdList[i],
                        DiningOrderId = listOrderId[i].ToString()
                    });
                }
            }

            return resultList;
        }

        /// <summary>
        /// 前台服务-->zwcs-->写入打印任务-->print service
        /// </summary>
        /// <param name="query"></param>
        public void SwapTable(SwapTableQueryModel query)
        {
            ConsumptionOrder order = new ConsumptionOrder(query.OriginalOrderId);
            // IsPrint 1 asks for printing; any other value turns it off.
            order.SwapTable(query.AimTableId, (query.IsPrint == 1), 0, false);
        }

        /// <summary>
        /// 前台服务-->zwcs-->写入打印任务-->print service
        /// </summary>
        /// <param name="query"></param>
        public void MergeTable(MergeTableQueryModel query)
        {
            DiningOrderInfo mainOrder = OrderBiz.Instance.GetOrder(query.MainOrderId);
            // The main order must exist and its whole bill must pass the lock check before any
            // order id is parsed.
            if (mainOrder == null)
            {
                throw new BusinessException("主单不存在");
            }
            CheckTableLocked(mainOrder.WholeBillId);//校验是否锁台
            List<long> mergeOrderIdList = new List<long>();
            if (!string.IsNullOrWhiteSpace(query.MergeOrderIds))
            {
                // Ids are comma separated and empty entries are skipped, so "12,,15" yields orders
                // 12 and 15; every order is loaded and lock-checked first, so one missing or
                // locked order stops the call before anything is merged.
                foreach (var item in query.MergeOrderIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DiningOrderInfo tmpOrder = OrderBiz.Instance.GetOrder(TryConvertUtil.ToLong(item));
                    if (tmpOrder == null)
                    {
                        throw new BusinessException("要合并的订单不存在");
                    }
                    mergeOrderIdList.Add(tmpOrder.OrderId);
                    CheckTableLocked(tmpOrder.WholeBillId);//校验是否锁台
                }
            }
            List<long> cancelMergeOrderIdList = new List<long>();
            if (!string.IsNullOrWhiteSpace(query.CancelMergeOrderIds))
            {
                // Cancel-merge ids go through the same parse, existence and lock checks as the
                // merge ids, and both lists go to one merge call on the main order.
                foreach (var item in query.CancelMergeOrderIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DiningOrderInfo tmpOrder = OrderBiz.Instance.GetOrder(TryConvertUtil.ToLong(item));
                    if (tmpOrder == null)
                    {
                        throw new BusinessException("要合并的订单不存在");
                    }
                    cancelMergeOrderIdList.Add(tmpOrder.OrderId);
                    CheckTableLocked(tmpOrder.WholeBillId);//校验是否锁台
                }
            }
            ConsumptionOrder order = new ConsumptionOrder(query.MainOrderId, false);
            order.MergeTableOrCancelMergeTable(mergeOrderIdList, cancelMergeOrderIdList);
        }

        /// <summary>
        /// 前台服务-->zwcs-->写入打印任务-->print service
        /// </summary>
        /// <param name="query"></param>
        public void CutTable(CutTableQueryModel query)
        {
            if (query.BusinessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }

            // The order is resolved from the table id rather than from an order id, so the table's
            // current order becomes the one that is shared.
            ConsumptionOrder order = ConsumptionOrder.CreateByTableId(query.DiningTableId, false, true);//是否允许搭的事预台
                                                                                                        /*
                                                                                                         * 原先是只允许搭匹"占用状态的台"
                                                                                                         * 新需求：允许搭匹"预结状态的台"
                                                                                                         */
            if (order == null)
            {
                throw new BusinessException("没有找到餐台");
            }
            // Tables in any state other than occupied or pre-billed are rejected before
            // CuttingTable runs.
            if (!order.IsTakeUpOrPreBill)
            {
                throw new BusinessException("只有“占用”或“预结”状态的餐台才能搭台");
            }
            // PeopleNum is the count for the new diners who share the table, recorded under the
            // given timespan.
            order.CuttingTable(query.PeopleNum, query.BusinessTimespanId, true);
        }

        /// <summary>
        /// 前台服务-->zwcs-->写入打印任务-->print service
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public string AddTable(AddTableQueryModel query)
        {
            if (query.BusinessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }
            // Tables are added to the main order's bill, so that order must exist and its bill
            // must pass the lock check.
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(query.MainOrderId);
            if (order == null)
            {
                throw new BusinessException("主单不存在");
            }
            CheckTableLocked(order.WholeBillId);//校验是否锁台
            List<int> tableIdList = new List<int>();
            CommonUtil.ResolveCommaSeparatedList(query.DiningTableIds).ForEach(t => tableIdList.Add(TryConvertUtil.ToInt(t)));
            // Ids that convert to zero or below are dropped, so "5,0,7" adds tables 5 and 7.
            tableIdList.RemoveAll(t => t <= 0);
            ConsumptionOrder mainOrder = new ConsumptionOrder(query.MainOrderId, false);
            List<long> addOrderIds = mainOrder.AddOrderByAddMoreTable(tableIdList, query.PeopleNum, query.BusinessTimespanId);
            // The new order ids are returned as one comma-separated string, for example "301,302",
            // or an empty string when none were created.
            return string.Join(",", addOrderIds.Select(t => t.ToString()));
        }

        /// <summary>
        /// 前台服务-->zwcs-->写入打印任务-->print service
        /// </summary>
        /// <param name="query"></param>
        public void CleanUpTable(TableIdQueryModel query)
        {
            ConsumptionOrder.ClearUpTable(query.TableId, query.OrderId);
        }

        /// <summary>
        /// 前台服务-->zwcs-->写入打印任务-->print service
        /// 仅写入前台呼台表而已~
        /// </summary>
        /// <param name="query"></param>
        public void DiningTableCall(TableIdQueryModel query)
        {
            // The call is only stored as an unprocessed record (IsProcessed 0) tagged with the
            // calling device's id; nothing here notifies anyone.
            TableCallInfo entity = new TableCallInfo();
            entity.TableId = query.TableId;
            entity.OrderId = query.OrderId;
            entity.TerminalMac = PadApiHelper.GetClientDeviceId(_request);
            entity.IsProcessed = 0;
            BasicDataBiz.Instance.CreateTableCall(entity);
        }

        public void CancelTable(long orderId)
        {
            // The ConsumptionOrder is built before the order is checked, so the existence and lock
            // checks below run before CancelTable, not before loading.
            ConsumptionOrder order = new ConsumptionOrder(orderId);
            DiningOrderInfo mainOrder = OrderBiz.Instance.GetOrder(orderId);
            if (mainOrder == null)
            {
                throw new BusinessException("主单不存在");
            }
            CheckTableLocked(mainOrder.WholeBillId);//校验是否锁台
            order.CancelTable();
        }

        public ApiTableBookingsViewModel GetTableBookingList(DiningTableIdQueryModel query)
        {
            return new ApiTableBookingsViewModel();
        }

        public ApiBookedDiningOrderViewModel OpenBookedTable(OpenBookedTableQueryModel query)
        {
            return new ApiBookedDiningOrderViewModel();
        }

        /// <summary>
        /// 获取预订单条目
        /// </summary>
        public IList<ApiBookDetailModel> GetBookOrderDetailList(bool isOnlineOrder, string bookOrderId, bool isOpenBookedTable, bool fetchNew)
        {
            return null;
        }

        public void ModifyTableHeader(ModifyTableHeaderQueryModel query)
        {
            if (query.BusinessTimespanId <= 0)
            {
                throw new BusinessException("请选择市别!");
            }
            ConsumptionOrder order = new ConsumptionOrder(query.OrderId);
            // The lock check reads the whole bill id from the order that was already loaded
            // instead of querying OrderBiz again.
            CheckTableLocked(order.EnterOrder.Order.WholeBillId);//校验是否锁台
            BusinessTimeSpanBiz.Instance.FindBusinessTimespanById(query.BusinessTimespanId);
            ModifyTableDTO detail = new ModifyTableDTO
            {
                orderId = query.OrderId,
                peopleNum = query.PeopleNum,
                userId = query.WaiterId,
                businessTimeId = query.BusinessTimespanId,
                diningRemark = query.DiningRemark
            };
            // People count, waiter, timespan and remark are all sent together, so each one must
            // carry its intended value, not only the field being changed.
            order.ModifyDiningTableHeader(detail);
        }

        public List<TimeChargeOfferInfo> GetTableSelectTimeChargeOffers(TableTimeChargeOffersQueryModel param)
        {
            // Null is returned when the table or its type is missing, or when the type is not
            // billed by time; callers must handle null as well as an empty list.
            List<TimeChargeOfferInfo> result = null;
            DiningTableInfo tableInfo = TableBiz.Instance.GetDiningTableById((int)param.TableId);
            if (tableInfo == null)
            {
                return result;
            }
            DiningTableTypeInfo tableType = TableTypeBiz.Instance.FindDiningTableTypeById(tableInfo.DiningTableTypeId);
            if (tableType == null)
            {
                return result;
            }
            if (tableType != null && tableType.TimeChargeType != (int)TimeChargeTypeEnumeration.TimeBilling)
            {
                return result;
            }
            // Starts from every time-charge offer and narrows it only when the table type lists
            // offer ids.
            result = TimeChargeOfferBiz.Instance.FindTimeChargeOfferList();
            if (!string.IsNullOrWhiteSpace(tableType.TimeChargeOfferId))
            {
                // The type stores offer ids as a comma-separated string; "3,5" keeps only offers 3
                // and 5.
                List<int> offerIdList = tableType.TimeChargeOfferId.Split(',').Select(m => TryConvertUtil.ToInt(m)).ToList();
                if (offerIdList != null && offerIdList.Count > 0)
                {
                    result = result.FindAll(m => offerIdList.Contains(m.TimeChargeOfferId));
                }
            }
            return result;
        }

        #region 工具方法
        /// <summary>
        /// 获取台区与台类型
        /// </summary>
        private void GetDiningTablesFloorAndTypeList(out List<FloorSettingInfo> floorList,
            out List<DiningTableTypeInfo> tableTypeList)
        {
            floorList = FloorBiz.Instance.FindFloorList();
            // Floors are ordered by name here, unlike FindFloors, which orders them by SortIndex.
            floorList = floorList.OrderBy(o => o.FloorName).ToList();
            tableTypeList = TableTypeBiz.Instance.FindDiningTableTypeList();
            // Sorts in place by type name with string.CompareTo; a type with a null TypeName on
            // the left side of a comparison throws NullReferenceException.
            tableTypeList.Sort((x, y) => x.TypeName.CompareTo(y.TypeName));
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        private List<DiningTableViewModel> GetDiningTableList(GetDiningTablesQueryModel query)
        {
            // Every table is loaded first and then filtered in memory, so each call reads the full
            // table list.
            List<DiningTableViewModel> listTable = OrderBiz.Instance.FindDiningTableList();
            List<string> listTableStatus = new List<string>();//台位状态
            if (!string.IsNullOrWhiteSpace(query.TableStatus))
            {
                // Status codes arrive as comma-separated text and are kept as strings, not parsed
                // to numbers.
                listTableStatus = query.TableStatus.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            //筛选条件
            if (query.FloorId > 0)
            {
                listTable = listTable.FindAll(o => o.FloorSettingId == query.FloorId);
            }
            if (query.DiningTableTypeId > 0)
            {
                listTable = listTable.FindAll(o => o.DiningTableTypeId == query.DiningTableTypeId);
            }
            if (query.TableId > 0)
            {
                listTable = listTable.FindAll(o => o.DiningTableId == query.TableId);
            }
            // No status filter, or a "0" anywhere in the list, means all statuses, so "0,2"
            // returns the same tables as an empty filter.
            if (listTableStatus.Count == 0 || listTableStatus.Contains("0"))
            {
                return listTable;
            }
            //如果存在预订状态的话，台位表里不存在该状态，整个全部取出来，再进行筛选餐台状态
            if (listTableStatus.Contains("99"))
            {
                listTableStatus.Remove("99");
                listTable = listTable.FindAll(o => o.BookOrder != null);
            }
            if (listTableStatus.Count > 0)
            {
                // Status codes are compared as text against each table's numeric status converted
                // to a string.
                listTable = listTable.FindAll(o => listTableStatus.Exists(t => t.Contains(((int)o.DiningTableStatus).ToString())));
            }
            //返回
            return listTable;
        }

        private string GetTypeFeeStr(DiningTableTypeInfo tableType)
        {
            string feeStr = string.Empty;

            //服务费计算方式
            bool isFeeBeforeDiscount = new OrderDishConfigKeyValueCollect()["SERVICE_FEE_WAY"].Equals("1");

            switch ((TableTypeFeeCalculateType)tableType.TypeFeeCalculateType)
            {
                // Fixed fees and per-person fees are rounded to two decimals and given a unit
                // suffix.
                case TableTypeFeeCalculateType.Const:
                    feeStr = Math.Round(tableType.TypeFee, 2) + "元";
                    break;

                case TableTypeFeeCalculateType.PerPerson:
                    feeStr = Math.Round(tableType.TypeFee, 2) + "元/人";
                    break;

                case TableTypeFeeCalculateType.Rate:
                    // Rates are rounded to whole numbers: a TypeFee of 10 with SERVICE_FEE_WAY "1"
                    // becomes "折前,10 %", and "折后,10 %" otherwise.
                    feeStr = Math.Round(tableType.TypeFee, 0) + " %";
                    if (isFeeBeforeDiscount)
                    {
                        feeStr = "折前," + feeStr;
                    }
                    else
                    {
                        feeStr = "折后," + feeStr;
                    }
                    break;
            }

            // Calculation types not handled by the switch return an empty string.
            return feeStr;
        }

        public void CancelMemberCoupon(long orderId)
        {
            // The settlement is loaded from the ROM data source for this order before its member
            // discounts and coupons are removed.
            ConsumptionSettle settleService = new ConsumptionSettle(orderId, LoadROMDataType.FromROM, "");
            settleService.CancelMemberPreferential(true);
        }
        #endregion
    }
}
