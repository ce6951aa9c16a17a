/*
 * Sends messages to RabbitMQ queues through the default exchange, with the routing key set to the
 * queue name. Every Publish opens its own connection and channel from the shared RabbitMQFactory
 * settings, declares the queue as durable, sends one persistent UTF-8 message and closes
 * everything before returning. Instances are normally obtained per queue name through
 * RabbitMQFactory.CreateProduct.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.ViewModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.RabbitMQ;
using RabbitMQ.Client;
using System;
using System.Data;

namespace DALLALIN.RMS.Services.RabbitMQ
{
    /// <summary>
    /// 消息队列，消息生产者
    /// 发送消息到指定的队列
    /// </summary>
    public class MessageProduct : IMessageProduct
    {
        /// <summary>
        /// 是否永久生效
        /// </summary>
        private const bool isDurable = true;

        /// <summary>
        /// Queue used whenever Publish is called without a queue name.
        /// </summary>
        private string _queueName { get; set; }

        public MessageProduct(string queueName)
        {
            _queueName = queueName;
        }

        public void Publish(string message, string queueName = null)
        {
            // Only null falls back to the constructor's queue name.
            if (queueName == null)
                queueName = _queueName;
            ConnectionFactory _factory = RabbitMQFactory.Instance.CreateProductFactory();
            // Opened outside the try, so if CreateConnection throws there is no connection to
            // close and the exception reaches the caller.
            IConnection conn = _factory.CreateConnection($"pritero:{RMSDateTime.Now.ToString("yyyyMMdd-HHmmss")}");//创建连接
            LogUtil.Info($"开始创建MQ连接发送消息");
            try
            {
            // The using closes the channel before finally closes the connection.
            using (IModel channel = conn.CreateModel())
            {
                //设置请求超时时间
                channel.ContinuationTimeout = TimeSpan.FromSeconds(3);
                //声明队列。如果我们确定这个队列被创建过，可以省略这一步
                //durable 设置队列是否持久化
                channel.QueueDeclare(queue: queueName, durable: true, exclusive: false, autoDelete: false, arguments: null);
                var properties = channel.CreateBasicProperties();
                properties.Persistent = true;//开启队列持久化
                properties.DeliveryMode = 2;//开启消息持久化

                //消息通过utf-8转换成byte数组（支持中文）
                byte[] body = System.Text.Encoding.UTF8.GetBytes(message);
                //生产者这里将Exchange给为了"".也就是AMQP default
                //当使用了AMQP default之后， 消息直接投入到与RouteKey相同名称的队列内。
                //这里, 就是直接把消息通过RouteKey投递到与其名字相同的队列中去。
                channel.BasicPublish(
                    exchange: "",
                    routingKey: queueName,
                    basicProperties: properties,
                    body: body);
            }
            }
            finally
            {
            // The connection is closed only while it is still open, and is disposed in every case,
            // including when BasicPublish or QueueDeclare throws.
            if (conn.IsOpen)
            {
                conn.Close();
                conn.Abort();
            }
            // Dispose runs whether or not the connection was still open.
            conn.Dispose();
            }
        }
    }
}
