/*
 * Prints a sold-out dish list. SetPrintModelData copies the ticket name, store name and sold-out
 * rows from another DishSaleoutPrintModel held in PrintData. Print time and operator name are read
 * from base-class storage through the hiding properties. SaleoutDishPrintModel holds one row as
 * preformatted strings.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// 菜品沽清打印模型
    /// </summary>
    public class DishSaleoutPrintModel : BasePrintModel
    {
        /// <summary>
        /// 票据名称
        /// </summary>
        [TicketItemParam(100, "票据名称", "基础信息", Models.TicketCellType.Title, "菜品沽清单", "")]
        [TicketItemStyle(LargeWidth = 2)]
        public string TicketName { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        [TicketItemParam(200, "门店名称", "基础信息", Models.TicketCellType.Value, "", "门店名称")]
        public string OrgName { get; set; }
        /// <summary>
        /// 打印时间
        /// </summary>
        [TicketItemParam(300, "打印时间", "基础信息", Models.TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;

        /// <summary>
        /// 操作员姓名
        /// </summary>
        [TicketItemParam(400, "操作员", "基础信息", Models.TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName
        {
            // Reads and writes go straight to base.OperatorName, so this type keeps no separate
            // copy. The printed value is whatever the base holds.
            get
            {
                return base.OperatorName;
            }
            set
            {
                base.OperatorName = value;
            }
        }

        /// <summary>
        /// 菜品沽清信息
        /// </summary>
        [TicketItemParam(50100, "沽清菜品", "沽清信息", Models.TicketCellType.Custom, "", "")]
        public List<SaleoutDishPrintModel> SaleoutDishItems { get; set; }


        public override void SetPrintModelData()
        {
            // PrintData must itself be a DishSaleoutPrintModel. Otherwise the as-cast gives null
            // and the next line throws NullReferenceException.
            var printData = this.PrintData as DishSaleoutPrintModel;
            this.TicketName = printData.TicketName;
            this.OrgName = printData.OrgName;
            // Only the list reference is assigned, so both models share the same list and row
            // objects.
            this.SaleoutDishItems = printData.SaleoutDishItems;
        }

        public class SaleoutDishPrintModel
        {
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string DishName { get; set; }

            /// <summary>
            /// 沽清时间
            /// </summary>
            public string SaleoutTime { get; set; }

            /// <summary>
            /// 循环沽剩余数量
            /// </summary>
            public string CycleSaleNum { get; set; }
        }
    }
}
