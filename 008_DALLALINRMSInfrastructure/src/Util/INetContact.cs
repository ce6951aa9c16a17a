namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 网口通讯（标识）
    /// </summary>
    public interface INetContact
    {
    }
}
