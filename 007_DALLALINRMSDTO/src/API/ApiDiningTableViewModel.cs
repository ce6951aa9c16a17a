/*
 * Carries the floor plan and the live table state in one payload: floors, table types, fixed table
 * definitions and per-table status records. Tables point at floors and types by FloorId and
 * DiningTableTypeId. Status records point back at tables by TableId and may embed a BookInfo.
 * Fixed data and changing data sit in separate lists, so a client joins them by id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
	/// <summary>
	/// 餐台信息
	/// </summary>
	public class ApiDiningTableViewModel
    {
        [DataMember]
        public IList<Floor> FloorList { get; set; }

        [DataMember]
        public IList<DiningTableType> DiningTableTypeList { get; set; }

        /// <summary>
        /// Fixed table definitions. Their live state is kept in DiningTableStatusList.
        /// </summary>
        [DataMember]
        public IList<DiningTable> DiningTableList { get; set; }

        [DataMember]
        public IList<DiningTableStatus> DiningTableStatusList { get; set; }

        public class Floor
        {

            [DataMember]
            public int FloorId { get; set; }

            [DataMember]
            public string FloorName { get; set; }

        }

        public class DiningTableType
        {


            [DataMember]
            public int DiningTableTypeId { get; set; }

            [DataMember]
            public string DiningTableTypeName { get; set; }

        }

        /// <summary>
        /// TableFeeStr holds the fee as text, not as a number.
        /// </summary>
        public class DiningTable
        {


            [DataMember]
            public int TableId { get; set; }

            [DataMember]
            public string TableName { get; set; }

            [DataMember]
            public string TableSerial { get; set; }

            /// <summary>
            /// An int flag, like IsMainTable and IsAbleCancelTable on the status record.
            /// </summary>
            [DataMember]
            public int IsVirtualTable { get; set; }

            [DataMember]
            public int DiningTableTypeId { get; set; }

            [DataMember]
            public int FloorId { get; set; }

            [DataMember]
            public int Capacity { get; set; }

            [DataMember]
            public string TableFeeStr { get; set; }

            [DataMember]
            public string DiningRemark { get; set; }

        }

        /// <summary>
        /// Repeats TableName and TableSerial from the table definition, so a status record can be
        /// shown without a lookup.
        /// </summary>
        public class DiningTableStatus
        {
            [DataMember]
            public int TableId { get; set; }

            [DataMember]
            public string TableName { get; set; }

            /// <summary>
            /// An int code whose values are not set in this file.
            /// </summary>
            [DataMember]
            public int TableStatus { get; set; }


            [DataMember]
            public int PeopleNum { get; set; }

            /// <summary>
            /// The order and consumption ids are strings, while the table ids are ints.
            /// </summary>
            [DataMember]
            public string DiningOrderId { get; set; }

            [DataMember]
            public string ConsumptionId { get; set; }

            [DataMember]
            public int GroupSerial { get; set; }

            [DataMember]
            public string GroupName { get; set; }


            /// <summary>
            /// Names another table by id and name, next to the IsMainTable flag.
            /// </summary>
            [DataMember]
            public int BelongDiningTableId { get; set; }

            [DataMember]
            public string BelongDiningTableName { get; set; }

            /// <summary>
            /// Order total as a decimal, sent with the status and not worked out here.
            /// </summary>
            [DataMember]
            public decimal OrderAmount { get; set; }

            [DataMember]
            public int IsMainTable { get; set; }

            /// <summary>
            /// The booking travels inline as a whole record, not as an id.
            /// </summary>
            [DataMember]
            public BookInfo BookDetail { get; set; }

            [DataMember]
            public string WaiterName { get; set; }


            [DataMember]
            public int BusinessTimespanId { get; set; }

            [DataMember]
            public int VirtualTableSerial { get; set; }

            /// <summary>
            /// An int id kept next to the WaiterName string.
            /// </summary>
            [DataMember]
            public int Waiter { get; set; }

            /// <summary>
            /// 能否取消台位 0 否 1 是
            /// </summary>
            [DataMember]
            public int IsAbleCancelTable { get; set; }
            /// <summary>
            /// 楼层ID
            /// </summary>
            [DataMember]
            public int FloorSettingId { get; set; }

            [DataMember]
            public string TableSerial { get; set; }

            /// <summary>
            /// A second head count, kept apart from PeopleNum.
            /// </summary>
            [DataMember]
            public int TablePeopleNum { get; set; }
        }

        /// <summary>
        /// Arrival and cancel times are strings. BookOrderId is an int here, but a string in
        /// ApiBookMessageViewModel.
        /// </summary>
        public class BookInfo
        {

            [DataMember]
            public int BookOrderId { get; set; }

            /// <summary>
            /// The property name is spelled BookSerail, and serialized clients see that name.
            /// </summary>
            [DataMember]
            public string BookSerail { get; set; }

            [DataMember]
            public string BookUser { get; set; }

            [DataMember]
            public string BookMobile { get; set; }

            [DataMember]
            public string BookArriveTime { get; set; }

            [DataMember]
            public string BookCancelTime { get; set; }

            [DataMember]
            public string BookSalesmanName { get; set; }

        }
    }
}
