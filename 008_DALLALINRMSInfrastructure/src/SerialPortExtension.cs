/*
 * Wraps one SerialPort at a time. Open builds it from text settings and subscribes to
 * DataReceived, each received chunk is forwarded through ReceiveDataEvent, and Close unsubscribes
 * and disposes it. Open closes any earlier port first, so reopening with new settings needs no
 * separate Close. Errors are logged and reported as false return values rather than thrown.
 */
using System;
using System.IO.Ports;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 串口收到的数据
    /// </summary>
    public class SerialPortEventArgs : EventArgs
    {
        public byte[] ReceivedBytes { get; set; }

        public SerialPortEventArgs(byte[] receivedBytes)
        {
            ReceivedBytes = receivedBytes;
        }
    }

    /// <summary>
    /// 串口：打开后收到数据时触发 ReceiveDataEvent
    /// </summary>
    public class SerialPortExtension
    {
        /// <summary>
        /// This is null whenever no port is held; IsOpen, Send and DiscardOutBuffer check it before
        /// use.
        /// </summary>
        private SerialPort _serialPort;

        /// <summary>
        /// 收到数据
        /// </summary>
        public event SerialPortEventHandler ReceiveDataEvent;

        /// <summary>
        /// 是否已打开
        /// </summary>
        public bool IsOpen
        {
            get { return _serialPort != null && _serialPort.IsOpen; }
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="portName">串口号，如 COM1</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="dataBits">数据位</param>
        /// <param name="stopBits">停止位（StopBits 的名称或数值）</param>
        /// <param name="parity">校验位（Parity 的名称或数值）</param>
        /// <param name="handshake">握手协议（Handshake 的名称或数值）</param>
        /// <returns>是否打开成功</returns>
        public bool Open(string portName, string baudRate, string dataBits, string stopBits, string parity, string handshake)
        {
            try
            {
                Close();
                _serialPort = new SerialPort(portName, int.Parse(baudRate));
                _serialPort.DataBits = int.Parse(dataBits);
                // Enum.Parse ignores case and accepts names or numbers, for example one or 1 for
                // StopBits.One. An unknown value throws and is handled by the catch below.
                _serialPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), stopBits, true);
                _serialPort.Parity = (Parity)Enum.Parse(typeof(Parity), parity, true);
                _serialPort.Handshake = (Handshake)Enum.Parse(typeof(Handshake), handshake, true);
                _serialPort.DataReceived += SerialPortDataReceived;
                _serialPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error(string.Format("打开串口{0}失败", portName), ex);
                // Disposes a half-configured port so that a failed Open leaves IsOpen false.
                Close();
                return false;
            }
        }

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so ReceiveDataEvent handlers run
        /// there rather than on a UI thread.
        /// </summary>
        private void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort port = (SerialPort)sender;
                // Reads only what is buffered at this moment, so one device message may arrive
                // split over several events.
                int count = port.BytesToRead;
                if (count <= 0)
                {
                    return;
                }
                byte[] data = new byte[count];
                int read = port.Read(data, 0, count);
                if (read < count)
                {
                    // Read can return fewer bytes than requested, so the array is shrunk to let
                    // handlers see only the bytes actually read.
                    Array.Resize(ref data, read);
                }
                ReceiveDataEvent?.Invoke(this, new SerialPortEventArgs(data));
            }
            catch (Exception ex)
            {
                LogUtil.Error("读取串口数据失败", ex);
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public bool Send(byte[] data)
        {
            if (!IsOpen)
            {
                return false;
            }
            try
            {
                // A null array throws inside the try and is logged like any other write failure,
                // returning false.
                _serialPort.Write(data, 0, data.Length);
                return true;
            }
            catch (Exception ex)
            {
                LogUtil.Error("串口发送数据失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 清空发送缓冲区
        /// </summary>
        public void DiscardOutBuffer()
        {
            if (IsOpen)
            {
                _serialPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            if (_serialPort == null)
            {
                return;
            }
            try
            {
                // Unsubscribes before closing so this wrapper's handler is detached from the port.
                _serialPort.DataReceived -= SerialPortDataReceived;
                if (_serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("关闭串口失败", ex);
            }
            // Dispose and the reset run even when closing failed, so a second Close returns at
            // once.
            _serialPort.Dispose();
            _serialPort = null;
        }
    }
}
