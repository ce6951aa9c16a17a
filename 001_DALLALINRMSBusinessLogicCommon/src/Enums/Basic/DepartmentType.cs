/*
 * Department categories with Chinese Description labels for display.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Basic
{
    /// <summary>
    /// 部门类型
    /// </summary>
    public enum DepartmentType
    {
        /// <summary>
        /// Numbering starts at 1, so a default 0 matches no member.
        /// </summary>
        [Description("出品部门")]
        Production = 1,

        [Description("行政组织")]
        Administrative = 2,

        [Description("员工餐")]
        StaffMeal = 3
    }
}
