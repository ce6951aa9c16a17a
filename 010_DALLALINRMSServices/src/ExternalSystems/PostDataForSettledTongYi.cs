/*
 * Turns a settled consumption into a sale record with three parts (a header, one line per dish and
 * one line per payment group) and writes it to three SQL Server tables named in TongYiConfig, all
 * in one transaction. PostData first calls CalcDishSaleIncome, because the detail lines read the
 * per-dish amounts that method sets. It then builds a BilSaleM_out and passes it to
 * DatabaseOperate. A bill that cannot be written, either because the write failed or because
 * another write was already running, is saved as a JSON file under Transactions\TongYi, and
 * PostFailData later reads those files back and sends them through DatabaseOperate again. All
 * state is static and so is shared by every instance: the retry folder, the _isStarted flag, the
 * locker object and the _hasSentOrders list.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// All fields are static, so separate instances share one busy flag and one retry list.
    /// </summary>
    public class PostDataForSettledTongYi : INewExternalDataForSettled
    {
        /// <summary>
        /// 是否启用对接
        /// </summary>
        public bool IsEnabled => TongYiConfig.ExistsConfigFile && TongYiConfig.Intance.isenable;

        /// <summary>
        /// 未完成的交易流水
        /// </summary>
        static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Transactions\TongYi");

        /// <summary>
        /// 已经发送过的交易
        /// </summary>
        static List<string> _hasSentOrders = new List<string>();

        /// <summary>
        /// 锁
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Only one DatabaseOperate runs at a time in the process. While it is set, any other call
        /// saves its bill to a file for PostFailData and returns at once without sending.
        /// </summary>
        static bool _isStarted = false;

        /// <summary>
        /// Returns without doing anything when consumption is null or when the payments add up to
        /// zero. DatabaseOperate runs on the caller's thread, so this call blocks until the rows
        /// are written or the bill is saved to a file.
        /// </summary>
        public void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> paymentList, List<OrderDishViewModel> dishes)
        {
            if (consumption != null)
            {
                var paymemtypelist = PaymentPatternBiz.Instance.FindPaymentPatternList();
                // This payment total, not consumption.SaleIncome, becomes the header's NETSALEAMNT
                // and is the base from which the "other" payment remainder is worked out.
                decimal SaleIncomeSum = paymentList.Sum(a => a.SaleIncome);
                if (SaleIncomeSum == 0)
                    return;
                //计算菜品的实收金额、不需实收的虚拟金额
                CalcDishSaleIncome(consumption, dishes);

                //脱离实體 套餐数据无需上传
                dishes = dishes.Where(a => a.DishProperty != 2).ToList();

                // Keeps the first 9 characters, puts psncode in their place and keeps everything
                // from index 12 on, so the characters at indexes 9 to 11 are replaced. For
                // example, "ABCDEFGHIJKLMNOP" becomes "ABCDEFGHI" + psncode + "MNOP". A serial
                // number shorter than 12 characters makes Substring throw
                // ArgumentOutOfRangeException.
                string billcode = consumption.SerialNumber;
                //根据业态，修改交易流水号第 9，10位
                billcode = billcode.Substring(0, 9) + TongYiConfig.Intance.psncode + billcode.Substring(12);

                List<BilSaleSps_out> detaillist = new List<BilSaleSps_out>();
                // SEQNO starts at 1 and goes up by one for each dish left after the package
                // filter, so the numbers have no gaps.
                int maxs = 1;
                foreach (OrderDishViewModel dish in dishes)
                {
                    // The amounts come from values that CalcDishSaleIncome just wrote onto the
                    // dish. STYLE and UPCCODE both take DishSerial.
                    BilSaleSps_out info = new BilSaleSps_out
                    {
                        ACTPRICE = dish.DishSaleAmount,//菜品售价（优惠前单价）
                        DISCAMNT = dish.PreferentialAmount,//现金折扣额（金额）（若无折扣写0）
                        DISCRATE = dish.Discount,//现金折扣率（折扣）（若无折扣写0）
                        NETSALEAMNT = dish.ActualIncome,//实收金额（税后）
                        QTY = dish.DishNum,//销售数量（有退菜时，数量为负数）
                        SEQNO = maxs,//明细序号（1，2，3，4，5，6，…）
                        SS_AMNT = 0,//视损金额
                        STYLE = dish.DishSerial,//货品编码
                        UPCCODE = dish.DishSerial,//条码
                        VALIDDATE = consumption.BillDate,//总账日期（销售汇总日）
                        XS_BILL = billcode, //B  交易流水号（POS交易流水号）
                    };
                    detaillist.Add(info);
                    maxs++;
                }

                //收款信息
                List<BilSaleFks_out> paylist = new List<BilSaleFks_out>();
                // Payment sequence numbers are given out in code order (cash, member card, WeChat,
                // Alipay, other, then the closing "99" line), and a group gets a number only when
                // its sum is not zero. For example, with cash 0, card 50 and WeChat 30, card gets
                // 1, WeChat gets 2 and "99" gets 3.
                int maxsfk = 1;

                // ptid is a deferred query over the list FindAll returned, so it is evaluated
                // again for each Contains call. It is reassigned before each later group.
                IEnumerable<int> ptid = paymemtypelist.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.Cash).Select(a => a.PaymentPatternId);
                // Adds up SaleIncome over the payments whose PaymentTypeId belongs to a cash
                // payment pattern.
                decimal cashsum = paymentList.Where(a => ptid.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
                if (cashsum != 0)
                {
                    paylist.Add(new BilSaleFks_out
                    {
                        MAXSEQNO = maxsfk,//支付方式序号（1，2，3，4，）现金->储值->微信->支付宝->其他
                        PAYAMNT = cashsum,//收款金额
                        PAYCODE = "01",//支付方式代码--01
                        XS_BILL = billcode,
                    });
                    maxsfk++;
                }
                //cd card
                ptid = paymemtypelist.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.MemberCard).Select(a => a.PaymentPatternId);
                decimal paymemtsum = paymentList.Where(a => ptid.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
                if (paymemtsum != 0)
                {
                    paylist.Add(new BilSaleFks_out
                    {
                        MAXSEQNO = maxsfk,
                        PAYAMNT = paymemtsum,
                        PAYCODE = "02",
                        XS_BILL = billcode,
                    });
                    maxsfk++;
                }

                // The line order does not follow the code value: WeChat ("04") is added before
                // Alipay ("03").
                ptid = paymemtypelist.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && a.ThirdPaymentType == (int)ThirdPaymentType.WXPay).Select(a => a.PaymentPatternId);
                decimal paywechat = paymentList.Where(a => ptid.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
                if (paywechat != 0)
                {
                    paylist.Add(new BilSaleFks_out
                    {
                        MAXSEQNO = maxsfk,
                        PAYAMNT = paywechat,
                        PAYCODE = "04",
                        XS_BILL = billcode,
                    });
                    maxsfk++;
                }

                ptid = paymemtypelist.FindAll(a => a.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && a.ThirdPaymentType == (int)ThirdPaymentType.AliPay).Select(a => a.PaymentPatternId);
                decimal payalipay = paymentList.Where(a => ptid.Contains(a.PaymentTypeId)).Sum(a => a.SaleIncome);
                if (payalipay != 0)
                {
                    paylist.Add(new BilSaleFks_out
                    {
                        MAXSEQNO = maxsfk,
                        PAYAMNT = payalipay,
                        PAYCODE = "03",
                        XS_BILL = billcode,
                    });
                    maxsfk++;
                }

                // Whatever the four groups above did not take is sent as code "05". This includes
                // payment types whose id matches no pattern. For example, a total of 100 with cash
                // 20, card 30, WeChat 0 and Alipay 40 leaves 10.
                decimal payother = SaleIncomeSum - cashsum - paymemtsum - paywechat - payalipay;
                if (payother != 0)
                {
                    paylist.Add(new BilSaleFks_out
                    {
                        MAXSEQNO = maxsfk,
                        PAYAMNT = payother,
                        PAYCODE = "05",
                        XS_BILL = billcode,
                    });
                    maxsfk++;
                }

                // This zero-amount "99" line is added in every case, so PayList is never empty and
                // the line always takes the last sequence number.
                paylist.Add(new BilSaleFks_out
                {
                    MAXSEQNO = maxsfk,
                    PAYAMNT = 0,
                    PAYCODE = "99",
                    XS_BILL = billcode,
                });

                // SALEAMNT is the paid total plus the preferential amount. VALIDDATE and VALIDTIME
                // both take BillDate with its time part, while XSDATE takes BusinessDate.
                BilSaleM_out m_out = new BilSaleM_out
                {
                    DetailList = detaillist,//明细
                    PayList = paylist,
                    DISCAMNT = consumption.PreferentialAmount,//折扣总金额(优惠金额+赠送金额)
                    EMPCODE = "",//操作员
                    XS_BILL = billcode,//交易流水号（POS交易流水号：8位机号+16位时间）
                    FP_AMNT = 0,//开票总金额（没有开票时写0）
                    NETSALEAMNT = SaleIncomeSum,//实收（已支付）金额
                    PSNCODE = TongYiConfig.Intance.psncode,//经营主体店编码
                    SALEAMNT = SaleIncomeSum + consumption.PreferentialAmount,//应收金额
                    SHY_CODE = "",//联盟卡号（没有写空串）
                    STATUS = 9,//状态（0 未确认、9已确认-录入状态，POS机写数据只允许写9）
                    TERMCODE = "001",//b POS机号（8位）
                    VALIDDATE = consumption.BillDate,//销售时间（2021 - 02 - 04）
                    VALIDTIME = consumption.BillDate,//账单生成时间 （2021-02-04 12:21:15)
                    XSDATE = consumption.BusinessDate,//总账日期（2021 - 02 - 04）
                };
                DatabaseOperate(m_out);
            }
        }

        /// <summary>
        /// 补发失败数据
        /// </summary>
        public void PostFailData()
        {
            // Uses the same condition as IsEnabled. If the folder has never been created, there
            // is nothing to resend.
            if (TongYiConfig.ExistsConfigFile && TongYiConfig.Intance.isenable)
            {
                // If the retry folder has never been created, DatabaseOperate has never run and no
                // file can be waiting.
                if (!Directory.Exists(filePath))
                {
                    return;
                }
                // Each .txt file in the folder is one bill that was saved for retry.
                var orders = Directory.GetFiles(filePath, "*.txt");

                //增加已发送的订单跟踪号，防止多线程并发误增
                foreach (var x in orders)
                {
                    // Every file found is added to the shared list before any is sent. This lets a
                    // second PostFailData run that is going at the same time tell which files the
                    // first run has already handled.
                    lock (locker)
                    {
                        if (!_hasSentOrders.Contains(x))
                        {
                            _hasSentOrders.Add(x);
                        }
                    }
                }

                //补发文件集合
                foreach (var x in orders)
                {
                    //已发送、已失败的文件才可补发
                    lock (locker)
                    {
                        // A path that is no longer in the list was sent and removed by another
                        // run, so it is skipped. If it is sent twice anyway, the XS_BILL check in
                        // DatabaseOperate keeps a second header from being inserted.
                        if (!_hasSentOrders.Contains(x))
                        {
                            continue;
                        }
                    }

                    try
                    {
                        //解析文件内容
                        var order = SerializerUtil.DeserializeFormFileWithJSON<BilSaleM_out>(x);
                        // A file that reads back as null is skipped and left on disk.
                        if (order == null)
                        {
                            continue;
                        }
                        //订单数据再发
                        DatabaseOperate(order);
                    }
                    catch (Exception e)
                    {
                        // DatabaseOperate catches its own errors, so this mostly catches errors
                        // from reading or parsing the file. The loop goes on to the next file
                        // either way.
                        LogUtil.Error("向通驿高速数据采集[TongYi]补发数据失败。", e);
                    }

                    lock (locker)
                    {
                        // The path is taken off the list whatever the result. The file itself is
                        // removed only by a successful DatabaseOperate.
                        _hasSentOrders.Remove(x);
                    }

                    // Waits 50 ms between resends.
                    Thread.Sleep(50);
                }

            }
        }

        /// <summary>
        /// The retry file name is the bill code plus the payment time as HHmmss.
        /// </summary>
        private static string RetryFile(BilSaleM_out info)
        {
            // The same bill with the same time always gives the same name. For example, XS_BILL
            // "X1" at 12:21:15 gives "X1_122115.txt". Because of this, the File.Exists checks stop
            // a second save from overwriting the first.
            return Path.Combine(filePath, $"{info.XS_BILL}_{info.VALIDDATE.ToString("HHmmss")}.txt");
        }

        /// <summary>
        /// Saves a bill that could not be written now, using the same file name as DatabaseOperate.
        /// </summary>
        private static void SaveForRetry(BilSaleM_out info)
        {
            if (info == null)
            {
                return;
            }
            try
            {
                string fileInfo = RetryFile(info);
                // An existing file is kept as it is, so a bill that is blocked again during a
                // retry keeps its original saved copy.
                if (!File.Exists(fileInfo))
                {
                    SerializerUtil.SerializeToFileWithJSON(info, fileInfo);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("向通驿高速数据采集[TongYi]接口提交数据暂存失败。", ex);
            }
        }

        /// <summary>
        /// Called by both PostData and PostFailData. The steps are: claim the busy flag, check
        /// whether XS_BILL is already in the header table, insert the header, the detail lines and
        /// the payment lines on one transaction, commit, then delete the retry file. On any error
        /// the transaction is rolled back and the bill is saved to the retry file.
        /// </summary>
        public static void DatabaseOperate(BilSaleM_out info)
        {
            //文件夹不存在时创建
            if (!Directory.Exists(filePath))
            {
                // The folder is created first so that SaveForRetry and the error path below can
                // always write their file.
                Directory.CreateDirectory(filePath);
            }

            // The unlocked check is a fast exit. The check inside the lock is what makes sure only
            // one caller sets the flag. A call that loses this race saves its bill to a file so
            // that PostFailData sends it later.
            if (_isStarted)
            {
                SaveForRetry(info);
                return;
            }
            else
            {
                lock (locker)
                {
                    if (_isStarted)
                    {
                        SaveForRetry(info);
                        return;
                    }
                    else
                    {
                        // From this point on, other calls only save their bill to a file until the
                        // finally block clears the flag.
                        _isStarted = true;
                    }
                }
            }

            if (info == null)
            {
                return;
            }

            // A successful send deletes the retry file.
            string fileInfo = RetryFile(info);

            SqlConnection connection = null;
            SqlTransaction sqlTransaction = null;
            // The bill code and paid amount are put into both the success log line and the failure
            // log line.
            string infoStr = string.Format("向通驿高速数据采集[TongYi]接口提交数据,"
                                + " 交易流水号：{0}，交易金额：{1} ", info.XS_BILL, info.NETSALEAMNT);
            try
            {
                // SQL Server expects "server=host,port", which is why the port is joined to the
                // server name with a comma.
                string strConnetion = string.Format("server={0},{1};" + "database={2};uid={3};pwd={4}"
                                        , TongYiConfig.Intance.sqlserver, TongYiConfig.Intance.databaseport
                                        , TongYiConfig.Intance.databasename, TongYiConfig.Intance.user, TongYiConfig.Intance.password);

                //创建连接对象
                connection = new SqlConnection();
                //设置连接的字符串
                connection.ConnectionString = strConnetion;
                //打开连接
                connection.Open();

                //开启事务
                sqlTransaction = connection.BeginTransaction();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                // Every statement below runs through this one command on the same transaction, so
                // all of them commit together or none do.
                cmd.Transaction = sqlTransaction;

                // The table name is put into the SQL text from config, while the bill code is
                // passed as a parameter.
                cmd.CommandText = string.Format("SELECT XS_BILL FROM {0} where XS_BILL=@XS_BILL;",
                                     TongYiConfig.Intance.tablehname);
                cmd.Parameters.AddWithValue("@XS_BILL", info.XS_BILL ?? string.Empty);
                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                sda.Fill(dt);
                sda.Dispose();
                // If the header row for this bill already exists, nothing is inserted and the
                // method returns before Commit. The finally block still clears the flag and closes
                // the connection.
                if (dt != null && dt.Rows.Count > 0)
                {
                    return;
                }

                // Date values are sent as formatted strings, not as DateTime parameters. XSDATE is
                // sent with its date part only.
                cmd.CommandText = $@"INSERT INTO {TongYiConfig.Intance.tablehname} (XS_BILL,PSNCODE,TERMCODE,EMPCODE,SHY_CODE,VALIDTIME,VALIDDATE,SALEAMNT,NETSALEAMNT,DISCAMNT,STATUS,FP_AMNT,XSDATE) 
                    VALUES (@XS_BILL, @PSNCODE, @TERMCODE, @EMPCODE, @SHY_CODE, @VALIDTIME, @VALIDDATE,@SALEAMNT,@NETSALEAMNT,@DISCAMNT,@STATUS,@FP_AMNT,@XSDATE);";
                // The same command object is reused, so the parameters from the previous statement
                // are cleared first and each statement carries only its own.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@XS_BILL", info.XS_BILL ?? string.Empty);
                cmd.Parameters.AddWithValue("@PSNCODE", info.PSNCODE ?? string.Empty);
                cmd.Parameters.AddWithValue("@TERMCODE", info.TERMCODE ?? string.Empty);
                cmd.Parameters.AddWithValue("@EMPCODE", info.EMPCODE ?? string.Empty);
                cmd.Parameters.AddWithValue("@SHY_CODE", info.SHY_CODE ?? string.Empty);
                cmd.Parameters.AddWithValue("@VALIDTIME", info.VALIDTIME.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@VALIDDATE", info.VALIDDATE.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@SALEAMNT", info.SALEAMNT);
                cmd.Parameters.AddWithValue("@NETSALEAMNT", info.NETSALEAMNT);
                cmd.Parameters.AddWithValue("@DISCAMNT", info.DISCAMNT);
                cmd.Parameters.AddWithValue("@STATUS", info.STATUS);
                cmd.Parameters.AddWithValue("@FP_AMNT", info.FP_AMNT);
                cmd.Parameters.AddWithValue("@XSDATE", info.XSDATE.ToString("yyyy-MM-dd"));
                cmd.ExecuteNonQuery();

                // One insert runs for each detail line. If any of them fails, the header insert is
                // rolled back as well.
                foreach (BilSaleSps_out det in info.DetailList)
                {
                    cmd.CommandText = $@"INSERT INTO {TongYiConfig.Intance.tabledname} (XS_BILL,SEQNO,UPCCODE,STYLE,VALIDDATE,QTY,ACTPRICE,NETSALEAMNT,DISCRATE,DISCAMNT,SS_AMNT)
                        VALUES (@XS_BILL, @SEQNO, @UPCCODE, @STYLE, @VALIDDATE, @QTY, @ACTPRICE, @NETSALEAMNT, @DISCRATE, @DISCAMNT,@SS_AMNT);";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@XS_BILL", det.XS_BILL ?? string.Empty);
                    cmd.Parameters.AddWithValue("@SEQNO", det.SEQNO);
                    cmd.Parameters.AddWithValue("@UPCCODE", det.UPCCODE ?? string.Empty);
                    cmd.Parameters.AddWithValue("@STYLE", det.STYLE ?? string.Empty);
                    cmd.Parameters.AddWithValue("@VALIDDATE", det.VALIDDATE.ToString("yyyy-MM-dd HH:mm:ss"));
                    cmd.Parameters.AddWithValue("@QTY", det.QTY);
                    cmd.Parameters.AddWithValue("@ACTPRICE", det.ACTPRICE);
                    cmd.Parameters.AddWithValue("@NETSALEAMNT", det.NETSALEAMNT);
                    cmd.Parameters.AddWithValue("@DISCRATE", det.DISCRATE);
                    cmd.Parameters.AddWithValue("@DISCAMNT", det.DISCAMNT);
                    cmd.Parameters.AddWithValue("@SS_AMNT", det.SS_AMNT);
                    cmd.ExecuteNonQuery();
                }

                // The payment lines are inserted last, including the closing "99" line.
                foreach (BilSaleFks_out pay in info.PayList)
                {
                    cmd.CommandText = $@"INSERT INTO {TongYiConfig.Intance.tablepname} (XS_BILL,MAXSEQNO,PAYCODE,PAYAMNT)
                        VALUES (@XS_BILL, @MAXSEQNO, @PAYCODE, @PAYAMNT);";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@XS_BILL", pay.XS_BILL ?? string.Empty);
                    cmd.Parameters.AddWithValue("@MAXSEQNO", pay.MAXSEQNO);
                    cmd.Parameters.AddWithValue("@PAYCODE", pay.PAYCODE ?? string.Empty);
                    cmd.Parameters.AddWithValue("@PAYAMNT", pay.PAYAMNT);
                    cmd.ExecuteNonQuery();
                }

                cmd.Dispose();
                // The commit comes before the log line and before the file is deleted, so the
                // retry file is removed only after the rows are stored.
                sqlTransaction.Commit();

                LogUtil.Info(infoStr + ",成功");

                // Deleting the file keeps PostFailData from sending this bill again.
                if (File.Exists(fileInfo))
                {
                    File.Delete(fileInfo);
                }
                return;
            }
            catch (Exception ex)
            {
                // sqlTransaction is still null when the failure happened while opening the
                // connection, so there is nothing to roll back.
                if (sqlTransaction != null)
                {
                    // 回滚事务
                    sqlTransaction.Rollback();
                }
                // The failed bill is saved under the same name RetryFile gives, unless a file with
                // that name already exists.
                if (!File.Exists(fileInfo))
                {
                    SerializerUtil.SerializeToFileWithJSON(info, fileInfo);
                }
                LogUtil.Error(infoStr + ",失败", ex);
            }
            finally
            {
                // Runs on both the success path and the failure path, so the next call can write
                // again.
                _isStarted = false;
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Splits three totals over the dishes that are not package main dishes, in proportion to
        /// each dish's DishSaleAmount against the consumption's DishSaleAmount: the paid amount
        /// (SaleIncome), the unpaid part (NeedPayAmount minus SaleIncome) and PreferentialAmount.
        /// Each share goes through ToFixed(2). Any remainder goes to one chosen dish, and each
        /// package main dish is then given the sums of its child dishes.
        /// </summary>
        public static void CalcDishSaleIncome(ConsumptionInfo consumption, List<OrderDishViewModel> dishes)
        {
            var detes = dishes.FindAll(o => !o.IsMainPackage);

            //除了套餐所有菜品实收总计
            decimal totalActualIncome = consumption.SaleIncome;
            decimal totalFalseIncome = consumption.NeedPayAmount - consumption.SaleIncome;

            decimal prefritalAmount = consumption.PreferentialAmount;

            foreach (var det in detes)
            {
                if (consumption.DishSaleAmount != 0)
                {
                    // For example, with SaleIncome 100 and three dishes of 100 each out of 300,
                    // each dish gets 33.33. That leaves 0.01 in totalActualIncome for the chosen
                    // dish.
                    det.ActualIncome = (consumption.SaleIncome * (det.DishSaleAmount / consumption.DishSaleAmount)).ToFixed(2);
                    totalActualIncome -= det.ActualIncome;

                    det.FalseIncome = ((consumption.NeedPayAmount - consumption.SaleIncome) * (det.DishSaleAmount / consumption.DishSaleAmount)).ToFixed(2);
                    totalFalseIncome -= det.FalseIncome;

                    det.PreferentialAmount = (consumption.PreferentialAmount * (det.DishSaleAmount / consumption.DishSaleAmount)).ToFixed(2);
                    prefritalAmount -= det.PreferentialAmount;
                }
                else
                {
                    // When DishSaleAmount is zero, paid and unpaid amounts are set to zero.
                    // PreferentialAmount is not split and prefritalAmount keeps its full value, so
                    // the whole discount is added to the chosen dish below.
                    totalActualIncome = 0;
                    totalFalseIncome = 0;
                    det.ActualIncome = 0;
                    det.FalseIncome = 0;
                }

            }

            //获取总金额剩下未被分摊的金额
            OrderDishViewModel firstdet = detes.OrderBy(o => o.BelongOrderDishId == 0).ThenBy(o => o.ReturnOrderDishId == 0).ThenBy(o => o.DishReturnCount).FirstOrDefault();
            // The chosen dish is ordered first by a non-zero BelongOrderDishId, then by a non-zero
            // ReturnOrderDishId, then by the lowest DishReturnCount, because false sorts before
            // true. It is null only when there are no dishes to split over.
            if (totalActualIncome != 0 && firstdet != null)
            {
                firstdet.ActualIncome += totalActualIncome;
            }

            if (totalFalseIncome != 0 && firstdet != null)
            {
                firstdet.FalseIncome += totalFalseIncome;
            }

            if (prefritalAmount != 0 && firstdet != null)
            {
                firstdet.PreferentialAmount += prefritalAmount;
            }

            //套餐的实收金额累计在套餐主菜上
            foreach (var det in dishes.FindAll(o => o.DishProperty == (int)DishProperty.Package))
            {
                // The package main dish's values are replaced, not added to, with the sums of its
                // children's values worked out above.
                var childList = dishes.GetPackageChildDishes(det.OrderDishId);
                det.ActualIncome = childList.Sum(o => o.ActualIncome);
                det.FalseIncome = childList.Sum(o => o.FalseIncome);
                det.PreferentialAmount = childList.Sum(a => a.PreferentialAmount);
            }
        }
    }
}
