/*
 * Design-time editor for a PageBtnStyle property. It copies the current style's writable
 * properties into a new object and shows that copy in a property grid inside a modal dialog. It
 * returns the copy only when the dialog ends with OK; any other result leaves the original value
 * as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 分页按钮样式编辑器：在对话框中编辑样式的副本，确定后替换原样式
    /// </summary>
    public class PagingContainerPageButtonStyleEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service == null)
            {
                // Without the Windows Forms editor service no dialog can be shown, so the value
                // comes back unchanged.
                return value;
            }

            PageBtnStyle copy = new PageBtnStyle();
            PageBtnStyle source = value as PageBtnStyle;
            if (source != null)
            {
                // Copying goes through property descriptors and takes every writable property; a
                // null value, or one that is not a PageBtnStyle, starts the dialog from default
                // settings.
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(typeof(PageBtnStyle)))
                {
                    if (!p.IsReadOnly)
                    {
                        p.SetValue(copy, p.GetValue(source));
                    }
                }
            }

            using (Form form = new Form())
            using (PropertyGrid grid = new PropertyGrid())
            using (Button btnOK = new Button())
            {
                form.Text = "分页按钮样式";
                form.Size = new Size(360, 400);
                form.StartPosition = FormStartPosition.CenterParent;
                btnOK.Text = "确定";
                btnOK.DialogResult = DialogResult.OK;
                btnOK.Dock = DockStyle.Bottom;
                grid.Dock = DockStyle.Fill;
                grid.SelectedObject = copy;
                form.Controls.Add(grid);
                form.Controls.Add(btnOK);
                form.AcceptButton = btnOK;
                // Edits touch only the copy, so on OK the designer receives a new object, and
                // otherwise the original is returned untouched.
                return service.ShowDialog(form) == DialogResult.OK ? copy : value;
            }
        }
    }
}
