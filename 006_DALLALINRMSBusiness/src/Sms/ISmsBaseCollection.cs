namespace DALLALIN.RMS.Business.Sms
{
    /// <summary>
    /// 所有短信业务基类
    /// </summary>
    public interface ISmsBaseCollection
    {
        /// <summary>
        /// 保存设置
        /// </summary>
        void SaveSystemDefine();

    }
}
