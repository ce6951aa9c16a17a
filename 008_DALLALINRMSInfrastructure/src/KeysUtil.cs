/*
 * Turns WinForms Keys values into display text for keyboard input and shortcut labels. A single
 * key is rendered in one of three ways: through the Win32 MapVirtualKey character mapping, or
 * through one of two hand-written switch tables that fall back to a shared KeysConverter.
 * Modifier-plus-key shortcuts use a static label table that the static constructor fills once,
 * before any member runs. GetShortCutKeyCharArray joins these paths: combinations with modifiers
 * read the table, and bare keys go through ToString2. All state is static and is only read after
 * type initialization.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Infrastructure {
    /// <summary>
    /// 按键帮助类
    /// </summary>
    public class KeysUtil {
        /// <summary>
        /// 将虚拟按键转换成Keys
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int MapVirtualKey(uint uCode, uint uMapType);

        /// <summary>
        /// Shared converter that ToString and ToString2 fall back to for keys their switches don't
        /// list.
        /// </summary>
        private static KeysConverter _kc = new KeysConverter();

        /// <summary>
        /// ToString2 looks up printable characters here by casting a key value to char, so a key
        /// whose low 16 bits equal one of these characters is shown as that character.
        /// </summary>
        private static readonly List<char> chars = "1234567890!@#$%^&*()-=_+~`qwertyuiop[]\asdfghjkl;'zxcvbnm,./ QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>?".ToCharArray().ToList();

        /// <summary>
        /// Key-to-label table for shortcut text; only the static constructor writes it and only
        /// GetShortCutKeyCharArray reads it.
        /// </summary>
        private static readonly Dictionary<Keys, string> OperatorKeys = new Dictionary<Keys, string>();

        /// <summary>
        /// Asks Windows for the character of a virtual key with map type 2 (virtual key to
        /// character). The result carries the character in its low word, so the mask keeps only
        /// that word before the char conversion. The Keys value is passed unchanged as the virtual
        /// key code.
        /// </summary>
        public static char KeyCodeToChar(Keys k) {
            return Convert.ToChar(MapVirtualKey((uint)k, 2) & 0xFFFF);
        }

        public static string KeyCodeToStr(Keys k) {
            char ch = KeyCodeToChar(k);
            string str = ch.ToString();
            // Falls back to the enum name when the mapped character can't be shown. Whitespace is
            // one such case: Keys.Space gives "Space" instead of " ". Carriage return and line
            // feed are others. A key mapping to the same value as F1 is also shown by name, like
            // F1.
            if (char.IsWhiteSpace(ch) || string.IsNullOrEmpty(str) || ch == '\r' || ch == '\n' || ch == KeyCodeToChar(Keys.F1)) {
                return k.ToString();
            }
            return str;
        }

        /// <summary>
        /// Field initializers run before this body, so OperatorKeys already exists when it is
        /// filled here. Dictionary.Add throws on a repeated key, so each Keys value may appear only
        /// once, though several keys may share a label.
        /// </summary>
        static KeysUtil() {
            // Top-row and numeric-pad digits share labels, so Ctrl+D1 and Ctrl+NumPad1 both read
            // "Ctrl+1".
            OperatorKeys.Add(Keys.D0, "0");
            OperatorKeys.Add(Keys.D1, "1");
            OperatorKeys.Add(Keys.D2, "2");
            OperatorKeys.Add(Keys.D3, "3");
            OperatorKeys.Add(Keys.D4, "4");
            OperatorKeys.Add(Keys.D5, "5");
            OperatorKeys.Add(Keys.D6, "6");
            OperatorKeys.Add(Keys.D7, "7");
            OperatorKeys.Add(Keys.D8, "8");
            OperatorKeys.Add(Keys.D9, "9");
            OperatorKeys.Add(Keys.NumPad0, "0");
            OperatorKeys.Add(Keys.NumPad1, "1");
            OperatorKeys.Add(Keys.NumPad2, "2");
            OperatorKeys.Add(Keys.NumPad3, "3");
            OperatorKeys.Add(Keys.NumPad4, "4");
            OperatorKeys.Add(Keys.NumPad5, "5");
            OperatorKeys.Add(Keys.NumPad6, "6");
            OperatorKeys.Add(Keys.NumPad7, "7");
            OperatorKeys.Add(Keys.NumPad8, "8");
            OperatorKeys.Add(Keys.NumPad9, "9");
            OperatorKeys.Add(Keys.A, "A");
            OperatorKeys.Add(Keys.B, "B");
            OperatorKeys.Add(Keys.C, "C");
            OperatorKeys.Add(Keys.D, "D");
            OperatorKeys.Add(Keys.E, "E");
            OperatorKeys.Add(Keys.F, "F");
            OperatorKeys.Add(Keys.G, "G");
            OperatorKeys.Add(Keys.H, "H");
            OperatorKeys.Add(Keys.I, "I");
            OperatorKeys.Add(Keys.J, "J");
            OperatorKeys.Add(Keys.K, "K");
            OperatorKeys.Add(Keys.L, "L");
            OperatorKeys.Add(Keys.M, "M");
            OperatorKeys.Add(Keys.N, "N");
            OperatorKeys.Add(Keys.O, "O");
            OperatorKeys.Add(Keys.P, "P");
            OperatorKeys.Add(Keys.Q, "Q");
            OperatorKeys.Add(Keys.R, "R");
            OperatorKeys.Add(Keys.S, "S");
            OperatorKeys.Add(Keys.T, "T");
            OperatorKeys.Add(Keys.U, "U");
            OperatorKeys.Add(Keys.V, "V");
            OperatorKeys.Add(Keys.W, "W");
            OperatorKeys.Add(Keys.X, "X");
            OperatorKeys.Add(Keys.Y, "Y");
            OperatorKeys.Add(Keys.Z, "Z");
            OperatorKeys.Add(Keys.F1, "F1");
            OperatorKeys.Add(Keys.F2, "F2");
            OperatorKeys.Add(Keys.F3, "F3");
            OperatorKeys.Add(Keys.F4, "F4");
            OperatorKeys.Add(Keys.F5, "F5");
            OperatorKeys.Add(Keys.F6, "F6");
            OperatorKeys.Add(Keys.F7, "F7");
            OperatorKeys.Add(Keys.F8, "F8");
            OperatorKeys.Add(Keys.F9, "F9");
            OperatorKeys.Add(Keys.F10, "F10");
            OperatorKeys.Add(Keys.F11, "F11");
            OperatorKeys.Add(Keys.F12, "F12");
            OperatorKeys.Add(Keys.Home, "Home");
            OperatorKeys.Add(Keys.End, "End");
            // Next and Prior are the enum names for Page Down and Page Up. Shortcut labels spell
            // them "Page_Down" and "Page_Up", while ToString2 gives "PageDown" and "PageUp".
            OperatorKeys.Add(Keys.Next, "Page_Down");
            OperatorKeys.Add(Keys.Prior, "Page_Up");
            OperatorKeys.Add(Keys.Insert, "Insert");
            OperatorKeys.Add(Keys.Delete, "Delete");
            OperatorKeys.Add(Keys.Left, "Left");
            OperatorKeys.Add(Keys.Right, "Right");
            OperatorKeys.Add(Keys.Up, "Up");
            OperatorKeys.Add(Keys.Down, "Down");
            // Main-row and keypad operators share labels: Oemplus and Add both read "+", and
            // OemMinus and Subtract both read "-".
            OperatorKeys.Add(Keys.Oemtilde, "~");
            OperatorKeys.Add(Keys.OemMinus, "-");
            OperatorKeys.Add(Keys.Divide, "/");
            OperatorKeys.Add(Keys.Oemplus, "+");
            OperatorKeys.Add(Keys.Multiply, "*");
            OperatorKeys.Add(Keys.Add, "+");
            OperatorKeys.Add(Keys.Subtract, "-");
        }

        /// <summary>
        /// Listed punctuation and numeric-pad keys get fixed characters, and everything else is
        /// named by KeysConverter. Cases match the exact value, so a key combined with any modifier
        /// flag skips them and reaches the converter.
        /// </summary>
        public static string ToString(Keys key) {
            string strRet = string.Empty;
            switch (key) {
                case Keys.Add:
                    strRet = "+";
                    break;
                case Keys.Subtract:
                    strRet = "-";
                    break;
                case Keys.Oemcomma:
                    strRet = ",";
                    break;
                case Keys.OemPeriod:
                    strRet = ".";
                    break;
                case Keys.Oemplus:
                    strRet = "+";
                    break;
                case Keys.OemSemicolon:
                    strRet = ";";
                    break;
                case Keys.OemQuestion:
                    strRet = "?";
                    break;
                case Keys.OemPipe:
                    strRet = "=";
                    break;
                case Keys.OemQuotes:
                    strRet = "\"";
                    break;
                case Keys.OemOpenBrackets:
                    strRet = "(";
                    break;
                case Keys.OemCloseBrackets:
                    strRet = ")";
                    break;
                case Keys.OemMinus:
                    strRet = "-";
                    break;
                case Keys.NumPad0:
                    strRet =  "0";
                    break;
                case Keys.NumPad1:
                    strRet =  "1";
                    break;
                case Keys.NumPad2:
                    strRet =  "2";
                    break;
                case Keys.NumPad3:
                    strRet =  "3";
                    break;
                case Keys.NumPad4:
                    strRet =  "4";
                    break;
                case Keys.NumPad5:
                    strRet =  "5";
                    break;
                case Keys.NumPad6:
                    strRet =  "6";
                    break;
                case Keys.NumPad7:
                    strRet =  "7";
                    break;
                case Keys.NumPad8:
                    strRet =  "8";
                    break;
                case Keys.NumPad9:
                    strRet = "9";
                    break;
                default:
                    strRet = _kc.ConvertToString(key);
                    break;
            }

            return strRet;
        }


        /// <summary>
        /// Renders a key value as the character it types. Case labels pair a key with and without
        /// the Shift flag, so Shift+D1 gives "!" while plain D1 falls to the default branch and
        /// gives "1". Navigation and function keys are named by KeysConverter, and modifier keys
        /// alone give an empty string.
        /// </summary>
        public static string ToString2(Keys key) {
            string strRet = string.Empty;
            switch (key) {
                case (Keys.Shift | Keys.D1):
                    strRet = "!";
                    break;
                case (Keys.Shift | Keys.D2):
                    strRet = "@";
                    break;
                case (Keys.Shift | Keys.D3):
                    strRet = "#";
                    break;
                case (Keys.Shift | Keys.D4):
                    strRet = "$";
                    break;
                case (Keys.Shift | Keys.D5):
                    strRet = "%";
                    break;
                case (Keys.Shift | Keys.D6):
                    strRet = "^";
                    break;
                case (Keys.Shift | Keys.D7):
                    strRet = "&";
                    break;
                case (Keys.Shift | Keys.D8):
                    strRet = "*";
                    break;
                case (Keys.Shift | Keys.D9):
                    strRet = "(";
                    break;
                case (Keys.Shift | Keys.D0):
                    strRet = ")";
                    break;
                // Main-row and keypad variants share a result here: Subtract and OemMinus both
                // give "-", and Decimal and OemPeriod both give ".".
                case (Keys.Subtract):
                case (Keys.OemMinus):
                    strRet = "-";
                    break;
                case (Keys.Shift | Keys.OemMinus):
                    strRet = "_";
                    break;
                case (Keys.Oemtilde):
                    strRet = "`";
                    break;
                case (Keys.Oemtilde | Keys.Shift):
                    strRet = "~";
                    break;
                case (Keys.OemBackslash):
                    strRet = "\\";
                    break;
                case (Keys.Next):
                    strRet = "PageDown";
                    break;
                case (Keys.Prior):
                    strRet = "PageUp";
                    break;
                case (Keys.Divide):
                    strRet = "/";
                    break;
                case Keys.OemSemicolon:
                    strRet = ";";
                    break;
                case (Keys.Shift | Keys.OemSemicolon):
                    strRet = ":";
                    break;
                case Keys.OemQuestion:
                    strRet = "/";
                    break;
                case (Keys.Shift | Keys.OemQuestion):
                    strRet = "?";
                    break;
                case (Keys.Shift | Keys.Oemcomma):
                    strRet = "<";
                    break;
                case (Keys.Shift | Keys.OemPeriod):
                    strRet = ">";
                    break;
                case (Keys.OemOpenBrackets | Keys.Shift):
                    strRet = "{";
                    break;
                case (Keys.OemCloseBrackets | Keys.Shift):
                    strRet = "}";
                    break;
                case Keys.OemQuotes:
                    strRet = "'";
                    break;
                case (Keys.OemQuotes | Keys.Shift):
                    strRet = "\"";
                    break;
                case Keys.OemPipe:
                    strRet = "\\";
                    break;
                case (Keys.OemPipe | Keys.Shift):
                    strRet = "|";
                    break;
                case Keys.Oemcomma:
                    strRet = ",";
                    break;
                case Keys.Decimal:
                case Keys.OemPeriod:
                    strRet = ".";
                    break;
                // Without Shift, Oemplus gives "="; Shift+Oemplus and the keypad Add key both give
                // "+".
                case Keys.Oemplus:
                    strRet = "=";
                    break;
                case Keys.Add:
                case (Keys.Shift | Keys.Oemplus):
                    strRet = "+";
                    break;
                case Keys.OemOpenBrackets:
                    strRet = "(";
                    break;
                case Keys.OemCloseBrackets:
                    strRet = ")";
                    break;
                // Numeric-pad codes 96 to 105 equal the backtick and lowercase letters in the
                // character table (NumPad2 is 98, the code of 'b'). They are mapped explicitly so
                // the default branch never turns them into letters.
                case Keys.NumPad0:
                    strRet = "0";
                    break;
                case Keys.NumPad1:
                    strRet = "1";
                    break;
                case Keys.NumPad2:
                    strRet = "2";
                    break;
                case Keys.NumPad3:
                    strRet = "3";
                    break;
                case Keys.NumPad4:
                    strRet = "4";
                    break;
                case Keys.NumPad5:
                    strRet = "5";
                    break;
                case Keys.NumPad6:
                    strRet = "6";
                    break;
                case Keys.NumPad7:
                    strRet = "7";
                    break;
                case Keys.NumPad8:
                    strRet = "8";
                    break;
                case Keys.NumPad9:
                    strRet = "9";
                    break;
                case Keys.Multiply:
                    strRet = "*";
                    break;
                // These keys take their name from the converter because several of their codes
                // also appear in the character table. F1 is 112, the code of 'p', and without this
                // case it would render as "p".
                case Keys.Insert:
                case Keys.Delete:
                case Keys.Home:
                case Keys.End:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.F1:
                case Keys.F2:
                case Keys.F3:
                case Keys.F4:
                case Keys.F5:
                case Keys.F6:
                case Keys.F7:
                case Keys.F8:
                case Keys.F9:
                case Keys.F10:
                case Keys.F11:
                case Keys.F12:
                    strRet = _kc.ConvertToString(key);
                    break;
                default:
                    // The cast to char keeps only the low 16 bits, which hold the key code, so
                    // modifier flags are dropped here. Keys.A (65) and Keys.Shift | Keys.A both
                    // give "A", and Keys.Space (32) gives " ".
                    if (chars.Contains((char)key)) {
                        strRet = chars[chars.IndexOf((char)key)].ToString();
                    }
                    else {
                        // For codes outside the table, a modifier key pressed alone, with or
                        // without its own flag, keeps the empty string set at the start. Anything
                        // else is named by KeysConverter.
                        switch (key) {
                            case (Keys.Shift | Keys.ShiftKey):
                            case (Keys.Control | Keys.ControlKey):
                            case Keys.ShiftKey:
                            case Keys.ControlKey:
                            case Keys.Control:
                            case Keys.Shift:
                                break;
                            default:
                                strRet = _kc.ConvertToString(key);
                                break;
                        }
                    }
                    break;
            }
            return strRet;
        }
        /// <summary>
        /// 判断是否为ENTER KEY
        /// </summary>
        public static bool IsEnterKey(Keys keyData) {
            // True for Return (13), LineFeed (10), Ctrl+J and the bare ControlKey code. Each test
            // is an exact comparison, so Return combined with any modifier flag is false.
            return (keyData == Keys.Return || keyData == Keys.LineFeed || keyData == (Keys.Control | Keys.J) || keyData == (Keys.Return) || keyData == (Keys.ControlKey));
        }
        /// <summary>
        /// 转换快捷字符（readonly）
        /// </summary>
        public static string GetShortCutKeyCharArray(Keys Modifiers, Keys KeyCode) {
            // Modifiers must hold only modifier flags and KeyCode only the key code, because the
            // comparisons below are exact. With no modifier the key goes to ToString2, so
            // Keys.Prior gives "PageUp".
            if (Modifiers != Keys.None) {
                // The loop acts as a lookup that returns on the entry equal to KeyCode, so only
                // keys in OperatorKeys can yield a label. Only the six modifier combinations
                // tested below are recognized; Shift alone matches none.
                foreach (var item in OperatorKeys.Keys) {
                    // For example, Modifiers = Control | Alt with KeyCode = Keys.Next fails this
                    // first test and returns "Ctrl+Alt+Page_Down".
                    if (Modifiers == (Keys.Shift | Keys.Control | Keys.Alt) && KeyCode == item) {
                        return "Ctrl+Shif+Alt+" + OperatorKeys[item];
                    }
                    else if (Modifiers == (Keys.Control | Keys.Alt) && KeyCode == item) {
                        return "Ctrl+Alt+" + OperatorKeys[item];
                    }
                    else if (Modifiers == (Keys.Shift | Keys.Control) && KeyCode == item) {
                        return "Ctrl+Shift+" + OperatorKeys[item];
                    }
                    else if (Modifiers == (Keys.Shift | Keys.Alt) && KeyCode == item) {
                        return "Shift+Alt+" + OperatorKeys[item];
                    }
                    else if (Modifiers == Keys.Control && KeyCode == item) {
                        return "Ctrl+" + OperatorKeys[item];
                    }
                    else if (Modifiers == Keys.Alt && KeyCode == item) {
                        return "Alt+" + OperatorKeys[item];
                    }
                }
            }
            else {
                return KeysUtil.ToString2(KeyCode);
            }
            // Reached when a modifier is present but the combination or the key is not in the
            // table, such as Shift with Keys.A. Callers then get an empty string, not null.
            return string.Empty;
        }
    }
}
