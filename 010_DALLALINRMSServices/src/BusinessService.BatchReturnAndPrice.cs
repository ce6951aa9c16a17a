/*
 * Changes the price of ordered dishes, returns whole orders or batches of dishes, and orders a
 * dish together with the required items of its package. ChangeOrderDishPrice builds one batched
 * SQL update for a dish and its linked rows. Inside one DbUtil.DataManager transaction it runs
 * that update, recomputes the order amount and replaces the dish's authorization records, and it
 * logs only after the commit. ReturnAllDish checks the order state, picks the returnable dishes
 * and calls BatchReturnDishes inside its own transaction. BatchReturnDishes cancels linked free
 * dishes, creates return rows, settles cross-order items and can print to the kitchen. OrderDish
 * creates the main order-dish record first, then uses its id to attach package child records.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 业务处理类
    /// </summary>
    public partial class BusinessService : BaseService
    {
        /// <summary>
        /// 修改查询到的台位列表
        /// </summary>
       List<DiningTableViewModel> lastFindDiningTableList = new List<DiningTableViewModel>();

          #region 快餐码点餐相关

        /// <summary>
        /// Static, so shared by every BusinessService instance in the process.
        /// </summary>
        static object _syncObject = new object();
        /// <summary>
        /// Paired with snackOnlineOrderErrorInfoLocker, which is the lock object declared for it.
        /// </summary>
        static Dictionary<uint, int> _snackOnlineOrderErrorInfo = new Dictionary<uint, int>();
        static object snackOnlineOrderErrorInfoLocker = new object();

        /// <summary>
        /// Paired with onlinePayErrorInfoLocker in the same way and also static.
        /// </summary>
        static Dictionary<long, int> _onlinePayErrorInfo = new Dictionary<long, int>();
        static object onlinePayErrorInfoLocker = new object();

        /// <summary>
        /// 改特殊价格
        /// </summary>
        /// <param name="order">要改价的订单</param>
        /// <param name="dish">要改价的商品</param>
        /// <param name="price">新价格</param>
        /// <param name="reasonId">改价原因id</param>
        /// <param name="author">授权人id</param>
        /// <returns></returns>
        public OrderDishInfo ChangeOrderDishPrice(DiningOrderInfo order, OrderDishViewModel dish, decimal price, int reasonId, int author, OrderDishPriceType priceType)
        {
            // A null dish or a negative price returns null and changes nothing; a price of zero is
            // accepted.
            if (dish == null || price < 0)
            {
                return null;
            }
            // Captured before any price field is overwritten, because the audit record and the log
            // text both need the old value.
            var oldPrice = dish.SalePrice;

            // Member pricing sets every price field to the new price and resets all discounts to
            // 100 (no discount). It also clears the scheme, the offer and the discount type, so
            // the amount is based only on the new price. Any other type changes just SalePrice and
            // keeps the existing discounts.
            if (priceType == OrderDishPriceType.Member)
            {
                dish.DishPriceOrg = dish.SpecialPrice = dish.MemberPrice = dish.SalePrice = price;
                dish.Discount = 100;
                dish.MemberDiscount = 100;
                dish.NormalDiscount = 100;
                dish.DiscountSchemeId = 0;

                dish.PriceOfferId = 0;
                dish.DiscountType = 0; //折扣类型
            }
            else
            {
                dish.SalePrice = price;
            }

            dish.PriceType = (int)priceType;
            // CalculateDishInfoAmount recomputes the amounts and returns the names of the columns
            // it changed. Those names are added to the fixed price columns, so one UPDATE writes
            // both groups.
            var operationFileds = OrderBiz.Instance.CalculateDishInfoAmount(dish);
            // The same column list is reused for the linked rows, so their UPDATEs write the same
            // columns as the main dish.
            var strUpdateFiled = "PriceOfferId,SpecialPrice,MemberPrice,DiscountSchemeId,sale_price,price_type,discount,dish_price_org,member_discount,normal_discount,discount_type," + string.Join(",", operationFileds);
            StringBuilder sb = new StringBuilder();//继续退菜改价格
            sb.Append(OrderBiz.Instance.GetOrderDishUpdateSql(dish, strUpdateFiled));

            //赠菜同时改价格  赠菜是其他商品的单前商品
            OrderBiz.Instance.FindReturnOrderDishList(dish.OrderDishId).ForEach(o =>
            {
                // DishMultiChild rows are skipped and keep their price.
                if (o.DishProperty != (int)DALLALIN.RMS.DTO.DishProperty.DishMultiChild)
                {
                    if (priceType == OrderDishPriceType.Member)
                    {
                        o.DishPriceOrg = o.SpecialPrice = o.MemberPrice = o.SalePrice = price;
                        o.Discount = 100;
                        o.MemberDiscount = 100;
                        o.NormalDiscount = 100;
                        o.DiscountSchemeId = 0;
                        o.PriceType = (int)priceType;
                        o.DiscountType = 0; //折扣类型

                    }
                    else
                    {
                        o.PriceType = (int)priceType;
                        o.SalePrice = price;
                    }
                    // The return value is ignored here; the column list was already fixed from the
                    // main dish's calculation.
                    OrderBiz.Instance.CalculateDishInfoAmount(o);
                    sb.Append(OrderBiz.Instance.GetOrderDishUpdateSql(o, strUpdateFiled));
                }
            });

            // 修改价格审核记录   特殊菜改特殊价    单品改特殊价
            OrderDishOperationAuthorizerInfo operationAuthorizerInfo = OrderBiz.CreateOperationAuthorizerInfo(
                OperationAuthoredType.SpecialPriceDish,
                price,
                author, dish.OrderDishId,
                price,
                oldPrice,
                reasonId);
            try
            {
                // The batched SQL, the order total and the authorization records commit or roll
                // back together. Any failure becomes a BusinessException that carries the original
                // message.
                DbUtil.DataManager.BeginTransaction();
                DbUtil.DataManager.IData.ExecuteNonQuery(sb.ToString());
                ConsumptionOrder.UpdateOrderAmount(dish.DiningOrderId);
                // Member pricing removes the earlier SpecialPriceDish and MemberPriceDish records.
                // Other types remove the earlier ChangePrice records. In both cases one new record
                // is then added.
                if (priceType == OrderDishPriceType.Member)
                {
                    OrderBiz.Instance.DeleteOperationAuthorizers(dish.OrderDishId, OperationAuthoredType.SpecialPriceDish);
                    OrderBiz.Instance.DeleteOperationAuthorizers(dish.OrderDishId, OperationAuthoredType.MemberPriceDish);
                }
                else
                {
                    OrderBiz.Instance.DeleteOperationAuthorizers(dish.OrderDishId, OperationAuthoredType.ChangePrice);
                    operationAuthorizerInfo.OperationType = (int)OperationAuthoredType.ChangePrice; //改价
                }
                OrderBiz.Instance.AddOperationAuthorizers(operationAuthorizerInfo);

                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("修改价格错误：" + ex.ToString(), ex);
                throw new BusinessException("改价失败，错误：" + ex.Message);
            }

            // Log text holds the table name, the dish name with its portion, and the old and new
            // price. For example, a price going from 20 to 15 reads "销价:20->15".
            string content = string.Format("桌台:{3},商品:{0}，销价:{1}->{2}",
                dish.DishName + "(" + dish.DishPortions + ")", oldPrice, price, TableBiz.Instance.GetDiningTableNameById(order.DiningTableId));
            OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ChangeDishPrice,
                new OperationLogViewModelNew
                {
                    BillId = dish.OrderDishId,
                    BillSerial = order.SerialNumber,
                    OperationDetail = content,
                });

            // Returns the same dish object that was passed in, now holding the new price and the
            // recalculated amounts.
            return dish;
        }


        /// <summary>
        /// 退所有商品并删除订单
        /// </summary>
        /// <param name="orderId">订单Id</param>
        /// <param name="reasonId">理由Id</param>
        /// <param name="authorId">授权人Id</param>
        /// <param name="neetKitPrint">是否打印</param>
        public void ReturnAllDish(long orderId, int reasonId, int authorId, bool neetKitPrint, DeviceConfig config)
        {
            List<OrderDishInfo> allAllowReturnDish = new List<OrderDishInfo>();
            List<OrderDishInfo> toReturnDish = new List<OrderDishInfo>();

            DiningOrderInfo order = OrderBiz.Instance.GetOrder(orderId);
            // A missing order, or any status other than Take, or an order already marked Returned,
            // stops here before any change is made.
            if (order == null || order.StatusCode != (int)DiningOrderStatus.Take || order.OrderStatus == (int)DiningOrderStatus.Returned)
            {
                throw new MessageException("订单状态已发生变化。");
            }

            // Picks rows that are not themselves return rows, are not DishMultiChild and still
            // have quantity left to return. For example, DishNum 3 with DishReturnCount 1 is
            // included, and 2 will be returned later.
            allAllowReturnDish = OrderBiz.Instance.GetOrderDishByOrderId(orderId, false).FindAll(
                dish => dish.ReturnOrderDishId <= 0 && dish.DishProperty != (int)DALLALIN.RMS.DTO.DishProperty.DishMultiChild && dish.DishNum > dish.DishReturnCount);

            // This check runs before the empty check, so a single ticket-exchange dish blocks the
            // whole return even when other dishes could be returned.
            if (allAllowReturnDish.Exists(o => o.IsFreeDish == (int)IsFreeDishType.TicketExchange))
            {
                throw new MessageException("存在兑换商品，不能" + ROMConfig.ReturnOrderDescption + "，请先删除兑换商品的票券。");
            }
            if (allAllowReturnDish.Count == 0)
            {
                throw new MessageException("不存在可退商品。");
            }

            try
            {
                // BatchReturnDishes and the order-amount update share this transaction, so a
                // failure in either rolls back every return row.
                DbUtil.DataManager.BeginTransaction();
                toReturnDish = BatchReturnDishes(order, reasonId, authorId, allAllowReturnDish, neetKitPrint);
                ConsumptionOrder.UpdateOrderAmount(orderId);
                DbUtil.DataManager.CommitTransaction();

                // Runs after the commit, so an error in logging or printing is only logged and the
                // return stays saved.
                try
                {
                    OperationLogBiz.Instance.WritePOSLog(POSLogOperationType.ReturnOrder, new OperationLogViewModelNew
                    {
                        Authorizer = authorId,
                        BillId = order.OrderId,
                        BillSerial = order.SerialNumber,
                        Operator = (int)ServiceContext.Current.User.StaffId,
                        OperationDetail = ROMConfig.ReturnOrderDescption + "金额：" + order.DishSaleAmount.ToFixedStr(2),
                    });

                    //整单退单，只打印退菜部分，所以要传需要打印的orderDishId
                    PrtOrderCollection cheInfo = null;
                    // When neetKitPrint is true, BatchReturnDishes has already sent the kitchen
                    // print. Otherwise this branch prints the local ReturnDish bill, and only for
                    // the order-dish ids that were actually returned.
                    if (!neetKitPrint && toReturnDish.Count != 0)
                    {
                        cheInfo = new PrtOrderCollection();
                        cheInfo.Add(orderId, toReturnDish.Select(o => o.OrderDishId).ToList());
                        PrintService.Instance.PrintLocalTableBill(cheInfo, config, KitPrintType.ReturnDish, false);
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("ReturnAllDish->写日志和打印错误!", ex);
                }
            }
            catch (Exception ex)
            {
                DbUtil.DataManager.RollbackTransaction();
                // MessageException and BusinessException reach the caller unchanged. Any other
                // error is logged and replaced with a generic BusinessException.
                if (ex is MessageException || ex is BusinessException)
                {
                    throw ex;
                }
                LogUtil.Error("退单错误，" + ex.Message, ex);
                throw new BusinessException(ROMConfig.ReturnOrderDescption + "错误");
            }
        }

        /// <summary>
        /// 批量退菜
        /// </summary>
        /// <param name="order"></param>
        /// <param name="reasonId"></param>
        /// <param name="authorId"></param>
        /// <param name="allowReturnDish"></param>
        /// <param name="isPrint">是否打印</param>
        public List<OrderDishInfo> BatchReturnDishes(DiningOrderInfo order, int reasonId, int authorId, List<OrderDishInfo> allowReturnDish, bool isPrint)
        {
            List<OrderDishInfo> toReturnDish = new List<OrderDishInfo>();
            MemberCardViewModel memberCard = null;

            // The member card is loaded only when some dish is FillUpMemberPrice and the order has
            // a card. If loading fails, memberCard stays null and is passed on as null.
            if (allowReturnDish.Exists(o => o.IsFreeDish == (int)IsFreeDishType.FillUpMemberPrice) && order.MemberCardId > 0)
            {
                try
                {
                    memberCard = ROMMemberProxy.Instance.GetMemberInfoByCardId(order.MemberCardId, false);
                }
                catch { }//异常不管,,, 放行 
            }
            foreach (var dish in allowReturnDish)
            {   
                // The remaining quantity is returned in one step; for example, DishNum 5 with 2
                // already returned gives 3.
                var dishNumRefund = dish.DishNum - dish.DishReturnCount;
                //判断该菜品如果是赠菜,退所有的菜品订单。
                if (dish.IsFreeDish != (int)IsFreeDishType.Present)
                {
                    List<OrderDishInfo> orderDishes = OrderBiz.Instance.GetOrderDishByOrderId(dish.DiningOrderId, false);  //订单菜品情况
                    OrderDishInfo currenorderDish = orderDishes.Find(t => t.OrderDishId == dish.OrderDishId);
                    List<OrderDishInfo> childDish = orderDishes.GetMultiDishChildDishes(dish.OrderDishId);
                    List<OrderDishInfo> toCancelOrderDishList = new List<OrderDishInfo>();
                    toCancelOrderDishList.Add(currenorderDish);//当退菜的时候，有两个赠菜，退赠菜的情况。
                    if (childDish != null) //如果下面有赠菜
                    {
                        toCancelOrderDishList.AddRange(childDish);
                    }
                    this.CancelFreeOrderDishes(order, toCancelOrderDishList, memberCard, false, orderDishes);
                }
                var createdReturnDishes = this.InternalCreateDishReturn(
                    order.OrderId,
                    dish.OrderDishId,
                    dishNumRefund, //number为负表示整单退  为0表示剩余数量一次性退完
                    reasonId,
                    authorId, null, false);
                // A null result adds nothing to the list.
                if (createdReturnDishes!=null ) //如果退不是商品就返回null,...
                {
                    toReturnDish.AddRange(createdReturnDishes);
                }

            }
            // For orders other than Snack, the order amount is recomputed once after all return
            // rows exist. The resulting settlement is then passed to CrossOrderReturnDish for each
            // dish.
            if (order.OrderProperty != (int)OrderPropertyType.Snack)
            {
                ConsumptionSettle consumptionSettle = ConsumptionOrder.UpdateOrderAmount(order.OrderId);
                foreach (var dish in allowReturnDish) //退掉已经点的，但是主单没有的商品。
                {

                    this.CrossOrderReturnDish(
                    consumptionSettle,
                    order.OrderId,
                    dish.OrderDishId
                    );
                }

            }

            List<LocalPrintReturnResult> localResult = null;
            // Kitchen print is requested only for the ids actually returned in this batch.
            if (isPrint)
            {
                KitOrderCollection kitOrders = new KitOrderCollection(KitPrintType.ReturnDish);
                kitOrders.Add(order.OrderId, toReturnDish.Select(m => m.OrderDishId).ToList(), "", false);
                localResult = PrintBiz.Instance.PrintKitDishBill(kitOrders);
            }
            // Has a value only when printing was requested and PrintKitDishBill returned results.
            // Those results go to the local printer using DeviceConfig.Default, not a config
            // passed by the caller.
            if (localResult != null)
            { //目前只支持退单本地打印，不支持服务器打印
                Print.LocalPrint.Instance.PrintLocalKitBill(localResult, DeviceConfig.Default);
            }
            return toReturnDish;
        }

        /// <summary>
        /// 点菜
        /// </summary>
        /// <param name="dishModel">菜品实体</param>
        /// <param name="unitId">单位ID</param>
        /// <param name="dishNum">数量</param>
        /// <param name="createdBy">创建人</param>
        /// <returns>是否成功</returns>
        public List<OrderDishViewModel> OrderDish(DishPriceModel dishModel, int unitId, decimal dishNum, int createdBy = 0)
        {
            // If the dish has no unit matching unitId, an empty list is returned and no record is
            // created.
            var portion = dishModel.Units.Find(o => o.PortionsId == unitId);
            if (portion == null)
            {
                return new List<OrderDishViewModel>();
            }
            var result = new List<OrderDishViewModel>();
            // The main record is created first, because its OrderDishId becomes BelongOrderDishId
            // for every child record.
            var orderDish = BusinessLogicBiz.OrderOneDish(dishModel, portion, dishNum, createdBy);//创建了点菜记录
            result.Add(orderDish);
            // A group package with no package definition, or with both the required list and the
            // group list empty, is logged and turned into a Common dish. The result then holds
            // only the main record.
            if (orderDish.DishProperty == (int)DishPropertyType.GroupPackageDish)
            {
                var packageDish = DishPackageBiz.Instance.Get(orderDish.DishId);
                if (packageDish == null || ((packageDish.MustPackageDishList == null || packageDish.MustPackageDishList.Count == 0) &&
                    (packageDish.PackageGroupList == null || packageDish.PackageGroupList.Count == 0)))
                {
                    LogUtil.Warn("套餐" + orderDish.DishName + "未找到子商品，系统自动转换成普通菜！");
                    orderDish.DishProperty = (int)DishPropertyType.Common;
                }
                else
                {
                    // The required list takes priority; the group list is expanded only when the
                    // required list is empty.
                    if (packageDish.MustPackageDishList != null && packageDish.MustPackageDishList.Count > 0)
                    {
                        // All dishes are mapped by id so each child can be looked up; ToDictionary
                        // throws if two dishes share an id.
                        Dictionary<int, DishViewModel> dishModelList
                           = DishBiz.Instance.FindDishViewList().ToDictionary(m => (int)m.Dish.DishId, v => v);
                        foreach (var mustDish in packageDish.MustPackageDishList)
                        {
                            var subUnitId = mustDish.CurrentDishPortion.DishPortionsId;
                            var subDishId = mustDish.Dish.DishId;
                            DishViewModel subDishModel;
                            // A child dish missing from that map stops the expansion with a
                            // MessageException.
                            if (!dishModelList.TryGetValue(subDishId, out subDishModel))
                            {
                                throw new MessageException("菜品不存在");
                            }
                            var subDishPriceModel = subDishModel.ToDishPriceModel();
                            // Child quantity is the per-package quantity times the main quantity.
                            // For example, 2 per package times 3 packages gives 6.
                            var subOrderDish = BusinessLogicBiz.OrderOneDish(subDishPriceModel,
                            subDishPriceModel.Units.Find(o => o.PortionsId == subUnitId),
                            mustDish.PackageDish.DishNum * orderDish.DishNum, 0);

                            // Child records carry no add-on price and no requests, and are marked
                            // ChildDish. They copy the main dish's discounts, free flag, price
                            // type and discount type, so their amounts follow the main dish.
                            subOrderDish.DishPriceAdd = 0;
                            subOrderDish.BelongOrderDishId = orderDish.OrderDishId;
                            subOrderDish.DishRequestList = new List<OrderDishRequestMappingInfo>();
                            subOrderDish.DishProperty = (int)DishPropertyType.ChildDish;
                            subOrderDish.PackageDishId = mustDish.PackageDish.PackageDishId;
                            subOrderDish.ReplacePackageDishId = 0;
                            subOrderDish.Discount = orderDish.Discount;//继承主菜单的折扣 checkdom2便捷多计算
                            subOrderDish.NormalDiscount = orderDish.NormalDiscount;
                            subOrderDish.MemberDiscount = orderDish.MemberDiscount;
                            subOrderDish.IsFreeDish = orderDish.IsFreeDish;
                            subOrderDish.PriceType = orderDish.PriceType;
                            subOrderDish.DiscountType = orderDish.DiscountType;
                            result.Add(subOrderDish);
                        }
                    }
                    else if (packageDish.PackageGroupList != null && packageDish.PackageGroupList.Count > 0)
                    {
                        var dishModelList
                           = DishBiz.Instance.FindDishViewList().ToDictionary(m => (int)m.Dish.DishId, v => v);
                        foreach (var groupList in packageDish.PackageGroupList)
                        {
                            // Only the required items of each group are added here; nothing else
                            // in the group is ordered by this method.
                            foreach (var mustDish in groupList.PackageGroupMustDishList)
                            {
                                var subUnitId = mustDish.CurrentDishPortion.DishPortionsId;
                                var subDishId = mustDish.Dish.DishId;
                                DishViewModel subDishModel;
                                if (!dishModelList.TryGetValue(subDishId, out subDishModel))
                                {
                                    throw new MessageException("菜品不存在");
                                }
                                var subDishPriceModel = subDishModel.ToDishPriceModel();
                                var subOrderDish = BusinessLogicBiz.OrderOneDish(subDishPriceModel,
                                subDishPriceModel.Units.Find(o => o.PortionsId == subUnitId),
                                mustDish.PackageDish.DishNum * orderDish.DishNum, 0);

                                subOrderDish.DishPriceAdd = 0;
                                subOrderDish.BelongOrderDishId = orderDish.OrderDishId;
                                subOrderDish.DishRequestList = new List<OrderDishRequestMappingInfo>();
                                subOrderDish.DishProperty = (int)DishPropertyType.ChildDish;
                                subOrderDish.PackageDishId = mustDish.PackageDish.PackageDishId;
                                subOrderDish.ReplacePackageDishId = 0;
                                subOrderDish.Discount = orderDish.Discount;//继承主菜单的折扣 checkdom2便捷多计算
                                subOrderDish.NormalDiscount = orderDish.NormalDiscount;
                                subOrderDish.MemberDiscount = orderDish.MemberDiscount;
                                subOrderDish.IsFreeDish = orderDish.IsFreeDish;
                                subOrderDish.PriceType = orderDish.PriceType;
                                subOrderDish.DiscountType = orderDish.DiscountType;
                                result.Add(subOrderDish);
                            }
                        }
                    }
                }
            }
            // The main record comes first, followed by the child records in package order.
            return result;
        }
        #endregion
    }
}
