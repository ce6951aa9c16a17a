namespace DALLALIN.RMS.Infrastructure
{
    #region ISerializer

    /// <summary>
    /// The numbers start at 2. Values that are stored or compared must keep these exact numbers.
    /// </summary>
    public enum SerializerType
    {
        Xml = 2,
        JSON = 3,
    }
    /// <summary>
    /// Turns objects into strings and back again. Deserialize must accept whatever Serialize
    /// produced.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        ///  序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        string Serialize(object obj);


        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        T Deserialize<T>(string source);

    }
    #endregion

}
