/*
 * Runs the API in a desktop window instead of as a service. The constructor starts a background
 * thread that retries the MySQL connection once a second until both the connection and the clock
 * lookup succeed. That thread then deletes update-file rows older than an hour, initialises ID
 * generation for the API client type and starts the HTTP host. Once the host is running, the
 * status label shows the port and the masked connection string, set on the UI thread. Closing the
 * form stops the host.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Services;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace DALLALIN.RMS.API
{
    public class APIForm : Form
    {
        /// <summary>
        /// Assigned on the background thread by StartHttpServer and read on the UI thread when the
        /// form closes.
        /// </summary>
        private HttpServerHost server;
        private Thread _checkDbThread;

        public APIForm()
        {
            //初始化表单
            this.KeyPreview = true;
            InitializeComponent();
            // Connecting happens off the UI thread, so the window stays responsive while the
            // database is unreachable.
            _checkDbThread = new Thread(() =>
            {
                CheckDbAndStartServer();
            });
            // As a background thread, an unfinished connection loop does not keep the process
            // alive after the window closes.
            _checkDbThread.IsBackground = true;
            _checkDbThread.Start();
            this.button1.Visible = false;
            this.KeyDown += APIForm_KeyDown;
        }
        private void APIForm_KeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Returns the connection string with its password replaced by a fixed mask, so it can be
        /// logged or shown. A string the builder cannot parse yields an empty string, and the log
        /// line then carries no address.
        /// </summary>
        private static string GetSafeConnectionString(string connectionString)
        {
            try
            {
                var builder = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder(connectionString);
                builder.Password = "******";
                return builder.ConnectionString;
            }
            catch
            {
                return string.Empty;
            }
        }
        private void CheckDbAndStartServer()
        {
            // The open and the clock initialisation share one try, so a failure of either restarts
            // the loop after a one-second pause, with no limit on attempts.
            while (true)
            {
                try
                {
                    MySql.Data.MySqlClient.MySqlConnection mySqlConnection = new MySql.Data.MySqlClient.MySqlConnection(Settings.Intance.DBConnectionString);
                    mySqlConnection.Open();
                    mySqlConnection.Close();
                    mySqlConnection.Dispose();
                    RMSDateTime.InitDateTime(SystemService.Instance.GetSystemDateTime());
                    LogUtil.Info("数据库已成功连接,正在启动服务，数据库连接地址为：" + GetSafeConnectionString(Settings.Intance.DBConnectionString));
                    break;
                }
                catch (Exception)
                {
                    LogUtil.Info("数据库尝试连接失败,稍后重试，数据库连接地址为：" + GetSafeConnectionString(Settings.Intance.DBConnectionString));
                    Thread.Sleep(1000);
                    continue;
                }
            }
            try
            {
                // The cutoff uses RMSDateTime, which was just initialised from the database clock;
                // at 10:00 it deletes rows created at or before 09:00. A failure here is only
                // logged and startup continues.
                var deleteSql = $"DELETE FROM sys_update_file WHERE created_on<='{RMSDateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss")}'";
                DbUtil.DataManager.IData.ExecuteNonQuery(deleteSql);
            }
            catch (Exception ex)
            {
                LogUtil.Error("执行删除升级文件错误！", ex);
            }
            SnowFlakeBiz.Instance.InitSnowFlake(DTO.ClientType.API);
            StartHttpServer();
        }
        private void StartHttpServer()
        {
            try
            {
                server = new HttpServerHost();
                server.Start();

                // The host was started on the background thread, so the label update is marshalled
                // to the UI thread that owns the control.
                this.Invoke(new Action(() =>
                {
                    // Semicolons between connection-string keys become line breaks, so each key
                    // shows on its own line.
                    label1.Text = string.Format("HttpServer已启动，端口{0}。\r\n\r\n数据库地址：{1}。"
                        , ServerHostService.WebAPIPort.ToString(), GetSafeConnectionString(Settings.Intance.DBConnectionString).Replace(";", "\r\n"));
                }));

            }
            catch (Exception ex)
            {
                LogUtil.Error("服务启动失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// Wired to FormClosing in InitializeComponent; a stop failure is logged and does not
        /// cancel the close.
        /// </summary>
        private void DCBForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                LogUtil.Info("停止服务：server.Stop()");
                server.Stop();
                LogUtil.Info("停止服务完成：server.Stop()");
            }
            catch (Exception ex)
            {
                LogUtil.Error("停止服务失败：" + ex.ToString());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "label1";
            // 
            // APIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Name = "APIForm";
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DCBForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button button1;
        private Label label1;
    }
}
