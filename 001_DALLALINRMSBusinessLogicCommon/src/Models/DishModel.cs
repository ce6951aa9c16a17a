using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;

namespace DALLALIN.RMS.BusinessLogicCommon.Models;

/// <summary>
/// 菜品基础信息（点菜取价使用）
/// </summary>
public class DishModel
{
    public long DishId { get; set; }

    public string DishName { get; set; }

    public string DishSerial { get; set; }

    public string DishAlias { get; set; }

    public long DishTypeId { get; set; }

    /// <summary>
    /// 排序（可为小数，插在两项之间）
    /// </summary>
    public decimal SortIndex { get; set; }

    /// <summary>
    /// 菜品属性（套餐类型）
    /// </summary>
    public DishPropertyType DishProperty { get; set; }

    /// <summary>
    /// 是否套餐
    /// </summary>
    public bool IsPackageDish { get; set; }

    /// <summary>
    /// 套餐子菜分类，大于0为套餐子菜
    /// </summary>
    public int PackageCategory { get; set; }

    /// <summary>
    /// 是否全部售卖渠道 0-否 1-是
    /// </summary>
    public int IsAllSaleChannels { get; set; }

    /// <summary>
    /// 售卖渠道（ChannelType 值，逗号分隔）
    /// </summary>
    public string SaleChannels { get; set; }

    public int IsTemporary { get; set; }

    public int IsConfirmWeight { get; set; }

    public int IsRateDiscount { get; set; }

    public int IsManualDiscount { get; set; }

    public int IsCurrentPrice { get; set; }

    public int IsMultiSpec { get; set; }

    public int IsEatMore { get; set; }

    public int EatMoreType { get; set; }

    public decimal TaxRate { get; set; }

    public long UnitId { get; set; }

    public string UnitName { get; set; }

    /// <summary>
    /// 是否双单位 0-否 1-是
    /// </summary>
    public int IsDoubleUnit { get; set; }

    public long OrderUnitId { get; set; }

    public string OrderUnitName { get; set; }

    /// <summary>
    /// 点单单位与计价单位的换算率
    /// </summary>
    public int UnitWeightRate { get; set; }

    public long IncomeSubjectId { get; set; }

    public string IncomeSubjectName { get; set; }

    public long DepartmentId { get; set; }

    public string DepartmentName { get; set; }

    public string ThumbnailImageUrl { get; set; }

    /// <summary>
    /// 是否加料菜品 0-否 1-是
    /// </summary>
    public int IsFeedingDish { get; set; }

    /// <summary>
    /// 起售份数
    /// </summary>
    public decimal SaleMinCount { get; set; }

    /// <summary>
    /// 累加份数
    /// </summary>
    public decimal SaleAddCount { get; set; }

    /// <summary>
    /// 菜品别名
    /// </summary>
    public string DishName2 { get; set; }

    /// <summary>
    /// 拼音缩写
    /// </summary>
    public string DishSpell { get; set; }

    /// <summary>
    /// 菜品介绍
    /// </summary>
    public string DishSummary { get; set; }

    /// <summary>
    /// 是否特色推荐
    /// </summary>
    public int IsSpecial { get; set; }

    /// <summary>
    /// 是否时价菜
    /// </summary>
    public int IsRandomPrice { get; set; }

    /// <summary>
    /// 成交提成类型 0：无提成 1：固定金额
    /// </summary>
    public int PushMoneyType { get; set; }

    /// <summary>
    /// 成交提成金额
    /// </summary>
    public decimal PushMoney { get; set; }

    /// <summary>
    /// 对应图库中的图片ID
    /// </summary>
    public int ImageId { get; set; }

    /// <summary>
    /// 该菜是否下发PAD
    /// </summary>
    public int IsSyncPad { get; set; }

    /// <summary>
    /// 该菜是否下发短信点菜宝
    /// </summary>
    public int IsSyncDCB { get; set; }

    /// <summary>
    /// 是否单品
    /// </summary>
    public int IsSingleOrder { get; set; }

    /// <summary>
    /// 是否修改数量
    /// </summary>
    public int IsModifyNum { get; set; }

    /// <summary>
    /// 是否启用
    /// </summary>
    public int IsEnable { get; set; }

    /// <summary>
    /// 是否收服务费
    /// </summary>
    public int IsServiceFee { get; set; }

    /// <summary>
    /// 是否允许积分
    /// </summary>
    public int AllowScore { get; set; }

    /// <summary>
    /// 是否启用最低消费 0：不启用，1：启用
    /// </summary>
    public int EnabledMinCharge { get; set; }

    /// <summary>
    /// 是否参与消费券抵扣 0不参与 1参与
    /// </summary>
    public int IsTicketPay { get; set; }

    /// <summary>
    /// 菜品餐盒费
    /// </summary>
    public decimal DishBoxPrice { get; set; }

    /// <summary>
    /// 菜品扩展配置
    /// </summary>
    public DishConfigVModel Config { get; set; } = new DishConfigVModel();

    /// <summary>
    /// 浅拷贝（Config 与原对象共用）
    /// </summary>
    public DishModel Clone()
    {
        return (DishModel)MemberwiseClone();
    }
}

/// <summary>
/// 菜品分类
/// </summary>
public class DishTypeModel
{
    public long DishTypeId { get; set; }

    public string DishTypeName { get; set; }

    /// <summary>
    /// 大类Id
    /// </summary>
    public long ParentId { get; set; }

    /// <summary>
    /// 大类名称
    /// </summary>
    public string BigDishTypeName { get; set; }

