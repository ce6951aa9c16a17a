/*
 * Talks to a network printer over TCP. Connect opens the socket with a bounded wait, Write sends
 * strings as GB2312 bytes or raw bytes, Read receives, and Close shuts the socket down. Connect
 * sets Opened on success and Close clears it, and every read and write checks it first. Timeout is
 * used both as the connect wait and as the socket's send and receive timeouts.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 网口
    /// </summary>
    public class NetContact : INetContact , IPortContact
    {
        /// <summary>
        /// 获取或设置是否已经打开
        /// </summary>
        public bool Opened { get; set; }
        /// <summary>
        /// 获取或设置IP地址
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// 获取或设置端口号
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Null until Connect, and set back to null by Close.
        /// </summary>
        Socket _socket;
        int _timeout;
        /// <summary>
        /// 获取或设置超时时间
        /// </summary>
        public int Timeout {
            get { return _timeout; }
            // Also updates the receive timeout of a live socket; the send timeout changes only at
            // the next Connect.
            set
            {
                if (this._socket!=null)
                {
                    this._socket.ReceiveTimeout = value;
                }
                this._timeout = value;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="timeout">超时时间</param>
        public NetContact(string ip, int port, int timeout)
        {
            IP = ip;
            Port = port;
            // Only stores the settings; no connection is made until Connect.
            Timeout = timeout;
        }
        /// <summary>
        /// 连接设备
        /// </summary>
        /// <returns></returns>
        public ActionMessage Connect()
        {
            if (string.IsNullOrEmpty(IP))
            {
                return new ActionMessage(false, "网口打印机未指定有效IP地址");
            }
            // Already open returns success without reconnecting, so Close is needed before a new
            // IP or port takes effect.
            if (Opened) return new ActionMessage(true);
            try
            {
                _socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                // IPAddress.Parse accepts only a literal address, not a host name; a bad string
                // throws and is handled by the catch.
                IAsyncResult asyncResult = _socket.BeginConnect(System.Net.IPAddress.Parse(this.IP), this.Port, null, null);
                // Waits at most Timeout milliseconds; if the connection has not completed by then,
                // the socket is closed and failure returned.
                bool result = asyncResult.AsyncWaitHandle.WaitOne(Timeout, true);
                _socket.SendTimeout = Timeout;
                _socket.ReceiveTimeout = Timeout;
                if (result)
                {
                    // EndConnect throws if the attempt failed, for example if it was refused,
                    // which the catch reports.
                    _socket.EndConnect(asyncResult);
                    Opened = true;
                    return new ActionMessage(true);
                }
                _socket.Close();
                return new ActionMessage(false, string.Format("连接网口打印机失败,打印机IP：{0},端口：{1},超时时间：{2}毫秒",this.IP,this.Port,this.Timeout));
            }
            catch (Exception ex)
            {
                // Close is wrapped because _socket can be null here when the Socket constructor
                // itself threw.
                try {
                    _socket.Close();
                } catch { }
                return new ActionMessage(false, string.Format("连接网口打印机失败,打印机IP：{0},端口：{1},超时时间：{2}毫秒,异常：{3}", this.IP, this.Port, this.Timeout, ex.Message));
            }
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public ActionMessage<int> Write(string data)
        {
            return Write(Encoding.GetEncoding("gb2312").GetBytes(data));
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public ActionMessage<int> Write(byte[] data)
        {
            // When not connected, reports failure with zero bytes sent.
            if (!this.Opened) return new ActionMessage<int>(false, 0);
            int n = 0;
            try
            {
                // TimeSpan.FromMilliseconds(30).Milliseconds is 30, and Poll takes microseconds,
                // so each wait lasts at most 30 microseconds.
                int microSeconds = TimeSpan.FromMilliseconds(30).Milliseconds;
                // Sends the remaining bytes each time the socket reports it is writable. The loop
                // ends only when every byte is sent or an exception leaves it.
                while (n != data.Length)
                {
                    if (this._socket.Poll(microSeconds, SelectMode.SelectWrite))
                    {
                        n += this._socket.Send(data, n, data.Length - n, SocketFlags.None);
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message, ex);
                // Returns the number of bytes sent before the error.
                return new ActionMessage<int>(false, n);
            }
            return new ActionMessage<int>(true, n);

        }
        /// <summary>
        /// 断开连接
        /// </summary>
        public void Close()
        {
            // Errors from Shutdown or Close are swallowed. Opened is cleared and the socket is
            // dropped either way, so Close may be called repeatedly.
            if (this.Opened)
            {
                try
                {
                    this._socket.Shutdown(SocketShutdown.Both);
                    this._socket.Close();
                }
                catch {
                }
                finally
                {
                    this.Opened = false;
                }
            }
            _socket = null;
        }
        /// <summary>
        /// Blocks until data arrives or the receive timeout raises a SocketException; if the remote
        /// end closes, the result is an empty array.
        /// </summary>
        public byte[] Read(int length)
        {
            byte[] bytes = null;
            if (this.Opened)
            {
                bytes = new byte[length];
                // Returns null when not open. The array is trimmed to the received count.
                int k = this._socket.Receive(bytes, bytes.Length, SocketFlags.None);
                if (k < bytes.Length) Array.Resize(ref bytes, k);
            }
            return bytes;
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="byte_recv">接收byte[]</param>
        /// <returns></returns>
        public int Read(byte[] byte_recv)
        {
            // A null or empty buffer returns 0 without touching the socket; a closed connection
            // also returns 0.
            if (byte_recv == null || byte_recv.Length == 0) return 0;
            int k = 0;
            if (this.Opened)
            {
                k = this._socket.Receive(byte_recv, byte_recv.Length, SocketFlags.None);

            }
            return k;
        }
    }
}
