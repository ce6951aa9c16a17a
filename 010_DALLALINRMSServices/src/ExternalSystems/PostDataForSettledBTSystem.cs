/*
 * Copies a settled bill into the header and detail tables of an external database, and keeps bills
 * that could not be written as JSON files under Transactions\BTSystem for later retry. PostData
 * turns the bill and its non-gift dishes into one t_hlss_h header holding t_hlss_d rows and hands
 * it to DatabaseOperate. DatabaseOperate writes the details and then the header in one
 * transaction, through SQL Server or Sybase ASE depending on BTSystemConfig.usedbtype. A failed or
 * overlapping write leaves the bill's retry file on disk; PostFailData resends recent files, and
 * each success deletes its file. The static flag _isStarted lets only one write run at a time, and
 * _hasSentOrders with locker stops two retry passes from taking the same file.
 */
using MySql.Data.MySqlClient;

using Newtonsoft.Json;

using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;

using Sybase.Data.AseClient;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 碧桃系统数据添加
    /// </summary>
    public class PostDataForSettledBTSystem : INewExternalDataForSettled
    {
        /// <summary>
        /// Header row of one bill, and also the object serialized to and read back from a retry
        /// file, so its property names are the JSON keys of those files.
        /// </summary>
        public class t_hlss_h
        {
            /// <summary>
            /// Rows for the detail table, written before the header; not a column itself.
            /// </summary>
            public List<t_hlss_d> DetailList { get; set; }

            //流水号
            public string saleno { get; set; }

            //日期
            public DateTime saledate { get; set; }

            //数量
            public decimal saleqty { get; set; }

            //金额
            public decimal ymoney { get; set; }

            //排除折扣后金额
            public decimal smoney { get; set; }

            //总折扣额
            public decimal zmoney { get; set; }

            //营业日期
            public DateTime saleday { get; set; }

            //年份
            public string saleyear { get; set; }

            //月份
            public string salemonth { get; set; }

            //会计期
            public string curperiod { get; set; }
        }

        /// <summary>
        /// One dish line of a bill; saleno repeats the header's saleno, both set from the same
        /// SerialNumber in PostData.
        /// </summary>
        public class t_hlss_d
        {
            //流水号
            public string saleno { get; set; }

            //商品物料编码
            public string itemno { get; set; }

            //行号
            public int serialno { get; set; }

            //国际条码
            public string barcode { get; set; }

            //商品名称
            public string itemname { get; set; }

            //原价（小票显示价）
            public decimal price { get; set; }

            //销售数量
            public decimal itemqty { get; set; }

            //原价（小票显示价）×数量
            public decimal ymoney { get; set; }

            //营销折扣额
            public decimal zmoney { get; set; }

            //（原价×数量）-营销折扣额 ymoney-zmoney
            public decimal salemount { get; set; }
        }

        /// <summary>
        /// Folder for retry files, shared by PostFailData, SaveForRetry and DatabaseOperate; each
        /// bill has one file, named by RetryFile.
        /// </summary>
        static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Transactions\BTSystem");

        /// <summary>
        /// Retry-file paths currently claimed by a running PostFailData pass; read and changed only
        /// under locker.
        /// </summary>
        private static List<string> _hasSentOrders = new List<string>();

        /// <summary>
        /// Guards _hasSentOrders and the test-and-set of _isStarted.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// 是否已启动发送线程
        /// </summary>
        static bool _isStarted = false;

        /// <summary>
        /// 收付款方是否启用对接
        /// </summary>
        public bool IsEnabled
        {
            // Short-circuits on a missing file, so in that case Intance is not loaded and cached.
            get { return BTSystemConfig.ExistsConfigFile && BTSystemConfig.Intance.isenable; }
        }

        /// <summary>
        /// 发送结账数据方法
        /// </summary>
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {

            // PostData does not check IsEnabled; a null consumption does nothing, and a null
            // dishes list makes the Where call throw.
            if (consumption != null)
            {

                List<t_hlss_d> detaile = new List<t_hlss_d>();

                // Gift dishes are left out of both the detail rows and the header totals.
                var datainserts = dishes.Where(a => a.DishProperty != (int)DALLALIN.RMS.DTO.DishProperty.Gift).ToList();


                // Line numbers run 1, 2, 3 over the kept dishes only, so a skipped gift leaves no
                // gap.
                int serialno = 1;

                #region  详细数据

                foreach (OrderDishViewModel viewModel in datainserts)
                {
                    // Price is derived back from the line total: an ActualIncome of 30 over a
                    // DishNum of 4 gives 7.5 before ToFixed(4), and a DishNum of 0 makes the
                    // decimal division throw. Since zmoney is 0, ymoney and salemount both equal
                    // ActualIncome.
                    t_hlss_d detai = new t_hlss_d()
                    {
                        saleno = consumption.SerialNumber, //流水号
                        itemno = viewModel.DishSerial, //商品物料编码
                        serialno = serialno, //行号
                        barcode = "", //国际条码
                        itemname = viewModel.DishName, //商品名称
                        price = (viewModel.ActualIncome / viewModel.DishNum).ToFixed(4), //原价（小票显示价）
                        itemqty = viewModel.DishNum, //销售数量
                        ymoney = viewModel.ActualIncome, //原价（小票显示价）×数量
                        zmoney = 0, //营销折扣额
                        salemount = viewModel.ActualIncome, //（原价×数量）-营销折扣额 ymoney-zmoney
                    };
                    detaile.Add(detai);
                    serialno++;
                }
                #endregion

                #region  头数据

                // Header totals are sums over the same kept dishes, so ymoney equals the sum of
                // the detail ymoney values. saleyear, salemonth and curperiod all come from
                // BillDate; a month of 3 gives salemonth "03" and a curperiod ending in "03".
                t_hlss_h header = new t_hlss_h()
                {
                    DetailList = detaile,
                    saleno = consumption.SerialNumber, //流水号
                    saledate = consumption.BillDate, //日期
                    saleqty = datainserts.Sum(a => a.DishNum), //数量
                    ymoney = datainserts.Sum(a => a.ActualIncome), //金额
                    smoney = datainserts.Sum(a => a.ActualIncome), //排除折扣后金额
                    zmoney = 0, //折扣金额
                    saleday = consumption.BillDate.Date, //营业日期
                    saleyear = consumption.BillDate.Year.ToString(), //年
                    salemonth = consumption.BillDate.Month.ToString("00"), //月
                    curperiod = consumption.BillDate.ToString("yyyyMM")
                };
                #endregion

                // The write runs on the caller's thread; if another write is in progress, the bill
                // is only saved as a retry file.
                DatabaseOperate(header);
            }

        }

        /// <summary>
        /// 发送失败订单重试
        /// </summary>
        public void PostFailData()
        {
            // Same test as IsEnabled; when it fails, retry files are left untouched.
            if (BTSystemConfig.ExistsConfigFile && BTSystemConfig.Intance.isenable)
            {
                if (!Directory.Exists(filePath))
                {
                    return;
                }
                // 扫描文件
                var filePaths = Directory.GetFiles(filePath, "*.txt");
                // Paths this pass owns; only these are sent, and each is released again after a
                // send attempt.
                var claimed = new List<string>();
                // 记录发送过的文件
                foreach (var path in filePaths)
                {
                    // The first pass claims every file that no other pass holds. The second pass
                    // sends only the files this pass claimed.
                    lock (locker)
                    {
                        // A path already held by another pass is skipped, so concurrent calls do
                        // not send the same file at once.
                        if (!_hasSentOrders.Contains(path))
                        {
                            _hasSentOrders.Add(path);
                            claimed.Add(path);
                        }
                    }
                }
                // 重发订单
                foreach (var path in claimed)
                {
                    // A successful send deletes the file inside DatabaseOperate; a failed one
                    // leaves it in place for a later call.
                    try
                    {
                        // 如果文件是2天内的，则发送，否则丢弃
                        var createString = RMSDateTime.Now - File.GetCreationTime(path);
                        // Age is taken from the file's creation time against RMSDateTime.Now, so a
                        // file 2.5 days old is skipped but not deleted. This continue also
                        // bypasses the release below, so the path stays in _hasSentOrders and
                        // later passes in this process skip it.
                        if (createString.TotalDays > 2)
                        {
                            continue;
                        }
                        // 获得数据
                        var data = SerializerUtil.DeserializeFormFileWithJSON<t_hlss_h>(path);
                        // A file that SerializerUtil turns into null is likewise skipped and stays
                        // claimed.
                        if (data == null)
                        {
                            continue;
                        }
                        // 推送数据
                        DatabaseOperate(data);
                    }
                    catch (Exception ex)
                    {
                        // Errors from reading the file are logged here; DatabaseOperate catches
                        // its own database errors.
                        LogUtil.Error("向[金光华广场]补发数据失败。", ex);
                    }
                    lock (locker)
                    {
                        // Releasing the claim lets a later pass retry the file if it is still on
                        // disk.
                        _hasSentOrders.Remove(path);
                    }
                    // A 50 ms pause between bills spaces out the connections to the external
                    // database.
                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// The retry file of a bill: the bill number plus the time of day of the bill date, for
        /// example S001_143005.txt.
        /// </summary>
        private static string RetryFile(t_hlss_h info)
        {
            return Path.Combine(filePath, info.saleno + "_" + info.saledate.ToString("HHmmss") + ".txt");
        }

        /// <summary>
        /// Saves a bill that could not be written now, using the same file name as DatabaseOperate.
        /// Its callers create the folder first.
        /// </summary>
        private static void SaveForRetry(t_hlss_h info)
        {
            if (info == null)
            {
                return;
            }
            try
            {
                var filePathString = RetryFile(info);
                // An existing file is kept as it is, so a bill already waiting for retry is not
                // rewritten.
                if (!File.Exists(filePathString))
                {
                    SerializerUtil.SerializeToFileWithJSON(info, filePathString);
                }
            }
            catch (Exception ex)
            {
                // Save errors are only logged; the bill is then kept neither in the database nor
                // on disk.
                LogUtil.Error("向[金光华广场]提交数据暂存失败。", ex);
            }
        }

        /// <summary>
        /// 碧桃系统Sql数据库添加
        /// </summary>
        /// <param name="info">数据</param>
        public static void DatabaseOperate(t_hlss_h info)
        {
            // Created up front because SaveForRetry and the failure paths below write into this
            // folder without creating it.
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // Only one write runs at a time. A call made while another is in progress returns at
            // once, after saving the bill to disk so that PostFailData sends it later.
            if (_isStarted)
            {
                SaveForRetry(info);
                return;
            }
            // The re-check under locker settles a race between two callers that both saw
            // _isStarted false: only the first sets it, and the second saves its bill and leaves.
            lock (locker)
            {
                if (!_isStarted)
                    _isStarted = true;
                else
                {
                    SaveForRetry(info);
                    return;
                }
            }

            if (info != null)
            {
                // The same bill always maps to the same file, so a retry deletes or keeps the very
                // file it came from.
                var filePathString = RetryFile(info);

                // Only the exact, case-sensitive value "sqlserver" selects SQL Server; any other
                // value, null included, uses the Sybase ASE branch.
                if (BTSystemConfig.Intance.usedbtype == "sqlserver")
                {

                    // The success and failure log lines carry the whole bill as JSON.
                    string logtips = $"向[金光华广场]接口提交数据{JsonConvert.SerializeObject(info)}"; ;
                    try
                    {

                        System.Data.SqlClient.SqlConnectionStringBuilder sqlbuilder = new System.Data.SqlClient.SqlConnectionStringBuilder();
                        // SqlClient reads "server,port" in DataSource as a TCP port, so
                        // databaseport is appended after a comma.
                        sqlbuilder.DataSource = BTSystemConfig.Intance.sybaseserver + "," + BTSystemConfig.Intance.databaseport;
                        sqlbuilder.UserID = BTSystemConfig.Intance.sybaseuser;
                        sqlbuilder.Password = BTSystemConfig.Intance.sybasepassword;
                        sqlbuilder.InitialCatalog = BTSystemConfig.Intance.databasename;

                        // The using block closes the connection even when an insert fails.
                        using (var connection = new System.Data.SqlClient.SqlConnection(sqlbuilder.ToString()))
                        {
                            connection.Open();

                            var transaction = connection.BeginTransaction();
                            try
                            {

                                //配置command对象
                                var command = new System.Data.SqlClient.SqlCommand();
                                command.Connection = connection;
                                command.Transaction = transaction;

                                // Detail rows go first and the header last, all in one
                                // transaction, so the header table gets no bill whose rows failed.
                                foreach (t_hlss_d detail in info.DetailList)
                                {
                                    // Table names come from the config and are formatted into the
                                    // SQL text, since identifiers cannot be parameters; all values
                                    // are passed as parameters.
                                    command.CommandText = String.Format("INSERT INTO {0} (SaleNo, ItemNo, SerialNo, BarCode, ItemName, Price, ItemQty, ymoney, zmoney, SaleMount) \r\n" +
                                                                    "VALUES (@SaleNo, @ItemNo, @SerialNo, @BarCode, @ItemName, @Price, @ItemQty, @ymoney, @zmoney, @SaleMount)", BTSystemConfig.Intance.tabledname);
                                    // The same command object is reused for each row, so the old
                                    // parameters must be cleared before new ones are added.
                                    command.Parameters.Clear();
                                    // SqlClient treats a parameter whose value is null as not
                                    // supplied, so null strings are sent as empty strings.
                                    command.Parameters.AddWithValue("@SaleNo", detail.saleno ?? "");
                                    command.Parameters.AddWithValue("@ItemNo", detail.itemno ?? "");
                                    command.Parameters.AddWithValue("@SerialNo", detail.serialno);
                                    command.Parameters.AddWithValue("@BarCode", detail.barcode ?? "");
                                    command.Parameters.AddWithValue("@ItemName", detail.itemname ?? "");
                                    command.Parameters.AddWithValue("@Price", detail.price);
                                    command.Parameters.AddWithValue("@ItemQty", detail.itemqty);
                                    command.Parameters.AddWithValue("@ymoney", detail.ymoney);
                                    command.Parameters.AddWithValue("@zmoney", detail.zmoney);
                                    command.Parameters.AddWithValue("@SaleMount", detail.salemount);
                                    command.ExecuteNonQuery();
                                }

                                // This header insert also fills LesCode from vendorno and BandCode
                                // from bandcode, and the Sybase branch writes no band code.
                                command.CommandText = String.Format("INSERT INTO {0} (SaleNo, SaleDate, LesCode, SaleQty, ymoney, smoney, zmoney, SaleDay, saleyear, salemonth, curperiod,BandCode) \r\n" +
                                "VALUES (@SaleNo, @SaleDate, @LesCode, @SaleQty, @ymoney, @smoney, @zmoney, @SaleDay, @saleyear, @salemonth, @curperiod, @BandCode)", BTSystemConfig.Intance.tablehname);
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue("@SaleNo", info.saleno ?? "");
                                command.Parameters.AddWithValue("@SaleDate", info.saledate);
                                command.Parameters.AddWithValue("@LesCode", BTSystemConfig.Intance.vendorno ?? "");
                                command.Parameters.AddWithValue("@SaleQty", info.saleqty);
                                command.Parameters.AddWithValue("@ymoney", info.ymoney);
                                command.Parameters.AddWithValue("@smoney", info.smoney);
                                command.Parameters.AddWithValue("@zmoney", info.zmoney);
                                command.Parameters.AddWithValue("@SaleDay", info.saleday);
                                command.Parameters.AddWithValue("@saleyear", info.saleyear ?? "");
                                command.Parameters.AddWithValue("@salemonth", info.salemonth ?? "");
                                command.Parameters.AddWithValue("@curperiod", info.curperiod ?? "");
                                command.Parameters.AddWithValue("@BandCode", BTSystemConfig.Intance.bandcode ?? "");
                                command.ExecuteNonQuery();

                                // Nothing is visible in the external tables until this commit.
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                // Rolling back undoes the rows already inserted; the rethrow then
                                // sends control to the outer catch, which keeps the retry file.
                                transaction.Rollback();
                                throw ex;
                            }
                        }

                        LogUtil.Info(logtips + ",成功");

                        // Removes the file this bill would be retried from, so PostFailData does
                        // not send it again.
                        if (File.Exists(filePathString))
                        {
                            File.Delete(filePathString);
                        }
                    }
                    catch (Exception ex)
                    {

                        // On failure the bill is saved once; an existing file is left as it is.
                        if (!File.Exists(filePathString))
                        {
                            SerializerUtil.SerializeToFileWithJSON(info, filePathString);
                        }

                        LogUtil.Error(logtips + ",失败", ex);
                    }
                    finally
                    {
                        // Clearing the flag in finally lets the next write start whether this one
                        // succeeded or failed.
                        _isStarted = false;
                    }
                }
                else
                {
                    AseConnection conn = null;
                    AseTransaction transaction = null;
                    var operateTips = $"向[金光华广场]接口提交数据, 交易流水号：{info.saleno}，交易金额：{info.smoney} ";
                    try
                    {
                        // The Sybase connection string takes server, database, charset and port as
                        // separate keys from the same config.
                        var connectionstring = $"Data Source={BTSystemConfig.Intance.sybaseserver};database={BTSystemConfig.Intance.databasename};charset={BTSystemConfig.Intance.charset};Port={BTSystemConfig.Intance.databaseport};UID={BTSystemConfig.Intance.sybaseuser};PWD={BTSystemConfig.Intance.sybasepassword}";

                        conn = new AseConnection();
                        conn.ConnectionString = connectionstring;
                        conn.Open();
                        AseCommand command = new AseCommand();

                        command.Connection = conn;

                        transaction = conn.BeginTransaction();

                        // Checks the header table for this saleno and vendorno first, so a bill
                        // already written, for example by an earlier attempt, inserts nothing.
                        var existBt = new AseDataAdapter($"SELECT saleno FROM {BTSystemConfig.Intance.tablehname} WHERE saleno=@saleno and vendorno=@vendorno", conn);
                        existBt.SelectCommand.Parameters.Add(new AseParameter("@saleno", info.saleno ?? ""));
                        existBt.SelectCommand.Parameters.Add(new AseParameter("@vendorno", BTSystemConfig.Intance.vendorno ?? ""));
                        DataTable existsBT = new DataTable();
                        existBt.Fill(existsBT);
                        if (existsBT != null && existsBT.Rows.Count > 0)
                        {
                            // Returns without inserting; the finally block still clears _isStarted
                            // and closes the connection.
                            return;
                        }

                        // As in the SQL Server branch, detail rows precede the header row.
                        foreach (t_hlss_d detail in info.DetailList)
                        {
                            command.CommandText = String.Format("INSERT INTO {0} (saleno, itemno, serialno, barcode, itemname, price, itemqty, ymoney, zmoney, salemount) \r\n" +
                                                            "VALUES (@saleno, @itemno, @serialno, @barcode, @itemname, @price, @itemqty, @ymoney, @zmoney, @salemount)", BTSystemConfig.Intance.tabledname);
                            command.Parameters.Clear();
                            command.Parameters.Add(new AseParameter("@saleno", detail.saleno ?? ""));
                            command.Parameters.Add(new AseParameter("@itemno", detail.itemno ?? ""));
                            command.Parameters.Add(new AseParameter("@serialno", detail.serialno));
                            command.Parameters.Add(new AseParameter("@barcode", detail.barcode ?? ""));
                            command.Parameters.Add(new AseParameter("@itemname", detail.itemname ?? ""));
                            command.Parameters.Add(new AseParameter("@price", detail.price));
                            command.Parameters.Add(new AseParameter("@itemqty", detail.itemqty));
                            command.Parameters.Add(new AseParameter("@ymoney", detail.ymoney));
                            command.Parameters.Add(new AseParameter("@zmoney", detail.zmoney));
                            command.Parameters.Add(new AseParameter("@salemount", detail.salemount));
                            command.ExecuteNonQuery();
                        }

                        // The Sybase header has a vendorno column but no band code.
                        command.CommandText = String.Format("INSERT INTO {0} (saleno, saledate, vendorno, saleqty, ymoney, smoney, zmoney, saleday, saleyear, salemonth, curperiod) \r\n" +
                        "VALUES (@saleno, @saledate, @vendorno, @saleqty, @ymoney, @smoney, @zmoney, @saleday, @saleyear, @salemonth, @curperiod)", BTSystemConfig.Intance.tablehname);
                        command.Parameters.Clear();
                        command.Parameters.Add(new AseParameter("@saleno", info.saleno ?? ""));
                        command.Parameters.Add(new AseParameter("@saledate", info.saledate));
                        command.Parameters.Add(new AseParameter("@vendorno", BTSystemConfig.Intance.vendorno ?? ""));
                        command.Parameters.Add(new AseParameter("@saleqty", info.saleqty));
                        command.Parameters.Add(new AseParameter("@ymoney", info.ymoney));
                        command.Parameters.Add(new AseParameter("@smoney", info.smoney));
                        command.Parameters.Add(new AseParameter("@zmoney", info.zmoney));
                        command.Parameters.Add(new AseParameter("@saleday", info.saleday));
                        command.Parameters.Add(new AseParameter("@saleyear", info.saleyear ?? ""));
                        command.Parameters.Add(new AseParameter("@salemonth", info.salemonth ?? ""));
                        command.Parameters.Add(new AseParameter("@curperiod", info.curperiod ?? ""));
                        command.ExecuteNonQuery();

                        transaction.Commit();

                        LogUtil.Info(operateTips + ",成功");
                        if (File.Exists(filePathString))
                        {
                            File.Delete(filePathString);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The transaction is null when the failure came before BeginTransaction,
                        // such as a failed Open.
                        if (transaction != null)
                        {
                            transaction.Rollback();
                        }

                        // As in the SQL Server branch, the bill is saved for retry once and an
                        // existing file is kept.
                        if (!File.Exists(filePathString))
                        {
                            SerializerUtil.SerializeToFileWithJSON(info, filePathString);
                        }

                        LogUtil.Error(operateTips + ",失败", ex);
                    }
                    finally
                    {
                        // The flag is cleared and the connection closed on every exit from the
                        // try, including the duplicate return.
                        _isStarted = false;
                        if (conn != null)
                        {
                            conn.Close();
                        }
                    }
                }
            }
            else
            {
                return;
            }
        }
    }
}
