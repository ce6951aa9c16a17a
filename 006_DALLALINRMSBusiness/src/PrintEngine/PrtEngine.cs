/*
 * Turns order data into printable grids for POS and kitchen bills. Most bill methods end in
 * GetPrintGrid, which passes a data source and a format master id to PrintPage. Bills that list
 * dishes first fill the source's DicOrderDish in one of two ways: through FilterOrderDishList or
 * FilterOrderDishWithPackageDetailList, which sort the rows, handle package children and returns,
 * fold similar lines, group them and set group money; or straight through PrintUnitl grouping. For
 * bills that use them, PosPackageDetailGroupType picks which of the two filter methods runs, and
 * with it whether DicSubOrderDishGroup is filled. Multi-table cash bills are folded into one
 * source by MergeCashDataSource before filtering, and every step reads its flags from
 * PrintSetting.Instance at call time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Member;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 打印引擎业务类
    /// </summary>
    public class PrtEngine
    {
        /// <summary>
        /// Created when the type is first used. The private constructor makes Instance the one way
        /// to reach it, so all callers share this engine. The class has no other fields, so nothing
        /// is carried between calls.
        /// </summary>
        private static PrtEngine _instance = new PrtEngine();

        public static PrtEngine Instance
        {
            get { return _instance; }
        }

        private PrtEngine()
        {
        }

        #region 菜品处理方法

        /// <summary>
        /// 菜品分组操作
        /// </summary>
        /// <param name="_listOrderDish"></param>
        /// <returns></returns>
        public Dictionary<GroupOrderDish, List<OrderDish>> FilterOrderDishList(List<OrderDish> _listOrderDish)
        {
            // Work is done on the list returned by ObjectCopyUtil.DeepCloneByEmit rather than on
            // the caller's list. The steps below remove rows and rewrite SortIndex, DishPriceAdd,
            // quantities and amounts.
            List<OrderDish> listOrderDish = ObjectCopyUtil
                    .DeepCloneByEmit<List<OrderDish>>(_listOrderDish);  //打印菜品集合
            // A second list is taken before any sorting or filtering. MineReturnOrderDish and the
            // grouping call read it, so it must still hold the return rows and package children
            // that the working list loses along the way.
            List<OrderDish> listAllOrderDish = ObjectCopyUtil
                .DeepCloneByEmit<List<OrderDish>>(listOrderDish);//没有过滤的菜品集合
            Dictionary<GroupOrderDish, List<OrderDish>> dicOrderDish = new Dictionary<GroupOrderDish, List<OrderDish>>();
            // Null or empty input gives an empty dictionary rather than null, so callers can
            // assign the result to DicOrderDish as it is.
            if (listOrderDish == null || listOrderDish.Count <= 0)
            {
                return dicOrderDish;
            }

            // Together these two flags decide where package child rows go. Add on with detail on
            // moves them into listPackageChildDish for merging. Add on with detail off drops them.
            // Add off with detail on leaves them in the working list as ordinary lines. Both off
            // drops them.
            bool isAddPackageChildDish = PrintSetting.Instance.PosDishAdd;  //明细菜品加菜加入套餐明细中
            bool isPackageChildDetail = PrintSetting.Instance.PosPackageDetails; //套餐明细菜品显示
            //排序菜品
            listOrderDish = PrintUnitl.SortListOrderDish(listOrderDish);
            //统一套餐明细明细金额(加菜)
            listOrderDish.ForEach(o =>
            {
                // Each child's DishPriceAdd is scaled by its main package's net count. Example: a
                // main with DishNum 3 and DishReturnCount 1, and a child with DishPriceAdd 5,
                // gives 5 * (3 - 1) = 10. This runs before any row is removed, so children are
                // scaled even if they are dropped later.
                if (o.IsPackageMain)
                {
                    OrderDishExtend.GetPackageChildDishes(listOrderDish, o.OrderDishId).ForEach(t =>
                    {   //将加菜金额赋值给明细
                        t.DishPriceAdd = t.DishPriceAdd * (o.DishNum - o.DishReturnCount);
                    });
                }
            });

            // listMergedOrderDish collects the printed lines after folding. listPackageChildDish
            // holds children waiting for their main. listPackageChildDishLast holds children whose
            // main has been placed; they are appended after the loop so that the final sort can
            // position them.
            List<OrderDish> listMergedOrderDish = new List<OrderDish>(); //经明细过滤的菜品集合
            List<OrderDish> listPackageChildDish = new List<OrderDish>();//套餐明细集合
            List<OrderDish> listPackageChildDishLast = new List<OrderDish>();//最末的明细集合


            //是否过滤加菜
            if (isAddPackageChildDish)
            {
                //获取所有明细菜品
                if (isPackageChildDetail)
                {
                    // listPackageChildDish is filled only in this case. In every other case it
                    // stays empty, and the child lookups in the merge loop run against an empty
                    // list.
                    listPackageChildDish = listOrderDish.FindAll(o => o.IsPackageChild);
                }
                //过滤掉明细菜品
                listOrderDish.RemoveAll(o => o.IsPackageChild);
            }
            else if (!isPackageChildDetail)
            {
                //明细菜品、加菜菜品都不打印
                listOrderDish.RemoveAll(o => o.IsPackageChild);
            }


            // With PosDishReturn off, return rows are not printed. Each remaining row instead has
            // MineReturnOrderDish applied against the unfiltered list and is dropped if its
            // DishNum ends at 0. The pulled-out package children get the same treatment, so their
            // counts follow their mains.
            if (!PrintSetting.Instance.PosDishReturn)
            {  //废弃退菜数据展示
                //移除退菜菜品数据
                listOrderDish.RemoveAll(o => o.IsReturn);
                //计算所有菜品的退菜数量
                listOrderDish.ForEach(o =>
                {
                    o.MineReturnOrderDish(listAllOrderDish);
                });
                //移除总数量为0的菜品
                listOrderDish.RemoveAll(o => o.DishNum == 0);


                //移除退菜菜品数据
                listPackageChildDish.RemoveAll(o => o.IsReturn);
                //计算所有菜品的退菜数量
                listPackageChildDish.ForEach(o =>
                {
                    o.MineReturnOrderDish(listAllOrderDish);
                });
                //移除总数量为0的菜品
                listPackageChildDish.RemoveAll(o => o.DishNum == 0);
            }
            else
            {
                //非废弃退菜数据时，且展示退菜数据
                if (PrintSetting.Instance.POS_PRINT_RETURN_DATA_FOR_RETURN)
                {
                    //计算出所有已经全退菜数据
                    List<long> dishIds = new List<long>(); //全退菜品Id集合
                    // A fully returned row is one whose DishNum equals a positive DishReturnCount.
                    // Its id is kept so the return row pointing at it through ReturnOrderDishId
                    // can stand in for it. Example: dish 7 with DishNum 2 and DishReturnCount 2 is
                    // removed, and the first return row with ReturnOrderDishId 7 stays, zeroed and
                    // flagged IsAllReturn.
                    dishIds = listOrderDish.Where(t => t.DishNum == t.DishReturnCount && t.DishReturnCount > 0).Select(t => t.OrderDishId).ToList();
                    //移除已全退的菜品
                    listOrderDish.RemoveAll(o => o.DishNum == o.DishReturnCount && o.DishReturnCount > 0);
                    if (dishIds != null && dishIds.Count > 0)
                    {
                        foreach (var orderDishId in dishIds)
                        {
                            // Find returns only the first match, so a second return row pointing
                            // at the same dish keeps its amounts.
                            OrderDish item = listOrderDish.Find(t => t.ReturnOrderDishId == orderDishId);

                            if (item != null)
                            {   //全退菜品的金额清零
                                // Every price, amount and discount field is cleared so the printed
                                // totals leave out the returned dish. IsAllReturn later lets
                                // POS_RETURN_OR_FREE_LAST_SHOW move this row to the end.
                                item.DishPrice = 0;
                                item.MemberPrice = 0;
                                item.SpecialPrice = 0;
                                item.DishSaleAmount = 0;
                                item.DishOrgSaleAmount = 0;
                                item.MemberAmount = 0;
                                item.MemberDiscountAmount = 0;
                                item.AfterDiscountAmount = 0;
                                item.BargainedPreferentialAmount = 0;
                                item.DiscountAmount = 0;
                                item.DishDiscountAmount = 0;
                                item.SpecialPreferentialAmount = 0;
                                item.SpecialAmount = 0;
                                item.PresentAmount = 0;
                                item.OtherPreferentialAmount = 0;
                                item.NormalDiscountAmount = 0;
                                item.MemberPreferentialAmount = 0;
                                item.IsAllReturn = true;
                            }
                        }
                    }
                }
            }

            //过滤菜品相同的数据
            foreach (OrderDish orderDish in listOrderDish)
            {
                // Folding happens only when PosDishAdd is on. When it is off, every row falls
                // through to the Add at the bottom of the loop and prints as its own line.
                if (isAddPackageChildDish)
                {   //明细菜品加入加菜中
                    // A return row is given the SortIndex just after the merged line that already
                    // absorbed its original dish, found through MergeOrderDishIds. After the final
                    // sort it therefore prints next to that line.
                    if (orderDish.IsReturn)
                    {   //如果是退菜菜品，查找对应是否存在合并后的菜品中
                        OrderDish mergedOrderDish = listMergedOrderDish.Find(m =>
                        {
                            return m.MergeOrderDishIds.Contains(orderDish.ReturnOrderDishId);
                        });
                        if (mergedOrderDish != null)
                        {   //如果存在，查找合并菜品后的菜品信息,如果不存在则重新排列菜品
                            // The move is skipped when no line sorts after the merged one, or when
                            // the next line is this same dish.
                            var fristOrderDish = listMergedOrderDish
                                .Where(m => m.SortIndex > mergedOrderDish.SortIndex)
                                .OrderBy(m => m.SortIndex).FirstOrDefault();
                            if (fristOrderDish != null
                                && fristOrderDish.OrderDishId != orderDish.OrderDishId)
                            {   //判断下一个菜品序号是否被其他菜品使用
                                // Example: merged lines sit at SortIndex 1, 2 and 3, and the
                                // absorbing line is at 1. newSortIndex is 2, which is taken, so
                                // the lines at 2 and 3 become 3 and 4 and this row takes 2.
                                // Without the shift, two rows would share index 2.
                                int newSortIndex = mergedOrderDish.SortIndex + 1;
                                if (listMergedOrderDish.Exists(m => m.SortIndex == newSortIndex))
                                {   //如果存在则重新设置其余菜品序号
                                    listMergedOrderDish.Where(m => m.SortIndex >= newSortIndex).ToList()
                                        .ForEach(m => m.SortIndex++);
                                }
                                orderDish.SortIndex = newSortIndex;
                            }
                        }
                    }

                    // IsPosEquals picks the first placed line this row can fold into. Only lines
                    // already in listMergedOrderDish are candidates, so the order of the sorted
                    // input decides which line absorbs the others.
                    OrderDish similarDish = listMergedOrderDish.Find(o => o.IsPosEquals(orderDish));
                    if (similarDish == null)
                    {   //不存在相似菜品
                        // A new package main keeps its own line by falling through to the Add
                        // below. Its children move into the tail list so they are printed after
                        // sorting.
                        if (orderDish.IsPackageMain)
                        {
                            listPackageChildDishLast.AddRange(OrderDishExtend
                                                                    .GetPackageChildDishes(listPackageChildDish,
                                                                    orderDish.OrderDishId));
                        }
                    }
                    else if (similarDish != null)
                    {
                        // Two similar package mains fold together only when their child sets also
                        // match. Otherwise the newcomer prints as its own line with its own
                        // children, even though IsPosEquals accepted the mains.
                        if (similarDish.IsPackageMain)
                        {
                            List<OrderDish> listDishMerged = OrderDishExtend
                                                                    .GetPackageChildDishes(listPackageChildDishLast,
                                                                   similarDish.OrderDishId);
                            List<OrderDish> listPackageChilds = OrderDishExtend
                                                            .GetPackageChildDishes(listPackageChildDish,
                                                                 orderDish.OrderDishId);

                            // On a match, the main row and each child fold into the existing rows
                            // through AddOrderDish, and continue skips the Add so no extra line
                            // appears.
                            if (IsPackageChildEquals(listDishMerged, listPackageChilds))
                            {
                                similarDish.AddOrderDish(orderDish);
                                AddPackageChild(listDishMerged, listPackageChilds);
                                continue;
                            }
                            else
                            {
                                listMergedOrderDish.Add(orderDish);
                                listPackageChildDishLast.AddRange(listPackageChilds);
                                continue;
                            }
                        }
                        else
                        {
                            // Plain dishes fold straight into the similar line.
                            similarDish.AddOrderDish(orderDish);
                            continue;
                        }
                    }
                }

                // This is reached by every row that was not folded: all rows when PosDishAdd is
                // off, and otherwise rows with no similar line or package mains whose children
                // differed.
                listMergedOrderDish.Add(orderDish);
            }


            //移除退菜菜品数据
            listMergedOrderDish.RemoveAll(o => o.DishNum == 0);
            //添加最末端菜品明细菜品
            listMergedOrderDish.AddRange(listPackageChildDishLast);
            //重新排列菜品
            listMergedOrderDish = PrintUnitl.SortListOrderDish(listMergedOrderDish);
            //退菜菜品、赠送菜品后置
            if (PrintSetting.Instance.POS_RETURN_OR_FREE_LAST_SHOW)
            {
                // OrderBy is stable, so flagged rows (key 999) move to the end and both groups
                // keep the order SortListOrderDish gave them. IsAllReturn is checked only when
                // PosDishReturn is on, which is the only mode in which this method sets it.
                if(PrintSetting.Instance.PosDishReturn)
                    listMergedOrderDish = listMergedOrderDish.OrderBy(t => t.IsAllReturn || t.IsFree ? 999 : 0).ToList();
                else
                    listMergedOrderDish = listMergedOrderDish.OrderBy(t => t.IsFree ? 999 : 0).ToList();
            }

            //分组菜品
            dicOrderDish = PrintUnitl
                .GroupListOrderDish(listMergedOrderDish,
                                    listAllOrderDish,
                                    (PrintDishGroupType)PrintSetting.Instance.PosPrtGroup,
                                    (PrintDishGroupTypeList)PrintSetting.Instance.PosPrtGroupDetails,
                                    PrtGroupLineType.DetailType,
                                    false,
                                    PrintSetting.Instance.PosPrtByDishOrType);

            //采用指定合计金额分组金额
            if (!PrintSetting.Instance.PosPrtGroupHideAmount)
            {
                // Each group's Money is copied from one of the group key's own aggregates, chosen
                // by PosPrtGroupMoneyType. A type value outside these three cases leaves Money as
                // the grouping call set it.
                switch ((PrintGroupMoneyType)PrintSetting.Instance.PosPrtGroupMoneyType)
                {
                    case PrintGroupMoneyType.SumMoney:
                        foreach (GroupOrderDish key in dicOrderDish.Keys)
                        {
                            key.Money = key.DishSaleAmount;
                        }
                        break;
                    case PrintGroupMoneyType.SumAterDiscountMoney:
                        foreach (GroupOrderDish key in dicOrderDish.Keys)
                        {
                            key.Money = key.AfterDiscountAmount;
                        }
                        break;
                    case PrintGroupMoneyType.SumBaseMoney:
                        foreach (GroupOrderDish key in dicOrderDish.Keys)
                        {
                            key.Money = key.DishOrgSaleAmount;
                        }
                        break;
                }
            }
            else
            {
                // With PosPrtGroupHideAmount on, every group's Money is set to -1 instead of an
                // amount.
                foreach (GroupOrderDish key in dicOrderDish.Keys)
                {
                    key.Money = -1;
                }
            }

            return dicOrderDish;
        }

        /// <summary>
        /// Runs the same pipeline as FilterOrderDishList up to grouping, then groups through
        /// PrintUnitl.GroupListOrderDishWithPackageDetail and returns both of its dictionaries: the
        /// main groups and a second dictionary keyed by long. Null or empty input gives an empty
        /// main dictionary with null as the second item, so callers that assign the second item to
        /// DicSubOrderDishGroup must allow null.
        /// </summary>
        public (Dictionary<GroupOrderDish, List<OrderDish>>, Dictionary<long, Dictionary<GroupOrderDish, List<OrderDish>>>) FilterOrderDishWithPackageDetailList(List<OrderDish> _listOrderDish)
        {
            // Works on the list returned by DeepCloneByEmit for the same reason as the other
            // filter: rows are removed and fields are rewritten below.
            List<OrderDish> listOrderDish = ObjectCopyUtil
                    .DeepCloneByEmit<List<OrderDish>>(_listOrderDish);  //打印菜品集合
            // This unfiltered list is read by MineReturnOrderDish and by the grouping call, so it
            // must keep the rows the working list drops.
            List<OrderDish> listAllOrderDish = ObjectCopyUtil
                .DeepCloneByEmit<List<OrderDish>>(listOrderDish);//没有过滤的菜品集合
            Dictionary<GroupOrderDish, List<OrderDish>> dicOrderDish = new Dictionary<GroupOrderDish, List<OrderDish>>();
            if (listOrderDish == null || listOrderDish.Count <= 0)
            {
                return (dicOrderDish, null);
            }

            // These flags route package children exactly as in FilterOrderDishList: they are
            // either merged through listPackageChildDish, dropped, or left in place as ordinary
            // lines.
            bool isAddPackageChildDish = PrintSetting.Instance.PosDishAdd;  //明细菜品加菜加入套餐明细中
            bool isPackageChildDetail = PrintSetting.Instance.PosPackageDetails; //套餐明细菜品显示
            //排序菜品
            listOrderDish = PrintUnitl.SortListOrderDish(listOrderDish);
            //统一套餐明细明细金额(加菜)
            listOrderDish.ForEach(o =>
            {
                if (o.IsPackageMain)
                {
                    OrderDishExtend.GetPackageChildDishes(listOrderDish, o.OrderDishId).ForEach(t =>
                    {   //将加菜金额赋值给明细
                        // The child's add-on price is multiplied by the main's DishNum minus
                        // DishReturnCount. For example, 4 minus 0 turns 2.5 into 10.
                        t.DishPriceAdd = t.DishPriceAdd * (o.DishNum - o.DishReturnCount);
                    });
                }
            });

            List<OrderDish> listMergedOrderDish = new List<OrderDish>(); //经明细过滤的菜品集合
            List<OrderDish> listPackageChildDish = new List<OrderDish>();//套餐明细集合
            List<OrderDish> listPackageChildDishLast = new List<OrderDish>();//最末的明细集合


            //是否过滤加菜
            if (isAddPackageChildDish)
            {
                //获取所有明细菜品
                if (isPackageChildDetail)
                {
                    // Only with both flags on are the children pooled; otherwise this list stays
                    // empty.
                    listPackageChildDish = listOrderDish.FindAll(o => o.IsPackageChild);
                }
                //过滤掉明细菜品
                listOrderDish.RemoveAll(o => o.IsPackageChild);
            }
            else if (!isPackageChildDetail)
            {
                //明细菜品、加菜菜品都不打印
                listOrderDish.RemoveAll(o => o.IsPackageChild);
            }
            // Both dictionaries are filled from the grouping tuple after the rows have been
            // filtered and folded.
            Dictionary<GroupOrderDish, List<OrderDish>> dicMainOrderDish;
            Dictionary<long, Dictionary<GroupOrderDish, List<OrderDish>>> dicSubOrderDish;

            // Return rows are either removed and counted back into their dishes (PosDishReturn
            // off), or kept. When they are kept and POS_PRINT_RETURN_DATA_FOR_RETURN is on, a
            // return row replaces each fully returned dish.
            if (!PrintSetting.Instance.PosDishReturn)
            {  //废弃退菜数据展示
                //移除退菜菜品数据
                listOrderDish.RemoveAll(o => o.IsReturn);
                //计算所有菜品的退菜数量
                listOrderDish.ForEach(o =>
                {
                    o.MineReturnOrderDish(listAllOrderDish);
                });
                //移除总数量为0的菜品
                listOrderDish.RemoveAll(o => o.DishNum == 0);


                //移除退菜菜品数据
                listPackageChildDish.RemoveAll(o => o.IsReturn);
                //计算所有菜品的退菜数量
                listPackageChildDish.ForEach(o =>
                {
                    o.MineReturnOrderDish(listAllOrderDish);
                });
                //移除总数量为0的菜品
                listPackageChildDish.RemoveAll(o => o.DishNum == 0);
            }
            else
            {
                //非废弃退菜数据时，且展示退菜数据
                if (PrintSetting.Instance.POS_PRINT_RETURN_DATA_FOR_RETURN)
                {
                    //计算出所有已经全退菜数据
                    List<long> dishIds = new List<long>(); //全退菜品Id集合
                    // Matches rows where DishNum equals a positive DishReturnCount. A row with
                    // DishNum 0 and DishReturnCount 0 does not count as fully returned.
                    dishIds = listOrderDish.Where(t => t.DishNum == t.DishReturnCount && t.DishReturnCount > 0).Select(t => t.OrderDishId).ToList();
                    //移除已全退的菜品
                    listOrderDish.RemoveAll(o => o.DishNum == o.DishReturnCount && o.DishReturnCount > 0);
                    if (dishIds != null && dishIds.Count > 0)
                    {
                        foreach (var orderDishId in dishIds)
                        {
                            // Only the first return row pointing at the removed dish is zeroed and
                            // flagged.
                            OrderDish item = listOrderDish.Find(t => t.ReturnOrderDishId == orderDishId);

                            if (item != null)
                            {   //全退菜品的金额清零
                                item.DishPrice = 0;
                                item.MemberPrice = 0;
                                item.SpecialPrice = 0;
                                item.DishSaleAmount = 0;
                                item.DishOrgSaleAmount = 0;
                                item.MemberAmount = 0;
                                item.MemberDiscountAmount = 0;
                                item.AfterDiscountAmount = 0;
                                item.BargainedPreferentialAmount = 0;
                                item.DiscountAmount = 0;
                                item.DishDiscountAmount = 0;
                                item.SpecialPreferentialAmount = 0;
                                item.SpecialAmount = 0;
                                item.PresentAmount = 0;
                                item.OtherPreferentialAmount = 0;
                                item.NormalDiscountAmount = 0;
                                item.MemberPreferentialAmount = 0;
                                item.IsAllReturn = true;
                            }
                        }
                    }
                }
            }

            //过滤菜品相同的数据
            foreach (OrderDish orderDish in listOrderDish)
            {
                // The return-row repositioning and line folding below run only with PosDishAdd on.
                if (isAddPackageChildDish)
                {   //明细菜品加入加菜中
                    if (orderDish.IsReturn)
                    {   //如果是退菜菜品，查找对应是否存在合并后的菜品中
                        OrderDish mergedOrderDish = listMergedOrderDish.Find(m =>
                        {
                            return m.MergeOrderDishIds.Contains(orderDish.ReturnOrderDishId);
                        });
                        if (mergedOrderDish != null)
                        {   //如果存在，查找合并菜品后的菜品信息,如果不存在则重新排列菜品
                            var fristOrderDish = listMergedOrderDish
                                .Where(m => m.SortIndex > mergedOrderDish.SortIndex)
                                .OrderBy(m => m.SortIndex).FirstOrDefault();
                            if (fristOrderDish != null
                                && fristOrderDish.OrderDishId != orderDish.OrderDishId)
                            {   //判断下一个菜品序号是否被其他菜品使用
                                // Rows at or above the target index shift up by one, so the return
                                // row gets a free slot right after its merged line.
                                int newSortIndex = mergedOrderDish.SortIndex + 1;
                                if (listMergedOrderDish.Exists(m => m.SortIndex == newSortIndex))
                                {   //如果存在则重新设置其余菜品序号
                                    listMergedOrderDish.Where(m => m.SortIndex >= newSortIndex).ToList()
                                        .ForEach(m => m.SortIndex++);
                                }
                                orderDish.SortIndex = newSortIndex;
                            }
                        }
                    }

                    // Candidates are only the lines already placed, checked with IsPosEquals in
                    // list order.
                    OrderDish similarDish = listMergedOrderDish.Find(o => o.IsPosEquals(orderDish));
                    if (similarDish == null)
                    {   //不存在相似菜品
                        if (orderDish.IsPackageMain)
                        {
                            listPackageChildDishLast.AddRange(OrderDishExtend
                                                                    .GetPackageChildDishes(listPackageChildDish,
                                                                    orderDish.OrderDishId));
                        }
                    }
                    else if (similarDish != null)
                    {
                        if (similarDish.IsPackageMain)
                        {
                            List<OrderDish> listDishMerged = OrderDishExtend
                                                                    .GetPackageChildDishes(listPackageChildDishLast,
                                                                   similarDish.OrderDishId);
                            List<OrderDish> listPackageChilds = OrderDishExtend
                                                            .GetPackageChildDishes(listPackageChildDish,
                                                                 orderDish.OrderDishId);

                            // Child sets are compared as multisets through IsPackageChildEquals,
                            // and AddPackageChild repeats the same pairing to fold them.
                            if (IsPackageChildEquals(listDishMerged, listPackageChilds))
                            {
                                similarDish.AddOrderDish(orderDish);
                                AddPackageChild(listDishMerged, listPackageChilds);
                                continue;
                            }
                            else
                            {
                                listMergedOrderDish.Add(orderDish);
                                listPackageChildDishLast.AddRange(listPackageChilds);
                                continue;
                            }
                        }
                        else
                        {
                            similarDish.AddOrderDish(orderDish);
                            continue;
                        }
                    }
                }

                // Unfolded rows are added here in their sorted order.
                listMergedOrderDish.Add(orderDish);
            }


            //移除退菜菜品数据
            listMergedOrderDish.RemoveAll(o => o.DishNum == 0);
            //添加最末端菜品明细菜品
            listMergedOrderDish.AddRange(listPackageChildDishLast);
            //重新排列菜品
            listMergedOrderDish = PrintUnitl.SortListOrderDish(listMergedOrderDish);
            //退菜菜品、赠送菜品后置
            if (PrintSetting.Instance.POS_RETURN_OR_FREE_LAST_SHOW)
            {
                // Flagged rows go to the end of the list and keep their relative order.
                if(PrintSetting.Instance.PosDishReturn)
                    listMergedOrderDish = listMergedOrderDish.OrderBy(t => t.IsAllReturn || t.IsFree ? 999 : 0).ToList();
                else
                    listMergedOrderDish = listMergedOrderDish.OrderBy(t => t.IsFree ? 999 : 0).ToList();
            }

            //分组菜品
            var orderDishTulpe = PrintUnitl
                .GroupListOrderDishWithPackageDetail(listMergedOrderDish,
                                    listAllOrderDish,
                                    (PrintDishGroupType)PrintSetting.Instance.PosPrtGroup,
                                    (PrintDishGroupTypeList)PrintSetting.Instance.PosPrtGroupDetails,
                                    PrtGroupLineType.DetailType,
                                    false,
                                    PrintSetting.Instance.PosPrtByDishOrType);

            // Item1 holds the main groups that receive Money below. Item2 is returned untouched,
            // so its keys do not get the group money set here.
            dicMainOrderDish = orderDishTulpe.Item1;
            dicSubOrderDish = orderDishTulpe.Item2;


            dicOrderDish = dicMainOrderDish;

            //采用指定合计金额分组金额
            if (!PrintSetting.Instance.PosPrtGroupHideAmount)
            {
                // Money selection matches FilterOrderDishList and applies only to the main
                // dictionary's keys.
                switch ((PrintGroupMoneyType)PrintSetting.Instance.PosPrtGroupMoneyType)
                {
                    case PrintGroupMoneyType.SumMoney:
                        foreach (GroupOrderDish key in dicOrderDish.Keys)
                        {
                            key.Money = key.DishSaleAmount;
                        }
                        break;
                    case PrintGroupMoneyType.SumAterDiscountMoney:
                        foreach (GroupOrderDish key in dicOrderDish.Keys)
                        {
                            key.Money = key.AfterDiscountAmount;
                        }
                        break;
                    case PrintGroupMoneyType.SumBaseMoney:
                        foreach (GroupOrderDish key in dicOrderDish.Keys)
                        {
                            key.Money = key.DishOrgSaleAmount;
                        }
                        break;
                }
            }
            else
            {
                foreach (GroupOrderDish key in dicOrderDish.Keys)
                {
                    key.Money = -1;
                }
            }

            // The second item is whatever GroupListOrderDishWithPackageDetail returned as Item2.
            return (dicOrderDish, dicSubOrderDish);
        }

        /// <summary>
        /// 判断两个菜品列表套餐明细是否一致
        /// </summary>
        /// <param name="listSource"></param>
        /// <param name="listTarget"></param>
        /// <returns></returns>
        public static bool IsPackageChildEquals(List<OrderDish> listSource, List<OrderDish> listTarget)
        {

            // Null lists count as empty, so two nulls, or a null and an empty list, compare equal.
            if (listSource == null)
                listSource = new List<OrderDish>();
            if (listTarget == null)
                listTarget = new List<OrderDish>();

            // Matching removes items from listTarget, so that is done on the list returned by
            // DeepCloneByEmit, not on the caller's list.
            listTarget = ObjectCopyUtil
                         .DeepCloneByEmit<List<OrderDish>>(listTarget);

            // Differing counts fail early. This also covers the case where one side is empty and
            // the other is not.
            if (listSource.Count != listTarget.Count)
            {   //集合长度不相等，返回false
                return false;
            }

            bool isEqual = true;
            // Each source item takes the first remaining target item that IsPosEquals accepts, so
            // one target cannot match two sources. Example: source [A, A] and target [A, B] have
            // equal counts; the first A takes the target A, the second finds nothing, and the
            // result is false. The loop does not stop after a miss; the result simply stays false.
            listSource.ForEach(sourceObj =>
            {
                OrderDish targeObject = listTarget.Find(targetObj => { return targetObj.IsPosEquals(sourceObj); });
                if (targeObject != null)
                {
                    listTarget.Remove(targeObject);
                }
                else
                {
                    isEqual = false;
                }
            });
            return isEqual;
        }
        /// <summary>
        /// 合并两个列表的菜品为源列表（只合并相同的明细）
        /// </summary>
        /// <param name="listSource"></param>
        /// <param name="listTarget"></param>
        public static void AddPackageChild(List<OrderDish> listSource, List<OrderDish> listTarget)
        {
            // Matched items are removed from the list that DeepCloneByEmit returns, so the
            // caller's listTarget keeps its items. Each source item absorbs at most one target
            // item through AddOrderDish, and target items with no partner are ignored. In
            // FilterOrderDishList this runs only after IsPackageChildEquals returned true on the
            // same two lists with the same first-match pairing.
            listTarget = ObjectCopyUtil
                         .DeepCloneByEmit<List<OrderDish>>(listTarget);
            listSource.ForEach(obj =>
            {
                OrderDish targetOrderDish = listTarget.Find(targetObj => { return targetObj.IsPosEquals(obj); });
                if (targetOrderDish != null)
                {
                    // In the filter methods the source items are rows already in
                    // listPackageChildDishLast, so this folds quantities into those tail rows in
                    // place.
                    obj.AddOrderDish(targetOrderDish);
                    listTarget.Remove(targetOrderDish);
                }
            });
        }

        #endregion 菜品方法处理


        #region 消费明细

        /// <summary>
        /// 获取测试数据打印图纸
        /// </summary>
        /// <param name="PrtBillType"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetTestBill(PrtBillType PrtBillType, long formatMasterId)
        {
            BaseDataSource dataSource = null;
            // Builds sample data from TestDataSource for the requested bill type and fills
            // DicOrderDish the way the real bill does. Cash, ready-pay and send bills go through
            // FilterOrderDishList, while most kitchen and table bills group the sample dishes
            // directly with no grouping type. A bill type with no case leaves dataSource null and
            // returns null.
            switch (PrtBillType)
            {
                case PrtBillType.CashBill:
                    {
                        CashDataSource dataCashSourc = TestDataSource.GetCashDataTestSource();
                        dataCashSourc.DicOrderDish = FilterOrderDishList(dataCashSourc.ListOrderDish);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.ReadyPayBill:
                    {
                        CashDataSource dataCashSourc = TestDataSource.GetCashDataTestSource();
                        dataCashSourc.DicOrderDish = FilterOrderDishList(dataCashSourc.ListOrderDish);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.SendBill:
                    {
                        SendBillDataSource dataCashSourc = TestDataSource.GetSendBillDataTestSource();
                        dataCashSourc.DicOrderDish = FilterOrderDishList(dataCashSourc.ListOrderDish);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.TagBill:
                    {
                        dataSource = TestDataSource.GetTagDataTestSource();
                        break;
                    }
                case PrtBillType.TotalBill:
                    {
                        TotalBillDataSource dataCashSourc = TestDataSource.GetTotalBillDataTestSource();
                        dataCashSourc.ListOrderDish = TestDataSource.GetOrderDishList();
                        // The total bill groups by KitTotalGroup and uses the total line type; the
                        // other kitchen previews use detail lines.
                        dataCashSourc.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataCashSourc.ListOrderDish,
                            dataCashSourc.ListOrderDish,
                            (PrintDishGroupType)PrintSetting.Instance.KitTotalGroup,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.TotalType,
                            true,
                            true);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.SigleBill:
                    {
                        SigelBillDataSource cashSource = TestDataSource.GetSigelBillDataTestSource();
                        List<OrderDish> orderDishList = new List<OrderDish>();
                        // Single-dish and cross bills preview with only the first sample dish, as
                        // one-item lists.
                        orderDishList.Add(TestDataSource.GetOrderDishList()[0]);
                        cashSource.ListOrderDish = orderDishList;
                        cashSource.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(cashSource.ListOrderDish,
                            cashSource.ListOrderDish, PrintDishGroupType.None, PrintDishGroupTypeList.WithDish, PrtGroupLineType.DetailType, true, false);

                        dataSource = cashSource;
                        break;
                    }
                case PrtBillType.CrossDishBill:
                    {
                        CrossDishBillDataSource cashSource = TestDataSource.GetCrossDishDataTestSource();
                        List<OrderDish> orderDishList = new List<OrderDish>();
                        orderDishList.Add(TestDataSource.GetOrderDishList()[0]);
                        cashSource.ListOrderDish = orderDishList;
                        cashSource.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(cashSource.ListOrderDish,
                            cashSource.ListOrderDish, PrintDishGroupType.None, PrintDishGroupTypeList.WithDish, PrtGroupLineType.DetailType, true, false);

                        dataSource = cashSource;
                        break;
                    }
                case PrtBillType.SwapTableBill:
                    {
                        SwapTableBillDataSource dataCashSourc = TestDataSource.GetSwapTableBillDataTestSource();
                        dataCashSourc.ListOrderDish = TestDataSource.GetOrderDishList();
                        dataCashSourc.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataCashSourc.ListOrderDish,
                            dataCashSourc.ListOrderDish,
                            PrintDishGroupType.None,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.DetailType,
                            true,
                            false);
                        dataSource = dataCashSourc;
                        break;
                    }
                //厨打改菜
                case PrtBillType.ChangeDishTableBill:
                    {
                        ChangeDishTableBillDataSource dataCashSourc = TestDataSource.GetChangeDishTableBillDataSource();
                        dataCashSourc.ListOrderDish = TestDataSource.GetOrderDishList();
                        dataCashSourc.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataCashSourc.ListOrderDish,
                            dataCashSourc.ListOrderDish,
                            PrintDishGroupType.None,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.DetailType,
                            true,
                            false);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.CallUpAllBill:
                    {
                        CallUpAllBillDataSource dataCashSourc = TestDataSource.GetCallUpAllBillDataTestSource();
                        dataCashSourc.ListOrderDish = TestDataSource.GetOrderDishList();
                        dataCashSourc.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataCashSourc.ListOrderDish,
                            dataCashSourc.ListOrderDish,
                            PrintDishGroupType.None,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.DetailType,
                            true,
                            false);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.TableBill:
                    {
                        TableBillDataSource dataCashSourc = TestDataSource.GetTableBillDataTestSource();
                        dataCashSourc.ListOrderDish = TestDataSource.GetOrderDishList();
                        dataCashSourc.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataCashSourc.ListOrderDish,
                            dataCashSourc.ListOrderDish,
                            PrintDishGroupType.None,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.DetailType,
                            true,
                            true);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.BookOrderBill:
                    {
                        BookOrderDataSource dataCashSourc = TestDataSource.GetBookOrderDataTestSource();
                        dataCashSourc.ListOrderDish = TestDataSource.GetOrderDishList();
                        // The booking preview groups by PosBookGroup, the same setting
                        // GetBookOrderBill uses.
                        dataCashSourc.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataCashSourc.ListOrderDish,
                            dataCashSourc.ListOrderDish,
                            (PrintDishGroupType)PrintSetting.Instance.PosBookGroup,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.DetailType,
                            true,
                            false);
                        dataSource = dataCashSourc;
                        break;
                    }
                case PrtBillType.SettlementShiftBill:
                    {
                        dataSource = TestDataSource.GetSettlementShiftDataSource();
                        break;
                    }
                case PrtBillType.DailySummaryBill:
                    {
                        dataSource = TestDataSource.GetDailySummaryDataSource();
                        break;
                    }
                // Wine storage, wine fetch and deposit previews carry no dish grouping.
                case PrtBillType.WineSaveStoreBill:
                    dataSource = TestDataSource.GetWineStoreSaveDataTestSource();
                    break;
                case PrtBillType.WineFetchStoreBill:
                    dataSource = TestDataSource.GetWineFetchDataTestSource();
                    break;
                case PrtBillType.DepositBill:
                    dataSource = TestDataSource.GetDepositTestDataSouce();
                    break;
                case PrtBillType.HuangOrderBill:
                    {
                        dataSource = TestDataSource.GetHuangOrderDataSouce();
                        // Assigned through the BaseDataSource reference, so only members declared
                        // on the base type are set here.
                        dataSource.ListOrderDish = TestDataSource.GetOrderDishList();
                        dataSource.DicOrderDish = PrintUnitl
                            .GroupListOrderDish(dataSource.ListOrderDish,
                            dataSource.ListOrderDish,
                            PrintDishGroupType.None,
                            PrintDishGroupTypeList.WithDish,
                            PrtGroupLineType.DetailType,
                            true,
                            true);
                    }
                    break;
            }
            if (dataSource == null)
            {
                return null;
            }

            //填充测试数据字段
            TestDataSource.FillNullProperty(dataSource);

            // Rendering calls PrintPage directly rather than GetPrintGrid, so the check for a
            // non-positive format id does not apply to previews.
            PrintPage printPage = new PrintPage(formatMasterId, dataSource, false);
            return printPage.GetPrintGrid();
        }

        /// <summary>
        /// 获取打印数据图纸
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetPrintGrid(BaseDataSource dataSource, long formatMasterId)
        {
           
            // Returns null for a non-positive format id or a null source. Callers that build
            // lists, such as GetReadyPayBill and GetTagBill, add that null to their lists as it
            // is.
            if (formatMasterId <= 0 || dataSource == null)
                return null;

            PGrid grid = new PGrid();

            PrintPage printPage = new PrintPage(formatMasterId, dataSource, false);
            return printPage.GetPrintGrid();
        }


        /// <summary>
        /// 合并所有桌台账单数据源
        /// </summary>
        /// <param name="listDataSource"></param>
        /// <param name="isReadPay"></param>
        /// <returns></returns>
        private CashDataSource MergeCashDataSource(List<CashDataSource> listDataSource, bool isReadPay = false)
        {
            //获取第一条数据数据源作为合并白叫数据源
            CashDataSource dataSourceMerge = ObjectCopyUtil.DeepClone<CashDataSource>(listDataSource[0]);
            // The first source, returned by ObjectCopyUtil.DeepClone, supplies every field not
            // handled below, so listDataSource must hold at least one entry. The summed fields are
            // reset here so the loop counts the first source's values once rather than twice.
            dataSourceMerge.TableName = string.Empty;
            dataSourceMerge.AreaName = string.Empty;
            dataSourceMerge.ListOrderDish = new List<OrderDish>();
            dataSourceMerge.PersonNum = 0;
            dataSourceMerge.ServiceCost = 0;
            dataSourceMerge.FillMinimumChargeCost = 0;
            dataSourceMerge.OtherCost = 0;
            dataSourceMerge.TotalDiscountAmount = 0;
            dataSourceMerge.PreferentialAmount = 0;
            dataSourceMerge.ManualCutMoney = 0;
            dataSourceMerge.ConsumptionAmount = 0;
            dataSourceMerge.FreeServiceAmount = 0;
            dataSourceMerge.FreeMinAmount = 0;
            dataSourceMerge.SmallAmount = 0;
            dataSourceMerge.BookMoney = 0;
            dataSourceMerge.BookMoneyRefund = 0;
            dataSourceMerge.AllowDiscountAmount = 0;
            // Distinct values are joined with commas. Two tables that share one TimeSpanName give
            // that name once rather than twice.
            dataSourceMerge.TimeSpanName = string.Join(",", listDataSource.Select(o => o.TimeSpanName).Distinct());
            dataSourceMerge.BillSourceType = string.Join(",", listDataSource.Select(o => o.BillSourceType).Distinct());
            // ShowPayAmount and ReceivedAmount are summed only for ready-pay bills. For a cash
            // bill they keep the first source's values from the clone.
            if (isReadPay)
            {
                dataSourceMerge.ShowPayAmount = 0;
                dataSourceMerge.ReceivedAmount = 0;
            }
            listDataSource.ForEach(
                        delegate(CashDataSource dataSource)
                        {
                            //数据源合并功能
                            dataSourceMerge.AreaName += dataSource.AreaName + ",";
                            // Names are appended with a trailing comma, so tables A1 and A2 give
                            // "A1,A2,". The trailing comma is trimmed after the loop.
                            dataSourceMerge.TableName += dataSource.TableName + ",";
                            dataSourceMerge.PersonNum += dataSource.PersonNum;
                            // The dish objects of each source are added as they are. The filter
                            // methods called below make their edits on the list that
                            // DeepCloneByEmit returns.
                            dataSourceMerge.ListOrderDish.AddRange(dataSource.ListOrderDish);
                            dataSourceMerge.ServiceCost += dataSource.ServiceCost;
                            dataSourceMerge.FillMinimumChargeCost += dataSource.FillMinimumChargeCost;
                            dataSourceMerge.OtherCost += dataSource.OtherCost;
                            dataSourceMerge.TotalDiscountAmount += dataSource.TotalDiscountAmount;
                            dataSourceMerge.ManualCutMoney += dataSource.ManualCutMoney;
                            dataSourceMerge.ConsumptionAmount += dataSource.ConsumptionAmount;
                            dataSourceMerge.FreeServiceAmount += dataSource.FreeServiceAmount;
                            dataSourceMerge.FreeMinAmount += dataSource.FreeMinAmount;
                            dataSourceMerge.SmallAmount += dataSource.SmallAmount;
                            // BookMoneyRefund is summed here, but BookMoney is not; it is set from
                            // the first source after the loop.
                            dataSourceMerge.BookMoneyRefund += dataSource.BookMoneyRefund;
                            dataSourceMerge.PreferentialAmount += dataSource.PreferentialAmount;
                            dataSourceMerge.AllowDiscountAmount += dataSource.AllowDiscountAmount;
                            // The first non-blank FPQRCode is kept, starting with the first
                            // source's own value from the clone.
                            if (dataSourceMerge.FPQRCode.IsNullEmptyWhiteSpace() && !dataSource.FPQRCode.IsNullEmptyWhiteSpace())
                            {
                                dataSourceMerge.FPQRCode = dataSource.FPQRCode;
                            }

                            if (isReadPay)
                            {
                                dataSourceMerge.ShowPayAmount += dataSource.ShowPayAmount;
                                dataSourceMerge.ReceivedAmount += dataSource.ReceivedAmount;
                            }
                        }
                    );
            //重新计算欠款金额
            dataSourceMerge.TotalObligationAmount = dataSourceMerge.ShowPayAmount - dataSourceMerge.ReceivedAmount;
            // The amount owed is clamped at zero. ShowPayAmount 100 with ReceivedAmount 120 gives
            // -20, which is stored as 0.
            dataSourceMerge.TotalObligationAmount = dataSourceMerge.TotalObligationAmount < 0 ? 0 : dataSourceMerge.TotalObligationAmount;
            // Taken from the first source instead of summed, so BookMoney is not multiplied across
            // merged tables.
            dataSourceMerge.BookMoney = listDataSource[0].BookMoney;
            dataSourceMerge.TableName = dataSourceMerge.TableName.TrimEnd(',');
            dataSourceMerge.AreaName = dataSourceMerge.AreaName.TrimEnd(',');
            //附加菜品信息操作
            //根据配制使用套餐明细分组
            if (PrintSetting.Instance.PosPackageDetailGroupType != 0)
            {
                // A non-zero PosPackageDetailGroupType takes the package-detail path and also
                // fills DicSubOrderDishGroup. Zero leaves DicSubOrderDishGroup as it was cloned
                // from the first source.
                var orderTuple = FilterOrderDishWithPackageDetailList(dataSourceMerge.ListOrderDish);
                var dicOrderDishMerge = orderTuple.Item1;
                var dicSubOrderDishMerge = orderTuple.Item2;
                dataSourceMerge.DicOrderDish = dicOrderDishMerge;
                dataSourceMerge.DicSubOrderDishGroup = dicSubOrderDishMerge;
            }
            else
            {
                dataSourceMerge.DicOrderDish = FilterOrderDishList(dataSourceMerge.ListOrderDish);
            }

            // StoredRecordDesc is rebuilt from scratch rather than kept from the first source.
            dataSourceMerge.StoredRecordDesc = string.Empty;
            // Only the first source with any payment patterns is searched. Member-card remarks on
            // later sources are not read.
            CashDataSource source =
                listDataSource.Where(o => o.ListPaymentPattern != null && o.ListPaymentPattern.Count > 0).FirstOrDefault();
            PaymentPatternPrt paymentPatternFillQuota = null;

            //获取存纪录描述
            if (source != null)
            {
                paymentPatternFillQuota =
                    source.ListPaymentPattern.Find(o => o.PaymentPatternType == PaymentPatternType.MemberCard
                                                        && !string.IsNullOrWhiteSpace(o.PaymentTypeRemark));
                if (paymentPatternFillQuota != null)
                {
                    dataSourceMerge.StoredRecordDesc = paymentPatternFillQuota.PaymentTypeRemark;
                    // Clearing the remark changes the PaymentPatternPrt held in the caller's
                    // source, not in the merged object.
                    paymentPatternFillQuota.PaymentTypeRemark = string.Empty;
                }
            }
            return dataSourceMerge;
        }


        /// <summary>
        /// 获取未结帐单打印图纸集合
        /// </summary>
        /// <param name="listDataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public List<PGrid> GetReadyPayBill(List<CashDataSource> listDataSource, long formatMasterId, MergeTablePrtType mergePrtType)
        {
            List<PGrid> listGrid = new List<PGrid>();
            // The setting is read once before the loops, so every table in one call takes the same
            // filter path.
            int POS_PACKAGE_DETAIL_GROUP_TYPE = PrintSetting.Instance.PosPackageDetailGroupType;
            // PrtMergeTable renders one merged bill with ready-pay totals. PrtEveryTable renders
            // each table separately. PrtSingleTable renders only the sources flagged
            // isCurrentTable. Any other mode returns an empty list.
            if (mergePrtType == MergeTablePrtType.PrtMergeTable)//合台时不打印子单
            {
                CashDataSource dataSourceMerge = MergeCashDataSource(listDataSource, true);

                listGrid.Add(GetPrintGrid(dataSourceMerge, formatMasterId));
            }
            else if (mergePrtType == MergeTablePrtType.PrtEveryTable)//合台时分单打印所有餐台
            {
                // Each source's own DicOrderDish, and on the detail path its DicSubOrderDishGroup,
                // are overwritten in place.
                listDataSource.ForEach(
                    delegate(CashDataSource dataSource)
                    {
                        //根据配制使用套餐明细分组
                        if (POS_PACKAGE_DETAIL_GROUP_TYPE != 0)
                        {//这里调用的逻辑，相对于打印内容的过滤多一步有单独分组处理
                            var orderTuple = FilterOrderDishWithPackageDetailList(dataSource.ListOrderDish);
                            var dicOrderDish = orderTuple.Item1;
                            var dicSubOrderDishGroup = orderTuple.Item2;
                            dataSource.DicOrderDish = dicOrderDish;
                            dataSource.DicSubOrderDishGroup = dicSubOrderDishGroup;
                        }
                        else
                        {
                            dataSource.DicOrderDish = FilterOrderDishList(dataSource.ListOrderDish);
                        }
                        listGrid.Add(GetPrintGrid(dataSource, formatMasterId));
                    }
                );
            }
            else if (mergePrtType == MergeTablePrtType.PrtSingleTable)//合台时只打印当前餐台
            {
                listDataSource.ForEach(
                    delegate(CashDataSource dataSource)
                    {
                        // Every source with isCurrentTable set is rendered, so more than one
                        // flagged source gives more than one grid.
                        if (dataSource.isCurrentTable)
                        {
                            //根据配制使用套餐明细分组
                            if (POS_PACKAGE_DETAIL_GROUP_TYPE != 0)
                            {
                                var orderTuple = FilterOrderDishWithPackageDetailList(dataSource.ListOrderDish);
                                var dicOrderDish = orderTuple.Item1;
                                var dicSubOrderDishGroup = orderTuple.Item2;
                                dataSource.DicOrderDish = dicOrderDish;
                                dataSource.DicSubOrderDishGroup = dicSubOrderDishGroup;
                            }
                            else
                            {
                                dataSource.DicOrderDish = FilterOrderDishList(dataSource.ListOrderDish);
                            }
                            listGrid.Add(GetPrintGrid(dataSource, formatMasterId));
                        }
                    }
                );
            }
            return listGrid;
        }

        /// <summary>
        /// 结账前复核操作
        /// </summary>
        /// <param name="listDataSource"></param>
        /// <param name="mergePrtType"></param>
        /// <returns></returns>
        public List<CashDataSource> DisposeReadyPayBill(List<CashDataSource> listDataSource,
            MergeTablePrtType mergePrtType)
        {
            List<CashDataSource> list = new List<CashDataSource>();
            // Uses the same three modes as GetReadyPayBill but returns the prepared sources
            // instead of grids. The per-table branches use FilterOrderDishList and leave
            // DicSubOrderDishGroup unchanged, while the merged branch follows
            // PosPackageDetailGroupType inside MergeCashDataSource.
            if (mergePrtType == MergeTablePrtType.PrtMergeTable)//合台时不打印子单
            {
                CashDataSource dataSourceMerge = MergeCashDataSource(listDataSource, true);

                list.Add(dataSourceMerge);
            }
            else if (mergePrtType == MergeTablePrtType.PrtEveryTable)//合台时分单打印所有餐台
            {
                listDataSource.ForEach(
                    delegate(CashDataSource dataSource)
                    {
                        // The source passed in is changed and returned; no separate copy is made
                        // in this branch.
                        dataSource.DicOrderDish = FilterOrderDishList(dataSource.ListOrderDish);
                        list.Add(dataSource);
                    }
                );
            }
            else if (mergePrtType == MergeTablePrtType.PrtSingleTable)//合台时只打印当前餐台
            {
                listDataSource.ForEach(
                    delegate(CashDataSource dataSource)
                    {
                        if (dataSource.isCurrentTable)
                        {
                            dataSource.DicOrderDish = FilterOrderDishList(dataSource.ListOrderDish);
                            list.Add(dataSource);
                        }
                    }
                );
            }
            return list;
        }

        /// <summary>
        /// 获取结账单打印图纸
        /// </summary>
        /// <param name="listDataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetCashBill(List<CashDataSource> listDataSource, long formatMasterId)
        {
            //合并数据源
            CashDataSource dataSource = MergeCashDataSource(listDataSource);
            // The merge runs without the ready-pay flag, so ShowPayAmount and ReceivedAmount come
            // from the first source, and TotalObligationAmount is derived from those two values.
            return GetPrintGrid(dataSource, formatMasterId);
        }
        #endregion


        #region 厨房

        /// <summary>
        /// 获取送厨单打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>

        public PGrid GetSendBill(SendBillDataSource dataSource, long formatMasterId)
        {
            // With the takeout option on, rows matching the configured lunch-box dish and portion
            // are removed from the source's own ListOrderDish before filtering. The change stays
            // on the caller's object.
            if (new SystemKeyValueCollect().TakeoutNotPrintPackageBox())
            {
                //外卖不打印备餐餐盒
                var tempIds = ROMConfig.TakeoutLunchBoxDishAndUnitId;
                if (!string.IsNullOrWhiteSpace(tempIds))
                {
                    // TakeoutLunchBoxDishAndUnitId is read as a dish id followed by a unit id, so
                    // it must contain at least two comma-separated parts.
                    var dishId = tempIds.Split(',')[0].Trim().ToInt();
                    var unitId = tempIds.Split(',')[1].Trim().ToInt();
                    // A row is kept unless both ids match, so the same dish in another portion
                    // still prints.
                    dataSource.ListOrderDish = dataSource.ListOrderDish.Where(m => m.DishId != dishId || m.DishPortionsId != unitId).ToList();
                }
            }

            //填充打印菜品
            dataSource.DicOrderDish = FilterOrderDishList(dataSource.ListOrderDish);

            return GetPrintGrid(dataSource, formatMasterId);
        }

        /// <summary>
        /// 保存送厨单到厨打记录表
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="serialNo"></param>
        public void SaveSendBillToPrtCenter(SendBillDataSource dataSource, string serialNo)
        {
            //送厨单预出单
            List<PosKitchenOfferInfo> pBillKitList = PrintBiz.Instance.GetPrtKitOfferList().FindAll(o => o.PrintBillType == 150);
            List<KitPrtQueueInfo> queueInfoList = new List<KitPrtQueueInfo>();
            // Each kitchen offer with PrintBillType 150 is rendered with its own PrintFormatId and
            // queued. With no such offer, CreateKitPrtQueue still runs with an empty list.
            if (pBillKitList != null && pBillKitList.Count > 0)
            {
                foreach (PosKitchenOfferInfo offer in pBillKitList)
                {
                    // GetSendBill rewrites dataSource.ListOrderDish and DicOrderDish on every
                    // call, so BillDishCount below counts the rows left after the lunch-box
                    // filter.
                    PGrid grid = GetSendBill(dataSource, offer.PrintFormatId);
                    KitPrtQueueInfo queueInfo = new KitPrtQueueInfo()
                    {
                        KitType = 11,
                        BillType = 11,
                        PrinterId = offer.PrinterId,
                        BackPrinterId = 0,
                        SerialNo = serialNo,
                        OrderTime = dataSource.OpenTableTime,
                        DiningTableName = dataSource.TableName,
                        KitOfferId = offer.KitchenOfferId,
                        StatusCode = 1,
                        BillDishCount = dataSource.ListOrderDish.Count,
                        BillDishNames = string.Empty,
                        BillDishUnit = 0,
                        CreatedBy = 0,
                        CreatedOn = DateTime.Now,
                        FailCount = 0,
                        FailReason = string.Empty,
                        IsAutoReprint = 0,
                        IsBackPrint = 0,
                        IsPrintAgain = 0,
                        IsReprint = 0,
                        PrintContent = grid.ConvertToStringFormat(),
                        PrintStatus = 0,
                        PrintTime = DateTime.MinValue,
                        RealPrinterId = offer.PrinterId
                    };
                    // A non-positive PrintNum is raised to 1 on the offer itself, so every offer
                    // queues at least one entry. PrintNum 3 adds the entry three times.
                    if (offer.PrintNum <= 0)
                    {
                        offer.PrintNum = 1;
                    }
                    for (int i = 0; i < offer.PrintNum; i++)
                    {
                        queueInfoList.Add(queueInfo);
                    }
                }
            }
            PrintBiz.Instance.CreateKitPrtQueue(queueInfoList);
        }

        #endregion


        #region 充值相关的打印

        /// <summary>
        /// 获取充值单预览图纸
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public  PGrid GetRechargeBill(RechargeDataSource dataSource, long formatMasterId)
        {
            // Adds nothing beyond GetPrintGrid; it returns null for a non-positive format id.
            return GetPrintGrid(dataSource, formatMasterId);
        } 
        #endregion

        #region 标碟相关的打印
        /// <summary>
        /// 获取标碟预览图纸
        /// </summary>
        /// <param name="listDataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public List<PGrid> GetTagBill(List<TagDataSource> listDataSource, long formatMasterId)
        {
            List<PGrid> list = new List<PGrid>();
            listDataSource.ForEach(
                delegate(TagDataSource dataSource) {
                    // Tag bills skip filtering and grouping. Each source gets one group under a
                    // new GroupOrderDish key holding its whole ListOrderDish, and one grid is
                    // added per source.
                    dataSource.DicOrderDish = new Dictionary<GroupOrderDish, List<OrderDish>>();
                    dataSource.DicOrderDish.Add(new GroupOrderDish(), dataSource.ListOrderDish);
                    list.Add(GetPrintGrid(dataSource, formatMasterId));
                }
            );
            return list;
        }
        #endregion

        #region 预订单相关
        /// <summary>
        /// 预订单预出单
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetBookOrderBill(BookOrderDataSource dataSource, long formatMasterId)
        {
            // With PosBookPrtByDishOrType on and no grouping, rows follow each dish's own
            // SortIndex. That value is copied to OrderTypeSort, the order's SortIndex is zeroed,
            // and the list is reordered. FindAllDishList is called first and its result is not
            // kept; each row's Dish property is read right after.
            if (PrintSetting.Instance.PosBookPrtByDishOrType && PrintSetting.Instance.PosBookGroup == (int)PrintDishGroupType.None)
            {
                DishBiz.Instance.FindAllDishList();
                foreach (var item in dataSource.ListOrderDish)
                {
                    item.OrderTypeSort = (int)item.Dish.SortIndex;
                    item.SortIndex = 0;
                }
                dataSource.ListOrderDish = dataSource.ListOrderDish.OrderBy(a => a.OrderTypeSort).ToList();
            }

            Dictionary<GroupOrderDish, List<OrderDish>> dicOrderDish = new Dictionary<GroupOrderDish, List<OrderDish>>();

            if (PrintSetting.Instance.PosPackageDetailGroupType != 0)
            {
                // Passes the same list as both the rows to group and the reference list, since
                // booking rows are not filtered first.
                var orderTuple =
                    PrintUnitl.GroupListOrderDishWithPackageDetail(dataSource.ListOrderDish,
                        dataSource.ListOrderDish,
                        (PrintDishGroupType) PrintSetting.Instance.PosBookGroup,
                        PrintDishGroupTypeList.WithDish, PrtGroupLineType.DetailType,
                        true, false);
                var dicMainOrderDish = orderTuple.Item1;
                var dicSubOrderDish = orderTuple.Item2;
                dicOrderDish = dicMainOrderDish;
                dataSource.DicSubOrderDishGroup = dicSubOrderDish;
            }
            else
            {
                dicOrderDish =
                    PrintUnitl
                        .GroupListOrderDish(dataSource.ListOrderDish,
                        dataSource.ListOrderDish,
                        (PrintDishGroupType)PrintSetting.Instance.PosBookGroup,
                        PrintDishGroupTypeList.WithDish,
                        PrtGroupLineType.DetailType,
                        true,
                        false);
            }
            //采用指定合计金额分组金额
            switch ((PrintGroupMoneyType)PrintSetting.Instance.PosBookGroupMoneyType)
            {
                // Unlike the filter methods, group money here is summed from each row's own method
                // over the rows in the group, and no hide-amount setting applies. Two rows with
                // SumMoney 12 and 8 give Money 20. Other type values leave Money as the grouping
                // set it.
                case PrintGroupMoneyType.SumMoney:
                    foreach (GroupOrderDish key in dicOrderDish.Keys)
                    {
                        key.Money = dicOrderDish[key].Sum(o => o.SumMoney()); ;
                    }
                    break;
                case PrintGroupMoneyType.SumAterDiscountMoney:
                    foreach (GroupOrderDish key in dicOrderDish.Keys)
                    {
                        key.Money = dicOrderDish[key].Sum(o => o.SumAterDiscountMoney());
                    }
                    break;
                case PrintGroupMoneyType.SumBaseMoney:
                    foreach (GroupOrderDish key in dicOrderDish.Keys)
                    {
                        key.Money = dicOrderDish[key].Sum(o => o.CalSumBaseMoney());
                    }
                    break;
            }

            // The grouped result replaces DicOrderDish on the caller's source before rendering.
            dataSource.DicOrderDish = dicOrderDish;
            return GetPrintGrid(dataSource, formatMasterId);
        }

        /// <summary>
        /// 获取黄单/预点单_预出单
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetHuangOrderOrPreOrderDishBill(HuangOrderBillDataSource dataSource, long formatMasterId)
        {
            Dictionary<GroupOrderDish, List<OrderDish>> dicOrderDish = new Dictionary<GroupOrderDish, List<OrderDish>>();
            // Runs the same grouping and money steps as GetBookOrderBill, also driven by the
            // PosBook settings, but without the dish-order pre-sort.
            if (PrintSetting.Instance.PosPackageDetailGroupType != 0)
            {
                var orderTuple =
                    PrintUnitl.GroupListOrderDishWithPackageDetail(dataSource.ListOrderDish,
                        dataSource.ListOrderDish,
                        (PrintDishGroupType)PrintSetting.Instance.PosBookGroup,
                        PrintDishGroupTypeList.WithDish, PrtGroupLineType.DetailType,
                        true, false);
                var dicMainOrderDish = orderTuple.Item1;
                var dicSubOrderDish = orderTuple.Item2;
                dicOrderDish = dicMainOrderDish;
                dataSource.DicSubOrderDishGroup = dicSubOrderDish;
            }
            else
            {
                dicOrderDish =
                    PrintUnitl
                        .GroupListOrderDish(dataSource.ListOrderDish,
                        dataSource.ListOrderDish,
                        (PrintDishGroupType)PrintSetting.Instance.PosBookGroup,
                        PrintDishGroupTypeList.WithDish,
                        PrtGroupLineType.DetailType,
                        true,
                        false);
            }
            //采用指定合计金额分组金额
            switch ((PrintGroupMoneyType)PrintSetting.Instance.PosBookGroupMoneyType)
            {
                case PrintGroupMoneyType.SumMoney:
                    foreach (GroupOrderDish key in dicOrderDish.Keys)
                    {
                        // Money per group is the sum over its rows, as in the booking bill.
                        key.Money = dicOrderDish[key].Sum(o => o.SumMoney()); ;
                    }
                    break;
                case PrintGroupMoneyType.SumAterDiscountMoney:
                    foreach (GroupOrderDish key in dicOrderDish.Keys)
                    {
                        key.Money = dicOrderDish[key].Sum(o => o.SumAterDiscountMoney());
                    }
                    break;
                case PrintGroupMoneyType.SumBaseMoney:
                    foreach (GroupOrderDish key in dicOrderDish.Keys)
                    {
                        key.Money = dicOrderDish[key].Sum(o => o.CalSumBaseMoney());
                    }
                    break;
            }

            dataSource.DicOrderDish = dicOrderDish;
            return GetPrintGrid(dataSource, formatMasterId);
        }
        #endregion

        #region 日结单预出单

        /// <summary>
        /// 当前餐厅日结
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetSettlementShiftBill(BaseDataSource dataSource, long formatMasterId)
        {
            // Adds nothing beyond GetPrintGrid, including its null result for a non-positive
            // format id.
            return GetPrintGrid(dataSource, formatMasterId);
        }

        /// <summary>
        /// 获取发票打印图纸
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetInoviceBill(InvoiceBillDataSource dataSource, long formatMasterId)
        {
            // Adds nothing beyond GetPrintGrid.
            return GetPrintGrid(dataSource, formatMasterId);
        }

        /// <summary>
        /// 交接班相关打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetDailySummaryBill(BaseDataSource dataSource, long formatMasterId)
        {
            // Adds nothing beyond GetPrintGrid.
            return GetPrintGrid(dataSource, formatMasterId);
        }

        /// <summary>
        /// 销售汇总预出单
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetSaleSummaryBill(BaseDataSource dataSource, long formatMasterId)
        {
            // Adds nothing beyond GetPrintGrid.
            return GetPrintGrid(dataSource, formatMasterId);
        }
        #endregion

        #region 厨打通用方法

        /// <summary>
        /// 获取厨打通用数据图纸
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetKitComBill(BaseDataSource dataSource, long formatMasterId)
        {
            // This is the shared entry for kitchen bills. It adds nothing to GetPrintGrid, so
            // their DicOrderDish must already be filled by the caller.
            return GetPrintGrid(dataSource, formatMasterId);

        }



        /// <summary>
        /// 厨房换台打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetKitTableBill(TableBillDataSource dataSource, long formatMasterId)
        {
            // Passes through to GetKitComBill with the caller's format id.
            return GetKitComBill(dataSource, formatMasterId);
        }

        /// <summary>
        /// 获取厨打合计打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetKitTotalBill(TotalBillDataSource dataSource, long formatMasterId)
        {
            // Passes through to GetKitComBill; the total grouping has to be done before this call.
            return GetKitComBill(dataSource, formatMasterId);
        }


        /// <summary>
        /// 获取厨打单品打印数据图纸
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetKitSigelBill(SigelBillDataSource dataSource, long formatMasterId)
        {
            // Passes through to GetKitComBill with the caller's format id.
            return GetKitComBill(dataSource, formatMasterId);
        }

        /// <summary>
        /// 十字账单打印图纸
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="formatMasterId"></param>
        /// <returns></returns>
        public PGrid GetCrossDishBill(CrossDishBillDataSource dataSource, long formatMasterId)
        {
            // Passes through to GetKitComBill with the caller's format id.
            return GetKitComBill(dataSource, formatMasterId);
        }
        /// <summary>
        /// 获取厨打换台打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public PGrid GetKitSwapTableBill(BaseKitDataSource dataSource)
        {
            // The format id comes from PrintSetting.FormatSwapTable, not from a parameter. If that
            // setting is not positive, the result is null.
            return GetKitComBill(dataSource, PrintSetting.Instance.FormatSwapTable);
        }

        /// <summary>
        /// 厨打并台打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public PGrid GetKitMergeTableBill(BaseKitDataSource dataSource)
        {
            // The format id comes from PrintSetting.FormatMergeTable, with the same null result
            // when it is not positive.
            return GetKitComBill(dataSource, PrintSetting.Instance.FormatMergeTable);
        }

        /// <summary>
        /// 获取厨打全部叫起打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public PGrid GetKitCallUpAllBill(BaseKitDataSource dataSource)
        {
            // The format id comes from PrintSetting.FormatCallUpAll, with the same null result
            // when it is not positive.
            return GetKitComBill(dataSource, PrintSetting.Instance.FormatCallUpAll);
        }

        /// <summary>
        /// 厨打改菜打印
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public PGrid GetChangeDishTable(BaseKitDataSource dataSource)
        {
            // The format id comes from PrintSetting.FormatChangeDishTable, with the same null
            // result when it is not positive.
            return GetKitComBill(dataSource, PrintSetting.Instance.FormatChangeDishTable);
        }
        #endregion
    }
}
