/*
 * Exposes restaurant business operations through one shared service instance, mostly by handing
 * calls to singleton business objects. The shift-handover and daily-report methods first build a
 * data source from local records. They can then merge in figures fetched through the ROM
 * settlement proxy, using an adapter that wraps that same data source. Only after that do they
 * total the cash lists, so the sums include the merged data. Other methods check dish-return
 * permission and time limits, look up packages and multi-dish mappings, order a dish as the
 * current staff member, and toggle free tea across a set of orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.ROM;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using Evt.Framework.Common;
using System.Data.SqlClient;
using RabbitMQ.Client;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 系统业务服务类
    /// </summary>
    public partial class BusinessService : BaseService
    {
        #region 属性
        /// <summary>
        /// 唯一实例化对象
        /// </summary>
        private static BusinessService _instance;

        /// <summary>
        /// 获取唯一实例化对象
        /// </summary>
        public static BusinessService Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists.
                // The inner check under _syncObject stops two threads that both saw null from each
                // building an instance.
                if (_instance == null)
                {
                    lock (_syncObject)
                    {
                        if (_instance == null)
                            _instance = new BusinessService();
                    }
                }

                return _instance;
            }
        }
        #endregion

        public List<PackageView> FindPackages(PackageCondition condition, bool isSimple)
        {
            return DishPackageBiz.Instance.FindPackageList(condition, isSimple);
        }

        /// <summary>
        /// 查询多做子菜
        /// </summary>
        public List<DishMultiMappingInfo> FindDishMultiMapping(int dishId, int practiceId)
        {
            // The whole multi-dish list is loaded and filtered in memory. practiceId is matched
            // against MainDishPortionsId, and no match gives an empty list.
            var multiDishs = DishMultiBiz.Instance.FindMultiDishList();
            return multiDishs.FindAll(
                 o => o.MainDishId == dishId && o.MainDishPortionsId == practiceId);
        }



        /// <summary>
        /// 获取换班信息（交班、交接班）
        /// </summary>
        /// <param name="businessDate">营业日期</param>
        /// <param name="type">交班类型</param>
        /// <param name="userId">操作员ID</param>
        /// <param name="computerId">收银机ID</param>
        /// <param name="isFindOnlineData">是否获取ROM在线数据</param>
        /// <param name="printBillId">要打印的单据ID</param>
        /// <returns></returns>
        public SettlementShiftDataSource GetReplaceShiftModel(DateTime businessDate, ShiftExchangeType type, int userId, int computerId, bool isFindOnlineData, long printBillId, bool mergeOtherOperator)
        {
            SettlementShiftDataSource ds = ShiftExchangeBiz.Instance.GetReplaceShiftModel(businessDate, type, userId, computerId, printBillId);
            // ROM figures are merged into ds before totalling. settlementId 0 is passed because
            // this overload selects by business date.
            if (isFindOnlineData)
            {
                FillShiftOnLineData(0, businessDate, type, userId, computerId, mergeOtherOperator, ds);
            }

            // Totals run after the optional merge, so any ROM figures added above are counted.
            ds.SumCashList(true);

            return ds;
        }

        private static void FillShiftOnLineData(long settlementId, DateTime? businessDate, ShiftExchangeType type,
                                                int userId, int computerId, bool mergeOtherOperator,
            SettlementShiftDataSource ds)
        {
            // The query always carries DateTime.MinValue as BusinessDate. Selection rests on
            // SettlementId plus the per-type fields set below.
            ShiftQueryPModel query = new ShiftQueryPModel();
            query.SettlementId = settlementId;
            query.BusinessDate = DateTime.MinValue;

            // Each case wraps the caller's ds in a SettlementShiftDataAdapter, so the proxy fills
            // ds in place. A shift type with no case here fetches nothing and leaves ds as the
            // local query built it.
            switch (type)
            {
                case ShiftExchangeType.Operator:
                    query.UserId = userId;
                    query.MergeOtherOperator = mergeOtherOperator;
                    ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(query, new SettlementShiftDataAdapter(ds));
                    break;
                // A point-in-time handover sets no user or terminal filter, so SettlementId is the
                // only field narrowing this query.
                case ShiftExchangeType.PointInTime:

                    ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(query, new SettlementShiftDataAdapter(ds));
                    break;
                case ShiftExchangeType.Computer:
                    query.TerminalId = computerId;
                    ROMSettlementShiftProxy.Instance.FillShiftDataFromROM(query, new SettlementShiftDataAdapter(ds));
                    break;
            }
        }


        /// <summary>
        /// 获取换班信息（交班、交接班）
        /// </summary>
        /// <param name="settlementId">结账流水ID</param>
        /// <param name="type">交班类型</param>
        /// <param name="userId">操作员ID</param>
        /// <param name="computerId">收银机ID</param>
        /// <param name="isFindOnlineData">是否获取ROM在线数据</param>
        /// <param name="printBillId">要打印的单据ID</param>
        /// <returns></returns>
        public SettlementShiftDataSource GetReplaceShiftModel(long settlementId, ShiftExchangeType type, int userId, int computerId, bool isFindOnlineData, long printBillId, bool mergeOtherOperator)
        {
            SettlementShiftDataSource ds = ShiftExchangeBiz.Instance.GetReplaceShiftModel(settlementId, type, userId, computerId, printBillId);
            if (isFindOnlineData)
            {
                // Here the settlement ID, not a date, drives the ROM query.
                FillShiftOnLineData(settlementId, null, type, userId, computerId, mergeOtherOperator, ds);
            }

            ds.SumCashList(true);

            return ds;
        }

        public DailySummaryDataSource GetDailyReportModel(DateTime beginDate, DateTime endDate, int businessTimespanId,
                                                    int floorId, bool throwError,
                                                    SaleReportDishQueryType saleReportDishQueryType, out bool isRomOk)
        {
            isRomOk = true;
            if (beginDate > endDate)
            {
                throw new MessageException("开始日期不能大于结束日期");
            }
            // Example: Jan 1 00:00 to Feb 1 00:00 is exactly 31.0 days and passes. Any later end
            // time gives more than 31 and is rejected.
            if ((endDate - beginDate).TotalDays > 31)
            {
                throw new MessageException("最多只能查询一个月（31天）的数据");
            }

            bool isDataManageReport = false;
            List<long> ConsumtionFlowIdList = null;

            DailySummaryDataSource ds = ShiftExchangeBiz.Instance.GetDailyReportModel(beginDate,
                                                                                endDate,
                                                                                businessTimespanId,
                                                                                floorId,
                                                                                saleReportDishQueryType,
                                                                                isDataManageReport,
                                                                                ConsumtionFlowIdList);

            // 0 means all business time spans. An ID that finds no time span yields a null name
            // through the ?. operator instead of throwing.
            ds.TimeSpanName = businessTimespanId == 0
                                  ? "全部"
                                  : BusinessTimeSpanBiz.Instance.GetBusinessTimespan(businessTimespanId)?.Name;
            var query = new ShiftQueryPModel
                {
                    BeginDate = beginDate,
                    EndDate = endDate,
                    SettlementId = -1, // 传-1，ROM按日结统计
                    BusinessTimespanId = businessTimespanId
                };
            // A ROM failure is reported through isRomOk. When throwError is false, the report is
            // still returned, holding only the locally built data.
            try
            {
                ROMSettlementShiftProxy.Instance.FillDailyReportDataFromROM(query, new DailyDataAdapter(ds));
            }
            catch (Exception ex)
            {
                isRomOk = false;
                if (throwError) throw ex;
            }



            // Totals are taken after the ROM fill attempt, so they cover whatever the adapter
            // managed to add.
            ds.SumCashList(false);

            // The display range drops time parts: both dates are formatted yyyy-MM-dd and joined
            // by 至.
            ds.DrpBusinessDay = beginDate.Date.ToString("yyyy-MM-dd") + "至" + endDate.Date.ToString("yyyy-MM-dd");

            return ds;
        }

        public OrderDishViewModel OrderOneDish(DishPriceModel model, DishUnitModel p, decimal dishNum)
        {
            // The order is recorded under the staff ID of the current service context user, cast
            // to int.
            return BusinessLogicBiz.OrderOneDish(model, p, dishNum, (int)ServiceContext.Current.User.StaffId);
        }

        /// <summary>
        /// 检查退菜权限
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="returnAmount">退菜余额</param>
        /// <param name="author"></param>
        /// <returns></returns>
        public CheckUserRightResultDTO CheckDishReturnRole(long orderId, decimal returnAmount, int author)
        {
            return OrderBiz.Instance.CheckDishReturnRole(orderId, returnAmount, author);
        }

        /// <summary>
        /// 检查退菜时间限制
        /// </summary>
        public void CheckReturnDishMinutesLimit(OrderDishInfo orderDish, int author)
        {
            RolePermissionLimitInfo limit = RoleBiz.Instance.FindRolePermissionLimitByLoginName(author);
            // A limit of zero or less means the role has no waiting period, so returns are allowed
            // at once.
            if (limit.ReturnDishMinutesLimit <= 0) return;

            // The return is allowed only once order time plus the limit is strictly earlier than
            // now. Example: with a 5-minute limit and an order at 10:00, a return at 10:03
            // compares 10:05 < 10:03, which is false, so it throws. At exactly 10:05 it also
            // throws.
            if (orderDish.OrderDate.AddMinutes(limit.ReturnDishMinutesLimit) < RMSDateTime.Now) return;

            throw new MessageException(string.Format("商品【{0}】下单未满{1}分钟，无法退菜", orderDish.DishName,
                                               limit.ReturnDishMinutesLimit));
        }



        /// <summary>
        /// 赠送免费茶位（目前只用于智能微餐厅下单扫码进入餐厅）
        /// </summary>
        public bool FreeTea(List<long> listOrders, MemberCardViewModel memberCard)
        {
            List<OrderDishViewModel> listDishes = new List<OrderDishViewModel>();
            listOrders.ForEach(o =>
            {
                listDishes.AddRange(GetOrderDishes(o, false));
            });

            // Candidates are tea dishes that are either not free or already presented as free, and
            // that still have a positive real quantity.
            var lstDishes = listDishes.FindAll(d => d.TeaType == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishTeaType.Tea
                                                     && (d.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.None || d.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.Present)
                                                     && d.RealDishNum > 0);

            if (!lstDishes.Any())
            {
                //没有要处理的，直接跳出去
                return true;
            }

            // This acts as a toggle. If every candidate is already free, all of them are
            // cancelled. Otherwise only the not-yet-free ones are made free, and those already
            // free stay free. Calling twice in a row therefore frees the tea and then cancels it.
            if (lstDishes.All(t => t.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.Present))
            {
                //假如上一次进来已经赠送了，就把免费的菜品设置成不免费
                lstDishes.ForEach(t => { CancelFreeDish(t.OrderDishId, true, t.DiningOrderId, memberCard); });
            }
            else
            {
                //没有被赠送的，设置成赠送
                var lstNotFree = lstDishes.FindAll(t => t.IsFreeDish == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.IsFreeDishType.None);
                lstNotFree.ForEach(t =>
                {
                    // The free quantity is the ordered amount minus returns, e.g. 3 ordered with 1
                    // returned gives 2, with QR ordering as the reason.
                    AddFreeDish(t.OrderDishId, t.DiningOrderId, true, t.DishNum - t.DishReturnCount, (int)FreeReason.QRorder,
                                (int)ServiceContext.Current.User.StaffId);
                });
            }


            // The last-update time is touched after either branch so the changed free status is
            // recorded.
            UserOrderDishDataBiz.Instance.UpdateLastUpdateTime();
            // Every path through this method returns true.
            return true;
        }

    }
}
