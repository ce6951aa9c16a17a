namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// Names the compression method, so data must be read back with the same one.
    /// </summary>
    public enum CompressedType
    {
        LZ4, GZip
    }
}
