using System;
using System.IO.Ports;
using System.Text;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 串口超时设置（毫秒）
    /// </summary>
    public struct CommTimeouts
    {
        public int ReadTotalTimeoutConstant;
        public int WriteTotalTimeoutConstant;
    }

    /// <summary>
    /// 串口
    /// </summary>
    public class SerialContact : IPortContact
    {
        private SerialPort _serialPort;
        private int _readTimeout = 1000;
        private int _writeTimeout = 1000;

        /// <summary>
        /// 获取或设置是否已经打开
        /// </summary>
        public bool Opened { get; set; }

        /// <summary>
        /// 串口号，如 COM1（也接受 \\.\COM10 的写法）
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int Baudrate { get; set; }

        public SerialContact(string port, int baudRate)
        {
            Port = port;
            Baudrate = baudRate;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        public ActionMessage Connect()
        {
            try
            {
                Close();
                string portName = Port ?? string.Empty;
                if (portName.StartsWith(@"\\.\"))
                {
                    portName = portName.Substring(4);
                }
                _serialPort = new SerialPort(portName, Baudrate, Parity.None, 8, StopBits.One);
                _serialPort.ReadTimeout = _readTimeout;
                _serialPort.WriteTimeout = _writeTimeout;
                _serialPort.Open();
                Opened = true;
                return new ActionMessage(true);
            }
            catch (Exception ex)
            {
                Opened = false;
                LogUtil.Error(string.Format("打开串口{0}失败", Port), ex);
                return new ActionMessage(false, string.Format("打开串口{0}失败：{1}", Port, ex.Message));
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            if (_serialPort != null)
            {
                try
                {
                    if (_serialPort.IsOpen)
                    {
                        _serialPort.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error(string.Format("关闭串口{0}失败", Port), ex);
                }
                _serialPort.Dispose();
                _serialPort = null;
            }
            Opened = false;
        }

        /// <summary>
        /// 写入文本（gb2312 编码）
        /// </summary>
        public ActionMessage<int> Write(string data)
        {
            return Write(Encoding.GetEncoding("gb2312").GetBytes(data ?? string.Empty));
        }

        /// <summary>
        /// 写入字节数组，返回写入的字节数
        /// </summary>
        public ActionMessage<int> Write(byte[] data)
        {
            if (_serialPort == null || !_serialPort.IsOpen)
            {
                return new ActionMessage<int>(false, 0, string.Format("串口{0}未打开", Port));
            }
            try
            {
                _serialPort.Write(data, 0, data.Length);
                return new ActionMessage<int>(true, data.Length);
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("写入串口{0}失败", Port), ex);
                return new ActionMessage<int>(false, 0, ex.Message);
            }
        }

        /// <summary>
        /// 在读超时内最多读取 length 个字节，返回收到的字节（没有收到时为空数组）
        /// </summary>
        public byte[] Read(int length)
        {
            byte[] buffer = new byte[length];
            int count = 0;
            try
            {
                while (count < length)
                {
                    int read = _serialPort.Read(buffer, count, length - count);
                    if (read <= 0)
                    {
                        break;
                    }
                    count += read;
                }
            }
            catch (TimeoutException)
            {
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("读取串口{0}失败", Port), ex);
            }
            byte[] result = new byte[count];
            Array.Copy(buffer, result, count);
            return result;
        }

        /// <summary>
        /// 读取到缓冲区，返回读到的字节数；超时抛出 TimeoutException
        /// </summary>
        public int Read(byte[] buffer)
        {
            if (_serialPort == null || !_serialPort.IsOpen)
            {
                throw new InvalidOperationException(string.Format("串口{0}未打开", Port));
            }
            return _serialPort.Read(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// 设置读、写超时（毫秒）
        /// </summary>
        public void SetTimeOut(int readTimeout, int writeTimeout)
        {
            _readTimeout = readTimeout;
            _writeTimeout = writeTimeout;
            if (_serialPort != null)
            {
                _serialPort.ReadTimeout = readTimeout;
                _serialPort.WriteTimeout = writeTimeout;
            }
        }

        /// <summary>
        /// 当前的读、写超时
        /// </summary>
        public CommTimeouts GetTimeOut()
        {
            return new CommTimeouts { ReadTotalTimeoutConstant = _readTimeout, WriteTotalTimeoutConstant = _writeTimeout };
        }
    }
}
