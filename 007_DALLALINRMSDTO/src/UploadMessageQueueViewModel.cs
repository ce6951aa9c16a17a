using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Summary of one queued upload message, with the dish count and dish total of its order.
    /// </summary>
    public class UploadMessageQueueViewModel
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MessageText { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 队列ID
        /// </summary>
        public long UploadMessageQueueId { get; set; }

        /// <summary>
        /// 微粉ID
        /// </summary>
        public int OnlineFansId { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal DishNum { get; set; }

        /// <summary>
        /// 菜品总额
        /// </summary>
        public decimal DishAmount { get; set; }

    }

}
