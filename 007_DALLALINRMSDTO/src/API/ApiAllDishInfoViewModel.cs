/*
 * Carries the whole dish catalogue in one payload: cooking-option groups, a two-level dish-type
 * tree, dishes with their portions, package contents and temporary dishes. Records point at each
 * other by integer id, not by object reference. Dish and TempDish carry DishTypeId and
 * ParentDishTypeId, and Package and PackageDish carry DishId. The nested classes only hold data,
 * and nothing in this file fills, links or checks them.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 全部菜式信息
	/// </summary>
	public class ApiAllDishInfoViewModel
    {
		/// <summary>
		/// One string for the whole payload, held apart from the per-dish BigImage, MidImage and
		/// SmallImage strings.
		/// </summary>
		[DataMember]
		public string ImageUrlFix { get; set; }

		[DataMember]
		public IList<DishCookingGroup> DishCookingGroupList { get; set; }

		[DataMember]
		public IList<DishTypeModel> DishType { get; set; }

		[DataMember]
		public IList<Dish> DishList { get; set; }

		[DataMember]
		public IList<Package> PackageList { get; set; }

		[DataMember]
		public IList<TempDish> TempDishList { get; set; }

		/// <summary>
		/// AllowMultipleSelect is an int flag, not a bool, like the Is* fields of the other nested
		/// classes.
		/// </summary>
		public class DishCookingGroup
		{
			[DataMember]
			public string DishCookingGroupName { get; set; }

			[DataMember]
			public int DishCookingGroupId { get; set; }

			[DataMember]
			public int AllowMultipleSelect { get; set; }

			[DataMember]
			public IList<ApiBasicDishCookingViewModel> DishCookingList { get; set; }

		}

		/// <summary>
		/// Second level of the type tree; it has no child list, so the tree stops at two levels.
		/// </summary>
		public class SubDishType
		{
			[DataMember]
			public int DishTypeId { get; set; }
			[DataMember]
			public string DishTypeName { get; set; }
			/// <summary>
			/// Cooking options are a single string here and on Dish, while DishCookingGroup holds
			/// them as a typed list.
			/// </summary>
			[DataMember]
			public string DishCookings { get; set; }
		}

		public class DishTypeModel
		{
			[DataMember]
			public int DishTypeId { get; set; }
			[DataMember]
			public string DishTypeName { get; set; }
			[DataMember]
			public IList<SubDishType> SubDishType { get; set; }

		}

		/// <summary>
		/// Most flags on a dish are ints rather than bools, so callers compare them with numbers.
		/// </summary>
		public class Dish
		{
			[DataMember]
			public int DishId { get; set; }

			[DataMember]
			public int DishTypeId { get; set; }

			[DataMember]
			public int ParentDishTypeId { get; set; }

			[DataMember]
			public string DishName { get; set; }

			[DataMember]
			public string DishName2 { get; set; }


			[DataMember]
			public string BigImage { get; set; }

			[DataMember]
			public string MidImage { get; set; }

			[DataMember]
			public string SmallImage { get; set; }

			[DataMember]
			public string DishSerial { get; set; }

			[DataMember]
			public string DishSpell { get; set; }

			[DataMember]
			public int SalesOutType { get; set; }

			/// <summary>
			/// SalesOutNum is decimal and sits beside the int SalesOutType.
			/// </summary>
			[DataMember]
			public decimal SalesOutNum { get; set; }

			[DataMember]
			public int IsConfirmWeight { get; set; }

			[DataMember]
			public int IsSpecialPrice { get; set; }

			[DataMember]
			public int IsPadSpecialPrice { get; set; }

			[DataMember]
			public int IsSpecial { get; set; }

			[DataMember]
			public int IsTemporary { get; set; }

			[DataMember]
			public int IsRandomPrice { get; set; }

			[DataMember]
			public int IsSingleOrder { get; set; }

			[DataMember]
			public int IsPackage { get; set; }

			[DataMember]
			public string DishCookings { get; set; }

			[DataMember]
			public string DishSummary { get; set; }

			/// <summary>
			/// Prices live on the portion records, not on the dish itself.
			/// </summary>
			[DataMember]
			public IList<ApiDishPortionsViewModel> Portions { get; set; }

		}

		/// <summary>
		/// One line inside a package; DishNum is decimal, so fractional quantities fit.
		/// </summary>
		public class PackageDish
		{
			[DataMember]
			public int PackageDishId { get; set; }

			[DataMember]
			public int DishId { get; set; }

			[DataMember]
			public string PortionsName { get; set; }

			[DataMember]
			public int PortionsId { get; set; }

			[DataMember]
			public string DishName { get; set; }

			[DataMember]
			public decimal DishNum { get; set; }

			[DataMember]
			public int IsMust { get; set; }

			[DataMember]
			public int IsReplaceDish { get; set; }

		}

		/// <summary>
		/// Groups PackageDish lines under a single DishId.
		/// </summary>
		public class Package
		{
			[DataMember]
			public int DishId { get; set; }

			[DataMember]
			public IList<PackageDish> PackageDishList { get; set; }

		}


		/// <summary>
		/// Unlike Dish, it carries one DishPrice and has no portions, images or flags except
		/// IsTemporary.
		/// </summary>
		public class TempDish
		{
			[DataMember]
			public int DishId { get; set; }

			[DataMember]
			public int DishTypeId { get; set; }

			[DataMember]
			public int ParentDishTypeId { get; set; }

			[DataMember]
			public string DishName { get; set; }

			[DataMember]
			public string DishName2 { get; set; }

			[DataMember]
			public string DishSerial { get; set; }

			[DataMember]
			public string DishSpell { get; set; }

			[DataMember]
			public  int IsTemporary { get; set; }

			[DataMember]
			public decimal DishPrice { get; set; }

		}

	}
}
