/*
 * Groups reward strategies and their detail records into one object for the UI. The constructor
 * starts both lists empty, so callers can add to them without a null check.
 */
using System.Collections.Generic;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 会员奖励策略视图模型，用于将界面需要用到的属性进行集中封装
    /// </summary>
    public class MemRewardStrategyViewModel
    {
        /// <summary>
        /// 构造
        /// </summary>
        public MemRewardStrategyViewModel()
        {
            MemRewardStrategys = new List<MemRewardStrategyInfo>();
            MemRewardStrategyDetails = new List<MemRewardStrategyDetailInfo>();
        }
        /// <summary>
        /// 奖励策略集合
        /// </summary>
        public List<MemRewardStrategyInfo> MemRewardStrategys { get; set; }
        /// <summary>
        /// 奖励策略详情集合
        /// </summary>
        public List<MemRewardStrategyDetailInfo> MemRewardStrategyDetails { get; set; }
    }
}
