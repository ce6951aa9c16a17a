/*
 * Gives bill-push status handlers a do-nothing base. Every member is virtual, the three void
 * methods have empty bodies, and GetPostFailureList returns a new empty list, so a subclass
 * overrides only the steps its external system needs. RootFilePath is the Transactions folder
 * under the application base directory, fixed once when the type is first used.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 收付款方账单推送状态处理的默认处理方法
    /// </summary>
    public abstract class DefaultPostStatusHandle : IPostStaus2ExternalSystem
    {
        private static readonly string _rootFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Transactions");

        public static string RootFilePath
        {
            get { return _rootFilePath; }
        }

        /// <summary>
        /// 获取账单推送失败的账单
        /// </summary>
        public virtual List<ConsumptionSettlement> GetPostFailureList()
        {
            return new List<ConsumptionSettlement>();
        }

        /// <summary>
        /// 账单推送成功
        /// 如果不适用账单推送功能，请勿覆写该方法
        /// </summary>
        public virtual void PostSuccess(ConsumptionSettlement consumption)
        {

        }

        /// <summary>
        /// 账单推送失败
        /// 如果不适用账单推送功能，请勿覆写该方法
        /// </summary>
        public virtual void PostFailed(ConsumptionSettlement consumption)
        {

        }

        /// <summary>
        /// 在不改变推送状态的情况下，转移账单推送数据
        /// 只有覆写了GetPostFailureList方法，这个方法执行才会有意义
        /// </summary>
        public virtual void TransferData4PostStatusChange()
        {

        }
    }
}
