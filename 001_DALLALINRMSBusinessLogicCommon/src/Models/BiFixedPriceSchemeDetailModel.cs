using System;

namespace DALLALIN.RMS.BusinessLogicCommon.Models
{
    /// <summary>
    /// One dish entry of a fixed-price scheme, keyed by DishId and UnitId under
    /// FixedPriceStrategyId, so the same dish can appear once per unit. StatusCode is int here but
    /// sbyte on the timespan model, so moving values between the two needs a range check. DataType
    /// currently only has 0, by weekday.
    /// </summary>
    [Serializable]
    public class BiFixedPriceSchemeDetailModel
    {
        /// <summary>
        /// 操作员编号
        /// </summary>
        
        public uint CreatedBy { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 机构
        /// </summary>
        
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// 方案模式，预留，暂不启用（0：按星期）
        /// </summary>
        
        public int DataType { get; set; }

        /// <summary>
        /// 菜品id
        /// </summary>
        
        public uint DishId { get; set; }

        /// <summary>
        /// 方案ID
        /// </summary>
        
        public uint FixedPriceStrategyId { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        
        public uint Id { get; set; }

        /// <summary>
        /// 操作员编号
        /// </summary>
        
        public uint ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        
        public int StatusCode { get; set; }

        /// <summary>
        /// 计量单位ID
        /// </summary>
        public uint UnitId { get; set; }
    }
}
