/*
 * Event data carrying one DishInfo that is set once in the constructor; SelectedDish has a private
 * setter, so handlers can only read it.
 */
using System;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.WinControls.BM {
    /// <summary>
    /// 已选择菜品事件参数
    /// </summary>
    public class SelectedDishEventArgs : EventArgs {
        /// <summary>
        /// 选择的菜信息
        /// </summary>
        public DishInfo SelectedDish { get; private set;}

        public SelectedDishEventArgs(DishInfo selectedDish) {
            SelectedDish = selectedDish;
        }
    }
}
