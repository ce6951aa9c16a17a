/*
 * Turns order-dish records into print line objects and shapes them into table bills.
 * ConvertToOrderDishList fills each line with catalogue data: the dish, portions, the category
 * pair, the department, the waiter, requests and the return reason. It can also adjust line
 * amounts. GroupListOrderDish and its package-detail variant reorder package lines, copy parent
 * categories onto child lines, bucket lines by big category, small category or production
 * department, then total and number each bucket. GetTableBillPrintGrid and
 * GetOpenTableBillPrintGrid call GetKitBaseDataSource for header fields, sort and group the lines,
 * and pass the filled TableBillDataSource to PrtEngine to get a PGrid. Many steps change the
 * passed OrderDish and KitOrderInfo objects in place, so the order of calls matters.
 */
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 打印相关工具
    /// </summary>
    public class PrintUnitl
    {
        /// <summary>
        /// 将DataModel转换为打印对象
        /// </summary>
        /// <param name="orderList">订单菜品列表</param>
        /// <param name="businessDate">营业日期</param>
        /// <param name="isPrintByDishOrType">是否按点菜顺序和菜品排序打印</param>
        /// <param name="isDishAmountExcludeCookingAmount">菜品实销额是否排除时价菜本身的做法金额</param>
        /// <param name="isDishOrgAmountExcludeCookingAmount">菜品原始销售额是否排除做法金额</param>
        /// <param name="isPresentDishOrgAmountShowZero">赠送菜品原始额是否显示0</param>
        /// <returns></returns>
        public static List<DALLALIN.RMS.DTO.OrderDish> ConvertToOrderDishList(List<DALLALIN.RMS.DTO.DataModel.OrderDishInfo> orderList, DateTime businessDate, bool isPrintByDishOrType = false, 
                                                                         bool isDishAmountExcludeCookingAmount = false,
                                                                         bool isDishOrgAmountExcludeCookingAmount = false,
                                                                         bool isPresentDishOrgAmountShowZero = false)
        {
            // Builds one OrderDish per input line through PrtUnitl.ConvertToOrderDish. Catalogue
            // references are matched against lists that are loaded once per call, not once per
            // line. A null or empty orderList returns a new empty list before any lookup runs, and
            // that early return also guards the orderList[0] reads below.
            List<OrderDish> listOrderDish = new List<OrderDish>();
            if (orderList == null || orderList.Count <= 0) { return listOrderDish; }

            List<DishTypeInfo> dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();
            List<DishInfo> dishList = DishBiz.Instance.FindAllDishList();
            List<DishPortionsInfo> portionsList = DishDealBiz.Instance.FindDishPortionsList();
            List<DishPortionsMappingInfo> portionsMapList = DishBiz.Instance.FindDishPortionsMappingList();
            // Request mappings are fetched for orderList[0].DiningOrderId only, and so are the
            // authorizer records below. The input is therefore expected to hold lines of one
            // order; a line from another order finds no requests and no return reason.
            List<OrderDishRequestMappingInfo> dishRequestsMapList = OrderBiz.Instance.FindOrderDishRequestsByOrderId(orderList[0].DiningOrderId, businessDate);
            List<OrderDishOperationAuthorizerInfo> dishOperationAuthorizer = new List<OrderDishOperationAuthorizerInfo>();
            // The POS group setting is read once here. Both the per-line sort fields and the final
            // reordering check it together with isPrintByDishOrType.
            PrintDishGroupType posPrtGroup = (PrintDishGroupType)PrintSetting.Instance.PosPrtGroup;
            // The authorizer query is skipped when no line carries a positive ReturnOrderDishId.
            // The list then stays empty, and the Find inside the loop returns null.
            if (orderList.Exists(o => o.ReturnOrderDishId > 0))
            {
                dishOperationAuthorizer = OrderBiz.Instance.FindOperationAuthorizersByOrderId(orderList[0].DiningOrderId, businessDate);
            }

            orderList.ForEach(o =>
            {
                var model = PrtUnitl.ConvertToOrderDish(o);
                var dish = dishList.Find(d => d.DishId.Equals(o.DishId));
                // A dish missing from the catalogue still produces a line, but only with empty
                // category objects. It gets no Dish, portions, waiter, requests, department, sort
                // fields or amount changes, and its OrderTypeSort stays as ConvertToOrderDish set
                // it.
                if (dish == null)
                {
                    model.DishSmallType = new DishTypeInfo();
                    model.DishBigType = new DishTypeInfo();
                }
                else
                {
                    model.Dish = dish;
                    // Portions are matched on DishPortionsId alone, and the portion mapping on
                    // both DishId and DishPortionsId. Either may stay null when nothing matches.
                    model.DishPortions = portionsList.Find(p => p.DishPortionsId == model.DishPortionsId);
                    model.DishPortionMap = portionsMapList.Find(pm => pm.DishId == model.DishId && pm.DishPortionsId == model.DishPortionsId);
                    // The waiter is looked up for each line separately, keyed by the line's Waiter
                    // value.
                    model.WaiterInfo = StaffBiz.Instance.GetStaffById(model.Waiter);
                    model.DishRequestList = dishRequestsMapList.FindAll(r => r.OrderDishId == model.OrderDishId);
                    // For a returned line, the reason comes from the authorizer record with the
                    // same OrderDishId and OperationType 2. A missing record, or a reason id of 0
                    // or less, leaves DishReturnReason unset.
                    if (o.ReturnOrderDishId > 0)
                    {
                        var opr = dishOperationAuthorizer.Find(t => o.OrderDishId == t.OrderDishId && t.OperationType == 2);
                        if (opr != null && opr.OperationReasonId > 0)
                        {
                            model.DishReturnReason = ReasonBiz.Instance.GetReasonTextById(opr.OperationReasonId);
                        }
                    }
                    // The small category is the dish's own DishTypeId, and the big category is
                    // that type's ParentId. Both fall back to a new DishTypeInfo instead of null,
                    // so the grouping methods can read DishTypeName and SortOrder without null
                    // checks.
                    model.DishSmallType = dishTypeList.Find(t => t.DishTypeId == dish.DishTypeId);
                    if (model.DishSmallType == null)
                    {
                        model.DishSmallType = new DishTypeInfo();
                    }
                    model.DishBigType = dishTypeList.Find(t => t.DishTypeId == model.DishSmallType.ParentId);
                    if (model.DishBigType == null)
                    {
                        model.DishBigType = new DishTypeInfo();
                    }
                    // DepartmentId is resolved from the catalogue dish. GroupListOrderDish later
                    // groups by it and may replace it on child lines with the parent's value.
                    model.DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish);
                    // In print-by-type mode with no POS grouping, the catalogue SortIndex moves
                    // into OrderTypeSort and SortIndex is zeroed. A later ordering by SortIndex
                    // then sees only ties, and because OrderBy is stable it keeps the
                    // OrderTypeSort order.
                    if (isPrintByDishOrType && posPrtGroup == PrintDishGroupType.None)
                    {
                        model.OrderTypeSort = (int)dish.SortIndex;
                        model.SortIndex = 0;
                    }

                    //菜品实销额是否排除时价菜本身的做法金额
                    if (isDishAmountExcludeCookingAmount) { model.DishSaleAmount -= model.ActualCookingPrice; }
                    //菜品原始销售额是否排除做法金额
                    if (isDishOrgAmountExcludeCookingAmount) { model.DishOrgSaleAmount -= model.CookingPrice; }
                    //赠送菜品原始额是否显示0
                    if (isPresentDishOrgAmountShowZero && model.IsFreeDish == 1)
                    {
                        // The flags apply in sequence. With DishSaleAmount 50 and
                        // ActualCookingPrice 5, the sale amount becomes 45. DishOrgSaleAmount
                        // drops by CookingPrice, and for a free dish (IsFreeDish 1) this zero then
                        // overrides that subtraction.
                        model.DishOrgSaleAmount = 0;
                    }

                }
                // Every input line yields exactly one output line, in input order, whether or not
                // its dish was found.
                listOrderDish.Add(model);
            });
            // The same two conditions as the per-line step decide the final ordering. OrderBy is
            // stable, so lines sharing an OrderTypeSort keep their input order.
            if (isPrintByDishOrType && posPrtGroup == PrintDishGroupType.None)
            {
                listOrderDish = listOrderDish.OrderBy(a => a.OrderTypeSort).ToList();
            }
            return listOrderDish;
        }

        /// <summary>
        /// 将DataModel转换为打印对象
        /// </summary>
        /// <param name="orderList">订单菜品列表</param>
        /// <returns></returns>
        public static List<DALLALIN.RMS.DTO.OrderDish> ConvertToOrderDishList(List<DALLALIN.RMS.DTO.OrderDishViewModel> orderList)
        {
            // Does the same enrichment for view-model lines, with fewer inputs. There is no
            // business date, request lists are taken from each view model instead of being
            // queried, and there are no amount flags or type ordering. Null or empty input returns
            // an empty list.
            List<OrderDish> listOrderDish = new List<OrderDish>();
            if (orderList == null || orderList.Count <= 0) { return listOrderDish; }

            List<DishTypeInfo> dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();
            List<DishInfo> dishList = DishBiz.Instance.FindAllDishList();
            List<DishPortionsInfo> portionsList = DishDealBiz.Instance.FindDishPortionsList();
            List<DishPortionsMappingInfo> portionsMapList = DishBiz.Instance.FindDishPortionsMappingList();
            List<OrderDishOperationAuthorizerInfo> dishOperationAuthorizer = new List<OrderDishOperationAuthorizerInfo>();
            if (orderList.Exists(o => o.ReturnOrderDishId > 0))
            {
                // Authorizers are looked up by the first line's DiningOrderId with no business
                // date. The list stays empty unless some line has a positive ReturnOrderDishId.
                dishOperationAuthorizer = OrderBiz.Instance.FindOperationAuthorizersByOrderId(orderList[0].DiningOrderId);
            }
            orderList.ForEach(o =>
            {
                var model = PrtUnitl.ConvertToOrderDish(o);
                var dish = dishList.Find(d => d.DishId.Equals(o.DishId));
                if (dish == null)
                {
                    model.DishSmallType = new DishTypeInfo();
                    model.DishBigType = new DishTypeInfo();
                }
                else
                {
                    model.Dish = dish;
                    model.DishPortions = portionsList.Find(p => p.DishPortionsId == model.DishPortionsId);
                    model.DishPortionMap = portionsMapList.Find(pm => pm.DishId == model.DishId && pm.DishPortionsId == model.DishPortionsId);
                    model.WaiterInfo = StaffBiz.Instance.GetStaffById(model.Waiter);
                    // Requests come straight from the view model, so their contents depend on what
                    // the caller loaded.
                    model.DishRequestList = o.DishRequestList;
                    if (o.ReturnOrderDishId > 0)
                    {
                        var opr = dishOperationAuthorizer.Find(t => o.OrderDishId == t.OrderDishId && t.OperationType == 2);
                        if (opr != null && opr.OperationReasonId > 0)
                        {
                            model.DishReturnReason = ReasonBiz.Instance.GetReasonTextById(opr.OperationReasonId);
                        }
                    }
                    // The category fallbacks match the other overload, so grouping can read the
                    // category fields of every found dish.
                    model.DishSmallType = dishTypeList.Find(t => t.DishTypeId == dish.DishTypeId);
                    if (model.DishSmallType == null)
                    {
                        model.DishSmallType = new DishTypeInfo();
                    }
                    model.DishBigType = dishTypeList.Find(t => t.DishTypeId == model.DishSmallType.ParentId);
                    if (model.DishBigType == null)
                    {
                        model.DishBigType = new DishTypeInfo();
                    }
                    // Nothing after this point adjusts amounts or sort order. A caller that needs
                    // those must apply them itself, as GetTableBillPrintGrid does with the print
                    // parameter config.
                    model.DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish);
                }
                listOrderDish.Add(model);
            });
            return listOrderDish;
        }

        /// <summary>
        /// 对DataModel进行分组
        /// </summary>
        /// <param name="listOrderDish">一个订单下的菜品列表</param>
        /// <param name="groupType">分组方式</param>
        /// <param name="groupLineWay">分组界线</param>
        /// <returns></returns>
        public static Dictionary<GroupOrderDish, List<OrderDish>> GroupListOrderDish(List<OrderDish> listOrderDish, List<OrderDish> listAllOrderDish, PrintDishGroupType groupType, 
                                                                                     PrintDishGroupTypeList groupDetailType, PrtGroupLineType groupLineWay = PrtGroupLineType.ShowLine,
                                                                                     bool isAutoCalcReturnDish = true, bool isPrintByDishOrType = false)
        {
            // Optionally reorders package lines, fixes returned counts, copies parent categories
            // onto child lines, buckets lines by groupType, then totals and numbers each bucket.
            // The result maps a GroupOrderDish header to its lines.
            List<OrderDish> listNewOrderDish = new List<OrderDish>();
            // Reordering happens only when some line is a package main and
            // PosPackageSubDishOrderType is positive. Otherwise the input list is used as given.
            if (listOrderDish.Exists(t => t.IsPackageMain))
            {
                int PosPackageSubDishOrderType = PrintSetting.Instance.PosPackageSubDishOrderType;

                if (PosPackageSubDishOrderType > 0)
                {
                    List<long> orderDishIds = new List<long>();

                    // Rebuilds the list so each package main is directly followed by its children.
                    // Example with type 1: [A main id 1, x child of 1 with big SortOrder 3, B
                    // plain id 2, y child of 1 with SortOrder 1] becomes [A, y, x, B]. Children
                    // are never taken from this outer loop itself, so a child whose main is not in
                    // the list does not reach the rebuilt list.
                    foreach (var orderDish in listOrderDish)
                    {
                        if (!orderDish.IsPackageChild)
                        {
                            // A main is added once per OrderDishId and only when that id is
                            // positive. orderDishIds records it, so a repeated id is skipped.
                            if (orderDish.OrderDishId > 0 && !orderDishIds.Contains(orderDish.OrderDishId) && orderDish.IsPackageMain)
                            {
                                listNewOrderDish.Add(orderDish);
                                var subDishList = listOrderDish.FindAll(r => r.BelongOrderDishId == orderDish.OrderDishId && r.IsPackageChild);
                                // Value 1 sorts the children by big-category SortOrder and value 2
                                // by small-category SortOrder. Any other positive value keeps
                                // their list order. These sorts use each child's own categories,
                                // because children inherit from their parent only further down.
                                if (PosPackageSubDishOrderType == 1)
                                {
                                    subDishList = subDishList.OrderBy(t => t.DishBigType.SortOrder).ToList();
                                }
                                else if (PosPackageSubDishOrderType == 2)
                                {
                                    subDishList = subDishList.OrderBy(t => t.DishSmallType.SortOrder).ToList();
                                }
                                listNewOrderDish.AddRange(subDishList);
                                orderDishIds.Add(orderDish.OrderDishId);
                            }
                            // Plain lines stay in place and are also deduplicated by OrderDishId.
                            // Two plain lines sharing an id, including 0, keep only the first.
                            if (!orderDish.IsPackageChild && !orderDish.IsPackageMain && !orderDishIds.Contains(orderDish.OrderDishId))
                            {
                                listNewOrderDish.Add(orderDish);
                                orderDishIds.Add(orderDish.OrderDishId);
                            }
                        }
                    }

                }
                else
                {
                    listNewOrderDish = listOrderDish;
                }

            }
            else
            {
                listNewOrderDish = listOrderDish;
            }

            // When reordering ran, this is a new list and the caller's list keeps its order.
            // Otherwise it is the caller's own list. Either way, the OrderDish objects in it are
            // changed in place below.
            listOrderDish = listNewOrderDish;

            Dictionary<GroupOrderDish, List<OrderDish>> retValue = new Dictionary<GroupOrderDish, List<OrderDish>>();

            // When isAutoCalcReturnDish is false, as both table-bill methods pass it, this step is
            // skipped entirely.
            if (isAutoCalcReturnDish)
            {
                listOrderDish.ForEach(orderDish =>
                {
                    // A line with a positive DishReturnCount is recomputed only when no line in
                    // this list points back to it through ReturnOrderDishId. MineReturnOrderDish
                    // is given listAllOrderDish, not just this list.
                    if (orderDish.DishReturnCount > 0 && listOrderDish.FindAll(o => o.ReturnOrderDishId > 0 && o.ReturnOrderDishId.Equals(orderDish.OrderDishId)).Count <= 0)
                    {
                        //在托单情况下，退菜不会有已退的菜品，需要手动计算退菜
                        orderDish.MineReturnOrderDish(listAllOrderDish);
                    }
                });
            }

            //构建关联子菜菜品的大类和小类分类信息（针对那些没有设置大小类分类信息的菜品）
            listOrderDish.ForEach(o =>
            {
                // Package and multi-dish children take the big category, small category and
                // department of the line whose OrderDishId equals their BelongOrderDishId. This
                // places them in the parent's group below. The TeaType test is on the child
                // itself, so a child with TeaType 3 keeps its own values, as does a child whose
                // parent is not in this list.
                if (o.IsPackageChild || o.IsMultiDishChild)
                {
                    var parentDish = listOrderDish.Find(dish => o.BelongOrderDishId.Equals(dish.OrderDishId) && o.TeaType != 3);
                    if (parentDish != null)
                    {
                        o.DishBigType = parentDish.DishBigType;
                        o.DishSmallType = parentDish.DishSmallType;
                        o.DepartmentId = parentDish.DepartmentId;
                    }
                }

            });

            var tmpDic = new Dictionary<string, List<OrderDish>>();
            // Merges lines under an existing key instead of adding a duplicate name. The first
            // list stored for a key is kept and later lists are appended into it, so that list
            // object grows.
            void AddOrAppend(string key, List<OrderDish> dishes)
            {
                if (!tmpDic.ContainsKey(key))
                {
                    tmpDic.Add(key, dishes);
                }
                else
                {
                    tmpDic[key].AddRange(dishes);
                }
            }

            switch (groupType)
            {
                // With no grouping, a single group keyed by the empty string holds the whole list.
                case PrintDishGroupType.None:
                    {
                        tmpDic.Add("", listOrderDish);
                        break;
                    }
                case PrintDishGroupType.Parent:
                    {
                        // Big categories are grouped by name and SortOrder together. Two
                        // categories with the same name but different SortOrder make two groups,
                        // which are then merged under the repeated name.
                        var groupDic = listOrderDish.GroupBy(o => new { DishTypeName = o.DishBigType.DishTypeName, SortOrder = o.DishBigType.SortOrder })
                                                    .ToDictionary(k => k.Key, v => v.ToList());
                        // With isPrintByDishOrType, the category groups pass through an ordering
                        // by big-category SortOrder before they are added. Otherwise no SortOrder
                        // ordering is applied.
                        if (isPrintByDishOrType)
                        {
                            groupDic = groupDic.OrderBy(o => o.Key.SortOrder).ToDictionary(k => k.Key, v => v.Value);
                        }
                        foreach (var key in groupDic.Keys)
                        {
                            var tmpList = groupDic[key].ToList();
                            if (tmpList.Count > 0)
                            {
                                // A null category name becomes "(分类被删除)". Only a name that is
                                // exactly the empty string gets past the ?? and then fails
                                // IsNullOrEmpty; those lines are left out of every group.
                                string tmpKey = key.DishTypeName ?? "(分类被删除)";
                                if (!string.IsNullOrEmpty(tmpKey))
                                {
                                    AddOrAppend(tmpKey, tmpList);
                                }
                            }
                        }
                        break;
                    }
                case PrintDishGroupType.Child:
                    {
                        // Small categories are keyed by name, SortOrder and DishTypeId, so
                        // same-named categories with different ids form separate GroupBy groups
                        // that AddOrAppend then merges under one name. A null name goes into the
                        // empty-string group, and no lines are dropped in this case.
                        var groupDic = listOrderDish.GroupBy(o => new { DishTypeName = o.DishSmallType.DishTypeName, SortOrder = o.DishSmallType.SortOrder, DishTypeId = o.DishSmallType.DishTypeId })
                                                    .ToDictionary(k => k.Key, v => v.ToList());
                        if (isPrintByDishOrType)
                        {
                            groupDic = groupDic.OrderBy(o => o.Key.SortOrder).ToDictionary(k => k.Key, v => v.Value);
                        }
                        foreach (var key in groupDic.Keys)
                        {
                            var tmpList = groupDic[key].ToList();
                            if (tmpList.Count > 0)
                            {
                                string tmpKey = key.DishTypeName ?? "";
                                AddOrAppend(tmpKey, tmpList);
                            }
                        }
                        break;
                    }
                case PrintDishGroupType.Department:
                    {
                        // Lines are grouped by DepartmentId. That value was resolved per dish by
                        // ConvertToOrderDishList and may have been overwritten with the parent's
                        // value by the child step above.
                        var groupDic = listOrderDish.GroupBy(o => o.DepartmentId);
                        var departmentList = DishDepartmentBiz.Instance.FindProduceDepartmentList();
                        foreach (var group in groupDic)
                        {
                            List<OrderDish> list = group.ToList();

                            // Dishes whose DepartmentId matches no produce department are grouped
                            // as "[无出品部]". A second group that resolves to a name already present
                            // is merged into it.
                            string tmpKey = "[无出品部]";
                            // The department is matched on DepartmentArchivesId against the
                            // produce-department list, which is loaded once for this call.
                            var department = departmentList.Find(t => t.DepartmentArchivesId == group.Key);
                            if (department != null)
                            {
                                tmpKey = department.DepartmentName;
                            }
                            if (list.Count > 0)
                            {
                                AddOrAppend(tmpKey, list);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            // OrderNum runs across all groups instead of restarting in each one. Example: groups
            // [A, child a1, B] and [C] give A "1", a1 "", B "2" and C "3".
            int orderNum = 1;

            foreach (var key in tmpDic.Keys)
            {
                // Totals skip package children, so a package is counted once, through its main
                // line. Example: a main of 88 with children of 30 and 58 gives Money 88, not 176.
                // Money and DishOrgSaleAmount hold the same sum, and multi-dish children are not
                // excluded here.
                var noSubOrderDish = tmpDic[key].Where(t => !t.IsPackageChild);

                //生成一个分类
                var group = new GroupOrderDish
                {
                    Name = key,
                    Money = noSubOrderDish.Sum(o => o.DishOrgSaleAmount),
                    AfterDiscountAmount = noSubOrderDish.Sum(o => o.AfterDiscountAmount),
                    DishOrgSaleAmount = noSubOrderDish.Sum(o => o.DishOrgSaleAmount),
                    DishSaleAmount = noSubOrderDish.Sum(o => o.DishSaleAmount),
                    GroupLineWay = groupLineWay
                };

                //把菜品码数赋值
                var tmpValue = new List<OrderDish>();

                // Lines are attached and numbered only when there is no grouping or the detail
                // type is ByNumber. For any other detail type, the header maps to a new empty
                // list: only its name and totals reach the result, and no OrderNum is written.
                if (groupType == PrintDishGroupType.None || groupDetailType == PrintDishGroupTypeList.ByNumber)
                {
                    tmpValue = tmpDic[key];
                }

                tmpValue.ForEach(o =>
                {
                    // Package and multi-dish children get an empty OrderNum and do not advance the
                    // counter, so the numbers count only top-level lines.
                    if (o.IsPackageChild || o.IsMultiDishChild)
                    {
                        o.OrderNum = "";
                    }
                    else
                    {
                        o.OrderNum = orderNum.ToString();
                        orderNum++;
                    }
                });

                retValue.Add(group, tmpValue);

            }
            return retValue;
        }

        /// <summary>
        /// 对DataModel进行分组,同时返回套餐子菜的详情
        /// </summary>
        /// <param name="listOrderDish">一个订单下的菜品列表</param>
        /// <param name="listAllOrderDish"></param>
        /// <param name="groupType">分组方式</param>
        /// <param name="groupDetailType"></param>
        /// <param name="GroupLineWay"></param>
        /// <param name="isAutoCalcReturnDish"></param>
        /// <param name="isPrintByDishOrType"></param>
        /// <returns></returns>
        public static (Dictionary<GroupOrderDish, List<OrderDish>>, Dictionary<long, Dictionary<GroupOrderDish, List<OrderDish>>>) GroupListOrderDishWithPackageDetail(List<OrderDish> listOrderDish, List<OrderDish> listAllOrderDish, PrintDishGroupType groupType,
                                                                         PrintDishGroupTypeList groupDetailType, PrtGroupLineType groupLineWay = PrtGroupLineType.ShowLine,
                                                                         bool isAutoCalcReturnDish = true, bool isPrintByDishOrType = false)
        {
            // Runs the same steps as GroupListOrderDish and adds a second result. That result maps
            // each package main's OrderDishId to its children, grouped by
            // PosPackageDetailGroupType.
            List<OrderDish> listNewOrderDish = new List<OrderDish>();

            // This setting chooses how package children are grouped in the detail map. None leaves
            // the map empty.
            PrintDishGroupType posPackageDetailGroupType = (PrintDishGroupType)PrintSetting.Instance.PosPackageDetailGroupType;

            // Reordering is the same as in GroupListOrderDish. Each package main is followed by
            // its children, sorted per PosPackageSubDishOrderType; plain lines stay in place, and
            // lines are deduplicated by OrderDishId.
            if (listOrderDish.Exists(t => t.IsPackageMain))
            {
                int PosPackageSubDishOrderType = PrintSetting.Instance.PosPackageSubDishOrderType;

                if (PosPackageSubDishOrderType > 0)
                {
                    List<long> orderDishIds = new List<long>();

                    foreach (var orderDish in listOrderDish)
                    {
                        if (!orderDish.IsPackageChild)
                        {
                            if (orderDish.OrderDishId > 0 && !orderDishIds.Contains(orderDish.OrderDishId) && orderDish.IsPackageMain)
                            {
                                listNewOrderDish.Add(orderDish);
                                var subDishList = listOrderDish.FindAll(r => r.BelongOrderDishId == orderDish.OrderDishId && r.IsPackageChild);
                                if (PosPackageSubDishOrderType == 1)
                                {
                                    subDishList = subDishList.OrderBy(t => t.DishBigType.SortOrder).ToList();
                                }
                                else if (PosPackageSubDishOrderType == 2)
                                {
                                    subDishList = subDishList.OrderBy(t => t.DishSmallType.SortOrder).ToList();
                                }
                                listNewOrderDish.AddRange(subDishList);
                                orderDishIds.Add(orderDish.OrderDishId);
                            }
                            if (!orderDish.IsPackageChild && !orderDish.IsPackageMain && !orderDishIds.Contains(orderDish.OrderDishId))
                            {
                                listNewOrderDish.Add(orderDish);
                                orderDishIds.Add(orderDish.OrderDishId);
                            }
                        }
                    }

                }
                else
                {
                    listNewOrderDish = listOrderDish;
                }

            }
            else
            {
                listNewOrderDish = listOrderDish;
            }

            listOrderDish = listNewOrderDish;

            Dictionary<GroupOrderDish, List<OrderDish>> retValue = new Dictionary<GroupOrderDish, List<OrderDish>>();

            // Runs only when isAutoCalcReturnDish is true, and GetTableBillPrintGrid passes false.
            // A line is recomputed only when no line in the list points back to it.
            if (isAutoCalcReturnDish)
            {
                listOrderDish.ForEach(orderDish =>
                {
                    if (orderDish.DishReturnCount > 0 && listOrderDish.FindAll(o => o.ReturnOrderDishId > 0 && o.ReturnOrderDishId.Equals(orderDish.OrderDishId)).Count <= 0)
                    {
                        //在托单情况下，退菜不会有已退的菜品，需要手动计算退菜
                        orderDish.MineReturnOrderDish(listAllOrderDish);
                    }
                });
            }

            var dicSubOrderDishGroup = new Dictionary<long, Dictionary<GroupOrderDish, List<OrderDish>>>();

            // The detail map is built before child lines inherit their parent's categories further
            // down. Children are therefore grouped here by their own big category, small category
            // or department, while in the main groups they follow the parent.
            if (posPackageDetailGroupType != PrintDishGroupType.None)
            {
                // 套菜子菜分组，按套菜ID分组
                var ct = listOrderDish.FindAll(t => t.IsPackageChild);
                if (ct.Count > 0)
                {
                    // Each package main gets its own group dictionary, keyed by the children's
                    // BelongOrderDishId. Headers are new objects for each group, so same-named
                    // groups in different packages never collide.
                    foreach (var x in ct.GroupBy(x => x.BelongOrderDishId))
                    {
                        var belongId = x.Key;
                        var subDishList = x.ToList();
                        var tmpComboDic = new Dictionary<GroupOrderDish, List<OrderDish>>();

                        switch (posPackageDetailGroupType)
                        {
                            case PrintDishGroupType.None:
                                {
                                    tmpComboDic.Add(new GroupOrderDish()
                                    {
                                        Name = "",
                                        GroupLineWay = groupLineWay
                                    }, subDishList);
                                    break;
                                }
                            case PrintDishGroupType.Parent:
                                {
                                    // Big categories are keyed by name and SortOrder. With
                                    // isPrintByDishOrType, the groups pass through an ordering by
                                    // SortOrder before headers are made.
                                    var groupDic = subDishList.GroupBy(o => new { DishTypeName = o.DishBigType.DishTypeName, SortOrder = o.DishBigType.SortOrder })
                                                                .ToDictionary(k => k.Key, v => v.ToList());
                                    if (isPrintByDishOrType)
                                    {
                                        groupDic = groupDic.OrderBy(o => o.Key.SortOrder).ToDictionary(k => k.Key, v => v.Value);
                                    }
                                    foreach (var key in groupDic.Keys)
                                    {
                                        var tmpList = groupDic[key].ToList();
                                        if (tmpList.Count > 0)
                                        {
                                            // A null name becomes "(分类被删除)" and an empty name is
                                            // skipped, as in the main big-category grouping.
                                            string tmpKey = key.DishTypeName ?? "(分类被删除)";
                                            if (!string.IsNullOrEmpty(tmpKey))
                                            {
                                                // Each detail header totals all of its lines, since
                                                // every line here is a package child. Headers always
                                                // use EmptyLine, whatever groupLineWay was passed.
                                                var group = new GroupOrderDish()
                                                {
                                                    Name = tmpKey,
                                                    GroupLineWay = PrtGroupLineType.EmptyLine,
                                                    AfterDiscountAmount = tmpList.Sum(o => o.AfterDiscountAmount),
                                                    DishOrgSaleAmount = tmpList.Sum(o => o.DishOrgSaleAmount),
                                                    DishSaleAmount = tmpList.Sum(o => o.DishSaleAmount),
                                                };
                                                tmpComboDic.Add(group, tmpList);
                                            }
                                        }
                                    }
                                    break;
                                }
                            case PrintDishGroupType.Child:
                                {
                                    // Small categories are keyed by name, SortOrder and id, and
                                    // each key gets its own header. Two same-named small
                                    // categories with different ids therefore appear as two
                                    // headers and are not merged.
                                    var groupDic = subDishList.GroupBy(o => new { DishTypeName = o.DishSmallType.DishTypeName, SortOrder = o.DishSmallType.SortOrder, DishTypeId = o.DishSmallType.DishTypeId })
                                                                .ToDictionary(k => k.Key, v => v.ToList());
                                    if (isPrintByDishOrType)
                                    {
                                        groupDic = groupDic.OrderBy(o => o.Key.SortOrder).ToDictionary(k => k.Key, v => v.Value);
                                    }
                                    foreach (var key in groupDic.Keys)
                                    {
                                        var tmpList = groupDic[key].ToList();
                                        if (tmpList.Count > 0)
                                        {
                                            string tmpKey = key.DishTypeName ?? "";
                                            var group = new GroupOrderDish()
                                            {
                                                Name = tmpKey,
                                                GroupLineWay = PrtGroupLineType.EmptyLine,
                                                AfterDiscountAmount = tmpList.Sum(o => o.AfterDiscountAmount),
                                                DishOrgSaleAmount = tmpList.Sum(o => o.DishOrgSaleAmount),
                                                DishSaleAmount = tmpList.Sum(o => o.DishSaleAmount),
                                            };
                                            tmpComboDic.Add(group, tmpList);
                                        }
                                    }
                                    break;
                                }
                            case PrintDishGroupType.Department:
                                {
                                    // Children are grouped by their own DepartmentId. A department
                                    // that is not found becomes "[无出品部]", and every GroupBy group
                                    // gets its own header, even if two ids resolve to the same
                                    // name.
                                    var groupDic = subDishList.GroupBy(o => o.DepartmentId);
                                    var departmentList = DishDepartmentBiz.Instance.FindProduceDepartmentList();
                                    foreach (var group in groupDic)
                                    {
                                        List<OrderDish> list = group.ToList();

                                        string tmpKey = "[无出品部]";
                                        var department = departmentList.Find(t => t.DepartmentArchivesId == group.Key);
                                        if (department != null)
                                        {
                                            tmpKey = department.DepartmentName;
                                        }
                                        var groupInfo = new GroupOrderDish()
                                        {
                                            Name = tmpKey,
                                            GroupLineWay = PrtGroupLineType.EmptyLine,
                                            AfterDiscountAmount = list.Sum(o => o.AfterDiscountAmount),
                                            DishOrgSaleAmount = list.Sum(o => o.DishOrgSaleAmount),
                                            DishSaleAmount = list.Sum(o => o.DishSaleAmount),
                                        };
                                        tmpComboDic.Add(groupInfo, list);
                                    }
                                    break;
                                }
                            default:
                                break;
                        }

                        // Stored under the package main's OrderDishId. A main whose children
                        // produce no groups, for example because every name is empty, gets an
                        // empty dictionary.
                        dicSubOrderDishGroup[belongId] = tmpComboDic;
                    }
                }

            }

            //构建关联子菜菜品的大类和小类分类信息（针对那些没有设置大小类分类信息的菜品）
            listOrderDish.ForEach(o =>
            {
                // Applies the same inheritance as GroupListOrderDish. Running it after the detail
                // map keeps that map on the children's own categories.
                if (o.IsPackageChild || o.IsMultiDishChild)
                {
                    var parentDish = listOrderDish.Find(dish => o.BelongOrderDishId.Equals(dish.OrderDishId) && o.TeaType != 3);
                    if (parentDish != null)
                    {
                        o.DishBigType = parentDish.DishBigType;
                        o.DishSmallType = parentDish.DishSmallType;
                        o.DepartmentId = parentDish.DepartmentId;
                    }
                }
            });

            // The main grouping follows GroupListOrderDish, except that each case writes to tmpDic
            // itself instead of through a merging helper. The small-category case merges
            // same-named categories with its own ContainsKey check.
            var tmpDic = new Dictionary<string, List<OrderDish>>();

            switch (groupType)
            {
                case PrintDishGroupType.None:
                    {
                        tmpDic.Add("", listOrderDish);
                        break;
                    }
                case PrintDishGroupType.Parent:
                    {
                        var groupDic = listOrderDish.GroupBy(o => new { DishTypeName = o.DishBigType.DishTypeName, SortOrder = o.DishBigType.SortOrder })
                                                    .ToDictionary(k => k.Key, v => v.ToList());
                        if (isPrintByDishOrType)
                        {
                            groupDic = groupDic.OrderBy(o => o.Key.SortOrder).ToDictionary(k => k.Key, v => v.Value);
                        }
                        foreach (var key in groupDic.Keys)
                        {
                            var tmpList = groupDic[key].ToList();
                            if (tmpList.Count > 0)
                            {
                                string tmpKey = key.DishTypeName ?? "(分类被删除)";
                                if (!string.IsNullOrEmpty(tmpKey))
                                {
                                    tmpDic.Add(tmpKey, tmpList);
                                }
                            }
                        }
                        break;
                    }
                case PrintDishGroupType.Child:
                    {
                        var groupDic = listOrderDish.GroupBy(o => new { DishTypeName = o.DishSmallType.DishTypeName, SortOrder = o.DishSmallType.SortOrder, DishTypeId = o.DishSmallType.DishTypeId })
                                                    .ToDictionary(k => k.Key, v => v.ToList());
                        if (isPrintByDishOrType)
                        {
                            groupDic = groupDic.OrderBy(o => o.Key.SortOrder).ToDictionary(k => k.Key, v => v.Value);
                        }
                        foreach (var key in groupDic.Keys)
                        {
                            var tmpList = groupDic[key].ToList();
                            if (tmpList.Count > 0)
                            {
                                string tmpKey = key.DishTypeName ?? "";
                                if (!tmpDic.ContainsKey(tmpKey))
                                {
                                    tmpDic.Add(tmpKey, tmpList);
                                }
                                else
                                {
                                    tmpDic[tmpKey].AddRange(tmpList);
                                }
                            }
                        }
                        break;
                    }
                case PrintDishGroupType.Department:
                    {
                        var groupDic = listOrderDish.GroupBy(o => o.DepartmentId);
                        var departmentList = DishDepartmentBiz.Instance.FindProduceDepartmentList();
                        foreach (var group in groupDic)
                        {
                            List<OrderDish> list = group.ToList();

                            string tmpKey = "[无出品部]";
                            var department = departmentList.Find(t => t.DepartmentArchivesId == group.Key);
                            if (department != null)
                            {
                                tmpKey = department.DepartmentName;
                            }
                            if (list.Count > 0 && !tmpDic.ContainsKey(tmpKey))
                            {
                                tmpDic.Add(tmpKey, list);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }

            // Totals and numbering match GroupListOrderDish. Package children are left out of the
            // sums, numbering runs across groups, and child lines get an empty OrderNum.
            int orderNum = 1;

            foreach (var key in tmpDic.Keys)
            {
                var noSubOrderDish = tmpDic[key].Where(t => !t.IsPackageChild);

                //生成一个分类
                var group = new GroupOrderDish
                {
                    Name = key,
                    Money = noSubOrderDish.Sum(o => o.DishOrgSaleAmount),
                    AfterDiscountAmount = noSubOrderDish.Sum(o => o.AfterDiscountAmount),
                    DishOrgSaleAmount = noSubOrderDish.Sum(o => o.DishOrgSaleAmount),
                    DishSaleAmount = noSubOrderDish.Sum(o => o.DishSaleAmount),
                    GroupLineWay = groupLineWay
                };

                //把菜品码数赋值
                var tmpValue = new List<OrderDish>();

                if (groupType == PrintDishGroupType.None || groupDetailType == PrintDishGroupTypeList.ByNumber)
                {
                    tmpValue = tmpDic[key];
                }

                tmpValue.ForEach(o =>
                {
                    if (o.IsPackageChild || o.IsMultiDishChild)
                    {
                        o.OrderNum = "";
                    }
                    else
                    {
                        o.OrderNum = orderNum.ToString();
                        orderNum++;
                    }
                });

                retValue.Add(group, tmpValue);

            }

            // The first item is the main grouping. The second is the per-package detail map, which
            // is empty when PosPackageDetailGroupType is None or no line is a package child.
            return (retValue, dicSubOrderDishGroup);
        }

        /// <summary>
        /// 排序菜品列表
        /// </summary>
        /// <param name="listOrderDish"></param>
        /// <returns></returns>
        public static List<OrderDish> SortListOrderDish(List<OrderDish> listOrderDish)
        {
            // Returns a new list ordered by DiningOrderId and then SortIndex. OrderBy is stable,
            // so lines with equal keys, such as after SortIndex has been zeroed for type ordering,
            // keep their incoming order.
            return listOrderDish.OrderBy(o => o.DiningOrderId).ThenBy(o => o.SortIndex).ToList();
        }

        public static List<OrderDish> FilterKitTableOrderDish(List<OrderDish> listOrderDish)
        {
            // Returns the given list itself. Both table-bill methods assign the result back to
            // ListOrderLine before sorting.
            return listOrderDish;
        }

        /// <summary>
        /// 获得菜名序列字符串
        /// </summary>
        /// <param name="listOrderDish"></param>
        /// <returns>逗号分隔菜名</returns>
        public static string GetOrderDishNames(List<OrderDish> listOrderDish)
        {
            // Joins DishName values with commas and then trims trailing commas. ["A","B"] gives
            // "A,B", and an empty list gives the empty string. TrimEnd removes every trailing
            // comma, including any that end the last dish name.
            StringBuilder sb = new StringBuilder();
            listOrderDish.ForEach(o =>
            {
                sb.Append(o.DishName).Append(",");
            });
            return sb.ToString().TrimEnd(',');
        }

        /// <summary>
        /// 获取菜品的份数（若为多份菜则份数为1，若为单道菜则为具体份数）
        /// </summary>
        /// <param name="listOrderDish"></param>
        /// <returns></returns>
        public static int GetOrderDishUnits(List<OrderDish> listOrderDish)
        {
            // Null and empty lists give 0. Otherwise only the first element is read, and its
            // DishPortionsId is returned.
            if (listOrderDish == null)
            {
                return 0;
            }
            if (listOrderDish.Count > 0)
            {
                // This branch runs only when the list has items, so indexing [0] is safe.
                // An empty list returns 0.
                return listOrderDish[0].DishPortionsId;
            }
            return 0;
        }

        /// <summary>
        /// 获取一张客户单数据源对象
        /// 一个订单，一张订单记录，一个菜品列表
        /// </summary>
        /// <param name="formartId"></param>
        /// <param name="kitOrder"></param>
        /// <returns></returns>
        public static PGrid GetTableBillPrintGrid(long formartId, KitOrderInfo kitOrder)
        {
            //如果客户单不打印子菜时，必须先过滤掉子菜
            if (!PrintSetting.Instance.KitTablePackageDetail)
            {
                // Builds the customer table bill for one kitchen order in a fixed order: filter
                // lines, fill header fields, apply amount flags, sort, group, add discount text,
                // render. The filters change kitOrder itself, so every later step sees the
                // filtered ListOrderLine, including the staff list, sorting, grouping and discount
                // text.
                kitOrder.FilterPackageChild();
            }
            //A单不打印退菜时,排除受影响的母菜对应的子菜
            if (kitOrder.ListOrderLine.Count > 0 && kitOrder.ListOrderLine.First().ReturnOrderDishId == 0 && !PrintSetting.Instance.KitTableDishReturn)
            {
                // The return filter checks only the first line's ReturnOrderDishId, and it applies
                // only when that is 0 and KitTableDishReturn is off.
                kitOrder.FilterDishReturn();
            }
            //只打印新增菜品
            if (PrintSetting.Instance.KitTableDishAdd)
            {
                // FilterDishAdd runs last, after the package and return filters have already
                // changed kitOrder.
                kitOrder.FilterDishAdd();
            }
            //**********************数据对象************************************
            var dataSource = new TableBillDataSource();
            //客户单的基础信息
            GetKitBaseDataSource(dataSource, kitOrder);
            // GetKitBaseDataSource has filled the header. Several fields set here, such as
            // OrderDishTime, TableCardNo and DiningRemark, are assigned again from the same
            // sources.
            dataSource.OrderDishTime = kitOrder.OrderDishTime;
            dataSource.TableBarcode = kitOrder.OrderInfo.SerialNumber;
            var detailList = PrintBiz.Instance.FindPrintFormatDetailList(formartId);
            // The QR entry URL is fetched only when the print format has a detail row whose
            // ItemCode equals the QRCodeBeMemberPrintItem key. Formats that do not print it skip
            // the lookup.
            if (detailList.Exists(d => d.ItemCode.Equals(new QRCodeBeMemberPrintItem(null).ItemKey)))
            {
                dataSource.QRCodeBeMember = PrintBiz.Instance.GetTableOrderEntranceUrl(kitOrder.OrderInfo.OrderId);
            }
            dataSource.TableCardNo = kitOrder.OrderInfo.TableCardNo;
            dataSource.DiningRemark = kitOrder.OrderInfo.DiningRemark;//餐厅订单备注
            //美味营业员
            if (kitOrder.OrderDisherList != null && kitOrder.OrderDisherList.Count > 0)
            {
                //id==staffid   staffid->serial staffid->name
                var staffs = kitOrder.OrderDisherList.FindAll(d => kitOrder.ListOrderLine.Exists(t => t.CreatedBy == d.StaffId));
                // Only staff who created at least one remaining line are listed. Their serials and
                // names are joined with commas in the same order.
                var temp = staffs.Select(o => o.StaffSerial).ToArray();
                dataSource.OrderDisher = string.Join(",", temp);
                temp = staffs.Select(o => o.StaffName).ToArray();
                dataSource.OrderDisherName = string.Join(",", temp);
                //服务员
                var waiterList = kitOrder.ListOrderLine.Select(t => t.WaiterInfo?.StaffName).ToList();
                // Waiter names come from each line's WaiterInfo and are deduplicated; a line
                // without WaiterInfo contributes a null, which string.Join prints as empty. This
                // replaces the WaiterName set from kitOrder.Waiter, but only when the order has
                // dishers listed.
                if (waiterList != null && waiterList.Count > 0)
                {
                    waiterList = waiterList.Distinct().ToList();
                    dataSource.WaiterName = string.Join(",", waiterList);
                }
            }
            dataSource.ConsumptionAmount = kitOrder.ConsumptionAmount;
            dataSource.ConsumptionAmountAllDish = kitOrder.ConsumptionAmountAll;
            dataSource.ServiceCost = kitOrder.OrderInfo.ServiceFee;
            dataSource.TotalDiscountAmount = kitOrder.OrderInfo.DiscountAmount;
            dataSource.OtherPreferentialAmount = kitOrder.OrderInfo.OtherPreferentialAmount;

            //订单菜品列表
            kitOrder.ListOrderLine = FilterKitTableOrderDish(kitOrder.ListOrderLine);
            // The sort by DiningOrderId and then SortIndex gives the starting order used by the
            // amount edits, the type ordering and the grouping.
            List<OrderDish> orderDishList = SortListOrderDish(kitOrder.ListOrderLine);
            var postDetail = PrintBiz.Instance.GetPrintParamConfig();

            // The amount flags come from the print parameter config and work as in
            // ConvertToOrderDishList. DishSaleAmount 50 with ActualCookingPrice 5 becomes 45, and
            // a free dish's DishOrgSaleAmount becomes 0 after the cooking subtraction.
            if (postDetail.DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT ||
                 postDetail.DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT ||
                 postDetail.PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO)
            {
                foreach (var orderDish in orderDishList)
                {
                    //设置菜品计算的金额是否包含做法
                    //菜品实销额是否排除时价菜本身的做法金额
                    if (postDetail.DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT) { orderDish.DishSaleAmount -= orderDish.ActualCookingPrice; }
                    //菜品原始销售额是否排除做法金额
                    if (postDetail.DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT) { orderDish.DishOrgSaleAmount -= orderDish.CookingPrice; }
                    //赠送菜品原始额是否显示0
                    if (postDetail.PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO && orderDish.IsFreeDish == 1)
                    {
                        orderDish.DishOrgSaleAmount = 0;
                    }
                }
            }
            bool isPrintByDishOrType = PrintSetting.Instance.KitTablePrtByDishOrType;
            PrintDishGroupType PosPrtGroup = (PrintDishGroupType)PrintSetting.Instance.KitTableBillGroup;
            // Type ordering applies only when KitTablePrtByDishOrType is on and the table bill is
            // ungrouped. Each line's OrderTypeSort is then set from the catalogue dish, and the
            // list is re-sorted, stable on ties.
            if (isPrintByDishOrType && PosPrtGroup == PrintDishGroupType.None)
            {
                var dishList = DishBiz.Instance.FindAllDishList();
                foreach (var orderDish in orderDishList)
                {
                    var dish = dishList.Find(d => d.DishId.Equals(orderDish.DishId));
                    // dish is null when the dish is missing from the catalogue, and then the
                    // existing OrderTypeSort is kept. SortIndex is zeroed so that OrderTypeSort
                    // alone sets the order.
                    orderDish.OrderTypeSort = dish == null ? orderDish.OrderTypeSort : (int)dish.SortIndex;
                    orderDish.SortIndex = 0;
                }
                orderDishList = orderDishList.OrderBy(a => a.OrderTypeSort).ToList();
            }

            dataSource.ListOrderDish = orderDishList;
            // Any non-zero PosPackageDetailGroupType selects the variant that also returns
            // per-package detail groups. Both calls pass ByNumber so lines are attached and
            // numbered, EmptyLine for headers, false to skip the returned-count step, and true so
            // category groups go through the SortOrder ordering.
            if (PrintSetting.Instance.PosPackageDetailGroupType != 0)
            {
                var (dicOrderDish, dicSubOrderDish) = GroupListOrderDishWithPackageDetail(orderDishList, kitOrder.ListAllOrderLine, (PrintDishGroupType)PrintSetting.Instance.KitTableBillGroup, PrintDishGroupTypeList.ByNumber, PrtGroupLineType.EmptyLine, false, true);
                dataSource.DicOrderDish = dicOrderDish;
                dataSource.DicSubOrderDishGroup = dicSubOrderDish;
            }
            else
            {
                dataSource.DicOrderDish = GroupListOrderDish(orderDishList, kitOrder.ListAllOrderLine,
                                                                (PrintDishGroupType)PrintSetting.Instance.KitTableBillGroup, PrintDishGroupTypeList.ByNumber, PrtGroupLineType.EmptyLine, false, true);
            }

            // 特殊菜品优惠、整单优惠【店内】/【会员】
            string discountDesc = string.Empty;
            string conDiscountDesc = string.Empty;
            // Discount descriptions are built from the filtered ListOrderLine and the order info,
            // with null as the first argument.
            ConsumptionBiz.Instance.GetConsumptionDiscountDesc(null, kitOrder.ListOrderLine, kitOrder.OrderInfo, out discountDesc, out conDiscountDesc);
            dataSource.DiscountDesc = discountDesc;
            dataSource.ConDiscountDesc = conDiscountDesc;
            // Called after every field of dataSource has been assigned and just before PrtEngine
            // builds the grid for formartId.
            dataSource.SaveToPrintItemKeysAndValues();
            return PrtEngine.Instance.GetKitTableBill(dataSource, formartId);
        }

        /// <summary>
        /// 获取一张开台预打印客户单数据源对象
        /// 一个订单，一张订单记录，一个菜品列表
        /// </summary>
        /// <param name="formartId"></param>
        /// <param name="kitOrder"></param>
        /// <returns></returns>
        public static PGrid GetOpenTableBillPrintGrid(long formartId, KitOrderInfo kitOrder)
        {
            //**********************数据对象************************************
            var dataSource = new TableBillDataSource();
            //客户单的基础信息
            GetKitBaseDataSource(dataSource, kitOrder);
            // Builds the pre-print bill for an opened table. It applies none of the package,
            // return or add-dish filters, no amount flags and no type ordering. It sets no service
            // fee or discount totals, and it always uses GroupListOrderDish without package
            // detail.
            dataSource.OrderDishTime = kitOrder.OrderDishTime;
            dataSource.TableBarcode = kitOrder.OrderInfo.SerialNumber;
            var detailList = PrintBiz.Instance.FindPrintFormatDetailList(formartId);
            if (detailList.Exists(d => d.ItemCode.Equals(new QRCodeBeMemberPrintItem(null).ItemKey)))
            {
                dataSource.QRCodeBeMember = PrintBiz.Instance.GetTableOrderEntranceUrl(kitOrder.OrderInfo.OrderId);
            }
            dataSource.TableCardNo = kitOrder.OrderInfo.TableCardNo;
            dataSource.DiningRemark = kitOrder.OrderInfo.DiningRemark;//餐厅订单备注

            //美味营业员
            if (kitOrder.OrderDisherList != null && kitOrder.OrderDisherList.Count > 0)
            {
                //id==staffid   staffid->serial staffid->name
                var staffs = kitOrder.OrderDisherList.FindAll(d => kitOrder.ListOrderLine.Exists(t => t.CreatedBy == d.StaffId));
                var temp = staffs.Select(o => o.StaffSerial).ToArray();
                dataSource.OrderDisher = string.Join(",", temp);
                temp = staffs.Select(o => o.StaffName).ToArray();
                dataSource.OrderDisherName = string.Join(",", temp);
                //服务员
                var waiterList = kitOrder.ListOrderLine.Select(t => t.WaiterInfo?.StaffName).ToList();
                // As in GetTableBillPrintGrid, the joined waiter names replace the header
                // WaiterName only when dishers are listed.
                if (waiterList != null && waiterList.Count > 0)
                {
                    waiterList = waiterList.Distinct().ToList();
                    dataSource.WaiterName = string.Join(",", waiterList);
                }
            }
            dataSource.ConsumptionAmount = kitOrder.ConsumptionAmount;
            dataSource.ConsumptionAmountAllDish = kitOrder.ConsumptionAmountAll;

            //订单菜品列表
            kitOrder.ListOrderLine = FilterKitTableOrderDish(kitOrder.ListOrderLine);
            // Lines are sorted by DiningOrderId and then SortIndex, with no further reordering
            // before grouping.
            List<OrderDish> orderDishList = SortListOrderDish(kitOrder.ListOrderLine);
            dataSource.ListOrderDish = orderDishList;
            // Grouped with the table-bill group setting, ByNumber, EmptyLine, no returned-count
            // step and the SortOrder ordering of category groups, the same arguments as
            // GetTableBillPrintGrid.
            dataSource.DicOrderDish = GroupListOrderDish(orderDishList, kitOrder.ListAllOrderLine,
                                                            (PrintDishGroupType)PrintSetting.Instance.KitTableBillGroup, PrintDishGroupTypeList.ByNumber, PrtGroupLineType.EmptyLine, false, true);
            // 特殊菜品优惠、整单优惠【店内】/【会员】
            string discountDesc = string.Empty;
            string conDiscountDesc = string.Empty;
            ConsumptionBiz.Instance.GetConsumptionDiscountDesc(null, kitOrder.ListOrderLine, kitOrder.OrderInfo, out discountDesc, out conDiscountDesc);
            dataSource.DiscountDesc = discountDesc;
            dataSource.ConDiscountDesc = conDiscountDesc;
            dataSource.SaveToPrintItemKeysAndValues();
            return PrtEngine.Instance.GetKitTableBill(dataSource, formartId);
        }

        /// <summary>
        /// 去掉『收餐人隐私号』及其后的号码
        /// </summary>
        /// <returns></returns>
        public static string FormatMtCaution(string caution)
        {
            // Splits the remark on spaces and removes the "收餐人隐私号" token together with the token
            // after it; i++ then skips that next token. Any token containing "****" is removed
            // too. Replace works on the whole string, so every occurrence of a removed token
            // disappears, and the spaces stay: "p 收餐人隐私号 q r" becomes "p   r".
            List<string> itemList = caution.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] == "收餐人隐私号")
                {
                    caution = caution.Replace(itemList[i], "");
                    caution = caution.Replace(itemList[i + 1], "");
                    i++;
                }
                else if (itemList[i].Contains("****"))
                {
                    caution = caution.Replace(itemList[i], "");
                }
            }
            return caution;
        }

        /// <summary>
        /// 支持format到以下形式 
        /// 5成熟**电话9级以下**
        /// extras:【饭勺(单份等量),[{"sku":"TE2","count":1,"remark":""},{"sku":"NQ2","count":1,"remark":""},{"sku":"ek2","count":1,"remark":""}]】【;,[{"sku":"HHH","count":1,"remark":""}]】【;,[{"sku":"HHH","count":1,"remark":""}]】【库存替换,[{"sku":"nn9g2","count":1,"remark":""}]】
        ///  美团的处理
        /// </summary>
        /// <param name="caution"></param>
        /// <param name="strExtras"></param>
        /// <returns></returns>
        public static string FormatCaution(string caution, string strExtras, bool hasInvoiced, string invoiceTitle, int dinnersNumber, out string phone)
        {
            // Builds the printable customer remark for the MtTakeout branch of
            // GetKitBaseDataSource. phone starts empty and is set only when a masked token is
            // found.
            phone = "";
            List<string> cautionText = new List<string>();
            try
            {
                // Each remark in the extras JSON is collected in order. A deserialization failure
                // is swallowed and leaves the list empty.
                List<MTOrderExtrasViewModel> list = SerializerUtil.DeserializeWithJSON<List<MTOrderExtrasViewModel>>(strExtras);
                foreach (var model in list)
                {
                    cautionText.Add(model.remark);
                }
            }
            catch
            {
            }
            try
            {
                // Removes tokens the same way as FormatMtCaution, except that a token containing
                // "****" is also copied into phone; with several such tokens, the last one wins. A
                // failure in this block is swallowed, and caution keeps the edits made so far.
                List<string> itemList = caution.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (itemList[i] == "收餐人隐私号")
                    {
                        caution = caution.Replace(itemList[i], "");
                        caution = caution.Replace(itemList[i + 1], "");
                        i++;
                    }
                    else if (itemList[i].Contains("****"))
                    {
                        caution = caution.Replace(itemList[i], "");
                        phone = itemList[i];
                    }
                }
            }
            catch
            {
            }

            // Example: remark "p", extras remarks "r1" and "r2", hasInvoiced true and title T give
            // "p\r\nr1\r\nr2\r\n需要发票\r\n抬头:T".
            string retValue = caution.Trim();
            //判断是否不打印菜品属性
            SystemKeyValueCollect sysKeyValue = new SystemKeyValueCollect();
            // The extras lines are added only when TakeoutPrintNoPreferential returns false.
            // Blank-only extras add nothing.
            if (!sysKeyValue.TakeoutPrintNoPreferential())
            {
                string tmpExtrasStr = string.Join("\r\n", cautionText);
                if (!string.IsNullOrWhiteSpace(tmpExtrasStr))
                    retValue += "\r\n" + tmpExtrasStr;
            }
            if (hasInvoiced)
            {
                retValue += "\r\n需要发票";
                if (!string.IsNullOrWhiteSpace(invoiceTitle))
                    retValue += "\r\n抬头:" + invoiceTitle;
            }

            return retValue;
        }

        /// <summary>
        /// 为客户单设置好数据源
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="kitOrder"></param>
        public static void GetKitBaseDataSource(BaseKitDataSource dataSource, KitOrderInfo kitOrder)
        {
            // Fills the header fields shared by table bills from kitOrder. A missing
            // OpenTablePerson is replaced on kitOrder itself with an empty StaffInfo, so the
            // operator fields here, and any later reader of kitOrder, see that object.
            if (kitOrder.OpenTablePerson == null)
            {
                kitOrder.OpenTablePerson = new StaffInfo();
            }
            dataSource.Operator = kitOrder.OpenTablePerson.StaffSerial;
            dataSource.OperatorName = kitOrder.OpenTablePerson.StaffName;
            dataSource.SnackTakeNumber = kitOrder.OrderInfo.SnackTakeNumber;
            //如果还没开台（预开单），操作协助人、服务员，则为空
            dataSource.OperatorPersonNo = kitOrder.OperaterPerson?.StaffSerial ?? "";
            dataSource.OperatorPersonName = kitOrder.OperaterPerson?.StaffName ?? "";
            dataSource.WaiterNo = kitOrder.Waiter?.StaffSerial ?? "";
            dataSource.WaiterName = kitOrder.Waiter?.StaffName ?? "";
            dataSource.OpenTableTime = kitOrder.OrderInfo.CreatedOn;
            dataSource.TableName = kitOrder.TableName;
            // With no dining table the floor lookup uses id 0. A floor that is not found gives an
            // empty area name.
            dataSource.AreaName = FloorBiz.Instance.GetFloorById(kitOrder.DiningTable?.FloorId ?? 0)?.FloorName ?? "";
            dataSource.TableCardNo = kitOrder.OrderInfo.TableCardNo;
            dataSource.DiningRemark = kitOrder.OrderInfo.DiningRemark;
            //营业时段
            var bt = BusinessTimeSpanBiz.Instance.GetBusinessTimespan(kitOrder.OrderInfo.BusinessTimespanId);
            // A business time span that is not found gives an empty TimeSpanName.
            dataSource.TimeSpanName = bt == null ? string.Empty : bt.Name;
            dataSource.TargetTableName = kitOrder.TargetTabName;
            if (kitOrder.DiningTable != null)
            {
                dataSource.BrandNo = kitOrder.DiningTable.TableSerial;
            }
            // OrderIsAddDish is empty for the first order round and PrtUnitl.AddDishText for any
            // later round.
            dataSource.OrderIsAddDish = kitOrder.IsFirstDoOrder() ? "" : PrtUnitl.AddDishText;
            //开台单号
            dataSource.OpenTableNo = kitOrder.OrderInfo.SerialNumber;
            dataSource.PersonNum = (decimal)kitOrder.OrderInfo.PeopleNum;
            dataSource.KitPrintType = kitOrder.KitPrintType;
            dataSource.OperatorTime = kitOrder.OperatorTime;//操作时间
            dataSource.MerchantName = kitOrder.ShopName;
            dataSource.BillSourceType = "POS点单";
            // CurrentOrderDisher sets the disher fields here. GetTableBillPrintGrid may then
            // overwrite them with the list of staff who created lines.
            if (kitOrder.CurrentOrderDisher != null)
            {
                dataSource.OrderDisher = kitOrder.CurrentOrderDisher.StaffSerial;
                dataSource.OrderDisherName = kitOrder.CurrentOrderDisher.StaffName;
            }
            // Only CustomerTake orders read takeout details, and OrderSource chooses the branch.
            // Sources 4, 5, 9 and 10 each need a delivery record for the order plus the matching
            // takeout object on kitOrder, with 9 and 10 also checking ThirdTakeoutType. Without
            // these, the customer fields stay unset.
            var snackType = (SnackOrderType)kitOrder.OrderInfo.SnackType;
            if (snackType == SnackOrderType.CustomerTake)
            {
                if (kitOrder.OrderInfo.OrderSource == 4)
                {
                    // The remark goes through FormatCaution. A masked number found there is
                    // appended to the recipient phone after ";".
                    if (TakeoutDeliveryBiz.Instance.GetByRMSOrderId(kitOrder.OrderInfo.OrderId) != null && kitOrder.MtTakeout != null)
                    {
                        dataSource.CustomerAddr = kitOrder.MtTakeout.RecipientAddress;
                        dataSource.CustomerMessage = FormatCaution(kitOrder.MtTakeout.Caution, kitOrder.MtTakeout.Extras, kitOrder.MtTakeout.HasInvoiced == 1, kitOrder.MtTakeout.InvoiceTitle, kitOrder.MtTakeout.DinnersNumber, out string phone);
                        dataSource.CustomerName = kitOrder.MtTakeout.RecipientName;
                        dataSource.CustomerPhone = kitOrder.MtTakeout.RecipientPhone;
                        if (!string.IsNullOrWhiteSpace(phone))
                        {
                            dataSource.CustomerPhone = dataSource.CustomerPhone + ";" + phone;
                        }
                        dataSource.TakeoutNo = kitOrder.MtTakeout.DaySeq.ToString();
                        dataSource.TakeoutSource = "美团";
                        dataSource.BillSourceType = "美团外卖";
                        string tmpStr;
                        // A DeliveryTime of 0 prints "立即送达". Any other value is converted by
                        // DateTimeUtil and shown as MM-dd HH:mm with "(预订)". PickType 1 adds the
                        // pick-up marker and sets the pick-up delivery type.
                        if (kitOrder.MtTakeout.DeliveryTime != 0)
                        {
                            tmpStr = DateTimeUtil.GetDateTime(kitOrder.MtTakeout.DeliveryTime).ToString("MM-dd HH:mm") + "(预订)";
                        }
                        else
                        {
                            tmpStr = "立即送达";
                        }
                        dataSource.TakeoutArrival = tmpStr + (kitOrder.MtTakeout.PickType == 1 ? "(到店自取)" : string.Empty);
                        dataSource.TakeoutDeliveryType = kitOrder.MtTakeout.PickType == 1 ? "到店自提" : "外卖配送";
                    }
                }
                else if (kitOrder.OrderInfo.OrderSource == 5)
                {
                    var takeoutDeliveryInfo = TakeoutDeliveryBiz.Instance.GetByRMSOrderId(kitOrder.OrderInfo.OrderId);
                    if (takeoutDeliveryInfo != null && kitOrder.ElmTakeout != null)
                    {
                        dataSource.CustomerAddr = kitOrder.ElmTakeout.Order.Address;
                        dataSource.CustomerMessage = kitOrder.ElmTakeout.Order.Description;
                        dataSource.CustomerName = kitOrder.ElmTakeout.Order.Consignee;
                        // Only the first phone number is shown. A null or empty PhoneList gives an
                        // empty string.
                        dataSource.CustomerPhone = kitOrder.ElmTakeout.PhoneList != null && kitOrder.ElmTakeout.PhoneList.Count > 0
                                            ? kitOrder.ElmTakeout.PhoneList[0] : string.Empty;
                        dataSource.TakeoutNo = kitOrder.ElmTakeout.Order.DaySn.ToString();
                        dataSource.TakeoutSource = "饿了么";
                        dataSource.BillSourceType = "饿了么外卖";
                        var tmpStr = "立即送达";
                        // The time is shown as a reservation only when Book is 1 and DeliverTime
                        // is not DateTime.MinValue. DeliveryStatus 4 on the delivery record
                        // selects the pick-up delivery type.
                        if (kitOrder.ElmTakeout.Order.Book == 1 && kitOrder.ElmTakeout.Order.DeliverTime != DateTime.MinValue)
                        {
                            tmpStr = kitOrder.ElmTakeout.Order.DeliverTime.ToString("MM-dd HH:mm") + "(预订)";
                        }
                        dataSource.TakeoutArrival = tmpStr;
                        dataSource.TakeoutDeliveryType = takeoutDeliveryInfo.DeliveryStatus == 4 ? "到店自提" : "外卖配送";
                    }
                }
                //2022-12-09 支持抖音
                else if (kitOrder.OrderInfo.OrderSource == 9)
                {
                    var takeoutDeliveryInfo = TakeoutDeliveryBiz.Instance.GetByRMSOrderId(kitOrder.OrderInfo.OrderId);
                    if (takeoutDeliveryInfo != null && takeoutDeliveryInfo.ThirdTakeoutType == 9 && kitOrder.DyTakeout != null)
                    {
                        // The address is province, city, district, town and location address
                        // joined with no separator.
                        dataSource.CustomerAddr = kitOrder.DyTakeout.Order.province + kitOrder.DyTakeout.Order.city + kitOrder.DyTakeout.Order.district + kitOrder.DyTakeout.Order.town + kitOrder.DyTakeout.Order.locationAddress;
                        dataSource.CustomerMessage = kitOrder.DyTakeout.Order.remark;
                        dataSource.CustomerName = kitOrder.DyTakeout.Order.receiverName;
                        dataSource.CustomerPhone = kitOrder.DyTakeout.Order.receiverPhone;
                        dataSource.TakeoutNo = kitOrder.DyTakeout.Order.shopNumber.ToString();
                        dataSource.TakeoutSource = "抖音";
                        dataSource.BillSourceType = "抖音外卖";
                        var tmpStr = "立即送达";
                        // The expected time is shown as a reservation only when isBook is 2 and
                        // sysExpectTime is set and is not DateTime.MinValue.
                        if (kitOrder.DyTakeout.Order.isBook == 2 && kitOrder.DyTakeout.Order.sysExpectTime.HasValue
                                 && (kitOrder.DyTakeout.Order.sysExpectTime.HasValue && kitOrder.DyTakeout.Order.sysExpectTime.Value != DateTime.MinValue))
                        {
                            tmpStr = kitOrder.DyTakeout.Order.sysExpectTime.Value.ToString("MM-dd HH:mm") + "(预订)";
                        }
                        dataSource.TakeoutArrival = tmpStr;
                        dataSource.TakeoutDeliveryType = takeoutDeliveryInfo.DeliveryStatus == 4 ? "到店自提" : "外卖配送";
                    }
                }
                //2022-12-27 支持京东开放平台 or 到家
                else if (kitOrder.OrderInfo.OrderSource == 10)
                {
                    var takeoutDeliveryInfo = TakeoutDeliveryBiz.Instance.GetByRMSOrderId(kitOrder.OrderInfo.OrderId);
                    if (takeoutDeliveryInfo != null && takeoutDeliveryInfo.ThirdTakeoutType == 10 && kitOrder.JdTakeout != null)
                    {
                        dataSource.CustomerAddr = kitOrder.JdTakeout.Order.BuyerFullAddress;
                        dataSource.CustomerMessage = kitOrder.JdTakeout.Order.BuyerRemark;
                        dataSource.CustomerName = kitOrder.JdTakeout.Order.BuyerFullName;
                        dataSource.CustomerPhone = kitOrder.JdTakeout.Order.BuyerMobile;
                        dataSource.TakeoutNo = kitOrder.JdTakeout.Order.OrderNum.ToString();
                        dataSource.TakeoutSource = "京东";
                        dataSource.BillSourceType = "京东外卖";
                        var tmpStr = "立即送达";
                        // A reservation time is shown only when the order is not marked immediate
                        // and OrderPreEndDeliveryTime has a value.
                        if (!kitOrder.JdTakeout.Order.IsDjAgingImmediately && kitOrder.JdTakeout.Order.OrderPreEndDeliveryTime.HasValue)
                        {
                            tmpStr = kitOrder.JdTakeout.Order.OrderPreEndDeliveryTime.Value.ToString("MM-dd HH:mm") + "(预订)";
                        }
                        dataSource.TakeoutArrival = tmpStr;
                        dataSource.TakeoutDeliveryType = takeoutDeliveryInfo.DeliveryStatus == 4 ? "到店自提" : "外卖配送";
                    }
                }
                else if (kitOrder.OnlineOrder != null && kitOrder.Takeout != null)
                {
                    // Any other source needs both OnlineOrder and Takeout. OrderPlatform 3
                    // switches both source labels to the phone-order text. ExpectedArrival equal
                    // to the date part of Consts.NullDateTime prints "尽快". SelfTaken 1 adds the
                    // pick-up marker, and SelfTakenMethod 1 chooses "打包带走" over "店内用餐".
                    dataSource.CustomerAddr = kitOrder.Takeout.Address;
                    dataSource.CustomerMessage = kitOrder.OnlineOrder.UserRemark;
                    dataSource.CustomerName = kitOrder.OnlineOrder.RealName;
                    dataSource.CustomerPhone = kitOrder.OnlineOrder.Mobile;

                    dataSource.TakeoutNo = kitOrder.Takeout.ShortOrderNo;
                    dataSource.BillSourceType = "微外卖";
                    if (kitOrder.OnlineOrder.OrderPlatform == 3)
                    {
                        dataSource.BillSourceType = "电话外卖";
                    }
                    dataSource.TakeoutSource = kitOrder.OnlineOrder.OrderPlatform == 3 ? "电话" : "微外卖";
                    dataSource.TakeoutArrival = kitOrder.Takeout.ExpectedArrival == Consts.NullDateTime.Date ?
                                        "尽快" : kitOrder.Takeout.ExpectedArrival.ToString() + "(预订)";

                    dataSource.TakeoutArrival += kitOrder.Takeout.SelfTaken == 1 ? "(到店自提)" : "";
                    dataSource.TakeoutDeliveryType = kitOrder.Takeout.SelfTaken == 1 ? "到店自提" : "外卖配送";
                    dataSource.SelfTakenMethod = kitOrder.Takeout.SelfTaken == 1 ? (kitOrder.Takeout.SelfTakenMethod == 1 ? "打包带走" : "店内用餐") : "";
                }
            }
            else
            {
                //门店备注
                var diningOrderLogIds = kitOrder.ListOrderLine.Where(t => t.DiningOrderLogId > 0).Select(g => g.DiningOrderLogId).Distinct().ToList();
                // For orders that are not CustomerTake, store remarks come from the distinct
                // positive DiningOrderLogIds on the lines. Blank remarks are skipped, and the rest
                // are joined with ";".
                if (diningOrderLogIds != null && diningOrderLogIds.Count > 0)
                {
                    var logs = OrderBiz.Instance.GetDiningOrderLogListByIds(diningOrderLogIds);
                    var tempRemark = logs.Where(t => !string.IsNullOrWhiteSpace(t.Remark)).ToList();
                    if (tempRemark.Count > 0)
                    {
                        dataSource.CustomerMessage = string.Join(";", tempRemark.Select(t => t.Remark));
                    }
                }
                // When any line has a positive OnlineOrderId, online order types 1, 2 and 3 each
                // set their own BillSourceType. Any other type keeps "POS点单".
                if (kitOrder.ListOrderLine?.Exists(t => t.OnlineOrderId > 0) ?? false)
                {
                    OnlineOrderMappingBiz.Instance.GetOnlineOrderUserRemarkByOrderId(kitOrder.OrderInfo.OrderId, out int onlineOrderId, out int orderType);
                    if (onlineOrderId > 0)
                    {
                        if (orderType == 1)
                        {
                            dataSource.BillSourceType = "扫码点单";
                        }
                        else if (orderType == 2)
                        {
                            dataSource.BillSourceType = "微预订";
                        }
                        else if (orderType == 3)
                        {
                            dataSource.BillSourceType = "微外卖";
                        }
                    }
                }
            }
            // SnackTranFlowNo is empty when ConsumptionInfo is null.
            if (kitOrder.OrderInfo.OrderProperty == 3 && snackType == SnackOrderType.Reserve) //零售售卖单
            {
                dataSource.SnackTranFlowNo = kitOrder.ConsumptionInfo?.SerialNumber ?? "";
            }
            // The sum count uses ListAllOrderLine, not the ListOrderLine that the callers filter.
            dataSource.AllDishSumCount = BaseDataSource.GetOrderDishListSumCount(kitOrder.ListAllOrderLine);
            dataSource.OrderDishTime = kitOrder.OrderDishTime;//操作时间
        }

        /// <summary>
        /// 获得标题后缀
        /// </summary>
        /// <param name="kitPrintType"></param>
        /// <returns></returns>
        public static string GetTitleSuffix(KitPrintType kitPrintType)
        {
            // Maps a kitchen print type to a title suffix. Types not listed return an empty
            // string, and CallUpOne builds its suffix from ROMConfig.TakeCalledDescption.
            string sufix = string.Empty;
            switch (kitPrintType)
            {
                case KitPrintType.CallUpAll: sufix = "-加急催菜"; break;
                case KitPrintType.QuickAllDish: sufix = "-催菜"; break;
                case KitPrintType.ModifyDishNum: sufix = "-数量修改"; break;
                case KitPrintType.ReturnDish: sufix = "-退菜"; break;
                case KitPrintType.CallUpOne: sufix = "-" + ROMConfig.TakeCalledDescption; break;
                case KitPrintType.ChangeDishTable: sufix = "-换台"; break;
                case KitPrintType.QuickDish: sufix = "-整单催菜"; break;
                case KitPrintType.UrgentQuickDish: sufix = "-整单加急催菜"; break;
                default:
                    break;
            }
            return sufix;
        }

        /// <summary>
        /// 根据打印配置项，设置每行字节长度
        /// </summary>
        /// <returns></returns>
        public static int GetByteLengthByPageWidth(PageWidthType pageWidthType)
        {
            // Returns bytes per line for a paper width. Width58 gives 32, Width80 gives 40 and
            // Width76 gives 42; any other value keeps the default of 32.
            int byteLength = 32;//纸张打印两列宽度
            switch (pageWidthType)
            {
                case PageWidthType.Width58:
                    byteLength = 32;
                    break;
                case PageWidthType.Width80:
                    byteLength = 40;
                    break;
                case PageWidthType.Width76:
                    byteLength = 42;
                    break;
                default:
                    break;
            }
            return byteLength;
        }
    }
}
