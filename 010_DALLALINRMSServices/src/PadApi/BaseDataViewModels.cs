using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// Container class that only groups the view shapes sent to tablets as base data; it has no
    /// members of its own, and each nested type is referenced as BaseDataViewModels.X from the
    /// response classes.
    /// </summary>
    public class BaseDataViewModels
    {
        #region EMenu模块

        /// <summary>
        /// 电子餐牌配置项
        /// </summary>
        public class EMenuConfigView
        {
            /// <summary>
            /// Key of one e-menu configuration row; a long, unlike the int keys used by most other
            /// views here, so callers must not narrow it to int.
            /// </summary>
            public long Id { get; set; }
            /// <summary>
            /// Configuration carried as raw JSON text; this class does not parse or validate it, so
            /// any shape change is seen only by the reader on the tablet.
            /// </summary>
            public string ConfigJson { get; set; }
        }

        /// <summary>
        /// 电子餐牌项目
        /// </summary>
        public class EMenuProjectInfoView
        {
            /// <summary>
            /// Long key of an e-menu project, kept separate from the int identifiers used by dishes
            /// and tables.
            /// </summary>
            public long Id { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Free-form content string passed through unchanged; its format is not checked here.
            /// </summary>
            public string Content { get; set; }

            /// <summary>
            /// Width and Height are plain ints with no range check, so zero or negative values pass
            /// through as they were stored.
            /// </summary>
            public int Width { get; set; }

            /// <summary>
            /// Direction is a string rather than an enum, so any value the source holds is
            /// forwarded as is.
            /// </summary>
            public string Direction { get; set; }

            public int Height { get; set; }
        }

        /// <summary>
        /// 电子餐牌策略
        /// </summary>
        public class EMenuDishStrategyInfoView
        {
            /// <summary>
            /// 策略Id
            /// </summary>
            public long StrategyId { get; set; }

            /// <summary>
            /// 策略名称
            /// </summary>
            public string StrategyName { get; set; }

            /// <summary>
            /// 状态: 0-停用 1-启用
            /// </summary>
            public int IsEnable { get; set; }
        }

        /// <summary>
        /// 电子餐牌策略明细
        /// </summary>
        public class EMenuDishStrategyDetailInfoView
        {
            /// <summary>
            /// 策略Id
            /// </summary>
            public long StrategyId { get; set; }

            /// <summary>
            /// 数据编号:菜品档案:菜品编号,折扣策略:折扣策略Id
            /// </summary>
            public int DataId { get; set; }

            /// <summary>
            /// 数据编号类型:1-菜品，2-折扣方式
            /// </summary>
            public int DataType { get; set; }
        }

        #endregion


        #region 套餐
        /// <summary>
        /// 套餐
        /// </summary>
        public class ResPackageView
        {
            /// <summary>
            /// All three lists are created empty here so a package with no dishes serializes as
            /// empty arrays rather than null, and callers can add items without a null check;
            /// UnitIds is not initialized and stays null until set.
            /// </summary>
            public ResPackageView()
            {
                // Fixed dishes of the package, as opposed to the optional ones in
                // NotMustPackageDishList.
                MustPackageDishList = new List<ResPackageDishView>();
                NotMustPackageDishList = new List<ResPackageDishView>();
                // Group-level choices are held separately from the package-level lists above; a
                // dish may be reached through a group instead of directly.
                PackageGroupList = new List<ResPackageGroupDishView>();
            }

            /// <summary>
            /// 套餐菜品Id
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 包装单位Id集合
            /// </summary>
            public List<int> UnitIds { get; set; }

            /// <summary>
            /// 菜品套餐组任选菜品
            /// </summary>
            public List<ResPackageGroupDishView> PackageGroupList { get; set; }

            /// <summary>
            /// 必要情况下返回的菜品列表
            /// </summary>
            public List<ResPackageDishView> MustPackageDishList { get; set; }

            /// <summary>
            /// 任选菜品
            /// </summary>
            public List<ResPackageDishView> NotMustPackageDishList { get; set; }
        }

        /// <summary>
        /// 套餐组菜品合集
        /// </summary>
        public class ResPackageGroupDishView
        {
            /// <summary>
            /// Both lists start empty so a group with no fixed or optional dishes still serializes
            /// as empty arrays instead of null.
            /// </summary>
            public ResPackageGroupDishView()
            {
                // Dishes that come with the group automatically; the optional ones are kept in
                // PackageGroupNotMustDishList.
                PackageGroupMustDishList = new List<ResPackageDishView>();
                PackageGroupNotMustDishList = new List<ResPackageDishView>();
            }

            /// <summary>
            /// 套餐组Id
            /// </summary>
            public int PackageGroupId { get; set; }

            /// <summary>
            /// 必点菜品Id
            /// </summary>
            public List<ResPackageDishView> PackageGroupMustDishList { get; set; }

            /// <summary>
            /// 选吃菜品
            /// </summary>
            public List<ResPackageDishView> PackageGroupNotMustDishList { get; set; }
        }

        /// <summary>
        /// 套餐菜品视图
        /// </summary>
        public class ResPackageDishView : ResDishView
        {
            /// <summary>
            /// The replacement list starts empty so a package dish with no alternatives gives an
            /// empty array instead of null; the inherited UnitIds is not initialized and may be
            /// null.
            /// </summary>
            public ResPackageDishView()
            {
                ReplacePackageDishList = new List<ResReplacePackageDishView>();
            }

            /// <summary>
            /// 菜单套餐菜品Id
            /// </summary>
            public int PackageDishId { get; set; }

            /// <summary>
            /// 替代菜品
            /// </summary>
            public List<ResReplacePackageDishView> ReplacePackageDishList { get; set; }
        }

        /// <summary>
        /// 套餐菜品替代菜品
        /// </summary>
        public class ResReplacePackageDishView : ResDishView
        {
            /// <summary>
            /// 替代Id
            /// </summary>
            public int ReplacePackageDishId { get; set; }
        }

        /// <summary>
        /// 定义菜品显示试图函数
        /// </summary>
        public class ResDishView
        {
            /// <summary>
            /// 菜品Id
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 包装单位Id集合
            /// </summary>
            public List<int> UnitIds { get; set; }

            /// <summary>
            /// 当前菜品包装Id
            /// </summary>
            public int CurrentDishPortionId { get; set; }
        }
        #endregion

        #region 计时收费方案
        /// <summary>
        /// Pairs one timed-charge scheme header with its time-band rows; the header and the rows
        /// are sent together so the tablet can price time without a second lookup.
        /// </summary>
        public class TimeChargeOfferDTO
        {
            /// <summary>
            /// 计费包Model
            /// </summary>
            public TimeChargeOfferInfoView Offer { get; set; }
            /// <summary>
            /// 详细计费包Model
            /// </summary>
            public List<TimeChargeOfferDetailsInfoView> Details { get; set; }
        }
        #endregion
        #region 员工类别视图


        /// <summary>
        /// Staff row sent to tablets; IsSystem is an int flag rather than a bool, matching the
        /// other flag fields in these views.
        /// </summary>
        public class StaffInfoView
        {
            /// <summary>
            /// 员工Id
            /// </summary>
            public int StaffId { get; set; }
            /// <summary>
            /// 员工编号
            /// </summary>
            public string StaffSerial { get; set; }
            /// <summary>
            /// 员工姓名
            /// </summary>
            public string StaffName { get; set; }
            /// <summary>
            /// 员工卡号
            /// </summary>
            public string StaffCard { get; set; }
            /// <summary>
            /// 是否系统员工
            /// </summary>
            public int IsSystem { get; set; }

            /// <summary>
            /// 员工显示名称
            /// </summary>
            public string StaffDisplayName
            {
                // Computed on each read and never stored, so it cannot drift from StaffSerial and
                // StaffName; it is still written out by serializers that include read-only
                // properties.
                get
                {
                    // Example: serial "007" and name "Li" give "007[Li]"; a null part is formatted
                    // as an empty string, so a null name gives "007[]".
                    return string.Format("{0}[{1}]", StaffSerial, StaffName);
                }
            }
        }

        #endregion

        #region 茶位费视图
        /// <summary>
        /// One tea-fee rule keyed by business time span and table type, charged as a dish in a
        /// given portion; FeeNum is the number of servings.
        /// </summary>
        public class TeaFeeInfoView
        {
            /// <summary>
            /// 茶位费ID
            /// </summary>
            public int TeaFeeId { get; set; }
            /// <summary>
            /// 组ID
            /// </summary>
            public int TeaFeeGroupId { get; set; }
            /// <summary>
            /// 营业时段Id
            /// </summary>
            public int BusinessTimespanId { get; set; }
            /// <summary>
            /// 台位类别Id
            /// </summary>
            public int TableTypeId { get; set; }
            /// <summary>
            /// 菜品编号
            /// </summary>
            public int DishId { get; set; }
            /// <summary>
            /// 菜品包装Id
            /// </summary>
            public int DishPortionsId { get; set; }
            /// <summary>
            /// 是否默认
            /// </summary>
            public int IsDefault { get; set; }
            /// <summary>
            /// 茶位费类型
            /// </summary>
            public int TeaFeeType { get; set; }
            /// <summary>
            /// 份数
            /// </summary>
            public int FeeNum { get; set; }
        }
        #endregion
        #region 厨房打印归类视图

        /// <summary>
        /// Kitchen print category row; the price and the two IsRequestNum flags let the same row
        /// stand for an add-on that carries its own charge.
        /// </summary>
        public class RequestInfoView
        {
            /// <summary>
            /// 打印归类编号
            /// </summary>
            public int RequestId { get; set; }
            /// <summary>
            /// 编号
            /// </summary>
            public string RequestSerial { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string RequestName { get; set; }
            /// <summary>
            /// 助记码
            /// </summary>
            public string MnemonicCode { get; set; }
            /// <summary>
            /// 价格
            /// </summary>
            public decimal RequestPrice { get; set; }
            /// <summary>
            /// 排序码
            /// </summary>
            public decimal SortIndex { get; set; }
            /// <summary>
            /// 打印归类类型
            /// </summary>
            public int RequestTypeId { get; set; }
            /// <summary>
            /// 是否为加料
            /// </summary>
            public int IsRequestNum { get; set; }
            /// <summary>
            /// 是否附带加料菜品
            /// </summary>
            public int IsRequestNumWithDish { get; set; }
        }

        #endregion
        #region 台位视图
        /// <summary>
        /// Minimal table row: only identifiers and display names are sent, and all pricing comes
        /// through DiningTableTypeId.
        /// </summary>
        public class DiningTableInfoView
        {
            /// <summary>
            /// 台位Id
            /// </summary>
            public int DiningTableId { get; set; }

            /// <summary>
            /// 台位类别Id
            /// </summary>
            public int DiningTableTypeId { get; set; }

            /// <summary>
            /// 台位编码
            /// </summary>
            public string TableSerial { get; set; }

            /// <summary>
            /// 台位名称
            /// </summary>
            public string TableName { get; set; }
        }
        #endregion
        #region 菜品档案视图
        /// <summary>
        /// 菜品档案
        /// </summary>
        public class DishInfoView
        {
            /// <summary>
            /// 编号
            /// </summary>
            public int DishId { get; set; }
            /// <summary>
            /// 菜品类别
            /// </summary>
            public int DishTypeId { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string DishName { get; set; }

            /// <summary>
            /// 套餐类型
            /// </summary>
            public int PackageCategory { get; set; }

            /// <summary>
            /// 特殊特征
            /// </summary>
            public int IsSpecial { get; set; }
            /// <summary>
            /// 助记码
            /// </summary>
            public string DishSerial { get; set; }
            /// <summary>
            /// 拼音
            /// </summary>
            public string DishSpell { get; set; }
            /// <summary>
            /// 菜品属性
            /// </summary>
            public int DishProperty { get; set; }

            /// <summary>
            /// 随机调价
            /// </summary>
            public int IsRandomPrice { get; set; }
            /// <summary>
            /// 称重
            /// </summary>
            public int IsConfirmWeight { get; set; }
            /// <summary>
            /// 菜品图片
            /// </summary>
            public int ImageId { get; set; }
            /// <summary>
            /// 临时菜
            /// </summary>
            public int IsTemporary { get; set; }
            /// <summary>
            /// 计折扣
            /// </summary>
            public int IsRateDiscount { get; set; }
            /// <summary>
            /// 排序码
            /// </summary>
            public decimal SortIndex { get; set; }
            /// <summary>
            /// 允许改数量
            /// </summary>
            public int IsModifyNum { get; set; }
            /// <summary>
            /// 简介
            /// </summary>
            public string DishSummary { get; set; }
            /// <summary>
            /// 简述
            /// </summary>
            public string DishIntroduction { get; set; }

            /// <summary>
            /// 最低消费菜品
            /// </summary>
            public int EnabledMinCharge { get; set; }

            /// <summary>
            /// Int flag with no description in the source; like the other Is* fields here, it is
            /// passed through as an int rather than a bool.
            /// </summary>
            public int IsDetailImgSlider { get; set; }

            /// <summary>
            /// Int flag sent as is; nothing in this class limits its values.
            /// </summary>
            public int IsDetail { get; set; }

            /// <summary>
            /// Label value kept as an int; its scale is not defined here.
            /// </summary>
            public int DishLabelPungencyDegree { get; set; }

            /// <summary>
            /// Label value kept as an int; its scale is not defined here.
            /// </summary>
            public int DishLabelRecommendLevel { get; set; }

            /// <summary>
            /// 状态
            /// </summary>
            public int IsEnable { get; set; }

            /// <summary>
            /// Int flag for this dish, forwarded without conversion.
            /// </summary>
            public int IsServiceFee { get; set; }

            /// <summary>
            /// Int flag for this dish, forwarded without conversion.
            /// </summary>
            public int IsAllowUseCardBalance { get; set; }

            /// <summary>
            /// 允许整单支付(添加)
            /// </summary>
            public int IsTicketPay { get; set; }

        }

        #endregion

        #region 菜品类别视图

        /// <summary>
        /// Dish categories form a tree through ParentId; this class has no cycle check, so tree
        /// integrity depends on the data it is filled from.
        /// </summary>
        public class DishTypeInfoView
        {
            /// <summary>
            /// 菜品类别Id
            /// </summary>
            public int DishTypeId { get; set; }
            /// <summary>
            /// 父菜品类别Id
            /// </summary>
            public int ParentId { get; set; }
            /// <summary>
            /// 菜品类别编号
            /// </summary>
            public string DishTypeSerial { get; set; }
            /// <summary>
            /// 助记码
            /// </summary>
            public string MnemonicCode { get; set; }
            /// <summary>
            /// 菜品类别名称
            /// </summary>
            public string DishTypeName { get; set; }
            /// <summary>
            /// 排序索引码
            /// </summary>
            public decimal SortOrder { get; set; }
        }

        #endregion
        #region 菜品包装视图
        /// <summary>
        /// 菜品包装
        /// </summary>
        public class DishPortionsInfoView
        {
            /// <summary>
            /// 菜品包装Id
            /// </summary>
            public int DishPortionsId { get; set; }

            /// <summary>
            /// 包装名称
            /// </summary>
            public string DishPortionsName { get; set; }

            /// <summary>
            /// 默认包装
            /// </summary>
            public int IsDefaultPortions { get; set; }
        }
        #endregion

        #region 菜品包装映射
        /// <summary>
        /// Links a dish to a portion with its price; the same dish can appear once per portion, and
        /// IsDefault marks the preselected one.
        /// </summary>
        public class DishPortionsMappingInfoView
        {
            /// <summary>
            /// 菜品编号
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 菜品包装Id
            /// </summary>
            public int DishPortionsId { get; set; }

            /// <summary>
            /// 默认包装
            /// </summary>
            public int IsDefault { get; set; }

            /// <summary>
            /// 排序码
            /// </summary>
            public decimal SortIndex { get; set; }

            /// <summary>
            /// 价格
            /// </summary>
            public decimal Price { get; set; }
        }


        #endregion
        #region 退菜理由视图
        /// <summary>
        /// 退菜理由视图
        /// </summary>
        public class ReasonInfoView
        {
            /// <summary>
            /// 理由Id
            /// </summary>
            public int ReasonId { get; set; }
            /// <summary>
            /// 理由类别
            /// </summary>
            public int ReasonType { get; set; }
            /// <summary>
            /// 理由
            /// </summary>
            public string Reason { get; set; }
        }

        #endregion
        #region 部门视图
        /// <summary>
        /// Department archive row kept to id, serial code and name only.
        /// </summary>
        public class BiDepartmentArchivesInfoView
        {
            /// <summary>
            /// 编号
            /// </summary>
            public int DepartmentArchivesId { get; set; }

            /// <summary>
            /// 编码
            /// </summary>
            public string DepartmentSerial { get; set; }

            /// <summary>
            /// 名称
            /// </summary>
            public string DepartmentName { get; set; }
        }
        #endregion

        #region 系统字典表视图
        /// <summary>
        /// 系统字典表
        /// </summary>
        public class DictionaryDataInfoView
        {
            /// <summary>
            /// 字典类型
            /// </summary>
            public int DataType { get; set; }

            /// <summary>
            /// 字典键
            /// </summary>
            public string DataKey { get; set; }

            /// <summary>
            /// 字典值
            /// </summary>
            public string DataValue { get; set; }
        }
        #endregion

        #region 营业时段
        /// <summary>
        /// 营业时段
        /// </summary>
        public class BusinessTimespanInfoView
        {
            /// <summary>
            /// 营业时段编号
            /// </summary>
            public int BusinessTimespanId { get; set; }
            /// <summary>
            /// 编号
            /// </summary>
            public string BusinessTimespanSerial { get; set; }
            /// <summary>
            /// 时段名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 开始时间
            /// </summary>
            public string BeginTime { get; set; }
            /// <summary>
            /// 结束时间
            /// </summary>
            public string EndTime { get; set; }
        }
        #endregion

        #region 节假日视图
        /// <summary>
        /// 节假日维护视图
        /// </summary>
        public class HolidaysSettingInfoView
        {
            /// <summary>
            /// 节假日日期
            /// </summary>
            public DateTime HolidayDate { get; set; }
        }
        #endregion
        #region 台位类别视图
        /// <summary>
        /// 台位类别视图
        /// </summary>
        public class DiningTableTypeInfoView
        {
            /// <summary>
            /// 台位类别Id
            /// </summary>
            public int DiningTableTypeId { get; set; }

            /// <summary>
            /// 台位费用
            /// </summary>
            public decimal TypeFee { get; set; }

            /// <summary>
            /// 台位计费方式
            /// </summary>
            public int TypeFeeCalculateType { get; set; }

            /// <summary>
            /// 菜品价格
            /// </summary>
            public int DishPriceType { get; set; }

            /// <summary>
            /// 计时类型
            /// </summary>
            public int TimeChargeType { get; set; }

            /// <summary>
            /// 分时收费方案Id
            /// </summary>
            public string TimeChargeOfferId { get; set; }

            /// <summary>
            /// 是否启用起画免费时间
            /// </summary>
            public int EnableIgnoreTime { get; set; }

            /// <summary>
            /// 起画免费时间
            /// </summary>
            public decimal IgnoreTimeAmount { get; set; }
        }
        #endregion
        #region 付款方式视图
        /// <summary>
        /// Payment method row; FixedTicketNumber is uint and IsFixedTicket is sbyte, unlike the int
        /// flags elsewhere, so serializers and readers must handle those exact types.
        /// </summary>
        public class PaymentPatternInfoView
        {
            /// <summary>
            /// 付款方式
            /// </summary>
            public int PaymentPatternId { get; set; }

            /// <summary>
            /// 付款方式类别
            /// </summary>
            public int PaymentPatternType { get; set; }
            /// <summary>
            /// 第三方支付类别
            /// </summary>
            public int ThirdPaymentType { get; set; }

            /// <summary>
            /// 名称
            /// </summary>
            public string PaymentPatternName { get; set; }

            /// <summary>
            /// 金额格式
            /// </summary>
            public string Symbol { get; set; }

            /// <summary>
            /// 支付属性
            /// </summary>
            public int PaymentProperty { get; set; }

            /// <summary>
            /// 快捷键
            /// </summary>
            public string ShortcutKey { get; set; }

            /// <summary>
            /// 排序码
            /// </summary>
            public decimal SortIndex { get; set; }

            /// <summary>
            /// 允许找零
            /// </summary>
            public int IsChange { get; set; }

            /// <summary>
            /// 允许开发票
            /// </summary>
            public int IsInvoice { get; set; }

            /// <summary>
            /// 系统内置
            /// </summary>
            public int IsSystem { get; set; }
            /// <summary>
            /// 实收面值
            /// </summary>
            public decimal RealAmount { get; set; }
            /// <summary>
            /// 折抵面值
            /// </summary>
            public decimal DenominationAmount { get; set; }
            /// <summary>
            /// 定额小票指定张数
            /// </summary>
            public uint FixedTicketNumber { get; set; }
            /// <summary>
            /// 是否定额小票
            /// </summary>
            public sbyte IsFixedTicket { get; set; }
        }
        #endregion

        #region 计时收费方案视图
        /// <summary>
        /// Timed-charge scheme header; its detail rows travel next to it in
        /// TimeChargeOfferDTO.Details.
        /// </summary>
        public class TimeChargeOfferInfoView
        {
            /// <summary>
            /// 计时收费方案编号
            /// </summary>
            public int TimeChargeOfferId { get; set; }

            /// <summary>
            /// 方案名称
            /// </summary>
            public string OfferName { get; set; }
            /// <summary>
            /// 计时类型
            /// </summary>
            public int TimeChargeType { get; set; }
            /// <summary>
            /// 单次限额
            /// </summary>
            public decimal LimitMaxAmount { get; set; }

            /// <summary>
            /// 封顶时长
            /// </summary>
            public int LimitMinTime { get; set; }

            /// <summary>
            /// 时间单位
            /// </summary>
            public int TimeMinuteUnit { get; set; }

            /// <summary>
            /// 启用初始时间
            /// </summary>
            public int EnableFirstTime { get; set; }

            /// <summary>
            /// 初始时长
            /// </summary>
            public int FirstTimeMinute { get; set; }

            /// <summary>
            /// 初始计费
            /// </summary>
            public decimal FirstTimeAmount { get; set; }

            /// <summary>
            /// 延长计费方式
            /// </summary>
            public int EnableServiceCharge { get; set; }
            /// <summary>
            /// 服务费计费方式
            /// </summary>
            public string ServiceChargeSetting { get; set; }
            /// <summary>
            /// 包厢/包房包含的辅助币赠送情况
            /// 【参数格式】"2,3":
            /// 包厢/包房包含5个辅币，其中2个普通赠送币可以退，3个套包退
            /// </summary>
            public string PackageSetting { get; set; }
        }
        #endregion

        #region 计时收费方案详细视图
        /// <summary>
        /// One time band of a timed-charge scheme, bounded by full DateTime values and priced per
        /// TimeMinutes at Amount.
        /// </summary>
        public class TimeChargeOfferDetailsInfoView
        {
            /// <summary>
            /// 主键Id
            /// </summary>
            public int TimeChargeOfferDetailsId { get; set; }

            /// <summary>
            /// 开始时间
            /// </summary>
            public DateTime BeginTime { get; set; }

            /// <summary>
            /// 结束时间
            /// </summary>
            public DateTime EndTime { get; set; }

            /// <summary>
            /// 计费时间
            /// </summary>
            public int TimeMinutes { get; set; }

            /// <summary>
            /// 计费金额
            /// </summary>
            public decimal Amount { get; set; }

            /// <summary>
            /// 折扣
            /// </summary>
            public int Discount { get; set; }
        }
        #endregion
        #region 区域视图
        /// <summary>
        /// Floor or area row, used as the key that BmFloorStrategyMapInfoView maps strategies onto.
        /// </summary>
        public class FloorSettingInfoView
        {
            /// <summary>
            /// 区域设置编码
            /// </summary>
            public int FloorSettingId { get; set; }

            /// <summary>
            /// 区域名称
            /// </summary>
            public string FloorName { get; set; }
        }
        #endregion
        #region 区域(楼层)策略视图
        /// <summary>
        /// Maps a floor to a strategy; StrategyType says which kind of strategy StrategyId refers
        /// to, so the same id can mean different rows under different types.
        /// </summary>
        public class BmFloorStrategyMapInfoView
        {
            /// <summary>
            /// 区域楼层编码
            /// </summary>
            public int FloorSettingId { get; set; }

            /// <summary>
            /// 策略类型
            /// </summary>
            public int StrategyType { get; set; }

            /// <summary>
            /// 策略编码
            /// </summary>
            public int StrategyId { get; set; }
        }
        #endregion
        #region 菜品套餐视图
        /// <summary>
        /// 菜品套餐视图
        /// </summary>
        public class DishPackageInfoView
        {
            /// <summary>
            /// 套餐Id
            /// </summary>
            public int PackageDishId { get; set; }
            /// <summary>
            /// 菜品编号
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 套餐编码
            /// </summary>
            public int PackageId { get; set; }

            /// <summary>
            /// 必要性
            /// </summary>
            public int IsMust { get; set; }

            /// <summary>
            /// 替换
            /// </summary>
            public int CanReplace { get; set; }

            /// <summary>
            /// 单品份数
            /// </summary>
            public decimal DishNum { get; set; }

            /// <summary>
            /// 最大加价方案数量
            /// </summary>
            public decimal OrderNum { get; set; }

            /// <summary>
            /// 菜品包装Id
            /// </summary>
            public int DishPortionsId { get; set; }

            /// <summary>
            /// 默认选择
            /// </summary>
            public int IsDefaultSelect { get; set; }

            /// <summary>
            /// 单品价格
            /// </summary>
            public decimal SubDishPrice { get; set; }

            /// <summary>
            /// 套餐分组Id
            /// </summary>
            public int DishPackageGroupId { get; set; }
        }
        #endregion
        #region 菜品套餐替代视图
        /// <summary>
        /// 菜品套餐替代视图
        /// </summary>
        public class DishPackageReplaceInfoView
        {
            /// <summary>
            /// 主键
            /// </summary>
            public int PackageDishReplaceId { get; set; }

            /// <summary>
            /// 套餐Id
            /// </summary>
            public int PackageDishId { get; set; }

            /// <summary>
            /// 套餐编码
            /// </summary>
            public int PackageId { get; set; }

            /// <summary>
            /// 菜品编号
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 单品份数
            /// </summary>
            public decimal DishNum { get; set; }

            /// <summary>
            /// 价格变更
            /// </summary>
            public decimal PriceChanging { get; set; }

            /// <summary>
            /// 菜品包装Id
            /// </summary>
            public int DishPortionsId { get; set; }

            /// <summary>
            /// 排序码
            /// </summary>
            public decimal SortIndex { get; set; }
        }
        #endregion
        #region 套餐分组
        /// <summary>
        /// 套餐分组视图
        /// </summary>
        public class DishPackageGroupInfoView
        {
            /// <summary>
            /// 主键
            /// </summary>
            public int DishPackageGroupId { get; set; }

            /// <summary>
            /// 组名称
            /// </summary>
            public string DishPackageGroupName { get; set; }

            /// <summary>
            /// 份数
            /// </summary>
            public decimal DishNum { get; set; }

            /// <summary>
            /// 组内最小菜品份数
            /// </summary>
            public decimal MinDishCount { get; set; }

            /// <summary>
            /// 套餐Id
            /// </summary>
            public int PackageId { get; set; }

            /// <summary>
            /// 是否启用组内同一份菜限点一份
            /// </summary>
            public decimal OnlyOneForSameDish { get; set; }

            /// <summary>
            /// 排序码
            /// </summary>
            public int SortIndex { get; set; }
        }

        #endregion
        #region 终端视图
        /// <summary>
        /// 终端视图
        /// </summary>
        public class BiTerminalInfoView
        {
            /// <summary>
            /// 终端编码
            /// </summary>
            public int TerminalId { get; set; }

            /// <summary>
            /// 名称
            /// </summary>
            public string TerminalName { get; set; }

            /// <summary>
            /// 唯一编码
            /// </summary>
            public string UniqueCode { get; set; }

            /// <summary>
            /// 加密后单元号
            /// </summary>
            public string EncryptCode { get; set; }

            /// <summary>
            /// 终端类别
            /// </summary>
            public int TerminalType { get; set; }

            /// <summary>
            /// 绑定类型
            /// </summary>
            public int BinderType { get; set; }
        }
        #endregion

        #region 终端绑定
        /// <summary>
        /// Binds a terminal to some other record; BinderType decides what BinderDataId identifies.
        /// </summary>
        public class BiTerminalBinderInfoView
        {
            /// <summary>
            /// 终端
            /// </summary>
            public int TerminalId { get; set; }

            /// <summary>
            /// 绑定类型
            /// </summary>
            public int BinderType { get; set; }

            /// <summary>
            /// 绑定数据Id
            /// </summary>
            public int BinderDataId { get; set; }
        }
        #endregion
        #region 菜品厨显样式视图
        /// <summary>
        /// 菜品厨显样式视图
        /// </summary>
        public class DishCookieMappingInfoView
        {
            /// <summary>
            /// 菜品Id
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 厨显样式Id
            /// </summary>
            public int DishCookieId { get; set; }
        }
        #endregion

        #region 菜品类型厨显样式视图
        /// <summary>
        /// 菜品类型厨显样式视图
        /// </summary>
        public class DishTypeCookieMappingInfoView
        {
            /// <summary>
            /// 菜品类型Id
            /// </summary>
            public int DishTypeId { get; set; }

            /// <summary>
            /// 厨显样式Id
            /// </summary>
            public int DishCookieId { get; set; }
        }
        #endregion

        #region 厨显打印归类类别
        /// <summary>
        /// Kitchen print category type; MustChoiceNum only has meaning together with IsMustChoice,
        /// and this class does not check the two agree.
        /// </summary>
        public class RequestTypeInfoView
        {


            /// <summary>
            /// 打印归类分类编号
            /// </summary>
            public int RequestTypeId { get; set; }

            /// <summary>
            /// 类别名称
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// 允许多选
            /// </summary>
            public int AllowMultipleSelect { get; set; }

            /// <summary>
            /// 必选项
            /// </summary>
            public int IsMustChoice { get; set; }

            /// <summary>
            /// 必选数量
            /// </summary>
            public int MustChoiceNum { get; set; }

            /// <summary>
            /// 排序码
            /// </summary>
            public decimal SortIndex { get; set; }
        }
        #endregion
        #region 菜品关联菜映射视图
        /// <summary>
        /// Links a main dish and portion to a sub dish and portion; all four ids are required to
        /// find the pairing, because one dish can have several portions.
        /// </summary>
        public class DishMultiMappingInfoView
        {
            /// <summary>
            /// 主菜菜品编码
            /// </summary>
            public int MainDishId { get; set; }

            /// <summary>
            /// 主菜菜品包装编码
            /// </summary>
            public int MainDishPortionsId { get; set; }

            /// <summary>
            /// 子菜菜品编码
            /// </summary>
            public int SubDishId { get; set; }

            /// <summary>
            /// 子菜菜品包装Id
            /// </summary>
            public int SubDishPortionsId { get; set; }
        }
        #endregion
        #region 菜品特色包装单位信息视图
        /// <summary>
        /// Special unit for a dish with a minimum order quantity; MinOrderNum is decimal so that
        /// fractional minimums can be stored.
        /// </summary>
        public class BiDishUnitSpecialMapInfoView
        {


            /// <summary>
            /// 菜品编码
            /// </summary>
            public int DishId { get; set; }

            /// <summary>
            /// 特色包装单位编码
            /// </summary>
            public int UnitId { get; set; }

            /// <summary>
            /// 起购数量
            /// </summary>
            public decimal MinOrderNum { get; set; }
        }
        #endregion

        #region 价格方案视图
        /// <summary>
        /// Price scheme header: the date range and the time-of-day strings are separate fields, so
        /// each must be checked on its own to decide whether the scheme applies.
        /// </summary>
        public class BiPriceSchemeInfoView
        {
            /// <summary>
            /// 价格方案Id
            /// </summary>
            public int PriceSchemeId { get; set; }

            /// <summary>
            /// 方案名称
            /// </summary>
            public string SchemeName { get; set; }

            /// <summary>
            /// 生效起始日期
            /// </summary>
            public DateTime ValidBeginDate { get; set; }

            /// <summary>
            /// 生效结束日期
            /// </summary>
            public DateTime ValidEndDate { get; set; }

            /// <summary>
            /// 生效起始时间
            /// </summary>
            public string ValidBeginTime { get; set; }

            /// <summary>
            /// 生效结束时间
            /// </summary>
            public string ValidEndTime { get; set; }

            /// <summary>
            /// 折扣方式
            /// </summary>
            public int DiscountType { get; set; }

            /// <summary>
            /// 审核时间
            /// </summary>
            public DateTime AuditTime { get; set; }

            /// <summary>
            /// 启用节假日
            /// </summary>
            public int IsHolidayEnable { get; set; }
            /// <summary>
            /// 参与折扣
            /// </summary>
            public int IsDiscount { get; set; }
            /// <summary>
            /// 赠送自动生效
            /// </summary>
            public int IsDishAutoUse { get; set; }
            /// <summary>
            /// 节假日优先级
            /// </summary>
            public int HolidayPriority { get; set; }
        }
        #endregion
        #region 带折扣内容的价格方案
        /// <summary>
        /// Bundles a price scheme with its per-category discount rows and its allowed weekdays, so
        /// the tablet gets everything it needs to evaluate the scheme in one object.
        /// </summary>
        public class DiscountPriceSchemeViewModel
        {
            /// <summary>
            /// 价格方案
            /// </summary>
            public BiPriceSchemeInfoView PriceScheme { get; set; }

            /// <summary>
            /// 折扣方案明细
            /// </summary>
            public List<BiPriceSchemeDiscountDetailInfoView> PriceSchemeDiscountDetails { get; set; }

            /// <summary>
            /// 可用周期
            /// </summary>
            public List<BiPriceSchemeWeekInfoView> PriceSchemeWeeks { get; set; }
        }
        #endregion
        #region 价格方案折扣类型明细信息视图
        /// <summary>
        /// 价格方案折扣类型明细信息
        /// </summary>
        public class BiPriceSchemeDiscountDetailInfoView
        {
            /// <summary>
            /// 菜品类别编号
            /// </summary>
            public int DishTypeId { get; set; }

            /// <summary>
            /// 折扣率
            /// </summary>
            public int DiscountRate { get; set; }

            /// <summary>
            /// 优惠方案Id
            /// </summary>
            public int PriceSchemeId { get; set; }
        }

        #endregion
        #region 价格方案可用周期视图
        /// <summary>
        /// 价格方案可用周期
        /// </summary>
        public class BiPriceSchemeWeekInfoView
        {
            /// <summary>
            /// 价格方案Id
            /// </summary>
            public int PriceSchemeId { get; set; }

            /// <summary>
            /// 第几天
            /// </summary>
            public int WeekDay { get; set; }
        }
        #endregion

        #region 菜品图片视图
        /// <summary>
        /// Image row holding up to three path strings; ImageId is the value that
        /// DishInfoView.ImageId refers to.
        /// </summary>
        public class BiImageInfoView
        {
            /// <summary>
            /// 图片编号
            /// </summary>
            public int ImageId { get; set; }

            /// <summary>
            /// 条目Id
            /// </summary>
            public int ItemId { get; set; }


            /// <summary>
            /// 路径1
            /// </summary>
            public string Img1 { get; set; }

            /// <summary>
            /// 路径2
            /// </summary>
            public string Img2 { get; set; }

            /// <summary>
            /// 路径3
            /// </summary>
            public string Img3 { get; set; }
        }
        #endregion

        #region POS打印格式模板主体视图
        /// <summary>
        /// Print format header; its key is a long, and BillTypeNo picks the bill kind the format
        /// serves.
        /// </summary>
        public class PosPrintFormatMasterInfoView
        {
            /// <summary>
            /// 打印格式编码
            /// </summary>
            public long PrintFormatMasterId { get; set; }

            /// <summary>
            /// 单据类型
            /// </summary>
            public int BillTypeNo { get; set; }

            /// <summary>
            /// 格式说明
            /// </summary>
            public string FormatName { get; set; }
        }

        #endregion
    }
}
