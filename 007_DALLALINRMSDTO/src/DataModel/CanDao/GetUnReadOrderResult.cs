/*
 * Holds a batch of order-change notices. Root carries a timestamp, the Data list, an isContinue
 * flag, a count and a lastOrderId, and each Data entry is a compact summary of one order with its
 * status, cancel reasons, times and totals. All members are plain getters and setters, so count is
 * not derived from data and must be kept in step by whoever fills it.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    public class GetUnReadOrderResult
    {
        public class Data
        {
            /// <summary>
            /// orderId is a long, the same type as GetOrderResult.Root.orderId, so a notice can be
            /// matched to a full order without narrowing.
            /// </summary>
            private long _orderId;
            public long orderId
            {
                get { return _orderId; }
                set { _orderId = value; } 
            }

            private int _storeId;
            public int storeId
            {
                get { return _storeId; }
                set { _storeId = value; }
            }

            private int _oldStoreId;
            public int oldStoreId
            {
                get { return _oldStoreId; }
                set { _oldStoreId = value; }
            }

            private string _storeName;
            public string storeName
            {
                get { return _storeName; }
                set { _storeName = value;}
            }

            private int _brandId;
            public int brandId
            {
                get { return _brandId; }
                set { _brandId = value; }
            }

            //订单状态，0-初始状态订单，1--待接收，2-商户已接单，3-商户已完成出餐，4-商户拒单，5-配送员接单，
            //6-配送员送达，9-微信侧退款，10-第三方平台客户端取消，100-渠道侧确认退款。
            private int _status;
            public int status
            {
                get { return _status; }
                set { _status = value; }  
            }

            //原因大类：0-商户端操作，1-门店无法制作，2-配送无法完成， 3-顾客取消，
            //4-ERP对接异常（ERP后置场景使用）， 5-新零售，10-其他原因
            private int _cancelBigReason;
            /// <summary>
            /// Both reason fields default to 0, which the listed values treat as a real reason. An
            /// unset reason therefore cannot be told apart from that reason.
            /// </summary>
            public int cancelBigReason
            {
                get { return _cancelBigReason; }
                set { _cancelBigReason = value; }   
            }

            //原因小类：对应大类之下的原因
            private int _cancelSmallReason;
            public int cancelSmallReason
            {
                get { return _cancelSmallReason; }
                set { _cancelSmallReason = value; }
            }

            private bool _isThirdDistribute;
            public bool isThirdDistribute
            {
                get { return _isThirdDistribute; }
                set { _isThirdDistribute = value; }
            }

            /// <summary>
            /// Both times are non-nullable DateTime values, so an absent time reads as
            /// DateTime.MinValue.
            /// </summary>
            private DateTime _lastStatusUpdatedTime;
            public DateTime lastStatusUpdatedTime
            {
                get { return _lastStatusUpdatedTime; }
                set { _lastStatusUpdatedTime = value; }
            }

            private DateTime _createTime;
            public DateTime createTime
            {
                get { return _createTime; }
                set { _createTime = value; }
            }

            /// <summary>
            /// changedTotalPrice is a separate field from totalPrice. totalPrice 50 with
            /// changedTotalPrice 45 and isChanged false is representable, so read the changed total
            /// only when isChanged is true.
            /// </summary>
            private decimal _totalPrice;
            public decimal totalPrice
            {
                get { return _totalPrice; }
                set { _totalPrice = value; }
            }

            private bool _isChanged;
            public bool isChanged
            {
                get { return _isChanged; }
                set { _isChanged = value; }
            }

            private int _userId;
            public int userId
            {
                get { return _userId; }
                set { _userId = value; }
            }

            private decimal _changedTotalPrice;
            public decimal changedTotalPrice
            {
                get { return _changedTotalPrice;}
                set { _changedTotalPrice = value; }
            }
        }

        public class Root
        {
            /// <summary>
            /// timestamp is a DateTime and reads DateTime.MinValue when absent.
            /// </summary>
            private DateTime _timestamp;
            public DateTime timestamp
            {
                get { return _timestamp; }
                set { _timestamp = value; }   
            }

            private List<Data> _data;
            public List<Data> data
            {
                get { return _data; }
                set { _data = value; } 
            }

            /// <summary>
            /// isContinue, count and lastOrderId are stored as given. None of them is computed from
            /// the data list.
            /// </summary>
            private bool _isContinue;
            public bool isContinue
            {
                get { return _isContinue; }
                set { _isContinue = value; }
            }

            private int _count;
            public int count
            {
                get { return _count; }
                set { _count = value; }  
            }

            private int _lastOrderId;
            public int lastOrderId
            {
                get { return _lastOrderId; }
                set { _lastOrderId = value; }
            }
        }
    }
}
