/*
 * Defines the common base for print tools: a subclass sets the paper type, fills a ticket template
 * with data to get print data, and turns that print data into printer command bytes or a preview
 * bitmap. The ticket template and target printer are public settable properties. The base supplies
 * a case-insensitive reflection lookup of data properties, plus image helpers. Barcodes and QR
 * codes are encoded as ZXing bit matrices and copied pixel by pixel into SkiaSharp bitmaps. Those
 * bitmaps can be converted to System.Drawing bitmaps and then packed into one-bit-per-pixel label
 * data.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Models.Entitys;
using DALLALIN.RMS.Print.PrintModel;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZXing;
using ZXing.Common;

namespace DALLALIN.RMS.Print.Tool;

/// <summary>
/// 打印工具基类：按票据模板和数据生成打印数据，再转成发给打印机的指令
/// </summary>
public abstract class BaseTool
{
	/// <summary>
	/// 票据模板
	/// </summary>
	public BaseTicket BaseTicket { get; set; }

	/// <summary>
	/// 目标打印机
	/// </summary>
	public BiPrinterInfo PrinterInfo { get; set; }

	/// <summary>
	/// 设置纸张型号
	/// </summary>
	public abstract void SetPaperType(PrinterPaperType paperType);

	/// <summary>
	/// 按模板ticketData把数据data填进去，生成打印数据
	/// </summary>
	public abstract BasePrintData GetPrintData<T>(T ticketData, object data);

	/// <summary>
	/// 打印数据转成打印指令
	/// </summary>
	public abstract Task<List<byte[]>> PrintDataToByte<T>(T data, int printMode, int bottom = 0);

	/// <summary>
	/// 打印数据画成图片（预览用）
	/// </summary>
	public abstract Task<Bitmap> PrintDataToBitmap<T>(T data, int bottom = 0);

	/// <summary>
	/// Only public instance properties are returned, so static or non-public members of the data
	/// object are never matched by GetPropertyData.
	/// </summary>
	protected static List<PropertyInfo> GetPropertyInfos(Type type)
	{
		return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList();
	}

	/// <summary>
	/// 取数据中名为name的属性值，名称不区分大小写；没有该属性或值为空时返回空串
	/// </summary>
	protected static string GetPropertyData(List<PropertyInfo> propertyInfos, string name, object data)
	{
		var property = propertyInfos.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		// Either a missing property or null data gives an empty string, so a template field with
		// no matching value prints blank instead of failing.
		if (property == null || data == null)
		{
			return string.Empty;
		}
		return property.GetValue(data)?.ToString() ?? string.Empty;
	}

	/// <summary>
	/// Code128条码图片
	/// </summary>
	protected SKBitmap GetBarcodeBitmap(string data, int width, int height)
	{
		// The bitmap takes its size from the matrix that ZXing returns, not from these arguments,
		// so it can be wider than requested when the data needs more room.
		var matrix = new MultiFormatWriter().encode(data, BarcodeFormat.CODE_128, width, height);
		return MatrixToBitmap(matrix);
	}

	/// <summary>
	/// 二维码图片，边长为size
	/// </summary>
	protected SKBitmap GetQrCodeBitmap(string data, int size)
	{
		// The UTF-8 hint lets non-ASCII text, such as Chinese dish or store names, be encoded in
		// the QR code.
		var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.CHARACTER_SET, "UTF-8" } };
		var matrix = new MultiFormatWriter().encode(data, BarcodeFormat.QR_CODE, size, size, hints);
		return MatrixToBitmap(matrix);
	}

	private static SKBitmap MatrixToBitmap(BitMatrix matrix)
	{
		var bitmap = new SKBitmap(matrix.Width, matrix.Height);
		for (int y = 0; y < matrix.Height; y++)
		{
			for (int x = 0; x < matrix.Width; x++)
			{
				// Each set bit becomes a black pixel and each clear bit a white one, one pixel per
				// matrix cell.
				bitmap.SetPixel(x, y, matrix[x, y] ? SKColors.Black : SKColors.White);
			}
		}
		return bitmap;
	}

	protected Bitmap ConvertSkBitmapToBitmap(SKBitmap skBitmap)
	{
		// The image goes through PNG encoding because SKBitmap and System.Drawing Bitmap share no
		// pixel buffer, so the image is re-decoded from encoded bytes.
		using var image = SKImage.FromBitmap(skBitmap);
		using var png = image.Encode(SKEncodedImageFormat.Png, 100);
		using var stream = new MemoryStream(png.ToArray());
		using var decoded = new Bitmap(stream);
		// 复制一份，返回的图片不依赖已关闭的流
		return new Bitmap(decoded);
	}

	/// <summary>
	/// 图片转成TSPL的BITMAP数据：每行(宽+7)/8字节，高位在左，深色点为0，其余为1
	/// </summary>
	protected byte[] ConvertBitmapToLabelPrintData(Bitmap bitmap)
	{
		// Example: a 203-pixel-wide image needs (203+7)/8 = 26 bytes per row, and the last byte
		// holds 3 pixels and 5 padding bits.
		int widthBytes = (bitmap.Width + 7) / 8;
		var data = new byte[widthBytes * bitmap.Height];
		// Every bit starts at 1, so padding bits and light pixels need no further work; only dark
		// pixels are cleared below.
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = 0xFF;
		}
		for (int y = 0; y < bitmap.Height; y++)
		{
			for (int x = 0; x < bitmap.Width; x++)
			{
				var pix = bitmap.GetPixel(x, y);
				// A fully transparent pixel counts as light whatever its colour. Otherwise a pixel
				// is dark when the mean of R, G and B is under 128; for example (100,120,140)
				// averages 120 and is cleared.
				if (pix.A > 0 && (pix.R + pix.G + pix.B) / 3 < 128)
				{
					// Pixel x lands in byte x/8 of its row, at mask 0x80 >> (x%8); for x = 10 that
					// is byte 1 with mask 0x20, and that bit is cleared.
					data[y * widthBytes + x / 8] &= (byte)~(0x80 >> (x % 8));
				}
			}
		}
		return data;
	}
}
