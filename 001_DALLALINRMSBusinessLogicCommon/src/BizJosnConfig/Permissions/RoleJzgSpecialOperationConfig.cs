namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Permissions;

/// <summary>
/// 角色 - 加载菜特殊配置
/// </summary>
public class RoleJzgSpecialOperationConfig
{

    /// <summary>
    /// 是否是云收银下单
    /// </summary>
    public bool IsUseCloudPos { get; set; }

    /// <summary>
    /// 是否允许绑定预结单码 0不允许 1允许
    /// </summary>
    public bool IsUseBindAdvanceTableCode { get; set; }

    /// <summary>
    /// 是否开启 优惠查询部门权限
    /// </summary>
    public bool IsEnableReportDepartmentPermission { get; set; }

    /// <summary>
    /// 优惠查询部门名称（权限） 报表配置 s201 s401 ...
    /// </summary>
    public List<ReportDepartmentConfig> ReportDepartmentConfigs { get; set; }
}

/// <summary>
/// One department a role may see in discount reports, read only when
/// IsEnableReportDepartmentPermission is true.
/// </summary>
public class ReportDepartmentConfig
{
    /// <summary>
    /// Key of the department.
    /// </summary>
    public long DepartmentId { get; set; }
    
    /// <summary>
    /// Department serial number, shown alongside the name.
    /// </summary>
    public string DepartmentSerial { get; set; }
    
    /// <summary>
    /// Display name of the department.
    /// </summary>
    public string DepartmentName { get; set; }
    
    /// <summary>
    /// Mnemonic code used to look up the department.
    /// </summary>
    public string MnemonicCode  { get; set; }
}
