/*
 * Serializes a DataSet to a byte array with BinaryFormatter after setting its RemotingFormat to
 * Binary, so rows are written in binary rather than XML form; the caller's DataSet keeps that
 * changed format afterwards.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DALLALIN.Data.DataSetSurrogate
{
    /// <summary>
    /// DataSet 转为二进制数据（二进制格式序列化），用 DataSetUtil.BinaryToDataset 还原
    /// </summary>
    public static class DataSetSurrogateHelper
    {
        public static byte[] DatasetToBinarySurrogate(DataSet ds)
        {
            ds.RemotingFormat = SerializationFormat.Binary;
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, ds);
                return ms.ToArray();
            }
        }
    }
}
