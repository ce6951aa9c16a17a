/*
 * Takeout-platform dish data types numbered 1 to 4, so default zero matches none.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    public enum RomTicketDetailTaketoutDataType
    {
        
        EleDish = 1, // EleDish
        
        MeiTuanDish = 2, // MeiTuanDish
        
        JdDish = 3, // JdDish
        
        DyDish = 4, // DyDish
    }
}
