using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS
{
    /// <summary>
    /// pos_order_dish表的实体类：订单菜品明细（列与OrderItemData一致）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "pos_order_dish")]
    public class PosOrderDishInfo : Model
    {
        /// <summary>
        /// 订单id
        /// </summary>
        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// 品牌id
        /// </summary>
        [TableMapping(FieldName = "brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        [TableMapping(FieldName = "org_id")]
        public long OrgId { get; set; }

        /// <summary>
        /// 门店代码
        /// </summary>
        [TableMapping(FieldName = "shop_code")]
        public string ShopCode { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        [TableMapping(FieldName = "shop_name")]
        public string ShopName { get; set; }

        /// <summary>
        /// 营业日
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        /// 流水账单号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        /// 账单id
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }

        /// <summary>
        /// 桌台ID
        /// </summary>
        [TableMapping(FieldName = "table_id")]
        public long TableId { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        [TableMapping(FieldName = "table_name")]
        public string TableName { get; set; }

        /// <summary>
        /// 订单日志ID
        /// </summary>
        [TableMapping(FieldName = "order_log_id")]
        public long OrderLogId { get; set; }

        /// <summary>
        /// 订单属性
        /// </summary>
        [TableMapping(FieldName = "order_property")]
        public int OrderProperty { get; set; }

        /// <summary>
        /// 项目类型   1=菜品  2=退菜
        /// </summary>
        [TableMapping(FieldName = "item_type")]
        public int ItemType { get; set; }

        /// <summary>
        /// 菜品ID
        /// </summary>
        [TableMapping(FieldName = "item_id")]
        public long ItemId { get; set; }

        /// <summary>
        /// 主菜名称
        /// </summary>
        [TableMapping(FieldName = "main_item_name")]
        public string MainItemName { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        [TableMapping(FieldName = "item_name")]
        public string ItemName { get; set; }

        /// <summary>
        /// 小类菜品ID
        /// </summary>
        [TableMapping(FieldName = "item_type_id")]
        public long ItemTypeId { get; set; }

        /// <summary>
        /// 小类菜品名称
        /// </summary>
        [TableMapping(FieldName = "item_type_name")]
        public string ItemTypeName { get; set; }

        /// <summary>
        /// 小类菜品扩展信息
        /// </summary>
        [TableMapping(FieldName = "item_type_extra")]
        public string ItemTypeExtra { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        [TableMapping(FieldName = "item_num")]
        public decimal ItemNum { get; set; }

        /// <summary>
        /// 菜品倍数
        /// </summary>
        [TableMapping(FieldName = "multiple_num")]
        public decimal MultipleNum { get; set; }

        /// <summary>
        /// 示例数量
        /// </summary>
        [TableMapping(FieldName = "banquet_num")]
        public int BanquetNum { get; set; }

        /// <summary>
        /// 菜品编码
        /// </summary>
        [TableMapping(FieldName = "item_serial")]
        public string ItemSerial { get; set; }

        /// <summary>
        /// 菜品扩展信息
        /// </summary>
        [TableMapping(FieldName = "dish_extra")]
        public string DishExtra { get; set; }

        /// <summary>
        /// 厨打别名
        /// </summary>
        [TableMapping(FieldName = "item_alias")]
        public string ItemAlias { get; set; }

        /// <summary>
        /// 规格ID
        /// </summary>
        [TableMapping(FieldName = "spec_id")]
        public long SpecId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        [TableMapping(FieldName = "spec_name")]
        public string SpecName { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        [TableMapping(FieldName = "tax_rate")]
        public decimal TaxRate { get; set; }

        /// <summary>
        /// 会计科目ID
        /// </summary>
        [TableMapping(FieldName = "income_subject_id")]
        public long IncomeSubjectId { get; set; }

        /// <summary>
        /// 会计科目名称
        /// </summary>
        [TableMapping(FieldName = "income_subject_name")]
        public string IncomeSubjectName { get; set; }

        /// <summary>
        /// 部门ID
        /// </summary>
        [TableMapping(FieldName = "department_id")]
        public long DepartmentId { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        [TableMapping(FieldName = "department_name")]
        public string DepartmentName { get; set; }

        /// <summary>
        /// 点菜员ID
        /// </summary>
        [TableMapping(FieldName = "waiter_id")]
        public long WaiterId { get; set; }

        /// <summary>
        /// 点菜员姓名
        /// </summary>
        [TableMapping(FieldName = "waiter_name")]
        public string WaiterName { get; set; }

        /// <summary>
        /// 是否外带 0否 1是
        /// </summary>
        [TableMapping(FieldName = "is_take_out")]
        public int IsTakeOut { get; set; }

        /// <summary>
        /// 是否必点
        /// </summary>
        [TableMapping(FieldName = "is_must")]
        public int IsMust { get; set; }

        /// <summary>
        /// 是否必点菜
        /// </summary>
        [TableMapping(FieldName = "must_num_type")]
        public int MustNumType { get; set; }

        /// <summary>
        /// 是否临时菜
        /// </summary>
        [TableMapping(FieldName = "is_temp")]
        public int IsTemp { get; set; }

        /// <summary>
        /// 是否改价 0否 1是
        /// </summary>
        [TableMapping(FieldName = "is_change_price")]
        public int IsChangePrice { get; set; }

        /// <summary>
        /// 是否改菜品姓名 0否 1是
        /// </summary>
        [TableMapping(FieldName = "is_change_name")]
        public int IsChangeName { get; set; }

        /// <summary>
        /// OrderBatch
        /// </summary>
        [TableMapping(FieldName = "order_batch")]
        public int OrderBatch { get; set; }

        /// <summary>
        /// 上次催菜时间
        /// </summary>
        [TableMapping(FieldName = "last_remind_time")]
        public DateTime LastRemindTime { get; set; }

        /// <summary>
        /// 催菜次数
        /// </summary>
        [TableMapping(FieldName = "remind_count")]
        public int RemindCount { get; set; }

        /// <summary>
        /// 上次加急时间
        /// </summary>
        [TableMapping(FieldName = "last_urgent_remind_time")]
        public DateTime LastUrgentRemindTime { get; set; }

        /// <summary>
        /// 加急次数
        /// </summary>
        [TableMapping(FieldName = "urgent_remind_count")]
        public int UrgentRemindCount { get; set; }

        /// <summary>
        /// 是否优先制作
        /// </summary>
        [TableMapping(FieldName = "is_urgent")]
        public int IsUrgent { get; set; }

        /// <summary>
        /// IsCallUp
        /// </summary>
        [TableMapping(FieldName = "is_call_up")]
        public int IsCallUp { get; set; }

        /// <summary>
        /// 起菜时间
        /// </summary>
        [TableMapping(FieldName = "call_up_time")]
        public DateTime CallUpTime { get; set; }

        /// <summary>
        /// 是否划菜
        /// </summary>
        [TableMapping(FieldName = "is_crossed")]
        public int IsCrossed { get; set; }

        /// <summary>
        /// 估算成本
        /// </summary>
        [TableMapping(FieldName = "estimated_costs")]
        public decimal EstimatedCosts { get; set; }

        /// <summary>
        /// 利润额度
        /// </summary>
        [TableMapping(FieldName = "profit_amount")]
        public decimal ProfitAmount { get; set; }

        /// <summary>
        /// 是否为反结账订单
        /// </summary>
        [TableMapping(FieldName = "is_after_resettle")]
        public int IsAfterResettle { get; set; }

        /// <summary>
        /// 套餐名称
        /// </summary>
        [TableMapping(FieldName = "package_name")]
        public string PackageName { get; set; }

        /// <summary>
        /// 组合套餐组ID
        /// </summary>
        [TableMapping(FieldName = "package_group_id")]
        public long PackageGroupId { get; set; }

        /// <summary>
        /// 组合套餐组名称
        /// </summary>
        [TableMapping(FieldName = "package_group_name")]
        public string PackageGroupName { get; set; }

        /// <summary>
        /// 编排类型Id
        /// </summary>
        [TableMapping(FieldName = "package_id")]
        public long PackageId { get; set; }

        /// <summary>
        /// 替换菜Id
        /// </summary>
        [TableMapping(FieldName = "package_replace_id")]
        public long PackageReplaceId { get; set; }

        /// <summary>
        /// 加价金额
        /// </summary>
        [TableMapping(FieldName = "package_add_price")]
        public decimal PackageAddPrice { get; set; }

        /// <summary>
        /// 多规格菜品显示名称
        /// </summary>
        [TableMapping(FieldName = "multi_name")]
        public string MultiName { get; set; }

        /// <summary>
        /// 多规格菜品中子菜规格ID和名称
        /// </summary>
        [TableMapping(FieldName = "multi_part")]
        public string MultiPart { get; set; }

        /// <summary>
        /// 父菜品Id
        /// </summary>
        [TableMapping(FieldName = "parent_item_id")]
        public long ParentItemId { get; set; }

        /// <summary>
        /// 是否退菜
        /// </summary>
        [TableMapping(FieldName = "is_return")]
        public int IsReturn { get; set; }

        /// <summary>
        /// 退菜时间
        /// </summary>
        [TableMapping(FieldName = "return_time")]
        public DateTime ReturnTime { get; set; }

        /// <summary>
        /// 退菜原因ID
        /// </summary>
        [TableMapping(FieldName = "return_reason_id")]
        public long ReturnReasonId { get; set; }

        /// <summary>
        /// 退菜原因
        /// </summary>
        [TableMapping(FieldName = "return_reason")]
        public string ReturnReason { get; set; }

        /// <summary>
        /// 退菜员ID
        /// </summary>
        [TableMapping(FieldName = "return_staff_id")]
        public long ReturnStaffId { get; set; }

        /// <summary>
        /// 退菜员姓名
        /// </summary>
        [TableMapping(FieldName = "return_staff_name")]
        public string ReturnStaffName { get; set; }

        /// <summary>
        /// 权限人ID
        /// </summary>
        [TableMapping(FieldName = "return_auth_id")]
        public long ReturnAuthId { get; set; }

        /// <summary>
        /// 权限人姓名
        /// </summary>
        [TableMapping(FieldName = "return_auth_name")]
        public string ReturnAuthName { get; set; }

        /// <summary>
        /// 是否损耗原料 0否 1是
        /// </summary>
        [TableMapping(FieldName = "return_loss_material")]
        public int ReturnLossMaterial { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        [TableMapping(FieldName = "discount")]
        public decimal Discount { get; set; }

        /// <summary>
        /// 菜原始金额
        /// </summary>
        [TableMapping(FieldName = "item_origin_price")]
        public decimal ItemOriginPrice { get; set; }

        /// <summary>
        /// 菜品原始价格=price * num
        /// </summary>
        [TableMapping(FieldName = "item_origin_amount")]
        public decimal ItemOriginAmount { get; set; }

        /// <summary>
        /// 菜品折扣金额
        /// </summary>
        [TableMapping(FieldName = "item_promo_amount")]
        public decimal ItemPromoAmount { get; set; }

        /// <summary>
        /// 菜品实收金额=price*num-cut
        /// </summary>
        [TableMapping(FieldName = "item_actual_amount")]
        public decimal ItemActualAmount { get; set; }

        /// <summary>
        /// 菜品支付优惠金额
        /// </summary>
        [TableMapping(FieldName = "item_pay_promo_amount")]
        public decimal ItemPayPromoAmount { get; set; }

        /// <summary>
        /// 菜品优惠金额（菜品优惠+菜品支付优惠）
        /// </summary>
        [TableMapping(FieldName = "item_total_promo_amount")]
        public decimal ItemTotalPromoAmount { get; set; }

        /// <summary>
        /// 行收入=count
        /// </summary>
        [TableMapping(FieldName = "item_income_amount")]
        public decimal ItemIncomeAmount { get; set; }

        /// <summary>
        /// 总原始总价=price * num
        /// </summary>
        [TableMapping(FieldName = "total_origin_amount")]
        public decimal TotalOriginAmount { get; set; }

        /// <summary>
        /// 菜品优惠
        /// </summary>
        [TableMapping(FieldName = "total_promo_amount")]
        public decimal TotalPromoAmount { get; set; }

        /// <summary>
        /// 其他优惠
        /// </summary>
        [TableMapping(FieldName = "total_other_promo_amount")]
        public decimal TotalOtherPromoAmount { get; set; }

        /// <summary>
        /// 总优惠+其他优惠
        /// </summary>
        [TableMapping(FieldName = "total_sum_promo_amount")]
        public decimal TotalSumPromoAmount { get; set; }

        /// <summary>
        /// 菜品实收总金额
        /// </summary>
        [TableMapping(FieldName = "total_actual_amount")]
        public decimal TotalActualAmount { get; set; }

        /// <summary>
        /// 总收入总金额
        /// </summary>
        [TableMapping(FieldName = "total_income_amount")]
        public decimal TotalIncomeAmount { get; set; }

        /// <summary>
        /// 收入其他优惠
        /// </summary>
        [TableMapping(FieldName = "total_other_income_promo_amount")]
        public decimal TotalOtherIncomePromoAmount { get; set; }

        /// <summary>
        /// 菜品优惠
        /// </summary>
        [TableMapping(FieldName = "promo_extra")]
        public string PromoExtra { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        [TableMapping(FieldName = "service_income_amount")]
        public decimal ServiceIncomeAmount { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        [TableMapping(FieldName = "subitem_service_income_amount")]
        public decimal SubitemServiceIncomeAmount { get; set; }

        /// <summary>
        /// 喂菜费
        /// </summary>
        [TableMapping(FieldName = "feeding_amount_extra")]
        public string FeedingAmountExtra { get; set; }

        /// <summary>
        /// 包厢费
        /// </summary>
        [TableMapping(FieldName = "box_amount_extra")]
        public string BoxAmountExtra { get; set; }

        /// <summary>
        /// 翻台费
        /// </summary>
        [TableMapping(FieldName = "cook_amount_extra")]
        public string CookAmountExtra { get; set; }

        /// <summary>
        /// 子项收费
        /// </summary>
        [TableMapping(FieldName = "sub_item_amount_extra")]
        public string SubItemAmountExtra { get; set; }

        /// <summary>
        /// 启订 订单菜品ID
        /// </summary>
        [TableMapping(FieldName = "ol_order_dish_id")]
        public long OlOrderDishId { get; set; }

        /// <summary>
        /// 启订 订单ID
        /// </summary>
        [TableMapping(FieldName = "ol_order_id")]
        public long OlOrderId { get; set; }

        /// <summary>
        /// 启订 扩展信息
        /// </summary>
        [TableMapping(FieldName = "ol_dish_extra")]
        public string OlDishExtra { get; set; }

        /// <summary>
        /// 备注内容
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 菜品价格项目附加信息
        /// </summary>
        [TableMapping(FieldName = "price_item_extra")]
        public string PriceItemExtra { get; set; }

        /// <summary>
        /// 下单渠道 0：收银，1：微信点餐，2：支付宝点餐，3：美团外卖，4：饿了么，5：百度外卖，6：快手小店，7：点菜，8：自助，9：数字餐牌
        /// </summary>
        [TableMapping(FieldName = "channel_type")]
        public int ChannelType { get; set; }

        /// <summary>
        /// 三方订单菜品信息
        /// </summary>
        [TableMapping(FieldName = "third_dish_extra")]
        public string ThirdDishExtra { get; set; }

        /// <summary>
        /// 业务扩展：用于区分订单类型
        /// </summary>
        [TableMapping(FieldName = "business_extra")]
        public string BusinessExtra { get; set; }

        /// <summary>
        /// 当前纪录状态码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 创建记录员工Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public long CreatedBy { get; set; }

        /// <summary>
        /// 操作员工名称
        /// </summary>
        [TableMapping(FieldName = "created_name")]
        public string CreatedName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 下单终端ID
        /// </summary>
        [TableMapping(FieldName = "terminal_id")]
        public long TerminalId { get; set; }

        /// <summary>
        /// 下单终端名称(快照)
        /// </summary>
        [TableMapping(FieldName = "terminal_name")]
        public string TerminalName { get; set; }

        /// <summary>
        /// 菜品必点规格选择扩展
        /// </summary>
        [TableMapping(FieldName = "dish_must_request_extra")]
        public string DishMustRequestExtra { get; set; }

        /// <summary>
        /// 改价扩展信息
        /// </summary>
        [TableMapping(FieldName = "change_price_extra")]
        public string ChangePriceExtra { get; set; }

        /// <summary>
        /// 折扣菜 0：打折菜 1：折扣菜
        /// </summary>
        [TableMapping(FieldName = "is_discount")]
        public int IsDiscount { get; set; }

        /// <summary>
        /// 是否客显 0 不客显 1:客显
        /// </summary>
        [TableMapping(FieldName = "is_customer")]
        public int IsCustomer { get; set; }

        /// <summary>
        /// 菜品要求id
        /// </summary>
        [TableMapping(FieldName = "request_id")]
        public long RequestId { get; set; }

        /// <summary>
        /// 菜品要求类型id
        /// </summary>
        [TableMapping(FieldName = "request_type_id")]
        public long RequestTypeId { get; set; }

        /// <summary>
        /// 订单下单终端Id
        /// </summary>
        [TableMapping(FieldName = "order_terminal_id")]
        public long OrderTerminalId { get; set; }

        /// <summary>
        /// 订单下单终端名称
        /// </summary>
        [TableMapping(FieldName = "order_terminal_name")]
        public string OrderTerminalName { get; set; }

        /// <summary>
        /// 订单下单员工Id
        /// </summary>
        [TableMapping(FieldName = "order_staff_id")]
        public long OrderStaffId { get; set; }

        /// <summary>
        /// 订单下单员工名称
        /// </summary>
        [TableMapping(FieldName = "order_staff_name")]
        public string OrderStaffName { get; set; }

        /// <summary>
        /// 订单下单时间
        /// </summary>
        [TableMapping(FieldName = "order_date")]
        public DateTime OrderDate { get; set; }

        /// <summary>
        /// 称重单位Id
        /// </summary>
        [TableMapping(FieldName = "order_unit_id")]
        public long OrderUnitId { get; set; }

        /// <summary>
        /// 称重单位名称
        /// </summary>
        [TableMapping(FieldName = "order_unit_name")]
        public string OrderUnitName { get; set; }

        /// <summary>
        /// 称重单位数量
        /// </summary>
        [TableMapping(FieldName = "order_unit_num")]
        public decimal OrderUnitNum { get; set; }

        /// <summary>
        /// 关联组合同步标识
        /// </summary>
        [TableMapping(FieldName = "group_uni_flag")]
        public string GroupUniFlag { get; set; }

        /// <summary>
        /// 取出品线名称
        /// </summary>
        [TableMapping(FieldName = "ticket_out_name")]
        public string TicketOutName { get; set; }

        /// <summary>
        /// 取出品线Id
        /// </summary>
        [TableMapping(FieldName = "ticket_out_id")]
        public long TicketOutId { get; set; }

        /// <summary>
        /// 零点取餐号
        /// </summary>
        [TableMapping(FieldName = "snack_take_number")]
        public string SnackTakeNumber { get; set; }

        /// <summary>
        /// 划单员名称
        /// </summary>
        [TableMapping(FieldName = "crossed_staff_name")]
        public string CrossedStaffName { get; set; }

        /// <summary>
        /// 划单员Id
        /// </summary>
        [TableMapping(FieldName = "crossed_staff_id")]
        public long CrossedStaffId { get; set; }

        /// <summary>
        /// 划单时间
        /// </summary>
        [TableMapping(FieldName = "crossed_time")]
        public DateTime CrossedTime { get; set; }

        /// <summary>
        /// 划单状态  10 出品划单 20 开台划单 30 结算划单
        /// </summary>
        [TableMapping(FieldName = "cross_status")]
        public int CrossStatus { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public long UnitId { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        [TableMapping(FieldName = "unit_name")]
        public string UnitName { get; set; }

        /// <summary>
        /// 单位与称重单位换算系数
        /// </summary>
        [TableMapping(FieldName = "unit_weight_rate")]
        public decimal UnitWeightRate { get; set; }

        /// <summary>
        /// 选菜里固定套餐设定每份菜的重量
        /// </summary>
        [TableMapping(FieldName = "packge_fixed_num")]
        public decimal PackgeFixedNum { get; set; }

        /// <summary>
        /// 是否买单后下单
        /// </summary>
        [TableMapping(FieldName = "is_order_by_group_order")]
        public bool IsOrderByGroupOrder { get; set; }

        /// <summary>
        /// 是否测试
        /// </summary>
        [TableMapping(FieldName = "is_test")]
        public int IsTest { get; set; }

        /// <summary>
        /// 退菜类型0->桌模式退菜 1->厨模式退菜 2->划单 3->出品结果退菜
        /// </summary>
        [TableMapping(FieldName = "return_type")]
        public int ReturnType { get; set; }

        /// <summary>
        /// 是否喂菜
        /// </summary>
        [TableMapping(FieldName = "is_feeding")]
        public int IsFeeding { get; set; }

        /// <summary>
        /// 喂菜费
        /// </summary>
        [TableMapping(FieldName = "feeding_origin_amount")]
        public decimal FeedingOriginAmount { get; set; }

        /// <summary>
        /// 包厢费
        /// </summary>
        [TableMapping(FieldName = "box_origin_amount")]
        public decimal BoxOriginAmount { get; set; }

        /// <summary>
        /// 翻台费
        /// </summary>
        [TableMapping(FieldName = "cook_origin_amount")]
        public decimal CookOriginAmount { get; set; }

        /// <summary>
        /// 大类名称
        /// </summary>
        [TableMapping(FieldName = "big_item_type_name")]
        public string BigItemTypeName { get; set; }

        /// <summary>
        /// 大类ID
        /// </summary>
        [TableMapping(FieldName = "big_item_type_id")]
        public long BigItemTypeId { get; set; }

        /// <summary>
        /// 其他业务收入优惠
        /// </summary>
        [TableMapping(FieldName = "other_income_promo_amount")]
        public decimal OtherIncomePromoAmount { get; set; }

        /// <summary>
        /// 唯一值,仅用于标识菜品是否已经存在，不存储
        /// </summary>
        [TableMapping(FieldName = "u_id")]
        public string UId { get; set; }

        /// <summary>
        /// 主项菜品ID
        /// </summary>
        [TableMapping(FieldName = "main_item_id")]
        public long MainItemId { get; set; }

        /// <summary>
        /// 菜品属性
        /// </summary>
        [TableMapping(FieldName = "dish_property")]
        public int DishProperty { get; set; }

        /// <summary>
        /// 套菜类型
        /// </summary>
        [TableMapping(FieldName = "package_type")]
        public int PackageType { get; set; }

        /// <summary>
        /// Package 标志
        /// </summary>
        [TableMapping(FieldName = "package_flag")]
        public int PackageFlag { get; set; }

        /// <summary>
        /// Multi 标志
        /// </summary>
        [TableMapping(FieldName = "multi_flag")]
        public int MultiFlag { get; set; }

        /// <summary>
        /// 是否确认重量(乱价重量)
        /// </summary>
        [TableMapping(FieldName = "confirm_weight_status")]
        public int ConfirmWeightStatus { get; set; }

        /// <summary>
        /// 赠送类型
        /// </summary>
        [TableMapping(FieldName = "free_type")]
        public int FreeType { get; set; }

        /// <summary>
        /// 关联类型 组合菜用来安排配置
        /// </summary>
        [TableMapping(FieldName = "cohere_flag")]
        public int CohereFlag { get; set; }

        /// <summary>
        /// 请求价格类型
        /// </summary>
        [TableMapping(FieldName = "request_price_type")]
        public int RequestPriceType { get; set; }

        /// <summary>
        /// 自助模式
        /// </summary>
        [TableMapping(FieldName = "buffet_flag")]
        public int BuffetFlag { get; set; }
    }
}
