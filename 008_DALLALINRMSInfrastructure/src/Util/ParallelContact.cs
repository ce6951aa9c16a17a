/*
 * Drives a parallel-port printer through Windows calls. Connect opens the port by name with
 * CreateFile for writing, Write sends bytes with WriteFile, and Close releases the handle. Read
 * polls a fixed I/O address through the inpout driver libraries, trying the 32-bit one first and
 * the 64-bit one second. m_lpt holds the handle, or -1 when none is open. Opened is set by a
 * successful Connect and cleared by Close. Strings are encoded as GB2312 before writing.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 并口
    /// </summary>
    public class ParallelContact : IParallelContact , IPortContact
    {
        #region 导入引用

        //常量
        public const short INVALID_HANDLE_VALUE = -1;
        public const uint GENERIC_READ = 0x80000000;
        public const uint GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Makes CreateFile fail instead of creating a file when the name does not exist.
        /// </summary>
        public const int OPEN_EXISTING = 3;

        // API
        [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
        private extern static int CreateFile(
            string lpFileName,
            uint dwDesiredAccess,
            int dwShareMode,
            int lpSecurityAttributes,
            int dwCreationDisposition,
            int dwFlagsAndAttributes,
            int hTemplateFile
            );

        [DllImport("kernel32.dll", EntryPoint = "WriteFile")]
        private extern static bool WriteFile(
            int hFile,
            byte[] lpBuffer,
            int nNumberOfBytesToWrite,
            ref int lpNumberOfBytesWritten,
            ref OVERLAPPED lpOverlapped
            );

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        private extern static bool CloseHandle(
            int hObject
            );

        #region 32位系统
        [DllImport("inpout32.dll", EntryPoint = "IsInpOutDriverOpen")]
        private static extern uint IsInpOutDriverOpen();
        /// <summary>
        /// Read calls this first; if it throws, for example because the library cannot be loaded,
        /// Read retries through Inp32_x64.
        /// </summary>
        [DllImport("inpout32.dll", EntryPoint = "Inp32")]
        public static extern Int32 Input(short adress);
        #endregion

        #region 64位系统
        [DllImport("inpoutx64.dll", EntryPoint = "IsInpOutDriverOpen")]
        private static extern uint IsInpOutDriverOpen_x64();
        [DllImport("inpoutx64.dll", EntryPoint = "Inp32")]
        //声明输入32方法
        private static extern char Inp32_x64(short PortAddress);
        #endregion

        #endregion


        /// <summary>
        /// 获取或设置是否已经打开
        /// </summary>
        public bool Opened { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public string Port = string.Empty;
        /// <summary>
        /// Handle from CreateFile, or -1 when no port is open.
        /// </summary>
        private int m_lpt = -1;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="port">端口</param>
        public ParallelContact(string port)
        {
            // Device name passed to CreateFile; Read also compares it with "LPT1".
            Port = port;
        }
        /// <summary>
        /// 连接设备
        /// </summary>
        /// <returns></returns>
        public ActionMessage Connect()
        {
            // Releases any handle from an earlier Connect before opening again.
            this.Close();
            // Share mode 0 asks for exclusive access, so the open fails while another handle holds
            // the port.
            m_lpt = CreateFile(
                Port,                     // pointer to name of the file
                GENERIC_WRITE,             // access (read-write) mode
                0,                           // share mode
                0,                           // pointer to security descriptor
                OPEN_EXISTING,               // how to create
                0,                           // file attributes
                0                            // handle to file with attributes to  copy
                );

            if (m_lpt == INVALID_HANDLE_VALUE)
            {
                return new ActionMessage(false, "打开端口[" + this.Port + "]失败！");
            }

            this.Opened = true;
            return new ActionMessage(true);
        }
        /// <summary>
        /// 断开连接
        /// </summary>
        public void Close()
        {
            // Does nothing when no handle is open, so repeated calls are harmless.
            if (this.m_lpt != INVALID_HANDLE_VALUE)
            {
                CloseHandle(this.m_lpt);
                this.m_lpt = INVALID_HANDLE_VALUE;
                this.Opened = false;
            }
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public ActionMessage<int> Write(string data)
        {
            // When the port is not open, fails with zero bytes before encoding.
            if (this.Opened)
            {
                byte[] buffer = Encoding.GetEncoding("gb2312").GetBytes(data);
                return Write(buffer);
            }
            return new ActionMessage<int>(false, 0);
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns></returns>
        public ActionMessage<int> Write(byte[] data)
        {
            int BytesWritten = 0;

            // Empty data succeeds with zero bytes without calling WriteFile, even while the port
            // is closed.
            if (data.Length == 0)
            {
                return new ActionMessage<int>(true, 0);
            }

            if (this.Opened)
            {
                OVERLAPPED overlapped = new OVERLAPPED();
                if (WriteFile(this.m_lpt, data, data.Length, ref BytesWritten, ref overlapped))
                {
                    return new ActionMessage<int>(true, BytesWritten);
                }
            }

            // When WriteFile fails or the port is closed, the reported count decides the result.
            // While the port is closed that count stays 0, so any non-empty write fails.
            if (BytesWritten == data.Length)
            {
                return new ActionMessage<int>(true, BytesWritten);
            }
            return new ActionMessage<int>(false, BytesWritten);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="length">读取数据长度</param>
        /// <returns></returns>
        public byte[] Read(int length)
        {
            // The array has the requested length. When the port is not open it is returned all
            // zeros; null is returned only when both driver reads throw.
            byte[] bytes = new byte[length];
            if (this.Opened)
            {
                short portNumber;
                // "LPT1" in any case reads address 0x379 and every other name reads 0x279. Each
                // byte of the result is a separate read of that address.
                if (Port.ToUpper().Equals("LPT1"))
                {
                    portNumber = 0x379;
                }
                else
                {
                    portNumber = 0x279;
                }
                try
                {
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        bytes[i] = (byte)Input(portNumber);
                    }
                }
                catch (Exception ex)
                {
                    // Logs the failure of the 32-bit read, then refills the whole array with the
                    // 64-bit read.
                    LogUtil.Error(ex.Message, ex);
                    try
                    {
                        for (int j = 0; j < bytes.Length; j++)
                        {
                            bytes[j] = (byte)Inp32_x64(portNumber);
                        }
                    }
                    catch { return null; }
                }
            }
            return bytes;
        }


        /// <summary>
        /// Five zeroed ints passed by reference to WriteFile; as a C# struct it is laid out
        /// sequentially in declaration order.
        /// </summary>
        struct OVERLAPPED
        {
            private int Internal;
            private int InternalHigh;
            private int Offset;
            private int OffSetHigh;
            private int hEvent;
        }

    }
}
