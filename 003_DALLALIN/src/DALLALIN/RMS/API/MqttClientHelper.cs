/*
 * Keeps one process-wide MQTT connection to the message centre and turns incoming notifications
 * into an event. Startup stores the client id and the 14-character shop code, arms a 30-second
 * timer and makes a first connection attempt. Reconnect fetches broker settings, replaces any
 * existing client, connects, and subscribes to a shop topic and a merchant topic. Reconnect runs
 * again from the timer when the client is down, from the Disconnected event, and from the
 * Connected event when no connection is reported. A flag turns away attempts that overlap a
 * running one. Messages on notify topics raise OnMessageReceived, and the two publish methods send
 * to per-device cloud topics.
 */
using MQTTnet.Core;
using MQTTnet.Core.Client;
using MQTTnet.Core.Packets;
using MQTTnet.Core.Protocol;
using MQTTnet.Implementations;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;


namespace DALLALIN.RMS.API
{
    public class MqttClientUtils
    {
        private MqttClient mqttClient;

        private static string _clientId = string.Empty;
        //商家编码
        private static string _shopCode = string.Empty;
        /// <summary>
        /// Reconnect only proceeds with a 14-character shop code, so for a shop code C this is the
        /// first ten characters of C.
        /// </summary>
        private static string _merChantCode
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_shopCode))
                    return string.Empty;
                else
                    return _shopCode.Substring(0, 10);
            }
        }

        private static object _lock = new object();
        private static MqttClientUtils _instance = null;
        /// <summary>
        /// Lazily created singleton; the second null check inside the lock stops two threads that
        /// both saw null from building two instances.
        /// </summary>
        public static MqttClientUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new MqttClientUtils();
                        }
                    }
                }
                return _instance;
            }
        }


        /// <summary>
        /// Static and replaced on each connection attempt; the timer callback reads its ClientId
        /// for the status log.
        /// </summary>
        private static MqttClientTcpOptions connectOptions = null;

        System.Timers.Timer _reconnectTimer;

        /// <summary>
        /// Set for the length of one Reconnect and cleared in finally on every exit path, including
        /// the early validation returns. Timer ticks and event handlers that arrive mid-attempt
        /// therefore return at once.
        /// </summary>
        private bool isRunning = false;
        private async Task Reconnect()
        {
            try
            {
                if (isRunning)
                {
                    LogUtil.Info("连接mqtt正在运行，忽略本次执行");
                    return;
                }
                isRunning = true;

                LogUtil.Info("mq尝试连接消息中心.....");
                var mqttConfig = ROMShopProxy.Instance.GetMqttConfigInfo();
                if (mqttConfig == null)
                {
                    LogUtil.Error("无法获取到mqtt的配置信息");
                    return;
                }
                string host = mqttConfig.host;
                int port = mqttConfig.port;
                string username = mqttConfig.userName;
                string password = mqttConfig.password;

                // Without a configured host, the broker is taken to be the host part of the shop
                // info's ROMUrl on port 1883, the standard MQTT port.
                if (string.IsNullOrWhiteSpace(host))
                {
                    var roUri = new Uri(ROMShopProxy.Instance.GetShopInfo(true).ROMUrl);
                    host = roUri.Host;
                    port = 1883;
                }
                if (string.IsNullOrWhiteSpace(_clientId))
                {
                    LogUtil.Error("clientId为空，无法启动mq");
                    return;
                }
                if (string.IsNullOrWhiteSpace(_shopCode) || _shopCode.Length != 14)
                {
                    LogUtil.Error("商家编码错误，无法启动mq");
                    return;
                }
                if (host == null || port == 0)
                {
                    LogUtil.Error("未配置mqtt地址");
                    return;
                }
                // Any earlier client is disconnected and dropped, so its events stop feeding this
                // instance. Disconnect errors are ignored because the old connection may already
                // be gone.
                if (mqttClient != null)
                {
                    try
                    {
                        await mqttClient.DisconnectAsync();
                    }
                    catch { }
                    if (mqttClient != null)
                    {
                        mqttClient = null;
                    }
                }

                mqttClient = new MqttClient(new MqttCommunicationAdapterFactory());

                var clientId = "rms-pos-client-" + _clientId;
                // Removing each handler before adding it means each handler is attached exactly
                // once to this client.
                mqttClient.ApplicationMessageReceived -= OnMqttMsgPublishReceived;
                mqttClient.ApplicationMessageReceived += OnMqttMsgPublishReceived;
                mqttClient.Connected -= MqttClient_Connected;
                mqttClient.Connected += MqttClient_Connected;
                mqttClient.Disconnected -= OnMqttConnectionClosed;//订阅连接断开事件
                mqttClient.Disconnected += OnMqttConnectionClosed;

                // CleanSession false asks the broker to keep this client id's subscriptions and
                // queued messages across reconnects. The id sent is rms-pos-client- followed by
                // the stored client id.
                connectOptions = new MqttClientTcpOptions
                {
                    ClientId = clientId,
                    KeepAlivePeriod = TimeSpan.FromSeconds(30),
                    UserName = username,
                    Password = password,
                    CleanSession = false,
                    Server = host,
                    Port = TryConvertUtil.ToInt(port)
                };

                await mqttClient.ConnectAsync(connectOptions);
                await mqttClient.SubscribeAsync(Topics);
            }
            catch (Exception ex)
            {
                // Dropping the client makes IsMqttConnected false, so the next timer tick tries
                // again.
                mqttClient = null;
                LogUtil.Error("mq消息中心连接异常", ex);
            }
            finally
            {
                isRunning = false;
            }
        }
        /// <summary>
        /// Async void because it is an event handler. A Connected event without a live connection
        /// triggers another attempt, which the running flag turns away if one is already under way.
        /// </summary>
        private async void MqttClient_Connected(object sender, EventArgs e)
        {
            if (IsMqttConnected)
            {
                LogUtil.Info("连接mq消息中心成功.....");
            }
            else
            {
                LogUtil.Error("连接mq消息中心失败......");
                await this.Reconnect();
            }
        }
        private async void OnMqttConnectionClosed(object sender, EventArgs e)
        {
            LogUtil.Info("断开消息中心连接...");
            await this.Reconnect();
        }
        /// <summary>
        /// A missing client or an exception from IsConnected both count as disconnected.
        /// </summary>
        public bool IsMqttConnected
        {
            get
            {
                try
                {
                    return mqttClient != null && mqttClient.IsConnected;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("获取Mqtt连接错误", ex);
                    return false;
                }

            }
        }
        /// <summary>
        /// Runs every 30 seconds from the timer: it logs the status when connected and otherwise
        /// attempts a reconnect.
        /// </summary>
        private async void ReconnectCallback(Object sender, ElapsedEventArgs e)
        {
            if (IsMqttConnected)
            {
                LogUtil.Info($"消息中心连接状态:<{mqttClient.IsConnected}>,{connectOptions?.ClientId ?? ""}");
            }
            else
            {
                LogUtil.Info($"消息中心连接状态:<{IsMqttConnected}>");
                await this.Reconnect();
            }
        }
        //收到消息处理
        private void OnMqttMsgPublishReceived(object sender, MqttApplicationMessageReceivedEventArgs e)
        {
            try
            {
                var msg = Encoding.UTF8.GetString(e.ApplicationMessage.Payload);
                var topicName = e.ApplicationMessage.Topic;
                LogUtil.Info("收到mqtt消息：" + topicName + "-" + msg);
                // Any topic starting with notify, which covers both subscriptions, is reported as
                // UpgradeDataBaseInfo with the UTF-8 decoded payload as the message.
                if (topicName.StartsWith("notify"))
                {
                    OnMessageReceived?.Invoke(this, new MessageEventArgs((int)ClientCommandType.UpgradeDataBaseInfo, msg));
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("mq消息接收异常", ex);
            }
        }

        /// <summary>
        /// 发布云POS数据
        /// </summary>
        /// <param name="message"></param>
        /// <param name="deviceId"></param>
        public void PublishCloudPOSData(string message, string deviceId)
        {
            // Only the part before the first slash is used, so device id dev01/a publishes to
            // notify/cloud_pos/dev01. The message is sent at-least-once, not retained, and the
            // publish is not awaited.
            string devId = deviceId;
            if (deviceId.Contains("/"))
            {
                devId = deviceId.Split('/')[0];
            }

            var mqttMessage = new MqttApplicationMessage(
                $"notify/cloud_pos/{devId}", Encoding.UTF8.GetBytes(message), MqttQualityOfServiceLevel.AtLeastOnce, false
                );
            mqttClient.PublishAsync(mqttMessage);
        }
        public delegate void EventHandler(Object sender, MessageEventArgs e);
        public event EventHandler OnMessageReceived;

        /// <summary>
        /// A new list is built on each read from the current static codes. For shop code C with
        /// first ten characters M, the topics are notify/rms/M/C and notify/rms/M, both with
        /// exactly-once delivery.
        /// </summary>
        private List<TopicFilter> Topics
        {
            get
            {
                var result = new List<TopicFilter>();
                var topicShop = $"notify/rms/{_merChantCode}/{_shopCode}";
                var topicMerchantCode = $"notify/rms/{_merChantCode}";
                result.Add(new TopicFilter(topicShop, MqttQualityOfServiceLevel.ExactlyOnce));
                result.Add(new TopicFilter(topicMerchantCode, MqttQualityOfServiceLevel.ExactlyOnce));
                return result;
            }
        }
        /// <summary>
        /// The first connection attempt sits in finally, so it runs even if the timer setup throws.
        /// It is not awaited, so Startup returns before the broker answers.
        /// </summary>
        public void Startup(string clientId, string shopCode)
        {
            try
            {
                _clientId = clientId;
                _shopCode = shopCode;
                if (_reconnectTimer == null)
                {
                    _reconnectTimer = new System.Timers.Timer();
                }
                _reconnectTimer.Interval = 30000;//30s
                _reconnectTimer.AutoReset = true;
                _reconnectTimer.Enabled = true;
                _reconnectTimer.Elapsed += ReconnectCallback;

                LogUtil.Info("初始化消息中心......");
            }
            catch (Exception ex)
            {
                LogUtil.Error("消息中心启动异常", ex);
            }
            finally
            {
                Reconnect();
            }
        }

        /// <summary>
        /// Publishes to notify/cloud_emenu/{host} with the same delivery and retain settings as the
        /// cloud POS publish.
        /// </summary>
        internal void PublishCloudEMenuData(string message,string host)
        {
            var mqttMessage = new MqttApplicationMessage(
              $"notify/cloud_emenu/{host}", Encoding.UTF8.GetBytes(message), MqttQualityOfServiceLevel.AtLeastOnce, false
              );
            mqttClient.PublishAsync(mqttMessage);
        }
    }

    /// <summary>
    /// Immutable carrier for a numeric message type and its text, passed to OnMessageReceived
    /// subscribers.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        readonly int _type;
        readonly string _message;

        public MessageEventArgs(int type, string message)
        {
            _type = type;
            _message = message;
        }
        public string Message => _message;

        public int Type => _type;
    }
}
