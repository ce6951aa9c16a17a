/*
 * Gives FunctionType values a Chinese display label through an extension method, so callers can
 * write type.GetRemark().
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 功能点类型枚举
    /// </summary>
    public static class FunctionTypes
    {
        /// <summary>
        /// 获取备注信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetRemark(this FunctionType type)
        {
            string ret = string.Empty;
            // Add, Edit, Delete, Verify and Print each map to a label. Any other value, including
            // one not defined in the enum, falls to default and returns the empty string.
            switch (type)
            {
                case FunctionType.Add:
                    ret = "新增";
                    break;
                case FunctionType.Edit:
                    ret = "修改";
                    break;
                case FunctionType.Delete:
                    ret = "删除";
                    break;
                case FunctionType.Verify:
                    ret = "审核";
                    break;
                case FunctionType.Print:
                    ret = "打印";
                    break;
                default:
                    break;
            }
            return ret;
        }
    }
}
