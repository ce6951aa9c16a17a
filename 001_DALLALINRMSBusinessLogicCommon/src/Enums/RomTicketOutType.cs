/*
 * Print-plan output types per Descriptions: floor (Cashier) 1, kitchen 2, label 3.
 */
using System.ComponentModel;

/// <summary>
///   打印方案输出类型
/// </summary>
namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum RomTicketOutType
{
  [Description("楼面打印方案")]
  Cashier = 1,
  [Description("后厨打印方案")]
  Kitchen = 2,
  [Description("标签打印方案")]
  Label = 3
}
