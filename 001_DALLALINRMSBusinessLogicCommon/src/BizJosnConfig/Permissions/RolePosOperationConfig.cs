namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Permissions;

/// <summary>
/// 角色 - pos模块操作配置
/// </summary>
public class RolePosOperationConfig
{
    /// <summary>
    /// 模块ID
    /// </summary>
    public int ModuleId { get; set; }

    /// <summary>
    /// 操作主键ID
    /// </summary>
    public List<int> OperationId { get; set; }
}
