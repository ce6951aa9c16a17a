namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 短信参数集：实现类的公共属性按名称对应短信模板变量
    /// </summary>
    public interface ISmsDTO
    {
    }
}
