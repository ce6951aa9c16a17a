namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

public partial class OrderModel
{
}
