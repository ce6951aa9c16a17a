using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;
using System.Xml.Serialization;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    ///  划菜单
    /// </summary>
    [TableMapping(TableName = "kds_cross_order_dish")]
    public class KdsCrossOrderDishInfo : Model
    {
        /// <summary>
        /// 本地库表名
        /// </summary>
        public const string RMS_MAIN_TABLE = "kds_cross_order_dish";

        public KdsCrossOrderDishInfo() { }

        /// <summary>
        ///  划菜单编号
        /// </summary>
        [TableMapping(FieldName = "cross_id", PrimaryKey = true)]
        public long CrossId { get; set; }

        /// <summary>
        ///  单型菜ID、套餐菜ID
        /// </summary>
        [TableMapping(FieldName = "order_dish_id")]
        public long OrderDishId { get; set; }

        /// <summary>
        ///  桌台ID
        /// </summary>
        [TableMapping(FieldName = "dining_table_id")]
        public int DiningTableId { get; set; }

        /// <summary>
        ///  桌台名称
        /// </summary>
        [TableMapping(FieldName = "dining_table_name")]
        public string DiningTableName { get; set; }

        /// <summary>
        ///  消费单号
        /// </summary>
        [TableMapping(FieldName = "consumption_id")]
        public long ConsumptionId { get; set; }

        /// <summary>
        ///  订单号
        /// </summary>
        [TableMapping(FieldName = "dining_order_id")]
        public long DiningOrderId { get; set; }

        /// <summary>
        ///  退菜单编号
        /// </summary>
        [TableMapping(FieldName = "return_cross_id")]
        public long ReturnCrossId { get; set; }

        /// <summary>
        ///  0 退菜  1 加菜 2 划菜重做 3 划菜赠送 5反结账退菜
        /// </summary>
        [TableMapping(FieldName = "is_add_dish")]
        public int IsAddDish { get; set; }

        /// <summary>
        ///  消费单流水号
        /// </summary>
        [TableMapping(FieldName = "consumption_serial_number")]
        public string ConsumptionSerialNumber { get; set; }

        /// <summary>
        ///  账单营业时间
        /// </summary>
        [TableMapping(FieldName = "business_date")]
        public DateTime BusinessDate { get; set; }

        /// <summary>
        ///  下单方式，0 点菜宝 1 平板  2 智能客服机  6 收银客户端  8 微信小程序下单  9 服务员助手 11小程序自助结算台 12收银台服务员助手
        /// </summary>
        [TableMapping(FieldName = "order_source")]
        public int OrderSource { get; set; }

        /// <summary>
        ///  小吃类型，1单点 2#慢
        /// </summary>
        [TableMapping(FieldName = "snack_type")]
        public int SnackType { get; set; }

        /// <summary>
        ///  是否外卖菜品
        /// </summary>
        [TableMapping(FieldName = "is_takeout")]
        public int IsTakeout { get; set; }

        /// <summary>
        ///  是否退菜菜品
        /// </summary>
        [TableMapping(FieldName = "is_return_dish")]
        public int IsReturnDish { get; set; }

        /// <summary>
        ///  点菜宝下单(1 先付不等待 0 先付等待)
        /// </summary>
        [TableMapping(FieldName = "order_property")]
        public int OrderProperty { get; set; }

        /// <summary>
        ///  划菜模式 0传统  1广式
        /// </summary>
        [TableMapping(FieldName = "cross_mode")]
        public int CrossMode { get; set; }

        /// <summary>
        ///  餐段ID
        /// </summary>
        [TableMapping(FieldName = "business_timespan_id")]
        public int BusinessTimespanId { get; set; }

        /// <summary>
        ///  外卖订单serial_number
        /// </summary>
        [TableMapping(FieldName = "takeout_serial")]
        public string TakeoutSerial { get; set; }

        /// <summary>
        ///  备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        ///  外卖平台， 0 美团，1 饿了么，2 大众点评，3 其他，4商家自建'
        /// </summary>
        [TableMapping(FieldName = "takeout_platform")]
        public int TakeoutPlatform { get; set; }

        /// <summary>
        ///  单型菜菜品ID
        /// </summary>
        [TableMapping(FieldName = "dish_id")]
        public int DishId { get; set; }

        /// <summary>
        ///  菜品单位ID
        /// </summary>
        [TableMapping(FieldName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        ///  菜品出单部门ID
        /// </summary>
        [TableMapping(FieldName = "dish_department_id")]
        public int DishDepartmentId { get; set; }

        /// <summary>
        ///  菜品类型ID
        /// </summary>
        [TableMapping(FieldName = "dish_type_id")]
        public int DishTypeId { get; set; }

        /// <summary>
        ///  类型名称
        /// </summary>
        [TableMapping(FieldName = "dish_type_name")]
        public string DishTypeName { get; set; }

        /// <summary>
        ///  点菜份数(菜品数量)。最多8位小数。
        /// </summary>
        [TableMapping(FieldName = "dish_num")]
        public decimal DishNum { get; set; }

        /// <summary>
        ///  退菜份数(非退菜数量时值为0)。最多8位小数。
        /// </summary>
        [TableMapping(FieldName = "return_dish_num")]
        public decimal ReturnDishNum { get; set; }

        /// <summary>
        ///  菜品进厨大部门时间
        /// </summary>
        [TableMapping(FieldName = "cross_begin_time")]
        public DateTime CrossBeginTime { get; set; }

        /// <summary>
        ///  菜品完成时间（划菜完成）
        /// </summary>
        [TableMapping(FieldName = "cross_end_time")]
        public DateTime CrossEndTime { get; set; }

        /// <summary>
        ///  划菜阶段状态 0未出厨 1已出厨 2已完成
        /// </summary>
        [TableMapping(FieldName = "cross_status")]
        public int CrossStatus { get; set; }

        /// <summary>
        ///  0 否 1 是 是否需称重菜品,1没有称重的单位
        /// </summary>
        [TableMapping(FieldName = "is_wait_call")]
        public int IsWaitCall { get; set; }

        /// <summary>
        ///  0 未确认 1 确认 菜品是否称重,不是称重菜品值为1
        /// </summary>
        [TableMapping(FieldName = "is_confirm_weight")]
        public int IsConfirmWeight { get; set; }

        /// <summary>
        ///  菜品称重超时时间 单位：秒
        /// </summary>
        [TableMapping(FieldName = "over_time1")]
        public int OverTime1 { get; set; }

        /// <summary>
        ///  菜品预计完成时间 单位：秒
        /// </summary>
        [TableMapping(FieldName = "over_time2")]
        public int OverTime2 { get; set; }

        /// <summary>
        ///  菜品预计回传时间 单位：秒
        /// </summary>
        [TableMapping(FieldName = "over_time3")]
        public int OverTime3 { get; set; }

        /// <summary>
        ///  看辅档菜品超时类型 0 cross_time 1 over_time1 2 over_time2  3 over_time3
        /// </summary>
        [TableMapping(FieldName = "timeout_type")]
        public int TimeoutType { get; set; }

        /// <summary>
        ///  外卖菜品出单时间
        /// </summary>
        [TableMapping(FieldName = "takeout_delivery_time")]
        public DateTime TakeoutDeliveryTime { get; set; }

        /// <summary>
        ///  备菜类备餐标记 0：无 1：即起 2：暂缓
        /// </summary>
        [TableMapping(FieldName = "dish_mark")]
        public int DishMark { get; set; }

        /// <summary>
        ///  菜品制作性质 1 是打浆菜
        /// </summary>
        [TableMapping(FieldName = "dish_property")]
        public int DishProperty { get; set; }

        /// <summary>
        ///  菜品名称
        /// </summary>
        [TableMapping(FieldName = "dish_name")]
        public string DishName { get; set; }

        /// <summary>
        ///  菜品单位名称
        /// </summary>
        [TableMapping(FieldName = "unit_name")]
        public string UnitName { get; set; }

        /// <summary>
        ///  烹制要求
        /// </summary>
        [TableMapping(FieldName = "cooking_desc")]
        public string CookingDesc { get; set; }

        /// <summary>
        ///  点菜宝卡号
        /// </summary>
        [TableMapping(FieldName = "dish_card_no")]
        public string DishCardNo { get; set; }

        /// <summary>
        ///  当前阶段
        /// </summary>
        [TableMapping(FieldName = "current_stage")]
        public int CurrentStage { get; set; }

        /// <summary>
        ///  备菜阶段
        /// </summary>
        [TableMapping(FieldName = "prepare_stage")]
        public int PrepareStage { get; set; }

        /// <summary>
        ///  备菜阶段开始处理的服务员ID
        /// </summary>
        [TableMapping(FieldName = "prepare_dispose_salesman_id")]
        public int PrepareDisposeSalesmanId { get; set; }

        /// <summary>
        ///  备菜阶段开始处理的后台操作员ID
        /// </summary>
        [TableMapping(FieldName = "prepare_dispose_operator_id")]
        public int PrepareDisposeOperatorId { get; set; }

        /// <summary>
        ///  备菜阶段开始处理时间
        /// </summary>
        [TableMapping(FieldName = "prepare_dispose_time")]
        public DateTime PrepareDisposeTime { get; set; }

        /// <summary>
        ///  备菜阶段进厨大部门时间至开始处理时间，单位/分钟
        /// </summary>
        [TableMapping(FieldName = "prepare_dispose_total_minutes")]
        public decimal PrepareDisposeTotalMinutes { get; set; }

        /// <summary>
        ///  备菜阶段开始称重的服务员ID
        /// </summary>
        [TableMapping(FieldName = "prepare_weight_salesman_id")]
        public int PrepareWeightSalesmanId { get; set; }

        /// <summary>
        ///  备菜阶段开始称重的后台操作员ID
        /// </summary>
        [TableMapping(FieldName = "prepare_weight_operator_id")]
        public int PrepareWeightOperatorId { get; set; }

        /// <summary>
        ///  备菜阶段开始称重时间
        /// </summary>
        [TableMapping(FieldName = "prepare_weight_time")]
        public DateTime PrepareWeightTime { get; set; }

        /// <summary>
        ///  备菜阶段进厨大部门时间至开始称重时间，单位/分钟
        /// </summary>
        [TableMapping(FieldName = "prepare_weight_total_minutes")]
        public decimal PrepareWeightTotalMinutes { get; set; }

        /// <summary>
        ///  备菜阶段完成的服务员ID
        /// </summary>
        [TableMapping(FieldName = "prepare_end_salesman_id")]
        public int PrepareEndSalesmanId { get; set; }

        /// <summary>
        ///  备菜阶段完成的后台操作员ID
        /// </summary>
        [TableMapping(FieldName = "prepare_end_operator_id")]
        public int PrepareEndOperatorId { get; set; }

        /// <summary>
        ///  备菜阶段完成时间
        /// </summary>
        [TableMapping(FieldName = "prepare_end_time")]
        public DateTime PrepareEndTime { get; set; }

        /// <summary>
        ///  备菜阶段进厨大部门时间至完成时间，单位/分钟
        /// </summary>
        [TableMapping(FieldName = "prepare_end_total_minutes")]
        public decimal PrepareEndTotalMinutes { get; set; }

        /// <summary>
        ///  制作阶段
        /// </summary>
        [TableMapping(FieldName = "maked_stage")]
        public int MakedStage { get; set; }

        /// <summary>
        ///  制作阶段被分配的服务员ID
        /// </summary>
        [TableMapping(FieldName = "maked_assigned_salesman_id")]
        public int MakedAssignedSalesmanId { get; set; }

        /// <summary>
        ///  制作阶段被分配的后台操作员ID
        /// </summary>
        [TableMapping(FieldName = "maked_assigned_operator_id")]
        public int MakedAssignedOperatorId { get; set; }

        /// <summary>
        ///  制作阶段被分配时间
        /// </summary>
        [TableMapping(FieldName = "maked_assigned_time")]
        public DateTime MakedAssignedTime { get; set; }

        /// <summary>
        ///  制作阶段进厨大部门时间至被分配时间，单位/分钟
        /// </summary>
        [TableMapping(FieldName = "maked_assigned_total_minutes")]
        public decimal MakedAssignedTotalMinutes { get; set; }

        /// <summary>
        ///  制作阶段完成的服务员ID
        /// </summary>
        [TableMapping(FieldName = "maked_end_salesman_id")]
        public int MakedEndSalesmanId { get; set; }

        /// <summary>
        ///  制作阶段完成的后台操作员ID
        /// </summary>
        [TableMapping(FieldName = "maked_end_operator_id")]
        public int MakedEndOperatorId { get; set; }

        /// <summary>
        ///  制作阶段完成时间
        /// </summary>
        [TableMapping(FieldName = "maked_end_time")]
        public DateTime MakedEndTime { get; set; }

        /// <summary>
        ///  制作阶段进厨大部门时间至完成时间，单位/分钟
        /// </summary>
        [TableMapping(FieldName = "maked_end_total_minutes")]
        public decimal MakedEndTotalMinutes { get; set; }

        /// <summary>
        ///  服务阶段
        /// </summary>
        [TableMapping(FieldName = "service_stage")]
        public int ServiceStage { get; set; }

        /// <summary>
        ///  服务阶段完成的服务员ID
        /// </summary>
        [TableMapping(FieldName = "service_end_salesman_id")]
        public int ServiceEndSalesmanId { get; set; }

        /// <summary>
        ///  服务阶段完成的后台操作员ID
        /// </summary>
        [TableMapping(FieldName = "service_end_operator_id")]
        public int ServiceEndOperatorId { get; set; }

        /// <summary>
        ///  服务阶段完成时间
        /// </summary>
        [TableMapping(FieldName = "service_end_time")]
        public DateTime ServiceEndTime { get; set; }

        /// <summary>
        ///  服务阶段进厨大部门时间至完成时间，单位/分钟
        /// </summary>
        [TableMapping(FieldName = "service_end_total_minutes")]
        public decimal ServiceEndTotalMinutes { get; set; }

        /// <summary>
        ///  转厨人ID
        /// </summary>
        [TableMapping(FieldName = "cross_user")]
        public int CrossUser { get; set; }

        /// <summary>
        ///  创建者业务实体Id
        /// </summary>
        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }

        /// <summary>
        ///  创建人Id
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        ///  创建日期
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        ///  修改人ID
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        ///  修改日期
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        ///  信息状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        ///  催菜时间
        /// </summary>
        [TableMapping(FieldName = "reminder_dish_time")]
        public DateTime ReminderDishTime { get; set; }

        /// <summary>
        ///  退菜时间
        /// </summary>
        [TableMapping(FieldName = "return_dish_time")]
        public DateTime ReturnDishTime { get; set; }

        /// <summary>
        ///  换桌时间
        /// </summary>
        [TableMapping(FieldName = "switch_table_time")]
        public DateTime SwitchTableTime { get; set; }

        /// <summary>
        ///  起菜时间
        /// </summary>
        [TableMapping(FieldName = "takeup_dish_time")]
        public DateTime TakeupDishTime { get; set; }

        /// <summary>
        ///  紧急时间
        /// </summary>
        [TableMapping(FieldName = "urgent_dish_time")]
        public DateTime UrgentDishTime { get; set; }
    }
}
