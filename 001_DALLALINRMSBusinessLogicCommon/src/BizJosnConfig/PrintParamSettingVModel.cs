namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// Print options. Properties without an initializer start at 0 or false, so a value missing
    /// from stored JSON means "off", or falls to the first case of its code list.
    /// </summary>
    public class PrintParamSettingVModel
    {
        #region 后厨打印切换的参数
        /// <summary>
        /// 整单打印分组 1：按照单品打印分组,2按照类型打印分组',3'： 两种形态都打印
        /// </summary>
        public int KIT_TOTAL_GROUP { get; set; }

        /// <summary>
        /// 整单打印是否按区域多台合并同菜品
        /// </summary>
        public bool KIT_TOTAL_MULTI_TABLE { get; set; }

        /// <summary>
        /// 单菜打印无主套餐时是否打印明细
        /// </summary>
        public bool KIT_SINGLE_WITH_NO_PACKAGE_MAIN { get; set; }

        /// <summary>
        /// 单菜是否按区域多台合并同菜品打印
        /// </summary>
        public bool KIT_SINGLE_MULTI_TABLE { get; set; }

        /// <summary>
        /// 单菜是是否以红底白字形式打印整单菜(多份菜)
        /// </summary>
        public bool KIT_SINGLE_RED_MULT_DISH { get; set; }

        /// <summary>
        /// //单菜编号是否按实际菜品编号展示
        /// </summary>
        public bool KIT_SINGLE_DISHSERIALNO_BY_REAL_DISHNUM { get; set; }

        /// <summary>
        /// 加菜按每台是否整单打印
        /// </summary>
        public bool KIT_TABLE_DISH_ADD { get; set; }

        /// <summary>
        /// 退菜按每台是否整单打印
        /// </summary>
        public bool KIT_TABLE_DISH_RETURN { get; set; }

        /// <summary>
        /// 退菜是否打印明细
        /// </summary>
        public bool KIT_TABLE_PACKAGE_DETAIL { get; set; }

        /// <summary>
        /// 是否开启出单是否整单打印
        /// </summary>
        public bool KIT_AUTO_PRINT_TABLE { get; set; }

        /// <summary>
        /// 是否开启自动合台打印整台
        /// </summary>
        public bool MergeTableBill { get; set; }

        /// <summary>
        /// 是否开启退菜逻辑
        /// </summary>
        public bool KIT_TABLE_RETURN_ENABLE { get; set; }

        /// <summary>
        /// 点击餐台后打印模式（营销）餐台/(开台)餐台打印，1：营销，2：开台（2档以上餐台只起一张/3档以上餐台只起一张）
        /// </summary>
        public int KIT_TABLE_BILL_GROUP { get; set; }
        #endregion

        #region POS打印切换的参数

        /// <summary>
        /// 打印中左上角是否显示系统下发门店名称
        /// </summary>
        public bool PRINT_DEFAULT_SHOP_NAME { get; set; }

        /// <summary>
        /// 打印小票是否带时间单位
        /// </summary>
        public bool PRINT_BILL_TIMER_UNIT_SHOW { get; set; }

        /// <summary>
        /// 打印小票是否带时间单位对应价格
        /// </summary>
        public bool PRINT_BILL_TIMER_PRICE_SHOW { get; set; }

        /// <summary>
        /// 出单打印是否显示套餐明细
        /// </summary>
        public bool POS_PACKAGE_DETAIL { get; set; }

        /// <summary>
        /// 退菜打印是否显示套餐明细
        /// </summary>
        public bool POS_RETURN_DISH_DETAIL { get; set; }

        /// <summary>
        /// 退赠单打印时特价菜，称重菜，时价菜是否保留价格做法
        /// </summary>
        public bool POS_COOK_WITH_PRICE { get; set; }

        /// <summary>
        /// 退赠小票打印是否按菜品排序
        /// </summary>
        public bool POS_PRINT_BY_DISH_OR_TYPE { get; set; }

        /// <summary>
        /// 隐藏子菜的价格
        /// </summary>
        public bool HideSubPackageDishOrgAmount { get; set; }

        /// <summary>
        /// 退菜整单打印合并退菜单',1：按照订单合并，2/3/null/未设置：不合并
        /// </summary>
        public int POS_PRINT_GROUP { get; set; }

        /// <summary>
        /// 打印优惠小票是否隐藏套餐整单价格
        /// </summary>
        public bool POS_GROUP_DETAIL_AMOUNT_HIDE { get; set; }

        /// <summary>
        /// 套餐优惠小票是否显示套餐明细
        /// </summary>
        public bool POS_GROUP_DETAIL { get; set; }

        /// <summary>
        /// 按照单品还是菜品类型排序',0-按菜品类型，1-按菜品名称，2-菜品id
        /// </summary>
        public long FORMAT_CHANGE_DISH_TABLE { get; set; }


        /// <summary>
        /// 叫起全部菜品的时候按照菜品编号，菜品类型，下单时间排序',0-按菜品类型，1-按菜品名称，编号2-2菜品id，编号1-下单时间
        /// </summary>
        public long FORMAT_CALL_UP_ALL { get; set; }

        /// <summary>
        /// 转台按照单品还是菜品类型排序',0-按菜品类型，1-按照菜品名称
        /// </summary>
        public long FORMAT_SWAP_TABLE { get; set; }

        /// <summary>
        /// 预结是否合并价格,1是0否
        /// </summary>
        public int POS_BOOK_GROUP { get; set; }

        /// <summary>
        /// 打印小票是否显示主套餐 1-出单打印小票时点单菜品按下单顺序展示打印小票，点部分点部分起类出单按照打印配置菜品排序展示打印小票,2-出单打印小票时点单菜品按下单顺序展示打印小票，点部分点部分起类出单按照最后一次展示打印小票
        /// </summary>
        public int PackageSubDishOrderType { get; set; }

        /// <summary>
        /// //做法价格打印换行
        /// </summary>
        public bool PRICECOOKING_PRINT_NEWLINE { get; set; }

        /// <summary>
        /// 打印退款单时是否显示当前订单已完成、已退单的菜品 true-是 false-否
        /// </summary>
        public bool POS_PRINT_RETURN_DATA_FOR_RETURN { get; set; }

        /// <summary>
        /// 退赠打印时是否显示菜品下单时间
        /// </summary>
        public bool POS_RETURN_OR_FREE_LAST_SHOW { get; set; }
        #endregion

        #region 上菜小票
        /// <summary>
        /// 上菜小票整单打印套餐明细，true明细，false汇总，默认汇总
        /// </summary>
        public int KIT_TOTAL_PACKAGE_DETAIL { get; set; } = 1;

        /// <summary>
        /// 单菜上菜小票是否打印套餐明细
        /// </summary>
        public bool KIT_SINGLE_PACKAGE_DETAIL { get; set; } = true;


        /// <summary>
        /// 自动打印模式'',1:出单打印,2:上菜打印，3：取餐打印。',
        /// </summary>
        public int KIT_TABLE_PRINT_MONENT { get; set; } = 1;

        /// <summary>
        /// 按照单菜打印',1：不按区域打印,2：一份菜一个区域,3：所有菜一个区域
        /// </summary>
        public int KIT_TABLE_NUMBER { get; set; } = 1;
        #endregion

        #region 结算单

        /// <summary>
        /// Starts at 1, like the other settlement-bill options, so an unset value selects option 1
        /// rather than 0.
        /// </summary>
        public int PRINT_READYPAY_BILL_TYPE { get; set; } = 1;
        /// <summary>
        /// 点击餐台是否弹加菜框
        /// </summary>
        public bool POS_DISH_ADD { get; set; } = true;

        /// <summary>
        /// 套餐价格是否默认显示到菜品,1为是，2为否
        /// </summary>
        public int POS_GROUP_MONEY_TYPE { get; set; } = 1;

        /// <summary>
        /// 预结是否隐藏套餐价格,1是0否
        /// </summary>
        public int POS_BOOK_GROUP_MONEY_TYPE { get; set; } = 1;
        #endregion
    }
}
