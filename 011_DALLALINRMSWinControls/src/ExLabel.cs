/*
 * Label that takes its fore color and font from a theme style chosen by RegionType, and can
 * instead draw a row of separately styled text pieces. The style comes from
 * ApplicationStyle.Current.LabelOrCheckBoxStyles when the region is set and is reapplied on every
 * layout pass, so it overrides colors or fonts set directly while a style is active. When ExTexts
 * has items, OnPaint draws them left to right in place of the normal label text.
 */
using DALLALIN.RMS.Skins;
using DALLALIN.RMS.Skins.ControlStyles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExLabel : Label
    {
        private LabelRegionType _regionType;
        private LabelStyle _style;
        private System.ComponentModel.IContainer components;

        public List<ExTextModel> ExTexts { get; set; }
        public ExLabel()
        {
            this.DoubleBuffered = true;
            InitializeComponent();
        }

        public ExLabel(System.ComponentModel.IContainer container)
        {
            this.DoubleBuffered = true;
            container.Add(this);

            InitializeComponent();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            ApplyStyle();
            base.OnLayout(levent);
        }

        private void ApplyStyle()
        {

            // Does nothing for region None or when no style matches, leaving the current
            // properties as they are.
            if (_regionType != LabelRegionType.None && _style != null)
            {
                this.BackColor = Color.Transparent;
                this.ForeColor = _style.ForeColor;
                this.Font = _style.Font;
            }

        }

        [Description("所属区域,用于确定主题作用样式")]
        public LabelRegionType RegionType
        {
            get
            {
                return _regionType;
            }
            set
            {
                _regionType = value;
                _style = ApplicationStyle.Current.LabelOrCheckBoxStyles.FirstOrDefault(t => t.RegionType == _regionType);
                ApplyStyle();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Pieces sit on one line at the top, each advanced by its measured width rounded down;
            // the label's own Text, Font and alignment are not used in this mode, and nothing
            // wraps.
            if (ExTexts != null && ExTexts.Count > 0)
            {
                int xOffset = 0;
                foreach (var item in ExTexts)
                {
                    var measureSize = e.Graphics.MeasureString(item.Text, item.Font);
                    e.Graphics.DrawString(item.Text, item.Font, new SolidBrush(item.Color), new PointF(xOffset, 0));
                    xOffset += (int)Math.Floor(measureSize.Width);
                }
            }
            else
            {
                base.OnPaint(e);
            }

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
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// One piece of styled text for ExTexts; each piece supplies its own font and color.
        /// </summary>
        public class ExTextModel
        {
            public string Text { get; set; }

            public Font Font { get; set; }

            public Color Color { get; set; }
        }
    }
}
