/*
 * Reads configuration values from dictionary data and returns them with defaults. Three
 * ConfigKeyValueCollect subclasses each tie a dictionary data type to a key list through DataType
 * and SetListKey. Two of them store debug, info and warn log flags together under one key as a
 * "1|0|1"-style string. ROMConfig's static properties each look up one key in
 * DictionaryDataBiz.Instance.FindDictionaryList for a data type, sometimes restricted to the
 * current shop's org, and turn a missing or blank value into a fixed default. Three description
 * properties keep their first resolved text in static fields, and MagcardMaskNumber alone queries
 * the database with SQL.
 */
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using Evt.Framework.DataAccess;
using System.Runtime.Caching;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using System.Transactions;
using static DALLALIN.RMS.DTO.DictionaryDataKeys;

namespace DALLALIN.RMS.Business
{
	/// <summary>
	/// Ties the inherited key/value collection to the DCBSetting data type and the DCBSettingKeys
	/// list; values are read and written through the inherited string indexer.
	/// </summary>
	public class DCBSettingKeyValueCollect : ConfigKeyValueCollect
	{
		public override DictionaryDataTypeEnums DataType
		{
			get
			{
				return DictionaryDataTypeEnums.DCBSetting;
			}
		}
		protected override void SetListKey()
		{
			this.listKey.AddRange(new DCBSettingKeys().Keys);
		}

		/// <summary>
		/// Returns (debug, info, warn) parsed from the '|'-separated DCBLogLevel value: segment 0
		/// is debug, 1 is info and 2 is warn, and any segment that is absent leaves its flag true.
		/// For example, "1|0" yields (true, false, true).
		/// </summary>
		public Tuple<bool,bool,bool> GetLogLevel()
		{
			var logLevel = this["DCBLogLevel"];
			var logLevels = logLevel.Split(new char[] { '|' });
			var enabledDebug = true;
			var enabledInfo = true;
			var enabledWarn = true;
			if (logLevels.Length > 0)
			{
				// A segment enables its level only when it converts to 1; TryConvertUtil.ToInt
				// gets 1 as its fallback, so "0" and "2" disable while the fallback result
				// enables.
				enabledDebug = TryConvertUtil.ToInt(logLevels[0], 1) == 1 ? true : false;
			}
			if (logLevels.Length > 1)
			{
				enabledInfo = TryConvertUtil.ToInt(logLevels[1], 1) == 1 ? true : false;
			}
			if (logLevels.Length > 2)
			{
				enabledWarn = TryConvertUtil.ToInt(logLevels[2], 1) == 1 ? true : false;
			}
			// When nothing is stored, the computed flags are written back in the same format so
			// that the key holds an explicit value afterwards.
			if (string.IsNullOrWhiteSpace(logLevel))
			{
				this["DCBLogLevel"] = string.Format("{0}|{1}|{2}", enabledDebug ? "1" : "0", enabledInfo ? "1" : "0", enabledWarn ? "1" : "0");
			}
			return new Tuple<bool, bool, bool>(enabledDebug, enabledInfo, enabledWarn);
		}

		/// <summary>
		/// Writes the same format that GetLogLevel parses; for example, (true, false, true) is
		/// stored as "1|0|1" under DCBLogLevel.
		/// </summary>
		public void SetLogLevel(bool enabledDebug,bool enabledInfo,bool enabledWarn)
		{
			var key = "DCBLogLevel";
			this[key] = string.Format("{0}|{1}|{2}", enabledDebug ? "1" : "0", enabledInfo ? "1" : "0", enabledWarn ? "1" : "0");
		}
	}

	/// <summary>
	/// Same pattern as DCBSettingKeyValueCollect, bound to the PrintCenterSetting data type and the
	/// PrintCenterSettingKeys list.
	/// </summary>
	public class PringCenterSettingKeyValueCollect : ConfigKeyValueCollect
	{
		public override DictionaryDataTypeEnums DataType
		{
			get
			{
				return DictionaryDataTypeEnums.PrintCenterSetting;
			}
		}
		protected override void SetListKey()
		{
			this.listKey.AddRange(new PrintCenterSettingKeys().Keys);
    }

