/*
 * Turns dishes posted from a pad into priced order-dish view models for confirmation, and builds
 * previews of online menus to import onto an open dining order. DoOrderConfirm picks a member card
 * from the dining order or from one online order. It loads prices for that card and the table's
 * type and floor, and seeds a special-dish tracker with dishes already on the order. It then
 * prices each non-child dish, expands package sub-dishes under their parent and recalculates
 * amounts. GetDishMenus checks the open order, then gives each online menu its own tracker and
 * summarises its dishes with labels and totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Services.PadApi
{
	/// <summary>
	/// PadApi对外点对点服务类
	/// </summary>
	public partial class PadApiServiceFacade
	{
		/// <summary>
		/// 订单下单
		/// </summary>
		/// <param name="diningOrderIds">订单id集合</param>
		/// <param name="dishInfo">菜品对应的属性</param>
		/// <returns></returns>
		public ApiOrderDishConfirmViewModel DoOrderConfirm(string diningOrderIds, string dishInfo, int onlineOrderId)
		{
			List<DiningOrderInfo> orders = new List<DiningOrderInfo>();
			// GetOrderDishList fills orders through the ref parameter and returns the posted
			// dishes; only orders[0] drives member, table and price lookup below.
			var sendDishViewModels = GetOrderDishList(diningOrderIds, dishInfo, ref orders);
			var config = new OrderDishConfigKeyValueCollect();
			// Random-price dishes keep their random-price flag only when this setting is exactly
			// "1"; any other value clears the flag but still applies the posted price.
			var keyValue = config["RANDOM_PRICE_DISH_CONFIRM"];
			bool enableRandomPrice = keyValue.Equals("1");

			if (orders.Count == 0)
			{
				throw new BusinessException("传入参数错误，订单不存在");
			}
			var order = orders[0];

			MemberCardViewModel memberCardViewModel = null;
			// A card already on the dining order takes precedence; the online order's card is used
			// only when the order has none and onlineOrderId is positive; otherwise no member
			// pricing applies.
			if (order.MemberCardId > 0)
			{
				//订单上如果是会员开台，则会员信息对餐台信息存在导入时会被点单单上会员的影响，为此取订单上的会员信息
				memberCardViewModel = GetCardModel(order.MemberCardId);
			}
			else if (onlineOrderId > 0)
			{
				// The online order is fetched by id with page size int.MaxValue on page 1, and
				// exactly one result is required.
				var onlineOrderModel = ROMOnlineOrderProxy.Instance.GetOrders(string.Empty, int.MaxValue, 1, onlineOrderId, 0, 0);
				if (onlineOrderModel == null || onlineOrderModel.Orders == null || onlineOrderModel.Orders.Count != 1)
				{
					throw new BusinessException(string.Format("未找到要导入的菜单！"));
				}

				var onlineOrder = onlineOrderModel.Orders[0];
				// An online order already tied to a dining order (positive DiningOrderId) is
				// rejected, so the same online order cannot be imported twice.
				if (onlineOrder.Order.DiningOrderId > 0L)
				{
					throw new BusinessException("点单单已使用！");
				}

				if (onlineOrder.Card != null)
				{
					memberCardViewModel = ObjectCopyUtil.CopyFrom<MemberCardVModel, MemberCardViewModel>(onlineOrder.Card);
				}
			}

			//绑定价格方案
			DiningTableInfo diningTableInfo = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
			// When the member may not use preferential pricing, prices are fetched with a null
			// card, so member prices drop out.
			var isCanUseMember = ConsumptionOrder.IsCanUseMemberPreferential(order.ConsumptionId, memberCardViewModel);
			var dishPrices = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, isCanUseMember ? memberCardViewModel : null, diningTableInfo.DiningTableTypeId, diningTableInfo.FloorId);
			ApiOrderDishConfirmViewModel viewmodel = new ApiOrderDishConfirmViewModel();
			viewmodel.DishInfoList = new List<OrderDishViewModel>();

			// Dishes already on the order are fed into the tracker first, so the special-dish
			// handling below sees both earlier and newly posted dishes; the results of this
			// seeding are ignored.
			List<OrderDishViewModel> confirmedDishes = new BusinessService().GetOrderDishes(order.OrderId, false);
			var specialConfig = new SpecialOrderDishConfig();
			confirmedDishes.ForEach(o => { specialConfig.AddSpecialDish(o); });

			#region 转换菜品数量
			foreach (var sendDish in sendDishViewModels)
			{
				// Child dishes are skipped here and are instead built when their package parent is
				// processed, matched through BelongOrderDishId.
				if (sendDish.DishProperty == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.ChildDish)
				{
					continue;
				}

				// A price entry matches when its dish id matches and one of its units has the
				// posted portion id; each match is paired with that unit.
				var _dishPrices = dishPrices.Where(c =>
				{
					return c.Dish.DishId == sendDish.DishId && c.Units.Exists(t => t.PortionsId == sendDish.DishPortionsId);
				})
				.Select(c =>
				{
					return new { p = c.Units.Find(t => t.PortionsId == sendDish.DishPortionsId), dishView = c };
				}).ToList();

				if (_dishPrices != null && _dishPrices.Count > 0)
				{
					// The first matching price entry is used. A dish or portion with no price
					// entry is skipped by the check above.
					var dishPriceModel = _dishPrices.FirstOrDefault();

					// A missing dish record becomes an empty DishInfo, so the temporary and
					// random-price branches below do not apply to it.
					DishInfo dish = DishBiz.Instance.GetDish(sendDish.DishId);

					if (dish == null)
					{
						dish = new DishInfo();
					}
					//把菜品信息转换成OrderDishInfo
					var tempDishInfo = BusinessLogicBiz.OrderOneDish(dishPriceModel.dishView, dishPriceModel.p, sendDish.DishNum, (int)ServiceContext.Current.User.StaffId);
					//带入接口提交的外带、茶位、服务员及厨房备注
					tempDishInfo.IsTakeOut = sendDish.IsTakeOut;
					tempDishInfo.TeaType = sendDish.TeaFeeType;
					tempDishInfo.Waiter = sendDish.WaiterId;
					tempDishInfo.KitchenRemark = sendDish.KitchenRemark;
					if (dish.IsTemporary == 1)
					{
						//临时菜不可修改价格，用了接口提交的价格
						tempDishInfo.DishName = sendDish.DishName;
						tempDishInfo.DishPriceOrg = tempDishInfo.SalePrice =
							tempDishInfo.SpecialPrice = tempDishInfo.MemberPrice = sendDish.DishPrice;
						tempDishInfo.PriceType = 0;
					}
                    // This runs after the temporary-dish branch, so a dish that is both temporary
                    // and random-priced ends with the Bargained price type.
                    if (dish.IsRandomPrice == 1)
                    {
                        tempDishInfo.IsRandomPrice = enableRandomPrice ? dish.IsRandomPrice : 0;
                        tempDishInfo.DishPriceOrg = tempDishInfo.SalePrice = tempDishInfo.SpecialPrice = tempDishInfo.MemberPrice = sendDish.DishPrice;
                        tempDishInfo.PriceType = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.OrderDishPriceType.Bargained;
                    }
					SetDishCooking(ref tempDishInfo, sendDish);

					//先处理特殊菜品，如9折菜，会编辑数量并返回false，然后接下来就不会增加该菜品了
					if (!specialConfig.AddSpecialDish(tempDishInfo))
					{
						tempDishInfo.PriceType = 0; //需要更新价格信息
						tempDishInfo.SalePrice = dishPriceModel.p.NormalPrice.CurrentPrice;
						tempDishInfo.PriceOfferId = dishPriceModel.p.NormalPrice.SchemeId;
						if (dishPriceModel.p.MemberDiscount < 100 && OrderBiz.Instance.CanDishRateDiscount(tempDishInfo))
						{
							tempDishInfo.MemberDiscount = dishPriceModel.p.MemberDiscount;
							tempDishInfo.Discount = tempDishInfo.MemberDiscount * tempDishInfo.NormalDiscount / 100;
						}
					}

					tempDishInfo.OnlineOrderDishId = sendDish.OnlineOrderDishId;
					tempDishInfo.OnlineOrderId = sendDish.OnlineOrderId;

					// The parent is added before its sub-dishes, so each package appears in the
					// list directly ahead of its children.
					viewmodel.DishInfoList.Add(tempDishInfo);

					//处理套餐
					if (tempDishInfo.DishProperty == (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.GroupPackageDish)
					{
						DishPackageBiz packageBiz = DishPackageBiz.Instance;
						PackageCondition condition = new PackageCondition();
						condition.DishId = dish.DishId;
						List<PackageView> packageList = packageBiz.FindPackageList(condition, true);
						// Sub-dishes are expanded only when exactly one package definition
						// matches; otherwise the package is added without children.
						if (packageList != null && packageList.Count == 1)
						{
							PackageView packageView = packageList[0];
							// The sub-dishes are the posted dishes whose BelongOrderDishId equals
							// the posted parent's OrderDishId.
							var sendSubDishes = sendDishViewModels.FindAll(o => o.BelongOrderDishId == sendDish.OrderDishId);

							List<OrderDishViewModel> subOrderDishInfo = DisposePackageSubDishes(packageView, sendSubDishes, memberCardViewModel, diningTableInfo.DiningTableTypeId);

							// Each sub-dish takes the parent's waiter, discounts and link, and
							// uses the parent's kitchen remark only when that remark is positive.
							// The parent gains the sub-dish requests net of returns (3 requested,
							// 1 returned at 2 adds 4 to CookingPrice). It also gains each
							// DishPriceAdd on all four prices, and becomes take-out if any child
							// is.
							subOrderDishInfo.ForEach(o =>
							{
								o.Waiter = tempDishInfo.Waiter;
								o.BelongOrderDishId = tempDishInfo.OrderDishId;
								o.DishProperty = (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.ChildDish;
								o.NormalDiscount = tempDishInfo.NormalDiscount;
								o.MemberDiscount = tempDishInfo.MemberDiscount;//子菜品以套餐主菜品为准
								o.Discount = tempDishInfo.Discount;
								o.KitchenRemark = tempDishInfo.KitchenRemark > 0 ? tempDishInfo.KitchenRemark : o.KitchenRemark;
								tempDishInfo.CookingPrice += o.DishRequestList.Sum(t => (t.RequestNum - t.ReturnRequestNum) * t.RequestPrice);

								if (o.IsTakeOut == 1)
								{
									tempDishInfo.IsTakeOut = o.IsTakeOut;
								}
								//子菜品的加价
								tempDishInfo.SalePrice += o.DishPriceAdd;
								tempDishInfo.DishPriceOrg += o.DishPriceAdd;
								tempDishInfo.MemberPrice += o.DishPriceAdd;
								tempDishInfo.SpecialPrice += o.DishPriceAdd;
								o.OnlineOrderId = tempDishInfo.OnlineOrderId;
								o.OnlineOrderDishId = tempDishInfo.OnlineOrderDishId;
							});

							//需要重新计算套餐子菜品价格，子菜品价格会根据主菜品金额进行小数点计算
							subOrderDishInfo = OrderBiz.Instance.CalculatePackageSubDishPrice(tempDishInfo, subOrderDishInfo);

							((List<OrderDishViewModel>)viewmodel.DishInfoList).AddRange(subOrderDishInfo);
						}
					}
				}
			}
			#endregion

			//重新计算转换后的菜品金额
			viewmodel.DishInfoList.ToList().ForEach(o => { OrderBiz.Instance.CalculateDishInfoAmount(o); });


			return viewmodel;
		}

		/// <summary>
		/// 是否存在菜品
		/// </summary>
		/// <returns></returns>
		public bool IsOrderHasDishes(long diningOrderId)
		{
			// True when any order-dish row carries this dining order id.
			var openTableconditions = new ConditionCollection();
			openTableconditions.Add(new Condition("DiningOrderId", diningOrderId));

			return OrderBiz.Instance.GetIsExists<OrderDishInfo>(openTableconditions);
		}

		public bool IsOrderHasTea(long diningOrderId)
		{
			var openTableconditions = new ConditionCollection();
			openTableconditions.Add(new Condition("DiningOrderId", diningOrderId));
			// Only rows with a non-zero TeaType count as tea.
			openTableconditions.Add(new Condition("TeaType", 0, OperationType.NotEqual));

			return OrderBiz.Instance.GetIsExists<OrderDishInfo>(openTableconditions);
		}
		/// <summary>
		/// 获取线上菜单接口业务的门店菜单
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public List<ApiDishMenusViewModel> GetDishMenus(DishMenusQueryModel query)
		{
			MemberCardViewModel curMember = null;
			int tableTypeId = 0;
			int floorId = 0;
			// Non-positive ids are rejected here, so the positive-id block below always runs.
			if (query.DiningOrderId <= 0)
			{
				throw new BusinessException("导入点单单必须先开台！");
			}

			if (query.DiningOrderId > 0)
			{
				var order = OrderBiz.Instance.GetOrder(query.DiningOrderId);
				if (order == null)
				{
					throw new BusinessException("订单不存在！");
				}

				// Settled orders are rejected; the table's floor and type then select the price
				// scheme for the preview.
				if (order.OrderStatus == (int)DALLALIN.RMS.DTO.DiningOrderStatus.Over)
				{
					throw new BusinessException("订单已结账！");
				}

				var diningTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
				if (diningTable == null)
				{
					throw new BusinessException("订单所属餐台不存在！");
				}

				floorId = diningTable.FloorId;
				tableTypeId = diningTable.DiningTableTypeId;
				if (order.MemberCardId > 0)
				{
					curMember = GetCardModel(order.MemberCardId);
				}
			}

			var modelList = new List<ApiDishMenusViewModel>();
			// Online menus are looked up by menu number, with page size int.MaxValue on page 1.
			var posMenuModel = ROMOnlineOrderProxy.Instance.GetOrders(query.MenuNum, int.MaxValue, 1, 0, 0, 0);
			var sentDishes = BusinessService.Instance.GetOrderDishes(query.DiningOrderId, false);
			foreach (var item in posMenuModel.Orders)
			{
				// Each menu gets a fresh tracker, seeded with the caller's existing special-dish
				// count and the dishes already sent. Each preview therefore counts against that
				// baseline but not against the other previewed menus.
				var specialConfig = new SpecialOrderDishConfig();
				specialConfig.CurrentNums += query.ExistsSpecialDishNum;
				foreach (var sendDish in sentDishes)
				{
					specialConfig.AddSpecialDish(sendDish);
				}

				var orderDishList = OnlineOrderService.Instance.FindOnlineOrderDishesPrice(query.DiningOrderId, RMSDateTime.Now, curMember, tableTypeId, floorId,
					specialConfig, new List<OnlineOrderVModel>() { item }, true);

				var totalMoney = 0M;
				var totalNum = 0M;
				var viewModel = new ApiDishMenusViewModel()
				{
					MenuId = (int)item.Order.OlOrderId,
					MenuNum = item.Order.OrderNum,
					MenuOwner = item.Order.RealName,
					Phone = item.Order.Mobile,
					CustomerType = string.Empty,
					OrderTime = item.Order.OrderDate.ToString("yyyy-MM-dd HH:mm")
				};

				List<ApiDishMenusViewModel.MenuDishInfo> dishList = new List<ApiDishMenusViewModel.MenuDishInfo>();
				// Dishes are listed only when pricing returns exactly one entry; otherwise the
				// menu is shown with an empty list and zero totals.
				if (orderDishList.Count == 1)
				{
					orderDishList[0].OrderDishList.ForEach(t =>
					{
						var dishName = t.OrderDish.DishName;
						if (!string.IsNullOrWhiteSpace(t.OrderDish.DishPortions))
						{
							dishName += string.Format("【{0}】", t.OrderDish.DishPortions);
						}

						// The labels stack in this order, so a dish that is deleted, sold out and
						// disabled reads "(已停用)(已沽清)(已删除)" followed by its name.
						if (t.IsDelete)
						{
							dishName = "(已删除)" + dishName;
						}

						if (t.IsSaleOut)
						{
							dishName = "(已沽清)" + dishName;
						}

						if (t.IsDisable)
						{
							dishName = "(已停用)" + dishName;
						}

						//已删除、已沽清、已停用的菜品金额与数量不计算在总金额里面
						if (!t.IsDelete && !t.IsSaleOut && !t.IsDisable && t.OrderDish.DishProperty != (int)DALLALIN.RMS.BusinessLogicCommon.Enums.DishPropertyType.ChildDish)
						{
							totalMoney += t.OrderDish.DishSaleAmount;
							totalNum += t.OrderDish.DishNum;
						}

						dishList.Add(new ApiDishMenusViewModel.MenuDishInfo()
						{
							DishName = dishName,
							DishNum = t.OrderDish.DishNum.ToFixed(2),
							Amount = t.OrderDish.IsPackageDishChild ? 0 : t.OrderDish.DishSaleAmount.ToFixed(2)
						});
					});
				}
				// The summary is the total amount followed by the total quantity in parentheses,
				// both from the counted dishes only.
				viewModel.DishAmountAndNum = string.Format("{0}({1}份)", totalMoney.ToFixed(2), totalNum.ToFixed(2));
				viewModel.DishInfos = dishList;
				modelList.Add(viewModel);
			}
			return modelList;
		}
	}
}
