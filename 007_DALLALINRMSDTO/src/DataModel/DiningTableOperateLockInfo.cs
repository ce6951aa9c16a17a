/*
 * Maps one row of dining_table_operate_lock, which records who holds an operation lock and from
 * where. Each row holds the lock time, the locking machine's IP, MAC and session id, the operator
 * and user ids, and the order status at locking time.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// LockId is a long primary key, like the order keys. LockIp, LockMac and LockSessionId are
    /// plain strings with no length or format check in this class, so any checks must be done by
    /// the code that fills them. LockSource and LockOrderStatus are bare int codes, and the class
    /// gives no meaning to their values.
    /// </summary>
    [Serializable]
    [TableMapping(TableName="dining_table_operate_lock")]
    public class DiningTableOperateLockInfo : Model
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [TableMapping(FieldName = "lock_id", PrimaryKey = true)]
        public long LockId { get; set; }

        /// <summary>
        /// 区分整单操作锁，其值对应整单id
        /// </summary>
        [TableMapping(FieldName = "whole_bill_id")]
        public long WholeBillId { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        [TableMapping(FieldName = "lock_source")]
        public int LockSource { get; set; }

        /// <summary>
        /// 加锁时间
        /// </summary>
        [TableMapping(FieldName = "lock_time")]
        public DateTime LockTime { get; set; }

        /// <summary>
        /// 加锁机器的IP
        /// </summary>
        [TableMapping(FieldName = "lock_ip")]
        public string LockIp { get; set; }

        /// <summary>
        /// 加锁机器的MAC
        /// </summary>
        [TableMapping(FieldName = "lock_mac")]
        public string LockMac { get; set; }

        /// <summary>
        /// 加锁机器的SID
        /// </summary>
        [TableMapping(FieldName = "lock_session_id")]
        public string LockSessionId { get; set; }

        /// <summary>
        /// 加锁订单状态
        /// </summary>
        [TableMapping(FieldName = "lock_order_status")]
        public int LockOrderStatus { get; set; }

        /// <summary>
        /// 加锁员工
        /// </summary>
        [TableMapping(FieldName = "lock_operator")]
        public int LockOperator { get; set; }

        /// <summary>
        /// 加锁用户
        /// </summary>
        [TableMapping(FieldName = "lock_user")]
        public int LockUser { get; set; }
    }
}
