namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// The file name differs from the enum name; members are implicitly numbered 0, 1, 2.
/// </summary>
public enum SnackBrandNoType
{
    None,
    /// <summary>
    /// 总部统一编号 
    /// </summary>
    Single,
    /// <summary>
    /// 每个分店自定义编号  
    /// </summary>
    Mutiple
}
