/*
 * Checks with the service whether this POS client needs a newer version and, if it does, hands the
 * update to ClientUpdater.StartByLocalhost. The check runs on a background task started when the
 * form is first shown. A null model or an exception ends in a failure message, and NeedUpdate
 * false ends in an up-to-date message. Every label and progress bar change goes through UpdateUI,
 * which posts the change to the UI thread with BeginInvoke when it is called from the task.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace POSUpdater
{
    /// <summary>
    /// 客户端升级：向服务端检查本客户端（POS）是否需要升级，需要时下载客户端升级包覆盖本程序目录，完成后关闭
    /// </summary>
    public partial class UpdateClientForm : Form
    {
        public UpdateClientForm()
        {
            InitializeComponent();
        }

        private void UpdateClientForm_Shown(object sender, EventArgs e)
        {
            SetMessage("正在检查升级...");
            // The service call runs off the UI thread so the form can paint the message set just
            // above. Because of this, everything the task shows on screen must go through
            // SetMessage or ShowResult rather than touching controls directly.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    UpgrateViewModel model = ClientUpdater.CheckClientHasUpdateVersion(ClientType.POS);
                    if (model == null)
                    {
                        ShowResult("检查升级失败，请确认服务已启动");
                        return;
                    }
                    if (!model.NeedUpdate)
                    {
                        ShowResult("当前已是最新版本");
                        return;
                    }
                    SetMessage(string.Format("正在从{0}升级到{1}...", model.ClientInfo.ClientVersion, model.ServiceInfo.Version));
                    //升级完成后由升级处理器关闭本窗口
                    ClientUpdater.StartByLocalhost(this, model, SetMessage);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("客户端升级失败", ex);
                    ShowResult("升级失败：" + ex.Message);
                }
            });
        }

        /// <summary>
        /// 显示结果并停止进度
        /// </summary>
        private void ShowResult(string msg)
        {
            SetMessage(msg);
            UpdateUI(() =>
            {
                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.progressBar.Value = this.progressBar.Maximum;
            });
        }

        private void SetMessage(string msg)
        {
            UpdateUI(() => this.lblMessage.Text = msg);
        }

        private void UpdateUI(Action action)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
