/*
 * Holds one shared DataTimeBoard form, created once when the type is initialized.
 */
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public partial class DataTimeBoard : Form
    {
        private static DataTimeBoard _dateTimeBoard = new DataTimeBoard();
    }
}
