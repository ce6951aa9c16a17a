/*
 * Subclasses ExTextBox with the shared default font and ExHideVirtualKey turned on. The container
 * overload, which designer code such as BaseSelectMsg calls, applies the same settings.
 */
using DALLALIN.RMS.Infrastructure;
using System.ComponentModel;

namespace DALLALIN.RMS.WinControls.BM {
    public class BMTextBox : ExTextBox {
        public BMTextBox() {
            this.Font = Consts.DEFAULT_FONT_SETTING;
            //输入控件获取焦点后，如果虚拟键盘在显示，则不关闭
            this.ExHideVirtualKey = true;
        }
        public BMTextBox(IContainer container): base(container) {
            this.Font = Consts.DEFAULT_FONT_SETTING;
            //输入控件获取焦点后，如果虚拟键盘在显示，则不关闭
            this.ExHideVirtualKey = true;
        }
    }
}
