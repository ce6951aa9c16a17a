/*
 * Holds one table booking: when it was made, the expected and actual arrival times, the diner
 * count, customer details and the staff names involved.
 */
using Mapster;
using Newtonsoft.Json;
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;

/// <summary>
/// GenerateMapper marks the class for Mapster's generated mapping code.
/// </summary>
[GenerateMapper]
public class BookOrderVModel
{
    public long Id { get; set; }
    public DateTime BookingTime { get; set; }
    public DateTime ExpectedArriveTime { get; set; }
    public DateTime ActualArriveTime { get; set; }
    public int DinerCount { get; set; }
    public String CustomerName { get; set; }
    public String CustomerPhone { get; set; }
    public int CustomerGender { get; set; }
    public int OrderDishType { get; set; }
    public String ManagerName { get; set; }
    public String CreatedByName { get; set; }
}
