/*
 * Chooses a payment account from the cached configuration and wraps its merchant code, AES key and
 * private key in an Alipay or WeChat barcode pay service. Every lookup reads DataCache.Instance
 * lists, and nothing is written back. The restaurant path takes the first setting for the wallet's
 * pattern type, then lets an active per-device or per-floor override replace that setting's
 * default account. The recharge path uses only the setting's recharge account, and the by-account
 * path matches a caller-supplied merchant code and MD5 hash. AliBarCode selects the Alipay service
 * and pattern type 1, and any other value selects the WeChat service and pattern type 0.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Services.BarcodePay;

/// <summary>
///     固码支付服务
/// </summary>
public static class BarcodePayService
{
    /// <summary>
    ///     获取门店对应支付方式支付账户（根据账户配置信息）
    /// </summary>
    /// <param name="deviceId">设备ID</param>
    /// <param name="floorId">门店ID</param>
    /// <param name="barCodeType">支付类型</param>
    public static IPayService GetForRestaurant(OnlinePaymentAccountType barCodeType, long deviceId, long floorId)
    {
        // Only AliBarCode takes this branch; every other enum value goes to the else branch and
        // gets a WeChat service.
        if (barCodeType == OnlinePaymentAccountType.AliBarCode)
        {
            // Only the first matching setting counts, in the cache's list order; further settings
            // with pattern type 1 and a restaurant account are ignored.
            var accountSetting = DataCache.Instance.PaymentAccountSettings
                .Where(f => f.PaymentPatternType == 1 &&
                            f.PosRestaurantAccountId > 0).FirstOrDefault();

            if (accountSetting == null)
            {
                return null;
            }

            // The setting's own restaurant account is the default; if it is not in the cache, the
            // overrides are skipped and the method returns null at the end.
            var payAccount = DataCache.Instance.PaymentAccounts.Find(f =>
                f.PaymentAccountId == accountSetting?.PosRestaurantAccountId);
            if (payAccount != null)
            {
                //设备支付
                if (accountSetting.SettingType == (int)PaySettingType.Device)
                {
                    // An override row must belong to this setting, name this terminal and have
                    // status 1. For example, a Device-type setting where terminal 7 has an active
                    // row pointing to account 12 uses account 12's keys instead of the default.
                    var deviceSetting = DataCache.Instance.PaymentAccountSettingDevices.FirstOrDefault(a =>
                        a.SettingId == accountSetting.SettingId && a.TerminalId == deviceId && a.StatusCode == 1);

                    if (deviceSetting != null)
                    {
                        var payAccount0 =
                            DataCache.Instance.PaymentAccounts.FirstOrDefault(f =>
                                f.PaymentAccountId == deviceSetting.PosRestaurantAccountId);
                        // The service is built from the override account, not from payAccount.
                        return new
                            AliBarcodePayService(payAccount0.JhfMerchantCode, payAccount0.JhfAesKey,
                                payAccount0.JhfPrivateKey);
                    }
                }
                //门店支付
                else if (accountSetting.SettingType == (int)PaySettingType.Floor)
                {
                    // Same rule as the device case, keyed by floor ID instead of terminal ID.
                    var floorSetting0 =
                        DataCache.Instance.PaymentAccountSettingFloors.FirstOrDefault(a =>
                            a.SettingId == accountSetting.SettingId && a.FloorId == floorId && a.StatusCode == 1);

                    if (floorSetting0 != null)
                    {
                        var payAccount0 =
                            DataCache.Instance.PaymentAccounts.FirstOrDefault(f =>
                                f.PaymentAccountId == floorSetting0.PosRestaurantAccountId);
                        return new AliBarcodePayService(payAccount0.JhfMerchantCode, payAccount0.JhfAesKey,
                            payAccount0.JhfPrivateKey);
                    }
                }

                // Reached when the setting type is neither device nor floor, or when no active
                // override row matches, so the setting's default restaurant account is used.
                return new AliBarcodePayService(payAccount.JhfMerchantCode, payAccount.JhfAesKey,
                    payAccount.JhfPrivateKey);
            }
        }
        else
        {
            // Pattern type 0 is the counterpart of type 1 above; the steps mirror the Alipay
            // branch and differ only in the pattern type and the service created.
            var accountSetting = DataCache.Instance.PaymentAccountSettings
                .Where(f => f.PaymentPatternType == 0 &&
                            f.PosRestaurantAccountId > 0)?.FirstOrDefault();
            if (accountSetting == null)
            {
                return null;
            }

            var payAccount = DataCache.Instance.PaymentAccounts.Find(f =>
                f.PaymentAccountId == accountSetting?.PosRestaurantAccountId);
            if (payAccount != null)
            {
                //设备支付
                if (accountSetting.SettingType == (int)PaySettingType.Device)
                {
                    var deviceSetting = DataCache.Instance.PaymentAccountSettingDevices.Find(a =>
                        a.SettingId == accountSetting.SettingId && a.TerminalId == deviceId && a.StatusCode == 1);

                    if (deviceSetting != null)
                    {
                        var payAccount0 =
                            DataCache.Instance.PaymentAccounts.FirstOrDefault(f =>
                                f.PaymentAccountId == deviceSetting.PosRestaurantAccountId);
                        return new WXBarcodePayService(payAccount0.JhfMerchantCode, payAccount0.JhfAesKey,
                            payAccount0.JhfPrivateKey);
                    }
                }
                //门店支付
                else if (accountSetting.SettingType == (int)PaySettingType.Floor)
                {
                    var floorSetting0 =
                        DataCache.Instance.PaymentAccountSettingFloors.Find(a =>
                            a.SettingId == accountSetting.SettingId && a.FloorId == floorId && a.StatusCode == 1);

                    if (floorSetting0 != null)
                    {
                        var payAccount0 =
                            DataCache.Instance.PaymentAccounts.FirstOrDefault(f =>
                                f.PaymentAccountId == floorSetting0.PosRestaurantAccountId);
                        return new WXBarcodePayService(payAccount0.JhfMerchantCode, payAccount0.JhfAesKey,
                            payAccount0.JhfPrivateKey);
                    }
                }

                return new WXBarcodePayService(payAccount.JhfMerchantCode, payAccount.JhfAesKey,
                    payAccount.JhfPrivateKey);
            }
        }

        // Only reached when the chosen setting's default account is not in the cache.
        return null;
    }

    /// <summary>
    ///     根据账户获取支付方式支付账户
    /// </summary>
    /// <param name="barCodeType">扫码类型</param>
    /// <param name="jhfMerchantCode">聚合商家号</param>
    /// <param name="jhfMerchantCodeMd5">聚合密钥md5</param>
    /// <returns></returns>
    /// <exception cref="MessageException"></exception>
    public static IPayService GetByPayAccount(OnlinePaymentAccountType barCodeType, string jhfMerchantCode,
        string jhfMerchantCodeMd5)
    {
        // An account matches only if its merchant code equals the argument and the MD5 of merchant
        // code, AES key and private key, concatenated in that order, equals the supplied hash. The
        // comparison uses string.Equals, so it is ordinal and case-sensitive.
        var payAccount = DataCache.Instance.PaymentAccounts.FirstOrDefault(f =>
            f.JhfMerchantCode == jhfMerchantCode &&
            jhfMerchantCodeMd5.Equals(
                SecurityUtil.ConvertToMD5(f.JhfMerchantCode + f.JhfAesKey + f.JhfPrivateKey)));
        if (payAccount == null)
        {
            // Unlike the other two lookups, a missing account raises MessageException instead of
            // returning null.
            throw new MessageException("找不到支付账号信息");
        }

        // The account carries no wallet type of its own; the caller's barcode type alone picks the
        // service.
        if (barCodeType == OnlinePaymentAccountType.AliBarCode)
        {
            return new AliBarcodePayService(payAccount.JhfMerchantCode, payAccount.JhfAesKey,
                payAccount.JhfPrivateKey);
        }

        return new WXBarcodePayService(payAccount.JhfMerchantCode, payAccount.JhfAesKey,
            payAccount.JhfPrivateKey);
    }

    /// <summary>
    ///     获取会员充值对应支付方式支付账户（根据账户配置信息）
    /// </summary>
    /// <param name="barCodeType"></param>
    public static IPayService GetForRecharge(OnlinePaymentAccountType barCodeType)
    {
        if (barCodeType == OnlinePaymentAccountType.AliBarCode)
        {
            // Recharge reads PosRechargeAccountId and has no device or floor overrides.
            var accountSetting = DataCache.Instance.PaymentAccountSettings
                .Where(f => f.PaymentPatternType == 1 &&
                            f.PosRechargeAccountId > 0).FirstOrDefault();

            // If no setting matched, accountSetting?.PosRechargeAccountId is null and no account
            // ID equals it. Find then returns null and the method returns null below, so one check
            // covers both a missing setting and a missing account.
            var payAccount = DataCache.Instance.PaymentAccounts.Find(f =>
                f.PaymentAccountId == accountSetting?.PosRechargeAccountId);
            if (payAccount == null)
            {
                return null;
            }

            return new AliBarcodePayService(payAccount.JhfMerchantCode, payAccount.JhfAesKey, payAccount.JhfPrivateKey);
        }
        else
        {
            // Mirrors the Alipay branch with pattern type 0 and the WeChat service.
            var accountSetting = DataCache.Instance.PaymentAccountSettings
                .Where(f => f.PaymentPatternType == 0 &&
                            f.PosRechargeAccountId > 0).FirstOrDefault();

            var payAccount = DataCache.Instance.PaymentAccounts.Find(f =>
                f.PaymentAccountId == accountSetting?.PosRechargeAccountId);
            if (payAccount == null)
            {
                return null;
            }

            return new WXBarcodePayService(payAccount.JhfMerchantCode, payAccount.JhfAesKey,
                payAccount.JhfPrivateKey);
        }
    }
}
