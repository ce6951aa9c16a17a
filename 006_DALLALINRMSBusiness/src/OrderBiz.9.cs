namespace DALLALIN.RMS.Business
{
    public partial class OrderBiz : BaseBiz
    {
    }
}
