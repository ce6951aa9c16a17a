/*
 * Drives a network receipt printer over raw TCP using two connections: one on the message port for
 * print data, and one on the test port for status queries. Connect opens the print connection and
 * Print writes the joined command bytes onto it. GetStatus rebuilds the status connection on every
 * call, sends a query and reads four bytes of flags, and Close tears down both connections.
 * Connect, Print and GetStatus run their blocking socket work inside Task.Run and report problems
 * through ErrorMsg rather than throwing, so callers should read ErrorMsg after a false or
 * non-Normal result.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Models.Entitys;
using System.Net.Mail;
using System.Net.Sockets;

namespace DALLALIN.RMS.Print.PrinterService
{
    public class NetPrinter : IPrinter
    {
        /// <summary>
        /// Print connection opened by Connect. It is null until then and again after Close, and in
        /// that case Print fails with ErrorMsg set.
        /// </summary>
        private TcpClient _client;
        private NetworkStream _stream;
        /// <summary>
        /// Status connection, kept apart from the print connection so that a status query never
        /// interleaves with print data.
        /// </summary>
        private TcpClient _statusClient;
        private NetworkStream _statusStream;

        public BiPrinterInfo PrinterInfo { get; set; }
        public string ErrorMsg { get; set; }

        public async Task<bool> Close()
        {
            try
            {
                _client?.Close();
                _stream?.Close();
                // Nulling the fields makes a later Print fail rather than write to a closed
                // stream, and makes Connect or GetStatus build fresh clients.
                _client = null;
                _stream = null;

                _statusClient?.Close();
                _statusStream?.Close();
                _statusClient = null;
                _statusStream = null;
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                return false;
            }
            return await Task.FromResult(true);
        }

        public async Task<PrinterStatus> GetStatus(int timerOut = 5)
        {
            var result = PrinterStatus.Normal;
            // The overall deadline is timerOut seconds, which is 5000 ms for the default of 5.
            var timeoutCts = new CancellationTokenSource(timerOut * 1000);

            try
            {
                var task = Task.Run(() =>
                {
                    // Any previous status connection is closed first so that repeated calls do not
                    // leave sockets open.
                    _statusStream?.Close();
                    _statusClient?.Close();
                    _statusClient = new TcpClient();
                    try
                    {
                        // Socket timeouts are one second shorter than the overall deadline (4000
                        // ms for the default), so a stalled send or read usually fails inside the
                        // task before the outer wait gives up. With timerOut of 1 the value is 0,
                        // which TcpClient treats as no timeout.
                        _statusClient.SendTimeout = (timerOut - 1) * 1000;
                        _statusClient.ReceiveTimeout = (timerOut - 1) * 1000;
                        // 连接打印机
                        _statusClient.Connect(PrinterInfo.NetPrinterIp, PrinterInfo.NetTestPort);
                        if (!_statusClient.Connected)
                        {
                            ErrorMsg = $"检测连接失败，端口:{PrinterInfo.NetTestPort}";
                            return PrinterStatus.Fault;
                        }

                        _statusStream = _statusClient.GetStream();
                        // 发送状态查询命令，这个命令可以获取2组状态码，一组是关于纸张、钱箱、上盖、电源、纸将尽的状态信息，另一组是关于是否有错误状态信息，每组状态信息返回4字节；
                        // 通过第一组状态码可以获得打印机上盖是否打开的状态信息，通过第二组状态码可以获得是否有切纸器错误、Autocutter 错误等状态信息；
                        byte[] queryCmd = { 0x1B, 0x76 };
                        _statusStream.Write(queryCmd, 0, queryCmd.Length);

                        byte[] response = new byte[4];
                        if (_statusStream.CanRead)
                        {
                            // A single Read may return fewer than four bytes. Any byte it does not
                            // fill stays zero and counts as no flag set. The error check runs
                            // before the cover check.
                            _statusStream.Read(response, 0, response.Length);
                            bool coverOpened = (response[0] & 0x20) != 0;        // 上盖状态 第一位 00100000
                            bool hasError = (response[2] & 0x0C) != 0;       // 打印机上盖错误状态 第三位 00001100

                            if (hasError)
                            {
                                ErrorMsg = PrinterStatus.Fault.GetDescription();
                                return PrinterStatus.Fault;
                            }
                            if (coverOpened)
                            {
                                ErrorMsg = "上盖打开";
                                return PrinterStatus.Fault;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorMsg = $"状态检测异常";
                        return PrinterStatus.Fault;
                    }
                    // Reached when no flag is set or the stream cannot be read, and both cases are
                    // reported as Normal.
                    return result;
                });
                // If the deadline passes first, WaitAsync throws OperationCanceledException, which
                // the catch below reports as a timeout. The background task is not stopped by
                // this.
                return await task.WaitAsync(timeoutCts.Token);
            }
            catch (Exception)
            {
                result = PrinterStatus.Fault;
                ErrorMsg = $"连接超时";
            }

            return result;
        }

        public async Task<PrinterStatus> Connect()
        {
            var timeoutCts = new CancellationTokenSource(5000);
            try
            {
                var result = PrinterStatus.Normal;
                var task = Task.Run(() =>
                {
                    // These 3000 ms socket timeouts sit below the 5000 ms outer deadline.
                    int timeout = 3000;
                    try
                    {
                        _client = new TcpClient();
                        try
                        {
                            _client.SendTimeout = timeout;
                            _client.ReceiveTimeout = timeout;
                            // 连接打印机
                            _client.Connect(PrinterInfo.NetPrinterIp, PrinterInfo.NetMsgPort);
                            if (!_client.Connected)
                            {
                                ErrorMsg = "连接失败";
                                return PrinterStatus.Offline;
                            }

                            _stream = _client.GetStream();
                        }
                        catch (Exception ex)
                        {
                            // Failures while connecting, such as a refused or unreachable host,
                            // map to Offline. Anything thrown outside this block maps to Fault,
                            // and so does the outer timeout.
                            LogUtil.Error($"打印机连接异常：{ex}");
                            ErrorMsg = "连接失败";
                            return PrinterStatus.Offline;
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorMsg = ex.Message;
                        return PrinterStatus.Fault;
                    }
                    return result;
                });
                return await task.WaitAsync(timeoutCts.Token);
            }
            catch (Exception)
            {
                ErrorMsg = "连接超时";
                return PrinterStatus.Fault;
            }
        }

        public async Task<bool> Print(List<byte[]> commands)
        {
            var timeoutCts = new CancellationTokenSource(5000);
            try
            {
                var task = Task.Run(() =>
                {
                    try
                    {
                        // Commands are joined in list order and sent with one Write. An empty list
                        // writes zero bytes and returns true.
                        byte[] assembledCommands = commands.SelectMany(x => x).ToArray();
                        _stream.Write(assembledCommands, 0, assembledCommands.Length);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ErrorMsg = ex.Message;
                        return false;
                    }
                }, timeoutCts.Token);
                return await task;
            }
            catch (Exception)
            {
                ErrorMsg = "打印命令发送超时";
                return false;
            }
        }
    }
}
