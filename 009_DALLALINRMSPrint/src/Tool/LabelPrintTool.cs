/*
 * Renders a label ticket to a monochrome-printer job. GetPrintData fills each row's Data from a
 * data object's properties, then turns the ticket rows into LabelPrintRowData, dropping rows that
 * have nothing to print. GetSkBitmap draws those rows (text, barcodes, QR codes, image files,
 * base64 images) onto a white canvas sized by SetPaperType or SetPaperWidth, optionally rotated
 * 180 degrees and shifted by the printer offsets. PrintDataToByte wraps that image in
 * SIZE/CLS/BITMAP/PRINT command text, and PrintDataToBitmap returns it as a System.Drawing bitmap,
 * so a paper size should be set before either is called.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print.PrintModel;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Print.Tool;

public class LabelPrintTool : BaseTool
{
	public int BitmapHeight => bitmapHeight;
	public int BitmapWidth => bitmapWidth;

	/// <summary>
	/// Paper size in millimetres as last set by SetPaperType; used for the SIZE command.
	/// </summary>
	int paperWidth = 0;
	int paperHeight = 0;
	/// <summary>
	/// 打印分辨率
	/// </summary>
	int dpi = 203;

	PrinterPaperType _printerPaperType = PrinterPaperType.Paper40x30;
	/// <summary>
	/// Bitmap size in pixels, computed as millimetres / 25.4 * dpi and truncated.
	/// </summary>
	int bitmapWidth = (int)(30 * 203 / 25.4f);
	int bitmapHeight = (int)(40 * 203 / 25.4f);

	/// <summary>
	/// 设置纸张型号
	/// </summary>
	/// <param name="paperType"></param>
	public override void SetPaperType(PrinterPaperType paperType)
	{
		//根据纸张型号确定宽度和高度
		int w = 40;
		int h = 30;
		_printerPaperType = paperType;
		switch (paperType)
		{
			case PrinterPaperType.Paper40x30:
				//宽40 高30
				w = 40;
				h = 30;
				break;
			case PrinterPaperType.Paper30x40:
				//宽30 高40
				w = 30;
				h = 40;
				break;
			case PrinterPaperType.Paper60x40:
				//宽60 高40
				w = 60;
				h = 40;
				break;
			case PrinterPaperType.Paper40x60:
				//宽40 高60
				w = 40;
				h = 60;
				break;
			case PrinterPaperType.Paper70x50:
				//宽70 高50
				w = 70;
				h = 50;
				break;
			case PrinterPaperType.Paper50x70:
				//宽50 高70
				w = 50;
				h = 70;
				break;
			// Custom paper takes its size from BaseTicket, or 0 when there is none, which the
			// checks below replace.
			case PrinterPaperType.CustomPaper:
				//自定义
				w = BaseTicket?.PaperWidth ?? 0;
				h = BaseTicket?.PaperHeight ?? 0;
				break;
		}
		//如果小于10则设置为默认值
		if (w < 10)
		{
			// Any width under 10 mm falls back to 40, and any height under 10 mm to 30. Enum
			// values not listed keep the 40x30 defaults.
			w = 40;
		}
		if (h < 10)
		{
			h = 30;
		}
		paperWidth = w;
		paperHeight = h;
		// For example, 40 x 30 mm at 203 dpi gives 319 x 239 pixels (319.68 and 239.76 truncated).
		bitmapHeight = (int)(h / 25.4f * dpi);
		bitmapWidth = (int)(w / 25.4f * dpi);
	}

	/// <summary>
	/// 设置纸张宽度和高度
	/// </summary>
	/// <param name="width"></param>
	/// <param name="height"></param>
	public void SetPaperWidth(int width, int height)
	{
		// Only the pixel size changes here; paperWidth and paperHeight keep the values from the
		// last SetPaperType.
		bitmapHeight = (int)(height / 25.4f * dpi);
		bitmapWidth = (int)(width / 25.4f * dpi);
	}

	public override BasePrintData GetPrintData<T>(T ticketData, object data)
	{
		// ticketData is expected to be a LabelTicket; its Rows are read below.
		var ticket = ticketData as LabelTicket;

		var printData = new LabelPrintData();
		if (data != null)
		{
			// Binding runs first and writes into the ticket rows themselves, so the emptiness
			// checks in GetRowData see the bound values.
			var propertyInfoList = GetPropertyInfos(data.GetType());
			foreach (var row in ticket.Rows)
			{
				SetRowData(row, data, propertyInfoList);
			}
		}

		// Rows for which GetRowData returns null are left out of the print data.
		var rows = new List<LabelPrintRowData>();
		foreach (var row in ticket.Rows)
		{
			var rowData = GetRowData(row);
			if (rowData != null)
			{
				rows.Add(rowData);
			}
		}
		printData.PrintRows = rows;
		return printData;
	}

	private static LabelPrintRowData? GetRowData(LabelTicketRow row)
	{
		// Text, barcode, QR and base64 rows with empty Data, and image rows with an empty ImgUrl,
		// yield null and are skipped.
		switch (row.RowType)
		{
			case LabelTicketRowType.Value://姓名、电话、身份证等取数行
			case LabelTicketRowType.TitleValue:
			case LabelTicketRowType.FiedTitleValue:
				if (string.IsNullOrEmpty(row.Data))
				{
					return null;
				}
				break;
			case LabelTicketRowType.QRCode://二维码
			case LabelTicketRowType.BarCode://条形码
				if (string.IsNullOrEmpty(row.Data))
				{
					return null;
				}
				break;
			case LabelTicketRowType.Image://图片
				if (string.IsNullOrEmpty(row.ImgUrl))
				{
					return null;
				}
				break;
			case LabelTicketRowType.Base64Image://图片
				if (string.IsNullOrEmpty(row.Data))
				{
					return null;
				}
				break;
			default:
				break;
		}

		var showText = "";
		row.Pres ??= new();
		foreach (var pre in row.Pres)
		{
			// 使用IsVisible而不是IsVisibleSmallTitle
			if (pre.IsVisible != 1)
			{
				if (pre.Type == 0)
				{
					// 固定文本 - 无论IsVisibleSmallTitle是什么，都添加
					showText += pre.Title;
				}
				else if (pre.Type == 1)
				{
					// 数据文本 - 无论IsVisibleSmallTitle是什么，都添加
					showText += pre.Data;
				}
				else if (pre.Type == 2)
				{
					showText += pre.Data;
				}
			}
		}
		// The printed text is chosen here: IsVisibleTitle 0 puts Title before Data (for example
		// "Qty:" and "3" give "Qty:3"), and any other value prints Data alone.
		if (row.IsVisibleTitle == 0)
		{
			showText = row.Title + row.Data;
		}
		else
		{
			showText = row.Data;
		}
		return new LabelPrintRowData
		{
			Align = row.Style.Align,
			FontColor = row.Style.FontColor,
			FontSize = row.Style.FontSize,
			IsBold = row.Style.IsBold,
			IsReverseColor = row.Style.IsReverseColor,
			ImgUrl = row.ImgUrl,
			Title = row.Title,
			X = row.X,
			Y = row.Y,
			Height = row.Height,
			Width = row.Width,
			IsImage = row.RowType == LabelTicketRowType.Image,
			IsBarcode = row.RowType == LabelTicketRowType.BarCode,
			IsQrcode = row.RowType == LabelTicketRowType.QRCode,
			IsBase64Image = row.RowType == LabelTicketRowType.Base64Image,
			PrintLocation = row.PrintLocation,
			ExceedWidth = row.ExceedWidth,
			Data = row.Data,
			PrintText = showText
		};
	}

	private static LabelTicketRow SetRowData(LabelTicketRow row, object data, List<PropertyInfo> propertyInfos)

	{
		// Image rows take no bound data; they print from ImgUrl.
		if (row.RowType != LabelTicketRowType.Image)
		{
			foreach (var pre in row.Pres)
			{
				if (!string.IsNullOrWhiteSpace(pre.DataName))
				{
					//文本类型才需要赋值
					if (pre.Type == 1)
					{
						// Only prefix entries of type 1 that have a DataName take a property
						// value.
						pre.Data = GetPropertyData(propertyInfos, pre.DataName, data);
					}
				}
			}
			if (!string.IsNullOrWhiteSpace(row.DataNameList))
			{
				// Values for the comma-separated names are joined with no separator, so "A,B" with
				// values "x" and "y" gives "xy", and this replaces any Data the row had.
				var names = row.DataNameList.Split(",").ToList();
				var value = "";
				foreach (var name in names)
				{
					var d = GetPropertyData(propertyInfos, name, data);
					value += d;
				}
				row.Data = value;
			}
		}

		return row;
	}

	public async Task<SKBitmap> GetSkBitmap(List<LabelPrintRowData> printRowDatas)
	{
		// A printer offset shrinks the drawing area. The result is copied back onto a full-size
		// bitmap at the end.
		int offsetX = PrinterInfo?.OffsetX ?? 0;
		int offsetY = PrinterInfo?.OffsetY ?? 0;
		var w = bitmapWidth;
		var h = bitmapHeight;
		// The rows are drawn on a canvas the paper size less the offset; the fields keep the
		// paper size.
		var drawW = w - offsetX;
		var drawH = h - offsetY;

		var b = new SKBitmap(drawW, drawH);
		using var canvas = new SKCanvas(b);

		// 翻转打印：旋转180度
		if (PrinterInfo?.IsReversePrint == 1)
		{
			// 移动到图片中心
			float centerX = b.Width / 2f;
			float centerY = b.Height / 2f;

			// Rotating 180 degrees about the centre keeps the content inside the canvas while
			// turning it upside down.
			canvas.Translate(centerX, centerY);

			// 旋转180度
			canvas.RotateDegrees(180f);

			// 移回原来的位置
			canvas.Translate(-centerX, -centerY);
		}

		using var paint = new SKPaint();
		// The Src blend mode overwrites every pixel with white instead of blending, so the canvas
		// starts with a known background.
		canvas.DrawColor(SKColors.White, SKBlendMode.Src);
		foreach (var item in printRowDatas)
		{
			var rowX = item.X;
			var rowY = item.Y;
			var rowWidth = item.Width;
			// A row that runs past the right edge is cut to the space left, but only when more
			// than 10 pixels remain. With drawW 319 and X 300, a width of 50 becomes 19; at X 312
			// it stays 50.
			if (rowWidth + rowX > drawW && drawW - rowX > 10)
			{
				rowWidth = drawW - rowX;
			}
			var rowHeight = item.Height;
			if (item.IsBarcode)
			{
				if (!string.IsNullOrWhiteSpace(item.Data))
				{
					var bmp = GetBarcodeBitmap(item.Data, rowWidth, rowHeight);
					canvas.DrawBitmap(bmp, rowX, rowY);
				}
			}
			else if (item.IsQrcode)
			{
				if (!string.IsNullOrWhiteSpace(item.Data))
				{
					// A QR code is sized from the row height alone.
					var bmp = GetQrCodeBitmap(item.Data, rowHeight);
					canvas.DrawBitmap(bmp, rowX, rowY);
				}
			}
			else
			{
				if (item.IsBase64Image && item.Data?.Length > 10)
				{
					var base64 = item.Data;
					if (base64.Contains("base64,"))
					{
						// Strips a data-URI header so only the base64 payload is decoded.
						base64 = base64.Substring(base64.IndexOf("base64,") + "base64,".Length);
					}
					using var bmp = SKBitmap.Decode(Convert.FromBase64String(base64));
					canvas.DrawBitmap(bmp, rowX, rowY);
				}
				else if (item.IsImage)
				{
					var url = item.ImgUrl;
					//如果url是文件路径
					if (File.Exists(url))
					{
						try
						{
							var bmp = SKBitmap.Decode(url);
							if (bmp.Width > drawW)
							{
								// An image wider than the canvas is scaled to 20 pixels less than
								// the canvas width, keeping its aspect ratio. A 600x300 image on a
								// 319-pixel canvas becomes 299x149.
								var wx = drawW - 20;
								var hx = wx * bmp.Height / bmp.Width;
								bmp = bmp.Resize(new SKImageInfo(wx, hx), SKFilterQuality.High);
							}
							canvas.DrawBitmap(bmp, rowX, rowY);
							bmp.Dispose();
						}
						catch (Exception ex)
						{
							// A failing image is logged and that row is left blank; the remaining
							// rows still draw.
							LogUtil.WritePrintLog("图片模式打印自定义图片异常：" + ex, PrintLogEnum.Error);
						}
					}
				}
				else
				{
					DrawContent(canvas, paint, item, drawW);
				}
			}
		}
		if (offsetX > 0 || offsetY > 0)
		{
			// The drawn area is copied onto a white bitmap of the full paper size at the offset
			// position.
			var offsetBitmap = new SKBitmap(w, h);
			using var offsetCanvas = new SKCanvas(offsetBitmap);
			int x = offsetX;
			int y = offsetY;
			if (PrinterInfo?.IsReversePrint == 1)
			{
				// When printing is reversed, the rotated drawing is placed at the origin, so the
				// blank strip falls on the opposite edges.
				x = 0;
				y = 0;
			}
			offsetCanvas.DrawColor(SKColors.White, SKBlendMode.Src);
			offsetCanvas.DrawBitmap(b, x, y);
			return await Task.FromResult(offsetBitmap);
		}
		return await Task.FromResult(b);
	}

	private void DrawContent(SKCanvas canvas, SKPaint paint, LabelPrintRowData item, int canvasWidth)
	{
		var font = new SKFont();
		// Text uses the 黑体 family, bold when IsBold is 1, and red when FontColor is 2.
		font.Typeface = SKTypeface.FromFamilyName("黑体");
		font.Embolden = item.IsBold == 1;
		font.Size = item.FontSize;
		paint = new SKPaint(font);
		paint.IsAntialias = true;
		paint.Color = SKColors.Black;
		if (item.FontColor == 2)
		{
			paint.Color = SKColors.Red;
		}
		var text = item.PrintText;
		var itemWidth = paint.MeasureText(text);
		List<string> textList = new();
		float drawX = item.X;
		float drawY = item.Y;
		float width = item.Width;
		float height = item.Height;
		// 检查是否超出图片宽度
		if (width + drawX > canvasWidth && canvasWidth - drawX > 10)
		{
			width = canvasWidth - drawX;
		}
		if (itemWidth > width)
		{
			//超出行宽度计算是否换行
			if (item.ExceedWidth == 1)
			{
				//超出宽度自动尝试最小字体
				font.Size = 12;
				// With ExceedWidth 1, over-wide text is first retried at size 12 before it is
				// wrapped.
				paint = new SKPaint(font);
				paint.IsAntialias = true;
				paint.Color = SKColors.Black;
				if (item.FontColor == 2)
				{
					paint.Color = SKColors.Red;
				}
				itemWidth = paint.MeasureText(text);
			}

			//如果还是大于执行换行逻辑
			if (itemWidth > width)
			{
				var txt = text;
				var lineIndex = 0;
				// Wrapping yields at most 10 lines; text beyond that is dropped.
				var toatlLine = 10;
				var cw = (int)width;
				while (!string.IsNullOrEmpty(txt))
				{
					//最多拆分10行
					if (lineIndex >= toatlLine)
					{
						break;
					}
					var line = (int)paint.BreakText(txt, cw, out var m);
					// When no character fits, one is still taken so each pass shortens the text
					// and the loop ends.
					if (line == 0)
					{
						line = 1;
					}
					var t = txt.Substring(0, line);
					textList.Add(t);
					txt = txt.Substring(t.Length);
					lineIndex++;
				}
			}
		}
		else
		{
			textList.Add(text);
		}

		var rect = SKRect.Create(drawX, drawY, width, height);
		// 获取实际文本行高（包括上升部分）
		var metrics = font.Metrics;
		// Each baseline moves down by the font ascent, with 2 extra pixels between lines after the
		// first.
		float actualLineHeight = Math.Abs(metrics.Ascent); // 使用上升量作为行高
		float extraSpacing = 2; // 额外间距
		// 保存画布状态后设置裁剪区域
		canvas.Save();
		// Clipping to the row box hides wrapped lines or glyphs that fall outside it. The Save is
		// undone by Restore in the finally block.
		canvas.ClipRect(rect, antialias: false); // 关闭抗锯齿避免边缘泄漏
		try
		{
			// 反转颜色
			if (item.IsReverseColor == 1)
			{
				var color = SKColors.Black;
				if (item.FontColor == 2)
				{
					color = SKColors.Red;
				}
				var backgroundPaint = new SKPaint
				{
					Color = color,
					Style = SKPaintStyle.Fill,
					IsAntialias = true
				};
				// Reverse colour fills the box with the text colour and draws the text in white.
				canvas.DrawRect(drawX, drawY, width, height, backgroundPaint);
				paint.Color = SKColors.White;
			}

			// 绘制所有行（超出部分不可见）
			for (int i = 0; i < textList.Count; i++)
			{
				var t = textList[i];
				var blob = SKTextBlob.Create(t, font);
				if (blob == null)
				{
					break;
				}

				drawY += actualLineHeight; // 行高 = 上升量
				// 添加额外间距（第一行除外）
				if (i != 0)
				{
					drawY += extraSpacing;
				}

				// 调整X坐标位置
				if (i == textList.Count - 1)
				{
					// Alignment applies to the last line only; earlier lines start at the box's
					// left edge. With Align 1, a width of 200 and a 120-pixel line move X right by
					// 40.
					switch (item.Align)
					{
						case 0: break;
						case 1:
							var tw = paint.MeasureText(t);
							var x0 = (width - tw) / 2;
							drawX += x0;
							break;
						case 2:
							var tw1 = paint.MeasureText(t);
							drawX += width - tw1;
							break;
						default: break;
					}
					canvas.DrawText(blob, drawX, drawY, paint);
				}
				else
				{
					drawX = rect.Left;
					canvas.DrawText(blob, drawX, drawY, paint);
				}
			}
		}
		catch (Exception ex)
		{
			LogUtil.WritePrintLog("标签打印异常：" + ex, PrintLogEnum.Error);
		}
		finally
		{
			canvas.Restore();
		}
	}

	public override async Task<List<byte[]>> PrintDataToByte<T>(
	T data,
	int printMode,
	int bottom = 0)
	{
		var printData = data as LabelPrintData;
		var rows = printData.PrintRows;


		using var b = await GetSkBitmap(rows);
		using var printBitmap = ConvertSkBitmapToBitmap(b);

		var bytes = ConvertBitmapToLabelPrintData(printBitmap);
		StringBuilder labelBuilder = new StringBuilder();

		// Each bitmap row takes one bit per pixel, rounded up to whole bytes, so 319 pixels need
		// 40 bytes.
		int lenx = (printBitmap.Width + 7) / 8;
		int leny = printBitmap.Height;


		// The command header sets the paper size in mm, a 3 mm gap, clears the buffer and starts a
		// BITMAP at 0,0 with the byte width and row count.
		labelBuilder.AppendLine($"SIZE {paperWidth} mm,{paperHeight} mm");
		labelBuilder.AppendLine("GAP 3 mm,0 mm");
		labelBuilder.AppendLine("CLS");
		labelBuilder.AppendLine("DERECTION 0");
		labelBuilder.AppendLine("REFERENCE 0 mm,0 mm");
		labelBuilder.AppendLine("SET TEAR ON");
		// The header ends with a comma and no newline, because the raster bytes must follow it
		// directly.
		labelBuilder.Append($"BITMAP 0,0,{lenx},{leny},0,");
		// The order of the chunks is the order they are sent: header, raster, newline, PRINT 1,
		// newline.
		return new List<byte[]>()
		{
			Encoding.ASCII.GetBytes(labelBuilder.ToString()).ToArray(),
            bytes,
			Encoding.ASCII.GetBytes(Environment.NewLine),
			Encoding.ASCII.GetBytes("PRINT 1").ToArray(),
            Encoding.ASCII.GetBytes(Environment.NewLine)
		};
	}

	public override async Task<Bitmap> PrintDataToBitmap<T>(T data, int bottom = 0)
	{
		var printData = data as LabelPrintData;
		var rows = printData.PrintRows;
		var b = await GetSkBitmap(rows);
		var printBitmap = ConvertSkBitmapToBitmap(b);
		try
		{
			// The Skia bitmap is released once converted; the returned Bitmap belongs to the
			// caller.
			b.Dispose();
		}
		catch
		{ }
		return printBitmap;
	}
}
