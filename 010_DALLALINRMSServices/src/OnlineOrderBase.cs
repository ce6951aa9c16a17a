/*
 * Converts online order dish records into till-side OrderDishViewModel objects and back into
 * client models, and wraps an online order with its dish list to expose totals.
 * ConvertToOrderDishViewModel loads the dish catalogue and portion list once, maps each online
 * dish through MapToOrderDishViewModel, then attaches the cooking requests that match its online
 * dish id. ConvertClientOrderDishModel goes the other way, cloning each request and casting ids to
 * uint. Order and Dishes must be set before the derived properties are read.
 */
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using log4net;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Instance state is only Order and Dishes; every derived property recomputes from them on each
    /// read.
    /// </summary>
    public abstract class OnlineOrderBase
    {
        /// <summary>
        /// 线上菜制法转换
        /// </summary>
        /// <param name="dishes">线上菜</param>
        /// <param name="cookings">线上制法</param>
        /// <returns></returns>
        public static List<OrderDishViewModel> ConvertToOrderDishViewModel(List<OlOnlineOrderDishInfo> dishes, List<OlOnlineOrderDishRequestMappingInfo> cookings)
        {
            List<OrderDishViewModel> listDishes = new List<OrderDishViewModel>();
            // A null request list is treated as empty so the FindAll below needs no null check;
            // null or empty dishes return an empty list without loading the catalogue.
            if (cookings == null)
                cookings = new List<OlOnlineOrderDishRequestMappingInfo>();

            if (dishes != null && dishes.Count > 0)
            {
                // The catalogue and portion lists are fetched once per call and shared by every
                // dish mapped below.
                var baseDishes = DishBiz.Instance.FindDishViewList();
                var dishPortions = DishDealBiz.Instance.FindDishPortionsList();

                dishes.ForEach(o =>
                {
                    var d = baseDishes.Find(t => t.Dish.DishId == o.DishId);
                    if (d != null)
                    {
                        var dp = d.Portions.Find(t => t.PortionsId == o.UnitId);
                    }
                    var dish = MapToOrderDishViewModel(o, baseDishes, dishPortions);

                    // Requests are matched on the online dish id, so each dish gets only its own
                    // cooking requests; a dish with none keeps an empty list.
                    var orderDishRequests = cookings.FindAll(t => t.OnlineOrderDishId == o.OlOrderDishId);
                    dish.DishRequestList = new List<OrderDishRequestMappingInfo>();
                    if (orderDishRequests != null)
                    {
                        orderDishRequests.ForEach(c =>
                        {
                            // The till request keeps the online mapping and dish ids.
                            var req = new OrderDishRequestMappingInfo
                            {
                                MappingId = c.MappingId,
                                OrderDishId = c.OnlineOrderDishId,
                                RequestId = c.RequestId,
                                RequestName = c.RequestName,
                                RequestNum = c.RequestNum,
                                RequestPrice = c.RequestPrice,
                                ReturnRequestNum = c.ReturnRequestNum,
                                StatusCode = c.StatusCode
                            };
                            dish.DishRequestList.Add(req);
                        });
                    }
                    listDishes.Add(dish);
                });
                return listDishes;
            }
            return listDishes;
        }

        public static OrderDishViewModel MapToOrderDishViewModel(OlOnlineOrderDishInfo info, List<DishViewModel> baseDishes, List<DishPortionsInfo> allDishPortions = null)
        {
            // The portion name comes from the catalogue dish's own portions when one matches
            // UnitId. A temporary dish with DishProperty 1 and no matching own portion searches
            // the shared portion list by UnitId instead, when that list is given.
            var vmDish = baseDishes.Find(t => t.Dish.DishId == info.DishId);
            DishPortionsMappingViewModel dishPortions = vmDish == null ? null : vmDish.Portions.Find(t => t.PortionsId == info.UnitId);

            var dish = new OrderDishViewModel();
            // Same-named properties are copied first, then the renamed ones are set; the online
            // order and dish ids fill both the dining and the online id fields.
            ObjectCopyUtil.CopyFrom(info, dish);//通用属性转换
            dish.OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>();
            dish.DishRequestList = new List<OrderDishRequestMappingInfo>();
            dish.DiningOrderId = info.OlOrderId;
            dish.OrderDishId = info.OlOrderDishId;
            dish.OnlineOrderId = info.OlOrderId;
            dish.OnlineOrderDishId = info.OlOrderDishId;
            dish.IsFreeDish = info.FreeType;
            dish.PackageDishId = info.DishPackageId;
            dish.DishPortionsId = info.UnitId;
            dish.IsTakeOut = info.IsTakeaway;
            dish.CouponOfferId = info.TicketId;
            if (vmDish != null && vmDish.Dish.IsTemporary == 1 && (int)vmDish.Dish.DishProperty == 1)
            {
                dish.IsTemporary = true;
                if (dishPortions == null)
                {
                    if (allDishPortions != null)
                    {
                        var tempPortion = allDishPortions.Find(t => t.DishPortionsId == info.UnitId);
                        if (tempPortion != null)
                            dish.DishPortions = tempPortion.DishPortionsName;
                    }
                }
            }

            if (dishPortions != null)
            {
                dish.DishPortions = dishPortions.PortionsName;
            }

            // Only a non-temporary catalogue dish takes the catalogue name; a temporary or unknown
            // dish keeps whatever name the copy produced.
            if (vmDish != null && vmDish.Dish.IsTemporary == 0)
            {
                dish.DishName = vmDish.Dish.DishName;
            }

            return dish;
        }

        /// <summary>
        /// 转线上对客户端Model
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        public static ClientOrderDishModel ConvertClientOrderDishModel(OrderDishViewModel dish, bool isBook)
        {
            var postDish = new ClientOrderDishModel();
            postDish = ObjectCopyUtil.CopyFrom(dish, postDish); //通用属性转换
            postDish.OlOrderDishId = (uint)dish.OrderDishId;
            postDish.FreeType = dish.IsFreeDish;
            postDish.DishPackageId = (uint)dish.PackageDishId;
            postDish.UnitId = (uint)dish.DishPortionsId;
            postDish.Requests = new List<ClientOrderDishRequestModel>();

            // A non-booking dish that has an online id posts that id instead of the till id; e.g.
            // OrderDishId 15 with OnlineOrderDishId 9 posts 9, but posts 15 when isBook is true.
            if (dish.OnlineOrderDishId > 0 && !isBook)
            {
                postDish.OlOrderDishId = (uint)dish.OnlineOrderDishId;
            }

            dish.DishRequestList.ForEach(o =>
            {
                // On the clone, a RequestId below 0 becomes 0 and MappingId is cleared before
                // copying into the client model; each request is tied to the dish's final
                // OlOrderDishId.
                var req = ObjectCopyUtil.DeepCloneByEmit(o);
                if (req.RequestId < 0) req.RequestId = 0;
                req.MappingId = 0;

                var p = new ClientOrderDishRequestModel();
                p = ObjectCopyUtil.CopyFrom(req, p);
                p.OnlineOrderDishId = postDish.OlOrderDishId;
                postDish.Requests.Add(p);
            });
            return postDish;
        }

        public int OnlineOrderId
        {
            get
            {
                // Reads Order directly, so this property and IsEdit throw NullReferenceException
                // while Order is unset.
                return this.Order.OlOrderId;
            }
        }

        /// <summary>
        /// 订单详情
        /// </summary>
        public List<OrderDishViewModel> Dishes
        {
            get;
            set;
        }

        /// <summary>
        /// 线上订单
        /// </summary>
        public OlOnlineOrderInfo Order
        {
            get;
            set;
        }

        /// <summary>
        /// 是否编辑模式
        /// </summary>
        public bool IsEdit
        {
            get
            {
                // An order counts as edited once it has a positive online id.
                return this.OnlineOrderId > 0;
            }
        }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal TotalDishNum
        {
            get
            {
                // Both totals sum over NotExistsPackageSubDishes, so lines flagged
                // IsPackageDishChild are left out.
                return NotExistsPackageSubDishes.Sum(o => o.DishNum);
            }
        }

        /// <summary>
        /// 实销菜品总价（含套餐明细）
        /// </summary>
        public decimal TotalDishSaleAmount
        {
            get
            {
                return NotExistsPackageSubDishes.Sum(o => o.DishSaleAmount);
            }
        }

        /// <summary>
        /// 去除套餐内的菜品后的菜品列表
        /// </summary>
        public List<OrderDishViewModel> NotExistsPackageSubDishes
        {
            get
            {
                // Filters Dishes on every read and returns a new list each time; Dishes must be
                // set first.
                return Dishes.FindAll(o => !o.IsPackageDishChild);
            }
        }

        public OnlineOrderSourceType Source
        {
            get
            {
                return Order.OrderPlatform == (int)OlOrderTerminal.PhoneOrder
                            ? OnlineOrderSourceType.OnLine
                            : OnlineOrderSourceType.OnLine;
            }
        }
    }
}
