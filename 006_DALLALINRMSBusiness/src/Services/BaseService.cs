/*
 * Builds default POS records (orders, consumption bills, must-order items, deposit fees and
 * generic entities) and writes order and system operation logs, mostly as static helpers over the
 * shared DataCache, ShopConfig and ServiceContext. The order and consumption builders read the
 * current user and request terminal from ServiceContext, so that context must be filled, for
 * example by BuildServieContext, before they run. A snack order flows from CreateDefaultSnackOrder
 * through CreateDefaultOrder, and a consumption bill can then be copied from an order by
 * CreateDefaultConsumption. Each order log saved here is written twice through the caller's
 * SqlSugar client: once as an order operation log and once as a system operation log with its own
 * new Id.
 */
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Reflection;

namespace DALLALIN.RMS.Business.Services
{
    public partial class BaseService
    {
        /// <summary>
        /// Fills in a system-service identity only when the current context has no user: staff id 0
        /// and a terminal taken from the cached terminal list by this client's id. A context that
        /// already holds a user is left as it is, so repeated calls change nothing after the first.
        /// </summary>
        public static void BuildServieContext()
        {
            if (ServiceContext.Current == null || ServiceContext.Current.User == null)
            {
                ServiceContext.Current.User = new LoginInfo()
                {
                    StaffId = 0,
                    UserName = "系统服务",
                };
                // A match needs both this client's id and the SystemService terminal type. With no
                // match, DeviceId falls back to 0 and Name to an empty string.
                var device = DataCache.Instance.Terminals.FirstOrDefault(e => e.UniqueCode == SecurityUtil.ClientId && e.TerminalType == (int)TerminalType.SystemService);
                ServiceContext.Current.RequestTerminal = new DefaultRequestTerminal
                {
                    Code = SecurityUtil.ClientId,
                    DeviceId = device?.TerminalId ?? 0,
                    IP = "",
                    Name = device?.TerminalName ?? "",
                    TerminalType = TerminalType.SystemService
                };
            }
        }
        /// <summary>
        /// 创建默认消费单
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public static PosConsumptionInfo CreateDefaultConsumption(PosOrderInfo order)
        {
            // Copies identity, member card, banquet and cancel fields from the order. Id and
            // MainOrderId both take order.Id, so the bill shares the order's key. BusinessDate
            // comes from the cache's current business date, not from the order. Creator and
            // terminal come from ServiceContext, which must already hold a user and a request
            // terminal.
            var entity = new PosConsumptionInfo()
            {
                ShopCode = order.ShopCode,
                BrandId = order.BrandId,
                ShopName = order.ShopName,
                OrgId = order.OrgId,
                OrderType = order.OrderType,
                Id = order.Id,
                BusinessTimespanId = order.BusinessTimespanId,
                BusinessTimespanName = order.BusinessTimespanName,
                BusinessDate = DataCache.Instance.CurrentBusinessDate,
                ConsumptionStatus = order.OrderStatus,
                MainOrderId = order.Id,
                CreatedBy = ServiceContext.Current.User.StaffId,
                CreatedOn = RMSDateTime.Now,
                SyncStatus = (int)OrderSyncStatus.UnSyncToDB,
                StatusCode = (int)DataStatus.Normal,
                SerialNumber = "",
                TerminalId = ServiceContext.Current.RequestTerminal.DeviceId,
                OrderProperty = order.OrderProperty,
                OrderSource = order.OrderSource,
                CreatedName = ServiceContext.Current.User?.DisplayName ?? "",
                TerminalName = order.TerminalName,
                BeginTime = order.CreatedOn,
                ServiceFeeExtra = "",
                MemberId = order.MemberId,
                MemberMobile = order.MemberMobile,
                MemberName = order.MemberName,
                CardTypeName = order.CardTypeName,
                CardExtra = order.CardExtra,
                CardId = order.CardId,
                CardNo = order.CardNo,
                CardTypeId = order.CardTypeId,
                LevelId = order.LevelId,
                LevelName = order.LevelName,
                TableBanquetNum = order.TableBanquetNum,
                BanquetType = order.BanquetType,
                BanquetTypeName = order.BanquetTypeName,
                CancelReasonId = order.CancelReasonId,
                CancelReason = order.CancelReason,
                CancelExtra = order.CancelExtra,
                SnackBrand = order.SnackBrand,
                FlowNo = order.FlowNo,
                OpenInvoiceStaffName = "",
                ModifiedOn = RMSDateTime.Now,
                ChannelType = order.ChannelType,
                CreatePointTime = order.CreatePointTime,
                CheckoutPointTime = order.CheckoutPointTime,

            };
            // Every call stores one fresh GUID in "N" format (32 hex digits, no dashes) as the
            // coupon trade number and serializes it into BusinessExtra as JSON.
            var businesExtra = new ConsumptionBizExtraVModel()
            {
                CouponTradeNos = new List<string>() { Guid.NewGuid().ToString("N") },
            };
            entity.BusinessExtra = SystemJsonConvert.Serialize(businesExtra);
            return entity;
        }

