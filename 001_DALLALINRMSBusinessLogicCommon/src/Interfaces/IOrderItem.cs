/*
 * Requires implementers to expose a readable and writable long Id.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.Interfaces
{
    public interface IOrderItem
    {
        long Id { get; set; }
    }
}
