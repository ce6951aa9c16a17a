/*
 * Row class for the ol_wkl_order table. The class TableMapping names the table and each property's
 * TableMapping names a column, with yuding_id as an Int32 primary key, DiningOrderId as Int64 and
 * PosBookId as Int32. Several values are kept as raw strings: YudingDdtime holds a time of day as
 * text, YudingShiduan holds a period code as text, and Menulist packs many dish entries into one
 * string that nothing here splits or checks. YudingZuoshu and YudingRenshu are Int32 counts, while
 * YudingZuoshus and YudingRenshus are list strings, so a count and its list can disagree unless
 * the writer keeps them matched. The property YdingUsertel binds to column yuding_usertel through
 * its attribute, so the column comes from FieldName and not from the property name.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel.DataModels.Wkl 
{
    /// <summary>
    /// 表Ol_WKL_ORDER
    /// </summary>
    [TableMapping(TableName = "ol_wkl_order")]
    [Serializable]
    public class WklOrderInfo:Model
    {
        /// <summary>
        /// 微客来预订单
        /// </summary>
                        [TableMapping(FieldName = "yuding_id", PrimaryKey = true)]
        public Int32 YudingId { get; set; }

        /// <summary>
        /// 订座单ID
        /// </summary>
                        [TableMapping(FieldName = "pos_book_id")]
        public Int32 PosBookId { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
                        [TableMapping(FieldName = "dining_order_id")]
        public Int64 DiningOrderId { get; set; }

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
        /// 微客来收银账户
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
        /// The constructor assigns nothing, so strings stay null, Int32 codes such as YudingStatu
        /// and StatusCode start at 0, the Decimal amounts start at 0m, and CreatedOn and ModifyOn
        /// start at DateTime.MinValue. A caller has to set each field it needs before use.
        /// </summary>
        public WklOrderInfo()
        {
        }
    }
}