        /// <summary>
        /// 零点销售开单
        /// </summary>
        /// <param name="deviceSn"></param>
        /// <param name="createdBy"></param>
        /// <returns></returns>
        public static PosOrderInfo CreateDefaultSnackOrder(string deviceSn, int createdBy = 0)
        {
            // A current business timespan is required. Outside all timespans the call throws
            // before anything is built.
            var businessTimespans = DataCache.Instance.GetCurrentBusinessTimespan();
            if (businessTimespans == null)
            {
                throw new MessageException("当前时间不在任何市别内");
            }
            // AuthId comes from the context user, while CreateBy comes from the parameter. With
            // the default of 0, CreateDefaultOrder records the fixed system-service creator name.
            var staffId = ServiceContext.Current.User.StaffId;

            // A snack order has no table (TableId 0, one person), so CreateDefaultOrder skips the
            // table and floor checks for it.
            var addOrderModel = new AddOrderVModel()
            {
                AuthId = staffId,
                BusinessTimespanId = businessTimespans.BusinessTimespanId,
                TableRemark = "",
                TableId = 0,
                PeopleNum = 1,
                TableCardNo = "",
                WaiterId = 0,
                CreateBy = createdBy,
                PropertyType = OrderPropertyType.Snack,
            };
            // OrderType is set only when a device serial is given, from that device's local
            // config: whole-order packing gives SnackEntireFood, otherwise Snack. With no serial,
            // the model's default OrderType stays.
            if (!deviceSn.IsNullOrWhiteSpace())
            {
                var localConfig = DataCache.Instance.GetLocalConfig(deviceSn);
                addOrderModel.OrderType = localConfig.IsEntireOrderPack ? OrderType.SnackEntireFood : OrderType.Snack;
            }

            // CreateDefaultOrder also reads the request terminal from ServiceContext and throws
            // when ShopConfig has no OrgId.
            var entity = CreateDefaultOrder(addOrderModel);
            // CreateDefaultOrder sets CreatePointTime to minutes since midnight, and the snack
            // order overwrites it with -1. WholeBillId and ConsumptionId point at the order's own
            // Id, which makes the order its own bill.
            entity.CreatePointTime = -1;
            entity.WholeBillId = entity.Id;
            entity.ConsumptionId = entity.Id;
            return entity;
        }


