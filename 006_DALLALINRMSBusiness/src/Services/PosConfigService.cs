/*
 * Saves and loads POS configuration rows, both one shop-wide global record and per-device local
 * records, in the PosLocalConfigInfo table. Each config object is serialized to JSON, UTF-8
 * encoded, Zstd-compressed and stored as Base64 in ConfigJson, and GetGlobalConfigFromDb reverses
 * those steps. Both save methods either insert a new row or rewrite the existing one, copying only
 * the named top-level properties when updateProperties is given. Each save path holds its own
 * static semaphore and clears the PosLocalConfigInfo cache after a successful write.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.Business.Dals;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Services;

public class PosConfigService : BaseService
{
    public PosConfigService()
    {
    }

    private static readonly SemaphoreSlim lockGlobalConfig = new(initialCount:1);
    /// <summary>
    /// Serializes local-config saves across all devices and instances; being separate from
    /// lockGlobalConfig, one global and one local save can run at the same time.
    /// </summary>
    private static readonly SemaphoreSlim lockLocalConfig = new(initialCount:1);

    /// <summary>
    /// 获取当前运营门店信息
    /// </summary>
    /// <returns></returns>
    public BiShopConfigInfo GetCurrentShopConfig()
    {
        // Looks up the cached online shop whose OrgId matches the registered shop; if no cached
        // entry matches, Find gives null, which is returned to the caller.
        var config = DataCache.Instance.OnlineShopConfigs.Find(m => m.OrgId == ShopConfig.Instance.OrgId);
        return config;
    }

    /// <summary>
    /// 保存POS的全局配置
    /// </summary>
    /// <param name="config"></param>
    /// <param name="updateProperties"></param>
    /// <returns></returns>
    public async Task SavePosConfigAsync(PosGlobalConfigVModel config, params string[] updateProperties)
    {
        // Device type 99 together with this serial identifies the single global row;
        // GetGlobalConfigFromDb looks for the same device type when reading it back.
        int deviceType = 99;
        string deviceSn = "";
        var db= new CommonBusiness().GetDb();
        using (var tran = db.CreateContext(db.Ado.IsNoTran()))
        {
            // Static semaphore, so saves of the shared config from every instance of this service
            // run one at a time; the read-merge-write below would otherwise lose concurrent partial
            // updates. It is taken once the context is made, so a context that throws leaves it free.
            await lockGlobalConfig.WaitAsync();
            try
            {
                var result = await db.Queryable<PosLocalConfigInfo>()
                .Where(t => t.StatusCode == 1 && t.DeviceType == deviceType && t.DeviceSn == deviceSn)
                .FirstAsync();
                // With no matching row, the whole config is stored as a new row and
                // updateProperties is ignored.
                if (result == null)
                {
                    await db.Insertable<PosLocalConfigInfo>(new PosLocalConfigInfo
                    {
                        Id = SnowFlakeUtil.GetId(),
                        ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config)))),
                        CreatedOn = RMSDateTime.Now,
                        DeviceName = string.Empty,
                        DeviceSn = deviceSn,
                        DeviceType = deviceType,
                        ModifiedOn = RMSDateTime.Now,
                        OrgId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.OrgId : 0,
                        BrandId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.BrandId : 0,
                        ShopCode = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopCode : string.Empty,
                        ShopName = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopName : string.Empty,
                        StatusCode = (int)StatusCodeEnum.正常_可用,
                        SyncStatus = (int)SyncDataStatus.本地编辑,
                    }).ExecuteCommandAsync();
                }
                else
                {
                    #region  填充部分属性
                    // Partial merge: the stored JSON is decoded and only the listed keys are
                    // overwritten. For example, with stored {"A":1,"B":2}, new config
                    // {"A":5,"B":9} and updateProperties {"A"}, the row becomes {"A":5,"B":2}.
                    // Names must match the keys exactly as JsonConvert serializes them.
                    if (!updateProperties.IsNullOrEmpty())
                    {
                        // An empty stored value is first replaced by a default-constructed model,
                        // so the merge has a complete object to start from.
                        if (string.IsNullOrEmpty(result.ConfigJson))
                        {
                            result.ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new PosGlobalConfigVModel()))));
                        }
                        var oldJo = JObject.Parse(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(result.ConfigJson))));
                        var newJo = JObject.Parse(JsonConvert.SerializeObject(config));
                        foreach (var item in updateProperties)
                        {
                            oldJo[item] = newJo[item];
                        }

                        result.ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(oldJo.ToString())));
                    }
                    else
                    {
                        result.ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config))));
                    }
                    #endregion
                    // Marks the row as locally edited. The shop fields are rewritten on every
                    // save, so a row saved before registration gets the shop's ids once
                    // registered; unregistered saves write 0 and empty strings.
                    result.ModifiedOn = RMSDateTime.Now;
                    result.SyncStatus = (int)SyncDataStatus.本地编辑;
    
                    result.OrgId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.OrgId : 0;
                    result.BrandId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.BrandId : 0;
                    result.ShopCode = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopCode : string.Empty;
                    result.ShopName = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopName : string.Empty;
                    // Only the listed columns are written, so CreatedOn, DeviceSn, DeviceType and
                    // StatusCode keep their original values.
                    await db.Updateable<PosLocalConfigInfo>(result)
                        .UpdateColumns(t => new
                        {
                            t.ConfigJson,
                            t.ModifiedOn,
                            t.SyncStatus,
                            t.OrgId,
                            t.BrandId,
                            t.ShopName,
                            t.ShopCode,
                        })
                        .ExecuteCommandAsync();
                }
                // Reached only when the insert or update finished; an exception jumps to the catch
                // and skips the commit.
                tran.Commit();
            }
            catch (Exception ex)
            {
                LogUtil.Error("保存配置错误", ex);
                // Rethrows after logging, so callers still see the original exception; the finally
                // block releases the lock either way.
                throw;
            }
            finally
            {
                lockGlobalConfig.Release();
            }
        }

        // Runs after the using block and only when no exception escaped, so a failed save leaves
        // the cache as it was.
        DataCache.Instance.RemoveCache<PosLocalConfigInfo>(false);
    }

    /// <summary>
    /// 保存POS的本地配置
    /// </summary>
    /// <param name="config"></param>
    /// <param name="updateProperties"></param>
    /// <returns></returns>
    public async Task SavePosConfigAsync(string deviceSn, PosLocalConfigVModel config, params string[] updateProperties)
    {
        // Validation happens before the lock is taken, so a rejected call never waits on or holds
        // lockLocalConfig.
        if (deviceSn.IsNullOrWhiteSpace())
        {
            throw new MessageException("设备号不能为空");
        }

        int deviceType = 1;
        // Waiting before the try means the finally only releases a lock that was actually
        // acquired.
        await lockLocalConfig.WaitAsync();
        try
        {
            // Matches the serial against terminal unique codes; with no match, the row gets an
            // empty DeviceName and TerminalId 0.
            var terminal = DataCache.Instance.Terminals.FirstOrDefault(t=> t.UniqueCode==deviceSn);

            var business = new DALLALIN.RMS.Business.Dals.CommonBusiness();
            // Only active rows of device type 1 for this serial count as existing, so any other
            // row for the serial leads to an insert.
            var result = await business.QueryFirstOrDefaultAsync< PosLocalConfigInfo>(t => t.StatusCode == (int)StatusCodeEnum.正常_可用 &&  t.DeviceType == deviceType && t.DeviceSn == deviceSn);
            if (result == null)
            {
                await business.CreateAsync<PosLocalConfigInfo>(new PosLocalConfigInfo
                {
                    Id = SnowFlakeUtil.GetId(),
                    ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config)))),
                    CreatedOn = RMSDateTime.Now,
                    DeviceName= terminal?.TerminalName ?? "",
                    DeviceSn = deviceSn,
                    DeviceType = deviceType,
                    ModifiedOn = RMSDateTime.Now,
                    OrgId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.OrgId : 0,
                    BrandId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.BrandId : 0,
                    ShopCode = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopCode : string.Empty,
                    ShopName = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopName : string.Empty,
                    TerminalId= terminal?.TerminalId ?? 0,
                    StatusCode = (int)StatusCodeEnum.正常_可用,
                    SyncStatus = (int)SyncDataStatus.本地编辑,
                });
            }
            else
            {
                #region  填充部分属性
                // Same merge rule as the global save: with names given, only those keys from the
                // new config replace the stored ones. Otherwise the whole config is replaced.
                if (!updateProperties.IsNullOrEmpty())
                {
                    if (string.IsNullOrEmpty(result.ConfigJson))
                    {
                        result.ConfigJson =Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new PosLocalConfigVModel()))));
                    }
                    var oldJo = JObject.Parse(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(result.ConfigJson))));
                    var newJo = JObject.Parse(JsonConvert.SerializeObject(config));
                    foreach (var item in updateProperties)
                    {
                        oldJo[item] = newJo[item];
                    }

                    result.ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(oldJo.ToString())));
                }
                else
                {
                    result.ConfigJson = Convert.ToBase64String(CompressUtil.CompressByZstd(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config))));
                }
                #endregion
                result.ModifiedOn = RMSDateTime.Now;
                result.SyncStatus = (int)SyncDataStatus.本地编辑;
                // Device name and terminal id are refreshed from the terminal cache on every save,
                // so a renamed or re-linked terminal is reflected here.
                result.DeviceName = terminal?.TerminalName ?? "";
                result.TerminalId = terminal?.TerminalId ?? 0;
                result.OrgId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.OrgId : 0;
                result.BrandId = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.BrandId : 0;
                result.ShopCode = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopCode : string.Empty;
                result.ShopName = ShopConfig.Instance.IsRegistered ? ShopConfig.Instance.ShopName : string.Empty;
                // The comma-separated list names the properties to write and must match
                // PosLocalConfigInfo property names; any column left out keeps its stored value.
                await business.UpdateAsync<PosLocalConfigInfo>(result, "ConfigJson,DeviceName,TerminalId,OrgId,BrandId,ShopCode,ShopName,ModifiedOn,SyncStatus");
            }


            // Cleared inside the try, so the cache is only dropped when the insert or update did
            // not throw.
            DataCache.Instance.RemoveCache<PosLocalConfigInfo>(false);
        }
        catch (Exception ex)
        {
            LogUtil.Error("保存配置错误", ex);
            throw;
        }
        finally
        {
            lockLocalConfig.Release();
        }
    }

    /// <summary>
    /// 获取POS全局配置
    /// </summary>
    /// <returns></returns>
    public async Task<PosGlobalConfigVModel> GetGlobalConfigFromDb()
    {
        // Unlike the save, this query does not filter on StatusCode. It takes the first type-99
        // row whose DeviceSn is null, empty or whitespace.
        var result = await new DALLALIN.RMS.Business.Dals.CommonBusiness().QueryFirstOrDefaultAsync<PosLocalConfigInfo>(t => string.IsNullOrWhiteSpace(t.DeviceSn) && t.DeviceType == 99);

        // Returns null both when no row exists and when ConfigJson is blank; otherwise it undoes
        // the Base64, Zstd and UTF-8 steps and deserializes the JSON.
        return result == null || string.IsNullOrWhiteSpace(result.ConfigJson) ? null : JsonConvert.DeserializeObject<PosGlobalConfigVModel>(Encoding.UTF8.GetString(CompressUtil.UnCompressByZstd(Convert.FromBase64String(result.ConfigJson))));
    }
}
