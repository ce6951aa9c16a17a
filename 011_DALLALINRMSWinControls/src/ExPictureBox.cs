/*
 * Turns a picture box into an image button that can also show text and a badge. OnPaint works in
 * one of two modes. When the contrast or select flags are set, it fills the control as a flat
 * button: the text brush is the fill when pressed or selected, and white otherwise. In every other
 * case it draws the text, then each TextModel held in ExTextSet, then the badge taken from Num.
 * When ExPaintChange is on, the mouse handlers swap BackgroundImage among the original, up and
 * down images. They also set the _mouseDown flag that OnPaint reads. SetExBitmap supplies these
 * images, and only its three-argument form enables hover swapping.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Skins.ControlStyles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DALLALIN.RMS.WinControls
{
    public class ExPictureBox : PictureBox
    {
        private System.ComponentModel.IContainer components;

        public ExPictureBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding the control to the container makes it part of that container, so disposing the
        /// container also disposes this control.
        /// </summary>
        public ExPictureBox(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: sets ControlStyles.Selectable, which decides whether the control can take
        /// focus.
        /// </summary>
        public bool EnabledSelectable
        {
            set { this.SetStyle(ControlStyles.Selectable, value); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
        }

        #region 自定义属性

        /// <summary>
        /// 显示数字样式（1-在右上角以红色圆形背景显示数字  其他-以文本样式显示数字）
        /// </summary>
        public int NumberStyle { get; set; }

        private string _num;
        /// <summary>
        /// The setter invalidates so the badge is redrawn. Num is drawn only when neither the
        /// contrast flag nor the select flag is set.
        /// </summary>
        public string Num
        {
            get { return _num; }
            set { _num = value; Invalidate(); }
        }

        /// <summary>
        /// Used only by the default, non-circle badge style. A new value shows on the next paint.
        /// </summary>
        private Color _numColor = Color.White;
        public Color NumColor
        {
            get { return _numColor; }
            set
            {
                _numColor = value;
            }
        }


        //设置按钮悬浮 样式
        private bool _keepOverStatus;
        /// <summary>
        /// Read by OnMouseLeave: when this is set and hover images are enabled, the up image stays
        /// after the mouse leaves.
        /// </summary>
        public bool KeepOverStatus
        {
            get { return _keepOverStatus; }
            set { _keepOverStatus = value; }
        }

        /// <summary>
        /// Used to measure and draw the main text in both paint modes.
        /// </summary>
        private Font _font = ControlStyle.CreateDefaultFont(11f, FontStyle.Bold);
        [Browsable(true), Description("设置字体")]
        public Font ExFont
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        /// <summary>
        /// Refresh repaints at once, so the new text shows before the setter returns.
        /// </summary>
        private string _text = string.Empty;
        [Browsable(true), Description("设置显示字符")]
        public string ExText
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Used only when ExManualPoint is true. Otherwise the text is centered.
        /// </summary>
        private Point _point = new Point(0, 0);
        [Browsable(true), Description("设置显示字符起始坐标")]
        public Point ExPoint
        {
            get
            {
                return _point;
            }
            set
            {
                _point = value;
            }
        }

        /// <summary>
        /// One brush serves two roles: the text colour and the pressed or selected fill.
        /// ExFontColor changes the colour of the current brush in place. ExSolidBrush replaces the
        /// brush object, so a brush passed in there is recoloured by later ExFontColor sets.
        /// </summary>
        private SolidBrush _solidBrush = new SolidBrush(Color.White);
        [Browsable(true), Description("设置字体颜色")]
        public Color ExFontColor
        {
            get
            {
                return _solidBrush.Color;
            }
            set
            {
                _solidBrush.Color = value;
            }
        }
        public SolidBrush ExSolidBrush
        {
            set
            {
                _solidBrush = value;
            }
        }

        /// <summary>
        /// The 1x1 bitmaps give the mouse handlers an image to swap in even before SetExBitmap
        /// supplies real ones.
        /// </summary>
        private Image _downBitmap = new Bitmap(1, 1);
        /// <summary>
        /// True draws the text at ExPoint. False centers the text in the control.
        /// </summary>
        private bool _manualPoint = true;

        /// <summary>
        /// 手工定点
        /// </summary>
        [Browsable(true), Description("手工定点")]
        public bool ExManualPoint
        {
            get
            {
                return _manualPoint;
            }
            set
            {
                _manualPoint = value;
            }
        }

        /// <summary>
        /// Gates every image swap in the mouse handlers and does nothing else.
        /// </summary>
        private bool _paintChange;
        /// <summary>
        /// 设置按钮点击换图
        /// </summary>
        [Browsable(true), Description("设置按钮点击换图")]
        public bool ExPaintChange
        {
            get { return _paintChange; }
            set { _paintChange = value; }
        }

        /// <summary>
        /// 获取原始图片
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ExOrgBitmap { get { return _orgBitmap; } }
        /// <summary>
        /// 按钮按下图片
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ExDownBitmap
        {
            get
            {
                return _downBitmap;
            }
            set
            {
                _downBitmap = value;
            }
        }
        /// <summary>
        /// 按钮失效图片
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ExDisableBitmap { get { return _disableBitmap; } set { _disableBitmap = value; } }

        /// <summary>
        /// 按钮悬浮到按钮上方
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ExUpBitmap
        {
            get
            {
                return _upBitmap;
            }
            set
            {
                _upBitmap = value;
            }
        }

        private Image _upBitmap = new Bitmap(1, 1);
        private Image _orgBitmap = new Bitmap(1, 1);

        /// <summary>
        /// Together with _contrastButton, this switches OnPaint into flat button mode.
        /// </summary>
        bool _enableSel;//指示使能选中

        [Browsable(false)]
        public bool ExEnableSel
        {
            set { _enableSel = value; }
        }




        /// <summary>
        /// Drawn like a held mouse button when flat button mode is on.
        /// </summary>
        bool _selected;//指示当前是否选中
        [Browsable(false)]
        public bool ExSelected
        {
            set
            {
                _selected = value;
            }
        }

        /// <summary>
        /// Turns on flat button mode, and lets the mouse down, up and leave handlers set
        /// _mouseDown.
        /// </summary>
        bool _contrastButton = false;
        [Browsable(false)]
        public bool ExContrastButton
        {
            set
            {
                _contrastButton = value;
            }
        }
        /// <summary>
        /// Set only for contrast buttons. OnPaint reads it to choose the pressed look.
        /// </summary>
        bool _mouseDown = false;

        /// <summary>
        /// Set only by the three-argument SetExBitmap. It enables the hover swap and makes mouse
        /// leave restore the original image.
        /// </summary>
        bool _allowMouseOver = false;

        /// <summary>
        /// 设置额外显示文本
        /// </summary>
        [Browsable(false)]
        public object ExTextSet { get; set; }
        #endregion

        /// <summary>
        /// Static, so all instances share these pens and fonts and paint creates none of them.
        /// </summary>
        private static readonly Pen _grayBorderPen = new Pen(Consts.GrayBrush);
        private static readonly Font _badgeSmallFont = new Font("宋体", 7.5f, FontStyle.Bold);
        private static readonly Font _badgeFont = new Font("宋体", 9f, FontStyle.Bold);
        private static readonly Font _defaultBadgeFont = new Font("微软雅黑", 8f, FontStyle.Bold);
        private static readonly Font _textBadgeFont = new Font("微软雅黑", 9f, FontStyle.Bold);

        // 绘制图片在控件上
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Flat button mode replaces the entire surface. Text over images, extra texts and
            // badges are never drawn in this branch.
            if (_contrastButton || _enableSel)
            {
                if (_mouseDown || _selected)
                {
                    // Pressed or selected inverts the colours: the text brush becomes the fill and
                    // the text is drawn in white.
                    pe.Graphics.FillRectangle(_solidBrush, new Rectangle(0, 0, this.Size.Width, this.Size.Height));
                    // The border uses Width-1 and Height-1 so the right and bottom edges fall
                    // inside the client area.
                    pe.Graphics.DrawRectangle(_grayBorderPen, new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1));
                    if (_manualPoint)
                        pe.Graphics.DrawString(_text, _font, Consts.WhiteBrush, _point);
                    else
                    {
                        SizeF sizeText = pe.Graphics.MeasureString(_text, _font);
                        // For example, a 100-pixel-wide control and a 40-pixel-wide string give
                        // startX = (100-40)/2 = 30. Text wider than the control gives a negative
                        // start, so both sides are cut off.
                        int startX = (Size.Width - (int)sizeText.Width) / 2;
                        int startY = (Size.Height - (int)sizeText.Height) / 2;
                        Point point = new Point(startX, startY);
                        pe.Graphics.DrawString(_text, _font, Consts.WhiteBrush, point);
                    }
                }
                else
                {
                    pe.Graphics.FillRectangle(Consts.WhiteBrush, new Rectangle(0, 0, this.Size.Width, this.Size.Height));
                    pe.Graphics.DrawRectangle(_grayBorderPen, new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1));
                    if (_manualPoint)
                        pe.Graphics.DrawString(_text, _font, _solidBrush, _point);
                    else
                    {
                        SizeF sizeText = pe.Graphics.MeasureString(_text, _font);
                        int startX = (Size.Width - (int)sizeText.Width) / 2;
                        int startY = (Size.Height - (int)sizeText.Height) / 2;
                        Point point = new Point(startX, startY);
                        pe.Graphics.DrawString(_text, _font, _solidBrush, point);
                    }
                }
                // base.OnPaint runs after the custom drawing, so Paint event handlers draw on top
                // of it.
                base.OnPaint(pe);
                return;
            }
            else
            {
                // Unlike flat button mode, empty text is skipped here.
                if (!string.IsNullOrEmpty(_text))
                {
                    if (_manualPoint)
                        pe.Graphics.DrawString(_text, _font, _solidBrush, _point);
                    else
                    {
                        SizeF sizeText = pe.Graphics.MeasureString(_text, _font);
                        int startX = (Size.Width - (int)sizeText.Width) / 2;
                        int startY = (Size.Height - (int)sizeText.Height) / 2;
                        Point point = new Point(startX, startY);
                        pe.Graphics.DrawString(_text, _font, _solidBrush, point);
                    }
                }

                if (this.ExTextSet != null)
                {
                    #region 额外图上文字
                    // ExTextSet must hold a List<TextModel>. Any other type throws
                    // InvalidCastException here.
                    var textInfos = (List<TextModel>)this.ExTextSet;
                    foreach (var textInfo in textInfos)
                    {
                        if (!textInfo.IsNeedBack)
                            pe.Graphics.DrawString(textInfo.Text, textInfo.Font, textInfo.SolidBrush, textInfo.Point);
                        else
                        {
                            SizeF sizeText1 = pe.Graphics.MeasureString(textInfo.Text, textInfo.Font);
                            // The box is narrowed by OffsetX and the text is shifted left by
                            // OffsetX/2, which puts their centres together. For example, with a
                            // measured width of 50 and OffsetX 10, the box spans X to X+40 and the
                            // text spans X-5 to X+45, both centred at X+20.
                            pe.Graphics.FillRectangle(textInfo.BackBrush, new Rectangle(textInfo.Point.X, textInfo.Point.Y - textInfo.OffsetY, (int)(sizeText1.Width) - textInfo.OffsetX, (int)(sizeText1.Height)));
                            // The pen is created and disposed for each item. The brushes belong to
                            // the TextModel.
                            using (Pen borderPen = new Pen(textInfo.SolidBrush))
                                pe.Graphics.DrawRectangle(borderPen, new Rectangle(textInfo.Point.X, textInfo.Point.Y - textInfo.OffsetY, (int)sizeText1.Width - textInfo.OffsetX, (int)sizeText1.Height));
                            pe.Graphics.DrawString(textInfo.Text, textInfo.Font, textInfo.SolidBrush, new Point(textInfo.Point.X - textInfo.OffsetX / 2, textInfo.Point.Y));
                        }
                    }
                    #endregion
                }

                // Whitespace-only or null Num draws no badge.
                if (!string.IsNullOrWhiteSpace(_num))//在右上角添加提醒数字
                {
                    // Strings that IsNumber accepts take the numeric path. Any other string is
                    // drawn unchanged as red text at the top right.
                    if (CommonUtil.IsNumber(_num))
                    {
                        int numInt = TryConvertUtil.ToInt(_num, 0);
                        #region 数字
                        // Counts at or below zero, including the 0 fallback from ToInt, draw
                        // nothing.
                        if (numInt > 0)
                        {
                            if (NumberStyle == 1)//红色圆形背景显示数字
                            {
                                // These settings stay on pe.Graphics for the rest of this paint,
                                // including base.OnPaint.
                                pe.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                                pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                                // Counts above 99 show as "99+" in the smaller font.
                                string number = numInt > 99 ? "99+" : _num;
                                Font numYesFont = numInt > 99 ? _badgeSmallFont : _badgeFont;
                                // The circle is sized from "99+" in the small font, so it keeps
                                // one size for every count. Its diameter is that text's width.
                                SizeF minSpace = pe.Graphics.MeasureString("99+", _badgeSmallFont);
                                Point _orgPoint = new Point(this.Width - (int)minSpace.Width / 2, (int)minSpace.Height);
                                SizeF _sizeText = pe.Graphics.MeasureString(number, numYesFont);
                                // For example, if "99+" measures 20 wide and 12 high, the centre
                                // point is (Width-10, 12). The circle's left edge is then
                                // Width-10-12.5 = Width-22.5 and its top is 12-12.5 = -0.5, so it
                                // sits against the top-right corner.
                                pe.Graphics.FillEllipse(Brushes.Red, _orgPoint.X - (minSpace.Width + 5) / 2, _orgPoint.Y - (minSpace.Width + 5) / 2, minSpace.Width, minSpace.Width);
                                // With the same sizes, the text starts half its own width plus 2
                                // left of the centre point, at y = 12-(12-5)/2-5 = 3.5.
                                PointF pointText = new PointF(_orgPoint.X - ((_sizeText.Width / 2) + 2), _orgPoint.Y - (minSpace.Height - 5) / 2 - 5);
                                pe.Graphics.DrawString(number, numYesFont, Consts.WhiteBrush, pointText);
                            }
                            else//默认样式
                            {
                                string number = numInt > 99 ? "99+" : _num;
                                using (SolidBrush numBrush = new SolidBrush(_numColor))
                                {
                                    SizeF _sizeText = pe.Graphics.MeasureString(number, _defaultBadgeFont);
                                    // The default style right-aligns the number against the top
                                    // edge, at x = Width minus the text width.
                                    pe.Graphics.DrawString(number, _defaultBadgeFont, numBrush, new PointF(this.Width - _sizeText.Width, 0));
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region 文职
                        // Non-numeric text has no 99 cap and no circle.
                        string number = _num;
                        SizeF _sizeText = pe.Graphics.MeasureString(number, _textBadgeFont);
                        pe.Graphics.DrawString(number, _textBadgeFont, Brushes.Red, new PointF(this.Width - _sizeText.Width, 0));
                        #endregion
                    }
                }

                base.OnPaint(pe);
                return;
            }
        }

        //定义一个失效时的位图
        private Image _disableBitmap;

        /// <summary>
        /// The down image appears only when click swapping is on and the control is enabled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (_paintChange && Enabled)
            {
                this.BackgroundImage = _downBitmap;
                if (_contrastButton)
                    _mouseDown = true;
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// MouseHover fires after the pointer rests over the control, not when it enters. The swap
        /// needs the hover images from the three-argument SetExBitmap.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            if (_allowMouseOver && _paintChange && Enabled)
            {
                this.BackgroundImage = _upBitmap;
                if (_contrastButton)
                    _mouseDown = false;
            }
            base.OnMouseHover(e);
        }
        /// <summary>
        /// Releasing the button returns to the up image. After the two-argument SetExBitmap, that
        /// image is the same as the original.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_paintChange && Enabled)
            {
                this.BackgroundImage = _upBitmap;
                if (_contrastButton)
                    _mouseDown = false;
            }
            base.OnMouseUp(e);
        }
        /// <summary>
        /// With hover images enabled, leaving restores the original image unless KeepOverStatus is
        /// set. Without them, the up image is shown.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_paintChange && Enabled)
            {
                if (_keepOverStatus && _allowMouseOver)
                {
                    this.BackgroundImage = _upBitmap;
                }
                else
                {
                    this.BackgroundImage = _allowMouseOver ? _orgBitmap : _upBitmap;
                }

                if (_contrastButton)
                    _mouseDown = false;
            }
            base.OnMouseLeave(e);
        }


        /// <summary>
        /// Declared with new, so the image swap runs only through an ExPictureBox-typed reference.
        /// Setting Enabled through a Control reference goes straight to base.Enabled. With no
        /// disabled image set, nothing is swapped.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (this._disableBitmap != null)
                {
                    if (!value)
                    {
                        this.BackgroundImage = this._disableBitmap;
                    }
                    else
                    {
                        // Re-enabling shows the up image, not the original.
                        this.BackgroundImage = this._upBitmap;
                    }
                    this.Invalidate();
                }
                base.Enabled = value;
            }
        }

        /// <summary>
        /// All three state images become bgimage except the down image. _allowMouseOver is left as
        /// it is, so hover swapping stays off unless an earlier call turned it on.
        /// </summary>
        public void SetExBitmap(Bitmap bgimage, Bitmap downimage)
        {
            this.ExDownBitmap = downimage;
            this.BackgroundImage = this._orgBitmap = this.ExUpBitmap = bgimage;
            this.Refresh();
        }

        /// <summary>
        /// The only place that turns on hover swapping and original-image restore on leave.
        /// </summary>
        public void SetExBitmap(Bitmap bgImage, Bitmap upimage, Bitmap downimage)
        {
            this.ExDownBitmap = downimage;
            this.BackgroundImage = this._orgBitmap = bgImage;
            this.ExUpBitmap = upimage;
            this._allowMouseOver = true;
        }

        /// <summary>
        /// Disposes the container made by InitializeComponent before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the empty container that Dispose later releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }

    /// <summary>
    /// 额外显示字符模型
    /// </summary>
    public class TextModel
    {
        /// <summary>
        /// 文本信息
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 字体
        /// </summary>
        public Font Font { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public SolidBrush SolidBrush { get; set; }
        /// <summary>
        /// 起始点（x,y)
        /// </summary>
        public Point Point { get; set; }
        /// <summary>
        /// 是否背景增加显示样式
        /// </summary>
        public bool IsNeedBack { get; set; }
        /// <summary>
        /// 是否需要添加红色提醒以右上角圆形背景样式展示数字
        /// </summary>
        public bool IsNeedRemind { get; set; }
        /// <summary>
        /// 提醒数字个数
        /// </summary>
        public int RemindNum { get; set; }
        /// <summary>
        /// 背景颜色（背景增加显示样式时才有效）
        /// </summary>
        public SolidBrush BackBrush { get; set; }
        /// <summary>
        /// Y轴偏移量（背景增加显示样式时才有效）
        /// </summary>
        public int OffsetY { get; set; }
        /// <summary>
        /// X轴偏移量（背景增加显示样式时才有效）
        /// </summary>
        public int OffsetX { get; set; }
    }
}
