/*
 * Holds one order line item as flat properties, several of which are JSON text columns such as
 * ChangePriceExtra, PromoExtra, BusinessExtra and the fee extras. For each text column a view
 * property parses the text on its first read and caches the result in a private field. A matching
 * Refresh method writes a model back as JSON and clears that cache, so the next read parses the
 * new text. Assigning the text property directly does not clear a cache that is already filled.
 * The views and child lists carry compare and JSON ignore attributes, so comparison and JSON
 * output see only the raw text and plain values, while computed members derive amounts, flags and
 * a display string from the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
using KellermanSoftware.CompareNetObjects;
using MessagePack;
using Mapster;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.Utils;


namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// Mapster's GenerateMapper marks this type for generated mapping code; members tagged
    /// AdaptIgnore further down are left out of that mapping.
    /// </summary>
    [GenerateMapper]
    public class OrderItemData : IOrderItem
    {
        /// <summary>
        /// 订单id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 品牌id
        /// </summary>
        public long BrandId { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 门店代码
        /// </summary>
        public string ShopCode { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }
        /// <summary>
        /// 营业日
        /// </summary>
        public DateTime BusinessDate { get; set; }
        /// <summary>
        /// 流水账单号
        /// </summary>
        public string ConsumptionSerialNumber { get; set; }
        /// <summary>
        /// 账单id
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 桌台ID
        /// </summary>
        public long TableId { get; set; }
        /// <summary>
        /// 桌台名称 
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 订单日志ID
        /// </summary>
        public long OrderLogId { get; set; }
        /// <summary>
        /// 订单属性
        /// </summary>
        public int OrderProperty { get; set; }
        /// <summary>
        /// 项目类型   1=菜品  2=退菜 
        /// </summary>
        public OrderDishItemType ItemType { get; set; }
        /// <summary>
        /// 菜品ID
        /// </summary>
        public long ItemId { get; set; }
        /// <summary>
        /// 主菜名称
        /// </summary>
        public string MainItemName { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 小类菜品ID
        /// </summary>
        public long ItemTypeId { get; set; }
        /// <summary>
        /// 小类菜品名称
        /// </summary>
        public string ItemTypeName { get; set; }
        /// <summary>
        /// 小类菜品扩展信息
        /// </summary>
        public string ItemTypeExtra { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal ItemNum { get; set; }
        /// <summary>
        /// 菜品倍数
        /// </summary>
        public decimal MultipleNum { get; set; }
        /// <summary>
        /// 示例数量
        /// </summary>
        public Int32 BanquetNum { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string ItemSerial { get; set; }
        /// <summary>
        /// 菜品扩展信息
        /// </summary>
        public string DishExtra { get; set; }
        /// <summary>
        /// 厨打别名
        /// </summary>
        public string ItemAlias { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public long SpecId { get; set; }
        /// <summary>
        /// 规格名称
        /// </summary>
        public string SpecName { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public decimal TaxRate { get; set; }
        /// <summary>
        /// 会计科目ID
        /// </summary>
        public long IncomeSubjectId { get; set; }
        /// <summary>
        /// 会计科目名称
        /// </summary>
        public string IncomeSubjectName { get; set; }
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentId { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 点菜员ID
        /// </summary>
        public long WaiterId { get; set; }
        /// <summary>
        /// 点菜员姓名
        /// </summary>
        public string WaiterName { get; set; }
        /// <summary>
        /// 是否外带 0否 1是
        /// </summary>
        public int IsTakeOut { get; set; }
        /// <summary>
        /// 是否必点
        /// </summary>
        public int IsMust { get; set; }
        /// <summary>
        /// 是否必点菜
        /// </summary>
        public int MustNumType { get; set; }
        /// <summary>
        /// 是否临时菜
        /// </summary>
        public int IsTemp { get; set; }
        /// <summary>
        /// 是否改价 0否 1是
        /// </summary>
        public int IsChangePrice { get; set; }
        /// <summary>
        /// 是否改菜品姓名 0否 1是
        /// </summary>
        public int IsChangeName { get; set; }
        /// <summary>
        /// Plain int with no summary; nothing in this class reads it, it is only carried through
        /// with the other order fields.
        /// </summary>
        public int OrderBatch { get; set; }
        /// <summary>
        /// 上次催菜时间
        /// </summary>
        public DateTime LastRemindTime { get; set; }
        /// <summary>
        /// 催菜次数
        /// </summary>
        public int RemindCount { get; set; }
        /// <summary>
        /// 上次加急时间
        /// </summary>
        public DateTime LastUrgentRemindTime { get; set; }
        /// <summary>
        /// 加急次数
        /// </summary>
        public int UrgentRemindCount { get; set; }
        /// <summary>
        /// 是否优先制作
        /// </summary>
        public int IsUrgent { get; set; }
        /// <summary>
        /// IsCallUp
        /// </summary>
        public int IsCallUp { get; set; }
        /// <summary>
        /// 起菜时间
        /// </summary>
        public DateTime CallUpTime { get; set; }
        /// <summary>
        /// 是否划菜
        /// </summary>
        public int IsCrossed { get; set; }
        /// <summary>
        /// 估算成本
        /// </summary>
        public decimal EstimatedCosts { get; set; }
        /// <summary>
        /// 利润额度
        /// </summary>
        public decimal ProfitAmount { get; set; }
        /// <summary>
        /// 是否为反结账订单
        /// </summary>
        public int IsAfterResettle { get; set; }
        /// <summary>
        /// 套餐名称
        /// </summary>
        public string PackageName { get; set; }
        /// <summary>
        /// 组合套餐组ID
        /// </summary>
        public long PackageGroupId { get; set; }
        /// <summary>
        /// 组合套餐组名称
        /// </summary>
        public string PackageGroupName { get; set; }
        /// <summary>
        /// 编排类型Id
        /// </summary>
        public long PackageId { get; set; }
        /// <summary>
        /// 替换菜Id
        /// </summary>
        public long PackageReplaceId { get; set; }
        /// <summary>
        /// 加价金额
        /// </summary>
        public decimal PackageAddPrice { get; set; }
        /// <summary>
        /// 多规格菜品显示名称
        /// </summary>
        public string MultiName { get; set; }
        /// <summary>
        /// 多规格菜品中子菜规格ID和名称
        /// </summary>
        public string MultiPart { get; set; }
        /// <summary>
        /// 父菜品Id
        /// </summary>
        public long ParentItemId { get; set; }
        /// <summary>
        /// 是否退菜
        /// </summary>
        public int IsReturn { get; set; }
        /// <summary>
        /// 退菜时间
        /// </summary>
        public DateTime ReturnTime { get; set; }
        /// <summary>
        /// 退菜原因ID
        /// </summary>
        public long ReturnReasonId { get; set; }
        /// <summary>
        /// 退菜原因 
        /// </summary>
        public string ReturnReason { get; set; }
        /// <summary>
        /// 退菜员ID
        /// </summary>
        public long ReturnStaffId { get; set; }
        /// <summary>
        /// 退菜员姓名 
        /// </summary>
        public string ReturnStaffName { get; set; }
        /// <summary>
        /// 权限人ID
        /// </summary>
        public long ReturnAuthId { get; set; }
        /// <summary>
        /// 权限人姓名 
        /// </summary>
        public string ReturnAuthName { get; set; }
        /// <summary>
        /// 是否损耗原料 0否 1是
        /// </summary>
        public int ReturnLossMaterial { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 菜原始金额
        /// </summary>
        public decimal ItemOriginPrice { get; set; }
        /// <summary>
        /// 菜品原始价格=price * num
        /// </summary>
        public decimal ItemOriginAmount { get; set; }
        /// <summary>
        /// 菜品折扣金额
        /// </summary>
        public decimal ItemPromoAmount { get; set; }
        /// <summary>
        /// 菜品实收金额=price*num-cut
        /// </summary>
        public decimal ItemActualAmount { get; set; }
        /// <summary>
        /// 菜品支付优惠金额
        /// </summary>
        public decimal ItemPayPromoAmount { get; set; }
        /// <summary>
        /// 菜品优惠金额（菜品优惠+菜品支付优惠）
        /// </summary>
        public decimal ItemTotalPromoAmount { get; set; }
        /// <summary>
        /// 行收入=count
        /// </summary>
        public decimal ItemIncomeAmount { get; set; }
        /// <summary>
        /// 总原始总价=price * num
        /// </summary>
        public decimal TotalOriginAmount { get; set; }
        /// <summary>
        /// 菜品优惠
        /// </summary>
        public decimal TotalPromoAmount { get; set; }
        /// <summary>
        /// 其他优惠
        /// </summary>
        public decimal TotalOtherPromoAmount { get; set; }
        /// <summary>
        /// 总优惠+其他优惠
        /// </summary>
        public decimal TotalSumPromoAmount { get; set; }
        /// <summary>
        /// 菜品实收总金额
        /// </summary>
        public decimal TotalActualAmount { get; set; }
        /// <summary>
        /// 总收入总金额
        /// </summary>
        public decimal TotalIncomeAmount { get; set; }
        /// <summary>
        /// 收入其他优惠
        /// </summary>
        public decimal TotalOtherIncomePromoAmount { get; set; }
        /// <summary>
        /// 菜品优惠
        /// </summary>
        public string PromoExtra { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceIncomeAmount { get; set; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal SubitemServiceIncomeAmount { get; set; }
        /// <summary>
        /// 喂菜费
        /// </summary>
        public string FeedingAmountExtra { get; set; }
        /// <summary>
        /// 包厢费
        /// </summary>
        public string BoxAmountExtra { get; set; }
        /// <summary>
        /// 翻台费
        /// </summary>
        public string CookAmountExtra { get; set; }
        /// <summary>
        /// 子项收费
        /// </summary>
        public string SubItemAmountExtra { get; set; }
        /// <summary>
        /// 启订 订单菜品ID
        /// </summary>
        public long OlOrderDishId { get; set; }
        /// <summary>
        /// 启订 订单ID
        /// </summary>
        public long OlOrderId { get; set; }
        /// <summary>
        /// 启订 扩展信息
        /// </summary>
        public string OlDishExtra { get; set; }
        /// <summary>
        /// 备注内容
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 菜品价格项目附加信息
        /// </summary>
        public string PriceItemExtra { get; set; }
        /// <summary>
        /// 下单渠道 0：收银，1：微信点餐，2：支付宝点餐，3：美团外卖，4：饿了么，5：百度外卖，6：快手小店，7：点菜，8：自助，9：数字餐牌
        /// </summary>
        public ChannelType ChannelType { get; set; }
        /// <summary>
        /// 三方订单菜品信息 
        /// </summary>
        public string ThirdDishExtra { get; set; }
        /// <summary>
        /// 业务扩展：用于区分订单类型
        /// </summary>
        public string BusinessExtra { get; set; }
        /// <summary>
        /// 当前纪录状态码
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// 创建记录员工Id
        /// </summary>
        public long CreatedBy { get; set; }
        /// <summary>
        /// 操作员工名称
        /// </summary>
        public string CreatedName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 下单终端ID
        /// </summary>
        public long TerminalId { get; set; }
        /// <summary>
        /// 下单终端名称(快照)
        /// </summary>
        public string TerminalName { get; set; }
        /// <summary>
        /// 菜品必点规格选择扩展
        /// </summary>
        public string DishMustRequestExtra { get; set; }
        /// <summary>
        /// 改价扩展信息
        /// </summary>
        public string ChangePriceExtra { get; set; }
        /// <summary>
        /// 折扣菜 0：打折菜 1：折扣菜
        /// </summary>
        public int IsDiscount { get; set; }
        /// <summary>
        /// 是否客显 0 不客显 1:客显
        /// </summary>
        public Int32 IsCustomer { get; set; }
        /// <summary>
        /// 菜品要求id
        /// </summary>
        public long RequestId { get; set; }
        /// <summary>
        /// 菜品要求类型id
        /// </summary>
        public long RequestTypeId { get; set; }
        /// <summary>
        /// 订单下单终端Id
        /// </summary>
        public long OrderTerminalId { get; set; }
        /// <summary>
        /// 订单下单终端名称
        /// </summary>
        public string OrderTerminalName { get; set; }
        /// <summary>
        /// 订单下单员工Id
        /// </summary>
        public long OrderStaffId { get; set; }
        /// <summary>
        /// 订单下单员工名称
        /// </summary>
        public string OrderStaffName { get; set; }
        /// <summary>
        /// 订单下单时间
        /// </summary>
        public DateTime OrderDate { get; set; }
        /// <summary>
        /// 称重单位Id
        /// </summary>
        public long OrderUnitId { get; set; }
        /// <summary>
        /// 称重单位名称
        /// </summary>
        public string OrderUnitName { get; set; }
        /// <summary>
        /// 称重单位数量
        /// </summary>
        public decimal OrderUnitNum { get; set; }
        /// <summary>
        /// 关联组合同步标识
        /// </summary>
        public string GroupUniFlag { get; set; }
        /// <summary>
        /// 取出品线名称
        /// </summary>
        public string TicketOutName { get; set; }
        /// <summary>
        /// 取出品线Id
        /// </summary>
        public long TicketOutId { get; set; }
        /// <summary>
        /// 零点取餐号
        /// </summary>
        public string SnackTakeNumber { get; set; }
        /// <summary>
        /// 划单员名称
        /// </summary>
        public string CrossedStaffName { get; set; }
        /// <summary>
        /// 划单员Id
        /// </summary>
        public long CrossedStaffId { get; set; }
        /// <summary>
        /// 划单时间
        /// </summary>
        public DateTime CrossedTime { get; set; }
        /// <summary>
        /// 划单状态  10 出品划单 20 开台划单 30 结算划单
        /// </summary>
        public int CrossStatus { get; set; }
        /// <summary>
        /// 单位Id
        /// </summary>
        public long UnitId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 单位与称重单位换算系数
        /// </summary>
        public decimal UnitWeightRate { get; set; }
        /// <summary>
        /// 选菜里固定套餐设定每份菜的重量
        /// </summary>
        public decimal PackgeFixedNum { get; set; }
        /// <summary>
        /// 是否买单后下单
        /// </summary>
        public bool IsOrderByGroupOrder { get; set; }
        /// <summary>
        /// 是否测试
        /// </summary>
        public Int32 IsTest { get; set; }
        /// <summary>
        /// 退菜类型0->桌模式退菜 1->厨模式退菜 2->划单 3->出品结果退菜
        /// </summary>
        public Int32 ReturnType { get; set; }

        /// <summary>
        /// 是否喂菜
        /// </summary>
        public Int32 IsFeeding{ get; set; }
        /// <summary>
        /// 喂菜费
        /// </summary>
        public decimal FeedingOriginAmount { get; set; }
        /// <summary>
        /// 包厢费
        /// </summary>
        public decimal BoxOriginAmount { get; set; }
        /// <summary>
        /// 翻台费
        /// </summary>
        public decimal CookOriginAmount { get; set; }
        /// <summary>
        /// 大类名称
        /// </summary>
        public string BigItemTypeName { get; set; }
        /// <summary>
        /// 大类ID
        /// </summary>
        public long BigItemTypeId { get; set; }
        /// <summary>
        /// 其他业务收入优惠
        /// </summary>
        public decimal OtherIncomePromoAmount { get; set; } = 0;
        /// <summary>
        /// 唯一值,仅用于标识菜品是否已经存在，不存储
        /// </summary>
        public string UId { get; set; }
        /// <summary>
        /// 主项菜品ID
        /// </summary>
        public long MainItemId { get; set; }
        /// <summary>
        /// 菜品属性
        /// </summary>
        public OrderDishProperty DishProperty { get; set; }
        /// <summary>
        /// 套菜类型
        /// </summary>
        public OrderDishPackageType PackageType { get; set; }
        /// <summary>
        /// Package 标志
        /// </summary>
        public OrderDishPackageFlag PackageFlag { get; set; }
        /// <summary>
        /// Multi 标志
        /// </summary>
        public OrderDishMultiFlag MultiFlag { get; set; }
        /// <summary>
        /// 是否确认重量(乱价重量)
        /// </summary>
        public OrderDishConfirmWeightType ConfirmWeightStatus { get; set; }
        /// <summary>
        /// 赠送类型
        /// </summary>
        public FreeDishType FreeType { get; set; }
        /// <summary>
        /// 关联类型 组合菜用来安排配置
        /// </summary>
        public OrderDishCohereFlag CohereFlag { get; set; }
        /// <summary>
        /// 请求价格类型
        /// </summary>
        public RomRequestPriceType RequestPriceType { get; set; }
        /// <summary>
        /// 自助模式
        /// </summary>
        public OrderDishBuffetFlag BuffetFlag { get; set; }

        /// <summary>
        /// Parsed view of ChangePriceExtra; CompareIgnore, both JsonIgnore attributes and
        /// IgnoreMember keep it out of comparison, JSON and MessagePack output, so only the
        /// ChangePriceExtra text is persisted.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public ChangePriceExtraVModel ChangePriceExtraVm
        {
            // Unlike most views in this class, this getter has no default object and no try/catch,
            // so callers must handle a null result, and any exception thrown by the deserializer
            // reaches the caller.
            get
            {
                // Parses only while nothing is cached and the text has content; for null, empty or
                // whitespace text the getter returns null on every read.
                if (_changePriceExtraVm == null && !string.IsNullOrWhiteSpace(ChangePriceExtra))
                {
                    _changePriceExtraVm =
                        SystemJsonConvert.Deserialize<ChangePriceExtraVModel>(ChangePriceExtra);
                }
                // The same cached instance is returned on every read, so edits made to it are not
                // seen in ChangePriceExtra until the model is passed to RefreshChangePriceExtra.
                return _changePriceExtraVm;
            }
        }

        /// <summary>
        /// Cache for ChangePriceExtraVm; it is set only by the getter and reset only by
        /// RefreshChangePriceExtra.
        /// </summary>
        private ChangePriceExtraVModel _changePriceExtraVm;

        /// <summary>
        /// Writes the change-price model back to its text column. A null model clears the text. A
        /// model whose LastChangeTime is still DateTime.MinValue leaves the existing text
        /// untouched. For example, passing a fresh model with no change time keeps the old JSON,
        /// and the next read parses that old JSON again.
        /// </summary>
        public void RefreshChangePriceExtra(ChangePriceExtraVModel? result)
        {
            if (result == null)
            {
                // Empty text makes the next ChangePriceExtraVm read return null rather than an
                // empty model.
                ChangePriceExtra = string.Empty;
            }
            else
            {
                // Only a model with a real LastChangeTime is saved, so an unstamped model cannot
                // overwrite text that is already stored.
                if (result.LastChangeTime != DateTime.MinValue)
                    ChangePriceExtra = SystemJsonConvert.Serialize(result);
            }
            // The cache is dropped in all three cases, including the skipped write, so the next
            // read always reflects the current text.
            _changePriceExtraVm = null;
        }

        /// <summary>
        /// Parsed view of ItemTypeExtra; it never returns null, because it falls back to a model
        /// built from the item's own type fields.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public OrderItemTypeExtraVModel ItemTypeExtraVm
        {
            get
            {
                // The whole lookup runs once; after that the cached model is returned even if
                // ItemTypeExtra, ItemTypeId or RequestTypeId change, until RefreshItemTypeExtra
                // clears the cache.
                if (_orderItemTypeExtraInfo == null)
                {
                    if (!string.IsNullOrWhiteSpace(ItemTypeExtra))
                    {
                        // No try/catch is used here, so an exception from the deserializer
                        // propagates to the caller.
                        _orderItemTypeExtraInfo =
                            SystemJsonConvert.Deserialize<OrderItemTypeExtraVModel>(ItemTypeExtra);
                    }

                    // Covers both blank text and text that deserializes to null.
                    if (_orderItemTypeExtraInfo == null)
                    {
                        // The fallback copies ItemTypeId and RequestTypeId as they are at first
                        // read. For example, with ItemTypeId 12, RequestTypeId 3 and blank
                        // ItemTypeExtra, the view has SmallDishTypeId 12 and RequestTypeId 3. The
                        // fallback is cached but never written into ItemTypeExtra.
                        _orderItemTypeExtraInfo = new OrderItemTypeExtraVModel
                        {
                            SmallDishTypeId = this.ItemTypeId,
                            RequestTypeId = this.RequestTypeId
                        };
                    }
                }
                return _orderItemTypeExtraInfo;
            }
        }

        /// <summary>
        /// Cache for ItemTypeExtraVm; it stays null until the first read.
        /// </summary>
        private OrderItemTypeExtraVModel _orderItemTypeExtraInfo;

        /// <summary>
        /// Serializes the model into ItemTypeExtra and clears the cache, so the next
        /// ItemTypeExtraVm read parses this text instead of returning the earlier object or
        /// fallback.
        /// </summary>
        public void RefreshItemTypeExtra(OrderItemTypeExtraVModel model)
        {
            ItemTypeExtra = SystemJsonConvert.Serialize(model);
            _orderItemTypeExtraInfo = null;
        }

        /// <summary>
        /// 菜品价格项目附加信息
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public PriceItemExtraVModel PriceItemExtraVm
        {
            // Returns null when PriceItemExtra is blank, because no default model is created, and
            // exceptions from parsing are not caught here.
            get
            {
                if (_priceItemExtraVm == null && !string.IsNullOrWhiteSpace(PriceItemExtra))
                {
                    _priceItemExtraVm =
                        SystemJsonConvert.Deserialize<PriceItemExtraVModel>(PriceItemExtra);
                }
                // The cached instance is shared across reads; persist edits to it through
                // RefreshPriceItemExtra.
                return _priceItemExtraVm;
            }
        }

        /// <summary>
        /// Cache for PriceItemExtraVm; RefreshPriceItemExtra resets it.
        /// </summary>
        private PriceItemExtraVModel _priceItemExtraVm;

        /// <summary>
        /// Saving replaces PriceItemExtra wholesale with the serialized model and forces the next
        /// read to parse again.
        /// </summary>
        public void RefreshPriceItemExtra(PriceItemExtraVModel model)
        {
            PriceItemExtra = SystemJsonConvert.Serialize(model);
            _priceItemExtraVm = null;
        }

        /// <summary>
        /// 喂菜
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public List<OrderItemData> FeedItems { get; set; }
        /// <summary>
        /// 做菜
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public List<OrderItemData> CookItems { get; set; }
        /// <summary>
        /// 包厢
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public List<OrderItemData> BoxItems { get; set; }
        /// <summary>
        /// 子项
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<OrderItemData> PackageChildItems { get; internal set; }
        /// <summary>
        /// Child list used when this item is the main item of a linked (cohere) group; it is read
        /// and written through ChildItems.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<OrderItemData> CohereChildItems { get; internal set; }
        /// <summary>
        /// Child list used when this item is the main item of a multi-spec group; it is read and
        /// written through ChildItems.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<OrderItemData> MutilChildItems { get; internal set; }
        
        /// <summary>
        /// Picks one of the three child lists from this item's flags, checking package first, then
        /// multi, then cohere. An item that is both package main and multi main uses only
        /// PackageChildItems.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<OrderItemData> ChildItems
        {
            get
            {
               // A selected list that was never assigned comes back as null, not as an empty list.
               if(PackageFlag == OrderDishPackageFlag.Main) return PackageChildItems;
               if(MultiFlag == OrderDishMultiFlag.Main) return MutilChildItems;
               if(CohereFlag == OrderDishCohereFlag.Main) return CohereChildItems;
               // An item that is main in no group gets a new empty list on each read, so anything
               // added to that list is lost.
               return new List<OrderItemData>();
            }
            // Writes go to the list chosen by the same precedence as the getter, so a value set
            // here is read back by the getter.
            set
            {
                if(PackageFlag == OrderDishPackageFlag.Main)
                {
                     PackageChildItems = value;
                     return;
                }
                if(MultiFlag == OrderDishMultiFlag.Main)
                {
                    MutilChildItems  = value;
                    return;
                }
                if(CohereFlag == OrderDishCohereFlag.Main)
                {
                    // If no flag is Main, the assigned value is silently discarded, so set
                    // PackageFlag, MultiFlag or CohereFlag before assigning ChildItems.
                    CohereChildItems  = value;
                }
            }
        }

        /// <summary>
        /// Cache for BizExtraVm; once the getter has run it is never null until RefreshBizExtra
        /// resets it.
        /// </summary>
        private OrderItemBizExtraVModel? _bizExtraVm;

        /// <summary>
        /// Parsed view of BusinessExtra that never returns null; blank, unparsable or
        /// null-producing text all yield a new empty model.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        public OrderItemBizExtraVModel BizExtraVm
        {
            get
            {
                if (_bizExtraVm == null && !string.IsNullOrWhiteSpace(BusinessExtra))
                {
                    // A parse failure is swallowed and the field stays null, so the fallback below
                    // supplies an empty model instead of throwing.
                    try
                    {
                        _bizExtraVm =
                            SystemJsonConvert.Deserialize<OrderItemBizExtraVModel>(BusinessExtra) ??
                            new OrderItemBizExtraVModel();
                    }
                    catch
                    {
                    }
                }

                // Reached for blank text, a swallowed failure, or a model already cached; only the
                // first two create a new model.
                if (_bizExtraVm == null)
                {
                    _bizExtraVm = new OrderItemBizExtraVModel();
                }

                // The fallback empty model is cached but not written to BusinessExtra; call
                // RefreshBizExtra to save changes made to it.
                return _bizExtraVm;
            }
        }

        /// <summary>
        /// Stores the model as JSON in BusinessExtra and clears the cache so the next read parses
        /// the saved text.
        /// </summary>
        public void RefreshBizExtra(OrderItemBizExtraVModel model)
        {
            BusinessExtra = SystemJsonConvert.Serialize(model);
            _bizExtraVm = null;
        }

        /// <summary>
        /// Splits Remark into a list of entries; it is computed on every read and never cached, so
        /// changes to the returned list do not reach Remark.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        public List<string> RemakList
        {
            get
            {
                // Null, empty or whitespace Remark gives an empty list.
                if (string.IsNullOrWhiteSpace(Remark))
                {
                    return new List<string>();
                }

                // Text starting with "[" is treated as a JSON string array, so ["less salt","no
                // ice"] gives two entries; a leading space skips this branch and the text is not
                // caught if it fails to parse.
                if (Remark.StartsWith("["))
                    return SystemJsonConvert.Deserialize<List<string>>(Remark);
                // Any other text becomes a single entry; for example, less salt gives a one-item
                // list containing less salt.
                return new List<string> { Remark };
            }
        }
        
        
        /// <summary>
        /// Cache for PromoExtraVm; RefreshPromoExtra resets it to null.
        /// </summary>
        private List<ItemPromoExtraVModel> _promoExtraVmt;

        /// <summary>
        /// Parsed list of per-item promotions from PromoExtra; it never returns null, so callers
        /// can enumerate it directly.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public List<ItemPromoExtraVModel> PromoExtraVm
        {
            get
            {
                if (_promoExtraVmt == null)
                {
                    if (!string.IsNullOrWhiteSpace(PromoExtra))
                    {
                        // Unparsable text is swallowed and treated like blank text, and a JSON
                        // null also becomes an empty list.
                        try
                        {
                            _promoExtraVmt =
                                SystemJsonConvert.Deserialize<List<ItemPromoExtraVModel>>(PromoExtra) ??
                                new List<ItemPromoExtraVModel>();
                        }
                        catch
                        {
                        }
                    }

                    if (_promoExtraVmt == null)
                    {
                        // The empty fallback list is cached, so items added to it persist in
                        // memory across reads but are not saved to PromoExtra until
                        // RefreshPromoExtra is called.
                        _promoExtraVmt = new List<ItemPromoExtraVModel>();
                    }
                }

                return _promoExtraVmt;
            }
        }

        /// <summary>
        /// Serializes the promotion list into PromoExtra and clears the cache so the next
        /// PromoExtraVm read parses the saved text.
        /// </summary>
        public void RefreshPromoExtra(List<ItemPromoExtraVModel> model)
        {
            PromoExtra = SystemJsonConvert.Serialize(model);
            _promoExtraVmt = null;
        }



        /// <summary>
        /// 翻台费
        /// </summary>
        private ItemOtherAmountVModel _cookAmount;

        /// <summary>
        /// Parsed view of CookAmountExtra that never returns null. It uses the same pattern as the
        /// feeding, box and sub-item views: parse once, swallow failures, and fall back to an empty
        /// model.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public ItemOtherAmountVModel CookAmountVm
        {
            get
            {
                if (_cookAmount == null)
                {
                    if (!string.IsNullOrWhiteSpace(CookAmountExtra))
                    {
                        try
                        {
                            // A JSON null result is replaced by an empty model here, and a thrown
                            // exception is handled by the fallback below.
                            _cookAmount =
                                SystemJsonConvert.Deserialize<ItemOtherAmountVModel>(CookAmountExtra) ??
                                new ItemOtherAmountVModel();
                        }
                        catch
                        {
                        }
                    }

                    if (_cookAmount == null)
                    {
                        _cookAmount = new ItemOtherAmountVModel();
                    }
                }

                // Returns the cached instance; edits to it reach CookAmountExtra only through
                // RefreshCookAmount.
                return _cookAmount;
            }
        }

        /// <summary>
        /// Overwrites CookAmountExtra with the serialized model and clears the cache so the next
        /// read parses the new text.
        /// </summary>
        public void RefreshCookAmount(ItemOtherAmountVModel model)
        {
            CookAmountExtra = SystemJsonConvert.Serialize(model);
            _cookAmount = null;
        }

        /// <summary>
        /// 喂菜
        /// </summary>
        private ItemOtherAmountVModel _feedingAmount;

        /// <summary>
        /// Parsed view of FeedingAmountExtra that never returns null; blank, invalid or
        /// null-producing text gives an empty ItemOtherAmountVModel.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public ItemOtherAmountVModel FeedingAmountVm
        {
            get
            {
                if (_feedingAmount == null)
                {
                    if (!string.IsNullOrWhiteSpace(FeedingAmountExtra))
                    {
                        try
                        {
                            _feedingAmount =
                                SystemJsonConvert.Deserialize<ItemOtherAmountVModel>(FeedingAmountExtra) ??
                                new ItemOtherAmountVModel();
                        }
                        catch
                        {
                        }
                    }

                    if (_feedingAmount == null)
                    {
                        _feedingAmount = new ItemOtherAmountVModel();
                    }
                }

                return _feedingAmount;
            }
        }

        /// <summary>
        /// Stores the model as JSON in FeedingAmountExtra and clears the cache so the next
        /// FeedingAmountVm read parses the new text.
        /// </summary>
        public void RefreshFeedingAmount(ItemOtherAmountVModel model)
        {
            FeedingAmountExtra = SystemJsonConvert.Serialize(model);
            _feedingAmount = null;
        }


        /// <summary>
        /// 包厢
        /// </summary>
        private ItemOtherAmountVModel _boxAmount;

        /// <summary>
        /// Parsed view of BoxAmountExtra that never returns null, using the same parse-once,
        /// empty-on-failure rules as CookAmountVm.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public ItemOtherAmountVModel BoxAmountVm
        {
            get
            {
                if (_boxAmount == null)
                {
                    if (!string.IsNullOrWhiteSpace(BoxAmountExtra))
                    {
                        try
                        {
                            _boxAmount =
                                SystemJsonConvert.Deserialize<ItemOtherAmountVModel>(BoxAmountExtra) ??
                                new ItemOtherAmountVModel();
                        }
                        catch
                        {
                        }
                    }

                    if (_boxAmount == null)
                    {
                        _boxAmount = new ItemOtherAmountVModel();
                    }
                }

                return _boxAmount;
            }
        }

        /// <summary>
        /// Stores the model as JSON in BoxAmountExtra and clears the cache so the next BoxAmountVm
        /// read parses the new text.
        /// </summary>
        public void RefreshBoxAmount(ItemOtherAmountVModel model)
        {
            BoxAmountExtra = SystemJsonConvert.Serialize(model);
            _boxAmount = null;
        }

        /// <summary>
        /// 子项
        /// </summary>
        private SubItemAmountVModel _subItemAmount;

        /// <summary>
        /// Parsed view of SubItemAmountExtra; a missing, invalid or null-producing value yields an
        /// empty SubItemAmountVModel, so it is never null.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public SubItemAmountVModel SubItemAmountVm
        {
            get
            {
                if (_subItemAmount == null)
                {
                    if (!string.IsNullOrWhiteSpace(SubItemAmountExtra))
                    {
                        try
                        {
                            _subItemAmount =
                                SystemJsonConvert.Deserialize<SubItemAmountVModel>(SubItemAmountExtra) ??
                                new SubItemAmountVModel();
                        }
                        catch
                        {
                        }
                    }

                    if (_subItemAmount == null)
                    {
                        _subItemAmount = new SubItemAmountVModel();
                    }
                }

                return _subItemAmount;
            }
        }

        /// <summary>
        /// Stores the model as JSON in SubItemAmountExtra and clears the cache so the next
        /// SubItemAmountVm read parses the new text.
        /// </summary>
        public void RefreshSubItemAmount(SubItemAmountVModel model)
        {
            SubItemAmountExtra = SystemJsonConvert.Serialize(model);
            _subItemAmount = null;
        }

        /// <summary>
        /// 赠送金额
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        public decimal PresentAmount
        {
            get
            {
                // Only the Present free type counts as a gift. For example, a present item with
                // ItemOriginAmount 38 gives 38, while the same item with any other FreeType gives
                // 0.
                if (FreeType == FreeDishType.Present)
                {
                    return ItemOriginAmount;
                }

                return 0;
            }
        }

        /// <summary>
        /// Computes the total discount live from its three parts rather than reading the stored
        /// ItemTotalPromoAmount property, so the two can differ if that property was not updated.
        /// </summary>
        public decimal GetItemTotalPromoAmount()
        {
            // Worked example: ItemPromoAmount 5, ItemPayPromoAmount 2 and OtherIncomePromoAmount 1
            // give 8.
            return ItemPromoAmount + ItemPayPromoAmount + OtherIncomePromoAmount;
        }
        /// <summary>
        /// Original amount of a returned item, and 0 for any other item.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        public decimal ReturnDishAmount
        {
            get
            {
                // Only the exact value 1 means returned; 0 or any other number gives 0. The same
                // test is used by IsSummaryProfit, IsDiscountItem, IsPayItemPromoAble and
                // IsAllowPayPromo.
                if (IsReturn == 1)
                {
                    return ItemOriginAmount;
                }

                return 0;
            }
        }

        /// <summary>
        /// 是否计入订单汇总：未退的菜品（套餐子菜除外，由主菜汇总）和不挂在菜品下的加工项
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        [MessagePack.IgnoreMember]
        public bool IsSummaryProfit => IsReturn != 1 && PackageFlag != OrderDishPackageFlag.Child
            && (ItemType == OrderDishItemType.Dish || ParentItemId == 0);

        /// <summary>
        /// 是否参与整单优惠（抹零）分摊：未退的菜品项
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        [MessagePack.IgnoreMember]
        public bool IsDiscountItem => IsReturn != 1;

        /// <summary>
        /// 是否按支付优惠分摊的顶层菜品：未退且不挂在其他菜品下
        /// </summary>
        public bool IsPayItemPromoAble() => IsReturn != 1 && ParentItemId == 0;

        /// <summary>
        /// 是否承担支付优惠：未退且不是套餐主菜（套餐金额由子菜承担）
        /// </summary>
        public bool IsAllowPayPromo() => IsReturn != 1 && PackageFlag != OrderDishPackageFlag.Main;

        /// <summary>
        /// Parsed view of DishExtra that never returns null; blank, unparsable or JSON-null text
        /// all give a new empty OrderDishExtraConfig.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        [MessagePack.IgnoreMember]
        public OrderDishExtraConfig DishConfig
        {
            get
            {
                // Parsing runs only while the cache is empty; after that, changes to DishExtra are
                // not seen until RefreshDishConfig clears the cache.
                if (_dishConfig == null)
                {
                    if (!string.IsNullOrWhiteSpace(DishExtra))
                    {
                        try
                        {
                            // Parse exceptions are swallowed by the empty catch, leaving the field
                            // null for the fallback below.
                            _dishConfig = SystemJsonConvert.Deserialize<OrderDishExtraConfig>(DishExtra);
                        }
                        catch
                        {
                        }
                    }

                    if (_dishConfig == null)
                    {
                        _dishConfig = new OrderDishExtraConfig();
                    }
                }

                return _dishConfig;
            }
        }

        /// <summary>
        /// Parsed view of OlDishExtra built with the same rules as DishConfig. This class has no
        /// method that clears its cache, so the first parsed value lasts for the life of the
        /// instance.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        [MessagePack.IgnoreMember]
        public OlDishExtraConfig OlDishExtraConfig
        {
            get
            {
                if (_olDishExtraConfig == null)
                {
                    // Blank OlDishExtra skips parsing and goes straight to an empty config.
                    if (!string.IsNullOrWhiteSpace(OlDishExtra))
                    {
                        try
                        {
                            _olDishExtraConfig = SystemJsonConvert.Deserialize<OlDishExtraConfig>(OlDishExtra);
                        }
                        catch
                        {
                        }
                    }

                    if (_olDishExtraConfig == null)
                    {
                        _olDishExtraConfig = new OlDishExtraConfig();
                    }
                }

                return _olDishExtraConfig;
            }
        }

        /// <summary>
        /// Cache for DishConfig; it is cleared only by RefreshDishConfig.
        /// </summary>
        private OrderDishExtraConfig _dishConfig;

        /// <summary>
        /// Cache for OlDishExtraConfig; nothing in this class resets it after the first read.
        /// </summary>
        private OlDishExtraConfig _olDishExtraConfig;

        /// <summary>
        /// Serializes the config into DishExtra and clears the cache so DishConfig re-parses the
        /// new text on its next read.
        /// </summary>
        public void RefreshDishConfig(OrderDishExtraConfig model)
        {
            DishExtra = SystemJsonConvert.Serialize(model);
            _dishConfig = null;
        }

        /// <summary>
        /// 显示双单位
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Mapster.AdaptIgnore]
        public bool UseDoubleUnit
        {
            // A weighing unit counts as present only when its id is positive; 0, the default for
            // an unset long, means a single unit.
            get { return OrderUnitId > 0; }
        }

        /// <summary>
        /// 是否购物车菜
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsShopCart { get; set; }
        /// <summary>
        /// 是否暂时购物车菜
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public bool IsTempShopCart { get; set; }

        /// <summary>
        /// Cache for MustRequestExtraVm; RefreshMustRequestExtra resets it.
        /// </summary>
        private DishMustRequestExtraVModel _mustRequestExtraVm;

        /// <summary>
        /// Parsed view of DishMustRequestExtra that never returns null. It has no try/catch, so a
        /// parse exception reaches the caller, unlike BizExtraVm or PromoExtraVm.
        /// </summary>
        [CompareIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [MessagePack.IgnoreMember]
        public DishMustRequestExtraVModel MustRequestExtraVm
        {
            get
            {
                if (_mustRequestExtraVm == null)
                {
                    if (!string.IsNullOrWhiteSpace(DishMustRequestExtra))
                    {
                        _mustRequestExtraVm =
                            SystemJsonConvert.Deserialize<DishMustRequestExtraVModel>(DishMustRequestExtra);
                    }

                    // Blank text or a JSON null both end here with an empty model, which is cached
                    // but not written back.
                    if (_mustRequestExtraVm == null)
                    {
                        _mustRequestExtraVm = new DishMustRequestExtraVModel();
                    }
                }

                return _mustRequestExtraVm;
            }
        }

        /// <summary>
        /// Writes the required-request model back to its text column; a null model stores an empty
        /// string, so the next read yields a new empty model.
        /// </summary>
        public void RefreshMustRequestExtra(DishMustRequestExtraVModel model)
        {
            if (model == null)
            {
                DishMustRequestExtra = "";
            }
            else
            {
                DishMustRequestExtra = SystemJsonConvert.Serialize(model);
            }

            // The cache is cleared in both branches so the next read reflects the stored text.
            _mustRequestExtraVm = null;
        }

        /// <summary>
        /// Starts as an empty list so callers can add ids without a null check; it carries no
        /// ignore attributes, so comparison and serialization include it.
        /// </summary>
        public List<long> PrintOrderDishIds { get; set; } = new List<long>();

        /// <summary>
        /// Builds a one-line summary of the attached feeding and cooking items, with feeding
        /// entries first, joined by "、". For example, feeding item Soup with ItemNum 2 and
        /// ItemOriginAmount 10, plus cooking item Steam with ItemNum 1 and amount 0, gives "Soupx2
        /// ￥10、Steam". The result is empty when both lists are null or empty.
        /// </summary>
        public string GetFeedingOrCookingDesc()
        {
            // A null list and an empty list are treated the same, so either source may be absent.
            if ((FeedItems != null && FeedItems.Count > 0) || (CookItems != null && CookItems.Count > 0))
            {
                var rt = new List<string>();
                if (FeedItems != null && FeedItems.Count > 0)
                {
                    foreach (OrderItemData item in FeedItems)
                    {
                        StringBuilder itemDesc = new StringBuilder();
                        // Feeding entries always show the count, even when ItemNum is 1; numbers
                        // use the general "g0" decimal format.
                        itemDesc.Append($"{item.ItemName}x{item.ItemNum.ToString("g0")}");
                        // The price suffix is added only for a positive original amount; zero or
                        // negative amounts are left out.
                        if (item.ItemOriginAmount > 0)
                        {
                            itemDesc.Append($" ￥{item.ItemOriginAmount.ToString("g0")}");
                        }

                        rt.Add(itemDesc.ToString());
                    }
                }

                // Cooking entries are built after feeding entries, so they always follow them in
                // the output.
                if (CookItems != null && CookItems.Count > 0)
                {
                    foreach (OrderItemData item in CookItems)
                    {
                        StringBuilder itemDesc = new StringBuilder();
                        // Cooking entries show the count only when ItemNum is above 1; a count of
                        // 1 or less prints the bare name.
                        if (item.ItemNum > 1)
                        {
                            itemDesc.Append($"{item.ItemName}x{item.ItemNum.ToString("g0")}");
                        }
                        else
                        {
                            itemDesc.Append(item.ItemName);
                        }

                        if (item.ItemOriginAmount > 0)
                        {
                            itemDesc.Append($" ￥{item.ItemOriginAmount.ToString("g0")}");
                        }

                        rt.Add(itemDesc.ToString());
                    }
                }

                // String.Join keeps the order of feeding entries followed by cooking entries and
                // puts no separator after the last entry.
                return string.Join("、", rt);
            }

            // Reached only when both lists are null or empty.
            return string.Empty;
        }
    }
}
