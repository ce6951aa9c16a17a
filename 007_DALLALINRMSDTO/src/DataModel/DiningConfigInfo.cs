using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 餐厅配置项
    /// </summary>
    [Serializable]
  
    public class DiningConfigInfo
    {     
        /// <summary>
        ///客户经常打折折扣方式
        /// </summary>		     
        public string OftenDiscount { get; set; }
        /// <summary>
        ///抹零规则
        /// </summary>	
        public int CutChangeRuleType { get; set; }
        /// <summary>
        ///抹零规则
        /// </summary>	
        public int CutChangeRule { get; set; }       
        /// <summary>
        ///是否自动抹零
        /// </summary>	
        public int IsAutoCutChange { get; set; }    
        /// <summary>
        ///是否自动清台
        /// </summary>	
        public int IsAutoClearTable { get; set; }   
        /// <summary>
        ///是否标记己上菜
        /// </summary>	
        public int IsMarkServingDish { get; set; }    
        /// <summary>
        ///起菜费是否计入最低消费
        /// </summary>	
        public int IsFeeInMinCharge { get; set; }
        /// <summary>
        ///进入结算模式开始时间
        /// </summary>	
        public string SettlementBeginTime { get; set; }
        /// <summary>
        ///进入结算模式结束时间
        /// </summary>	
        public string SettlementEndTime { get; set; }

        /// <summary>
        /// 非暂停菜是否可打折
        /// </summary>
        public bool CookingNotUseCanRateDiscount { get; set; }
    }
}
