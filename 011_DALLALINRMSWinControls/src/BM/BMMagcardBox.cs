/*
 * Subclasses ExMagcardBox to apply the shared default font and turn on ExHideVirtualKey. Both
 * constructors, including the designer's container overload, apply the same two settings.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM {
    public class BMMagcardBox : ExMagcardBox {
        public BMMagcardBox() {
            this.Font = Consts.DEFAULT_FONT_SETTING;
            //输入控件获取焦点后，如果虚拟键盘在显示，则不关闭
            this.ExHideVirtualKey = true;
        }
        public BMMagcardBox(IContainer container): base(container) {
            this.Font = Consts.DEFAULT_FONT_SETTING;
            //输入控件获取焦点后，如果虚拟键盘在显示，则不关闭
            this.ExHideVirtualKey = true;
        }
    }
}
