/*
 * Names a source table and order and a target table. ForceOpen and IsPrint are int flags.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class SwapTableQueryModel : BaseModel
    {
        public int OriginalTableId { get; set; }

        public long OriginalOrderId { get; set; }

        public int AimTableId { get; set; }

        public int ForceOpen { get; set; }

        public int IsPrint { get; set; }
    }
}
