/*
 * Prints one save row's position name under key "WSSPositionName"; once
 * BaseWineStoreSaveLoopPrintItem has taken the format detail and row,
 * CurrentItemData.WSSPositionName is read into Value a single time.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 存酒储位名称
    /// </summary>
    public class WSSPositionNamePrintItem : BaseWineStoreSaveLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "WSSPositionName";
            }
        }

        public WSSPositionNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object item)
            : base(printFormatDetailInfo, item)
        {
            this.Value = this.CurrentItemData.WSSPositionName;
        }
    }
}
