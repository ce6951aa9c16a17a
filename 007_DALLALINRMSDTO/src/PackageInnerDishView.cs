/*
 * Builds view models for a dish package. A group view keeps its dishes in a must list and a
 * not-must list and offers both joined as PackageDishList. Each package dish carries its own list
 * of replacement dishes. PackageDishView and ReplacePackageDishView override the DishView lookups
 * so the current portion and extended mapping are found through the DishPortionsId and DishId
 * stored on their package or replacement record.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO {
    public class PackageGroupDishView {
        /// <summary>
        /// Both lists start empty so callers can Add at once; the setters still accept null, which
        /// PackageDishList tolerates.
        /// </summary>
        public PackageGroupDishView() {
            this.PackageGroupMustDishList = new List<PackageDishView>();
            this.PackageGroupNotMustDishList = new List<PackageDishView>();
        }

        public DishPackageGroupInfo PackageGroup {
            get;
            set;
        }

        public List<PackageDishView> PackageGroupMustDishList {
            get;
            set;
        }

        public List<PackageDishView> PackageGroupNotMustDishList {
            get;
            set;
        }

        /// <summary>
        /// Builds a new list on each read, must dishes first and then not-must ones; a null or
        /// empty part is skipped, so with both null the result is an empty list, and changing the
        /// result leaves the source lists untouched.
        /// </summary>
        public List<PackageDishView> PackageDishList {
            get {
                List<PackageDishView> list = new List<PackageDishView>();

                if (this.PackageGroupMustDishList != null && this.PackageGroupMustDishList.Count > 0) {
                    list.AddRange(this.PackageGroupMustDishList);
                }

                if (this.PackageGroupNotMustDishList != null && this.PackageGroupNotMustDishList.Count > 0) {
                    list.AddRange(this.PackageGroupNotMustDishList);
                }

                return list;
            }
        }
    }

    public class PackageDishView : DishView {

        public PackageDishView() {
            this.ReplacePackageDishList = new List<ReplacePackageDishView>();
        }

        public DishPackageInfo PackageDish {
            get;
            set;
        }

        /// <summary>
        /// Returns null when PackageDish or PortionsList is unset; otherwise List.Find gives the
        /// first portion whose id equals PackageDish.DishPortionsId, or null if none matches.
        /// </summary>
        public override DishPortionsInfo CurrentDishPortion {
            get {
                if (this.PackageDish == null || this.PortionsList == null) {
                    return null;
                }

                return PortionsList.Find(p => p.DishPortionsId == this.PackageDish.DishPortionsId);
            }
        }

        /// <summary>
        /// Matches both DishId and DishPortionsId, so a row for the same portion id under another
        /// dish is not picked.
        /// </summary>
        public override DishPortionsMappingInfo CurrentDishExtended {
            get {
                if (this.PackageDish == null || this.DishExtendedList == null) {
                    return null;
                }
                return DishExtendedList.Find(e => e.DishId == this.PackageDish.DishId && e.DishPortionsId == this.PackageDish.DishPortionsId);
            }
        }

        public List<ReplacePackageDishView> ReplacePackageDishList {
            get;
            set;
        }
    }

    public class ReplacePackageDishView : DishView {
        public DishPackageReplaceInfo ReplacePackageDish {
            get;
            set;
        }

        /// <summary>
        /// Same lookup as in PackageDishView, keyed on the replacement record's DishPortionsId
        /// instead.
        /// </summary>
        public override DishPortionsInfo CurrentDishPortion {
            get {
                if (this.ReplacePackageDish == null || this.PortionsList == null) {
                    return null;
                }

                return PortionsList.Find(p => p.DishPortionsId == this.ReplacePackageDish.DishPortionsId);
            }
        }

        /// <summary>
        /// Same two-key match as in PackageDishView, taken from the replacement record.
        /// </summary>
        public override DishPortionsMappingInfo CurrentDishExtended {
            get {
                if (this.ReplacePackageDish == null || this.DishExtendedList == null) {
                    return null;
                }
                return DishExtendedList.Find(e => e.DishId == this.ReplacePackageDish.DishId && e.DishPortionsId == this.ReplacePackageDish.DishPortionsId);
            }
        }
    }
}
