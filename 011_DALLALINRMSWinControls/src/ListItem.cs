using System.ComponentModel;
using System.Drawing;

namespace DALLALIN.RMS.WinControls
{
	/// <summary>
	/// ListItem 表示与ListControl和ListItemControl显示相关的信息.
	/// </summary>
	public class ListItem
	{
		int _level;							// 显示级别
		/// <summary>
		/// -1 means no image index until one is passed to a constructor or set.
		/// </summary>
		int _imageIndex = -1;					// 图片索引
		string _imageKey;						// 图片键
		string _text;							// 文本
		/// <summary>
		/// By default the text colour is transparent.
		/// </summary>
		Color _textColor = Color.FromKnownColor(KnownColor.Transparent);	// 文本颜色
		Font _textFont;							// 文本字体

		/// <summary>
		/// 返回或设置 ListItem的显示级别.
		/// </summary>
		[Browsable(true), Category("apparent"), Description("the display level of this item."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int Level
		{
			// The level is stored as given, with no range check.
			get
			{
				return _level;
			}

			set
			{
				_level = value;
			}
		}

		/// <summary>
		/// 返回或设置ListItem的iamge.
		/// </summary>
		[Browsable(true), Category("apparent"), Description("the iamge index of this item in imagelist. If this property be correctly set, ImageIndex will cut no ice."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image Image
		{
			// This is stored independently of ImageIndex and ImageKey; this class does not
			// reconcile the three.
			get { return _image; }
			set { _image = value; }
		}

		/// <summary>
		/// 返回或设置ListItem的图片索引.
		/// </summary>
		[Browsable(true), Category("apparent"), Description("the iamge index of this item in imagelist "), 
		EditorBrowsable(EditorBrowsableState.Always)]
		public int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
			set
			{
				_imageIndex = value;
			}
		}

		/// <summary>
		/// 返回或设置ListItem的图片键.
		/// </summary>
		[Browsable(true), Category("apparent"), Description("the iamge key of this item in imagelist "),
		EditorBrowsable(EditorBrowsableState.Always)]
		public string ImageKey
		{
			get
			{
				return _imageKey;
			}
			set
			{
				_imageKey = value;
			}
		}

		/// <summary>
		/// 返回或设置ListItem的文本.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		/// <summary>
		/// 返回或设置ListItem的文本颜色.
		/// </summary>
		[Browsable(true), Category("apparent"), Description("the text color"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color TextColor
		{
			get
			{
				return _textColor;
			}

			set
			{
				_textColor = value;
			}
		}

		/// <summary>
		/// 返回或设置ListItem的文本字体.
		/// </summary>
		[Browsable(true), Category("apparent"), Description("the text font"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font TextFont
		{
			get
			{
				return _textFont;
			}

			set
			{
				_textFont = value;
			}
		}

		/// <summary>
		/// 返回或设置此 control的Tag.
		/// </summary>
		[Browsable(false)]
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		/// <summary>
		/// ListItem 类的构造函数.
		/// </summary>
		public ListItem()
		{
			// Every constructor leaves the image null. Only the overloads that take imageIndex
			// change it from -1.
			_image = null;
		}

		/// <summary>
		/// ListItem 类的重载函数.
		/// </summary>
		/// <param name="text">文本.</param>
		public ListItem(string text)
		{
			_text = text;
			_image = null;
		}

		/// <summary>
		/// ListItem 类的重载函数.
		/// </summary>
		/// <param name="text">文本.</param>
		/// <param name="imageIndex">iamge index.</param>
		public ListItem(string text, int imageIndex)
		{
			_text = text;
			_imageIndex = imageIndex;
			_image = null;
		}

		/// <summary>
		/// ListItem 类的重载函数.
		/// </summary>
		/// <param name="text">文本.</param>
		/// <param name="imageIndex">iamge index.</param>
		/// <param name="textColor">文本颜色.</param>
		public ListItem(string text, int imageIndex, Color textColor)
		{
			_text = text;
			_imageIndex = imageIndex;
			_image = null;
			_textColor = textColor; 
		}

		/// <summary>
		/// ListItem 类的重载函数.
		/// </summary>
		/// <param name="text">文本.</param>
		/// <param name="imageIndex">iamge index.</param>
		/// <param name="textColor">文本颜色.</param>
		/// <param name="textFont">文本字体.</param>
		public ListItem(string text, int imageIndex, Color textColor, Font textFont)
		{
			_text = text;
			_imageIndex = imageIndex;
			_image = null;
			_textColor = textColor;
			_textFont = textFont;
		}

		/// <summary>
		/// 以string的类型返回此 control.
		/// </summary>
		/// <returns>返回此 control的text.</returns>
		public override string ToString()
		{
			// When the text is null, the base ToString result is returned; an empty string is
			// returned as it is.
			if (_text == null)
			{
				return base.ToString();
			}
			else
			{
				return _text;
			}
		}

		private object _tag;

		private Image _image;
	}
}
