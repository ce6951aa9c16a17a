/*
 * Listens to one durable RabbitMQ queue and hands each message body, decoded as UTF-8, to the
 * callback given at construction. Start runs the reconnect loop directly, and Consume registers
 * that same loop on the connection's shutdown event, so a dropped connection re-enters it. Each
 * round of the loop first clears the old channel and connection, then Consume opens a fresh
 * connection from the shared RabbitMQFactory settings, declares the queue, limits prefetch to one
 * message and attaches a consumer that acknowledges manually. Connection attempts are capped per
 * hour through maxCount and lastConnectTime, which every entry into the loop shares.
 */
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.ViewModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.RabbitMQ;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Data;
using System.Threading;

namespace DALLALIN.RMS.Services.Book
{
    public class KbdListenService
    {
        private Action<string> ReceiveData;
        private IModel _channel;
        private IConnection _con;
        private ConnectionFactory _factory;
        /// <summary>
        /// Number of connection attempts made in the current one-hour window; reset to 0 when the
        /// window rolls over.
        /// </summary>
        private int maxCount = 0;
        /// <summary>
        /// Start of the current attempt window; MinValue makes the very first check in the loop
        /// open a new window.
        /// </summary>
        private DateTime lastConnectTime = RMSDateTime.MinValue;
        /// <summary>
        /// Kept private so an instance always has a queue name and a callback.
        /// </summary>
        private KbdListenService()
        {

        }
        public KbdListenService(string queneName, Action<string> receiveData)
        {
            this.QueueName = queneName;
            ReceiveData = receiveData;
        }

        /// <summary>
        /// 队列名称
        /// </summary>
        public string QueueName { get; set; }
        /// <summary>
        /// 队列消费者消息是否直接投递
        /// 默认为 true
        /// </summary>
        public virtual bool HandledToDelivery { get { return true; } }

        /// <summary>
        /// 开始监听
        /// </summary>
        public void Start()
        {
            LogUtil.Info("启动队列" + this.QueueName);
            // The shutdown handler ignores its arguments, so Start reuses it with nulls; the call
            // returns only once the loop breaks.
            Connection_ConnectionShutdown(null, null);
        }

        /// <summary>
        /// 释放连接资源
        /// </summary>
        /// <returns>返回释放是否正常</returns>
        private bool ClearResource()
        {
            LogUtil.Info("关闭队列" + this.QueueName + "的信道和连接");
            // Stays true unless closing the channel or the connection throws; the fields are
            // nulled either way.
            bool result = true;
            //清除信道
            if (_channel != null && _channel.IsOpen)
            {
                try
                {
                    _channel.Close();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("尝试关闭RabbitMQ信道遇到错误", ex);
                    result = false;
                }
                _channel = null;
            }
            //清除连接
            if (_con != null && _con.IsOpen)
            {
                try
                {
                    // Unsubscribed before Close so that closing the connection here does not
                    // re-enter the reconnect loop.
                    _con.ConnectionShutdown -= Connection_ConnectionShutdown;
                    _con.Close();
                    _con.Abort();
                    _con.Dispose();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("尝试关闭RabbitMQ连接遇到错误", ex);
                    result = false;

                }
                _con = null;
            }

            return result;
        }
        /// <summary>
        /// 断开触发的事件
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="reason"></param>
        private void Connection_ConnectionShutdown(Object connection, ShutdownEventArgs reason)
        {
            while (true)
            {
                // Example: if the window opened at 10:00, a call at 11:00:01 resets maxCount to 0
                // and opens a new window at 11:00:01.
                if (RMSDateTime.Now > lastConnectTime.AddHours(1))
                {
                    maxCount = 0;
                    lastConnectTime = RMSDateTime.Now;
                }
                // When maxCount is above 10, up to 11 attempts have run this hour; after that the
                // loop waits until the hour has passed and then tries again.
                if (maxCount > 10)
                {
                    Thread.Sleep(3000);
                    continue;
                }
                // Counted before the attempt, so failed and successful attempts both use up the
                // hourly allowance.
                maxCount++;
                // The loop ends either when Consume succeeds or when clearing the previous
                // resources reports an error; otherwise it retries.
                if (!ClearResource() || Consume())//先清除已有资源，以免资源泄露
                    break;
                // Three-second pause between failed attempts.
                Thread.Sleep(3000);
            }
        }
        /// <summary>
        /// 监听队列
        /// </summary>
        public bool Consume()
        {
            try
            {
                LogUtil.Info("监听队列" + this.QueueName + ",开始创建连接");
                _factory = RabbitMQFactory.Instance.CreateProductFactory();
                _con = _factory.CreateConnection($"pritero:{RMSDateTime.Now.ToString("yyyyMMdd-HHmmss")}");//创建连接
                // The handler is attached before the channel exists, so a shutdown during the rest
                // of setup also triggers a reconnect.
                _con.ConnectionShutdown += Connection_ConnectionShutdown; //注册连接及通道异常发生时执行的事件
                _channel = _con.CreateModel();//创建通道
                //queue:队列名称;durable:是否持久化;exclusive:是否排他的（是否是当前连接的专用队列，在连接断开后，会自动删除）；arguments: 队列的其他参数
                var result = _channel.QueueDeclare(queue: this.QueueName, durable: true, exclusive: false, autoDelete: false, arguments: null);
                //channel.BasicConsume()方法支持Push方式消费一条消息，而BasicGet方法运行客户端通过Pull方式获取一条消息，服务端如果没有消息则直接返回null。Pull方式获取消息的频率决定了消息消费的实时性，一般可以用于低频场景。


                //控制预抓取的消息数量为1, 以避免服务器反复推送大量消息给客户端
                _channel.BasicQos(0, 1, false);

                EventingBasicConsumer consumer = new EventingBasicConsumer(_channel);
                //注册一个 Received 事件处理器, 使它可以接受服务器推送过来的消息
                consumer.Received += (model, ea) =>
                {
                    string msg = string.Empty;
                    try
                    {
                        // HandledToDelivery is virtual and true here; a subclass returning false
                        // acknowledges before processing instead of after.
                        if (!HandledToDelivery)
                        {
                            //如果即将接收到消息已经确认, 则需要在其他线程中向服务器反馈消息已经接收, 按照 RabbitMQ 的文档, 不建议在这个事件处理器中直接反馈, 而且反馈可能不成功
                            _channel.BasicAck(ea.DeliveryTag, false);
                        }
                        byte[] bytes = ea.Body.ToArray();
                        msg = System.Text.Encoding.UTF8.GetString(bytes);
                        LogUtil.Info($"队列:{this.QueueName}收到MQ消息{msg}");
                        // Exceptions from the callback are caught below and logged, and with
                        // HandledToDelivery true the message is still acknowledged in finally, so
                        // it is not redelivered.
                        ReceiveData.Invoke(msg);
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("处理接收消息错误!消息内容：" + msg, ex);
                    }
                    finally
                    {
                        try
                        {
                            if (HandledToDelivery)
                            {
                                _channel.BasicAck(ea.DeliveryTag, false);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogUtil.Error("确认接收到消息错误！", ex);
                        }
                    }
                };
                // autoAck is false, so the broker waits for the BasicAck calls above; the declare
                // result supplies the queue name.
                _channel.BasicConsume(result, false, consumer);//申明一个消费者
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("尝试监听队列消息出现错误", ex);
                // A false return makes the reconnect loop wait three seconds and try again.
                return false;
            }
        }
    }
}