    /// <summary>
    /// Same parsing as the DCB version but on PrintCenterLogLevel; a value of "0" yields (false,
    /// true, true) because the missing segments stay enabled.
    /// </summary>
    public Tuple<bool, bool, bool> GetLogLevel()
    {
      var logLevel = this["PrintCenterLogLevel"];
      var logLevels = logLevel.Split(new char[] { '|' });
      var enabledDebug = true;
      var enabledInfo = true;
      var enabledWarn = true;
      if (logLevels.Length > 0)
      {
        enabledDebug = TryConvertUtil.ToInt(logLevels[0], 1) == 1 ? true : false;
      }
      if (logLevels.Length > 1)
      {
        enabledInfo = TryConvertUtil.ToInt(logLevels[1], 1) == 1 ? true : false;
      }
      if (logLevels.Length > 2)
      {
        enabledWarn = TryConvertUtil.ToInt(logLevels[2], 1) == 1 ? true : false;
      }
      // A blank stored value is replaced by the computed flags, so later reads see all three
      // segments.
      if (string.IsNullOrWhiteSpace(logLevel))
      {
        this["PrintCenterLogLevel"] = string.Format("{0}|{1}|{2}", enabledDebug ? "1" : "0", enabledInfo ? "1" : "0", enabledWarn ? "1" : "0");
      }
      return new Tuple<bool, bool, bool>(enabledDebug, enabledInfo, enabledWarn);
    }

    /// <summary>
    /// Stores the flags as three '|'-separated "1"/"0" digits in debug, info, warn order, which
    /// GetLogLevel reads back by position.
    /// </summary>
    public void SetLogLevel(bool enabledDebug, bool enabledInfo, bool enabledWarn)
    {
      var key = "PrintCenterLogLevel";
      this[key] = string.Format("{0}|{1}|{2}", enabledDebug ? "1" : "0", enabledInfo ? "1" : "0", enabledWarn ? "1" : "0");
    }
  }
  
	/// <summary>
	/// 退单配置
	/// </summary>
	public class ReasonInputRequestKeyValueCollect : ConfigKeyValueCollect
	{
		/// <summary>
		/// Shares the OrderDish data type with the description lookups in ROMConfig, but loads only
		/// the ReasonInputRequestKeys list.
		/// </summary>
		public override DictionaryDataTypeEnums DataType
		{
			get
			{
				return DictionaryDataTypeEnums.OrderDish;
			}
		}
		protected override void SetListKey()
		{
			this.listKey.AddRange(new ReasonInputRequestKeys().Keys);
    }
	}

	/// <summary>
	/// 收银系统配置
	/// </summary>
	public class ROMConfig
	{
    /// <summary>
    /// Static caches for three description properties; an empty or null value counts as not cached
    /// because the getters test with IsNullOrWhiteSpace.
    /// </summary>
    private static string _waitCallUpDescption = string.Empty;
    private static string _returnDishDescption = string.Empty;
    /// <summary>
    /// Starts as null rather than empty, which the IsNullOrWhiteSpace check treats the same way.
    /// </summary>
    private static string _takeCalledDescption;

    /// <summary>
    /// 启用拉卡拉被扫支付
    /// </summary>
    public static bool IsEnabledLakaScanCodePay
    {
      get
      {
        var IsLakalamPosKey = "IsLakalaMPosPay";
        // Takes the first Config1001 entry whose key matches, from any org, since no CreatedOrg
        // filter is applied here.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == IsLakalamPosKey);
        if (dicInfo == null)
        {
          return false;
        }
        // Accepts "1" or "true" in any letter case; every other value, blank included, returns
        // false.
        return dicInfo.DataValue == "1" || dicInfo.DataValue.ToLower() == "true";
      }
    }

    /// <summary>
    /// 允许储值支付
    /// </summary>
    public static bool AllowUseStoredPay
    {
      get
      {
        var AllowUseStoredPayKey = "AllowUseStoredPay";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == AllowUseStoredPayKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        return dicInfo.DataValue == "1" || dicInfo.DataValue.ToLower() == "true";
      }
    }

