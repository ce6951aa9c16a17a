using KellermanSoftware.CompareNetObjects;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;

/// <summary>
/// 优惠相关详情对象
/// </summary>
public class PromoExtraInfoVModel
{
    /// <summary>
    /// Cache for the decoded PromoInfo. It is never reset, so setting PromoInfo after the first
    /// read does not change PromoInfoVm.
    /// </summary>
    private PromoBaseVModel _promoInfoVm;

    /// <summary>
    /// 关联优惠批量来单Id
    /// </summary>
    public long WctOrderId { get; set; }

    /// <summary>
    /// 是否强行按照手动来过折扣（取餐码强制优惠）
    /// </summary>
    public bool ForceManualPromo { get; set; }

    /// <summary>
    /// 快团团券Id
    /// </summary>
    public string CouponTradeNo { get; set; }

    /// <summary>
    /// 已使用优惠券张数
    /// </summary>
    public int RealUsedCouponNum { get; set; }

    /// <summary>
    /// 扣减菜品
    /// </summary>
    public List<ItemPromoVModel> PromoItems { get; set; }

    /// <summary>
    /// 优惠组Id
    /// </summary>
    public long CouponGroupId { get; set; }

    /// <summary>
    /// 优惠原始值
    /// </summary>
    public string OriginValue { get; set; } = string.Empty;

    /// <summary>
    /// 优惠信息
    /// </summary>
    public string PromoInfo { get; set; }

    /// <summary>
    /// 优惠信息model(内存缓存，避免重复Base64解码反序列化)
    /// </summary>
    [CompareIgnore] // 参与比较时需要忽略
    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [MessagePack.IgnoreMember]
    public PromoBaseVModel PromoInfoVm
    {
        // Decoding runs Base64, then decompression, then MessagePack, once per instance. Blank
        // PromoInfo gives null without caching. Malformed Base64 throws FormatException on every
        // read.
        get
        {
            if (string.IsNullOrWhiteSpace(PromoInfo))
            {
                return null;
            }
            return _promoInfoVm ??= Convert.FromBase64String(PromoInfo).UnGzip().MessagePackDeserialize<PromoBaseVModel>();
        }
    }
}
