namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// Values 1 and 2 are skipped. Each comment names the table the value refers to.
/// </summary>
public enum RomTicketDetailDataType
{
    Dish = 0,   // T_Dish
    DishType = 3,       // T_DishType
    Reuqest = 4,        //t_request
    Table = 5,          // T_Table
    Terminal = 6,       // t_terminal
    Floor =7,    // t_floor
    RemoveTable =8
}
