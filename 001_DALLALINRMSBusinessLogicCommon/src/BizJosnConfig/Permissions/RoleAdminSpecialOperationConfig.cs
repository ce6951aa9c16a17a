using DALLALIN.RMS.BusinessLogicCommon.Enums.Role;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Permissions;

/// <summary>
/// 角色 - 特殊操作权限配置
/// </summary>
public class RoleAdminSpecialOperationConfig
{
    /// <summary>
    /// 模块ID
    /// </summary>
    public int ModuleId { get; set; }

    /// <summary>
    /// 操作主键ID
    /// </summary>
    public List<RomOperationType> OperationTypes { get; set; } = [RomOperationType.All]; 
}
