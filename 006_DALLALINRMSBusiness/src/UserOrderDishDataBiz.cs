/*
 * Keeps the dishes being ordered for each login session in a static dictionary keyed by session id
 * and guarded by one lock, optionally mirroring a session's data to a JSON file under the
 * application's Data folder when the EnabledOrderDishDataSaveFile setting is "1". AddDishes first
 * calls CheckOrderData, which restores the session from its file when memory holds nothing and
 * starts fresh data when the held data belongs to a different order. It then either merges a
 * single package dish into a matching existing row or gives the new dishes fresh ids, links child
 * dishes to their main dish and recalculates amounts. UpdateLastUpdateTime stamps the data and
 * writes the file, and ClearOrderData removes both. Without a session id no data is kept or
 * returned.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class UserOrderDishDataBiz
    {
        /// <summary>
        /// Serializable snapshot of one session's order, written to and read back from the
        /// session's JSON file.
        /// </summary>
        [Serializable]
        public class OrderDishData
        {
            /// <summary>
            /// 最后更新时间
            /// </summary>
            public DateTime LastUpdateTime { get; set; }

            /// <summary>
            /// 菜品数据
            /// </summary>
            public List<OrderDishViewModel> Dishes { get; set; }

            /// <summary>
            /// 订单Id
            /// </summary>
            public long OrderId { get; set; }

            /// <summary>
            /// 用户Id
            /// </summary>
            public int UserId { get; set; }
        }

        private readonly bool _needSaveFile;


        /// <summary>
        /// Each access builds a new instance and overwrites _instance, re-reading configuration;
        /// the dish data itself lives in static fields, so every instance sees the same sessions.
        /// </summary>
        public static UserOrderDishDataBiz Instance => _instance = new UserOrderDishDataBiz();

        private static UserOrderDishDataBiz _instance;

        private readonly string _ordderDishFilePath = string.Empty;

        private UserOrderDishDataBiz()
        {
            // A missing setting counts as "0"; only the exact value "1" turns file saving on.
            var setting = ConfigurationManager.AppSettings["EnabledOrderDishDataSaveFile"] ?? "0";
            _needSaveFile = setting.Equals("1");
            // A session's file is this folder plus the session id, with no extension.
            _ordderDishFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Data\";
        }

        public OrderDishData OrderData
        {
            get
            {
                var sessionId = SessionId;
                // The Guid.Empty string is the value SessionId falls back to when no login session
                // id is set.
                if (sessionId == Guid.Empty.ToString())
                {
                    LogUtil.Warn("未初始化SessionID，无法点单");
                    return null;
                }
                lock (synLocker)
                {
                    if (_dishData.ContainsKey(sessionId))
                    {
                        // Returns the stored object itself, so callers that change it change the
                        // shared session data.
                        return _dishData[sessionId];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// A null context, null user, or blank session id all fall back to the Guid.Empty string.
        /// </summary>
        private string SessionId =>
            Infrastructure.ServiceContext.Current?.User?.LoginUserSessionId is string endMark
            && string.IsNullOrWhiteSpace(endMark) == false
                    ? endMark
                    : Guid.Empty.ToString();

        /// <summary>
        /// Static, so the data outlives any one instance and is shared across threads; every access
        /// goes through synLocker.
        /// </summary>
        private static Dictionary<string, OrderDishData> _dishData = new Dictionary<string, OrderDishData>();

        private static object synLocker = new object();

        public void ClearOrderData()
        {
            var sessionId = SessionId;
            lock (synLocker)
            {
                // Removing a missing key is a no-op; the file is deleted while the lock is still
                // held.
                _dishData.Remove(sessionId);
                if (_needSaveFile)
                {
                    DeleteOrderDishFile();
                }
            }
        }

        public void ClearOrderDataByDish(List<OrderDishViewModel> orderDishes)
        {
            var sessionId = SessionId;
            lock (synLocker)
            {
                _dishData.TryGetValue(sessionId, out var dish);
                if (dish != null && orderDishes != null && orderDishes.Count > 0)
                {
                    orderDishes.ForEach(item =>
                    {
                        // An id not found yields null, and removing null then leaves the list
                        // unchanged when it holds no null entries; the file is not rewritten here.
                        var recordData = dish.Dishes.Find(x => x.OrderDishId == item.OrderDishId);
                        dish.Dishes.Remove(recordData);
                    });
                }
            }
        }

        public List<OrderDishViewModel> AddDishes(long orderId, List<OrderDishViewModel> dishes, OrderDishConfigKeyValueCollect dishConfig, List<DishInfo> baseDishes, bool checkOrderDisdMerge)
        {
            // Ensures the session's data belongs to orderId; if there is no session id, OrderData
            // stays null and an empty list is returned.
            this.CheckOrderData(orderId);
            var orderData = OrderData;
            if (orderData != null && dishes != null && dishes.Count > 0)
            {
                // The merge path applies only when exactly one dish is passed and it is a package
                // dish.
                if (dishes.Count == 1)
                {

                    int count = dishes.Count(o => o.DishProperty == (int)DishProperty.Package);
                    if (count == dishes.Count)   //都是套餐菜品
                    {
                        dishes.ForEach(o => o.IsDoneOrder = false);

                        bool IsMergeStart = false;
                        // Merging is on only when checkOrderDisdMerge is true and config
                        // ORDER_DISH_ADD_UP is "1"; a null config is replaced by a new collection,
                        // which later amount calculations also use.
                        if (checkOrderDisdMerge)
                        {
                            if (dishConfig == null)
                            {
                                dishConfig = new OrderDishConfigKeyValueCollect();
                            }
                            IsMergeStart = dishConfig["ORDER_DISH_ADD_UP"].Equals("1");
                        }

                        if (baseDishes == null)
                        {
                            baseDishes = DishBiz.Instance.FindAllDishList();
                        }

                        if (IsMergeStart)
                        {
                            var baseDish = baseDishes.Find(o => o.DishId == dishes[0].DishId);
                            // If the dish is not in the base list, nothing is added and an empty
                            // list is returned.
                            if (baseDish == null)
                            {
                                return new List<OrderDishViewModel>();
                            }

                            // Only non-temporary, fixed-price, weight-confirmed dishes merge; a
                            // row found by CanMerge grows by the new DishNum, e.g. 2 plus 1 gives
                            // 3, its amount is recalculated, and the new dish object itself is not
                            // stored.
                            if (baseDish.IsTemporary == 0 && baseDish.IsRandomPrice == 0 && dishes[0].IsConfirmWeight == 1)
                            {
                                var dishRecord = orderData.Dishes.Find(o => o.CanMerge(dishes[0]));
                                if (dishRecord != null)
                                {
                                    dishRecord.DishNum += dishes[0].DishNum;
                                    dishRecord.DishNumOriginal += dishes[0].DishNum;
                                    OrderBiz.Instance.CalculateDishInfoAmount(dishRecord, dishConfig);
                                    return new List<OrderDishViewModel>() { dishRecord };
                                }
                            }
                        }
                    }
                }


                dishes.ForEach(o =>
                {
                    o.StatusCode = (short)StatusCodeEnum.Normal;
                    // The old id is kept because child dishes still reference their main dish by
                    // it.
                    var oldOrderdishId = o.OrderDishId;
                    o.OrderDishId = SnowFlakeUtil.GetId();
                    if (o.IsMultiMain || o.IsMainPackage)    //多规菜品主菜单  套餐 主菜单
                    {
                        var childeDishes = new List<OrderDishViewModel>();
                        if (o.IsMultiMain)
                        {
                            childeDishes = OrderDishExtend.GetMultiDishChildDishes(dishes, oldOrderdishId);
                        }
                        else
                        {
                            childeDishes = OrderDishExtend.GetPackageChildDishes(dishes, oldOrderdishId);
                        }
                        childeDishes.ForEach(t =>
                        {
                            // Children point at the main dish's new id, get their own new id,
                            // reset DishNum to RealDishNum and clear their return count.
                            t.BelongOrderDishId = o.OrderDishId;
                            t.OrderDishId = SnowFlakeUtil.GetId();
                            t.DishNum = t.RealDishNum;
                            t.DishReturnCount = 0;
                            t.IsDoneOrder = false;
                        });

                        if (o.IsMainPackage)  //套餐主菜品需要计算主菜价格
                        {
                            // A package main dish is priced as the sum of its package children,
                            // e.g. children at 10 and 15 give 25.
                            o.CookingPrice = o.ActualCookingPrice = 0;
                            childeDishes.FindAll(t => t.IsPackageDishChild).ForEach(t =>
                            {
                                o.CookingPrice += t.CookingPrice;
                                o.ActualCookingPrice += t.ActualCookingPrice;
                            });
                        }
                    }

                    //重新计算菜品价格
                    OrderBiz.Instance.CalculateDishInfoAmount(o, dishConfig);
                });
                // The same objects are stored and returned, so callers see the new ids and
                // amounts.
                orderData.Dishes.AddRange(dishes);
                return dishes;
            }

            return new List<OrderDishViewModel>();
        }

        public OrderDishViewModel GetByOrderDishId(long orderDishId)
        {
            // Each OrderData read takes the lock and looks the session up again.
            if (OrderData != null)
            {
                if (OrderData.Dishes != null)
                {
                    return OrderData.Dishes.Find(o => o.OrderDishId == orderDishId);
                }
            }

            return null;
        }

        public void UpdateLastUpdateTime()
        {
            var orderData = OrderData;
            if (orderData != null)
            {
                orderData.LastUpdateTime = RMSDateTime.Now;
                // This is the only place the session file is written, so in-memory changes persist
                // only after this call.
                if (_needSaveFile)
                {
                    SerializerUtil.SerializeToFileWithJSON(orderData, GetSaveFileName());
                }
            }
        }


        private string GetSaveFileName()
        {
            return _ordderDishFilePath + SessionId;
        }

        private void DeleteOrderDishFile()
        {
            // Deletion failures are logged and not rethrown.
            try
            {
                string fileName = GetSaveFileName();
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {

                LogUtil.Error($"删除点单缓存文件失败，{ex.Message}", ex);
            }
        }


        private void CheckOrderData(long orderId)
        {
            var sessionId = SessionId;
            if (sessionId == Guid.Empty.ToString())
            {
                LogUtil.Warn("未初始化SessionID，无法点单");
                return;
            }
            var orderData = OrderData;
            // When memory holds nothing for the session and saving is on, data is restored from
            // the session's file if present.
            if (_needSaveFile && orderData == null)
            {
                orderData = CreateOrderDataFromFile();
                if (orderData != null)
                {
                    lock (synLocker)
                    {
                        _dishData[sessionId] = orderData;
                    }
                }
            }

            if (orderData != null)
            {
                // Data for a different order is cleared, including its file, and replaced with
                // empty data for orderId.
                if (orderData.OrderId != orderId)
                {
                    ClearOrderData();
                    CreateOrderData(orderId);
                }
            }
            else
            {
                CreateOrderData(orderId);
            }
        }

        private OrderDishData CreateOrderDataFromFile()
        {

            string fileName = GetSaveFileName();
            // A missing file or unreadable JSON both yield null, which makes CheckOrderData start
            // fresh data.
            if (File.Exists(fileName))
            {
                try
                {
                    return SerializerUtil.DeserializeFormFileWithJSON<OrderDishData>(fileName);
                }
                catch (Exception ex)
                {

                    LogUtil.Error($"从缓存恢复数据错误，{ex.Message}", ex);
                }
            }

            return null;
        }

        private void CreateOrderData(long orderId)
        {
            var sessionId = SessionId;
            var orderData = new OrderDishData();
            orderData.OrderId = orderId;
            // Needs a current user; StaffId is cast to int.
            orderData.UserId = (int)Infrastructure.ServiceContext.Current.User.StaffId;
            orderData.LastUpdateTime = RMSDateTime.Now;
            orderData.Dishes = new List<OrderDishViewModel>();
            lock (synLocker)
            {
                // Any existing entry for the session is replaced by the new empty order data.
                if (_dishData.ContainsKey(sessionId))
                {
                    _dishData.Remove(sessionId);
                }
                _dishData[sessionId] = orderData;
            }
        }
    }
}
