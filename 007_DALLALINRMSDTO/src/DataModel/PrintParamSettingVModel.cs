/*
 * Collects print settings as a plain object with no table mapping, no base class and no
 * Serializable attribute, unlike the other models in this namespace. Members are named after
 * setting keys and are mostly booleans or int codes. Some start with non-default values:
 * KIT_SINGLE_PACKAGE_DETAIL and POS_DISH_ADD start as true, and KIT_TOTAL_PACKAGE_DETAIL,
 * KIT_TABLE_PRINT_MONENT, KIT_TABLE_NUMBER, PRINT_READYPAY_BILL_TYPE, POS_PRINT_GROUP_FONT_SIZE,
 * POS_GROUP_MONEY_TYPE and POS_BOOK_GROUP_MONEY_TYPE start at 1. Any member without an initializer
 * starts at false or 0.
 */
namespace DALLALIN.RMS.DTO.DataModel
{
    public class PrintParamSettingVModel
    {
        /// <summary>
        /// KIT_TOTAL_GROUP is an int code that starts at 0, while KIT_TABLE_NUMBER starts at 1.
        /// </summary>
        public int KIT_TOTAL_GROUP { get; set; }
        public bool KIT_TOTAL_MULTI_TABLE { get; set; }
        public bool KIT_SINGLE_WITH_NO_PACKAGE_MAIN { get; set; }
        public bool KIT_SINGLE_MULTI_TABLE { get; set; }
        public bool KIT_SINGLE_RED_MULT_DISH { get; set; }
        public bool KIT_SINGLE_DISHSERIALNO_BY_REAL_DISHNUM { get; set; }
        public bool KIT_TABLE_DISH_ADD { get; set; }
        public bool KIT_TABLE_DISH_RETURN { get; set; }
        public bool KIT_TABLE_PACKAGE_DETAIL { get; set; }
        public bool KIT_AUTO_PRINT_TABLE { get; set; }
        public bool MergeTableBill { get; set; }
        public bool KIT_TABLE_RETURN_ENABLE { get; set; }
        public int KIT_TABLE_BILL_GROUP { get; set; }
        public bool KIT_TABLE_PRINT_BY_DISH_OR_TYPE { get; set; }
        public bool PRINT_DEFAULT_SHOP_NAME { get; set; }
        public bool PRINT_BILL_TIMER_UNIT_SHOW { get; set; }
        public bool PRINT_BILL_TIMER_PRICE_SHOW { get; set; }
        public bool POS_PACKAGE_DETAIL { get; set; }
        /// <summary>
        /// KIT_TOTAL_PACKAGE_DETAIL is an int starting at 1, while KIT_SINGLE_PACKAGE_DETAIL below
        /// is a bool starting at true, so the two are set with different types.
        /// </summary>
        public int KIT_TOTAL_PACKAGE_DETAIL { get; set; } = 1;

        public bool KIT_SINGLE_PACKAGE_DETAIL { get; set; } = true;
        public bool POS_RETURN_DISH_DETAIL { get; set; }
        public bool POS_COOK_WITH_PRICE { get; set; }
        public bool POS_PRINT_BY_DISH_OR_TYPE { get; set; }
        public bool HideSubPackageDishOrgAmount { get; set; }
        public int POS_PRINT_GROUP { get; set; }
        public bool POS_GROUP_DETAIL_AMOUNT_HIDE { get; set; }
        public bool POS_GROUP_DETAIL { get; set; }
        /// <summary>
        /// The three FORMAT_ members are long values that start at 0 and carry no initializer.
        /// </summary>
        public long FORMAT_CHANGE_DISH_TABLE { get; set; }
        public long FORMAT_CALL_UP_ALL { get; set; }
        public long FORMAT_SWAP_TABLE { get; set; }
        /// <summary>
        /// KIT_TABLE_PRINT_MONENT keeps this spelling; code that refers to it by name must use it
        /// as written.
        /// </summary>
        public int KIT_TABLE_PRINT_MONENT { get; set; } = 1;
        public int KIT_TABLE_NUMBER { get; set; } = 1;
        public int PRINT_READYPAY_BILL_TYPE { get; set; } = 1;
        public bool POS_DISH_ADD { get; set; } = true;
        /// <summary>
        /// POS_PRINT_GROUP_FONT_SIZE is a public field, not a property, so reflection through
        /// Type.GetProperties does not return it.
        /// </summary>
        public int POS_PRINT_GROUP_FONT_SIZE = 1;
        /// <summary>
        /// POS_GROUP_MONEY_TYPE and POS_BOOK_GROUP_MONEY_TYPE both start at 1, while POS_BOOK_GROUP
        /// starts at 0.
        /// </summary>
        public int POS_GROUP_MONEY_TYPE { get; set; } = 1;
        public int POS_BOOK_GROUP { get; set; }
        public int POS_BOOK_GROUP_MONEY_TYPE { get; set; } = 1;
        public bool POS_BOOK_PRINT_BY_DISH_OR_TYPE { get; set; }
        public int PackageSubDishOrderType { get; set; }
        public bool PRICECOOKING_PRINT_NEWLINE { get; set; }
        public bool POS_PRINT_RETURN_DATA_FOR_RETURN { get; set; }
        public bool POS_RETURN_OR_FREE_LAST_SHOW { get; set; }
        public bool DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT { get; set; }
        public bool DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT { get; set; }
        public bool PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO { get; set; }
        public int POS_PACKAGE_DETAIL_GROUP_TYPE { get; set; }
        public bool SNACK_RETURN_NOT_PRINT_CASH_BILL { get; set; }
    }
    
}
