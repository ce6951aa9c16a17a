/*
 * Lists bookings for a message feed. Each record carries its own ids, contact details and times.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    public class ApiBookMessageViewModel
    {


        [DataMember]
        public IList<TimeoutBookInfo> TimeoutBookInfoList { get; set; }

        /// <summary>
        /// Times come as preformatted strings, and nothing here parses them. BookOrderId and
        /// TableId are strings, while ApiDiningTableViewModel uses int for both.
        /// </summary>
        public class TimeoutBookInfo
        {
            [DataMember]
            public string BookOrderId { get; set; }


            [DataMember]
            public string TableId { get; set; }


            [DataMember]
            public string TableName { get; set; }


            [DataMember]
            public string BookedBy { get; set; }

            [DataMember]
            public int PeopleNum { get; set; }


            [DataMember]
            public string PhoneNo { get; set; }


            [DataMember]
            public string ArrivedTime { get; set; }


            [DataMember]
            public string CancelTime { get; set; }


            [DataMember]
            public string CurrentTime { get; set; }

            /// <summary>
            /// 超时爽约信息
            /// </summary>
            [DataMember]
            public string DelayInfo { get; set; }


            /// <summary>
            /// An int flag, not a bool.
            /// </summary>
            [DataMember]
            public int IsOnlineOrder { get; set; }
        }

    }
}
