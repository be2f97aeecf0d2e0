/*
 * Abstract template item that draws one string in a configurable font, rotated clockwise by 0, 90,
 * 180 or 270 degrees, as a bitmap. Style, size and family fields feed CreateFont, and each setter
 * that changes them rebuilds the font and raises a refresh. FillPicture rotates the Graphics,
 * shifts the string back into the item's box and undoes the rotation. Picture, CreatePicture and
 * DrawItem all render through it. For text output, GetItemDataInTextPosition copies one
 * character-row strip out of the rendered image. Text, angle and font details are persisted to
 * XmlIniFile.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace QuaneRen.Globals.PrintService.Templates
{
	[Serializable]
	public abstract class BaseRotatedTextTemplateItem : TemplateItem, ISupportGraphicMode
	{
		/// <summary>
		/// style, fontSize and fontFamily are the inputs to CreateFont, while font holds the built
		/// result that the getters and SaveState read.
		/// </summary>
		private RotateAngle rotateAngle;
		private string text = "Text";
		private Font font;
		private FontStyle style;
		private float fontSize = 10f;
		private string fontFamily = "Courier New";

		public BaseRotatedTextTemplateItem()
			: base()
		{
			// CreateFont also stores the new font in the field, so this assignment only repeats
			// it.
			this.font = this.CreateFont();
		}

		public BaseRotatedTextTemplateItem(string defaultText)
			: this()
		{
			this.font = this.CreateFont();
			this.text = defaultText;
		}

		[TemplatePropertyName("Текст элемента")]
		public string Text
		{
			set
			{
				if (this.text == value)
				{
					return;
				}
				this.text = value;
				this.OnRefreshNeeded(new EventArgs());
			}
			get
			{
				return this.text;
			}
		}

		[TemplatePropertyName("Жирный шрифт")]
		public bool IsBold
		{
			set
			{
				// Compares against the built font. Because of the early return, the XOR below runs
				// only while the font is bold, so it clears the flag.
				if (this.font.Bold == value)
				{
					return;
				}
				if (value)
				{
					this.style |= FontStyle.Bold;
				}
				else
				{
					this.style ^= FontStyle.Bold;
				}
				this.font = this.CreateFont();
				this.OnRefreshNeeded(new EventArgs());
			}
			get
			{
				return this.font.Bold;
			}
		}

		[TemplatePropertyName("Курсивный шрифт")]
		public bool IsItalic
		{
			set
			{
				if (this.font.Italic == value)
				{
					return;
				}
				if (value)
				{
					this.style |= FontStyle.Italic;
				}
				else
				{
					this.style ^= FontStyle.Italic;
				}
				this.font = this.CreateFont();
				this.OnRefreshNeeded(new EventArgs());
			}
			get
			{
				return this.font.Italic;
			}
		}

		[TemplatePropertyName("Размер шрифта")]
		public float FontSize
		{
			set
			{
				if (this.fontSize == value)
				{
					return;
				}
				this.fontSize = value;
				this.font = this.CreateFont();
				this.OnRefreshNeeded(new EventArgs());
			}
			get
			{
				// Reports the built font's size, which is expressed in that font's unit.
				return this.font.Size;
			}
		}

		[System.ComponentModel.DisplayName("Угол поворота")]
		[System.ComponentModel.Description("Угол поворота по часовой стрелке")]
		[System.ComponentModel.TypeConverter(typeof(EnumDescriptionConverter))]
		public RotateAngle RotateAngle
		{
			set
			{
				if (this.rotateAngle == value)
				{
					return;
				}
				this.rotateAngle = value;
				this.OnRefreshNeeded(new EventArgs());
			}
			get
			{
				return this.rotateAngle;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Bitmap Picture
		{
			get
			{
				// The caller owns the returned bitmap; only the Graphics is disposed here.
				Bitmap ret = new Bitmap(this.PixelSize.Width, this.PixelSize.Height);
				Graphics g = Graphics.FromImage(ret);
				try
				{
					this.FillPicture(ret, g);
					return ret;
				}
				finally
				{
					g.Dispose();
				}
			}
		}

		public override object GetItemDataInTextPosition(int textHeightPosition)
		{
			// Builds a white strip one character row high and as wide as the item.
			Bitmap b = new Bitmap(this.PixelSize.Width, this.CharSize.Height);
			if (this.Picture == null)
			{
				return b;
			}
			Graphics g = Graphics.FromImage(b);
			try
			{
				g.FillRegion(new SolidBrush(Color.White), new Region(new Rectangle(new Point(0, 0), b.Size)));

				Rectangle srcRectangle = new Rectangle(new Point(0, 0), b.Size);
				// This rectangle is passed to DrawImage as the source, so it picks the band of the
				// picture at Y = CharSize.Height * (row - TextLocation.Y). For example, height 20,
				// row 5 and TextLocation.Y 3 give Y 40. That band is copied into the strip at
				// (0,0).
				Rectangle destRectangle = new Rectangle(
					new Point(
						0,
						this.CharSize.Height * (textHeightPosition - this.TextLocation.Y)),
						b.Size);
				g.DrawImage(this.Picture, srcRectangle, destRectangle, GraphicsUnit.Pixel);
			}
			finally
			{
				g.Dispose();
			}
			return b;
		}
		
		public override object GetItemDataInTextPosition(int textHeightPosition, float dpiX, float dpiY)
		{
			Bitmap b = new Bitmap(this.PixelSize.Width, this.CharSize.Height);
			b.SetResolution(dpiX, dpiY);
			if (this.Picture == null)
			{
				return b;
			}
			Graphics g = Graphics.FromImage(b);
			try
			{
				g.FillRegion(new SolidBrush(Color.White), new Region(new Rectangle(new Point(0, 0), b.Size)));

				Rectangle srcRectangle = new Rectangle(new Point(0, 0), b.Size);
				// The offset here is in pixels from PixelLocation. For example, row 5, height 20
				// and PixelLocation.Y 60 give Y 40. The copied picture is rendered at the
				// requested dpi.
				Rectangle destRectangle = new Rectangle(
					new Point(
						0,
						textHeightPosition * this.CharSize.Height - this.PixelLocation.Y),
						b.Size);
				g.DrawImage(this.CreatePicture(dpiX, dpiY), srcRectangle, destRectangle, GraphicsUnit.Pixel);
			}
			finally
			{
				g.Dispose();
			}
			return b;
		}
		
		public Bitmap GetImageInTextPosition(int textHeightPosition)
		{
			return (Bitmap)this.GetItemDataInTextPosition(textHeightPosition);
		}
		
		public Bitmap GetImageInTextPosition(int textHeightPosition, float dpiX, float dpiY)
		{
			return (Bitmap)this.GetItemDataInTextPosition(textHeightPosition, dpiX, dpiY);
		}

		[System.ComponentModel.Browsable(false)]
		public override Size CharSize
		{
			get
			{
				return base.CharSize;
			}
			// Rescales location and size by the same factor as the character cell, using decimal
			// arithmetic and truncating to int. For example, changing from 10x20 to 20x40 gives
			// rates of 0.5, so location (30,40) becomes (60,80).
			set
			{
				if (this.CharSize == value)
				{
					return;
				}

				Point tempLocation = this.PixelLocation;
				Size tempSize = this.PixelSize;

				decimal width = this.CharSize.Width;
				decimal height = this.CharSize.Height;

				base.CharSize = value;

				decimal rateWidth = 1;
				decimal rateHeight = 1;

				rateWidth = width / this.CharSize.Width;
				rateHeight = height / this.CharSize.Height;

				this.PixelLocation = new Point((int)((decimal)tempLocation.X / rateWidth), (int)((decimal)tempLocation.Y / rateHeight));
				this.PixelSize = new Size((int)((decimal)tempSize.Width / rateWidth), (int)((decimal)tempSize.Height / rateHeight));
			}
		}

		/// <summary>
		/// Left empty, so this item's points are never adjusted.
		/// </summary>
		internal override void CorrectPoint(ref Point point)
		{
		}

		/// <summary>
		/// Any value other than the three listed angles maps to 0 degrees, meaning no rotation.
		/// </summary>
		private static int ConvertAngle(RotateAngle rotateAngle)
		{
			switch (rotateAngle)
			{
				case RotateAngle.Angle_90:
					return 90;
				case RotateAngle.Angle_180:
					return 180;
				case RotateAngle.Angle_270:
					return 270;

				default:
					return 0;
			}
		}

		private Bitmap CreatePicture(Graphics g)
		{
			// The bitmap takes its resolution from g.
			Bitmap b = new Bitmap(this.PixelSize.Width, this.PixelSize.Height, g);
			this.FillPicture(b, g);
			return b;
		}
		
		private Bitmap CreatePicture(float dpiX, float dpiY)
		{
			Bitmap b = new Bitmap(this.PixelSize.Width, this.PixelSize.Height);
			b.SetResolution(dpiX, dpiY);
			Graphics g = Graphics.FromImage(b);
			this.FillPicture(b, g);
			return b;
		}

		private void FillPicture(Bitmap bitmap, Graphics g)
		{
			int angle = ConvertAngle(this.rotateAngle);
			// Positive angles rotate clockwise in GDI+ coordinates, where Y points down.
			g.RotateTransform(angle);

			SizeF size = g.MeasureString(this.Text, this.font);

			int leftOffset = 0;
			int upOffset = 0;

			// Each offset places the text in the rotated frame so that it lands in the bitmap's
			// positive quadrant. At 90 degrees upOffset is -Height, since sin is 1. At 180 degrees
			// both offsets are negative, since cos is -1. At 270 degrees leftOffset is -Width,
			// since sin is -1.
			if (angle == 90)
			{
				upOffset = (int)(-size.Height * Math.Sin(angle * Math.PI / 180));
			}
			else
			{
				if (angle == 180)
				{
					leftOffset = (int)(size.Width * Math.Cos(angle * Math.PI / 180));
					upOffset = (int)(size.Height * Math.Cos(angle * Math.PI / 180));
				}
				else
				{
					if (angle == 270)
					{
						leftOffset = (int)(size.Width * Math.Sin(angle * Math.PI / 180));
					}
				}
			}

			g.DrawString(this.Text, this.font, Brushes.Black, leftOffset, upOffset);
			// Undoes the rotation, because DrawItem passes in the caller's Graphics, which is
			// drawn on afterwards.
			g.RotateTransform(-angle);
		}

		private Font CreateFont()
		{
			// The first build uses the default unit. Later builds keep the previous font's unit,
			// GDI charset and vertical flag.
			if (this.font == null)
			{
				this.font = new Font(this.fontFamily, this.fontSize, this.style);
			}
			else
			{
				this.font = new Font(this.fontFamily, this.fontSize, this.style, this.font.Unit, this.font.GdiCharSet,
					this.font.GdiVerticalFont);
			}
			return this.font;
		}

		protected override void DrawItem(Graphics g)
		{
			g.DrawImage(this.CreatePicture(g), new Point(0, 0));
			base.DrawItem(g);
		}

		protected override void SaveState(XmlIniFile file)
		{
			base.SaveState(file);
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}
			file.WriteString("Text", this.Text);
			file.WriteInt32("RotateAngle", (int)this.RotateAngle);
			file.WriteString("FontFamily", this.font.FontFamily.Name);
			// The size is written in points under "EmiSize", with the unit stored separately.
			file.WriteSingle("EmiSize", this.font.SizeInPoints);
			file.WriteString("FontStyle", this.font.Style.ToString());
			file.WriteString("GraphicsUnit", this.font.Unit.ToString());
			file.WriteByte("GdiCharSet", this.font.GdiCharSet);
			file.WriteBool("GdiVerticalFont", this.font.GdiVerticalFont);
		}

		protected override void LoadState(XmlIniFile file, TemplateItemFactory factory)
		{
			base.LoadState(file, factory);
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}
			this.Text = file.ReadString("Text", this.Text);
			// A missing angle falls back to 0. The setter refreshes only if the value changed.
			this.RotateAngle = (RotateAngle)file.ReadInt32("RotateAngle", 0);

			this.fontFamily = file.ReadString("FontFamily", this.font.FontFamily.Name);
			this.fontSize = file.ReadSingle("EmiSize", this.font.SizeInPoints);
			this.style = (FontStyle)Enum.Parse(typeof(FontStyle), file.ReadString("FontStyle", Enum.Format(typeof(FontStyle), this.font.Style, "G")));
			GraphicsUnit unit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), file.ReadString("GraphicsUnit", this.font.Unit.ToString()));
			byte gdiCharSet = file.ReadByte("GdiCharSet", this.font.GdiCharSet);
			bool gdiVerticalFont = file.ReadBool("GdiVerticalFont", this.font.GdiVerticalFont);
			// Builds the font directly, without a refresh. The fields read above are kept, so
			// later CreateFont calls reuse the loaded values.
			this.font = new Font(fontFamily, fontSize, style, unit, gdiCharSet, gdiVerticalFont);
		}
	}
}
