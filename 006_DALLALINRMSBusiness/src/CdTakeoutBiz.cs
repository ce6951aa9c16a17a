/*
 * Stores take-out orders and refund applications from CanDao result objects in cd_takeout_order
 * and cd_takeout_order_refund, and reads them back for processing. Both Create overloads upsert by
 * the third-party orderId string and set SyncStatus to 0, so any changed row is picked up again
 * for sync. GetUnHandleOrders and GetViweByOrderId tag each order as new, cancelled or refunded,
 * using its status columns and any unhandled refund row. The two Update overloads then write
 * selected fields back. Lookups by third-party id only see rows with status_code 1.
 */
using Evt.Framework.Common;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.CanDao;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
	public class CdTakeoutBiz : BaseBiz
	{
		/// <summary>
		/// Lazily created singleton. The null check is repeated inside the lock on obj, so two
		/// threads that both pass the first check still create only one instance.
		/// </summary>
		private static CdTakeoutBiz _instance;

		public static CdTakeoutBiz Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (obj)
					{
						if (_instance == null)
						{
							_instance = new CdTakeoutBiz();
						}
					}
				}
				return _instance;
			}
		}

		private CdTakeoutBiz()
		{
		}

		private static readonly object obj = new object();

		/// <summary>
		/// Upserts one order. An existing status_code 1 row with the same orderId is overwritten
		/// field by field. Otherwise a new row starts with DiningOrderId, RmsOrderStatus,
		/// TryHandleCount and SyncStatus at 0. On update, fields that are only set at creation keep
		/// their stored values.
		/// </summary>
		public void Create(DALLALIN.RMS.DTO.DataModel.CanDao.GetOrderResult.Root order)
		{
			var model = GetByThirdOrderId(order.orderId.ToString());
			bool isNew = model == null;
			if (isNew)
			{
				model = new CdTakeoutOrderInfo() { DiningOrderId = 0, RmsOrderStatus = 0, TryHandleCount = 0, StatusCode = 1, CreatedOn = DateTime.Now, SyncStatus = 0 };
			}

			model.Address = order.address;
			model.BrandId = order.brandId;
			model.BrandName = order.brandName;
			model.Commission = order.commission;
			model.Counts = (decimal)order.counts;
			model.CreateTime = order.createTime;
			model.DeliveryDisTotalPrice = order.deliveryDisTotalPrice;
			model.DeliveryFee = order.deliveryFee;
			// Discounts and products are kept as JSON text in single columns.
			model.Discounts = JsonConvert.SerializeObject(order.discounts);
			model.DiscountTotalPrice = order.discountTotalPrice;
			model.DriveDistance = (decimal)order.driveDistance;
			model.DriverStatus = order.driverStatus;
			model.ExtId = order.extId;
			// An unparsable finishTime falls back to Consts.RMS_MinDate instead of stopping the
			// import.
			model.FinishTime = TryConvertUtil.ToDateTime(order.finishTime, Consts.RMS_MinDate);
			model.FromType = order.fromType;
			model.InvoiceType = order.invoiceType;
			// Boolean flags are stored as 1 or 0.
			model.IsBrandFirstOrder = order.isBrandFirstOrder ? 1 : 0;
			model.IsInvoice = order.isInvoice ? 1 : 0;
			model.IsNeedTableware = order.isNeedTableware;
			model.IsStoreFirstOrder = order.isStoreFirstOrder ? 1 : 0;
			model.IsThirdDistribute = order.isThirdDistribute ? 1 : 0;
			model.Latitude = order.latitude;
			model.LogisticsNo = order.logisticsNo;
			model.Longitude = order.longitude;
			model.MealFee = order.mealFee;
			model.MeiTuanId = order.meiTuanId;
			model.MerchantBearPrice = order.merchantBearPrice;
			model.MerchantPrice = order.merchantPrice;
			model.Name = order.name;
			model.OldStoreId = (long)order.oldStoreId;
			model.OrderDate = order.orderDate;
			model.OrderId = order.orderId.ToString();
			model.OrderNo = order.orderNo;
			model.OrderStatus = order.orderStatus;
			model.PayType = order.payType;
			model.PeopleNum = order.peopleNum;
			model.Phone = order.phone;
			model.Price = order.price;
			model.ProductPrice = order.price;
			model.Products = JsonConvert.SerializeObject(order.products);
			model.RealTimeProductPrice = order.realTimeProductPrice;
			model.SendTime = order.sendTime;
			model.SendType = order.sendType;
			model.Sn = order.sn;
			model.StoreId = (long)order.storeId;
			model.StoreName = order.storeName;
			model.TablewareNote = order.tablewareNote;
			model.ThirdPlatformBearPrice = order.thirdPlatformBearPrice;
			model.ThirdSn = order.thirdSn;
			model.UserChannel = order.userChannel;
			model.UserId = order.userId;
			model.UserNote = order.userNote;
			model.UserRemark = order.userRemark;
			if (isNew)
			{
				//new订单
				GetRepository<CdTakeoutOrderInfo>().Create(model);

			}
			else
			{
				model.SyncStatus = 0;
				GetRepository<CdTakeoutOrderInfo>().Update(model);
			}

		}

		/// <summary>
		/// Upserts the refund application for an order, keyed on orderId. A new row starts with
		/// HandleStatus 1, which GetUnHandleRefundByThirdOrderId treats as unhandled. An update
		/// leaves HandleStatus as stored, so a refund already handled is not reopened here.
		/// </summary>
		public void Create(DALLALIN.RMS.DTO.DataModel.CanDao.GetRefundApplyResult.Data refund)
		{
			var model = GetRefundByThirdOrderId(refund.orderId.ToString());
			bool isNew = model == null;
			if (isNew)
			{
				model = new CdTakeoutOrderRefundInfo() { HandleStatus = 1, StatusCode = 1, CreatedOn = DateTime.Now, SyncStatus = 0 };
			}
			model.ExtOrderId = refund.extOrderId;
			model.FromType = refund.fromType;
			model.OrderId = refund.orderId.ToString();
			model.OrderRefundProducts = JsonConvert.SerializeObject(refund.orderRefundProducts);
			model.RefundPrice = refund.refundPrice;
			model.RefundReason = refund.refundReason;
			model.RefundType = refund.refundType;
			model.RefundStatus = refund.status;
			model.StoreId = refund.storeId;
			if (isNew)
			{
				GetRepository<CdTakeoutOrderRefundInfo>().Create(model);
			}
			else
			{
				model.SyncStatus = 0;
				GetRepository<CdTakeoutOrderRefundInfo>().Update(model);
			}
		}

		/// <summary>
		/// 查询未处理的退单
		/// </summary>
		/// <param name="orderId"></param>
		/// <returns></returns>
		public CdTakeoutOrderRefundInfo GetUnHandleRefundByThirdOrderId(string orderId)
		{
			ConditionCollection con = new ConditionCollection();
			con.Add(new Condition("status_code", 1));
			con.Add(new Condition("orderId", orderId));
			con.Add(new Condition("handle_status", 1));
			return GetRepository<CdTakeoutOrderRefundInfo>().GetModel(con);

		}
		public CdTakeoutOrderRefundInfo GetRefundByThirdOrderId(string orderId)
		{
			ConditionCollection con = new ConditionCollection();
			con.Add(new Condition("status_code", 1));
			con.Add(new Condition("orderId", orderId));
			return GetRepository<CdTakeoutOrderRefundInfo>().GetModel(con);

		}
		public CdTakeoutOrderInfo GetByThirdOrderId(string orderId)
		{
			ConditionCollection con = new ConditionCollection();
			con.Add(new Condition("status_code", 1));
			con.Add(new Condition("orderId", orderId));
			return GetRepository<CdTakeoutOrderInfo>().GetModel(con);

		}

		/// <summary>
		/// Saves only the listed columns of order. When fileds is non-blank, SyncStatus is appended
		/// so the reset to 0 is also written; for example, "RmsOrderStatus" becomes
		/// "RmsOrderStatus,SyncStatus". A blank fileds is passed to the repository unchanged.
		/// </summary>
		public void Update(CdTakeoutOrderInfo order, string fileds)
		{
			order.SyncStatus = 0;
			if (!string.IsNullOrWhiteSpace(fileds))
			{
				fileds += ",SyncStatus";
			}
			GetRepository<CdTakeoutOrderInfo>().Update(order, fileds);
		}

		/// <summary>
		/// 查询未处理的外卖订单
		/// </summary>
		/// <returns></returns>
		public List<CdOrderViewModel> GetUnHandleOrders()
		{
			// Only rows created in the last 12 hours are considered; the cutoff is formatted as
			// text for the SQL.
			var now = RMSDateTime.Now.AddHours(-12).ToString("yyyy-MM-dd HH:mm:ss");
			// Unions three parts, each capped at 100 rows. The first is orders not yet handled
			// locally (rms_order_status 0) in the listed status codes. The second is handled
			// orders now at orderStatus -1 that have a dining order to cancel. The third is
			// handled orders joined to an unhandled refund. isRefund is refundType+1, so refund
			// type 0 still gives a non-zero flag. An order with several unhandled refunds appears
			// once per refund.
			var sql = $@"#等处理订单
(
SELECT *,1 AS isNew,0 AS isCancel,0 isRefund FROM cd_takeout_order WHERE created_on>'{now}' AND rms_order_status=0 AND orderStatus IN (7,10,12,14,16,18,20,100) AND status_code=1 LIMIT 100
)
UNION ALL 
#待处理取消单
(
SELECT *,0 AS isNew, 1 AS isCancel,0 isRefund FROM cd_takeout_order WHERE created_on>'{now}' AND rms_order_status=1 AND orderStatus =-1 AND dining_order_id>0 AND status_code=1 LIMIT 100
)
UNION ALL 
#等处理退款单
(
SELECT cto.*,0 AS isNew,0 AS isCancel,(tor.refundType+1) AS isRefund FROM cd_takeout_order cto 
INNER JOIN cd_takeout_order_refund tor ON cto.orderId = tor.orderId 
WHERE cto.created_on>'{now}' AND cto.rms_order_status=1 AND tor.handle_status=1 AND cto.dining_order_id>0  AND cto.status_code=1 AND tor.status_code=1 LIMIT 100
) ";
			var dt = DataManager.IData.ExecuteDataTable(sql);
			var result = new List<CdOrderViewModel>();
			foreach (DataRow dr in dt.Rows)
			{
				// The repository maps the order columns from the row; the three flag columns added
				// in the query are read separately.
				var order = GetRepository<CdTakeoutOrderInfo>().GetModel(dr);
				var vw = new CdOrderViewModel();
				vw.IsCancel = TryConvertUtil.ToInt(dr["isCancel"], 0);
				vw.IsRefund = TryConvertUtil.ToInt(dr["isRefund"], 0);
				vw.IsNew = TryConvertUtil.ToInt(dr["isNew"], 0);
				vw.Order = order;
				result.Add(vw);
			}
			return result;



		}

		/// <summary>
		/// Builds the same flags for a single order. It skips the 12-hour window and the
		/// rms_order_status and dining_order_id conditions that GetUnHandleOrders applies to
		/// cancels and refunds. Expects the order to exist, because order is read without a null
		/// check.
		/// </summary>
		public CdOrderViewModel GetViweByOrderId(string orderId)
		{
			var vw = new CdOrderViewModel();
			var order = GetByThirdOrderId(orderId);
			vw.Order = order;
			if (order.OrderStatus == -1) vw.IsCancel = 1;
			if (order.RmsOrderStatus == 0 && new int[] { 7, 10, 12, 14, 16, 18, 20, 100 }.Contains(order.OrderStatus))
				vw.IsNew = 1;

			var refund = GetUnHandleRefundByThirdOrderId(orderId);
			if (refund != null) vw.IsRefund = refund.RefundType + 1;
			return vw;
		}

		/// <summary>
		/// Works like the order Update: SyncStatus is reset and appended to a non-blank field list.
		/// </summary>
		public void Update(CdTakeoutOrderRefundInfo refund, string fileds)
		{
			refund.SyncStatus = 0;
			if (!string.IsNullOrWhiteSpace(fileds))
			{
				fileds += ",SyncStatus";
			}
			GetRepository<CdTakeoutOrderRefundInfo>().Update(refund, fileds);
		}

		/// <summary>
		/// Finds the take-out order linked to a local dining order. Unlike the other lookups, it
		/// does not filter on status_code.
		/// </summary>
		public CdTakeoutOrderInfo GetByRMSOrderId(long orderId)
		{
			ConditionCollection cons = new ConditionCollection();
			cons.Add(new Condition("DiningOrderId", orderId));
			return GetRepository<CdTakeoutOrderInfo>().GetModel(cons);
		}
	}


}
