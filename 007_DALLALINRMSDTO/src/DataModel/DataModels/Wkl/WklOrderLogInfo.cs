/*
 * Row class for the ol_wkl_order_log table with its own Int32 id primary key. Here yuding_id is an
 * ordinary column, not marked as key, so nothing in this mapping stops several rows from sharing
 * one YudingId. The class carries the same booking columns as WklOrderInfo under the same property
 * names, including YdingUsertel, and adds IsDone, but it has no pos_book_id or dining_order_id.
 * The two classes share no base besides Model, so a column added to one is not added to the other,
 * and copying between them goes property by property. IsDone and StatusCode are separate Int32
 * codes with no range check here.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel.DataModels.Wkl 
{
    /// <summary>
    /// 表Ol_WKL_ORDER_LOG
    /// </summary>
    [TableMapping(TableName = "ol_wkl_order_log")]
    [Serializable]
    public class WklOrderLogInfo:Model
    {
        /// <summary>
        /// 微客来订单日志
        /// </summary>
                        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public Int32 Id { get; set; }

        /// <summary>
        /// 是否已同步：0未处理/1已成功/2已失败
        /// </summary>
                        [TableMapping(FieldName = "is_done")]
        public Int32 IsDone { get; set; }

        /// <summary>
        /// 预订单ID
        /// </summary>
                        [TableMapping(FieldName = "yuding_id")]
        public Int32 YudingId { get; set; }

        /// <summary>
        /// 预约时间
        /// </summary>
                        [TableMapping(FieldName = "yuding_date")]
        public DateTime YudingDate { get; set; }

        /// <summary>
        /// 预约时段(1中2晚)
        /// </summary>
                        [TableMapping(FieldName = "yuding_shiduan")]
        public String YudingShiduan { get; set; }

        /// <summary>
        /// 预订时间(15:20)
        /// </summary>
                        [TableMapping(FieldName = "yuding_ddtime")]
        public String YudingDdtime { get; set; }

        /// <summary>
        /// 预约名称(刘女士)
        /// </summary>
                        [TableMapping(FieldName = "yuding_username")]
        public String YudingUsername { get; set; }

        /// <summary>
        /// 联系方式
        /// </summary>
                        [TableMapping(FieldName = "yuding_usertel")]
        public String YdingUsertel { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
                        [TableMapping(FieldName = "yuding_sex")]
        public String YudingSex { get; set; }

        /// <summary>
        /// 收银账户
        /// </summary>
                        [TableMapping(FieldName = "login_name1")]
        public String LoginName1 { get; set; }

        /// <summary>
        /// 预约桌数
        /// </summary>
                        [TableMapping(FieldName = "yuding_zuoshu")]
        public Int32 YudingZuoshu { get; set; }

        /// <summary>
        /// 预约人数
        /// </summary>
                        [TableMapping(FieldName = "yuding_renshu")]
        public Int32 YudingRenshu { get; set; }

        /// <summary>
        /// 餐标
        /// </summary>
                        [TableMapping(FieldName = "yuding_canbiao")]
        public Decimal YudingCanbiao { get; set; }

        /// <summary>
        /// 预定金额
        /// </summary>
                        [TableMapping(FieldName = "yuding_moneyd")]
        public Decimal YudingMoneyd { get; set; }

        /// <summary>
        /// 预约区域
        /// </summary>
                        [TableMapping(FieldName = "yuding_areas")]
        public String YudingAreas { get; set; }

        /// <summary>
        /// 预约区域ID
        /// </summary>
                        [TableMapping(FieldName = "yuding_areasapi")]
        public String YudingAreasapi { get; set; }

        /// <summary>
        /// 预约桌位列表名称
        /// </summary>
                        [TableMapping(FieldName = "yuding_zuoshus")]
        public String YudingZuoshus { get; set; }

        /// <summary>
        /// 预约桌位人数列表
        /// </summary>
                        [TableMapping(FieldName = "yuding_renshus")]
        public String YudingRenshus { get; set; }

        /// <summary>
        /// 桌位ID
        /// </summary>
                        [TableMapping(FieldName = "yuding_idapi")]
        public String YudingIdapi { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
                        [TableMapping(FieldName = "yuding_statu")]
        public Int32 YudingStatu { get; set; }

        /// <summary>
        /// 菜单(部分下单菜品)菜品名称|菜品价格|数量|ID；菜品名称2|菜品价格2|数量2|ID2....
        /// </summary>
                        [TableMapping(FieldName = "menulist")]
        public String Menulist { get; set; }

        /// <summary>
        /// 数据创建时间
        /// </summary>
                        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 数据修改时间
        /// </summary>
                        [TableMapping(FieldName = "modify_on")]
        public DateTime ModifyOn { get; set; }

        /// <summary>
        /// 数据状态(-1：数据删除;  0:未处理;  1: 已处理)
        /// </summary>
                        [TableMapping(FieldName = "status_code")]
        public Int32 StatusCode { get; set; }

        /// <summary>
        /// This empty constructor leaves IsDone, StatusCode and the other Int32 fields at 0, the
        /// strings null, and the two DateTime fields at DateTime.MinValue until set.
        /// </summary>
        public WklOrderLogInfo()
        {
        }
    }
}
