/*
 * Carries a booking customer's mobile, name, integer gender code and address as plain properties,
 * with no logic.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// PC端预约-客户ViewModel
    /// </summary>
    public class BookCustomerViewModel
    {
        public string Mobile { get; set; }
        public string Name { get; set; }
        public int Gender { get; set; }
        public string Address { get; set; }
    }
}
