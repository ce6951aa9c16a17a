/*
 * Singleton that finds the external systems at construction and sends settlements to them. For
 * each *.config file in Data\ExternalSystem, other than *_bak.config, it creates an instance of
 * PostConsumption4 plus the file name. If any instance is built, a background thread runs every
 * thirty minutes: it archives each system's successes and resends its failures.
 * PostBatchConsumption posts each settlement to every system on a separate task, then runs the
 * TaldeNix batch when its config file exists.
 */
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.ExternalSystems;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 推送消费数据到外部系统管理器
    /// </summary>
    public class PostConsumption2ExternalSysManager : SingleObject<PostConsumption2ExternalSysManager>
    {
        //外部系统列表
        List<IPostConsumption2ExternalSystem> _externalSystems;
        /// <summary>
        /// Marked as a background thread, so it does not keep the process alive.
        /// </summary>
        Thread _backPostDataThread;
        ExternalSystemBiz _externalSysBiz = new ExternalSystemBiz();
        //构造方法
        private PostConsumption2ExternalSysManager()
        {
            this._externalSystems = new List<IPostConsumption2ExternalSystem>();

            // Null when the folder is missing or holds no .config files.
            string[] configNames = GetConfigNames();
            if (configNames == null || configNames.Length == 0)
            {
                return;
            }
            Array.ForEach(configNames, config =>
            {
                try
                {
                    // For example, HKPlaza.config resolves to PostConsumption4HKPlaza. A name
                    // without an assembly only finds types in this assembly or the core library.
                    Type _type = Type.GetType($"DALLALIN.RMS.Services.ExternalSystems.PostConsumption4{config}");
                    if (_type != null)
                    {
                        // Needs a public parameterless constructor. A type that does not implement
                        // the interface makes Lambda throw, and that is caught below.
                        IPostConsumption2ExternalSystem system = System.Linq.Expressions.Expression.Lambda<Func<IPostConsumption2ExternalSystem>>(System.Linq.Expressions.Expression.New(_type)).Compile()();
                        if (system != null)
                        {
                            this._externalSystems.Add(system);
                        }
                    }
                    else
                    {
                        // A config file with no matching class is only logged as a warning.
                        LogUtil.Warn($"存在错误的对接配置文件:{config}.config");
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("在构建外接程序处理接口的时候发生异常", ex);
                }   
            });
            //开启后台任务重试 推送失败的数据
            if (_externalSystems != null && _externalSystems.Count > 0)
            {
                this._backPostDataThread = new Thread(() =>
                {
                    ProcessPostFaildData();
                });
                this._backPostDataThread.IsBackground = true;
                this._backPostDataThread.Start();
            }
        }
        /// <summary>
        /// 退送失败数据
        /// </summary>
        private void ProcessPostFaildData()
        {
            // Enabled is checked on entry and again before every pass.
            if (!this.Enabled)
            {
                return;
            }
            // 1000 × 60 × 30 = 1,800,000 ms, which is 30 minutes.
            int reTryTime = 1000 * 60 * 30;
            while (true)
            {
                if (!this.Enabled)
                {
                    break;
                }
                this._externalSystems.ForEach(sys =>
                {
                    try
                    {
                    if (sys.Enabled)
                    {
                        IPostStaus2ExternalSystem handle = sys.CreateHandle();
                        if (handle != null)
                        {
                            // Successes are archived before failures are read. Each resend then
                            // records its new outcome through the system's own posting path.
                            handle.TransferData4PostStatusChange();
                            List<ConsumptionSettlement> needRePostConsumptions = handle.GetPostFailureList();
                            if (needRePostConsumptions != null && needRePostConsumptions.Count > 0)
                            {
                                // An exception stops the remaining resends for this system only;
                                // the other systems still run.
                                needRePostConsumptions.ForEach(f => sys.PostConsumption2(f));
                            }
                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("重试推送失败数据发生异常", ex);
                    }
                });
                // The first pass runs as soon as the thread starts, and the wait comes after each
                // pass.
                Thread.Sleep(reTryTime);
            }
        }

        #region public property

        /// <summary>
        /// 是否启用对接功能
        /// </summary>
        public bool Enabled
        {
            // True when at least one system reports itself enabled.
            get { return this.EnableExternalSystemCount > 0; }
        }

        /// <summary>
        /// 已启用外部对接系统配置的数量
        /// </summary>
        public int EnableExternalSystemCount
        {
            get
            {
                if (this._externalSystems != null)
                {
                    // Re-evaluated on every call, since each system's Enabled may change.
                    return this._externalSystems.Count(t => t.Enabled);
                }
                return 0;
            }
        }

        /// <summary>
        /// 对接外部系统
        /// </summary>
        public List<IPostConsumption2ExternalSystem> ExternalSystems
        {
            // Returns the live list, not a copy.
            get { return this._externalSystems; }
        }
        #endregion

        private static string[] GetConfigNames()
        {
            string dir = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"Data\ExternalSystem");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir, "*.config");
            if (files == null || files.Length == 0)
            {
                return null;
            }
            // For example, "HKPlaza.config" yields "HKPlaza", while "HKPlaza_bak.config" is
            // skipped.
            return files.Where(t => !t.EndsWith("_bak.config")).Select(t => Path.GetFileNameWithoutExtension(t)).ToArray();
        }

        public void PostBatchConsumption(List<ConsumptionSettlement> consumptions)
        {
            if (consumptions == null || consumptions.Count == 0)
            {
                return;
            }
            // Fire-and-forget: the caller does not wait, and any failure is only logged.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    consumptions.ForEach(t => PostSingleConsumption(t));
                    // Runs after the loop whether or not a TaldeNix entry was built from the
                    // config files.
                    if (TaldeNixConfig.ExistsConfigFile)
                    {
                        PostConsumption4TaldeNix.PostTaldeNixData();
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("向外部接口提交消费数据发生异常", ex);
                }
            });
        }
        /// <summary>
        /// 重置外部系统
        /// </summary>
        public void ResetExternalSystem()
        {
            ///如果是 ShanYi的特殊处理，需交班后重置
            this._externalSystems.ForEach(o =>
            {
                // Only ShanYi instances are reset; the other systems are left as they are.
                if (o is PostConsumption4ShanYi)
                {
                    ((PostConsumption4ShanYi)o).ResetDisopsed();
                }
            });
        }

        private ConsumptionExternalSysMapInfo PostSingleConsumption(ConsumptionSettlement consumption)
        {
            if (this._externalSystems == null || this._externalSystems.Count == 0)
            {
                return null;
            }
            ConsumptionExternalSysMapInfo map = null;
            //外部系统这里，建议都保证返回RMS内部唯一的交易码
            this._externalSystems.ForEach(s =>
            {
                try
                {
                    // map is overwritten on each iteration. The result comes from the last system
                    // whose call did not throw, and PostBatchConsumption discards it.
                    map = s.PostConsumption2(consumption);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("向外部接口提交消费数据发生异常,发生异常", ex);
                }
            });
            return map;
        }

    }
}