        public static PosOrderInfo CreateDefaultOrder(AddOrderVModel model)
        {
            // Table and floor are looked up and checked only for table orders, and a missing or
            // deleted table or floor throws. For other property types both stay null, giving ids
            // of 0 and empty names below.
            BiDiningTableInfo table = null;
            BiFloorInfo floor = null;
            if (model.PropertyType == OrderPropertyType.Table)
            {
                table = DataCache.Instance.GetTableById(model.TableId);
                if (table == null || table.StatusCode == (int)DataStatus.Deleted)
                {
                    throw new MessageException("桌台不存在！");
                }
                floor = DataCache.Instance.GetFloorById(table.FloorId);
                if (floor == null || floor.StatusCode == (int)DataStatus.Deleted)
                {
                    throw new MessageException("桌台消费区域不存在！");
                }
            }
            // Id is a new snowflake id. CreatePointTime is whole minutes since midnight; for
            // example, 14:30:45 gives 870.75, which is truncated to 870. Shop, brand and org come
            // from ShopConfig, and the terminal comes from the context's RequestTerminal. Member
            // fields default to 0 or empty strings without a card, and CardExtra is serialized
            // only when a card exists. For IsBanquet, only an explicit false gives FALSE; any
            // other value gives TRUE.
            var entity = new PosOrderInfo()
            {
                Id = SnowFlakeUtil.GetId(),
                TableId = table?.DiningTableId ?? 0,
                TableName = table?.TableName ?? "",
                DisplayTableName = table?.TableName ?? "",
                FloorId = table?.FloorId ?? 0,
                FloorName = floor?.FloorName ?? "",
                TableRemark = model.TableRemark ?? "",
                PeopleNum = model.PeopleNum,
                WaiterId = model.WaiterId,
                WaiterName = DataCache.Instance.GetStaffDisplayNameById(model.WaiterId),
                CreatedBy = model.CreateBy,
                CreatedName = model.CreateBy == 0 ? "系统服务" : DataCache.Instance.GetStaffDisplayNameById(model.CreateBy),
                CreatedOn = RMSDateTime.Now,
                BeginTime = RMSDateTime.Now,
                CreatePointTime = (int)RMSDateTime.Now.TimeOfDay.TotalMinutes,
                OrderSource = (int)model.OrderSource,
                BusinessTimespanId = model.BusinessTimespanId,
                BusinessTimespanName = DataCache.Instance.GetBusinessTimespanById(model.BusinessTimespanId)?.DisplayName ?? "",
                OrderProperty = (int)model.PropertyType,
                OrderType = (int)model.OrderType,
                TerminalId = ServiceContext.Current.RequestTerminal.DeviceId,
                TerminalName = ServiceContext.Current.RequestTerminal.Name,
                BrandId = ShopConfig.Instance.BrandId,
                ShopCode = ShopConfig.Instance.ShopCode,
                ShopName = ShopConfig.Instance.ShopName,
                OrgId = ShopConfig.Instance.OrgId,
                OrderStatus = (int)OrderStatus.Consuming,
                BusinessDate = DataCache.Instance.CurrentBusinessDate,
                StatusCode = (int)DataStatus.Normal,
                IsGroupMain = (int)CommonFlag.TRUE,
                TableCardNo = model.TableCardNo ?? "",
                IsClearTable = (int)CommonFlag.TRUE,
                MemberId = model?.MemberCard?.MemberId ?? 0,
                MemberMobile = model?.MemberCard?.Mobile ?? "",
                MemberName = model?.MemberCard?.MemberName ?? "",
                CardExtra = model?.MemberCard == null ? "" : ConsumptionLogic.SerializeMemberCard(model.MemberCard),
                CardId = model?.MemberCard?.CardId ?? 0,
                CardNo = model?.MemberCard?.CardFaceNo ?? "",
                CardTypeId = model?.MemberCard?.CardTypeId ?? 0,
                CardTypeName = model?.MemberCard?.CardTypeName ?? "",
                LevelId = model?.MemberCard?.LevelId ?? 0,
                LevelName = model?.MemberCard?.LevelName ?? "",
                TableBanquetNum = model.BanquetNum,
                IsBanquet = (model.IsBanquet != false) ? (int)CommonFlag.TRUE : (int)CommonFlag.FALSE,

                BanquetType = model.BanquetTypeId,
                BanquetTypeName = model.BanquetTypeName,
                CancelReason = "",
                CancelExtra = "",
                SnackBrand = "",
                FlowNo = "",
                OrderRemark = model.OrderRemark,
                ChannelType = (int)model.OrderSource.GetChannelByOrderSource(),
            };
            // The check runs after construction: an OrgId of 0 from ShopConfig aborts with an
            // exception, and the built entity is dropped.
            if (entity.OrgId == 0)
            {
                throw new MessageException("无法获取机构ID");
            }
            // The member login type and the card-password-checked flag are stored in the
            // BusinessExtra JSON only when a card is given. Without a card, BusinessExtra is left
            // as the initializer set it.
            if (model.MemberCard != null)
            {
                var bizExtra = entity.BusinessExtraVm ?? new OrderBusinessExtraVModel();
                bizExtra.MemberFrom = model.LoginType;
                bizExtra.HasCheckCardPwd = model.HasMemberChecked;
                entity.BusinessExtra = Newtonsoft.Json.JsonConvert.SerializeObject(bizExtra);
            }
            return entity;
        }


