/*
 * Keeps one RabbitMQ connection tied to a single queue name. The constructor opens the connection
 * immediately and, when a receive callback is given, subscribes a consumer that passes each
 * message to the callback as a UTF-8 string. A shutdown not started by the application triggers
 * Reconnect, which closes the old connection and retries InitConnection every 5 seconds,
 * subscribing again on each success. Publish opens a short-lived channel per message and retries
 * failed sends.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business;
using RabbitMQ.Client;
using DALLALIN.RMS.Business.Infrastructure;
using RabbitMQ.Client.Events;

public class RabbitMqSyncClient : IDisposable
{
    private readonly ConnectionFactory _factory;
    private IConnection _connection;
    /// <summary>
    /// The 5 s wait is used both between reconnect attempts and between Publish retries.
    /// </summary>
    private const int RetryIntervalMs = 5000; // 失败重试间隔

    private Action<String> ReceiveData;

    /// <summary>
    /// The same queue name is used for consuming, publishing and log messages.
    /// </summary>
    private String QueneName;

    public RabbitMqSyncClient(string host, string virtualHost, int port, string username, string password, string queueName, Action<String> receiveData)
    {
        QueneName = queueName;
        ReceiveData = receiveData;
        // Automatic recovery is off, so the library does not restore the connection itself. The
        // ConnectionShutdown handler attached in InitConnection does it instead.
        _factory = new ConnectionFactory
        {
            HostName = host,
            Port = port,
            VirtualHost = virtualHost,
            UserName = username,
            Password = password,
            AutomaticRecoveryEnabled = false, // 使用自定义重连逻辑
            RequestedHeartbeat = TimeSpan.FromSeconds(30),
            ContinuationTimeout = TimeSpan.FromSeconds(3)   // 添加操作超时
        };
        // A failure on this first connect propagates to the caller of the constructor. Retries
        // only happen through Reconnect after a later shutdown.
        InitConnection();
    }

    private void InitConnection()
    {
        // The name includes the shop code and the current time, so each reconnect registers under
        // a new name.
        var connectionName = $"pritero:{ShopConfig.Instance.ShopCode}:{RMSDateTime.Now.ToString("yyyyMMdd-HHmmss")}";
        _connection = _factory.CreateConnection(connectionName);
        Subscribe(false);
        LogUtil.Info("队列:" + QueneName + "连接成功...");
        // 添加关闭事件处理
        _connection.ConnectionShutdown += (sender, e) =>
        {
            // Close called from Dispose is application-initiated, so disposing does not start a
            // reconnect.
            if (e.Initiator != ShutdownInitiator.Application)
            {
                Reconnect();
            }
        };
    }

    private void Subscribe(bool autoAck = false)
    {
        if (ReceiveData == null)
            return;
        var channel = GetChannel();
        // A prefetch count of 1 means the broker sends this channel one unacknowledged message at
        // a time.
        channel.BasicQos(0, 1, false);
        var consumer = new EventingBasicConsumer(channel);
        consumer.Received += (model, ea) =>
        {
            try
            {
                
                var body = ea.Body.ToArray();
                //手动应答模式会影响并发
                //手动应答
                channel.BasicAck(ea.DeliveryTag, false);
                // The acknowledgement is sent before decoding and before the callback runs. A
                // callback exception is therefore only logged, and the broker does not redeliver
                // the message.
                var message = Encoding.UTF8.GetString(body);
                LogUtil.Info(QueneName + "收到消息:" + message);

                if (ReceiveData != null)
                {
                    ReceiveData(message);
                }
            }
            catch (Exception e)
            {
                LogUtil.Error("队列:" + QueneName + "处理消息失败", e);
            }

        };
        // The channel is not stored and stays open for as long as the consumer runs.
        channel.BasicConsume(QueneName, autoAck,consumer);
    }



    private void Reconnect()
    {
        // Runs on the thread that raised ConnectionShutdown and blocks it until a connection
        // succeeds.
        LogUtil.Info("队列:" + QueneName + "断开连接...");
        // Dispose leaves the connection null, or closed when Close throws; both count as not
        // open, so the retry loop below runs.
        Dispose();
        // While there is no open connection, each failed attempt is logged and
        // retried every 5 seconds with no upper limit, blocking the calling thread.
        while (_connection == null || !_connection.IsOpen)
        {
            try
            {
                InitConnection();
                break;
            }
            catch(Exception err)
            {
                LogUtil.Info("队列:" + QueneName + "重连连接失败...");
                LogUtil.Error("队列:" + QueneName + "重连连接失败...", err);
                Thread.Sleep(RetryIntervalMs);
            }
        }
    }


    // 带空值检查的通道获取方法
    private IModel GetChannel()
    {
        // Returns null when there is no open connection.
        if (_connection != null && _connection.IsOpen)
        {
            return _connection.CreateModel();
        }
        else
        {
            return null;
        }
    }

    public void Publish(string message, int retryCount = 3)
    {
        // Failed attempts before the last one wait 5 s and retry. On the last attempt the catch
        // filter no longer matches, so the original exception escapes. With retryCount = 3,
        // attempts 0 and 1 retry and attempt 2 throws. The final InvalidOperationException is
        // reached only when retryCount ≤ 0.
        for (int i = 0; i < retryCount; i++)
        {
            try
            {

                using (var channel = GetChannel())
                {


                    var body = Encoding.UTF8.GetBytes(message);
                    var properties = channel.CreateBasicProperties();
                    // Persistent asks the broker to store the message on disk.
                    properties.Persistent = true;
                    // The empty exchange name is the default exchange, which routes the message
                    // straight to the queue with that name.
                    channel.BasicPublish("", QueneName, properties, body);
                    LogUtil.Info(QueneName + "发送消息:" + message);
                    try
                    {
                        if (channel != null)
                        {
                            // The channel is closed explicitly so that close errors are logged
                            // here, before the using block disposes it.
                            channel.Close();
                        }
                    }
                    catch (Exception err)
                    {
                        LogUtil.Error("发送消息关闭channel失败", err);
                    }
                    return;
                }
            }
            catch when (i < retryCount - 1)
            {
                Thread.Sleep(RetryIntervalMs);
            }
        }

        throw new InvalidOperationException("消息发送失败");

    }

    public void Dispose()
    {
        try
        {
            // If Close throws, _connection stays set and the error is only logged.
            _connection?.Close();
            _connection = null;
        }
        catch(Exception ex)
        {
            LogUtil.Error("关闭MQ连接["+QueneName+"]失败", ex);
        }
    }
}