    /// <summary>
    /// 会员卡屏蔽号码
    /// </summary>
    public static string MagcardMaskNumber
    {
      get
      {
        var key = "MagcardMaskNumber";
        // Reads the first data_value of an active (status_code=1) row of data type 1004 directly
        // from the database instead of from the dictionary list the other properties use; the
        // scalar is converted to a string with TryConvertUtil.ToString.
        var sql = "SELECT data_value FROM dictionary_data WHERE status_code=1 AND data_type=1004 AND data_key='" + key + "'";

        return TryConvertUtil.ToString(DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteScalar(sql));
      }
    }
    /// <summary>
    /// 获取消费序列开始值
    /// </summary>
    public static string ConsumptionSerialStartValue
    {
      get
      {
        var ConsumptionSerialStartValueKey = "ConsumptionSerialStartValue";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == ConsumptionSerialStartValueKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return string.Empty;
        }
        // Full-width commas become ASCII commas, so "1，5" is returned as "1,5" for callers that
        // split on ','.
        return dicInfo.DataValue.Replace("，", ",");//替换为英文逗号
      }
    }
    /// <summary>
    /// 等叫描述
    /// </summary>
    public static string WaitCallUpDescption
    {
      get
      {
        // Once a non-blank value is cached it is returned on every later call, so changes to the
        // dictionary after the first read are not picked up by this process.
        if (!string.IsNullOrWhiteSpace(_waitCallUpDescption))
        {
          return _waitCallUpDescption;
        }
        var WaitCallUpDescptionKey = "WaitCallUpDescption";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.OrderDish).Find(o => o.DataKey == WaitCallUpDescptionKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          // The built-in default is cached too, so a value added to the dictionary later is also
          // ignored after the first read.
          _waitCallUpDescption = "等叫";
        }
        else
        {
          _waitCallUpDescption = dicInfo.DataValue;
        }
        return _waitCallUpDescption;
      }
    }

    /// <summary>
    /// 起菜描述
    /// </summary>
    public static string TakeCalledDescption
    {
      get
      {
        // Same caching as WaitCallUpDescption: the first resolved text, whether from the
        // dictionary or the default, is kept for the process.
        if (!string.IsNullOrWhiteSpace(_takeCalledDescption))
        {
          return _takeCalledDescption;
        }
        var TakeCalledDescptionKey = "TakeCalledDescption";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.OrderDish).Find(o => o.DataKey == TakeCalledDescptionKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          _takeCalledDescption = "起菜";
        }
        else
        {
          _takeCalledDescption = dicInfo.DataValue;
        }
        return _takeCalledDescption;
      }
    }

    /// <summary>
    /// 退货描述
    /// </summary>
    public static string ReturnDishDescption
    {
      get
      {
        // Same one-time cache pattern, with "退货" as the fallback text.
        if (!string.IsNullOrWhiteSpace(_returnDishDescption))
        {
          return _returnDishDescption;
        }
        var ReturnDishDescptionKey = "ReturnDishDescption";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.OrderDish).Find(o => o.DataKey == ReturnDishDescptionKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          _returnDishDescption = "退货";
        }
        else
        {
          _returnDishDescption = dicInfo.DataValue;
        }
        return _returnDishDescption;
      }
    }
    /// <summary>
    /// 退单描述
    /// </summary>
    public static string ReturnOrderDescption
    {
      get
      {
        // Unlike the three cached descriptions, this one looks up the dictionary on every call, so
        // edits take effect on the next read.
        var ReturnOrderDescptionKey = "ReturnOrderDescption";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.OrderDish).Find(o => o.DataKey == ReturnOrderDescptionKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "退单";
        }
        return dicInfo.DataValue;
      }
    }

    /// <summary>
    /// 外卖打包餐盒菜品和单位id
    /// 格式为： 打包盒菜品ID$打包盒单位ID
    /// </summary>
    public static string TakeoutLunchBoxDishAndUnitId
    {
      get
      {
        // The "dishId$unitId" string is returned without being split or validated; an empty string
        // means nothing is set.
        var TakeoutLunchBoxDishAndUnitIdKey = "TakeoutLunchBoxDishAndUnitId";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == TakeoutLunchBoxDishAndUnitIdKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return string.Empty;
        }
        return dicInfo.DataValue;
      }
    }
    
    /// <summary>
    /// 集团自动点菜
    /// </summary>
    public static string GroupTicketAutoOrderDish
    {
      get
      {
        // Returned as stored, with an empty string when the key is missing or blank.
        var GroupTicketAutoOrderDishKey = "GroupTicketAutoOrderDish";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == GroupTicketAutoOrderDishKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return string.Empty;
        }
        return dicInfo.DataValue;
      }
    }

    /// <summary>
    /// 可用餐券餐金额最大折扣
    /// </summary>
    public static bool IsEableCanUseTicketDishAmountMaxDiscount
    {
      get
      {
        var IsEableCanUseTicketDishAmountMaxDiscountKey = "IsEableCanUseTicketDishAmountMaxDiscount";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == IsEableCanUseTicketDishAmountMaxDiscountKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        // Only the exact value "1" enables this flag; "true" gives false here, unlike
        // IsEnabledLakaScanCodePay.
        if (dicInfo.DataValue != "1")
        {
          return false;
        }
        return true;
      }
    }
    /// <summary>
    /// 可用餐券餐金额最大折扣-折扣
    /// </summary>
    public static decimal CanUseTicketDishAmountMaxDiscount
    {
      get
      {
        var CanUseTicketDishAmountMaxDiscountKey = "CanUseTicketDishAmountMaxDiscount";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == CanUseTicketDishAmountMaxDiscountKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          // 100 is the default both when the value is unset and, through the ToDecimal fallback
          // argument, when it is not a number.
          return 100;
        }
        return TryConvertUtil.ToDecimal(dicInfo.DataValue, 100);
      }
    }
   
    /// <summary>
    /// 供应商补货默认单位数
    /// </summary>
    public static string IntoStockIsSupplyDishNumber
    {
      get
      {
        // Passed back as a raw string; an empty string means no default quantity is set.
        var IntoStockIsSupplyDishNumberKey = "IntoStockIsSupplyDishNumber";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == IntoStockIsSupplyDishNumberKey);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return string.Empty;
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 离线快餐外卖号前缀
    /// </summary>
    public static string OfflineTakeoutOrderNumberPrefix
    {
      get
      {
        var key = "OfflineOrderNumberPrefix";
        // Matches only entries created by the current shop's org (ShopConfig.Instance.ShopOrg), so
        // entries from other orgs are skipped and "A" is used.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg==ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "A";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 离线快餐外卖号开始数
    /// </summary>
    public static string OfflineOrderNumberStart
    {
      get
      {
        var key = "OfflineOrderNumberStart";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        // Only a missing entry falls back to "1"; an entry with a blank value is returned as it is
        // stored.
        if (dicInfo == null)
        {
          return "1";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 启用快餐随机取号
    /// </summary>
    public static string EnableSnackOrderNumberRandom
    {
      get
      {
        var key = "EnableOrderNumberRandom";
        // Returned as a string flag with "0" as the default; callers interpret the value
        // themselves.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "0";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 启用开台检测
    /// </summary>
    public static bool EnableCheckOpenJhf
    {
      get
      {
        var key = "EnableCheckOpenJhf";
        // Uses any org's entry and enables only when the value converts to the integer 1.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        return TryConvertUtil.ToInt(dicInfo.DataValue) == 1;
      }
    }
    /// <summary>
    /// 启用快餐取号超最大值重置
    /// </summary>
    public static string EnableSnackTakeNumberResetOnMax
    {
      get
      {
        var key = "EnableSnackTakeNumberResetOnMax";
        // String flag scoped to the shop's org, "0" when unset; it is read together with
        // SnackTakeNumberMaxNo below.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "0";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 快餐取号最大号
    /// </summary>
    public static string SnackTakeNumberMaxNo
    {
      get
      {
        var key = "SnackTakeNumberMaxNo";
        // Maximum number as a string, "0" when unset; any numeric parsing is left to the caller.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "0";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 启用开票金额按销售收入计算
    /// </summary>
    public static bool EnableInvoiceAmountBySaleIncome
    {
      get
      {
        var key = "EnableInvoiceAmountBySaleIncome";
        // Shop-scoped flag that is enabled only by the exact value "1".
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        return dicInfo.DataValue == "1";
      }
    }
    /// <summary>
    /// 启用快餐储值卡办理须验证短信
    /// </summary>
    public static bool IsApplyMemberValidSms
    {
      get
      {
        var key = "IsApplyMemberValidSms";
        // Looked up in the Sms data type rather than Config1001, restricted to the current shop's
        // org.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Sms).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        return dicInfo.DataValue == "1";
      }
    }
    /// <summary>
    /// 线上小程序支付前正单时自动结账开关
    /// </summary>
    public static bool OnlineMiniPayBeforeOrderAutoSettle
    {
      get
      {
        var key = "OnlineMiniPayBeforeOrderAutoSettle";
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        // Only a missing entry is checked here; a blank value goes to TryConvertUtil.ToInt and is
        // enabled only if that conversion returns 1.
        if (dicInfo == null)
        {
          return false;//默认关闭
        }
        return TryConvertUtil.ToInt(dicInfo.DataValue) == 1;
      }
    }
    /// <summary>
    /// 对接SC
    /// </summary>
    public static string JWLSc
    {
      get
      {
        var key = "JWLSc";
        // Shop-scoped value returned as stored, or an empty string when it is missing or blank.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 对接Secret
    /// </summary>
    public static string JWLSecret
    {
      get
      {
        var key = "JWLSecret";
        // Same lookup as JWLSc under the JWLSecret key, returning an empty string when unset.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return "";
        }
        return dicInfo.DataValue;
      }
    }
    /// <summary>
    /// 启用修改会员手机号验证码
    /// </summary>
    public static bool IsMemberModifyPhoneValidSms
    {
      get
      {
        var key = "IsMemberModifyPhoneValidSms";
        // Sms data type, shop-scoped; only "1" enables it.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Sms).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        return dicInfo.DataValue == "1";
      }
    }
    /// <summary>
    /// 预约单只有创建者才能修改
    /// 默认不开启
    /// </summary>
    public static bool IsBookOrderOnlyCreatorModify
    {
      get
      {
        var key = "IsBookOrderOnlyCreatorModify";
        // Shop-scoped, so a value set under another org does not apply; only "1" enables it.
        var dicInfo = DictionaryDataBiz.Instance.FindDictionaryList(DictionaryDataTypeEnums.Config1001).Find(o => o.DataKey == key && o.CreatedOrg == ShopConfig.Instance.ShopOrg);
        if (dicInfo == null || string.IsNullOrWhiteSpace(dicInfo.DataValue))
        {
          return false;
        }
        return dicInfo.DataValue == "1";
      }
    }
  }
}
