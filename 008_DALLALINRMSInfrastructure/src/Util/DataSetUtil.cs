using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// DataSet 的二进制形式
    /// </summary>
    public static class DataSetUtil
    {
        /// <summary>
        /// 二进制数据（DataSetSurrogateHelper.DatasetToBinarySurrogate 的结果）还原为 DataSet
        /// </summary>
        public static DataSet BinaryToDataset(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                // The stream's root object must be a DataSet. Any other type makes the cast throw
                // InvalidCastException.
                return (DataSet)new BinaryFormatter().Deserialize(ms);
            }
        }
    }
}
