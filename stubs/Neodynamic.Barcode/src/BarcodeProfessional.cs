// Stand-in for Neodynamic Barcode Professional (Neodynamic.SDK.BarcodeProfessional), a commercial SDK no registry
// serves. It carries only what QuaneRen's template editor (142 BaseBarcodeTemplateItem) calls and hands the encoding
// to ZXing.Net, so the image is a real, scannable barcode: bars BarHeight high, the code text under them.
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace Neodynamic.SDK
{
	/// <summary>Barcode symbologies (only those the callers use).</summary>
	public enum Symbology
	{
		Code128
	}

	/// <summary>Code 128 character sets.</summary>
	public enum Code128
	{
		/// <summary>The encoder picks A, B or C as the data needs.</summary>
		Auto
	}

	/// <summary>Unit of the sizes (BarHeight, BarWidth, QuietZone).</summary>
	public enum BarcodeUnit
	{
		Inch
	}

	/// <summary>
	/// Draws a barcode image for Code with the set symbology.
	/// </summary>
	public class BarcodeProfessional
	{
		private static string licenseOwner;
		private static string licenseKey;

		private Symbology symbology = Symbology.Code128;
		private Code128 code128CharSet = Code128.Auto;
		private BarcodeUnit barcodeUnit = BarcodeUnit.Inch;
		private bool autoSize = true;
		private string code = string.Empty;
		private double barHeight = 1.0;
		private double barWidth = 0.01;
		private double quietZone = 0.1;
		private float dpi = 96f;

		public static string LicenseOwner
		{
			get { return licenseOwner; }
			set { licenseOwner = value; }
		}

		public static string LicenseKey
		{
			get { return licenseKey; }
			set { licenseKey = value; }
		}

		public Symbology Symbology
		{
			get { return symbology; }
			set { symbology = value; }
		}

		public Code128 Code128CharSet
		{
			get { return code128CharSet; }
			set { code128CharSet = value; }
		}

		public BarcodeUnit BarcodeUnit
		{
			get { return barcodeUnit; }
			set { barcodeUnit = value; }
		}

		/// <summary>The image takes the size the bars, quiet zones and text need.</summary>
		public bool AutoSize
		{
			get { return autoSize; }
			set { autoSize = value; }
		}

		/// <summary>The data to encode.</summary>
		public string Code
		{
			get { return code; }
			set { code = value == null ? string.Empty : value; }
		}

		/// <summary>Height of the bars in BarcodeUnit.</summary>
		public double BarHeight
		{
			get { return barHeight; }
			set { barHeight = value; }
		}

		/// <summary>
		/// The barcode as an image at 96 dpi: quiet zones, bars one module (0.01 inch, at least one pixel) per
		/// module of the symbol, the code text centred under the bars.
		/// </summary>
		public Image GetBarcodeImage()
		{
			if (code.Length == 0)
				throw new InvalidOperationException("Code is empty.");

			BitMatrix matrix = new MultiFormatWriter().encode(code, ToFormat(symbology), 0, 1,
				new System.Collections.Generic.Dictionary<EncodeHintType, object>
				{
					{ EncodeHintType.MARGIN, 0 },
					{ EncodeHintType.PURE_BARCODE, true }
				});

			int module = Math.Max(1, (int)Math.Round(ToPixels(barWidth)));
			int quiet = (int)Math.Round(ToPixels(quietZone));
			int bars = Math.Max(1, (int)Math.Round(ToPixels(barHeight)));

			using (Font font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular, GraphicsUnit.Point))
			{
				Size textSize;
				using (Bitmap probe = new Bitmap(1, 1))
				using (Graphics pg = Graphics.FromImage(probe))
					textSize = Size.Ceiling(pg.MeasureString(code, font));

				int width = Math.Max(matrix.Width * module + 2 * quiet, textSize.Width);
				int height = bars + textSize.Height;
				Bitmap image = new Bitmap(width, height);
				image.SetResolution(dpi, dpi);
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(Color.White);
					int left = (width - matrix.Width * module) / 2;
					for (int x = 0; x < matrix.Width; x++)
					{
						if (matrix[x, 0])
							g.FillRectangle(Brushes.Black, left + x * module, 0, module, bars);
					}
					g.DrawString(code, font, Brushes.Black, (width - textSize.Width) / 2f, bars);
				}
				return image;
			}
		}

		private double ToPixels(double value)
		{
			switch (barcodeUnit)
			{
				case BarcodeUnit.Inch:
					return value * dpi;
				default:
					throw new NotSupportedException(barcodeUnit.ToString());
			}
		}

		private static BarcodeFormat ToFormat(Symbology symbology)
		{
			switch (symbology)
			{
				case Symbology.Code128:
					return BarcodeFormat.CODE_128;
				default:
					throw new NotSupportedException(symbology.ToString());
			}
		}
	}
}
