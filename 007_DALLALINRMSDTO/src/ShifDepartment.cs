/*
 * Holds one department's sales figures: count, sale, face and income amounts. The list constructor
 * turns raw rows into a summary. It keeps the given rows in DishList and builds DepartmentList
 * with one entry per distinct department name, each holding the four figures summed across that
 * name's rows. The parameterless constructor leaves both lists null.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    public class ShifDepartment
    {
        public string SltDepartmentName { get; set; }
        public decimal SltDepartmentCount { get; set; }
        public decimal SltDepartmentSaleAmount { get; set; }
        public decimal SltDepartmentFaceAmount { get; set; }
        public decimal SltDepartmentIncomeAmount { get; set; }

        public ShifDepartment() { }
        public ShifDepartment(List<ShifDepartment> list)
        {
            // The given list is stored as is. A null list throws a NullReferenceException once the
            // loop starts.
            DishList = list;
            DepartmentList = new List<ShifDepartment>();
            foreach (ShifDepartment sales in list)
            {
                // Names are matched with ordinal string equality, so names differing in case or
                // spacing stay separate, and null names merge into one entry. Entries keep
                // first-appearance order. For example, rows (Hot, 2, 20), (Cold, 1, 5) and (Hot,
                // 3, 30) give Hot with count 5 and sale amount 50, then Cold with count 1 and sale
                // amount 5.
                ShifDepartment dps = DepartmentList.Find(o => o.SltDepartmentName == sales.SltDepartmentName);
                if (dps == null)
                {
                    dps = new ShifDepartment();
                    dps.SltDepartmentName = sales.SltDepartmentName;
                    DepartmentList.Add(dps);
                }
                dps.SltDepartmentCount = dps.SltDepartmentCount + sales.SltDepartmentCount;
                dps.SltDepartmentSaleAmount = dps.SltDepartmentSaleAmount + sales.SltDepartmentSaleAmount;
                dps.SltDepartmentFaceAmount = dps.SltDepartmentFaceAmount + sales.SltDepartmentFaceAmount;
                dps.SltDepartmentIncomeAmount = dps.SltDepartmentIncomeAmount + sales.SltDepartmentIncomeAmount;
            }
        }
        public List<ShifDepartment> DepartmentList { get; set; }
        public List<ShifDepartment> DishList { get; set; }
    }
}