    /// <summary>
    /// 菜式编码
    /// </summary>
    public string DishTypeSerial { get; set; }

    /// <summary>
    /// 是否打印
    /// </summary>
    public int EnabledPrintTag { get; set; }

    /// <summary>
    /// 助记码
    /// </summary>
    public string MnemonicCode { get; set; }

    public DishTypeModel Clone()
    {
        return (DishTypeModel)MemberwiseClone();
    }
}

/// <summary>
/// 菜品及其分类、规格
/// </summary>
public class DishViewModel
{
    public DishModel Dish { get; set; }

    public DishTypeModel DishType { get; set; }

    /// <summary>
    /// 规格
    /// </summary>
    public List<DishSpecViewModel> Specs { get; set; } = new List<DishSpecViewModel>();

    /// <summary>
    /// 份量（单位）
    /// </summary>
    public List<DishPortionsMappingViewModel> Portions { get; set; } = new List<DishPortionsMappingViewModel>();

    /// <summary>
    /// 取价的餐台价格类型
    /// </summary>
    public TableTypeDishPriceType DishFetchPriceType { get; set; } = TableTypeDishPriceType.Price;

    /// <summary>
    /// 菜品沽清信息，没有沽清时为 null
    /// </summary>
    public SaleOutVModel SaleOutInfo { get; set; }

    /// <summary>
    /// 不套用价格方案时的取价信息：每个份量按自身的价格（Price/Price1/Price2）、会员价（VipPrice/VipPrice1/VipPrice2）
    /// 和折扣生成一个份量价格，当前价按 DishFetchPriceType 取对应的一档；特价与原价相同
    /// </summary>
    public DishPriceModel ToDishPriceModel()
    {
        var model = new DishPriceModel
        {
            Dish = Dish,
            DishType = DishType,
            DishFetchPriceType = DishFetchPriceType,
            Units = new List<DishUnitModel>()
        };
        if (Portions == null)
        {
            return model;
        }
        foreach (var portion in Portions)
        {
            var unit = new DishUnitModel
            {
                PortionsId = portion.PortionsId,
                PortionsName = portion.PortionsName,
                PortionsSerial = portion.PortionsSerial,
                IsDefault = portion.IsDefault,
                SortIndex = portion.SortIndex,
                PriceType = OrderDishPriceType.Normal,
                NormalPrice = CreateUnitPrice(portion.Price, portion.Price1, portion.Price2),
                SpecialPrice = CreateUnitPrice(portion.Price, portion.Price1, portion.Price2),
                MemberPrice = CreateUnitPrice(portion.VipPrice, portion.VipPrice1, portion.VipPrice2),
                Discount = portion.Discount,
                DiscountType = portion.DiscountType,
                MemberDiscount = portion.MemberDiscount
            };
            if (Dish != null && Dish.IsRateDiscount == 0)
            {
                unit.DiscountType = OrderDishDiscountType.System;
                unit.Discount = 100;
                unit.MemberDiscount = 100;
            }
            model.Units.Add(unit);
        }
        return model;
    }

    private UnitPriceModel CreateUnitPrice(decimal price0, decimal price1, decimal price2)
    {
        var price = new UnitPriceModel { Price0 = price0, RoomPrice1 = price1, RoomPrice2 = price2 };
        switch (DishFetchPriceType)
        {
            case TableTypeDishPriceType.Price1:
                price.CurrentPrice = price1;
                break;
            case TableTypeDishPriceType.Price2:
                price.CurrentPrice = price2;
                break;
            default:
                price.CurrentPrice = price0;
                break;
        }
        return price;
    }
}

/// <summary>
/// 菜品份量
/// </summary>
public class DishPortionsMappingViewModel
{
    public int PortionsId { get; set; }

    public string PortionsName { get; set; }

    public string PortionsSerial { get; set; }

    public bool IsDefault { get; set; }

    public decimal SortIndex { get; set; }

    /// <summary>
    /// 价格（当前价）
    /// </summary>
    public decimal Price { get; set; }

    /// <summary>
    /// 原始价格（份量设置的价格）
    /// </summary>
    public decimal Price0 { get; set; }

    /// <summary>
    /// 包房价1
    /// </summary>
    public decimal Price1 { get; set; }

    /// <summary>
    /// 包房价2
    /// </summary>
    public decimal Price2 { get; set; }

    /// <summary>
    /// 会员价
    /// </summary>
    public decimal VipPrice { get; set; }

    /// <summary>
    /// 会员包房价1
    /// </summary>
    public decimal VipPrice1 { get; set; }

    /// <summary>
    /// 会员包房价2
    /// </summary>
    public decimal VipPrice2 { get; set; }

    /// <summary>
    /// 折扣（百分比，100 为不打折）
    /// </summary>
    public decimal Discount { get; set; } = 100;

    public OrderDishDiscountType DiscountType { get; set; }

    /// <summary>
    /// 会员折扣（百分比，100 为不打折）
    /// </summary>
    public decimal MemberDiscount { get; set; } = 100;

    public DishPortionsMappingViewModel Clone()
    {
        return (DishPortionsMappingViewModel)MemberwiseClone();
    }
}

/// <summary>
/// 会员卡（取会员价、会员折扣使用）
/// </summary>
public class MemberCardModel
{
    /// <summary>
    /// 会员优惠方式 1-会员折扣 2-会员价
    /// </summary>
    public int CouponType { get; set; }

    /// <summary>
    /// 会员类型（位标志）
    /// </summary>
    public int MemberType { get; set; }

    /// <summary>
    /// 卡等级Id
    /// </summary>
    public int CardLevelId { get; set; }
}
