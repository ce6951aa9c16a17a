/*
 * A Panel that paints a linear gradient over its client area, then draws any of the four border
 * lines in BorderColor and BorderDashStyle. The property setters only store values and do not
 * repaint; the gradient is rebuilt on each paint, and a size change forces that repaint. Double
 * buffering is turned on in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DALLALIN.RMS.Skins.ControlStyles;

namespace DALLALIN.RMS.WinControls
{
	/// <summary>
	/// 提供颜色渐变的因子Panel.
	/// </summary>
	public class GradientPanel : Panel
	{
		/// <summary>
		/// Default direction is vertical; both gradient colors default to Transparent, so a new
		/// panel paints no visible fill.
		/// </summary>
		private LinearGradientMode _linearGradientMode = LinearGradientMode.Vertical;
		private Color _borderColor;
		private bool _topBorder = true;
		private bool _leftBorder = true;
		private bool _rightBorder = true;
		private bool _bottomBorder = true;
		private Color _startColor = Color.Transparent;
		private Color _endColor = Color.Transparent;
		private DashStyle _borderDashStyle;
		private IContainer components;

		/// <summary>
		/// 返回或设置此 control的渐变方向.
		/// </summary>
		[Browsable(true)]
		[Description( "渐变方向" )]
		public LinearGradientMode LinearGradientMode
		{
			get { return _linearGradientMode; }
			set { _linearGradientMode = value; }
		}

		/// <summary>
		/// 返回或设置此 control的边框颜色.
		/// </summary>
		[Browsable( true )]
		[Description( "边框颜色" )]
		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; }
		}

		/// <summary>
		/// 返回或设置此 control的是否显示上边框.
		/// </summary>
		[Browsable( true )]
		[Description("是否画上边框")]
		public bool TopBorder
		{
			get { return _topBorder; }
			set { _topBorder = value; }
		}

		/// <summary>
		/// 返回或设置此 control的是否显示左边框.
		/// </summary>
		[Browsable(true)]
		[Description("是否画左边框")]
		public bool LeftBorder
		{
			get { return _leftBorder; }
			set { _leftBorder = value; }
		}

		/// <summary>
		/// 返回或设置此 control的是否显示右边框.
		/// </summary>
		[Browsable(true)]
		[Description("是否画右边框")]
		public bool RightBorder
		{
			get { return _rightBorder; }
			set { _rightBorder = value; }
		}

		/// <summary>
		/// 返回或设置此 control的是否显示底边框.
		/// </summary>
		[Browsable(true)]
		[Description("是否画下边框")]
		public bool BottomBorder
		{
			get { return _bottomBorder; }
			set { _bottomBorder = value; }
		}

		/// <summary>
		/// 返回或设置此 control的边框线样式.
		/// </summary>
		[Browsable(true)]
		[Description("边框线样式")]
		public DashStyle BorderDashStyle
		{
			get { return _borderDashStyle; }
			set { _borderDashStyle = value; }
		}

		/// <summary>
		/// 返回或设置此 control的渐变起始颜色.
		/// </summary>
		[Browsable(true)]
		[Description("起始颜色")]
		public Color StartColor
		{
			get { return _startColor; }
			set { _startColor = value; }
		}

		/// <summary>
		/// 返回或设置此 control的渐变终止颜色.
		/// </summary>
		[Browsable(true)]
		[Description("结束颜色")]
		public Color EndColor
		{
			get { return _endColor; }
			set { _endColor = value; }
		}

		/// <summary>
		/// 构造函数.
		/// </summary>
		public GradientPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 构造函数.
		/// </summary>
		/// <param name="container">IContainer.</param>
		public GradientPanel( IContainer container )
		{
			container.Add( this );

			InitializeComponent();

			// Only this constructor sets BorderStyle explicitly.
			BorderStyle = BorderStyle.None;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Forces a full repaint so the gradient is recomputed for the new size.
			Invalidate();
			base.OnSizeChanged( e );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

			// 确定颜色
			Color endColor = _endColor;
			Color startColor = _startColor;
			// One pixel smaller than the control so that lines at Width - 1 and Height - 1 fall
			// inside the painted area.
			Rectangle rectangle = new Rectangle(0, 0, Width - 1, Height - 1);
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(new Rectangle(0, 0, Width - 1, Height - 1));
			// A panel 1 pixel or less wide or high gets no fill, so the brush is never built on an
			// empty rectangle.
			if (rectangle.Width > 0 && rectangle.Height > 0)
			{
				// EndColor is passed as the brush's first color, so it appears at the top
				// (vertical) or left (horizontal), and StartColor at the opposite side.
				LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rectangle, endColor, startColor, _linearGradientMode);

				e.Graphics.FillPath(linearGradientBrush, path);
			}

			// 画边框
			Pen pen = new Pen(_borderColor);
			pen.DashStyle = BorderDashStyle;
			if (TopBorder)
			{
				GraphicsPath linePath = new GraphicsPath();
				linePath.AddLine(0, 0, Width - 1, 0);
				e.Graphics.DrawPath(pen, linePath);
			}
			if (BottomBorder)
			{
				GraphicsPath bottomPath = new GraphicsPath();
				bottomPath.AddLine(0, Height - 1, Width - 1, Height - 1);
				e.Graphics.DrawPath(pen, bottomPath);
			}
			if (LeftBorder)
			{
				GraphicsPath leftPath = new GraphicsPath();
				leftPath.AddLine(0, 0, 0, Height - 1);
				e.Graphics.DrawPath(pen, leftPath);
			}
			if (RightBorder)
			{
				GraphicsPath rightPath = new GraphicsPath();
				rightPath.AddLine(Width - 1, 0, Width - 1, Height - 1);
				e.Graphics.DrawPath(pen, rightPath);
			}
			// Base painting runs after the custom drawing.
			base.OnPaint( e );
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			this.DoubleBuffered = true;
		}
	}
}
