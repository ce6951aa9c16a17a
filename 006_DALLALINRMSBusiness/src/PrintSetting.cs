/*
 * Exposes the restaurant system's print configuration as one shared object of typed properties
 * that kitchen, table and checkout printing code can query. Each property calls
 * PrintBiz.Instance.GetPrintParamConfig() on every read and returns one field of the result, so
 * this class stores no settings of its own. Some getters reshape the raw value: a flag becomes 1
 * or 0, numbers become strings, and one flag is negated. The format-code getters treat a
 * configured ID of zero or less as unset. In that case they fall back to the default format for a
 * bill type, taken from PrintBiz.Instance.FindPrintFormatMasterList().
 */
using DALLALIN;
using DALLALIN.RMS.Print;


namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Holds no per-instance state apart from the static instance, so every instance, including any
    /// built with the implicit public constructor, reads the same configuration through PrintBiz.
    /// </summary>
    public class PrintSetting
    {
        #region 常量
        /// <summary>
        /// Created eagerly when the type is first initialized, so Instance needs no lazy-creation
        /// or locking logic.
        /// </summary>
        private static PrintSetting _instance = new PrintSetting();

        /// <summary>
        /// Shared entry point, for example PrintSetting.Instance.PosDishAdd, which returns the same
        /// object on every call.
        /// </summary>
        public static PrintSetting Instance
        {
            // Returns the field set at type initialization; nothing in this class reassigns it.
            get { return _instance; }
        }
        #endregion

        #region 参数表字段
        /// <summary>
        /// 厨房菜品下单打印
        /// </summary>
        public bool PosDishAdd { get { return PrintBiz.Instance.GetPrintParamConfig().POS_DISH_ADD; } }

        /// <summary>
        /// 打印套餐明细
        /// </summary>
        public bool PosPackageDetails { get { return PrintBiz.Instance.GetPrintParamConfig().POS_PACKAGE_DETAIL; } }

        /// <summary>
        /// 厨房打印退菜明细
        /// </summary>
        public bool PosDishReturn { get { return PrintBiz.Instance.GetPrintParamConfig().POS_RETURN_DISH_DETAIL; } }

        /// <summary>
        /// 菜品退菜时是否重打参考单
        /// </summary>
        public bool POS_PRINT_RETURN_DATA_FOR_RETURN { get { return PrintBiz.Instance.GetPrintParamConfig().POS_PRINT_RETURN_DATA_FOR_RETURN; } }

        /// <summary>
        /// 收银系统的打印菜品退菜明细，菜品赠送，菜品消费需求在末尾显示
        /// </summary>
        public bool POS_RETURN_OR_FREE_LAST_SHOW { get { return PrintBiz.Instance.GetPrintParamConfig().POS_RETURN_OR_FREE_LAST_SHOW; } }

        /// <summary>
        /// 结账台账：主套餐不打印原价；
        /// 厨房单主套餐不打印原价；
        /// 打印参考单子套餐不打印原价
        /// </summary>
        public bool HideSubPackageDishOrgAmount { get { return PrintBiz.Instance.GetPrintParamConfig().HideSubPackageDishOrgAmount; } }

        /// <summary>
        /// 分单名细是否成组
        /// 0不成组；
        /// 1分组之组内分类；
        /// 2分组之组内不再分类;
        /// 3同类菜品合并；
        /// 4分组合并成组;        
        /// </summary>
        public int PosPrtGroup { get { return PrintBiz.Instance.GetPrintParamConfig().POS_PRINT_GROUP; } }

        /// <summary>
        /// 分单字体大小
        /// </summary>
        public int PosPrtGroupFontSize { get { return PrintBiz.Instance.GetPrintParamConfig().POS_PRINT_GROUP_FONT_SIZE; } }

        /// <summary>
        /// 成组明细不打印金额
        /// </summary>
        public bool PosPrtGroupHideAmount { get { return PrintBiz.Instance.GetPrintParamConfig().POS_GROUP_DETAIL_AMOUNT_HIDE; } }

        /// <summary>
        /// 分单按照菜品产地
        /// </summary>
        public bool PosPrtByDishOrType { get { return PrintBiz.Instance.GetPrintParamConfig().POS_PRINT_BY_DISH_OR_TYPE; } }

        /// <summary>
        /// 分单套餐明细是否成组，0不成组；1成组
        /// </summary>
        public int PosPrtGroupDetails
        {
            // Turns the boolean POS_GROUP_DETAIL into the 0/1 code the summary describes, so
            // callers can compare it with other integer grouping codes.
            get
            {
                // A true flag means package details are grouped and yields 1.
                if (PrintBiz.Instance.GetPrintParamConfig().POS_GROUP_DETAIL)
                    return 1;

                // A false flag yields 0, meaning not grouped. No other value can be returned.
                return 0;
            }
        }

        /// <summary>
        /// 分单是否合并成组打印所使用的金额
        /// 1-单价
        /// 2-实价
        /// 3-单价(应收差别明细)
        /// 4-实价(应收差别明细)
        /// </summary>
        public int PosPrtGroupMoneyType { get { return PrintBiz.Instance.GetPrintParamConfig().POS_GROUP_MONEY_TYPE; } }

        /// <summary>
        /// 厨房配料打印价格
        /// </summary>
        public bool PosCookWithPrice { get { return PrintBiz.Instance.GetPrintParamConfig().POS_COOK_WITH_PRICE; } }

        /// <summary>
        /// 暂结单是否合并成组:
        /// 1不成组;
        /// 2分组之组内分类;
        /// 3分组之组内不再分类;
        /// 4同类菜品合并;
        /// 5分组合并成组;
        /// </summary>
        public int PosBookGroup { get { return PrintBiz.Instance.GetPrintParamConfig().POS_BOOK_GROUP; } }

        /// <summary>
        /// 暂结单是否合并成组打印所使用的金额
        /// </summary>
        public int PosBookGroupMoneyType { get { return PrintBiz.Instance.GetPrintParamConfig().POS_BOOK_GROUP_MONEY_TYPE; } }

        /// <summary>
        /// 暂结单按菜品产地或类别统计
        /// </summary>
        public bool PosBookPrtByDishOrType { get { return PrintBiz.Instance.GetPrintParamConfig().POS_BOOK_PRINT_BY_DISH_OR_TYPE; } }

        /// <summary>
        /// 打印参考单(结账单)时，打印子菜品的顺序方式
        /// </summary>
        public int PosPackageSubDishOrderType { get { return PrintBiz.Instance.GetPrintParamConfig().PackageSubDishOrderType; } }

        /// <summary>
        /// 打印结账单套餐明细,结账单打印套餐是否按明细分组：
        /// 0-套餐头按成组；
        /// 1-套餐头和明细，按成组设置分组
        /// </summary>
        public int PosPackageDetailGroupType { get { return PrintBiz.Instance.GetPrintParamConfig().POS_PACKAGE_DETAIL_GROUP_TYPE; } }

        #region 总单
        /// <summary>
        /// 有套餐明细打印总单
        /// 1;有名细总单
        /// 2;无名细总单
        /// 3：按金额汇总
        /// </summary>
        public string KitTotalPackageDetail { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TOTAL_PACKAGE_DETAIL.ToString(); } }

        /// <summary>
        /// 菜品相同是否累计
        /// </summary>
        public int KitTotalGroup { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TOTAL_GROUP; } }
        #endregion


        #region 台单
        /// <summary>
        /// 菜品相同是否累计
        /// </summary>
        public int KitTableBillGroup { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_BILL_GROUP; } }

        /// <summary>
        /// 台单按照菜品归属
        /// </summary>
        public bool KitTablePrtByDishOrType { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_BY_DISH_OR_TYPE; } }
        #endregion

        /// <summary>
        /// 下单自动打印总单
        /// </summary>
        public bool KitTotalMultiTable { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TOTAL_MULTI_TABLE; } }

        /// <summary>
        /// 是否打印分单套餐明细
        /// key KIT_SINGLE_PACKAGE_DETAIL
        /// </summary>
        public bool KitSinglePackageDetail { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_SINGLE_PACKAGE_DETAIL; } }

        /// <summary>
        /// 分单产生套餐无主菜时是否打印套餐名0.不打印 1.打印
        /// </summary>
        public bool KitSingleNoWithPackageMain { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_SINGLE_WITH_NO_PACKAGE_MAIN; } }

        /// <summary>
        ///  厨房打印是否合并打印同一台相同菜品
        /// </summary>
        public bool KitSingleMultiTable { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_SINGLE_MULTI_TABLE; } }

        /// <summary>
        /// 分单退（催）菜后除了退菜打印单其他打印单催菜字体变红
        /// </summary>
        public bool KitSingleRedMultDish { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_SINGLE_RED_MULT_DISH; } }

        /// <summary>
        /// 台单打印是否合并打印同一台相同菜品：
        /// 0-不合并；
        /// 1-合并
        /// </summary>
        public bool TableBillMerge { get { return PrintBiz.Instance.GetPrintParamConfig().MergeTableBill; } }

        /// <summary>
        /// 是否打印默认打印机的店名
        /// </summary>
        public bool PrintDefaultShopName { get { return !PrintBiz.Instance.GetPrintParamConfig().PRINT_DEFAULT_SHOP_NAME; } }

        /// <summary>
        /// 厨房分单自动打印单上序号的打印方式
        /// </summary>
        public bool KitSingleDishSerialNoByRealDishNum { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_SINGLE_DISHSERIALNO_BY_REAL_DISHNUM; } }

        #region 台单
        /// <summary>
        /// 分单是否生成套餐明细组
        /// </summary>
        public bool KitTablePackageDetail { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PACKAGE_DETAIL; } }

        /// <summary>
        /// 台单打印退菜
        /// </summary>
        public bool KitTableDishReturn { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_DISH_RETURN; } }

        /// <summary>
        /// 台单打印下单
        /// </summary>
        public bool KitTableDishAdd { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_DISH_ADD; } }

        /// <summary>
        /// 台单自动打印
        /// </summary>
        public bool KitAuto_Print_Table { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_AUTO_PRINT_TABLE; } }

        /// <summary>
        /// 台单打印时机
        /// 默认为：1-自动打印分单后
        /// 
        /// 1-	自动打印台单后
        /// 2-	指定时间打印
        /// </summary>
        public string KitTablePrintMonent { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT.ToString(); } }

        /// <summary>
        /// 台单打印位置 default 1
        /// </summary>
        public int KitTableNumber { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_NUMBER; } }

        /// <summary>
        ///  台单退菜打印使能
        /// </summary>
        public bool KitTableReturnEnable { get { return PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_RETURN_ENABLE; } }
        #endregion

        /// <summary>
        /// 厨房打印格式代码
        /// </summary>
        public long FormatChangeDishTable
        {
            // Resolves the kitchen format ID in two steps. A configured ID of 15 is returned as
            // 15, while 0 or -1 falls back to the TableBill default from the format master list.
            get
            {
                // Read once into a local so the test and the return use the same value, and the
                // configuration is fetched only once on the normal path.
                long formatID = PrintBiz.Instance.GetPrintParamConfig().FORMAT_CHANGE_DISH_TABLE;
                // Zero and negative IDs both count as not configured. The fallback calls
                // FindPrintFormatMasterList on every such read, because the result is not cached
                // here.
                if (formatID <= 0)
                    return PrtUnitl.GetBillFormatDefaulId(PrintBiz.Instance.FindPrintFormatMasterList(), DALLALIN.RMS.DTO.PrtBillType.TableBill);

                // A positive configured ID is returned as it is, without checking that it exists
                // in the format master list.
                return formatID;
            }
        }

        /// <summary>
        ///所换台单打印格式代码
        /// </summary>
        public long FormatSwapTable
        {
            // Uses the same rule as FormatChangeDishTable and the same TableBill default. When
            // neither setting is configured, both properties resolve to the same format.
            get
            {
                // FORMAT_SWAP_TABLE is read independently of FORMAT_CHANGE_DISH_TABLE, so the two
                // can differ once either is set.
                long formatID = PrintBiz.Instance.GetPrintParamConfig().FORMAT_SWAP_TABLE;
                // An ID of zero or less selects the TableBill default format.
                if (formatID <= 0)
                    return PrtUnitl.GetBillFormatDefaulId(PrintBiz.Instance.FindPrintFormatMasterList(), DALLALIN.RMS.DTO.PrtBillType.TableBill);

                // The configured positive ID takes priority over any default.
                return formatID;
            }
        }

        /// <summary>
        /// 合并，分台总单打印格式代码
        /// </summary>
        public long FormatCallUpAll
        {
            // Follows the same zero-or-less fallback, but the default comes from the TotalBill
            // type rather than TableBill. Unconfigured merge and split-table total bills therefore
            // use the total-bill default format.
            get
            {
                // The raw FORMAT_CALL_UP_ALL value is held in a local for both the test and the
                // return.
                long formatID = PrintBiz.Instance.GetPrintParamConfig().FORMAT_CALL_UP_ALL;
                // The fallback passes PrtBillType.TotalBill, which is what separates this property
                // from the two table-bill format properties above.
                if (formatID <= 0)
                    return PrtUnitl.GetBillFormatDefaulId(PrintBiz.Instance.FindPrintFormatMasterList(), DALLALIN.RMS.DTO.PrtBillType.TotalBill);

                // A positive configured value is returned as it is.
                return formatID;
            }
        }

        /// <summary>
        /// 并台格式，默认为910
        /// </summary>
        public int FormatMergeTable
        {
            // Unlike the other format properties, this value is not read from the print
            // configuration and has no fallback logic. It stays the same unless the code changes.
            get { return 910; }
        }

        /// <summary>
        /// 配菜、加料是否换行打印
        /// </summary>
        public bool PriceCookingPrintNewLine
        {
            // Direct pass-through of PRICECOOKING_PRINT_NEWLINE with no conversion.
            get
            {
                // Read fresh on each access, so a change to the configuration returned by PrintBiz
                // shows on the next read.
                return PrintBiz.Instance.GetPrintParamConfig().PRICECOOKING_PRINT_NEWLINE;
            }
        }

        /// <summary>
        /// 菜品合计不包含加料、配菜
        /// </summary>
        public bool DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT
        {
            // Direct pass-through of DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT. It is a separate switch
            // from the original-amount flag below, so the two totals can be configured
            // differently.
            get
            {
                // The value comes straight from the configuration object, with no default applied
                // here.
                return PrintBiz.Instance.GetPrintParamConfig().DISH_AMOUNT_EXCLUDE_COOKING_AMOUNT;
            }
        }
        /// <summary>
        /// 菜品原价不包含加料、配菜
        /// </summary>
        public bool DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT
        {
            // Pass-through of DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT. It controls the original
            // price independently of the dish-total flag above.
            get
            {
                // Read on every access, like the other settings.
                return PrintBiz.Instance.GetPrintParamConfig().DISH_ORG_AMOUNT_EXCLUDE_COOKING_AMOUNT;
            }
        }
        /// <summary>
        /// 赠送菜品原价默认显示 原价
        /// </summary>
        public bool PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO
        {
            // Pass-through of PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO. The property name matches the
            // configuration field exactly, and the value is not inverted.
            get
            {
                // Returns the stored flag unchanged. Callers decide how a true or false value
                // affects the printed original price of a gifted dish.
                return PrintBiz.Instance.GetPrintParamConfig().PRESENT_DISH_ORG_AMOUNT_SHOW_ZERO;
            }
        }
        #endregion

    }
}
