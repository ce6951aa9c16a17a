namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 并口通讯（标识）
    /// </summary>
    public interface IParallelContact
    {
    }
}
