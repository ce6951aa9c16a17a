/*
 * Reads and writes string values in pos_system_business_state, one row per key, where the key is a
 * BusinessStateKey member name. A lazily created singleton serves all callers. GetValue looks a
 * key up, and UpdateValue updates the key's row or inserts one when none exists. The per-platform
 * order-sync helpers store "1" or "0" through UpdateValue.
 */
using System;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 系统业务状态（pos_system_business_state 表的状态键值，各终端读取）
    /// </summary>
    public class SystemBusinessStateBiz : BaseBiz
    {
        #region single way

        private static SystemBusinessStateBiz _instance;

        private static readonly object obj = new object();

        public static SystemBusinessStateBiz Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists. The second check
                // inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new SystemBusinessStateBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// The private constructor leaves Instance as the only way to get the object.
        /// </summary>
        private SystemBusinessStateBiz() { }

        /// <summary>
        /// 状态键，以枚举名保存
        /// </summary>
        public enum BusinessStateKey
        {
            /// <summary> 网络状态 </summary>
            NetState,
            /// <summary> 是否启用在线支付 </summary>
            OnlinePay,
            /// <summary> 微信是否开通 </summary>
            Wxopen,
            /// <summary> 微信未导入订单数 </summary>
            WXOrderCount,
            /// <summary> 微信预点单数 </summary>
            WXPreOrderCount,
            /// <summary> 收银微信支付是否可用 </summary>
            Cashier_WxPayment,
            /// <summary> 待导入的微信在线订单数 </summary>
            Order_WaitImportWXOnlineOrderCount,
            /// <summary> 微信在线预点单数 </summary>
            WxOnlinePreOrderCount,
            /// <summary> 是否开启微信点菜 </summary>
            HasOpenWxOrderDish,
            /// <summary> 有外卖退单 </summary>
            HasTakeoutRefundOrder,
            /// <summary> 暂停账单同步 </summary>
            PauseConsumptionSync,
            /// <summary> 生成沽清数据的标志 </summary>
            CreateSaleoutDataFlag,
            /// <summary> 当前任务 </summary>
            currentTask,
            /// <summary> 美团订单待同步 </summary>
            MeituanOrderSync,
            /// <summary> 饿了么订单待同步 </summary>
            ElmOrderSync,
            /// <summary> 抖音订单待同步 </summary>
            DyOrderSync,
            /// <summary> 京东外卖订单待同步 </summary>
            JDTakeoutOrderSync
        }

        /// <summary>
        /// 获取状态值，没有时为空字符串
        /// </summary>
        public string GetValue(BusinessStateKey key)
        {
            ParameterCollection pc = new ParameterCollection();
            // The key is matched by its enum name, so renaming a member makes it read a different
            // row and leaves the old rows unread.
            pc.Add("@state_key", key.ToString());
            return TryConvertUtil.ToString(DbUtil.DataManager.IData.ExecuteScalar("SELECT `state_value` FROM pos_system_business_state WHERE `state_key`=@state_key", pc), string.Empty);
        }

        /// <summary>
        /// 更新状态值，没有时新增
        /// </summary>
        public void UpdateValue(BusinessStateKey key, string value)
        {
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@state_key", key.ToString());
            // A null value is stored as an empty string. The same parameter collection serves the
            // count query and whichever write follows it.
            pc.Add("@state_value", value ?? string.Empty);
            var count = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar("SELECT COUNT(*) FROM pos_system_business_state WHERE `state_key`=@state_key", pc), 0);
            // The count decides between UPDATE and INSERT; any count above zero takes the UPDATE,
            // which rewrites every row with this key.
            if (count > 0)
            {
                DbUtil.DataManager.IData.ExecuteNonQuery("UPDATE pos_system_business_state SET `state_value`=@state_value WHERE `state_key`=@state_key", pc);
            }
            else
            {
                DbUtil.DataManager.IData.ExecuteNonQuery("INSERT INTO pos_system_business_state(`state_key`,`state_value`) VALUES(@state_key,@state_value)", pc);
            }
        }

        public void UpdateMeituanOrderSync(bool needSync)
        {
            // Sync flags are stored as the text "1" for needed and "0" for not, and GetValue
            // returns that text.
            UpdateValue(BusinessStateKey.MeituanOrderSync, needSync ? "1" : "0");
        }

        public void UpdateElmOrderSync(bool needSync)
        {
            UpdateValue(BusinessStateKey.ElmOrderSync, needSync ? "1" : "0");
        }

        public void UpdateDyOrderSync(bool needSync)
        {
            UpdateValue(BusinessStateKey.DyOrderSync, needSync ? "1" : "0");
        }

        public void UpdateJDTakeoutOrderSync(bool needSync)
        {
            UpdateValue(BusinessStateKey.JDTakeoutOrderSync, needSync ? "1" : "0");
        }
    }
}
