/*
 * Prints one fetch row's stored count under key "WSFSaveNum"; once BaseWineStoreFetchLoopPrintItem
 * has taken the format detail and row, CurrentItemData.WSFSaveNum is read into Value a single
 * time.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 取酒存储数量
    /// </summary>
    public class WSFSaveNumPrintItem : BaseWineStoreFetchLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "WSFSaveNum";
            }
        }

        public WSFSaveNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object item)
            : base(printFormatDetailInfo, item)
        {
            this.Value = this.CurrentItemData.WSFSaveNum;
        }
    }
}
