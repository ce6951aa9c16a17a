/*
 * Contract for a text box tied to a virtual keyboard: its opening position, default layout,
 * visibility-changed callback, auto-close switch, masked-box flag, and a function mapping pinyin
 * to candidate strings.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.WinControls;
using System.Reflection.Emit;
using System.Web;
using System.Windows.Forms;
namespace DALLALIN.RMS.WinControls.POS.Forms
{
    public interface IVirtualKeyBoardTextBox
    {
        KeyboardStartPosition KeyboardPosition { get; set; }

        KeyboardType DefaultKeyboardType { get; set; }

        EventHandler KeyBoardVisibleChanged { get; set; }

        bool EnableAutoCloseKeyBoard { get; set; }

        bool IsExPOSMaskedTextBox { get; }

        Func<string, List<string>> PinyinSelectAfterMatch { get; set; }

    }
}
