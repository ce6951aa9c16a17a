/*
 * Holds ProductName and QQ as mutable static strings shared by the whole process.
 */
namespace DALLALIN.RMS.Infrastructure
{
    public static class ProductInfo
    {
        public static string ProductName = "前台管理系统";
        public static string QQ = "4000000000";
    }
}
