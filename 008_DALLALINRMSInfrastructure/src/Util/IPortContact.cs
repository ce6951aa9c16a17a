namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 端口通讯连接
    /// </summary>
    public interface IPortContact
    {
        /// <summary>
        /// Opened can be set from outside, so it may not match the real state of the port. Read
        /// returns the bytes that were received, and the serial printer code treats an empty array
        /// as no reply.
        /// </summary>
        bool Opened { get; set; }

        /// <summary>
        /// 关闭端口
        /// </summary>
        void Close();
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data"></param>
        ActionMessage<int> Write(string data);
        /// <summary>
        /// 写入字节数组
        /// </summary>
        /// <param name="data"></param>
        ActionMessage<int> Write(byte[] data);
        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        byte[] Read(int length);
        /// <summary>
        /// 连接
        /// </summary>
        ActionMessage Connect();
    }
}
