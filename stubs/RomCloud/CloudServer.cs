// Stand-in for the vendor's cloud (ROM server): an HTTP server on 127.0.0.1 that answers the ROM*Proxy requests
// from its stored shops. Every answer is the envelope {status, statecode, data, msg}: status 1 with the data, or
// status 0 with the reason in data and msg (statecode -1 bad request, -2 server error, -3 verification failed);
// only Download answers with the data itself. Each exchange ends with its answer (Connection: close).
// Terminal and data authorization are always refused.
using System.Collections.Specialized;
using System.Data;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZstdSharp;

namespace RomCloud
{
    /// <summary>
    /// Shops are loaded once in the constructor and only read afterwards, while each request runs
    /// on a thread-pool thread, so the state that changes (the download queues in _downloads and
    /// the appends to each events.log) goes through _lock.
    /// </summary>
    public class CloudServer
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Dispatch finds a shop with FirstOrDefault on Code, so if two shops share a code the
        /// first one in the data file answers.
        /// </summary>
        private readonly List<CloudShop> _shops;
        /// <summary>
        /// Each shop writes under {_receivedFolder}/{shop code}/, with subfolders orders, tables
        /// and logs, plus events.log.
        /// </summary>
        private readonly string _receivedFolder;
        /// <summary>
        /// Keys are the last path segment as CloudRequest parses it. Each handler gets a shop that
        /// Dispatch has already found and checked.
        /// </summary>
        private readonly Dictionary<string, Func<CloudRequest, CloudShop, Answer>> _methods;
        /// <summary>
        /// Base data queued per shop for DownloadMulti until the shop confirms it.
        /// </summary>
        private readonly Dictionary<string, List<JObject>> _downloads = new Dictionary<string, List<JObject>>();
        /// <summary>
        /// The calls whose callers unzip the answer when they send "compressed: 1"; elsewhere that header
        /// describes the request body.
        /// </summary>
        private static readonly HashSet<string> ZippedAnswers = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DownloadMulti", "Download" };
        /// <summary>
        /// One lock serves every shop, so a slow append to one shop's log also holds up the queue
        /// calls of the others.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Nothing is accepted until Start, because the constructor only adds the prefix to the
        /// listener.
        /// </summary>
        public CloudServer(string dataFile, string receivedFolder, int port)
        {
            _shops = CloudDataFile.Load(dataFile).Shops;
            _receivedFolder = receivedFolder;
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            // Method names match whatever their case. A missing dataIDs parameter counts as an
            // empty list. GetBaseInfoForVersion asks for compressed table data only when
            // isCompressData is exactly "1". UploadLogs keeps only the file-name part of fn, so
            // the log lands directly in the shop's logs folder.
            _methods = new Dictionary<string, Func<CloudRequest, CloudShop, Answer>>(StringComparer.OrdinalIgnoreCase)
            {
                { "RegisterShopV11", RegisterShop },
                { "GetShopInfo20220520", (r, s) => Answer.Ok(s.Sealed(s.ShopInfo())) },
                { "GetMqttConfigInfo", (r, s) => Answer.Ok(s.Sealed(s.Mqtt)) },
                { "GetROMDateTime", (r, s) => Answer.Ok(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) },
                { "SetShopOnlineStatus", SetShopOnlineStatus },
                { "UploadShopPosVersion", UploadShopPosVersion },
                { "GetLastPOSServiceVersion", (r, s) => Answer.Ok(s.PosServicePackage) },
                { "GetBaseInfoForVersion", (r, s) => Answer.Ok(s.TableData(r["tableName"], r["isCompressData"] == "1")) },
                { "DownloadMulti", DownloadMulti },
                { "UpdateDownloadDataStatusMulti", (r, s) => ConfirmDownloads(s, JsonConvert.DeserializeObject<List<string>>(r["dataIDs"] ?? "[]")) },
                { "UpdateDownloadDataStatus", (r, s) => ConfirmDownloads(s, new List<string> { r["dataID"] }) },
                { "Download", (r, s) => Answer.Bytes(s.OnlineOrderData()) },
                { "DownloadedCallback", DownloadedCallback },
                { "UploadCompressedSingleTable", UploadSingleTables },
                { "UploadOrderTableDataForWindows", UploadOrder },
                { "UploadSaleoutDataForWindows", (r, s) => Store(s, "saleout.json", CloudShop.GUnzip(r.Body)) },
                { "UploadCookingSaleoutData", (r, s) => Store(s, "cooking_saleout.json", CloudShop.GUnzip(r.Body)) },
                { "UploadLogs", (r, s) => Store(s, Path.Combine("logs", Path.GetFileName(r["fn"])), r.Body) },
                { "GetSettlementShiftData2", SettlementShiftData },
                { "DeleteOrderDishes", DeleteOrderDishes },
                // Terminal and data authorization stay with the vendor: refused here.
                { "CheckUniqueCodeIsEnable", (r, s) => Answer.Ok(false) },
                { "BindUniqueCode", (r, s) => Answer.Fail(-3, "终端授权须由厂商云端办理，本云端不授权终端") },
                { "GetDataAuthorization", (r, s) => Answer.Fail(-3, "数据授权须由厂商云端办理，本云端不提供数据授权") }
            };
        }

