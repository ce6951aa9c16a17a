/*
 * Gives derived user controls a shared Excel export. ExportReport checks that the grid has rows,
 * asks for an .xls path, and exports a copy of the grid through ExportExcel, using the report name
 * for the file and its headings.
 */
using Evt.Framework.Common;

using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Definitions;
using DALLALIN.RMS.WinControls.Base;

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls.BM
{
    /// <summary>
    /// 子控件基类，可避免产品主信息使用Form作为父类
    /// </summary>
    public class ChildForm : UserControl
    {
        /// <summary>
        /// 导出报表
        /// </summary>
        /// <param name="exportReportName">导出文件名,使用前自己前缀[报表]</param>
        /// <param name="grid">导出数据源</param>
        protected virtual void ExportReport(string exportReportName, string exportSubTitleStr, BMGrid grid)
        {
            // An empty grid fails with a BusinessException before any dialog is shown.
            if (grid.GetRowDataCount() == 0)
            {
                throw new BusinessException("没有可供导出的数据！");
            }
            // The using block disposes the dialog whether the export succeeds or throws.
            using (var saveDialog = new SaveFileDialog())
            {
                // The report name becomes the suggested file name, and the filter limits the
                // choice to .xls files.
                saveDialog.FileName = exportReportName;
                saveDialog.Filter = "Excel|*.xls";
                // Cancelling the dialog exports nothing and returns without error.
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    Application.DoEvents();
                    var targetGrid = grid.Copy();

                    try
                    {
                        // A blank or whitespace subtitle is passed as a single null entry. Export
                        // failures are logged and rethrown, so the caller sees the error.
                        targetGrid.ExportExcel(saveDialog.FileName, exportReportName, exportReportName, new[] { string.IsNullOrWhiteSpace(exportSubTitleStr) ? null : exportSubTitleStr });
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("导出报表报错", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Only creates the components container, which Dispose releases.
        /// </summary>
        public ChildForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #endregion
        #region 私有变量

        IContainer components;

        #endregion
    }
}
