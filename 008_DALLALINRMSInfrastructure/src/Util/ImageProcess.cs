/*
 * Loads an image from a stream, an Image or a file and keeps its encoded bytes in a memory stream.
 * It renders a new picture from those bytes onto a canvas of a chosen size, with optional
 * cropping, a background fill and a text or image watermark, and writes the result to disk. Init
 * stores the bytes, records the size and disposes the source. SetNewSize, SetDefaultSize or Cut
 * then reload a working image and set the target size, the destination rectangle
 * (_positionStart/_positionEnd) and the source rectangle (_cutStart/_cutEnd). Save draws with
 * these fields and disposes the working image, so one of those three methods must run before each
 * Save.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Infrastructure.Util
{
    /// <summary>
    /// 图片类
    /// </summary>
    public class ImageProcess : IDisposable
    {
        // 全部图片数据
        MemoryStream _imageStream;
        // 图片数据
        Image _image;
        // 图片格式
        ImageFormat _imageFormat;
        // 原始图片大小
        Size _oldSize;
        // 目标图片大小
        Size _targetSize;
        // 起始位置
        Point _positionStart;
        // 图片大小
        Point _positionEnd;
        /// <summary>
        /// Source rectangle for Save: _cutStart is its top-left corner, and _cutEnd holds its width
        /// and height rather than an end point, since Cut sets it to endX - startX; _positionEnd is
        /// likewise used by Save as the destination width and height. Init covers the whole source.
        /// </summary>
        Point _cutStart;
        Point _cutEnd;
        /// <summary>
        /// Canvas and its Graphics, created anew by Cut and Save and disposed by their using blocks
        /// at the end of each call.
        /// </summary>
        Bitmap _bitmap;
        Graphics _graphics;
        string _waterFile;
        /// <summary>
        /// 0 means no watermark, 1 text and 2 image; it is set by whichever of WaterText or
        /// WaterFile last received a non-empty value, and nothing resets it to 0.
        /// </summary>
        int _isWater;

        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackgroundColor { get; set; }
        /// <summary>
        /// 设置背景色
        /// </summary>
        /// <param name="colorStr"></param>
        public void SetBackgroundColor(string colorStr)
        {
            // Blank input leaves the current colour as it is; the constructors start it at white.
            if (string.IsNullOrWhiteSpace(colorStr)) return;
            this.BackgroundColor = this.ConvertColorFromString(colorStr);
        }


        /// <summary>
        /// Corner where Save puts the watermark; both MarkText and MarkImage switch on it.
        /// </summary>
        public enum WaterPoint
        {
            TOP_LEFT, TOP_RIGHT, BOTTOM_RIGHT, BOTTOM_LEFT
        }
        WaterPoint _waterPoint = WaterPoint.BOTTOM_RIGHT;
        /// <summary>
        /// 图字内容点
        /// </summary>
        public WaterPoint WaterPosition { get { return _waterPoint; } set { _waterPoint = value; } }
        string _waterText = "示例水印";
        /// <summary>
        /// 文字水印
        /// </summary>
        public string WaterText { get { return _waterText; } 
            // Null or empty is ignored, leaving both the text and the mode unchanged, so once set
            // the watermark cannot be switched off through this property.
            set { if (!string.IsNullOrEmpty(value)) { _isWater = 1; _waterText = value; } } }
        /// <summary>
        /// Font family name passed to the Font constructor in MarkText.
        /// </summary>
        string _waterFont = "宋体";
        /// <summary>
        /// 文字水印字体
        /// </summary>
        public string WaterFont { get { return _waterFont; } set { _waterFont = value; } }
        int _waterAlpha = 255;
        /// <summary>
        /// 文字水印透明度
        /// </summary>
        public int WaterAlpha { get { return _waterAlpha; } set { _waterAlpha = value; } }
        /// <summary>
        /// Default text colour; SetTextForeColor replaces it.
        /// </summary>
        Color _textForeColor = Color.White;
        /// <summary>
        /// 设置文字水印前景色
        /// </summary>
        /// <param name="colorStr"></param>
        public void SetTextForeColor(string colorStr)
        {
            if (string.IsNullOrWhiteSpace(colorStr)) return;
            _textForeColor = this.ConvertColorFromString(colorStr);
        }
        /// <summary>
        /// Shadow colour; while it stays transparent, only the foreground text is visible.
        /// </summary>
        Color _textBackgroundColor = Color.Transparent;
        /// <summary>
        /// 设置文字水印背景色
        /// </summary>
        /// <param name="colorStr"></param>
        public void SetTextBackgroundColor(string colorStr)
        {
            if (string.IsNullOrWhiteSpace(colorStr)) return;
            _textBackgroundColor = this.ConvertColorFromString(colorStr);
        }

        /// <summary>
        /// 图像水印
        /// </summary>
        public string WaterFile { get { return _waterFile; } set { if (!string.IsNullOrEmpty(value)) { _isWater = 2; _waterFile = value; } } }

        /// <summary>
        /// 获取新文件名
        /// </summary>
        /// <returns></returns>
        string GetNewFileName()
        {
            // Builds the name from the 32 upper-case hex digits of a new GUID plus ".jpg". The
            // extension stays the same even when Save falls back to the source format.
            return (Guid.NewGuid().ToString().ToUpper().Replace("-", string.Empty)) + ".jpg";
        }
        /// <summary>
        /// 添加文本水印
        /// </summary>
        /// <param name="g">图像对象</param>
        void MarkText(Graphics g)
        {
            // Tries bold sizes from 16 down to 4 points and keeps the first whose measured width
            // is below the target width. If none fits, the loop ends at 4 points anyway, so crFont
            // is never null after it.
            int[] sizes = new int[] { 16, 14, 12, 10, 8, 6, 4 };
            Font crFont = null;
            SizeF crSize = new SizeF();
            // 字体
            for (int i = 0; i < 7; i++)
            {
                crFont = new Font(_waterFont, sizes[i], FontStyle.Bold);
                crSize = g.MeasureString(_waterText, crFont);
                // Both widths are truncated to ushort before comparing. For example, 120.7 against
                // a target of 120 compares 120 with 120, which does not break, so the next smaller
                // size is tried.
                if ((ushort)crSize.Width < (ushort)_targetSize.Width)
                    break;
            }
            // xpos is the centre of the text, because the centred StringFormat below aligns on x,
            // so half the text width keeps it 1% in from the edge. Example: a target 800 wide with
            // text 200 wide at top-right gives x = 792 - 100 = 692, spanning 592 to 792.
            float xpos = 0;
            float ypos = 0;
            switch (_waterPoint)
            {
                case WaterPoint.TOP_LEFT:
                    xpos = _targetSize.Width * .01f + crSize.Width / 2;
                    ypos = _targetSize.Height * .01f;
                    break;
                case WaterPoint.TOP_RIGHT:
                    xpos = _targetSize.Width * .99f - crSize.Width / 2;
                    ypos = _targetSize.Height * .01f;
                    break;
                case WaterPoint.BOTTOM_RIGHT:
                    xpos = _targetSize.Width * .99f - crSize.Width / 2;
                    // ypos is the top of the text, so subtracting the full measured height puts
                    // its bottom at 99% of the target height.
                    ypos = _targetSize.Height * .99f - crSize.Height;
                    break;
                case WaterPoint.BOTTOM_LEFT:
                    xpos = _targetSize.Width * .01f + crSize.Width / 2;
                    ypos = _targetSize.Height * .99f - crSize.Height;
                    break;
            }
            StringFormat StrFormat = new StringFormat();
            StrFormat.Alignment = StringAlignment.Center;//置中 
            // 阴影
            SolidBrush semiTransBrush2 = new SolidBrush(_textBackgroundColor);
            // Draws the text in the background colour one pixel right and down, then in the
            // foreground colour at the exact spot, which gives a drop shadow.
            g.DrawString(_waterText, crFont, semiTransBrush2,
                                            xpos + 1, ypos + 1, StrFormat);
            // 文字
            SolidBrush semiTransBrush = new SolidBrush(_textForeColor);
            g.DrawString(_waterText, crFont, semiTransBrush,
                                            xpos, ypos, StrFormat);
            semiTransBrush2.Dispose();
            semiTransBrush.Dispose();
        }
        /// <summary>
        /// 添加图片水印
        /// </summary>
        /// <param name="g">图像对象</param>
        bool MarkImage(Graphics g)
        {
            Image img = null;
            try
            {
                // A path that is unset or cannot be loaded returns false; Save treats that as the
                // cue to draw the text watermark instead.
                img = Image.FromFile(_waterFile);
            }
            catch (Exception)
            {
                return false;
            };
            int width = _targetSize.Width;
            int height = _targetSize.Height;

            ImageAttributes imageAttributes = new ImageAttributes();
            ColorMap colorMap = new ColorMap();
            // Remaps fully transparent white pixels of the watermark to fully transparent black.
            colorMap.OldColor = Color.FromArgb(0, 255, 255, 255);
            colorMap.NewColor = Color.FromArgb(0, 0, 0, 0);
            ColorMap[] remapTable;
            remapTable = new ColorMap[] { colorMap };
            imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
            // Identity matrix except the alpha row, which multiplies each pixel's alpha by 0.3, so
            // an opaque watermark is drawn at 30% opacity.
            float[][] colorMatrixElements1 = {
                        new float[] {1.0f,  0.0f,  0.0f,  0.0f, 0.0f},
                        new float[] {0.0f,  1.0f,  0.0f,  0.0f, 0.0f},
                        new float[] {0.0f,  0.0f,  1.0f,  0.0f, 0.0f},
                        new float[] {0.0f,  0.0f,  0.0f, 0.3f, 0.0f},
                        new float[] {0.0f,  0.0f,  0.0f,  0.0f, 1.0f}
                    };
            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements1);
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            int xpos = 0;
            int ypos = 0;
            int newWidth = 0;
            int newHeight = 0;
            // Caps the watermark at a quarter of the target along the limiting side, and keeps its
            // own size when both target sides exceed four times its sides. Side/4 is integer
            // division before conversion. Example: target 800x600 and mark 400x100: 800 < 1600 and
            // 600 > 400, so rat = 200/400 = 0.5, giving 200x50. Equal sides fall to the last two
            // branches.
            double rat = 1;
            if (width > img.Width * 4 && height > img.Height * 4)
            { rat = 1; }
            else if (width > img.Width * 4 && height < img.Height * 4)
            { rat = Convert.ToDouble(height / 4) / Convert.ToDouble(img.Height); }
            else if (width < img.Width * 4 && height > img.Height * 4)
            { rat = Convert.ToDouble(width / 4) / Convert.ToDouble(img.Width); }
            else if (width * img.Height > height * img.Width)
            { rat = Convert.ToDouble(height / 4) / Convert.ToDouble(img.Height); }
            else
            { rat = Convert.ToDouble(width / 4) / Convert.ToDouble(img.Width); }
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even one.
            newWidth = Convert.ToInt32(img.Width * rat);
            newHeight = Convert.ToInt32(img.Height * rat);

            // Places the scaled mark 10 pixels in from the chosen corner. For example,
            // bottom-right on 800x600 with a 200x50 mark gives x 590 and y 540.
            switch (_waterPoint)
            {
                case WaterPoint.TOP_LEFT:
                    xpos = 10;
                    ypos = 10;
                    break;
                case WaterPoint.TOP_RIGHT:
                    xpos = width - newWidth - 10;
                    ypos = 10;
                    break;
                case WaterPoint.BOTTOM_RIGHT:
                    xpos = width - newWidth - 10;
                    ypos = height - newHeight - 10;
                    break;
                case WaterPoint.BOTTOM_LEFT:
                    xpos = 10;
                    ypos = height - newHeight - 10;
                    break;
            }

            g.DrawImage(img, new Rectangle(xpos, ypos, newWidth, newHeight),
                                        0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
            img.Dispose();
            imageAttributes.Dispose();
            return true;
        }
        /// <summary>
        /// 字符串转颜色
        /// </summary>
        /// <param name="colorStr"></param>
        /// <returns></returns>
        Color ConvertColorFromString(string colorStr)
        {
            // Accepts an optional leading '#' and then 3 or 6 hex digits, with each of 3 digits
            // doubled, so "f80" gives 255, 136, 0. Any other length returns opaque white. Non-hex
            // characters make Convert.ToInt32 throw a FormatException.
            Color color = Color.White;
            string colorString = colorStr;
            if (colorString.IndexOf("#") == 0) colorString = colorString.Substring(1);
            if (colorString.Length == 3)
            {
                int colorR1 = Convert.ToInt32(new string(colorString[0], 2), 16);
                int colorG1 = Convert.ToInt32(new string(colorString[1], 2), 16);
                int colorB1 = Convert.ToInt32(new string(colorString[2], 2), 16);
                color = Color.FromArgb(colorR1, colorG1, colorB1);
            }
            if (colorString.Length == 6)
            {
                int colorR2 = Convert.ToInt32(colorString.Substring(0, 2), 16);
                int colorG2 = Convert.ToInt32(colorString.Substring(2, 2), 16);
                int colorB2 = Convert.ToInt32(colorString.Substring(4, 2), 16);
                color = Color.FromArgb(colorR2, colorG2, colorB2);
            }
            return color;
        }


        /// <summary>
        /// The stream is read here and its image is re-encoded and disposed by Init; the caller's
        /// stream itself is left open.
        /// </summary>
        public ImageProcess(Stream fileStream)
        {
            BackgroundColor = Color.White;
            _image = Image.FromStream(fileStream);
            Init();
        }
        /// <summary>
        /// Init disposes the passed Image, so the caller must not use it afterwards.
        /// </summary>
        public ImageProcess(Image img)
        {
            BackgroundColor = Color.White;
            _image = img;
            Init();
        }
        /// <summary>
        /// Image.FromFile keeps the file locked until the image is disposed, which Init does before
        /// the constructor returns.
        /// </summary>
        public ImageProcess(string fileName)
        {
            this.BackgroundColor = Color.White;
            _image = Image.FromFile(fileName);
            Init();
        }
        void Init()
        {
            _imageStream = new MemoryStream();
            // An in-memory bitmap has no encoder of its own, so it is stored as PNG, while other
            // formats are kept as they are. _imageFormat is also the format Save falls back to
            // when no JPEG encoder is found.
            ImageFormat sourceFormat = _image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : _image.RawFormat;
            _image.Save(_imageStream, sourceFormat);
            _imageFormat = sourceFormat;
            this._oldSize.Width = _image.Width;
            this._oldSize.Height = _image.Height;
            this._targetSize.Width = this._oldSize.Width;
            this._targetSize.Height = this._oldSize.Height;
            this._cutEnd.X = this._oldSize.Width;
            this._cutEnd.Y = this._oldSize.Height;
            // The source is released here; every later use reloads it from _imageStream.
            _image.Dispose();
        }

        /// <summary>
        /// 设置新大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetNewSize(int width, int height)
        {
            this.SetNewSize(width, height, false);
        }
        /// <summary>
        /// 设置新大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="isZoomInIsNeed"></param>
        public void SetNewSize(int width, int height, bool isZoomInIsNeed)
        {
            // p is the smaller scale factor, the one that fits the whole source inside width x
            // height.
            float wp = (float)width / _oldSize.Width;
            float hp = (float)height / _oldSize.Height;
            float p = Math.Min(wp, hp);
            this._targetSize.Width = width;
            this._targetSize.Height = height;
            // Shrinks when either side is too large. A landscape source is scaled by p and
            // centred: in the example, 400x200 drawn at Y 100. A portrait source
            // fills the height and is centred horizontally.
            if (this._oldSize.Width > width || this._oldSize.Height > height)
            {
                if (this._oldSize.Width > this._oldSize.Height)
                {
                    this._positionEnd.X = (int)(this._oldSize.Width * p);
                    this._positionEnd.Y = (int)(this._oldSize.Height * p);
                    this._positionStart.X = (int)(width / 2f - this._positionEnd.X / 2f);
                    this._positionStart.Y = (int)(height / 2f - this._positionEnd.Y / 2f);
                }
                else
                {
                    // Portrait example: 300x600 into 400x400 gives p ≈ 0.667, a 200x400 image at X
                    // 100. _positionStart.Y is not assigned here, so it keeps its earlier value
                    // (zero on a fresh object).
                    this._positionEnd.X = (int)(this._oldSize.Width * p);
                    this._positionEnd.Y = height;
                    this._positionStart.X = (int)(width / 2f - this._positionEnd.X / 2f);
                }
            }
            else if (isZoomInIsNeed)
            {
                // The source fits and enlargement was requested: it is drawn from the top-left
                // corner with its longer side filling the target. For example, 200x100 into
                // 400x400 gives p = 2 and a 400x200 image at 0,0, with the rest as background.
                this._positionStart.X = 0;
                this._positionStart.Y = 0;
                if (this._oldSize.Width > this._oldSize.Height)
                {
                    this._positionEnd.X = width;
                    this._positionEnd.Y = (int)(this._oldSize.Height * p);
                }
                else
                {
                    this._positionEnd.X = (int)(this._oldSize.Width * p);
                    this._positionEnd.Y = height;
                }
            }
            else
            {
                // The source fits and no enlargement is wanted: it is drawn at its own size and
                // centred. For example, 200x100 in 400x400 starts at 100,150.
                this._positionStart.X = (int)(width / 2f - this._oldSize.Width / 2f);
                this._positionStart.Y = (int)(height / 2f - this._oldSize.Height / 2f);
                this._positionEnd.X = this._oldSize.Width;
                this._positionEnd.Y = this._oldSize.Height;
            }
            // Reloads a working image from the stored bytes, because Init disposed the original
            // and Save disposes each reload.
            this._image = Image.FromStream(_imageStream);
        }
        /// <summary>
        /// 恢复默认大小，同时返回默认大小
        /// </summary>
        /// <returns></returns>
        public Size SetDefaultSize()
        {
            // Resets the target, destination and crop to the whole source at 1:1.
            this._targetSize.Width = this._oldSize.Width;
            this._targetSize.Height = this._oldSize.Height;
            this._positionStart.X = 0;
            this._positionStart.Y = 0;
            this._positionEnd.X = this._oldSize.Width;
            this._positionEnd.Y = this._oldSize.Height;
            this._cutStart.X = 0;
            this._cutStart.Y = 0;
            this._cutEnd.X = this._oldSize.Width;
            this._cutEnd.Y = this._oldSize.Height;
            this._image = Image.FromStream(_imageStream);
            return new Size(this._oldSize.Width, this._oldSize.Height);
        }
        /// <summary>
        /// 裁图
        /// </summary>
        /// <param name="rate">大小比例</param>
        /// <param name="startX">起始x</param>
        /// <param name="startY">起始y</param>
        /// <param name="endX">结束x</param>
        /// <param name="endY">结束y</param>
        public void Cut(float rate, int startX, int startY, int endX, int endY)
        {
            // First redraws the whole source scaled by rate and keeps that as the working image,
            // so the crop coordinates refer to the scaled image. Example: 1000x800 at rate 0.5
            // becomes 500x400, and a crop from 50,40 to 250,240 then gives a 200x200 output.
            this._targetSize.Width = (int)(this._oldSize.Width * rate);
            this._targetSize.Height = (int)(this._oldSize.Height * rate);
            // 创造画布 
            using (this._bitmap = new Bitmap(this._targetSize.Width, this._targetSize.Height))
            {
                using (this._graphics = Graphics.FromImage(this._bitmap))
                {
                    this._graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    this._graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    this._graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    this._graphics.DrawImage(Image.FromStream(_imageStream), new Rectangle(0, 0, this._targetSize.Width, this._targetSize.Height), new Rectangle(0, 0, this._oldSize.Width, this._oldSize.Height), GraphicsUnit.Pixel);
                }
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Round-trips the canvas through a BMP stream into a new Bitmap, so the
                    // working image does not depend on the canvas or the stream, both of which are
                    // disposed when these blocks end.
                    this._bitmap.Save(memoryStream, ImageFormat.Bmp);
                    using (Image streamImage = Image.FromStream(memoryStream))
                    {
                        this._image = new Bitmap(streamImage);
                    }
                }
            }
            // The crop size becomes the target, the source size and the destination size, so Save
            // copies it 1:1. _positionStart is not reset here.
            this._cutStart.X = startX;
            this._cutStart.Y = startY;
            this._cutEnd.X = endX - startX;
            this._cutEnd.Y = endY - startY;
            this._targetSize.Width = endX - startX;
            this._targetSize.Height = endY - startY;
            this._positionEnd.X = this._targetSize.Width;
            this._positionEnd.Y = this._targetSize.Height;

        }
        /// <summary>
        /// 保存到目录
        /// </summary>
        public string Save(string absolutePath)
        {
            // Saves under a new GUID file name inside the given folder.
            return Save(absolutePath, false);
        }
        /// <summary>
        /// 保存到目录
        /// </summary>
        /// <param name="absolutePath">保存路径 最后无'\'</param>
        /// <param name="cover">是否覆盖 如果 覆盖 absolutePath为完整路径</param>
        public string Save(string absolutePath, bool cover)
        {
            string imgName = string.Empty;
            string fileDocFull = string.Empty;
            // The canvas takes the target size and is cleared to BackgroundColor, which fills any
            // area the image does not cover, such as the bands left by centring.
            using (this._bitmap = new Bitmap(this._targetSize.Width, this._targetSize.Height))
            {
                using (this._graphics = Graphics.FromImage(this._bitmap))
                {
                    this._graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    this._graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    this._graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    this._graphics.Clear(this.BackgroundColor);
                    // Scales the source rectangle (_cutStart with _cutEnd as size) into the
                    // destination rectangle (_positionStart with _positionEnd as size).
                    this._graphics.DrawImage(this._image, new Rectangle(this._positionStart.X, this._positionStart.Y, this._positionEnd.X, this._positionEnd.Y), new Rectangle(this._cutStart.X, this._cutStart.Y, this._cutEnd.X, this._cutEnd.Y), GraphicsUnit.Pixel);
                    if (this._isWater != 0)
                    {
                        // The image watermark is tried whenever any watermark is enabled. Text is
                        // drawn only when that attempt fails and WaterText was the last setter
                        // used, so a loadable WaterFile takes precedence.
                        if (this.MarkImage(this._graphics) == false && this._isWater == 1)
                        {
                            MarkText(this._graphics);
                        }
                    }
                }
                // The working image is disposed after every save, so a further Save needs
                // SetNewSize, SetDefaultSize or Cut first.
                this._image.Dispose();
                EncoderParameters encoderParams = new EncoderParameters();
                // Quality 100 applies only when the JPEG encoder is used; the fallback save passes
                // no parameters.
                long[] qualityParam = { 100 };
                var qualityEncoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qualityParam);
                encoderParams.Param[0] = qualityEncoderParameter;
                // Finds the JPEG encoder by its description; the result is null if none is
                // installed.
                ImageCodecInfo encoderInfo = ImageCodecInfo.GetImageEncoders().FirstOrDefault(o => o.FormatDescription.Equals("JPEG"));
                if (cover)
                {
                    // With cover, absolutePath is a full file path. The existing file is deleted
                    // (File.Delete ignores a missing file) and the output is written under the
                    // same name, whatever its extension.
                    File.Delete(absolutePath);
                    fileDocFull = absolutePath;
                    imgName = Path.GetFileName(fileDocFull);
                }
                else
                {
                    imgName = GetNewFileName();
                    // Otherwise absolutePath is a folder, created if it does not exist.
                    Directory.CreateDirectory(absolutePath);
                    fileDocFull = Path.Combine(absolutePath, imgName);
                }
                if (encoderInfo != null)
                {
                    this._bitmap.Save(fileDocFull, encoderInfo, encoderParams);
                }
                else
                {
                    // Falls back to the source format, which is PNG for in-memory bitmaps.
                    this._bitmap.Save(fileDocFull, this._imageFormat);
                }
            }
            // Returns only the file name, not the full path.
            return imgName;
        }

        public void Dispose()
        {
            // Once the stream is disposed, no layout method can reload the image.
            if (this._imageStream != null)
                this._imageStream.Dispose();
            if (this._bitmap != null)
                this._bitmap.Dispose();
        }
    }
}
