
namespace DALLALIN.RMS.Business.BaseDataCache;

/// <summary>
/// 角色信息
/// </summary>
public class RoleCache : BaseDefaultTableCache<BiRoleInfo>
{
}
