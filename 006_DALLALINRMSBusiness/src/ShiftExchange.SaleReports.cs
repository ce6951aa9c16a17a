/*
 * Builds shift report models from the order dishes, dishes and dish types held by this partial
 * class. GetDailyReportModel builds a daily summary by calling helper methods for cash,
 * departments, presented and returned dishes, dish types, consumption, refunds and discount
 * schemes, then totals the lists they return. GetSaleReportModel builds a sale statistics model.
 * When small dish types are given, it first replaces the shared _listOrderDish field with a
 * filtered list, so later calls on the same instance see only those dishes. The private return and
 * present helpers group order dishes by dish id and look up display names in Dishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.Infrastructure;
using Evt.Framework;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        #region 日汇总

        /// <summary>
        /// Different->SaleReportDishQueryType->"当某一菜品选择不同规格时： 1、汇总合计 ：分开统计 2、统计明细 ：合并统计"
        /// </summary>
        public DailySummaryDataSource GetDailyReportModel(SaleReportDishQueryType saleReportDishQueryType)
        {
            OrderDishConfigKeyValueCollect dishConfigKeyValueCollect = new OrderDishConfigKeyValueCollect();

            //现金记账
            List<ShiftPattern> listCashFact = new List<ShiftPattern>();
            List<ShiftPattern> listCashVritual = new List<ShiftPattern>();
            // GetConsumptionCashList runs inside the initializer and returns the actual and
            // virtual cash lists through out parameters, which overwrite the empty lists created
            // above.
            var model = new DailySummaryDataSource()
            {
                DrpTitle = "日汇总",
                DrpBusinessDay = _businessDate.ToString("yyyy-MM-dd HH:mm:ss"),
                CashConsumptionList = GetConsumptionCashList(0, FiterType.None, out listCashFact, out listCashVritual),
                DepartmentList = GetDepartmentSalesSummary(0, FiterType.None, saleReportDishQueryType),
                DrpOperator = string.Format("{0}[{1}]", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.UserName),
                PersentDishList = GetPresentDishList(saleReportDishQueryType),
                ReturnDishList = GetReturnDishList(saleReportDishQueryType),
                DrpCurrentTime = RMSDateTime.Now,//结帐时间
                CardTypeChargeList = _CardTypeCharge
            };
            // The out lists are only assigned once the initializer has run, so they are attached
            // to the model here rather than inside it.
            model.CashFactConsumptionList = listCashFact;
            model.CashVritualConsumptionList = listCashVritual;

            // These totals sum the grouped return lines, so an empty list gives zero for both
            // count and amount.
            model.DrpReturnDishSumNum = model.ReturnDishList.Sum(o => o.DrpReturnDishNum);
            model.DrpReturnDishSumAmount = model.ReturnDishList.Sum(o => o.DrpReturnDishAmount);

            model.DrpPresentDishSumNum = model.PersentDishList.Sum(o => o.DrpPresentDishNum);
            model.DrpPresentDishSumAmount = model.PersentDishList.Sum(o => o.DrpPresentDishAmount);

            //菜类汇总
            var listResult = new DishTypeSalesSummary(GetDishTypeBusinessList(saleReportDishQueryType, SaleReportStatisType.DishBigType,0, 1)).DishTypeList;

            // Both lists are rebuilt here. Each big type adds one row to DrpDishTypeSaleList and
            // then one row per child to DrpDishSmallTypeSaleList, so the small type list is flat
            // across all big types. For example, big types with 3 and 1 small types give 2 big
            // rows and 4 small rows.
            model.DrpDishTypeSaleList = new List<DrpDishTypeSale>();//菜品大类
            model.DrpDishSmallTypeSaleList = new List<DrpDishTypeSale>();//菜品小类
            listResult.ForEach(o =>
            {
                model.DrpDishTypeSaleList.Add(new DrpDishTypeSale()
                {
                    DrpDishTypeName = o.Name,
                    DrpDishTypeCount = o.Count,
                    DrpDishTypeFactAmount = o.FactAmount,
                    DrpDishTypeSaleAmount = o.SaleAmount,
                    DrpDishTypeActualIncomeAmount = o.ActualIncome
                });
                o.DishTypeList.ForEach(d =>
                {
                    model.DrpDishSmallTypeSaleList.Add(new DrpDishTypeSale()
                    {
                        DrpDishTypeName = d.Name,
                        DrpDishTypeCount = d.Count,
                        DrpDishTypeFactAmount = d.FactAmount,
                        DrpDishTypeSaleAmount = d.SaleAmount,//原始销售额
                        DrpDishTypeActualIncomeAmount = d.ActualIncome
                    });
                });
            });

            // These two helpers write their results straight into the model instead of returning a
            // value, so they must run after the model exists.
            GetConsumptionSummary(0, FiterType.None, model);//消费统计
            GetReturnMoneySummary(0, FiterType.None, model);//退款统计

            model.DiscountSchemeList = GetDiscountSchemeList(0, FiterType.None, saleReportDishQueryType);//折扣方案统计

            // Totals over the discount scheme rows; an empty scheme list gives zero.
            model.DrpDiscountSchemeTotalNum = model.DiscountSchemeList.Sum(m => m.DrpDiscountSchemeNum);
            model.DrpDiscountSchemeTotalAmount = model.DiscountSchemeList.Sum(m => m.DrpDiscountSchemeAmount);

            return model;
        }

        #region 售品统计

        /// <summary>
        /// 操作出品查询——售品统计
        /// </summary>
        /// <param name="queryModel"></param>
        /// <returns></returns>
        public SaleReportModel GetSaleReportModel(SaleReportQueryDTO queryModel)
        {
            // A null or empty SaleConfigSmallDishTypes leaves every order dish in place. Otherwise
            // only order dishes whose dish type serial is in the array are kept.
            if (queryModel.SaleConfigSmallDishTypes != null && queryModel.SaleConfigSmallDishTypes.Length > 0)
            {
                // The inner joins also drop order dishes whose dish is missing from Dishes or
                // whose dish type is missing from DishTypes, and the result replaces the shared
                // field.
                _listOrderDish = (from d in _listOrderDish join bd in Dishes on d.DishId equals bd.DishId
                                  join dt in DishTypes on bd.DishTypeId equals dt.DishTypeId
                                  where queryModel.SaleConfigSmallDishTypes.Contains(dt.DishTypeSerial)
                                  select d).ToList();
            }
            var model = new SaleReportModel()
            {
                ShopName = ServiceContext.Current.Shop.ShopName,
                BusinessDay = _businessDate,
                BusinessStartDate = queryModel.BeginBusinessDate.ToString("yyyy-MM-dd"),
                BusinessEndDate = queryModel.EndBusinessDate.ToString("yyyy-MM-dd"),
                Operator = string.Format("{0}[{1}]", ServiceContext.Current.User.LoginName, ServiceContext.Current.User.UserName),
                SaleDishList = GetDishTypeBusinessList(queryModel.DishQueryType, queryModel.StatisType, queryModel.StaticId, queryModel.SaleDishGroupType),
                SaleReportStatisType = queryModel.StatisType,
            };

            // The floor name is blank when FloorId is not positive or when the lookup returns
            // null.
            model.Floor = queryModel.FloorId > 0 ? FloorBiz.Instance.GetFloorById(queryModel.FloorId, true)?.FloorName ?? "" : "";
            // The timespan name is looked up only for a positive id; otherwise it is blank.
            model.BusinessTimespan = queryModel.BusinessTimespanId > 0 ? BusinessTimeSpanBiz.Instance.GetBusinessTimespanName(queryModel.BusinessTimespanId) : "";
            return model;
        }

        #endregion

        /// <summary>
        /// Returned dishes are the order dishes with a positive ReturnOrderDishId, passed through
        /// GetOrderDishDatas according to the query type.
        /// </summary>
        private List<DrpDishReturnLine> GetReturnDishList(SaleReportDishQueryType saleReportDishQueryType)
        {
            List<OrderDishShitfExchangeDTO> listResultData = GetOrderDishDatas(_listOrderDish.FindAll(o => o.ReturnOrderDishId > 0), saleReportDishQueryType);

            OrderDishConfigKeyValueCollect dishConfigKeyValueCollect = new OrderDishConfigKeyValueCollect();
            //退菜
            List<DrpDishReturnLine> listDish = new List<DrpDishReturnLine>();
            // Groups by DishId, summing count and sale amount. For example, two rows for dish 7
            // with counts 1 and 2 and amounts 10 and 20 become one line with count 3 and amount
            // 30.
            var dicGroup = listResultData.GroupBy(o => o.DishId).ToDictionary(k => k.Key,
                v => new { DishId = v.Key, DishNum = v.Sum(o => o.DishNum), DishSaleAmount = v.Sum(o => o.DishSaleAmount) });
            foreach (int key in dicGroup.Keys)
            {
                // A dish id with no match in Dishes still produces a line, under the placeholder
                // name.
                var dish = Dishes.Find(t => t.DishId == key);
                listDish.Add(new DrpDishReturnLine()
                {
                    DrpReturnDishName = dish == null ? "[已删除的商品]" : dish.DishName,
                    DrpReturnDishNum = dicGroup[key].DishNum,
                    DrpReturnDishAmount = dicGroup[key].DishSaleAmount
                });
            }

            return listDish;
        }

        private List<DrpDishPresentLine> GetPresentDishList(SaleReportDishQueryType saleReportDishQueryType)
        {
            OrderDishConfigKeyValueCollect dishConfigKeyValueCollect = new OrderDishConfigKeyValueCollect();
            // Presented dishes are the order dishes with IsFreeDish equal to 1.
            List<OrderDishShitfExchangeDTO> listResultData = GetOrderDishDatas(_listOrderDish.FindAll(o => o.IsFreeDish == 1), saleReportDishQueryType);

            //赠菜
            List<DrpDishPresentLine> listDish = new List<DrpDishPresentLine>();
            // The count is net of returns and the amount comes from DishPresentAmount. For
            // example, 3 presented with 1 returned counts 2.
            var dicGroup = listResultData.GroupBy(o => o.DishId).ToDictionary(k => k.Key, v => new
            {
                DishId = v.Key,
                DishNum = v.Sum(o => o.DishNum - o.DishReturnCount),
                DishSaleAmount = v.Sum(o => o.DishPresentAmount)
            });
            foreach (int key in dicGroup.Keys)
            {
                // As with returns, a dish id missing from Dishes gets the placeholder name instead
                // of being skipped.
                var dish = Dishes.Find(t => t.DishId == key);
                listDish.Add(new DrpDishPresentLine()
                {
                    DrpPresentDishName = dish == null ? "[已删除的商品]" : dish.DishName,
                    DrpPresentDishNum = dicGroup[key].DishNum,
                    DrpPresentDishAmount = dicGroup[key].DishSaleAmount
                });
            }
            return listDish;
        }
        #endregion
    }
}
