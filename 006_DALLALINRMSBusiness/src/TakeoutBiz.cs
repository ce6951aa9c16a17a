/*
 * Reads and writes takeout order data for the current shop through SQL text that is built with
 * string.Format and run by DbUtil.DataManager.IData. Most queries treat only rows with
 * status_code=1 as live. Reader methods load an online order with its takeout row, dishes and dish
 * request mappings, or return lists of online order ids in given takeout states. The FindTakeouts
 * overloads build filtered listings, and the paged one also adds totals and deliveryman names
 * taken from StaffBiz. SaveTakeout turns a ResponseTakeoutOrderData into one batch of REPLACE INTO
 * statements, and UpdateSendDishBySettle passes it the result of ROMTakeoutProxy.FinishTakeout.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Process-wide singleton: the constructor is private, so callers reach the one instance
    /// through Instance.
    /// </summary>
    public class TakeoutBiz : BaseBiz
    {
        /// <summary>
        /// Created lazily by Instance on first access and never replaced after that.
        /// </summary>
        private static TakeoutBiz _instance;
        public static TakeoutBiz Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating one.
                // The static lock object obj is declared further down and is ready before this
                // getter runs.
                if (_instance == null)
                    lock (obj)
                    {
                        if (_instance == null)
                            _instance = new TakeoutBiz();
                    }

                return _instance;
            }
        }

        /// <summary>
        /// Private so no second instance can be created outside Instance.
        /// </summary>
        private TakeoutBiz()
        {
        }
        /// <summary>
        /// 订单信息
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public void GetOnlineOrderInfo(int onlineOrderId, ref OlOnlineOrderInfo order, ref OlTakeoutInfo takeoutInfo)
        {
            // The takeout row is only looked up when the order exists and its ContentType is above
            // 1; otherwise takeoutInfo keeps whatever value the caller passed by ref.
            order = ReservationBiz.Instance.GetOnlineOrderInfo(onlineOrderId);
            if (order != null && order.ContentType > 1)
            {
                string cmdCollection = @"
SELECT * FROM `ol_takeout` WHERE  `ol_order_id` = '{0}' AND status_code=1;";

                cmdCollection = string.Format(cmdCollection, onlineOrderId);
                DataTable dtTakeOutInfo = DbUtil.DataManager.IData.ExecuteDataTable(cmdCollection, false);

                // This reads the first row when there is one. An order with no live takeout row
                // leaves takeoutInfo unset, while the overload below checks for exactly one
                // row.
                if (dtTakeOutInfo.Rows.Count > 0)
                    takeoutInfo = GetRepository<OlTakeoutInfo>(null).GetModel(dtTakeOutInfo.Rows[0]);
            }
        }
        /// <summary>
        /// 外卖单号
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public string GetTakeoutNoByOnlineOrderId(int onlineOrderId)
        {
            // ExecuteScalar takes the first column of the first row, so if several live takeout
            // rows share the order id, only one short_order_no comes back.
            string cmdCollection = string.Format("SELECT short_order_no FROM `ol_takeout` WHERE  `ol_order_id` = '{0}' AND status_code=1;", onlineOrderId);
            return TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar(cmdCollection));
        }

        /// <summary>
        /// 订单信息
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public void GetOnlineOrderInfo(int onlineOrderId,
            ref OlOnlineOrderInfo order, ref OlTakeoutInfo takeoutInfo,
            ref List<OlOnlineOrderDishInfo> dishes,
            ref List<OlOnlineOrderDishRequestMappingInfo> cookings)
        {
            // Same gate as the first overload, but the takeout row, dishes and cooking requests
            // come back in one round trip as three result sets.
            order = ReservationBiz.Instance.GetOnlineOrderInfo(onlineOrderId);
            if (order != null && order.ContentType > 1)
            {
                string cmdCollection = @"
SELECT * FROM `ol_takeout` WHERE  `ol_order_id` = '{0}' AND status_code=1;
SELECT * FROM `ol_online_order_dish` WHERE `ol_order_id` = '{0}' AND status_code=1 ORDER BY sort_index ASC;
SELECT * FROM `ol_online_order_dish_request_mapping` m
INNER JOIN `ol_online_order_dish` od ON m.`online_order_dish_id` = od.`ol_order_dish_id`
WHERE od.`ol_order_id` = '{0}' AND m.status_code=1;
";

                cmdCollection = string.Format(cmdCollection, onlineOrderId);
                // The table indexes 0, 1 and 2 follow the order of the three SELECT statements
                // above, so reordering the statements would swap what each DataTable holds.
                DataSet ds = DbUtil.DataManager.IData.ExecuteDataSet(cmdCollection, false);
                DataTable dtTakeOutInfo = ds.Tables[0];
                DataTable dtDishInfo = ds.Tables[1];
                DataTable dtCookingInfo = ds.Tables[2];

                // Exactly one live takeout row is required; with zero rows or more than one,
                // takeoutInfo, dishes and cookings all keep the caller's values, even when dish
                // rows exist.
                if (dtTakeOutInfo.Rows.Count == 1)
                {
                    takeoutInfo = GetRepository<OlTakeoutInfo>(null).GetModel(dtTakeOutInfo.Rows[0]);
                    dishes = GetRepository<OlOnlineOrderDishInfo>(null).ListModel(dtDishInfo);
                    // Mapping rows are filtered on their own status_code only; the joined dish row
                    // is matched by order id without a status check. The dish list itself is
                    // sorted by sort_index.
                    cookings = GetRepository<OlOnlineOrderDishRequestMappingInfo>(null).ListModel(dtCookingInfo);
                }
            }
        }

        /// <summary>
        /// 所有已创建的外卖订单Id
        /// </summary>
        /// <returns></returns>
        public List<int> GetCreatedTakeoutOrder()
        {
            // Returns online order ids with content_type 3, order_platform 1, 2 or 6, and a live
            // takeout row whose order_status is 1. An order with more than one live takeout row
            // appears once per row.
            string cmdCollection = @"SELECT 
oo.`ol_order_id`
FROM `ol_online_order` oo
INNER JOIN `ol_takeout` ot ON oo.`ol_order_id` = ot.`ol_order_id` AND ot.`status_code`=1
WHERE oo.content_type = 3 AND oo.order_platform in(1,2,6) AND ot.order_status = 1";

            DataTable dtDatas = DbUtil.DataManager.IData.ExecuteDataTable(cmdCollection, false);
            List<int> result = new List<int>();
            foreach (DataRow drData in dtDatas.Rows)
            {
                // Only column 0, the ol_order_id, is read from each row.
                result.Add(TryConvertUtil.ToInt(drData[0]));
            }
            return result;
        }

        /// <summary>
        /// 获取未生成订单的外卖订单
        /// </summary>
        /// <returns></returns>
        public List<int> GetAcceptedFailTakeoutOrder()
        {
            // The LEFT JOIN with the IS NULL test keeps only takeouts that have no
            // online_order_mapping row. Example: at 12:30 the cutoff is 11:30, so only takeouts
            // with order_status 2 created since then count. At most the 10 highest ids come back,
            // newest first.
            string cmdCollection = string.Format(@"
SELECT ot.`ol_order_id`
FROM `ol_takeout` ot 
LEFT JOIN online_order_mapping m ON m.online_order_id=ot.ol_order_id
WHERE m.online_order_id IS NULL  AND ot.order_status = {0} AND ot.`status_code`=1 AND ot.`created_on` >= '{1}'
ORDER BY ot.ol_order_id DESC
LIMIT 10 ", 2, RMSDateTime.Now.AddMinutes(-60));
            // The cutoff DateTime is put into the SQL in its default string form, as the format
            // argument {1}.
            DataTable dtDatas = DbUtil.DataManager.IData.ExecuteDataTable(cmdCollection, false);
            List<int> result = new List<int>();
            foreach (DataRow drData in dtDatas.Rows)
            {
                result.Add(TryConvertUtil.ToInt(drData[0]));
            }

            return result;
        }


        /// <summary>
        /// 所有用户已确认收货，
        /// </summary>
        /// <returns></returns>
        public List<int> GetUserConfirmedReceiptTakeoutOrder()
        {
            // The # text is a MySQL line comment, so this query depends on the line breaks inside
            // the verbatim string to end each comment before the next AND. A dining_order row
            // whose book_order_id matches and whose order_status is below 99 is also required.
            string cmdCollection = @"
SELECT 
oo.`ol_order_id`
FROM `ol_online_order` oo
INNER JOIN `ol_takeout` ot ON oo.`ol_order_id` = ot.`ol_order_id` AND ot.`status_code`=1
INNER JOIN dining_order o ON oo.`ol_order_id` = o.book_order_id AND o.order_status<99
WHERE ot.pay_way=1 #在线支付
AND oo.content_type = 3 #外卖单
AND ot.order_status = 5";

            DataTable dtDatas = DbUtil.DataManager.IData.ExecuteDataTable(cmdCollection, false);
            List<int> result = new List<int>();
            foreach (DataRow drData in dtDatas.Rows)
            {
                result.Add(TryConvertUtil.ToInt(drData[0]));
            }
            return result;
        }

        /// <summary>
        /// 查询外卖
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<TakeoutManageViewModel> FindTakeouts(int type)
        {
            // type picks the tab: 0 has no dining_order join and returns dining_order_id as 0.
            // Type 1 uses a LEFT JOIN so takeouts without a dining order stay in the list, and 2
            // to 4 require a dining order. Any other positive value joins with no status filter,
            // and a negative value neither joins nor filters.
            StringBuilder whereBuilder = new StringBuilder();
            string tmpOrderBy = string.Empty;
            string join = string.Empty;
            if (type > 0)
            {
                join = " INNER JOIN dining_order o ON oo.`ol_order_id` = o.book_order_id ";
            }
            // Runs after the type > 0 branch and replaces its INNER JOIN, so type 1 is the only
            // tab where o.order_id can be NULL.
            if (type == 1)
            {
                join = " LEFT JOIN dining_order o ON oo.`ol_order_id` = o.book_order_id ";
            }
            // Format slots: {0} is the shop org, {1} the extra AND filter and {2} the ORDER BY.
            // The column list and the join are spliced in by concatenation before formatting.
            string cmdCollection = @"
#列表
SELECT 
oo.`ol_order_id`,
oo.`order_num`,
oo.`user_remark`,
oo.`real_name`,
oo.`mobile`,
oo.`need_pay_amount`,
IF(oo.order_platform = 3,1,2) AS `book_order_type`,
ot.`address`,
ot.`deliveryman_id`,
ot.`expected_arrival`,
ot.`self_taken`,
ot.`require_invoice`,
ot.`order_status`,
ot.`short_order_no`,
ot.pay_way,
ot.user_require_cancel,
ot.merchant_shipped_time,
ot.merchant_completable_time,
ot.created_on," + (type > 0 ? " o.order_id AS dining_order_id" : " 0 AS dining_order_id") + @"
FROM `ol_online_order` oo
INNER JOIN `ol_takeout` ot ON oo.`ol_order_id` = ot.`ol_order_id` AND ot.`status_code`=1" + join + @"
WHERE oo.content_type = 3 AND oo.`status_code`=1
AND oo.`created_org`={0} {1} {2};

";
            // Default sort for every type except 1, which overrides it below.
            tmpOrderBy = " ORDER BY ot.ol_takeout_id ASC";
            switch (type)
            {
                case 0:
                    whereBuilder.Append(" AND ot.order_status=1");
                    break;
                case 1:
                    whereBuilder.Append(" AND ot.order_status=2 AND ot.self_taken = 0 AND ((o.order_status=1 AND o.status_code=1) OR o.order_id IS NULL)");
                    // Rows are sorted by expected arrival, then by takeout id for ties.
                    tmpOrderBy = " ORDER BY expected_arrival,ot.ol_takeout_id ASC";
                    break;
                case 2:
                    whereBuilder.Append(" AND ot.order_status IN(4,5,7) AND ot.self_taken = 0  AND o.order_status=1 AND o.status_code=1");
                    break;
                case 3:
                    whereBuilder.Append("  AND ot.self_taken = 1 AND (( ot.order_status IN(2,4,5,7)  AND o.order_status=1 AND o.status_code=1) OR (ot.order_status=2 AND o.order_id IS NULL))");
                    break;
                case 4:
                    whereBuilder.Append(" AND ot.order_status=6  AND o.order_status=99 AND o.status_code=1");
                    break;
            }
            // The empty whereBuilder for types outside 0 to 4 leaves slot {1} blank, so no status
            // filter is applied.
            cmdCollection = string.Format(cmdCollection, ShopConfig.Instance.ShopOrg, whereBuilder.ToString(), tmpOrderBy);

            DataTable dtDatas = DbUtil.DataManager.IData.ExecuteDataTable(cmdCollection, false);
            List<TakeoutManageViewModel> result = new List<TakeoutManageViewModel>();

            foreach (DataRow drData in dtDatas.Rows)
            {
                // Deliveryman is left empty in this overload; only the paged overload looks up
                // staff names.
                int deliverymanId = TryConvertUtil.ToInt(drData["deliveryman_id"]);


                // Flag columns become bool by comparing to YesOrNo.Yes or to Requested, so any
                // other stored value reads as false. The nullable time columns fall back to
                // DateTime.MinValue.
                result.Add(new TakeoutManageViewModel()
                {
                    Address = drData["address"].ToString(),
                    Amount = TryConvertUtil.ToDecimal(drData["need_pay_amount"]),
                    DeliverymanId = deliverymanId,
                    Deliveryman = "",
                    ExpectedArrival = TryConvertUtil.ToDateTime(drData["expected_arrival"]),
                    OnlineOrderId = TryConvertUtil.ToInt(drData["ol_order_id"]),
                    OrderNum = drData["short_order_no"].ToString(),
                    OrderStatus = (TakeoutOrderStatus)TryConvertUtil.ToInt(drData["order_status"]),
                    PayWay = TryConvertUtil.ToInt(drData["pay_way"]),
                    RequireInvoice = TryConvertUtil.ToInt(drData["require_invoice"]) == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                    SelfTaken = TryConvertUtil.ToInt(drData["self_taken"]) == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                    Tel = drData["mobile"].ToString(),
                    BookOrderType = (OnlineOrderSourceType)TryConvertUtil.ToInt(drData["book_order_type"]),
                    UserName = drData["real_name"].ToString(),
                    UserRemark = drData["user_remark"].ToString(),
                    UserRequireCancel = TryConvertUtil.ToInt(drData["user_require_cancel"]) == (int)OnlineOrderUserRequestCancelType.Requested,
                    MerchantShippedTime = TryConvertUtil.ToDateTime(drData["merchant_shipped_time"], DateTime.MinValue),
                    CreatedOn = TryConvertUtil.ToDateTime(drData["created_on"], DateTime.MinValue),
                    MerchantCompletableTime = TryConvertUtil.ToDateTime(drData["merchant_completable_time"], DateTime.MinValue),
                    DiningOrderId = TryConvertUtil.ToLong(drData["dining_order_id"]),
                });
            }
            return result;
        }

        /// <summary>
        /// 查询外卖
        /// </summary>
        /// <param name="type"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<TakeoutManageViewModel> FindTakeouts(int type, int pageIndex, int pageSize, int deliverymanStaffId, out int totalCount, out decimal totalAmount)
        {
            // The deliveryman filter only applies to tabs 1 and 2; for every other type a passed
            // staff id is dropped.
            if (type != 2 && type != 1)
            {
                deliverymanStaffId = 0;
            }

            StringBuilder whereBuilder = new StringBuilder();
            string tmpOrderBy = string.Empty;
            string join = string.Empty;
            if (type > 0)
            {
                join = " INNER JOIN dining_order o ON oo.`ol_order_id` = o.book_order_id ";
            }
            if (type == 1)
            {
                join = " LEFT JOIN dining_order o ON oo.`ol_order_id` = o.book_order_id ";
            }
            // Three statements: the page, then COUNT and SUM over the same joins and filter but
            // without ORDER BY or LIMIT. As a result, totalCount and totalAmount cover every
            // matching row, not just the current page.
            string cmdCollection = @"
#列表
SELECT 
oo.`ol_order_id`,
oo.`order_num`,
oo.`user_remark`,
oo.`real_name`,
oo.`mobile`,
oo.`need_pay_amount`,
IF(oo.order_platform = 3,1,2) AS `book_order_type`,
ot.`address`,
ot.`deliveryman_id`,
ot.`expected_arrival`,
ot.`self_taken`,
ot.`require_invoice`,
ot.`order_status`,
ot.`short_order_no`,
ot.pay_way,
ot.user_require_cancel,
ot.merchant_shipped_time,
ot.merchant_completable_time,
ot.created_on," + (type > 0 ? " o.order_id AS dining_order_id" : " 0 AS dining_order_id") + @"
FROM `ol_online_order` oo
INNER JOIN `ol_takeout` ot ON oo.`ol_order_id` = ot.`ol_order_id` AND ot.`status_code`=1" + join + @"
WHERE oo.content_type = 3 AND oo.`status_code`=1
AND oo.`created_org`={0} {1} {2} LIMIT {3},{4};
##########################
#记录数
SELECT COUNT(*)
FROM `ol_online_order` oo
INNER JOIN `ol_takeout` ot ON oo.`ol_order_id` = ot.`ol_order_id` AND ot.`status_code`=1" + join + @"
WHERE oo.content_type = 3 AND oo.`status_code`=1
AND oo.`created_org`={0} {1};
##########################
#金额
SELECT SUM(oo.need_pay_amount)
FROM `ol_online_order` oo
INNER JOIN `ol_takeout` ot ON oo.`ol_order_id` = ot.`ol_order_id` AND ot.`status_code`=1" + join + @"
WHERE oo.content_type = 3 AND oo.`status_code`=1
AND oo.`created_org`={0} {1};
";
            // This AND clause is added before the status clause from the switch; both are plain
            // ANDs, so their order does not change the result.
            if (deliverymanStaffId > 0)
            {
                whereBuilder.AppendFormat(" AND ot.deliveryman_id={0}", deliverymanStaffId);
            }
            tmpOrderBy = " ORDER BY ot.ol_takeout_id ASC";
            switch (type)
            {
                case 0:
                    whereBuilder.Append(" AND ot.order_status=1");
                    break;
                case 1:
                    whereBuilder.Append(" AND ot.order_status=2 AND ot.self_taken = 0 AND ((o.order_status=1 AND o.status_code=1) OR o.order_id IS NULL)");
                    tmpOrderBy = " ORDER BY expected_arrival,ot.ol_takeout_id ASC";
                    break;
                case 2:
                    whereBuilder.Append(" AND ot.order_status IN(4,5,7) AND ot.self_taken = 0  AND o.order_status=1 AND o.status_code=1");
                    break;
                case 3:
                    whereBuilder.Append("  AND ot.self_taken = 1 AND (( ot.order_status IN(2,4,5,7)  AND o.order_status=1 AND o.status_code=1) OR (ot.order_status=2 AND o.order_id IS NULL))");
                    break;
                case 4:
                    whereBuilder.Append(" AND ot.order_status=6  AND o.order_status=99 AND o.status_code=1");
                    break;
            }
            // The page offset is (pageIndex - 1) * pageSize, so pageIndex 3 with pageSize 20 gives
            // LIMIT 40,20, which is rows 41 to 60.
            cmdCollection = string.Format(cmdCollection, ShopConfig.Instance.ShopOrg, whereBuilder.ToString(), tmpOrderBy, (pageIndex - 1) * pageSize, pageSize);

            DataSet ds = DbUtil.DataManager.IData.ExecuteDataSet(cmdCollection, false);
            DataTable dtDatas = ds.Tables[0];
            DataTable dtCount = ds.Tables[1];
            DataTable dtAmount = ds.Tables[2];
            // COUNT and SUM without GROUP BY each return one row, so Rows[0] exists even when no
            // takeout matches, and SUM is then NULL.
            totalCount = TryConvertUtil.ToInt(dtCount.Rows[0][0]);
            totalAmount = TryConvertUtil.ToDecimal(dtAmount.Rows[0][0]);
            List<TakeoutManageViewModel> result = new List<TakeoutManageViewModel>();


            // The staff list is loaded once per call and searched for each row, rather than
            // queried per row.
            List<StaffInfo> staffInfos = StaffBiz.Instance.FindStaffList();

            foreach (DataRow drData in dtDatas.Rows)
            {
                int deliverymanId = TryConvertUtil.ToInt(drData["deliveryman_id"]);
                StaffInfo tmpStaff = staffInfos.Find(o => o.StaffId == deliverymanId);

                // A deliveryman id with no matching staff, including 0 for unassigned, gives an
                // empty name.
                string deliverymanName = tmpStaff == null ? string.Empty : tmpStaff.StaffName;

                result.Add(new TakeoutManageViewModel()
                {
                    Address = drData["address"].ToString(),
                    Amount = TryConvertUtil.ToDecimal(drData["need_pay_amount"]),
                    DeliverymanId = deliverymanId,
                    Deliveryman = deliverymanName,
                    ExpectedArrival = TryConvertUtil.ToDateTime(drData["expected_arrival"]),
                    OnlineOrderId = TryConvertUtil.ToInt(drData["ol_order_id"]),
                    OrderNum = drData["short_order_no"].ToString(),
                    OrderStatus = (TakeoutOrderStatus)TryConvertUtil.ToInt(drData["order_status"]),
                    PayWay = TryConvertUtil.ToInt(drData["pay_way"]),
                    RequireInvoice = TryConvertUtil.ToInt(drData["require_invoice"]) == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                    SelfTaken = TryConvertUtil.ToInt(drData["self_taken"]) == (int)BusinessLogicCommon.Enums.YesOrNo.Yes,
                    Tel = drData["mobile"].ToString(),
                    BookOrderType = (OnlineOrderSourceType)TryConvertUtil.ToInt(drData["book_order_type"]),
                    UserName = drData["real_name"].ToString(),
                    UserRemark = drData["user_remark"].ToString(),
                    UserRequireCancel = TryConvertUtil.ToInt(drData["user_require_cancel"]) == (int)OnlineOrderUserRequestCancelType.Requested,
                    MerchantShippedTime = TryConvertUtil.ToDateTime(drData["merchant_shipped_time"],DateTime.MinValue),
                    CreatedOn = TryConvertUtil.ToDateTime(drData["created_on"], DateTime.MinValue),
                    MerchantCompletableTime = TryConvertUtil.ToDateTime(drData["merchant_completable_time"], DateTime.MinValue),
                    DiningOrderId = TryConvertUtil.ToLong(drData["dining_order_id"]),
                });
            }
            return result;
        }

        /// <summary>
        /// 查询菜品
        /// </summary>
        /// <param name="onlineOrderId">在线单ID</param>
        /// <returns></returns>
        public List<OlOnlineOrderDishInfo> FindOnlineOrderDishes(int onlineOrderId)
        {
            // Matches live dish rows of the order by equality on both columns. No sort order is
            // given here, unlike the sort_index ordering in the GetOnlineOrderInfo overload.
            ConditionCollection csDinningOrder = new ConditionCollection();
            csDinningOrder.Add(new Condition("status_code", 1));
            csDinningOrder.Add(new Condition("ol_order_id", onlineOrderId));

            return GetRepository<OlOnlineOrderDishInfo>(null).ListModel(csDinningOrder);
        }

        /// <summary>
        /// 查询配送人员（同时会计算总的配送金额）
        /// </summary>
        /// <returns></returns>
        public List<SendedDishStaffViewModel> FindSendedStaff()
        {
            // The amount is the dining order's need_pay_amount, and the shop filter is on
            // ot.created_org rather than the online order's org. Rows without an assigned
            // deliveryman are excluded.
            string cmdCollection = @"
SELECT
o.need_pay_amount AS amount,
ot.`deliveryman_id`
FROM `ol_takeout` ot
INNER JOIN dining_order o ON ot.`ol_order_id` = o.book_order_id
WHERE ot.`status_code` = 1 AND ot.`created_org` = {0} AND ot.`deliveryman_id` > 0
";
            cmdCollection = string.Format(cmdCollection, ShopConfig.Instance.ShopOrg);

            // dr[1] is deliveryman_id and dr[0] is amount, following the SELECT column order.
            // Example: staff 7 with rows of 30 and 45.5 maps to 75.5.
            Dictionary<int, decimal> dicSendedDishStaffNum =
             DbUtil.DataManager.IData.ExecuteDataTable(cmdCollection, false)
                .AsEnumerable()
                .Select(dr => new { StaffId = TryConvertUtil.ToInt(dr[1]), Amount = TryConvertUtil.ToDecimal(dr[0]) })
                .GroupBy(o => o.StaffId)
                .ToDictionary(k => k.Key, v => v.Sum(o => o.Amount));

            List<SendedDishStaffViewModel> result = new List<SendedDishStaffViewModel>();

            List<StaffInfo> staffInfos = StaffBiz.Instance.FindStaffList();

            // A staff id missing from FindStaffList is dropped here, so its amount is also left
            // out of the summary total below.
            foreach (int staffId in dicSendedDishStaffNum.Keys)
            {
                StaffInfo tmpStaff = staffInfos.Find(o => o.StaffId == staffId);
                if (tmpStaff != null)
                {
                    result.Add(new SendedDishStaffViewModel()
                    {
                        Amount = dicSendedDishStaffNum[staffId],
                        StaffId = staffId,
                        StaffName = tmpStaff.StaffName,
                    });
                }
            }

            // The summary row uses StaffId 0 and the label 全部, and its Amount is the sum of the
            // staff rows kept above.
            SendedDishStaffViewModel viewStaff = new SendedDishStaffViewModel()
            {
                StaffId = 0,
                StaffName = "全部",
                Amount = result.Sum(o => o.Amount),
            };

            // Inserted at index 0 so the summary row always comes first, ahead of the per-staff
            // rows.
            result.Insert(0, viewStaff);

            return result;
        }

        /// <summary>
        /// 保存外卖返回的菜单数据
        /// </summary>
        /// <param name="model"></param>
        public void SaveTakeout(ResponseTakeoutOrderData model, bool useTran)
        {
            // A null model writes nothing; a null Dishes list only skips the dish statements.
            if (model == null)
                return;

            StringBuilder sql = new StringBuilder();
            // The order and takeout statements are always added; each dish then adds its own row,
            // its sub-dishes and its request mappings.
            sql.Append(GetRepository<OlOnlineOrderInfo>(null).ConstructReplaceIntoSql(model.Order));
            sql.Append(GetRepository<OlTakeoutInfo>(null).ConstructReplaceIntoSql(model.Takeout));
            if (model.Dishes != null)
                model.Dishes.ForEach(o =>
                {
                    sql.Append(GetRepository<OlOnlineOrderDishInfo>(null).ConstructReplaceIntoSql(o.Dish));
                    sql.Append(GetRepository<OlOnlineOrderDishInfo>(null).ConstructReplaceIntoSql(o.SubDishs));
                    sql.Append(GetRepository<OlOnlineOrderDishRequestMappingInfo>(null).ConstructReplaceIntoSql(o.DishRequests));
                });
            // All statements run as one ExecuteNonQuery, so with useTran they commit or roll back
            // together.
            if (!string.IsNullOrWhiteSpace(sql.ToString()))
            {
                try
                {
                    // With useTran false, no transaction is begun, committed or rolled back here,
                    // as in the call from UpdateSendDishBySettle.
                    if (useTran)
                        DbUtil.DataManager.BeginTransaction();
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql.ToString());
                    if (useTran)
                        DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception ex)
                {
                    if (useTran)
                        DbUtil.DataManager.RollbackTransaction();
                    // After any rollback the exception is rethrown, so callers still see the
                    // failure.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 外卖是否自动确认
        /// </summary>
        /// <returns></returns>
        public bool TakeoutAutoConfirm()
        {
            // The entry is matched on the enum name as DataKey and on the enum's GetHashCode as
            // DataType; for an int-based enum that is its numeric value.
            string keyTakeoutAutoConfirm = DictionaryDataType.TakeoutAutoConfirm.ToString();

            DictionaryDataInfo dataInfo = DictionaryDataBiz.Instance.FindDictionaryList()
                .Find(o => o.DataKey == keyTakeoutAutoConfirm && o.DataType == DictionaryDataType.TakeoutAutoConfirm.GetHashCode());

            // A missing entry or the value "0" turns auto-confirm off; any other stored value
            // turns it on.
            if (dataInfo == null || dataInfo.DataValue == "0")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        private static readonly object obj = new object();

        public const string OlTakeoutGiftCacheKey = "ol_takeout_gift";
        public const string OlTakeoutDeductionCacheKey = "ol_takeout_deduction";

        /// <summary>
        /// 根据外卖来源来更新堂食菜品的配送status
        /// </summary>
        /// <param name="order"></param>
        public void UpdateSendDishBySettle(DiningOrderInfo order)
        {
            // Settled dining orders with no positive BookOrderId have no takeout to finish, so
            // nothing is sent or saved.
            if (order == null)
            {
                return;
            }

            if (order.BookOrderId <= 0)
            {
                return;
            }

            // The result of FinishTakeout is saved without a transaction; a null result writes
            // nothing because SaveTakeout returns early on null.
            var takeout = ROMTakeoutProxy.Instance.FinishTakeout(order.BookOrderId);
            SaveTakeout(takeout, false);
        }

        /// <summary>
        /// 用户取消订单的数量
        /// </summary>
        /// <returns></returns>
        public int GetUserCancelOrderCount()
        {
            // Counts live takeouts in order_status 1, 2, 4, 5 or 7 whose user has requested
            // cancellation. Unlike FindTakeouts, no shop org filter is applied.
            string cmdCollection = @"SELECT COUNT(*) FROM `ol_takeout` ot
INNER JOIN `ol_online_order` oo ON ot.ol_order_id = oo.ol_order_id
WHERE oo.status_code=1 AND ot.status_code=1 AND ot.order_status IN(1,2,4,5,7) AND ot.user_require_cancel = " + (int)OnlineOrderUserRequestCancelType.Requested;
            return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(cmdCollection, null));
        }

        /// <summary>
        /// new hides the inherited Update of the same name; info and strCollect are passed
        /// unchanged to the OlTakeoutInfo repository.
        /// </summary>
        public new void Update(OlTakeoutInfo info, string strCollect)
        {
            GetRepository<OlTakeoutInfo>(null).Update(info, strCollect);
        }

        /// <summary>
        /// Same forwarding as above, but for online order rows through the OlOnlineOrderInfo
        /// repository.
        /// </summary>
        public new void Update(OlOnlineOrderInfo info, string strCollect)
        {
            GetRepository<OlOnlineOrderInfo>(null).Update(info, strCollect);
        }
    }
}
