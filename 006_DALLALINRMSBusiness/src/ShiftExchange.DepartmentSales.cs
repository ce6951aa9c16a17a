/*
 * Builds the per-department sales rows of a shift report from lists ShiftExchange already holds in
 * memory. Consumptions are first narrowed to one operator or one computer when code is positive,
 * and order-dish rows by the dish query type. Each dish row is then joined to its dining order,
 * that order's consumption and the dish record. The rows are grouped by the department
 * DishDepartmentBiz assigns to the dish, and each group is summed into one ShifDepartment. The
 * joins are inner, so a dish row whose order, consumption or dish is absent from those lists is
 * left out of every total.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        #region private method

        /// <summary>
        /// 判断是 包厢外带零售包厢上菜 返回真，是任何其它的 返回假
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private bool IsRoomOrder(DiningOrderShitfExchangeDTO order)
        {
            // SnackType values 0, 1 and 4 return true; any other value returns false.
            return order.SnackType == 0 || order.SnackType == 1 || order.SnackType == 4;
        }

        /// <summary>
        /// 部门销售
        /// </summary>
        /// <param name="code"></param>
        /// <param name="ft"></param>
        /// <param name="saleReportDishQueryType"></param>
        /// <returns></returns>
        private List<ShifDepartment> GetDepartmentSalesSummary(int code, FiterType ft, SaleReportDishQueryType saleReportDishQueryType)
        {
            // FindAll returns a new list, so the shared _listConsumption is never changed by the
            // filtering below.
            List<ConsumptionShitfExchangeDTO> listConsumption = _listConsumption;
            if (ft == FiterType.LoginName)
            {
                // A code of zero or less means no operator filter, and all consumptions are kept.
                if (code > 0)
                {
                    listConsumption = listConsumption.FindAll((ConsumptionShitfExchangeDTO o) => o.OperatorId == code);
                }
            }
            else if (ft == FiterType.ComputerCode && code > 0)
            {
                listConsumption = listConsumption.FindAll((ConsumptionShitfExchangeDTO o) => o.ComputerId == code);
            }

            // Query types not handled below keep every order-dish row.
            List<OrderDishShitfExchangeDTO> list = _listOrderDish;
            if (saleReportDishQueryType == SaleReportDishQueryType.DishAndPackageMain)
            {
                // DishAndPackageMain drops rows with DishProperty 5; the Dish branch below drops
                // DishProperty 2.
                list = list.Where((OrderDishShitfExchangeDTO d) => d.DishProperty != 5).ToList();
            }
            else if (saleReportDishQueryType == SaleReportDishQueryType.Dish)
            {
                list = list.Where((OrderDishShitfExchangeDTO d) => d.DishProperty != 2).ToList();
            }
            else if (saleReportDishQueryType == SaleReportDishQueryType.DishAndPackageMain)
            {
                list = list.Where((OrderDishShitfExchangeDTO d) => d.DishProperty != 5 && d.DishProperty != 2).ToList();
            }

            List<ShifDepartment> departments = new List<ShifDepartment>();
            // Rows are sorted by dish SortIndex before grouping, and groups by department id. For
            // example, dish rows of departments 3, 1, 3 give two groups: 1 with one row, and 3
            // with two.
            foreach (var item in (from d in list
                                  join o in _listDiningOrder on d.DiningOrderId equals o.OrderId
                                  join c in listConsumption on o.ConsumptionId equals c.ConsumptionId
                                  join dish in Dishes on d.DishId equals dish.DishId
                                  orderby dish.SortIndex
                                  select new
                                  {
                                      OrderDish = d,
                                      DepartmentId = DishDepartmentBiz.Instance.GetDishDepartmentID(dish)
                                  }
                                  into a
                                  group a by a.DepartmentId
                                  into g
                                  orderby g.Key
                                  select g).ToDictionary(g => g.Key, g => g))
            {
                // A department id missing from Departments still produces a row, with an empty
                // name.
                BiDepartmentArchivesInfo departmentInfo = Departments.Find((BiDepartmentArchivesInfo d) => d.DepartmentArchivesId == item.Key);
                // Count sums DishNum, sale amount sums DishOrgSaleAmount, face amount sums
                // DishSaleAmount, and income sums ActualIncome. The two child lists start empty so
                // consumers can iterate them.
                departments.Add(new ShifDepartment
                {
                    SltDepartmentName = ((departmentInfo == null) ? "" : departmentInfo.DepartmentName),
                    SltDepartmentCount = item.Value.Sum(o => o.OrderDish.DishNum),
                    SltDepartmentSaleAmount = item.Value.Sum(o => o.OrderDish.DishOrgSaleAmount),
                    SltDepartmentFaceAmount = item.Value.Sum(o => o.OrderDish.DishSaleAmount),
                    SltDepartmentIncomeAmount = item.Value.Sum(o => o.OrderDish.ActualIncome),
                    DepartmentList = new List<ShifDepartment>(),
                    DishList = new List<ShifDepartment>()
                });
            }

            return departments;
        }

        #endregion
    }
}