        /// <summary>
        /// 创建开台—必点菜数据
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="peopleNum"></param>
        /// <param name="mustOrderRule"></param>
        /// <returns></returns>
        public static Dictionary<MustOrderPlanVModel, List<OrderItemData>> CreateMustOrderItemForCreateOrder(long tableId, int peopleNum, int mustOrderRule)
        {
            // When tableId is 0 or less, or the table is unknown, long.MaxValue is passed as the
            // floor id for the plan lookup. Only plans whose rule equals mustOrderRule are kept.
            var table = tableId > 0 ? DataCache.Instance.GetTableById(tableId) : null;
            var plans = DataCache.Instance.GetCreateOrderMustOrderPlans(table?.FloorId ?? long.MaxValue, ChannelType.All).Where(e => e.MustOrderPlan.MustOrderRule == mustOrderRule).ToList();
            // Returns null when no plan matches, but an empty dictionary when plans match yet none
            // yields an item, so callers have to handle both results.
            if (!plans.IsNullOrEmpty())
            {
                Dictionary<MustOrderPlanVModel, List<OrderItemData>> mustDic = new Dictionary<MustOrderPlanVModel, List<OrderItemData>>();
                // Prices for all channels are fetched once for the table and reused for every plan
                // and detail.
                var dishPriceList = BusinessLogicBiz.FindDishPriceViewList(tableId, null, ChannelType.All);
                foreach (var p in plans)
                {
                    List<OrderItemData> items = new List<OrderItemData>();
                    foreach (var item in p.MustOrderPlanDetails)
                    {
                        // Only Dish details produce items. Details of any other type fall through
                        // the loop and add nothing.
                        if (item.DataType == (int)MustOrderPlanDetailType.Dish)
                        {
                            var dishPrice = dishPriceList.FirstOrDefault(e => e.Dish.DishId == item.DataId);
                            // The first price entry with the detail's DishId is used. Dishes
                            // missing from the price list and scale-weighed dishes are skipped,
                            // and so is a detail whose SpecId matches no spec of the dish.
                            if (dishPrice == null || dishPrice.Dish?.DishProperty == DishPropertyType.Scale)
                            {
                                continue;
                            }
                            var spec = dishPrice?.Specs?.FirstOrDefault(e => e.SpecId == item.SpecId);
                            if (spec != null)
                            {
                                // For MustOrderType 2, MustOrderTypeCount is used as it stands;
                                // any other type multiplies it by peopleNum. For example, a count
                                // of 2 with 4 people gives 8 for a per-person type and 2 for type
                                // 2.
                                var itemData = dishPrice.OrderOneDish(spec, p.MustOrderPlan.MustOrderType == 2 ? p.MustOrderPlan.MustOrderTypeCount : peopleNum * p.MustOrderPlan.MustOrderTypeCount);
                                itemData.IsMust = (int)CommonFlag.TRUE;
                                itemData.MustNumType = p.MustOrderPlan.MustOrderType;
                                // An ItemNum of zero or less, such as after peopleNum 0, is raised
                                // to 1. Under the FixQty rule it is then set to 0 regardless, so
                                // the raised value never survives there.
                                if (itemData.ItemNum <= 0)
                                {
                                    itemData.ItemNum = 1;
                                }

                                if (mustOrderRule == (int)MustOrderRule.FixQty)
                                {
                                    itemData.ItemNum = 0;
                                }
                                items.Add(itemData);
                            }
                            continue;
                        }

                    }
                    // Plans that yielded no usable items are left out of the dictionary.
                    if (!items.IsNullOrEmpty())
                    {
                        mustDic.Add(p, items);
                    }
                }
                return mustDic;
            }
            return null;
        }
        /// <summary>
        /// 开台押金
        /// </summary>
        /// <param name="peopleNum">人数</param>
        /// <param name="depositType">押金类型,1押金,2人数</param>
        /// <param name="depositAmount">押金金额</param>
        /// <returns></returns>
        public static OrderFeeData CreateDepositFee(int peopleNum, OrderData order, ConsumptionData consumption, int depositType, decimal depositAmount)
        {
            // Delegates to ModelHelper with a new snowflake id, the current time and the operator
            // from ServiceContext. With no context or user, the operator becomes id 0 with an
            // empty name. This overload works on the OrderData and ConsumptionData models and
            // returns an OrderFeeData.
            return ModelHelper.CreateDepositFee(peopleNum, order, consumption, depositType, depositAmount, SnowFlakeUtil.GetId(), ServiceContext.Current?.User?.StaffId ?? 0, ServiceContext.Current?.User?.DisplayName ?? "", RMSDateTime.Now);
        }
        /// <summary>
        /// 开台押金
        /// </summary>
        /// <param name="peopleNum">人数</param>
        /// <param name="depositType">押金类型,1押金,2人数</param>
        /// <param name="depositAmount">押金金额</param>
        /// <returns></returns>
        public static PosOrderFeeInfo CreateDepositFee(int peopleNum, PosOrderInfo order, PosConsumptionInfo consumption, int depositType, decimal depositAmount)
        {
            // Makes the same delegation as the overload above, but for PosOrderInfo and
            // PosConsumptionInfo entities, and returns a PosOrderFeeInfo.
            return ModelHelper.CreateDepositFee(peopleNum, order, consumption, depositType, depositAmount, SnowFlakeUtil.GetId(), ServiceContext.Current?.User?.StaffId ?? 0, ServiceContext.Current?.User?.DisplayName ?? "", RMSDateTime.Now);
        }


