/*
 * Carries one dish type's minimum and maximum employee discount rates as ints.
 */
namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    public class EmployeeDiscountSettingVModel
    {
        public int DishTypeId { get; set; }

        public int MinDiscountRate { get; set; }

        public int MaxDiscountRate { get; set; }
    }
}
