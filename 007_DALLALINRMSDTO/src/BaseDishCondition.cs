/*
 * Carries a dish id, a key string and a DishKeyType, inherited by DishCondition and
 * PackageCondition.
 */
namespace DALLALIN.RMS.DTO {
    public class BaseDishCondition {
        public int DishId {
            get;
            set;
        }

        public string Key {
            get;
            set;
        }

        public DishKeyType KeyType {
            get;
            set;
        }
    }
}
