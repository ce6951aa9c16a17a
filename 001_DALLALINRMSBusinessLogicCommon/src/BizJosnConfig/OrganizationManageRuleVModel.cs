namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 总部-组织架构-用户管理-规则权限设置
    /// </summary>
    public class OrganizationManageRuleVModel
    {
        /// <summary>
        /// 商品管理：允许门店创建自定义类目，0允许 1不允许，以下同理
        /// </summary>
        public int AllowStoresToCreateCustomCategories { get; set; }

        /// <summary>
        /// 商品管理：允许门店创建菜品
        /// </summary>
        public int AllowStoresToCreateDishes { get; set; }

        /// <summary>
        /// 商品管理：允许门店创建套餐
        /// </summary>
        public int AllowStoresToCreatePackages { get; set; }

        /// <summary>
        /// 商品管理：允许门店创建属性
        /// </summary>
        public int AllowStoresToCreateAttributes { get; set; }

        /// <summary>
        /// 商品管理：允许门店修改集团下发类目和菜品
        /// </summary>
        public int AllowStoresToEditGroupCategoriesAndDishes { get; set; }

        /// <summary>
        /// 宴会套餐：允许门店创建宴会套餐
        /// </summary>
        public int AllowStoresToCreateBanquetPackages { get; set; }

        /// <summary>
        /// 宴会套餐：允许门店修改集团下发宴会套餐
        /// </summary>
        public int AllowStoresToEditGroupIssuedBanquetPackages { get; set; }

        /// <summary>
        /// 区域菜类目：允许门店修改区域菜类目
        /// </summary>
        public int AllowStoresToEditRegionalDishCategories { get; set; }

        /// <summary>
        /// 区域菜价格：允许门店修改区域菜价格
        /// </summary>
        public int AllowStoresToEditRegionalDishPrices { get; set; }

        /// <summary>
        /// 支付管理：允许门店新增支付方式
        /// </summary>
        public int AllowStoresToCreatePaymentMethods { get; set; }

        /// <summary>
        /// 支付管理：允许门店修改集团下发支付方式
        /// </summary>
        public int AllowStoresToEditGroupIssuedPaymentMethods { get; set; }

        /// <summary>
        /// 优惠券：允许门店新增优惠券
        /// </summary>
        public int AllowStoresToCreateCoupons { get; set; }

        /// <summary>
        /// 门店信息：允许门店创建部门
        /// </summary>
        public int AllowStoresToCreateDepartments { get; set; }

        /// <summary>
        /// 门店信息：允许门店设置营业结算时间以及用餐时段
        /// </summary>
        public int AllowStoresToSetBusinessSettlementTimeAndMealPeriods { get; set; }

        /// <summary>
        /// 门店信息：允许门店修改门店名称
        /// </summary>
        public int AllowStoresToModifyStoreNames { get; set; }

        /// <summary>
        /// 多渠道管理：允许门店绑定解绑团购渠道门店
        /// </summary>
        public int AllowStoresToBindAndUnbindGroupPurchaseStores { get; set; }

        /// <summary>
        /// 多渠道管理：允许门店关联菜品
        /// </summary>
        public int AllowStoresToAssociateDishes { get; set; }

        /// <summary>
        /// 多渠道管理：允许门店修改集团关联菜品
        /// </summary>
        public int AllowStoresToModifyGroupAssociatedDishes { get; set; }

        /// <summary>
        /// 多渠道管理：允许门店修改团购项目
        /// </summary>
        public int AllowStoresToModifyGroupPurchaseItems { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店修改通用提示语
        /// </summary>
        public int AllowStoresToModifyCommonRemarks { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店修改双屏设置
        /// </summary>
        public int AllowStoresToModifyDualScreenSettings { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店管理收银机基本设置
        /// </summary>
        public int AllowStoresToManageCashierBasicSettings { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店绑定解绑外卖门店
        /// </summary>
        public int AllowStoresToBindAndUnbindTakeoutStores { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店新建外卖分类
        /// </summary>
        public int AllowStoresToCreateTakeoutCategories { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店创建外卖菜品
        /// </summary>
        public int AllowStoresToCreateTakeoutDishes { get; set; }

        /// <summary>
        /// 自有点餐设置：允许门店修改集团已发布分类和菜品
        /// </summary>
        public int AllowStoresToModifyGroupPublishedCategoriesAndDishes { get; set; }

        /// <summary>
        /// 必选菜设置：允许门店创建必选菜计划
        /// </summary>
        public int AllowStoresToCreateMandatoryDishPlans { get; set; }

        /// <summary>
        /// 必选菜设置：允许门店修改集团下发的必选菜计划
        /// </summary>
        public int AllowStoresToEditGroupIssuedMandatoryDishPlans { get; set; }

        /// <summary>
        /// 必选菜设置：允许门店修改组下发的必选菜计划中的餐台区域
        /// </summary>
        public int AllowStoresToEditTableRegionsForGroupIssuedMandatoryDishPlans { get; set; }

        /// <summary>
        /// 服务费设置：允许门店创建服务费
        /// </summary>
        public int AllowStoresToCreateServiceCharges { get; set; }

        /// <summary>
        /// 服务费设置：允许门店修改，上线-禁用-删除 集团下发的服务费
        /// </summary>
        public int AllowStoresToOperateGroupIssuedServiceCharges { get; set; }

        /// <summary>
        /// 服务费设置：允许门店修改集团服务费的餐台
        /// </summary>
        public int AllowStoreEditGroupServiceChargeTables { get; set; }

        /// <summary>
        /// 账户权限：允许门店创建自定义角色
        /// </summary>
        public int AllowStoreCreateCustomRoles { get; set; }

        /// <summary>
        /// 账户权限：允许门店创建员工
        /// </summary>
        public int AllowStoreCreateEmployees { get; set; }

        /// <summary>
        /// 打印配置：允许门店创自定义印配置
        /// </summary>
        public int AllowStoreCreatePrintConfigs { get; set; }

        /// <summary>
        /// 打印配置：允许门店修改集团下发的打印配置
        /// </summary>
        public int AllowStoreModifyGroupPrintConfigs { get; set; }

        /// <summary>
        /// 小票样式：允许门店使用自定义小票样式
        /// </summary>
        public int AllowStoreUseCustomReceiptStyles { get; set; }

        /// <summary>
        /// 扫码点餐设置：允许门店修改扫码点餐流程
        /// </summary>
        public int AllowStoreModifyQrCodeOrderingProcess { get; set; }

        /// <summary>
        /// 预约点餐流程：允许门店修改预约点餐流程
        /// </summary>
        public int AllowStoreModifyPreOrderProcess { get; set; }

        /// <summary>
        /// 外卖点餐流程：允许门店修改外卖点餐流程
        /// </summary>
        public int AllowStoreModifyTakeoutProcess { get; set; }

        /// <summary>
        /// 通用设置：允许门店修改通用设置
        /// </summary>
        public int AllowStoreModifyGeneralSettings { get; set; }

        /// <summary>
        /// 自提点餐流程：允许门店修改自提点餐流程
        /// </summary>
        public int AllowStoreModifySelfPickupProcess { get; set; }

        /// <summary>
        /// 二维码生成管理：允许门店预生成二维码，及绑定解绑
        /// </summary>
        public int AllowStorePreGenerateQrCodesAndManageBindings { get; set; }

        /// <summary>
        /// 微信小程序：允许门店设置首页
        /// </summary>
        public int AllowStoreManageWeChatMiniProgram { get; set; }

        /// <summary>
        /// 门店评价：允许门店修改门店评价设置
        /// </summary>
        public int AllowStoreModifyInStoreRatingSettings { get; set; }

        /// <summary>
        /// 电视屏模板：允许门店修改模板设置
        /// </summary>
        public int AllowStoreModifyTvScreenTemplateSettings { get; set; }

        /// <summary>
        /// 电视屏样式：允许门店使用非集团电视屏样式
        /// </summary>

        public int AllowStoreUseNonGroupTvScreenStyles { get; set; }

        /// <summary>
        /// 活动优惠：允许门店创建自定义活动
        /// </summary>
        public int AllowStoreCreateCustomActivities { get; set; }

        /// <summary>
        ///活动优惠：允许门店使集团活动终止
        /// </summary>

        public int AllowStoreTerminateGroupActivities { get; set; }

        /// <summary>
        /// 活动优惠：允许门店删除集团活动
        /// </summary>

        public int AllowStoreDeleteGroupActivities { get; set; }

        /// <summary>
        /// 活动优惠：允许门店重启集团活动
        /// </summary>
        public int AllowStoreRestartGroupActivities { get; set; }

        /// <summary>
        /// 会员营销：允许门店管理营销活动
        /// </summary>
        public int AllowStoreManageMarketingActivities { get; set; }

        /// <summary>
        /// 会员营销：允许门店管理优惠券
        /// </summary>
        public int AllowStoreManageCoupons { get; set; }

        /// <summary>
        /// 会员营销：允许门店管理积分兑换方案
        /// </summary>
        public int AllowStoreManagePointExchangePrograms { get; set; }

        /// <summary>
        /// 卡片管理：允许门店创建自定义会员权益
        /// </summary>
        public int AllowStoreCreateCustomMembershipBenefits { get; set; }

        /// <summary>
        /// 卡片管理：允许门店创建自定义匿名卡权益
        /// </summary>
        public int AllowStoreCreateCustomAnonymousCardBenefits { get; set; }

        /// <summary>
        /// 卡片管理：允许门店批量创建会员卡
        /// </summary>
        public int AllowStoreBatchCreateMembershipCards { get; set; }

        /// <summary>
        /// 卡片管理：允许门店批量创建匿名卡
        /// </summary>
        public int AllowStoreBatchCreateAnonymousCards { get; set; }

        /// <summary>
        /// 储值内容：允许门店管理储值套餐
        /// </summary>
        public int AllowStoreManageStoredValuePackages { get; set; }

        /// <summary>
        /// 储值内容：允许门店管理权益套餐
        /// </summary>
        public int AllowStoreManageBenefitPackages { get; set; }

        /// <summary>
        /// 储值内容：允许门店添加门店卡级权益
        /// </summary>
        public int AllowStoreAddStoreCardLevelBenefits { get; set; }

        /// <summary>
        /// 团购会员卡设置：允许门店管理团购会员卡
        /// </summary>
        public int AllowStoreManageGroupPurchaseMembershipCards { get; set; }

        /// <summary>
        /// 会员管理：允许门店管理余额调整
        /// </summary>
        public int AllowStoreManageBalanceAdjustments { get; set; }

        /// <summary>
        /// 会员管理：允许门店管理积分调整
        /// </summary>
        public int AllowStoreManagePointAdjustments { get; set; }

        /// <summary>
        /// 会员管理：允许门店创建并编辑自定义会员标签
        /// </summary>
        public int AllowStoreCreateAndEditCustomMemberTags { get; set; }

        /// <summary>
        /// 会员管理：允许门店删除自定义会员标签
        /// </summary>
        public int AllowStoreDeleteCustomMemberTags { get; set; }
    }
}