        #region 日志

        /// <summary>
        /// 操作日志-保存(一定要在 OrderAmount 数据保存相同事务)
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task SaveOrderOperationLog(SqlSugarClient db, OrderOperationLogParam param)
        {
            // The parameter is first turned into a log view model and then into the stored record,
            // through the two CreateOrderOperationLog overloads.
            var model = CreateOrderOperationLog(param);
            var log = CreateOrderOperationLog(model);
            var commonBusiness = new CommonBusiness(db);
            // The order log is inserted first. Its system-log copy, with its own Id, then goes in
            // through the same client, so both share whatever transaction db holds.
            await commonBusiness.CreateAsync(log);
            var logInfo = BaseService.ConvertOrderOperationLogInfoToSystemOperationLogInfo(log);
            commonBusiness.Create(logInfo);
        }

        /// <summary>
        /// Copies every shared field one to one. Only Id is newly generated, and a null
        /// GroupUniFlag becomes an empty string. LogLevel is not carried over to the system log.
        /// </summary>
        private static PosSystemOperationLogInfo ConvertOrderOperationLogInfoToSystemOperationLogInfo(PosOrderOperationLogInfo record)
        {
            return new PosSystemOperationLogInfo
            {
                AuthorizerId = record.AuthorizerId,
                AuthorizerName = record.AuthorizerName,
                BusinessDate = record.BusinessDate,
                Content = record.Content,
                CreatedOn = record.CreatedOn,
                ExtraJson = record.ExtraJson,
                Id = Common.SnowFlake.SnowFlakeUtil.GetId(), //获取一个新的 Id
                ModuleType = record.ModuleType,
                OperationTime = record.OperationTime,
                OperationType = record.OperationType,
                OperationTypeName = record.OperationTypeName,
                OperatorId = record.OperatorId,
                OperatorName = record.OperatorName,
                ConsumptionId = record.ConsumptionId,
                ConsumptionSerialNumber = record.ConsumptionSerialNumber,
                GroupUniFlag = record.GroupUniFlag ?? string.Empty,
                OrderId = record.OrderId,
                OrderItemId = record.OrderItemId,
                OrderSerialNumber = record.OrderSerialNumber,
                OrgId = record.OrgId,
                StatusCode = record.StatusCode,
                TerminalId = record.TerminalId,
                TerminalIp = record.TerminalIp,
                TerminalMac = record.TerminalMac,
                TerminalName = record.TerminalName,
                TerminalType = record.TerminalType,
                TerminalTypeName = record.TerminalTypeName,
            };
        }

        /// <summary>
        /// 操作日志-批量保存(一定要在 OrderAmount 数据保存相同事务)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="logs"></param>
        /// <returns></returns>
        public static async Task BatchSaveOrderOperationLog(SqlSugarClient db, List<OrderOperationLogVModel> logs)
        {
            // Each view model is converted in list order, so any conversion failure throws before
            // anything is inserted.
            var list = new List<PosOrderOperationLogInfo>();
            foreach (var log in logs)
            {
                list.Add(CreateOrderOperationLog(log));
            }

            var commonBusiness = new CommonBusiness(db);

            // The order logs are inserted in one call, then the converted system logs in a second
            // call, both on db.
            await commonBusiness.CreateAsync<PosOrderOperationLogInfo>(list);
            await commonBusiness.CreateAsync<PosSystemOperationLogInfo>(list.Select(BaseService.ConvertOrderOperationLogInfoToSystemOperationLogInfo).ToList());
        }


