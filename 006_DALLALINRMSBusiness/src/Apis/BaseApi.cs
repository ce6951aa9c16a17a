/*
 * Sends signed JSON POST requests to the shop's API and turns the replies into typed values. The
 * PostData and PostEmptyData wrappers call RequestData, which builds the URL with GetApiUrl and
 * gets a signed request body from SignData. It then posts that body with client and operator
 * headers and treats a nonzero reply status as a MessageException. LogRequest records every call,
 * whether it succeeded or failed. Shared shop configuration (code, key, merchant code) feeds both
 * the URL and the signature.
 */
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Flurl.Http;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;

namespace DALLALIN.RMS.Business.Apis;

/// <summary>
/// API基类
/// </summary>
public abstract class BaseApi
{
    /// <summary>
    /// 30s超时
    /// </summary>
    protected const int TIME_OUT = 30;
    public const string ApiVersion = "12.1";

    public static string CreateUserAgent()
    {
        // Built from the shop code (empty when no shop config is loaded), the entry assembly
        // version, the OS, the runtime version and the process bitness.
        return $"DALLALIN SaaS {ShopConfig.Instance?.ShopCode ?? string.Empty} {Assembly.GetEntryAssembly().GetName().Version} {Environment.OSVersion} {Environment.Version} {(Environment.Is64BitProcess ? "x64" : "x86")}";
    }

    /// <summary>
    /// Never returns normally: a MessageException, which carries the server's message, is rethrown
    /// as is, and any other error, such as a timeout or network failure, becomes a generic
    /// connection exception.
    /// </summary>
    protected static Exception HandleException(Exception ex)
    {
        if (ex is MessageException)
        {
            throw ex;
        }

        throw new Exception("连接服务器异常！");
    }

    /// <summary>
    /// 格式化地址
    /// </summary>
    public static string GetApiUrl(string shopCode = "")
    {
        // Falls back to a built-in base address when no app config is loaded, and to the
        // configured shop code when none is given; e.g. shop code S01 gives {base}/S01/api.
        return $"{DataCache.Instance.AppConfig?.ApiUrl ?? "https://posapi.example"}/{(shopCode.IsNullOrWhiteSpace() ? ShopConfig.Instance.ShopCode : shopCode)}/api";
    }

    /// <summary>
    /// 异步请求数据
    /// (返回值类型)
    /// </summary>
    protected async Task<TResult> PostData<TResult>(string action, object data, int timeout = -1, string shopCode = "")
    {
        var result = await RequestData<object>(action, data, timeout, shopCode);
        // Strings and value types are converted from the text of data, e.g. data 42 with TResult
        // int gives "42" and then 42; every other type is deserialized from the JSON data string.
        if (typeof(TResult) == typeof(string) || typeof(TResult).IsValueType)
        {
            return (TResult) Convert.ChangeType(result.data.ToStr(), typeof(TResult));
        }

        return JsonConvert.DeserializeObject<TResult>(result.GetDataString());
    }

    /// <summary>
    /// 异步请求数据
    /// (返回原始结果)
    /// </summary>
    private async Task<ActionResult> RequestData<TRequest>(string action, TRequest data, int timeout = -1, string shopCode = "")
    {
        // Zero or negative, including the default -1, means the 30-second default.
        if (timeout <= 0)
        {
            timeout = TIME_OUT;
        }

        var url = GetApiUrl(shopCode);
        ActionResult? result = null;
        var startTimeMS = Stopwatch.GetTimestamp();
        try
        {
            // 签名
            var requestModel = this.SignData<TRequest>(action, data);
            // The query string carries the action name and the raw Stopwatch tick count, which is
            // not a wall-clock time but differs between calls.
            url += $"?_n={action}&_t={startTimeMS}";
            result = await url.WithHeader("Service-Flag", DataCache.Instance.OfflineConfig.ApiRunFlag)
                .WithHeader("Machine-Name", CommonUtil.EncodeBase64(Encoding.UTF8, Environment.MachineName))
                .WithHeader("X-Version", ApiVersion) // API版本
                .WithHeader("App-Sign", "pos") // 指定客户端类型
                .WithHeader("User-Agent", CreateUserAgent())
                .WithHeader("Operator-Id", ServiceContext.Current?.User?.StaffId ?? 0) // 操作人Id
                .WithHeader("Terminal-Type", (int)(ServiceContext.Current?.RequestTerminal?.TerminalType ?? TerminalType.Unkown)) // 终端类型编码
                .WithHeader("Terminal-Id", ServiceContext.Current?.RequestTerminal?.DeviceId ?? 0)
                .WithTimeout(timeout)
                .PostJsonAsync(requestModel)
                .ReceiveJson<ActionResult>()
                .ConfigureAwait(false);

            // A nonzero status is a business error; result is already assigned here, so the
            // finally block still logs the server's reply.
            if (result.status != 0)
            {
                throw new MessageException(result.msg);
            }

            return result;
        }
        catch (Exception ex)
        {
            LogUtil.Error($"请求{url}错误", ex);
            throw HandleException(ex);
        }
        finally
        {
            // Runs on success and on failure; result stays null when no reply arrived, and
            // LogRequest then logs status 0 and an empty response.
            var spanTimeMS = Stopwatch.GetElapsedTime(startTimeMS).TotalMilliseconds;
            LogRequest(url, action, data, result, spanTimeMS);
        }
    }

