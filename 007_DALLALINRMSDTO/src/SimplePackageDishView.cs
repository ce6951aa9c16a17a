/*
 * Describes a package dish in flat form: the package's DishId and a list of SubDishesView entries,
 * each holding package and replacement ids, a dish, a unit, a quantity, a must flag, a group id
 * and an added price.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO {
    public class SimplePackageDishView {

        public class SubDishesView {
            public int PackageDishId {
                get;
                set;
            }

            public int PackageDishReplaceId {
                get;
                set;
            }

            public int DishId {
                get;
                set;
            }

            public int UnitId {
                get;
                set;
            }

            public decimal DishNum {
                get;
                set;
            }

            public bool IsMust {
                get;
                set;
            }

            public int GroupId {
                get;
                set;
            }

            public decimal AddPrice {
                get;
                set;
            }

            /// <summary>
            /// Uses the same SubDishesView type, so replacements can nest; no constructor sets this
            /// list or SubDishes, so both stay null until assigned.
            /// </summary>
            public List<SubDishesView> ReplaceDishes {
                get;
                set;
            }
        }

        public int DishId {
            get;
            set;
        }

        public List<SubDishesView> SubDishes {
            get;
            set;
        }
    }
}
