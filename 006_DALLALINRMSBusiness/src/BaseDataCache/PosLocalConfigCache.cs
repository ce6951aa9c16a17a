/*
 * Caches POS local config rows. When RemoveRelatedCache runs, it drops both the POS global config
 * model and the per-device config model list with the same onlyLocal flag, so both are rebuilt.
 * Also declares the type pairing a device serial with its config.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.POS;

namespace DALLALIN.RMS.Business.BaseDataCache
{
    public  class PosLocalConfigCache : BaseDefaultTableCache<PosLocalConfigInfo>
    {
        /// <summary>
        /// 移除相关缓存
        /// </summary>
        protected override void RemoveRelatedCache(bool onlyLocal)
        {
            //移除全局配置模型
            CacheManager.RemoveCache<PosGlobalConfigVModel>(onlyLocal);
            CacheManager.RemoveCache<PosLocalConfigVModelList>(onlyLocal);
        }
    }

    public class PosLocalConfigVModelList
    {
        /// <summary>
        /// 设备sn
        /// </summary>
        public string DeviceSn { get; set; }

        /// <summary>
        /// 配置
        /// </summary>
        public PosLocalConfigVModel Config{ get; set; }
    }

}
