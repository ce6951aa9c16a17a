using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.ViewModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using RabbitMQ.Client;
using System;

namespace DALLALIN.RMS.Services.RabbitMQ
{
    /// <summary>
    /// 消息队列，消息消费者
    /// 监听指定的队列
    /// 实现这个接口可以监听消息队列，队列中有消息，
    /// 服务器会自动连接执行 后台任务
    /// </summary>
    public interface IMessageCustomer
    {
        /// <summary>
        /// 接收消息后的回调处理
        /// </summary>
        Func<string, bool> ReceiveMessageCallback { get; set; }

        /// <summary>
        /// 队列的消息数
        /// </summary>
        uint MessageCount { get; }

        /// <summary>
        /// 监听队列
        /// </summary>
        void StartListening();
    }
}
