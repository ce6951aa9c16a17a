namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// Names the compression method, so data must be read back with the same one.
    /// </summary>
    public enum CompressedType
    {
        LZ4, GZip,
        /// <summary>
        /// 数据本身已是 zip 文件，不再压缩
        /// </summary>
        Zip
    }
}
