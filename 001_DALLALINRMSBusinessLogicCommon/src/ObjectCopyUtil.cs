/*
 * Object copying and comparison helpers built on Mapster and CompareNetObjects. The static
 * constructor sets Mapster's global name matching and registers a self-to-self PromoBaseVModel
 * mapping that includes each listed promo and coupon subtype, so copying through a base-typed
 * reference keeps the derived type and its fields. It also creates one shared comparer that skips
 * properties marked with CompareIgnoreAttribute. Clone and copy methods swallow mapping exceptions
 * and return null, so a null result can mean null input or a failed copy.
 */
using Mapster;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon;

public static class ObjectCopyUtil
{
    /// <summary>
    /// One CompareLogic instance is shared by every AreEqual call.
    /// </summary>
    static KellermanSoftware.CompareNetObjects.CompareLogic comparer;

    static ObjectCopyUtil()
    {
        TypeAdapterConfig.GlobalSettings.Default.NameMatchingStrategy(NameMatchingStrategy.Flexible);
        TypeAdapterConfig.GlobalSettings.Default.NameMatchingStrategy(NameMatchingStrategy.IgnoreCase);

        // Compiles the mappings registered in the global settings at this point.
        TypeAdapterConfig.GlobalSettings.Compile();

        // Each Include maps a subtype to itself when the runtime object is that subtype; a promo
        // type left out of this list is copied only as the declared type.
        TypeAdapterConfig<PromoBaseVModel, PromoBaseVModel>
        .NewConfig()
        .Include<PromoManualSingleReduceVModel, PromoManualSingleReduceVModel>()              //单品立减
        .Include<PromoManualSingleDiscountVModel, PromoManualSingleDiscountVModel>()          //单品折扣
        .Include<PromoManualOrderDiscountVModel, PromoManualOrderDiscountVModel>()            //整单折扣
        .Include<PromoManualOrderReduceVModel, PromoManualOrderReduceVModel>()                //整单立减
        .Include<PromoActivitySpecialVModel, PromoActivitySpecialVModel>()                    //活动-特殊算法
        .Include<PromoActivityOrderDiscountVModel, PromoActivityOrderDiscountVModel>()        //活动-整单折扣
        .Include<PromoActivityMemberPriceVModel, PromoActivityMemberPriceVModel>()            //活动-会员价
        .Include<PromoActivityMemberDayVModel, PromoActivityMemberDayVModel>()                //活动-会员日
        .Include<PromoActivityItemDiscountVModel, PromoActivityItemDiscountVModel>()          //活动-单品折扣
        .Include<PromoActivityCategoryDiscountVModel, PromoActivityCategoryDiscountVModel>()  //活动-菜品分类折扣
        .Include<PromoActivityFullReduceVModel, PromoActivityFullReduceVModel>()              //活动-满减
        .Include<PromoManualItemFreeVModel, PromoManualItemFreeVModel>()                      //单品免点
        .Include<PromoManualFreeOrderVModel, PromoManualFreeOrderVModel>()                    //整单免点
        .Include<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.DiscountCouponVModel, DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.DiscountCouponVModel>()             //优惠券-折扣券
        .Include<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.GoodsCouponVModel, DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.GoodsCouponVModel>()                 //优惠券-赠菜券
        .Include<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.WhichNumDiscountCouponVModel, DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.WhichNumDiscountCouponVModel>()       //优惠券-第N件折扣
        .Include<DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.VoucherCouponVModel, DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon.VoucherCouponVModel>()               //优惠券-代金券
        .Include<PromoManualRoundoffVModel, PromoManualRoundoffVModel>()                      //逾角
        .Include<PromoAutoRoundoffVModel, PromoAutoRoundoffVModel>()                          //自动逾角
        .Include<ElemeTakeoutPromoVModel, ElemeTakeoutPromoVModel>()                          //饿了么折扣金额
        .Include<MeituanTakeoutPromoVModel, MeituanTakeoutPromoVModel>();                     //美团折扣金额;

        comparer = new KellermanSoftware.CompareNetObjects.CompareLogic();
        // Properties marked with CompareIgnoreAttribute are skipped by AreEqual.
        comparer.Config.AttributesToIgnore.Add(typeof(CompareIgnoreAttribute));
    }


    /// <summary>
    /// 深拷贝（同 DeepCloneByEmit）
    /// </summary>
    public static T DeepClone<T>(this T obj) where T : class => DeepCloneByEmit(obj);

    public static T DeepCloneByEmit<T>(this T obj) where T : class
    {
        if (obj == null) return null;
        try
        {
            // Mapster builds a new T and copies members into it; any mapping exception below
            // yields null instead of propagating.
            return obj.Adapt<T>();
        }
        catch (System.Exception f)
        { 
            return null;
        }
    }

    /// <summary>
    /// 深拷贝，cloned 记录已拷贝过的对象（原对象 -> 拷贝）：同一对象再次拷贝时直接返回先前的拷贝；为 null 时同 DeepCloneByEmit(obj)
    /// </summary>
    public static T DeepCloneByEmit<T>(this T obj, IDictionary<object, object> cloned) where T : class
    {
        if (obj == null) return null;
        if (cloned == null) return DeepCloneByEmit(obj);
        // Lookup uses the dictionary's own key comparer, so with the default comparer an object
        // that overrides Equals may match a different but equal object. An entry that is not a T
        // is ignored and replaced below.
        if (cloned.TryGetValue(obj, out object existing) && existing is T copy)
        {
            return copy;
        }
        T result = DeepCloneByEmit(obj);
        // Failed copies are not recorded, so a later call with the same object tries again.
        if (result != null)
        {
            cloned[obj] = result;
        }
        return result;
    }

    public static TResult CopyFrom<TSource, TResult>(this TSource source)
        where TResult : class, new()
    {
        if (source is null) return default(TResult);
        // Both generic arguments must be given explicitly, because TResult cannot be inferred from
        // the source.
        var info = new TResult();
        return CopyFrom(source, info);
    }

    public static TResult CopyFrom<TSource, TResult>(this TSource source, TResult result)
        where TResult : class
    {
        try
        {
            if (result is null) return default(TResult);
            // Maps onto the existing instance, overwriting members matched by Mapster's name
            // rules; any exception makes the method return null, discarding the partly filled
            // target.
            return source.Adapt(result);
        }
        catch (System.Exception f)
        {
            return default;
        }

    }

    public static TResult TranslateTo<TSource, TResult>(this TSource source)
        where TResult : class, new()
    {
        if (source is null) return default(TResult);
        // Same steps as the one-argument CopyFrom, under a different name.
        var info = new TResult();
        return CopyFrom(source, info);
    }

    public static bool AreEqual(object obj1, object obj2)
    {
        // True when no differences are found, with CompareIgnoreAttribute properties left out.
        return comparer.Compare(obj1, obj2).AreEqual;
    }
}
