/*
 * Extends BaseDishCondition with a DishTypeInfo category, a department id and a
 * DishAddtionAttributeType value, adding no logic of its own.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO {
    public class DishCondition : BaseDishCondition {
        public DishTypeInfo DishCategory {
            get;
            set;
        }

        public int DepartmentId {
            get;
            set;
        }

        public DishAddtionAttributeType DishAddtionAttribute {
            get;
            set;
        }
    }
}