        /// <summary>
        /// The listener must be started before the thread, because Listen stops as soon as
        /// IsListening is false. A background thread does not keep the process alive after the rest
        /// of it ends.
        /// </summary>
        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Closing the listener makes the blocked GetContext in Listen throw, which ends the accept
        /// loop.
        /// </summary>
        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// Accepts one connection at a time and hands each one to the thread pool, so a slow
        /// handler does not hold up the next accept. Either exception means the listener was
        /// closed, and the thread ends.
        /// </summary>
        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                // context is declared inside the loop, so each queued callback captures its own
                // request and not a later one.
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        /// <summary>
        /// Any exception from parsing or a handler becomes a statecode -2 envelope, so the client
        /// still gets a body. request stays null when the CloudRequest constructor throws, which is
        /// why the log line and the compress test use ?.
        /// </summary>
        private void Handle(HttpListenerContext context)
        {
            CloudRequest request = null;
            Answer answer;
            try
            {
                request = new CloudRequest(context.Request);
                answer = Dispatch(request);
            }
            catch (Exception ex)
            {
                answer = Answer.Fail(-2, "云端处理请求出错：" + ex.Message);
            }
            // Prints a line such as "14:03:05 S001 /S001/api/GetROMDateTime -> 1", and the message
            // is added only for failed answers.
            Console.WriteLine("{0:HH:mm:ss} {1} {2} -> {3}{4}", DateTime.Now, request?.ShopCode, request?.Path, answer.status,
                answer.status == 1 ? string.Empty : " " + answer.msg);

            // A Raw answer is sent as the bytes themselves. Because Raw has JsonIgnore, the JSON
            // envelope never carries it.
            byte[] body = answer.Raw ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            // The answer is compressed only when the header "compressed" is "1" and the method is
            // DownloadMulti or Download. For upload calls the same header describes the request
            // body, so their answers stay plain JSON.
            bool compress = context.Request.Headers["compressed"] == "1" && request?.Method != null && ZippedAnswers.Contains(request.Method);
            if (compress)
            {
                body = CloudShop.GZip(body);
            }
            try
            {
                // Turning off KeepAlive sends Connection: close, so each connection carries one
                // exchange.
                context.Response.KeepAlive = false;
                // A compressed or Raw answer is binary; only a plain envelope is labelled as UTF-8
                // JSON.
                context.Response.ContentType = compress || answer.Raw != null ? "application/octet-stream" : "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                // The listener may have answered already (e.g. 411 for a POST without length), or the client left.
                Console.WriteLine("{0:HH:mm:ss} answer not sent: {1}", DateTime.Now, ex.Message);
                // Abort drops the connection without trying to write anything more.
                context.Response.Abort();
            }
        }

