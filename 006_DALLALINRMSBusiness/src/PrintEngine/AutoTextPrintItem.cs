/*
 * A fixed-text print item whose value is the configured ItemValue. On system formats with OEM mode
 * enabled, text containing either of two marker strings is blanked instead.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class AutoTextPrintItem : BasePrintItem
    {
        public AutoTextPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            Value = printFormatDetailInfo.ItemValue;
        }

        public override string ItemKey
        {
            get { return "AutoText"; }
        }

        public override object Value
        {
            get
            { 
                // Reading Value requires PrintPage to be assigned. The check reads the stored
                // ItemValue, and the blanking goes through the setter, so it persists for later
                // reads.
                if(this.PrintPage.PrintFormatMaster.IsSystem==1 && Consts.IsEnabledOem)
                {
                    if( PrintFormatDetailInfo.ItemValue.Contains("示例平台") || PrintFormatDetailInfo.ItemValue.Contains("000-00000000"))
                    {
                        Value = string.Empty;
                    }
                }
                return base.Value; 
            }
            set { base.Value = value; }
        }
    }
}
