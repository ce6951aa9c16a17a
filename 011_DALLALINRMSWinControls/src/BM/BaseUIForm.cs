/*
 * Base UserControl that applies the global font to its child controls when it loads and, outside
 * design mode, runs role checking for subclasses that implement IUseRoleChecking. base.OnLoad
 * raises the Load event first, so BaseUIForm_Load resets the fonts before InitPowerVerify runs.
 * SetControlFont leaves this control's own font unchanged and sets only its descendants.
 */
using System;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins.ControlStyles;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BaseUIForm : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public BaseUIForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitPowerVerify();
        }

        private void InitPowerVerify()
        {
            // Nothing is checked on the design surface.
            if (this.DesignMode)
            {
                return;
            }
            if (this is IUseRoleChecking)
            {
                ((IUseRoleChecking)this).InitPowerVerify();
            }
        }

        protected void CheckLeftMenuPower(string funcName, ExPictureBox btn)
        {
        }

        private void BaseUIForm_Load(object sender, EventArgs e)
        {
            BMGlobalConfig.SetControlFont(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "BaseUIForm";
            this.Load += new System.EventHandler(this.BaseUIForm_Load);
            this.ResumeLayout(false);
        }
    }
}
