/*
 * Holds the building blocks for a paging container: a button descriptor pairing a caption with a
 * no-argument click action, a list of such descriptors with a placement relative to the page
 * button, two item factories, two item painters and a bag of page-button settings. The factories
 * implement IPagingContainerCreateItem and turn a caption, a size and a PagingContainerItemStyle
 * into a styled control. The painters implement IPagingContainerDrawItemOperator and repaint that
 * control according to whether it is selected. The simple painter reads its colors back from the
 * control. The styled painter ignores them and uses its own PagingContainerStyle, so any factory
 * can be paired with either painter.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 按钮
    /// </summary>
    public class ExBtns4BtnPagingCtrl
    {
        public string Text { get; set; }

        /// <summary>
        /// Action taking no arguments; the parameterless constructor leaves it null.
        /// </summary>
        public Action ClickHandler { get; set; }

        public ExBtns4BtnPagingCtrl()
        {

        }

        /// <summary>
        /// Chains to the empty parameterless constructor, then stores both values as given.
        /// </summary>
        public ExBtns4BtnPagingCtrl(string txt, Action click) : this()
        {
            this.Text = txt;
            this.ClickHandler = click;
        }
    }

    /// <summary>
    /// 按钮集合
    /// </summary>
    public class ExBtns4BtnPagingCtrlCollection : List<ExBtns4BtnPagingCtrl>
    {
        public ExBtns4PagingContainerLocationType LocationType { get; set; }

        public ExBtns4BtnPagingCtrlCollection()
        {
            // New collections default to BeforePageBtn until a caller sets LocationType.
            LocationType = ExBtns4PagingContainerLocationType.BeforePageBtn;
        }

    }

    /// <summary>
    /// 默认文本图片按钮生成器
    /// </summary>
    public class DefaultPagingContainerCreateItemWithImgButton : IPagingContainerCreateItem
    {
        /// <summary>
        /// Builds an ExImageButton that does not toggle its down state on its own but allows one to
        /// be set. The five bitmaps are passed in the order normal, hover, click, down and
        /// disabled. All colors are copied from the style, so a painter reading the control later
        /// sees these values.
        /// </summary>
        public System.Windows.Forms.Control CreateDataItemControl(string itemText, System.Drawing.Size itemSize, PagingContainerItemStyle style)
        {
            ExImageButton item = new ExImageButton()
            {
                AutoDownState = false, EnabledDownState = true, Size = itemSize, Text = itemText
            };
            item.SetBitmap(style.BackgroundImg, style.HoverBackgroundImage, style.ClickBackgroundImage, style.DownStateImage, style.DisabledBackgroundImage);
            item.EnabledSelectable = false;
            item.Visible = true;
            item.Font = DALLALIN.RMS.Skins.ControlStyles.ControlStyle.CreateDefaultFont(11F);
            item.ForeColor = style.ItemForeColor;
            item.ClickForeColor = style.ClickForeColor;
            item.ClickBackgroundColor = style.ClickBackColor;
            item.EnabledSelectable = false;
            item.BackColor = style.BackgroundColor;
            return item;
        }

        /// <summary>
        /// Filler control for slots with no data; it is a bare Panel with no size or colors
        /// applied.
        /// </summary>
        public System.Windows.Forms.Control CreateEmptyItemControl()
        {
            return new System.Windows.Forms.Panel();
        }


    }

    #region 默认绘制方法
    /// <summary>
    /// 默认文本按钮生成器
    /// </summary>
    public class DefaultPagingContainerCreateItemWithPOSButton : IPagingContainerCreateItem
    {
        /// <summary>
        /// Builds a POSButton with a flat look. Each two-color array repeats one color, so the
        /// background has no variation between its two entries. The border color matches the
        /// background, the shape is a plain rectangle, and unlike the image variant AutoDownState
        /// is true.
        /// </summary>
        public System.Windows.Forms.Control CreateDataItemControl(string itemText, System.Drawing.Size itemSize, PagingContainerItemStyle style)
        {
            POSButton item = new POSButton();
            item.Size = itemSize;
            item.Text = itemText;
            item.Visible = true;
            item.Font = DALLALIN.RMS.Skins.ControlStyles.ControlStyle.CreateDefaultFont(11F);
            item.ForeColor = style.ItemForeColor;
            item.ClickForeColor = style.ClickForeColor;
            item.MyClickBackColor = new System.Drawing.Color[] { style.ClickBackColor, style.ClickBackColor };
            item.HoverForeColor = style.ClickForeColor;
            item.BackColor = style.BackgroundColor;
            item.MyBackColor = new System.Drawing.Color[] { style.BackgroundColor, style.BackgroundColor };
            item.MyHoverBackColor = new System.Drawing.Color[] { style.ClickBackColor, style.ClickBackColor };

            item.Arc = 0;
            item.BorderColor = style.BackgroundColor;
            item.EnabledDownState = true;
            item.AutoDownState = true;
            item.EnabledSelectable = false;
            item.IsDrawBorderWhenDownState = style.IsDrawBorderWhenDownState;
            item.DownStateBorderColor = style.DownStateBorderColor;

            item.EnabledSelectable = false;
            item.RegionType = Skins.ControlStyles.ButtonRegionType.Rectangle;
            return item;
        }

        public System.Windows.Forms.Control CreateEmptyItemControl()
        {
            return new System.Windows.Forms.Panel();
        }
    }


    /// <summary>
    ///  默认绘制方法
    /// </summary>
    public class SimpleDefaultPagingContainerDrawItemOperator : IPagingContainerDrawItemOperator
    {
        /// <summary>
        /// Does nothing when either argument is null, or when the control is neither an
        /// ExImageButton nor an ExButton.
        /// </summary>
        public void DrawItem(System.Windows.Forms.Control itemControl, PagingContainerItemPaintEventArgs data)
        {

            if (itemControl == null
                || data == null)
            {
                return;
            }
            System.Drawing.SolidBrush backBrush;
            System.Drawing.Graphics g = data.Graphics;
            // For image buttons the whole rectangle is filled with BackColor first. A rounded path
            // with corner radius 15 is then filled on top with ClickBackgroundColor when selected,
            // or BackColor otherwise. The corners outside the path keep BackColor either way.
            if (itemControl is ExImageButton)
            {
                ExImageButton item = itemControl as ExImageButton;
                backBrush = new System.Drawing.SolidBrush(item.BackColor);

                g.FillRectangle(backBrush, 0, 0, item.Width, item.Height);
                if (data.IsSelected)
                {
                    backBrush = new System.Drawing.SolidBrush(item.ClickBackgroundColor);
                }
                var rect = new System.Drawing.Rectangle(0, 0, item.Width, item.Height);
                var path = item.CreateRoundedRectanglePath(rect, new int[] { 15, 15, 15, 15 });
                g.FillPath(backBrush, path);


                // The text color follows the selection: ClickForeColor when selected, ForeColor
                // otherwise.
                item.DrawText(g, data.IsSelected ? item.ClickForeColor : item.ForeColor);
            }
            else if (itemControl is ExButton)
            {
                ExButton btn = itemControl as ExButton;
                backBrush = new System.Drawing.SolidBrush(btn.BackColor);

                g.FillRectangle(backBrush, 0, 0, btn.Width, btn.Height);
                if (data.IsSelected)
                {
                    // Only the first entry of MyClickBackColor is used, so the array must hold at
                    // least one color; the POS factory above fills both entries with the same
                    // color.
                    backBrush = new System.Drawing.SolidBrush(btn.MyClickBackColor[0]);
                }
                // Fills the full client area with no rounding, unlike the image-button branch.
                g.FillRectangle(backBrush, btn.ClientRectangle);
                btn.DrawText(g);
            }

        }
    }


    /// <summary>
    /// 
    /// 绘制方法默认绘制器
    /// </summary>
    public class DefaultPagingContainerDrawItemOperatorWithStyle : IPagingContainerDrawItemOperator
    {
        /// <summary>
        /// Supplies every color and the separator image; while it is null DrawItem draws nothing,
        /// so an instance made with the parameterless constructor needs Style set first.
        /// </summary>
        private DALLALIN.RMS.Skins.ControlStyles.PagingContainerStyle _style;

        public DALLALIN.RMS.Skins.ControlStyles.PagingContainerStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public DefaultPagingContainerDrawItemOperatorWithStyle() { }

        public DefaultPagingContainerDrawItemOperatorWithStyle(DALLALIN.RMS.Skins.ControlStyles.PagingContainerStyle style)
        {
            _style = style;
        }

        public void DrawItem(System.Windows.Forms.Control itemControl, PagingContainerItemPaintEventArgs data)
        {

            if (_style == null || itemControl == null || data == null)
            {
                return;
            }
            // Painting also writes the style's fore color into the control's ForeColor, a change
            // that outlives this call.
            itemControl.ForeColor = _style.ItemStyle.ForeColor;
            System.Drawing.Graphics g = data.Graphics;

            // Background is ItemStyle.BackColor, or SelectedBackColor for the selected item,
            // filled over the whole control.
            System.Drawing.SolidBrush itemImgBrush = new System.Drawing.SolidBrush(_style.ItemStyle.BackColor);
            if (data.IsSelected)
            {
                itemImgBrush = new System.Drawing.SolidBrush(_style.ItemStyle.SelectedBackColor);
            }
            g.FillRectangle(itemImgBrush, 0, 0, itemControl.Width, itemControl.Height);

            // Image buttons get the style's fore color passed in explicitly, while ExButton draws
            // with its own colors.
            if (itemControl is ExImageButton)
            {
                (itemControl as ExImageButton).DrawText(g, _style.ItemStyle.ForeColor);
            }
            else if (itemControl is ExButton)
            {
                (itemControl as ExButton).DrawText(g);
            }
            // The separator image is drawn only under unselected items, centered horizontally and
            // flush with the bottom edge. Example: a 94×70 item and a 60×2 image give left
            // (94-60)/2 = 17 and top 70-2 = 68. An image wider than the item gives a negative left
            // and spills over both sides.
            if (data.IsSelected == false)
            {
                if (_style.SpiltItemImage != null)
                {
                    var drawImg = _style.SpiltItemImage;
                    int left = (itemControl.Width - drawImg.Width) / 2;
                    int top = itemControl.Height - drawImg.Height;
                    g.DrawImage(drawImg, left, top, drawImg.Width, drawImg.Height);
                }
            }
        }
    }

    #endregion


    /// <summary>
    /// Page-button settings with defaults: placement AfterBodyItemAndFixed, the captions shown
    /// below and ShowPagesWhenOnlyPageBtn true. PageBtnType and PageBtnShowType start at their
    /// enums' zero value.
    /// </summary>
    public class PageBtnStyle
    {
        private POSPageBtnType _pageBtnType;
        public POSPageBtnType PageBtnType
        {
            get { return _pageBtnType; }
            set { _pageBtnType = value; }
        }

        private PagingContainerPageButtonLocationType _pageBtnAlignment = PagingContainerPageButtonLocationType.AfterBodyItemAndFixed;

        /// <summary>
        /// 翻页按键的停靠位置
        /// </summary>
        public PagingContainerPageButtonLocationType PageBtnAlignment
        {
            get { return _pageBtnAlignment; }
            set { _pageBtnAlignment = value; }
        }


        private PagingContainerPageBtnShowType _pageBtnShowType;

        public PagingContainerPageBtnShowType PageBtnShowType
        {
            get { return _pageBtnShowType; }
            set { _pageBtnShowType = value; }
        }

        private string _pageBtnText = "翻页";

        public string PageBtnText
        {
            get { return _pageBtnText; }
            set { _pageBtnText = value; }
        }
        private string _previousBtnText = "上一页";


        private string _nextBtnText = "下一页";


        public string PreviousBtnText
        {
            get { return _previousBtnText; }
            set { _previousBtnText = value; }
        }

        public string NextBtnText
        {
            get { return _nextBtnText; }
            set { _nextBtnText = value; }
        }

        private bool _showPagesWhenOnlyPageBtn = true;

        /// <summary>
        /// 是否显示页码
        /// </summary>
        public bool ShowPagesWhenOnlyPageBtn
        {
            get { return _showPagesWhenOnlyPageBtn; }
            set { _showPagesWhenOnlyPageBtn = value; }
        }
    }
}
