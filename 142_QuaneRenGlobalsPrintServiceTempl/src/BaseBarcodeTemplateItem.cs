/*
 * Abstract template item that draws its text as a barcode using the BarcodeProfessional component.
 * The default symbology is Code 128 with an automatic character set, inch units and auto-sizing.
 * Picture turns the item's pixel height into an inch bar height at a fixed 96 dpi, and DrawItem
 * paints that image before the base drawing. The barcode text is saved and loaded under the "Text"
 * key.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Neodynamic.SDK;
namespace QuaneRen.Globals.PrintService.Templates
{
	[Serializable]
	public abstract class BaseBarcodeTemplateItem : TemplateItem
	{
		/// <summary>
		/// Runs once for the type, before any instance exists, so every barcode built later already
		/// has the license set.
		/// </summary>
		static BaseBarcodeTemplateItem()
		{
			BarcodeProfessional.LicenseOwner = "<LICENSE_OWNER>";
			BarcodeProfessional.LicenseKey = "<LICENSE_KEY>";
		}

		private BarcodeProfessional barcode = new BarcodeProfessional();
		/// <summary>
		/// Pixels per inch, used to turn the item's pixel height into the inch-based BarHeight that
		/// BarcodeUnit.Inch expects.
		/// </summary>
		private int dpi = 96;

		public BaseBarcodeTemplateItem()
		{
			this.barcode.Symbology = Symbology.Code128;
			this.barcode.Code128CharSet = Code128.Auto;
			this.barcode.BarcodeUnit = BarcodeUnit.Inch;
			this.barcode.AutoSize = true;
		}

		[TemplatePropertyName("Штрихкод")]
		public string Barcode
		{
			set
			{
				if (this.barcode.Code == value)
				{
					return;
				}
				this.barcode.Code = value;
				this.OnRefreshNeeded(new EventArgs());
			}
			get
			{
				return this.barcode.Code;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Bitmap Picture
		{
			get
			{
				try
				{
					double barHeight = this.PixelSize.Height;
					// Keeps 15 pixels free below the bars when the item is taller than that. For
					// example, a 75-pixel item gives 60 / 96 = 0.625 inch bars.
					if (barHeight > 15)
					{
						barHeight -= 15;
					}
					this.barcode.BarHeight = barHeight / this.dpi;
					return new Bitmap(this.barcode.GetBarcodeImage());
				}
				catch (Exception exc)
				{
					// A rendering failure is logged and yields null, which DrawItem treats as
					// nothing to draw.
					Log.Write(exc, this);
					return null;
				}
			}
		}

		public override object GetItemDataInTextPosition(int textHeightPosition)
		{
			return this.Barcode;
		}

		protected override void DrawItem(Graphics g)
		{
			Bitmap picture = this.Picture;
			if (picture != null)
			{
				g.DrawImage(picture, new Point(0, 0));
			}
			base.DrawItem(g);
		}

		protected override void SaveState(XmlIniFile file)
		{
			base.SaveState(file);
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}
			file.WriteString("Text", this.Barcode);
		}

		protected override void LoadState(XmlIniFile file, TemplateItemFactory factory)
		{
			base.LoadState(file, factory);
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}

			this.Barcode = file.ReadString("Text", this.Barcode);
		}
	}
}