        /// <summary>
        /// OperationLogHelper must hold a log module with ID 0. log.OperationType must name a
        /// LogOperationType that maps to a known POS operation belonging to some function;
        /// otherwise a MessageException is thrown. Enum.Parse throws its own exception for a string
        /// that names no member.
        /// </summary>
        private static PosOrderOperationLogInfo CreateOrderOperationLog(OrderOperationLogVModel log)
        {
            var module = OperationLogHelper.LogModules.FirstOrDefault(e => e.ID == 0);
            if (module == null)
            {
                throw new MessageException("日志初始化失败");
            }
            var operationType = (LogOperationType)Enum.Parse(typeof(LogOperationType), log.OperationType);
            var operation = OperationLogHelper.ListPosOperations.FirstOrDefault(e => e.ID == (int)operationType);
            if (operation == null)
            {
                throw new MessageException("日志缺少[" + operationType.ToString() + "]模块");
            }
            // The owning function is the first one whose Operations list contains this operation's
            // id. That function's id, cast to LogFunctionType, gives the ModuleType name.
            var mymodule = OperationLogHelper.ListPosFunctions.FirstOrDefault(e => e.Operations.Exists(o => o.ID == operation.ID));
            if (mymodule == null)
            {
                throw new MessageException("日志缺少[" + operationType.ToString() + "]模块");
            }
            // OrgId comes from ShopConfig, not from the log. CreatedOn is the time of conversion,
            // while OperationTime keeps the caller's value. Null Content, serial numbers,
            // GroupUniFlag and ExtraJson become empty strings.
            var bizLog = new PosOrderOperationLogInfo
            {
                Id = SnowFlakeUtil.GetId(),
                OrgId = ShopConfig.Instance.OrgId,
                ModuleType = ((LogFunctionType)mymodule.ID).ToString(),
                OperationType = operationType.ToString(),
                OperationTypeName = EnumDescription.GetDescription(operationType),
                OperationTime = log.OperationTime,
                OperatorId = log.OperatorId,
                OperatorName = log.OperatorName,
                AuthorizerId = log.AuthorizerId,
                AuthorizerName = log.AuthorizerName,
                Content = log?.Content ?? "",
                LogLevel = log.LogLevel,
                ConsumptionId = log?.ConsumptionId ?? 0,
                ConsumptionSerialNumber = log?.ConsumptionSerialNumber ?? "",
                OrderId = log?.OrderId ?? 0,
                OrderSerialNumber = log?.OrderSerialNumber ?? "",
                OrderItemId = log?.OrderItemId ?? 0,
                GroupUniFlag = log?.GroupUniFlag ?? "",
                BusinessDate = log.BusinessDate,
                TerminalName = log.TerminalName,
                TerminalId = log.TerminalId,
                TerminalType = log.TerminalType,
                TerminalTypeName = log.TerminalTypeName,
                TerminalMac = log.TerminalMac,
                TerminalIp = log.TerminalIp,
                ExtraJson = log?.ExtraJson ?? "",
                StatusCode = (int)DataStatus.Normal,
                CreatedOn = RMSDateTime.Now,
            };
            return bizLog;
        }
        /// <summary>
        /// 添加系统日志(一定要在 OrderAmount 数据保存相同事务)
        /// </summary>
        /// <returns></returns>
        public static async Task AddSystemOperationLog(LogOperationType operationType, string content = "")
        {
            // Uses an OperationLogBusiness built without a client. The overload below passes the
            // caller's db to it instead.
            await new OperationLogBusiness().AddSystemOperationLog(operationType, content);
        }
        /// <summary>
        /// 添加系统日志(一定要在 OrderAmount 数据保存相同事务)
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public static async Task AddSystemOperationLog(SqlSugarClient db, LogOperationType operationType, string content = "")
        {
            // Passing the caller's db sends the system log through the same client as the order
            // data it belongs to.
            await new OperationLogBusiness(db).AddSystemOperationLog(operationType, content);
        }
        #endregion