        /// <summary>
        /// The checks run in this order: an unknown or unparsed method gives -1, an unknown shop
        /// code gives -3, a wrong shop key gives -3, and only then does the handler run. A null
        /// Method means the path fit none of the forms CloudRequest knows.
        /// </summary>
        private Answer Dispatch(CloudRequest request)
        {
            Func<CloudRequest, CloudShop, Answer> method;
            if (request.Method == null || !_methods.TryGetValue(request.Method, out method))
            {
                return Answer.Fail(-1, string.Format("本云端没有此接口：{0}", request.Path));
            }
            // Shop codes are compared exactly, with case, unlike method names.
            CloudShop shop = _shops.FirstOrDefault(s => s.Code == request.ShopCode);
            if (shop == null)
            {
                return Answer.Fail(-3, string.Format("店铺编码{0}不存在", request.ShopCode));
            }
            // Registration proves itself with the staff's password, every other call with the shop key.
            if (!request.Method.Equals("RegisterShopV11", StringComparison.OrdinalIgnoreCase) && !shop.IsShopKey(request["shopKey"]))
            {
                return Answer.Fail(-3, "店铺密钥验证失败");
            }
            return method(request, shop);
        }

        /// <summary>
        /// After the staff serial and password are checked, the shop's queue is replaced by a
        /// single entry holding all its tables. Any earlier entries that were never confirmed are
        /// dropped.
        /// </summary>
        private Answer RegisterShop(CloudRequest request, CloudShop shop)
        {
            if (!shop.IsStaff(request["staffSerial"], request["pwd"]))
            {
                return Answer.Fail(-3, "员工工号或密码错误，注册店铺失败");
            }
            Log(shop, "RegisterShopV11", "staffSerial=" + request["staffSerial"]);
            // A registered shop gets its base data once more through the sync download.
            lock (_lock)
            {
                // DeepClone builds the queued snapshot from copies, so it shares no tokens with
                // shop.Tables.
                JObject tables = new JObject(shop.Tables.Properties().Select(p => new JProperty(p.Name, p.Value.DeepClone())));
                _downloads[shop.Code] = new List<JObject>
                {
                    new JObject
                    {
                        // The DataID is seconds since 2020-01-01 UTC, cast to int; a registration
                        // exactly one day after that point gives 86400.
                        ["DataID"] = (int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds,
                        ["Data"] = tables.ToString(Formatting.None)
                    }
                };
            }
            return Answer.Ok(shop.ShopInfo());
        }

        /// <summary>
        /// Only writes to the event log; every call answers true.
        /// </summary>
        private Answer SetShopOnlineStatus(CloudRequest request, CloudShop shop)
        {
            Log(shop, "SetShopOnlineStatus", "online");
            return Answer.Ok(true);
        }

        /// <summary>
        /// Writes the reported mac, posVersion and deviceType to the event log and answers true.
        /// </summary>
        private Answer UploadShopPosVersion(CloudRequest request, CloudShop shop)
        {
            Log(shop, "UploadShopPosVersion", string.Format("mac={0} posVersion={1} deviceType={2}", request["mac"], request["posVersion"], request["deviceType"]));
            return Answer.Ok(true);
        }

        /// <summary>
        /// downCount must parse as a positive int, or the answer is -1. Up to that many of the
        /// oldest queued entries are returned but not removed, so repeated calls return the same
        /// entries until ConfirmDownloads takes them out. A shop with no queue gets an empty array.
        /// </summary>
        private Answer DownloadMulti(CloudRequest request, CloudShop shop)
        {
            int count;
            if (!int.TryParse(request["downCount"], out count) || count <= 0)
            {
                return Answer.Fail(-1, "downCount无效");
            }
            lock (_lock)
            {
                List<JObject> pending;
                _downloads.TryGetValue(shop.Code, out pending);
                return Answer.Ok(new JArray((pending ?? new List<JObject>()).Take(count)));
            }
        }

        /// <summary>
        /// The shop confirms the online orders it took from Download (header data: [{TableName, PK, TimeStamp}]).
        /// </summary>
        private Answer DownloadedCallback(CloudRequest request, CloudShop shop)
        {
            // Only records the confirmation; no queue or stored data changes here.
            Log(shop, "DownloadedCallback", request.Header("data"));
            return Answer.Ok(true);
        }

        /// <summary>
        /// Ids that match no queued entry are ignored. The confirmation is logged and answered true
        /// even when the shop has no queue.
        /// </summary>
        private Answer ConfirmDownloads(CloudShop shop, List<string> dataIds)
        {
            lock (_lock)
            {
                List<JObject> pending;
                if (_downloads.TryGetValue(shop.Code, out pending))
                {
                    // Casting an integer JValue to string gives its decimal text, so a confirmed
                    // id "86400" removes the entry with DataID 86400.
                    pending.RemoveAll(d => dataIds.Contains((string)d["DataID"]));
                }
            }
            Log(shop, "UpdateDownloadDataStatus", "dataIDs=" + string.Join(",", dataIds));
            return Answer.Ok(true);
        }

        /// <summary>
        /// Single-table data: a DataSet in binary form, compressed as the compressed-type header says. The answer
        /// lists the received row ids per table (the first key column), which the POS then marks as synced.
        /// </summary>
        private Answer UploadSingleTables(CloudRequest request, CloudShop shop)
        {
            // A compressed-type header of GZip unzips the body. A missing header or "Zip" leaves
            // the body as it came, and any other value gives -1.
            byte[] data = request.Body;
            string compressedType = request.Header("compressed-type");
            if (compressedType == "GZip")
            {
                data = CloudShop.GUnzip(data);
            }
            else if (compressedType != null && compressedType != "Zip")
            {
                return Answer.Fail(-1, "不支持的压缩方式：" + compressedType);
            }
            // The local time to the millisecond names both the .bin and the .xml file of one
            // upload, for example 20240101093015123.
            string name = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            DataSet ds;
            try
            {
                ds = (DataSet)new BinaryFormatter().Deserialize(new MemoryStream(data));
            }
            catch (Exception ex)
            {
                // A body that does not deserialize is kept as .bin so it can be looked at later,
                // and the answer is -1.
                Store(shop, Path.Combine("tables", name + ".bin"), data);
                return Answer.Fail(-1, "无法读取上传的数据集：" + ex.Message);
            }
            Dictionary<string, List<string>> ids = new Dictionary<string, List<string>>();
            foreach (DataTable table in ds.Tables)
            {
                // The first primary-key column is used, or else the first column. A table with no
                // columns throws here, and Handle turns that into -2.
                DataColumn key = table.PrimaryKey.Length > 0 ? table.PrimaryKey[0] : table.Columns[0];
                // Each value becomes its text, for example {"Orders":["5","6"]} for a table Orders
                // whose rows have keys 5 and 6; a DBNull key gives an empty string.
                ids[table.TableName] = table.Rows.Cast<DataRow>().Select(dr => Convert.ToString(dr[key])).ToList();
            }
            using (MemoryStream xml = new MemoryStream())
            {
                // WriteSchema puts the table structure into the XML along with the rows.
                ds.WriteXml(xml, XmlWriteMode.WriteSchema);
                Store(shop, Path.Combine("tables", name + ".xml"), xml.ToArray());
            }
            return Answer.Ok(ids);
        }

        /// <summary>
        /// One order with its dishes and payments, zstd-compressed JSON; kept by consumption id.
        /// </summary>
        private Answer UploadOrder(CloudRequest request, CloudShop shop)
        {
            // cid must parse as a long, or the answer is -1. The order is saved as
            // orders/{cid}.json, so a second upload of the same cid replaces the first.
            long consumptionId;
            if (!long.TryParse(request["cid"], out consumptionId))
            {
                return Answer.Fail(-1, "cid无效");
            }
            using (Decompressor decompressor = new Decompressor())
            {
                // Unwrap gives the decompressed bytes as a span, and ToArray copies them out for
                // Store.
                return Store(shop, Path.Combine("orders", consumptionId + ".json"), decompressor.Unwrap(request.Body).ToArray());
            }
        }

        /// <summary>
        /// The online part of each queried operator's shift (queryList: [{UserId, ...}]): member cards, recharges,
        /// deposits and credit, which this cloud does not serve, so each shift gets the fourteen tables the POS reads,
        /// without rows, keyed by UserId.
        /// </summary>
        private Answer SettlementShiftData(CloudRequest request, CloudShop shop)
        {
            // A missing queryList gives an empty dictionary. Two queries with the same UserId make
            // ToDictionary throw, which Handle answers with -2; an entry without UserId also
            // throws.
            return Answer.Ok(JArray.Parse(request["queryList"] ?? "[]").ToDictionary(q => (int)q["UserId"], q =>
            {
                DataSet ds = new DataSet();
                for (int i = 0; i < 14; i++)
                {
                    ds.Tables.Add();
                }
                return ds;
            }));
        }

        /// <summary>
        /// Dishes moved to another table (orderDishId: a JSON list of ids) leave the orders kept from UploadOrder.
        /// </summary>
        private Answer DeleteOrderDishes(CloudRequest request, CloudShop shop)
        {
            // A missing orderDishId means no dish is removed, but the call is still logged and
            // answered true.
            List<long> ids = JsonConvert.DeserializeObject<List<long>>(request["orderDishId"] ?? "[]");
            string folder = Path.Combine(_receivedFolder, shop.Code, "orders");
            // Scans every saved order of the shop. Only a file that holds a matching dish is
            // rewritten, and an order without OrderDishes counts as having no dishes.
            foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json") : new string[0])
            {
                JObject order = JObject.Parse(File.ReadAllText(file));
                // The matches are copied into a list before any is removed, because removing a
                // token while enumerating its array would break the enumeration. A dish without
                // OrderDishId throws, giving -2.
                List<JToken> dishes = (order["OrderDishes"] ?? new JArray()).Where(d => ids.Contains((long)d["OrderDishId"])).ToList();
                if (dishes.Count > 0)
                {
                    dishes.ForEach(d => d.Remove());
                    File.WriteAllText(file, order.ToString(Formatting.None));
                }
            }
            Log(shop, "DeleteOrderDishes", "orderDishId=" + string.Join(",", ids));
            return Answer.Ok(true);
        }

        /// <summary>
        /// fileName may include a subfolder such as orders or tables, which is created as needed.
        /// An existing file is overwritten, and the true answer is what the upload calls send back.
        /// </summary>
        private Answer Store(CloudShop shop, string fileName, byte[] data)
        {
            string file = Path.Combine(_receivedFolder, shop.Code, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
            return Answer.Ok(true);
        }

        /// <summary>
        /// Appends one tab-separated line (time, method, text) to the shop's events.log. The lock
        /// keeps lines from different pool threads from interleaving.
        /// </summary>
        private void Log(CloudShop shop, string method, string text)
        {
            string folder = Path.Combine(_receivedFolder, shop.Code);
            Directory.CreateDirectory(folder);
            lock (_lock)
            {
                File.AppendAllText(Path.Combine(folder, "events.log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\n", DateTime.Now, method, text), Encoding.UTF8);
            }
        }
    }

    /// <summary>
    /// A request as the proxies build it: {apiUrl}/{shop}/app_posapi/api/{Method}, {host}/app_posapi/{shop}/api/{Method},
    /// {romApiUrl}/{shop}/api/{Method}, {apiUrl}/RouterCommon/{Method}?sc={shop} or {ROMUrl}/app_posapi/api/{Method}?sc={shop};
    /// parameters in the query and in a form body.
    /// </summary>
    public class CloudRequest
    {
        /// <summary>
        /// The query parameters come first and any form-body fields are appended after them.
        /// </summary>
        private readonly NameValueCollection _parameters;
        private readonly NameValueCollection _headers;

        /// <summary>
        /// Method and ShopCode stay null when the path fits none of the known forms, and Dispatch
        /// then answers -1.
        /// </summary>
        public string Path { get; private set; }
        public string Method { get; private set; }
        public string ShopCode { get; private set; }
        public byte[] Body { get; private set; }

        /// <summary>
        /// The whole body is read once and kept in Body, because the upload handlers need the raw
        /// bytes. Form fields are parsed from the body only for the url-encoded content type.
        /// </summary>
        public CloudRequest(HttpListenerRequest request)
        {
            Path = request.Url.AbsolutePath;
            _headers = request.Headers;
            _parameters = HttpUtility.ParseQueryString(request.Url.Query);
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                Body = ms.ToArray();
            }
            if ((request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded"))
            {
                // Add appends values rather than replacing them, so a name sent in both the query
                // and the body keeps both, with the query's value first.
                _parameters.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(Body)));
            }

            // "/S001/app_posapi/api/X" splits into [S001, app_posapi, api, X], which gives Method
            // X and shop S001. "/app_posapi/S001/api/X" skips app_posapi and also gives S001.
            // "/app_posapi/api/X?sc=S001" has no other segment before api, so it falls back to sc.
            string[] segments = Path.Trim('/').Split('/');
            if (segments.Length == 2 && segments[0].Equals("RouterCommon", StringComparison.OrdinalIgnoreCase))
            {
                Method = segments[1];
                ShopCode = this["sc"];
                return;
            }
            int api = Array.FindIndex(segments, s => s.Equals("api", StringComparison.OrdinalIgnoreCase));
            // FindIndex finds the first "api". The path must have at least one segment before it,
            // and it must be second to last so that the method is the last segment.
            if (api > 0 && api == segments.Length - 2)
            {
                Method = segments[api + 1];
                ShopCode = segments.Take(api).FirstOrDefault(s => !s.Equals("app_posapi", StringComparison.OrdinalIgnoreCase)) ?? this["sc"];
            }
        }

        /// <summary>
        /// A parameter sent both in the query and in the body counts once (the query's).
        /// </summary>
        public string this[string name]
        {
            // A missing name gives null. Otherwise the first value is returned, which is the
            // query's when the name appears in both places.
            get { return _parameters.GetValues(name)?[0]; }
        }

        public string Header(string name)
        {
            return _headers[name];
        }
    }

    /// <summary>
    /// Serialized with its lower-case property names as they stand, which gives the {status,
    /// statecode, data, msg} envelope.
    /// </summary>
    public class Answer
    {
        public int status { get; set; }
        public int statecode { get; set; }
        public object data { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// An answer that is the data itself, not the envelope.
        /// </summary>
        [JsonIgnore]
        public byte[] Raw { get; set; }

        public static Answer Ok(object data)
        {
            return new Answer { status = 1, statecode = 0, data = data, msg = string.Empty };
        }

        /// <summary>
        /// statecode stays 0 and msg stays null, but only Raw reaches the client. status 1 is used
        /// just for the console line in Handle.
        /// </summary>
        public static Answer Bytes(byte[] data)
        {
            return new Answer { status = 1, Raw = data };
        }

        /// <summary>
        /// The message goes into both data and msg.
        /// </summary>
        public static Answer Fail(int statecode, string message)
        {
            return new Answer { status = 0, statecode = statecode, data = message, msg = message };
        }
    }
}
