/*
 * Dish operations for a role, labelled by Description attributes: return, give and order dishes.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.DTO
{
  public  enum RoleDishOperationType
    {
        [Description("退菜")]
        Return = 1,

        [Description("赠菜")]
        Give = 2,

        [Description("点菜")]
        Order = 3,
    }
}
