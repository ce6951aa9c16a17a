/*
 * Loads rows of returned money and of booking down payments into shift-settlement and
 * daily-summary data sources. Each of the four overloads builds a FieldValues filter from the
 * filter type. It then reads rows from its table through Retrieve with DeserializeSaleDetail as
 * SaleDetailModel objects and passes them to the model's List under a property name picked by
 * lambda. Both settlement overloads target SaleDetailModel and both daily overloads target
 * IncomeList, so return and down-payment rows share one list name per model.
 */
using DALLALIN.RMS.Common;
using DALLALIN.RMS.DTO;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public partial class ShiftExchange : BaseBiz
    {
        /// <summary>
        /// 取得銷售明細
        /// </summary>
        private void GetReturnMoneySummary(int code, FiterType ft, SettlementShiftDataSource model)
        {
            // The table name is fixed; only the filter varies with ft.
            var table = "dt_return_money";
            var fieldName = MemberSharedMethods.GetPropertyStringName<SettlementShiftDataSource>(m => m.SaleDetailModel);
            var fvs = new FieldValues();

            // For ShiftID, code is taken as a shift id and only rows with status 1 match. For
            // RestaurantCode or any other value no condition is added, so fvs stays empty and code
            // is not used.
            switch (ft)
            {
                case FiterType.ShiftID:
                    fvs.Where("shift_id", code).Where("status", 1);
                    break;

                case FiterType.RestaurantCode:
                    break;
            }

            var data = Retrieve<SaleDetailModel>(table, fvs, DeserializeSaleDetail);

            model.List(fieldName, data);
        }

        private void GetReturnMoneySummary(int code, FiterType ft, DailySummaryDataSource model)
        {
            var table = "dt_return_money";
            // Daily summaries list these rows under IncomeList rather than SaleDetailModel.
            var fieldName = MemberSharedMethods.GetPropertyStringName<DailySummaryDataSource>(m => m.IncomeList);
            var fvs = new FieldValues();

            switch (ft)
            {
                case FiterType.ShiftID:
                    fvs.Where("shift_id", code).Where("status", 1);
                    break;

                case FiterType.RestaurantCode:
                    break;
            }

            var data = Retrieve<SaleDetailModel>(table, fvs, DeserializeSaleDetail);

            model.List(fieldName, data);
        }

        private void GetBookDownPaymentSummary(int code, FiterType ft, SettlementShiftDataSource model)
        {
            // Same steps as the settlement return-money overload; only the table differs.
            var table = "dt_book_down_payment";
            var fieldName = MemberSharedMethods.GetPropertyStringName<SettlementShiftDataSource>(m => m.SaleDetailModel);
            var fvs = new FieldValues();

            switch (ft)
            {
                case FiterType.ShiftID:
                    fvs.Where("shift_id", code).Where("status", 1);
                    break;

                case FiterType.RestaurantCode:
                    break;
            }

            var data = Retrieve<SaleDetailModel>(table, fvs, DeserializeSaleDetail);

            model.List(fieldName, data);
        }

        private void GetBookDownPaymentSummary(int code, FiterType ft, DailySummaryDataSource model)
        {
            var table = "dt_book_down_payment";
            var fieldName = MemberSharedMethods.GetPropertyStringName<DailySummaryDataSource>(m => m.IncomeList);
            var fvs = new FieldValues();

            switch (ft)
            {
                case FiterType.ShiftID:
                    fvs.Where("shift_id", code).Where("status", 1);
                    break;

                case FiterType.RestaurantCode:
                    break;
            }

            // Down-payment rows are read as SaleDetailModel with the same deserializer as returned
            // money.
            var data = Retrieve<SaleDetailModel>(table, fvs, DeserializeSaleDetail);

            model.List(fieldName, data);
        }
    }
}
