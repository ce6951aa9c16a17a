/*
 * Sends each pending add-dish message to its fan through ROMWeiXinProxy, then marks that queue
 * entry as successful, one entry at a time. An exception while sending ends the loop and leaves
 * that entry and all later ones pending.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.API
{
    /// <summary>
    /// 加菜消息队列：把待发送的加菜消息推送给微信粉丝
    /// </summary>
    public static class UploadMessageQueueService
    {
        /// <summary>
        /// 发送待发送的消息，发送后标记为已发送
        /// </summary>
        public static void DisposeMessageQueue()
        {
            foreach (var item in UploadMessageQueueBiz.Instance.GetPendingMessageQueue())
            {
                ROMWeiXinProxy.Instance.SendAddDishTemplate(item.DishNum, item.DishAmount, item.OnlineFansId);
                UploadMessageQueueBiz.Instance.UpdateMessageStatus(item.UploadMessageQueueId, UploadMessageQueueStatusType.Success);
            }
        }
    }
}
