using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels.ThirdTakeout.Yms
{
    /// <summary>
    /// Booking dish payload. Marked Serializable so it can be binary-copied.
    /// </summary>
    [Serializable]
    public class YmsBookOrderDishVModel
    {
        /// <summary>
        /// 预订单号
        /// </summary>
        public string resv_order { get; set; }
        /// <summary>
        /// 菜品糖名
        /// </summary>
        public List<YmsBookOrderNormalDishVModel> items { get; set; }
        /// <summary>
        /// 套餐菜品
        /// </summary>
        public List<YmsBookOrderPackageDishVModel> pkgList { get; set; }
    }
    [Serializable]
    public class YmsBookOrderNormalDishVModel
    {
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string item_id { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string item_name { get; set; }
        /// <summary>
        /// 菜品单位
        /// </summary>
        public string unit_name { get; set; }
        /// <summary>
        /// 规格编号
        /// </summary>
        public string size_id { get; set; }
        /// <summary>
        /// 规错名称
        /// </summary>
        public string size_name { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal qty { get; set; }
        /// <summary>
        /// 菜品价格
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 菜品做法
        /// </summary>
        public List<string> method_names { get; set; }
        /// <summary>
        /// 因第五声暂时没给菜品相关字段，信息捕捞增加该字段你用于分辨是正常菜品还是获取
        /// </summary>
        public int isTempMenu { get; set; }
        /// <summary>
        /// 小类编码
        /// </summary>
        public string xlbh { get; set; }


    }

}
