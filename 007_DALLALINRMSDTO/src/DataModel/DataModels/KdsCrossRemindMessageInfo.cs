/*
 * Row class for the kds_cross_remind_message table. The class attribute names the table, each
 * property attribute names its column, and id is the Int64 primary key. MessageText, MessageData
 * and MessageTitle are plain strings, so any JSON in MessageData stays unparsed here.
 * MessageDataType and MsgType are Int32 codes with no range check. MessageDataId, OrderDishId and
 * OrderId are separate Int64 columns that nothing here keeps in step.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel.DataModels 
{
    /// <summary>
    /// 表KDS_CROSS_REMIND_MESSAGE
    /// </summary>
    [TableMapping(TableName = "kds_cross_remind_message")]
    [Serializable]
    public class KdsCrossRemindMessageInfo:Model
    {
        /// <summary>
        /// KDS提醒消息
        /// </summary>
                        [TableMapping(FieldName = "id", PrimaryKey = true)]
        public Int64 Id { get; set; }

        /// <summary>
        /// 消息数据类型(1:菜品...)
        /// </summary>
                        [TableMapping(FieldName = "message_data_type")]
        public Int32 MessageDataType { get; set; }

        /// <summary>
        /// 消息数据Id(菜品：Order_dish_ID,明细:Order_Dish_Detail_Id)
        /// </summary>
                        [TableMapping(FieldName = "message_data_id")]
        public Int64 MessageDataId { get; set; }

        /// <summary>
        /// 消息内容(1:菜品信息...)
        /// </summary>
                        [TableMapping(FieldName = "message_text")]
        public String MessageText { get; set; }

        /// <summary>
        /// 消息实体(JSON格式)
        /// </summary>
                        [TableMapping(FieldName = "message_data")]
        public String MessageData { get; set; }

        /// <summary>
        /// 消息标题
        /// </summary>
                        [TableMapping(FieldName = "message_title")]
        public String MessageTitle { get; set; }

        /// <summary>
        /// 消息类型：1.厨师用消息 2.服务员用消息  3.收银用消息  4.跑堂用消息
        /// </summary>
                        [TableMapping(FieldName = "msg_type")]
        public Int32 MsgType { get; set; }

        /// <summary>
        /// 菜品编号(菜品)
        /// </summary>
                        [TableMapping(FieldName = "order_dish_id")]
        public Int64 OrderDishId { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
                        [TableMapping(FieldName = "order_id")]
        public Int64 OrderId { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
                        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// This empty constructor leaves the string properties null, the Int64 and Int32 properties
        /// 0 and CreatedOn at DateTime.MinValue until assigned.
        /// </summary>
        public KdsCrossRemindMessageInfo()
        {
        }
    }
}
