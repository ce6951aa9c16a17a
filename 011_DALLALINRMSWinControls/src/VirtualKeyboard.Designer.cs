using System.Drawing;
using System.Windows.Forms;
namespace DALLALIN.RMS.WinControls
{
    partial class VirtualKeyboard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            this.btnKeyBack = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKeyDot = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey0 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey9 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey8 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey7 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey6 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey5 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey4 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey3 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey2 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnKey1 = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.btnSubmit = new DALLALIN.RMS.WinControls.ExButton(this.components);
            this.SuspendLayout();
            // 
            // btnKeyBack
            // 
            this.btnKeyBack.Arc = 0;
            this.btnKeyBack.AutoEllipsis = true;
            this.btnKeyBack.AutoSizeNewline = false;
            this.btnKeyBack.BackColor = System.Drawing.Color.Green;
            this.btnKeyBack.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKeyBack.BorderColor = System.Drawing.Color.White;
            this.btnKeyBack.ClickForeColor = System.Drawing.Color.White;
            this.btnKeyBack.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKeyBack.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKeyBack.Font = new System.Drawing.Font("微软雅黑", 25F);
            this.btnKeyBack.ForeColor = System.Drawing.Color.White;
            this.btnKeyBack.HoverForeColor = System.Drawing.Color.White;
            this.btnKeyBack.Location = new System.Drawing.Point(153, 154);
            this.btnKeyBack.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKeyBack.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKeyBack.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKeyBack.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKeyBack.Name = "btnKeyBack";
            this.btnKeyBack.PressEffect = 1;
            this.btnKeyBack.Size = new System.Drawing.Size(73, 49);
            this.btnKeyBack.TabIndex = 24;
            this.btnKeyBack.Tag = "delete";
            this.btnKeyBack.Text = "←";
            this.btnKeyBack.UseVisualStyleBackColor = false;
            // 
            // btnKeyDot
            // 
            this.btnKeyDot.Arc = 0;
            this.btnKeyDot.AutoEllipsis = true;
            this.btnKeyDot.AutoSizeNewline = false;
            this.btnKeyDot.BackColor = System.Drawing.Color.Green;
            this.btnKeyDot.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKeyDot.BorderColor = System.Drawing.Color.White;
            this.btnKeyDot.ClickForeColor = System.Drawing.Color.White;
            this.btnKeyDot.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKeyDot.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKeyDot.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKeyDot.ForeColor = System.Drawing.Color.White;
            this.btnKeyDot.HoverForeColor = System.Drawing.Color.White;
            this.btnKeyDot.Location = new System.Drawing.Point(81, 154);
            this.btnKeyDot.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKeyDot.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKeyDot.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKeyDot.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKeyDot.Name = "btnKeyDot";
            this.btnKeyDot.PressEffect = 1;
            this.btnKeyDot.Size = new System.Drawing.Size(73, 49);
            this.btnKeyDot.TabIndex = 23;
            this.btnKeyDot.Tag = ".";
            this.btnKeyDot.Text = "·";
            this.btnKeyDot.UseVisualStyleBackColor = false;
            // 
            // btnKey0
            // 
            this.btnKey0.Arc = 0;
            this.btnKey0.AutoEllipsis = true;
            this.btnKey0.AutoSizeNewline = false;
            this.btnKey0.BackColor = System.Drawing.Color.Green;
            this.btnKey0.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey0.BorderColor = System.Drawing.Color.White;
            this.btnKey0.ClickForeColor = System.Drawing.Color.White;
            this.btnKey0.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey0.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey0.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey0.ForeColor = System.Drawing.Color.White;
            this.btnKey0.HoverForeColor = System.Drawing.Color.White;
            this.btnKey0.Location = new System.Drawing.Point(9, 154);
            this.btnKey0.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey0.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey0.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey0.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey0.Name = "btnKey0";
            this.btnKey0.PressEffect = 1;
            this.btnKey0.Size = new System.Drawing.Size(73, 49);
            this.btnKey0.TabIndex = 22;
            this.btnKey0.Tag = "0";
            this.btnKey0.Text = "0";
            this.btnKey0.UseVisualStyleBackColor = false;
            // 
            // btnKey9
            // 
            this.btnKey9.Arc = 0;
            this.btnKey9.AutoEllipsis = true;
            this.btnKey9.AutoSizeNewline = false;
            this.btnKey9.BackColor = System.Drawing.Color.Green;
            this.btnKey9.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey9.BorderColor = System.Drawing.Color.White;
            this.btnKey9.ClickForeColor = System.Drawing.SystemColors.ControlText;
            this.btnKey9.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey9.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey9.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey9.ForeColor = System.Drawing.Color.White;
            this.btnKey9.HoverForeColor = System.Drawing.Color.White;
            this.btnKey9.Location = new System.Drawing.Point(153, 10);
            this.btnKey9.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey9.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey9.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey9.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey9.Name = "btnKey9";
            this.btnKey9.PressEffect = 1;
            this.btnKey9.Size = new System.Drawing.Size(73, 49);
            this.btnKey9.TabIndex = 21;
            this.btnKey9.Tag = "9";
            this.btnKey9.Text = "9";
            this.btnKey9.UseVisualStyleBackColor = false;
            // 
            // btnKey8
            // 
            this.btnKey8.Arc = 0;
            this.btnKey8.AutoEllipsis = true;
            this.btnKey8.AutoSizeNewline = false;
            this.btnKey8.BackColor = System.Drawing.Color.Green;
            this.btnKey8.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey8.BorderColor = System.Drawing.Color.White;
            this.btnKey8.ClickForeColor = System.Drawing.Color.White;
            this.btnKey8.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey8.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey8.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey8.ForeColor = System.Drawing.Color.White;
            this.btnKey8.HoverForeColor = System.Drawing.Color.White;
            this.btnKey8.Location = new System.Drawing.Point(81, 10);
            this.btnKey8.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey8.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey8.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey8.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey8.Name = "btnKey8";
            this.btnKey8.PressEffect = 1;
            this.btnKey8.Size = new System.Drawing.Size(73, 49);
            this.btnKey8.TabIndex = 20;
            this.btnKey8.Tag = "8";
            this.btnKey8.Text = "8";
            this.btnKey8.UseVisualStyleBackColor = false;
            // 
            // btnKey7
            // 
            this.btnKey7.Arc = 0;
            this.btnKey7.AutoEllipsis = true;
            this.btnKey7.AutoSizeNewline = false;
            this.btnKey7.BackColor = System.Drawing.Color.Green;
            this.btnKey7.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey7.BorderColor = System.Drawing.Color.White;
            this.btnKey7.ClickForeColor = System.Drawing.Color.White;
            this.btnKey7.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey7.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey7.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey7.ForeColor = System.Drawing.Color.White;
            this.btnKey7.HoverForeColor = System.Drawing.Color.White;
            this.btnKey7.Location = new System.Drawing.Point(9, 10);
            this.btnKey7.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey7.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey7.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey7.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey7.Name = "btnKey7";
            this.btnKey7.PressEffect = 1;
            this.btnKey7.Size = new System.Drawing.Size(73, 49);
            this.btnKey7.TabIndex = 19;
            this.btnKey7.Tag = "7";
            this.btnKey7.Text = "7";
            this.btnKey7.UseVisualStyleBackColor = false;
            // 
            // btnKey6
            // 
            this.btnKey6.Arc = 0;
            this.btnKey6.AutoEllipsis = true;
            this.btnKey6.AutoSizeNewline = false;
            this.btnKey6.BackColor = System.Drawing.Color.Green;
            this.btnKey6.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey6.BorderColor = System.Drawing.Color.White;
            this.btnKey6.ClickForeColor = System.Drawing.Color.White;
            this.btnKey6.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey6.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey6.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey6.ForeColor = System.Drawing.Color.White;
            this.btnKey6.HoverForeColor = System.Drawing.Color.White;
            this.btnKey6.Location = new System.Drawing.Point(153, 58);
            this.btnKey6.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey6.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey6.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey6.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey6.Name = "btnKey6";
            this.btnKey6.PressEffect = 1;
            this.btnKey6.Size = new System.Drawing.Size(73, 49);
            this.btnKey6.TabIndex = 18;
            this.btnKey6.Tag = "6";
            this.btnKey6.Text = "6";
            this.btnKey6.UseVisualStyleBackColor = false;
            // 
            // btnKey5
            // 
            this.btnKey5.Arc = 0;
            this.btnKey5.AutoEllipsis = true;
            this.btnKey5.AutoSizeNewline = false;
            this.btnKey5.BackColor = System.Drawing.Color.Green;
            this.btnKey5.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey5.BorderColor = System.Drawing.Color.White;
            this.btnKey5.ClickForeColor = System.Drawing.Color.White;
            this.btnKey5.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey5.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey5.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey5.ForeColor = System.Drawing.Color.White;
            this.btnKey5.HoverForeColor = System.Drawing.Color.White;
            this.btnKey5.Location = new System.Drawing.Point(81, 58);
            this.btnKey5.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey5.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey5.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey5.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey5.Name = "btnKey5";
            this.btnKey5.PressEffect = 1;
            this.btnKey5.Size = new System.Drawing.Size(73, 49);
            this.btnKey5.TabIndex = 17;
            this.btnKey5.Tag = "5";
            this.btnKey5.Text = "5";
            this.btnKey5.UseVisualStyleBackColor = false;
            // 
            // btnKey4
            // 
            this.btnKey4.Arc = 0;
            this.btnKey4.AutoEllipsis = true;
            this.btnKey4.AutoSizeNewline = false;
            this.btnKey4.BackColor = System.Drawing.Color.Green;
            this.btnKey4.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey4.BorderColor = System.Drawing.Color.White;
            this.btnKey4.ClickForeColor = System.Drawing.Color.White;
            this.btnKey4.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey4.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey4.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey4.ForeColor = System.Drawing.Color.White;
            this.btnKey4.HoverForeColor = System.Drawing.Color.White;
            this.btnKey4.Location = new System.Drawing.Point(9, 58);
            this.btnKey4.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey4.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey4.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey4.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey4.Name = "btnKey4";
            this.btnKey4.PressEffect = 1;
            this.btnKey4.Size = new System.Drawing.Size(73, 49);
            this.btnKey4.TabIndex = 16;
            this.btnKey4.Tag = "4";
            this.btnKey4.Text = "4";
            this.btnKey4.UseVisualStyleBackColor = false;
            // 
            // btnKey3
            // 
            this.btnKey3.Arc = 0;
            this.btnKey3.AutoEllipsis = true;
            this.btnKey3.AutoSizeNewline = false;
            this.btnKey3.BackColor = System.Drawing.Color.Green;
            this.btnKey3.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey3.BorderColor = System.Drawing.Color.White;
            this.btnKey3.ClickForeColor = System.Drawing.Color.White;
            this.btnKey3.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey3.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey3.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey3.ForeColor = System.Drawing.Color.White;
            this.btnKey3.HoverForeColor = System.Drawing.Color.White;
            this.btnKey3.Location = new System.Drawing.Point(153, 106);
            this.btnKey3.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey3.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey3.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey3.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey3.Name = "btnKey3";
            this.btnKey3.PressEffect = 1;
            this.btnKey3.Size = new System.Drawing.Size(73, 49);
            this.btnKey3.TabIndex = 15;
            this.btnKey3.Tag = "3";
            this.btnKey3.Text = "3";
            this.btnKey3.UseVisualStyleBackColor = false;
            // 
            // btnKey2
            // 
            this.btnKey2.Arc = 0;
            this.btnKey2.AutoEllipsis = true;
            this.btnKey2.AutoSizeNewline = false;
            this.btnKey2.BackColor = System.Drawing.Color.Green;
            this.btnKey2.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey2.BorderColor = System.Drawing.Color.White;
            this.btnKey2.ClickForeColor = System.Drawing.Color.White;
            this.btnKey2.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey2.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey2.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey2.ForeColor = System.Drawing.Color.White;
            this.btnKey2.HoverForeColor = System.Drawing.Color.White;
            this.btnKey2.Location = new System.Drawing.Point(81, 106);
            this.btnKey2.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey2.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey2.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey2.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey2.Name = "btnKey2";
            this.btnKey2.PressEffect = 1;
            this.btnKey2.Size = new System.Drawing.Size(73, 49);
            this.btnKey2.TabIndex = 14;
            this.btnKey2.Tag = "2";
            this.btnKey2.Text = "2";
            this.btnKey2.UseVisualStyleBackColor = false;
            // 
            // btnKey1
            // 
            this.btnKey1.Arc = 0;
            this.btnKey1.AutoEllipsis = true;
            this.btnKey1.AutoSizeNewline = false;
            this.btnKey1.BackColor = System.Drawing.Color.Green;
            this.btnKey1.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnKey1.BorderColor = System.Drawing.Color.White;
            this.btnKey1.ClickForeColor = System.Drawing.Color.White;
            this.btnKey1.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnKey1.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnKey1.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnKey1.ForeColor = System.Drawing.Color.White;
            this.btnKey1.HoverForeColor = System.Drawing.Color.White;
            this.btnKey1.Location = new System.Drawing.Point(9, 106);
            this.btnKey1.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnKey1.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnKey1.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnKey1.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnKey1.Name = "btnKey1";
            this.btnKey1.PressEffect = 1;
            this.btnKey1.Size = new System.Drawing.Size(73, 49);
            this.btnKey1.TabIndex = 13;
            this.btnKey1.Tag = "1";
            this.btnKey1.Text = "1";
            this.btnKey1.UseVisualStyleBackColor = false;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Arc = 0;
            this.btnSubmit.AutoEllipsis = true;
            this.btnSubmit.AutoSizeNewline = false;
            this.btnSubmit.BackColor = System.Drawing.Color.Green;
            this.btnSubmit.Border = new bool[] {
        true,
        true,
        true,
        true};
            this.btnSubmit.BorderColor = System.Drawing.Color.White;
            this.btnSubmit.ClickForeColor = System.Drawing.Color.White;
            this.btnSubmit.DisabledBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.White,
        System.Drawing.Color.White};
            this.btnSubmit.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnSubmit.Font = new System.Drawing.Font("微软雅黑", 15F);
            this.btnSubmit.ForeColor = System.Drawing.Color.White;
            this.btnSubmit.HoverForeColor = System.Drawing.Color.White;
            this.btnSubmit.Location = new System.Drawing.Point(153, 208);
            this.btnSubmit.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.btnSubmit.MyBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Green,
        System.Drawing.Color.Green};
            this.btnSubmit.MyClickBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Blue,
        System.Drawing.Color.White};
            this.btnSubmit.MyHoverBackColor = new System.Drawing.Color[] {
        System.Drawing.Color.Red,
        System.Drawing.Color.White};
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.PressEffect = 1;
            this.btnSubmit.Size = new System.Drawing.Size(73, 44);
            this.btnSubmit.TabIndex = 25;
            this.btnSubmit.Tag = "";
            this.btnSubmit.Text = "OK";
            this.btnSubmit.UseVisualStyleBackColor = false;
            this.btnSubmit.Click += new System.EventHandler(this.butSubmit_Click);
            // 
            // VirtualKeyboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(238, 261);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnKeyBack);
            this.Controls.Add(this.btnKeyDot);
            this.Controls.Add(this.btnKey0);
            this.Controls.Add(this.btnKey9);
            this.Controls.Add(this.btnKey8);
            this.Controls.Add(this.btnKey7);
            this.Controls.Add(this.btnKey6);
            this.Controls.Add(this.btnKey5);
            this.Controls.Add(this.btnKey4);
            this.Controls.Add(this.btnKey3);
            this.Controls.Add(this.btnKey2);
            this.Controls.Add(this.btnKey1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "VirtualKeyboard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "VirtualKeyboard";
            this.ResumeLayout(false);

        }

        #endregion
        private ExButton btnKeyBack;
        private ExButton btnKeyDot;
        private ExButton btnKey0;
        private ExButton btnKey9;
        private ExButton btnKey8;
        private ExButton btnKey7;
        private ExButton btnKey6;
        private ExButton btnKey5;
        private ExButton btnKey4;
        private ExButton btnKey3;
        private ExButton btnKey2;
        private ExButton btnKey1;
        private ExButton btnSubmit;
    }
}
