using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// 树控件扩展类
    /// </summary>
    public class ExTreeView :TreeView
    {
        /// <summary>
        /// 树控件扩展类
        /// </summary>
        public ExTreeView()
        {
        }
    }
}
