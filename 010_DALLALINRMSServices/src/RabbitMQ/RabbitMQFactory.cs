/*
 * Process-wide singleton that holds RabbitMQ connection settings. CreateProductFactory reads host,
 * virtual host, user name, password and port from dictionary data on its first call and caches one
 * ConnectionFactory, which the queue listener and MessageProduct both use. CreateCustomerFactory
 * keeps a static cache of further factories keyed by their explicit settings, and CreateProduct
 * keeps one MessageProduct per queue name.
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
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.RabbitMQ
{
    /// <summary>
    /// RabbitMQ基础环境工厂
    /// </summary>
    public class RabbitMQFactory
    {
        #region 单例
        /// <summary>
        /// Only Instance creates the object, so Products starts empty once per process.
        /// </summary>
        private RabbitMQFactory()
        {
            Products = new Dictionary<string, IMessageProduct>();
        }
        private static RabbitMQFactory _instance;
        public string HostName { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string VirtualHost { get; private set; }
        public int Port { get; private set; }
        /// <summary>
        /// 获取队列消息服务
        /// </summary>
        public static RabbitMQFactory Instance
        {
            get
            {
                // The second null check inside the lock stops two threads that both saw null from
                // creating two instances.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                            _instance = new RabbitMQFactory();
                    }
                }
                return _instance;
            }
        }
        private static Object _lock = new object(); 
        #endregion
        #region 连接属性
        /// <summary>
        /// Built once by CreateProductFactory and returned on every later call.
        /// </summary>
        ConnectionFactory _factory { get; set; }

        /// <summary>
        ///已创建的 MQ 消息服务
        /// </summary>
        Dictionary<string, IMessageProduct> Products { get; set; }

        /// <summary>
        /// 创建工厂
        /// </summary>
        /// <returns></returns>
        public ConnectionFactory CreateProductFactory()
        {
            if (_factory == null)
            {
                // A missing dictionary item gives an empty string through ?. and ??.
                HostName = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQHostName")?.DataValue??"";
                VirtualHost = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQVirtualHost")?.DataValue ?? "";
                UserName = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQUserName")?.DataValue ?? "";
                Password = DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQPassword")?.DataValue ?? "";
                Port = Convert.ToInt32(DictionaryDataBiz.Instance.GetDictionaryItemByKey("KBD_RabbitMQPort")?.DataValue ?? "");
                _factory = new ConnectionFactory();
                _factory.HostName = HostName;
                _factory.UserName = UserName;
                _factory.Password = Password;
                _factory.VirtualHost = VirtualHost;
                _factory.Port = Port;
                // A zero requested heartbeat asks the client not to use heartbeats on these
                // connections.
                _factory.RequestedHeartbeat = TimeSpan.Zero;
                // Lets the client library reconnect by itself after network failures.
                _factory.AutomaticRecoveryEnabled = true;
            }
            return _factory;
        }
        /// <summary>
        /// 消费者工厂
        /// </summary>
        /// <returns></returns>
        public ConnectionFactory CreateCustomerFactory(string hostName, string userName, string password, int port)
        {
            // The key is plain concatenation: host "h", user "u", password "p" and port 5672 give
            // "hup5672".
            var name = $"{hostName}{userName}{password}{port.ToString()}";
            // Unlocked first check for the common cached case; the second check inside the lock
            // keeps two threads from adding the same key.
            if (!_factorys.ContainsKey(name))
            {
                lock (_factoryLocker)
                {
                    if (!_factorys.ContainsKey(name))
                    {
                        ConnectionFactory factory;
                        factory = new ConnectionFactory();
                        factory.HostName = hostName;
                        factory.UserName = userName;
                        factory.Password = password;
                        factory.Port = port;
                        factory.RequestedHeartbeat = TimeSpan.Zero;
                        factory.AutomaticRecoveryEnabled = true;
                        _factorys.Add(name, factory);
                    }
                }
            }
            // The returned factory is shared by every caller using the same settings.
            return _factorys[name];
        }


        /// <summary>
        /// 已创建的消费者集合
        /// </summary>
        static Dictionary<string, ConnectionFactory> _factorys
           = new Dictionary<string, ConnectionFactory>();

        private static readonly object _factoryLocker = new object();
        #endregion
        /// <summary>
        /// 获取消息生产者
        /// </summary>
        /// <returns></returns>
        public IMessageProduct CreateProduct(string queueName)
        {
            IMessageProduct product;
            // Locked, so concurrent first calls for one queue share one product instead of racing
            // on Add.
            lock (Products)
            {
                if (!Products.ContainsKey(queueName))
                {
                    product = new MessageProduct(queueName);
                    Products.Add(queueName, product);
                }
                else
                {
                    product = Products[queueName];
                }
            }
            // Repeated calls with one queue name return the same MessageProduct.
            return product;
        }
        /// <summary>
        /// 查看 MQ 连接属性
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> ClientProperties()
        {
            // Builds and caches the shared factory first if no earlier call has done so.
            ConnectionFactory factory = CreateProductFactory();
            return factory.ClientProperties;
        }
    }
}
