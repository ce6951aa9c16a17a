/*
 * Stores WeMall takeout orders received as ApiOrderModel in WemallTakeoutOrderInfo rows, keeping
 * one active row per platform order_id, and finds rows by platform order id or by RMS dining order
 * id. Create inserts or refreshes the row, Update writes chosen fields, and both set SyncStatus
 * back to 0.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using DALLALIN.RMS.DTO;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Business
{
    public class WeMallTakeoutBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// 单例静态常量
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 单例的静态字段
        /// </summary>
        private static WeMallTakeoutBiz _instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        public static WeMallTakeoutBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new WeMallTakeoutBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 单例构造函数   
        /// </summary>
        private WeMallTakeoutBiz()
        {
        }

        #endregion

        /// <summary>
        /// Upsert: an active row with the same order_id gets the latest API values; otherwise a new
        /// row starts with DiningOrderId, RmsOrderStatus and TryHandleCount at 0 and StatusCode 1.
        /// An update leaves those local fields alone, so an order already linked to a dining order
        /// keeps that link.
        /// </summary>
        public WemallTakeoutOrderInfo Create(ApiOrderModel order)
        {
            //保存订单
            var dborder = GetByThirdOrderId(order.order_id);
            var isNew = false;
            if (dborder == null)
            {
                dborder = new WemallTakeoutOrderInfo();
                dborder.DiningOrderId = 0;
                dborder.RmsOrderStatus = 0;
                dborder.TryHandleCount = 0;
                dborder.StatusCode = 1;
                dborder.CreatedOn = DateTime.Now;
                dborder.SyncStatus = 0;
                isNew = true;
            }

            dborder.Address = order.address;
            dborder.Commissions = order.commissions;
            dborder.ContactMobile = order.contact_mobile;
            dborder.ContactName = order.contact_name;
            dborder.Daysn = order.daysn;
            dborder.DeductionMoney = order.deduction_money;
            dborder.ExpectDeliverTime = order.expect_deliver_time;
            dborder.LogisticsFee = order.logistics_fee;
            dborder.OrderId = order.order_id;
            dborder.OrderStatus = order.order_status;
            dborder.OriginalAmount = order.original_amount;
            dborder.Payable = order.payable;
            // A pay_time that cannot be converted falls back to the current RMS time.
            dborder.PayTime = TryConvertUtil.ToDateTime(order.pay_time, RMSDateTime.Now);
            dborder.PayWay = order.pay_way;
            // The product list is stored as one JSON string.
            dborder.Products = Newtonsoft.Json.JsonConvert.SerializeObject(order.products);
            dborder.Remark = order.remark;
            dborder.TotalAmount = order.total_amount;
            dborder.LogisticType = order.logistic_type;

            if (isNew)
            {
                GetRepository<WemallTakeoutOrderInfo>().Create(dborder);
            }
            else
            {
                // An updated order gets SyncStatus 0 again, just like a newly created one.
                dborder.SyncStatus = 0;
                this.GetRepository<WemallTakeoutOrderInfo>().Update(dborder);
            }

            return dborder;


        }

        public void Update(WemallTakeoutOrderInfo order, string fileds)
        {
            // SyncStatus is set to 0 and added to a non-empty field list so a partial update
            // writes it as well: "OrderStatus" becomes "OrderStatus,SyncStatus". A blank list is
            // passed on unchanged.
            order.SyncStatus = 0;
            if (!string.IsNullOrWhiteSpace(fileds))
            {
                fileds += ",SyncStatus";
            }

            GetRepository<WemallTakeoutOrderInfo>().Update(order, fileds);
        }

        public WemallTakeoutOrderInfo GetByThirdOrderId(string orderId)
        {
            ConditionCollection conditions = new ConditionCollection();
            // Only active rows (status_code 1) with this platform order id match, and GetModel
            // returns a single model.
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("order_id", orderId));

            var repo = GetRepository<WemallTakeoutOrderInfo>();
            return repo.GetModel(conditions);
        }

        public WemallTakeoutOrderInfo GetByRMSOrderId(long orderId)
        {
            ConditionCollection conditions = new ConditionCollection();
            // Filters on DiningOrderId alone with no status_code condition, so rows that are not
            // active can match too.
            conditions.Add(new Condition("DiningOrderId", orderId));

            var repo = GetRepository<WemallTakeoutOrderInfo>();
            return repo.GetModel(conditions);
        }
    }
}
