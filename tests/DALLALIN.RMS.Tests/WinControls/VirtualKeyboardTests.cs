/*
 * Checks that the virtual keyboard opened from an ExTextBox types into that box, that keys
 * producing text its ExPattern rejects are dropped, and that Back deletes the last character.
 */
using System.Windows.Forms;
using DALLALIN.RMS.WinControls;
using Xunit;

namespace DALLALIN.RMS.Tests.WinControls
{
    public class VirtualKeyboardTests
    {
        /// <summary>
        /// Accepts empty text, 0, or up to seven integer digits without a leading zero, optionally
        /// followed by a dot and at most two decimals.
        /// </summary>
        private const string MoneyPattern = @"^[1-9][0-9]{0,6}\.[0-9]{0,2}$|^0$|^$|^0\.[0-9]{0,2}$|^[1-9][0-9]{0,6}$";

        [Fact]
        public void KeysTypeIntoTheTextBoxThatOpenedTheKeyboard()
        {
            Sta.Run(() =>
            {
                using (var form = new Form())
                {
                    var textBox = new ExTextBox { ExPattern = MoneyPattern, Width = 200 };
                    form.Controls.Add(textBox);
                    form.Show();
                    textBox.ShowVirtualKeyboard();
                    var keyboard = VirtualKeyboard.Instance;
                    Assert.True(keyboard.Visible);

                    // Trace: 1, 12, 12., 12.5, then the dot would give 12.5. and is dropped, 0
                    // gives 12.50, and 7 would give 12.507 and is dropped.
                    foreach (var key in new[] { "btnKey1", "btnKey2", "btnKeyDot", "btnKey5", "btnKeyDot", "btnKey0", "btnKey7" })
                    {
                        Sta.Press(keyboard.Controls[key]);
                    }
                    // The second dot and the third decimal do not match the money pattern.
                    Assert.Equal("12.50", textBox.Text);

                    Sta.Press(keyboard.Controls["btnKeyBack"]);
                    Assert.Equal("12.5", textBox.Text);
                    // Instance is a shared keyboard, so it is hidden before the form is disposed.
                    keyboard.HideForm();
                }
            });
        }
    }
}