        /// <summary>
        /// 获取默认的实体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected static async ValueTask<T> DefaultEntity<T>(long staffId = -1, long orgId = -1, SqlSugarClient db = null) where T : Model, new()
        {
            // Creates a new T and fills only its base columns from SqlSugar column metadata. All
            // other properties keep their default values.
            var entiy = new T();

            #region 初始化基础信息
            _ = new CommonBusiness();
            // When no db is given, a client is taken from a new CommonBusiness. Mapping info for T
            // is initialised on that client before its columns are read.
            db ??=  new CommonBusiness().GetDb();
            DbHelper.InitMappingInfo<T>(db);
            // A value of -1 means the argument was not given: staff id then comes from the context
            // user and org id from the context shop, so both must be set.
            if (staffId == -1)
            {
                staffId = ServiceContext.Current.User.StaffId;
            }
            if (orgId == -1)
            {
                orgId = ServiceContext.Current.Shop.OrgId;
            }
            var columns = db.EntityMaintenance.GetEntityInfo<T>().Columns;
            foreach (var item in columns)
            {
                // The branches are checked in order, with one match per column. A long primary key
                // gets a snowflake id. Columns named status_code, created_org, created_by,
                // created_on, modified_by and modified_on get Normal status, the org, the staff
                // and DateTime.Now. Matching is by database column name, so a column mapped under
                // any other name is left alone.
                if (item.IsPrimarykey && item.PropertyInfo.PropertyType == typeof(long))
                {
                    item.PropertyInfo.SetValue(entiy, SnowFlakeUtil.GetId());
                }
                else if (item.DbColumnName == "status_code")
                {
                    item.PropertyInfo.SetValue(entiy, (int)DataStatus.Normal);
                }
                else if (item.DbColumnName == "created_org")
                {
                    item.PropertyInfo.SetValue(entiy, orgId);
                }
                else if (item.DbColumnName == "created_by")
                {
                    item.PropertyInfo.SetValue(entiy, staffId);
                }
                else if (item.DbColumnName == "created_on")
                {
                    item.PropertyInfo.SetValue(entiy, DateTime.Now);
                }
                else if (item.DbColumnName == "modified_by")
                {
                    item.PropertyInfo.SetValue(entiy, staffId);
                }
                else if (item.DbColumnName == "modified_on")
                {
                    item.PropertyInfo.SetValue(entiy, DateTime.Now);
                }
            }
            #endregion
            // No awaited work happens in this method; the entity is simply wrapped in a completed
            // ValueTask.
            return await ValueTask.FromResult(entiy);
        }
        #region 校验

        /// <summary>
        /// 表达式为tue直接抛出异常
        /// </summary>
        /// <param name="isThrow"></param>
        /// <param name="msg"></param>
        /// <exception cref="MessageException"></exception>
        public static void ThrowExMsgIf(bool isThrow, string msg)
        {
            if (isThrow)
            {
                throw new MessageException(msg);
            }
        }


        #endregion
        /// <summary>
        /// 会员充值
        /// </summary>
        /// <returns></returns>
        public List<int> GetMemCardBusinessType()
        {
            // Each of these list methods builds a new list on every call, so a caller can change
            // the returned list without affecting other callers. The entries are BusinessType
            // values cast to int.
            return new List<int>
            {
                (int)BusinessType.OnlineMemCardRecharge,
                (int)BusinessType.MemCardRecharge,
                (int)BusinessType.CorrectMemCard,
                (int)BusinessType.MemCardForeverRecharge,
                (int)BusinessType.MemCardForeverBack,
                (int)BusinessType.MemCardRemainBack,
                (int)BusinessType.MemCardJFExchangePrice,
                (int)BusinessType.MemCardSend,
                (int)BusinessType.MemCardSendDelete,
                (int)BusinessType.MemCardChangeMobile,
                (int)BusinessType.MemCardLogOut,
                (int)BusinessType.MemCardBlockCard,
                (int)BusinessType.MemCardUnblockCard
            };
        }
        /// <summary>
        /// 礼品卡
        /// </summary>
        /// <returns></returns>
        public List<int> GetGiftCardBusinessType()
        {
            // Returns the four gift card business type codes.
            return new List<int>
            {
                (int)BusinessType.GiftCardMoneyForGift,
                (int)BusinessType.GiftCardMoneyExchangeActiveMemCard,
                (int)BusinessType.GiftCardActiveMemCardRemainMoneyExchangeGift,
                (int)BusinessType.GiftCardActiveMemCardRemainMoneyExchangeActiveGift
             };
        }
        /// <summary>
        /// 挂账 还款
        /// </summary>
        /// <returns></returns>
        public List<int> CreditRepaymentBusinessType()
        {
            // Returns a list holding only the order credit record code.
            return new List<int>
            {
                (int)BusinessType.OrderCreditRecord
            };
        }
        /// <summary>
        /// 押金
        /// </summary>
        /// <returns></returns>
        public List<int> DepositBusinessType()
        {
            // Returns a list holding only the table deposit code.
            return new List<int>
            {
                ((int)BusinessType.TableDeposit)
            };
        }
    }
}
