using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.ViewModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using RabbitMQ.Client;

namespace DALLALIN.RMS.Services.RabbitMQ
{
    /// <summary>
    /// 消息队列，消息生产者
    /// 发送消息到指定的队列
    /// 实现这个接口可以发送消息到指定的队列
    /// </summary>
    public interface IMessageProduct
    {
        /// <summary>
        /// 发送消息到指定的队列
        /// </summary>
        /// <param name="message">序列化后的消息实体的JSON字符串</param>
        /// <param name="queueName">队列名称：如果没有指定队列名称，则默认使用当前队列的名称</param>
        void Publish(string message, string queueName = null);
    }
}
