/*
 * Generic envelope carrying a message ID, app ID and operation type, with the operation's body
 * typed by T in data; the other classes are flat body shapes for order-and-desk pairs, a table
 * swap between two desks, and a payment record for one order and desk.
 */
namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd
{
    /// <summary>
    /// data is nullable, so a message whose body is missing or null still deserializes, and a
    /// handler must check it before use.
    /// </summary>
    public class DallalinRequestModel<T>
    {
        /// <summary>
        /// 扣呗呗平台请求消息ID,用于跟踪消息
        /// </summary>
        public string msgid { get; set; } = null!;

        /// <summary>
        /// 第3方app标识
        /// </summary>
        public string appid { get; set; } = null!;

        /// <summary>
        /// 请求功能类型
        /// </summary>
        public string operatetype { get; set; } = null!;

        /// <summary>
        /// 请求内容
        /// </summary>
        public T? data { get; set; }
    }

    /// <summary>
    /// Same two fields as DallalinRequestModel_CancelDesk, kept as a separate type.
    /// </summary>
    public class DallalinRequestModel_OrderDesk
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string orderid { get; set; } = null!;
        /// <summary>
        /// 餐桌编码
        /// </summary>
        public string deskid { get; set; } = null!;
    }

    /// <summary>
    /// Carries both the source and the target desk codes for a single order.
    /// </summary>
    public class DallalinRequestModel_SwapTable
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string orderid { get; set; } = null!;
        /// <summary>
        /// 原始桌台
        /// </summary>
        public string odeskid { get; set; } = null!;
        /// <summary>
        /// 目标桌台
        /// </summary>
        public string tdeskid { get; set; } = null!;
    }
    /// <summary>
    /// 取消后候位
    /// </summary>
    public class DallalinRequestModel_CancelDesk
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string orderid { get; set; } = null!;
        /// <summary>
        /// 餐桌编码
        /// </summary>
        public string deskid { get; set; } = null!;
    }
    /// <summary>
    /// Payment body: money amounts are decimal to avoid binary rounding, counts and tradetime are
    /// int, and othermoney is a string rather than a number.
    /// </summary>
    public class DallalinRequestModel_Paydeskpro
    {
        public string orderid { get; set; } = null!;
        public string deskid { get; set; } = null!;
        public string tradenumber { get; set; } = null!;
        public decimal money { get; set; }
        public decimal paidmoney { get; set; }
        public decimal discount { get; set; }
        public decimal chargemoney { get; set; }
        public decimal pointsmoney { get; set; }
        public int people { get; set; }
        public int tables { get; set; }
        public int tradetime { get; set; }
        public string othermoney { get; set; } = null!;
        public int reservationmoneytype { get; set; }
        public decimal usemoney { get; set; }
        public decimal netincomemoney { get; set; }
    }
}