    /// <summary>
    /// 异步请求数据
    /// (返回值类型)
    /// </summary>
    protected async Task<TResult> PostData<TRequest, TResult>(string action, TRequest data, int timeout = -1)
    {
        var result = await RequestData<TRequest>(action, data, timeout);
        if (typeof(TResult) == typeof(string) || typeof(TResult).IsValueType)
        {
            return (TResult) Convert.ChangeType(result.data.ToStr(), typeof(TResult));
        }

        return JsonConvert.DeserializeObject<TResult>(result.GetDataString());
    }

    /// <summary>
    /// 异步请求数据
    /// (无入参，返回值类型)
    /// </summary>
    protected async Task<TResult> PostEmptyData<TResult>(string action, int timeout = -1)
    {
        var result = await RequestData<string>(action, string.Empty, timeout);
        if (typeof(TResult) == typeof(string) || typeof(TResult).IsValueType)
        {
            return (TResult) Convert.ChangeType(result.data.ToStr(), typeof(TResult));
        }

        return JsonConvert.DeserializeObject<TResult>(result.GetDataString());
    }



    protected static void LogRequest(string url, string action, object data, ActionResult? result, double elapsedMilliseconds)
    {
        var responseStr = string.Empty;
        if (result != null)
        {
            responseStr = result.GetDataString();
            // Caps the logged response at 5000 characters.
            if (responseStr.Length > 5000)
            {
                responseStr = responseStr.Substring(0, 5000);
            }
        }

        LogUtil.Debug(
            $"{url}/{action}\r\nrequest:[{(data == null ? "" : JsonConvert.SerializeObject(data))}]\r\nresponse:[耗时:{elapsedMilliseconds}ms][状态:{result?.status ?? 0}][返回值:{responseStr}]");
    }

    /// <summary>
    /// 统一加签
    /// </summary>
    private RequestModel SignData(string action, object? data)
    {
        // Null data serializes to the text null but is then left out of the signature;
        // PostEmptyData passes an empty string, which is not null, so its data entry is signed.
        var strData = JsonConvert.SerializeObject(data);
        // The app_key sent is the MD5 of the shop key followed by the shop code, not the raw key.
        var shopKey = SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey + ShopConfig.Instance.ShopCode);
        var request = new RequestModel
        {
            name = action,
            data = strData,
            shop_key = shopKey
        };

        // 排序map
        var dic = new SortedDictionary<string, string>
        {
            {"app_key", request.shop_key}
        };

        // 允许空请求
        if (data != null)
        {
            dic.Add("data", request.data);
        }

        dic.Add("format", request.format);
        dic.Add("name", request.name);
        // The timestamp is signed as formatted text to whole seconds in this fixed pattern.
        dic.Add("timestamp", request.timestamp.ToString("yyyy-MM-dd HH:mm:ss"));
        dic.Add("version", request.version);
        // SortedDictionary yields keys in sorted order: app_key, data (if present), format, name,
        // timestamp, version. Each key is followed directly by its value with no separator.
        var stringBuilder = new StringBuilder();
        foreach (var key in dic.Keys)
        {
            stringBuilder.Append(key).Append(dic[key]);
        }

        // The merchant code is prepended and the shop code appended before hashing; e.g. pairs a=1
        // and b=2 with merchant M and shop S hash the text Ma1b2S.
        var merString = ShopConfig.Instance.MerchantCode + stringBuilder + ShopConfig.Instance.ShopCode;
        //获得签名
        request.sign = SecurityUtil.ConvertToMD5(merString);
        return request;
    }

    protected RequestModel SignData<T>(string action, T data)
    {
        // Casting to object sends generic callers to the non-generic signer.
        return this.SignData(action, (object)data);
    }
}
