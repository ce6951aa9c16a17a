/*
 * Result for one operation button: its label and whether it is enabled.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

public class OrderDishFuncDisplayResult
{
    public string Name { get; set; }

    public bool Enabled { get; set; }
}
