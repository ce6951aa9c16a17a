/*
 * Ticket print item codes, spaced by 100 from TicketName (100) to DishTotal (1200); the default
 * value 0 names no member.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    public enum TicketItemEnum:int
    {
        TicketName = 100,
        OrgName = 200,
        TableNo = 300,
        FlowNo = 400,

        OrderFlowNo = 500,
        OrderNo = 600,

        PeopleNum = 700,
        OrderType = 800,
        MemberInfo = 900,
        TableMemo = 1000,
        Dish = 1100,
        /// <summary>
        /// 菜品合计金额
        /// </summary>
        DishTotal = 1200,
    }
}
