#region using 引用

using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

#endregion

namespace DALLALIN.RMS.DTO.DataModel
{
    #region 门店菜品单位扫码映射表

    /// <summary>
    /// 门店菜品单位扫码映射表
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dish_rfid_mapping")]
    public class DishRfidMappingInfo : Model
    {
        #region 属性

        /// <summary>
        /// 门店菜品单位扫码映射表主键
        /// </summary>
        [TableMapping(FieldName = "dish_rfid_mapping_id", PrimaryKey = true)]
        public int DishRfidMappingId { set; get; }

        /// <summary>
        /// 菜品标识
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { set; get; }

        /// <summary>
        /// 菜品单位标识
        /// </summary>
        [TableMapping(FieldName = "dish_unit_id")]
        public int DishUnitId { set; get; }

        /// <summary>
        /// RFID、电子不干胶标签
        /// </summary>
        [TableMapping(FieldName = "rfid_no")]
        public string RfidNo { set; get; }

        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { set; get; }

        #endregion
    }

    #endregion
}
