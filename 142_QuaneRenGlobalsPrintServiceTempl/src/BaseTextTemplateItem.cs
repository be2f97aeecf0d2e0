/*
 * Abstract template item that shows one line of text aligned left, middle or right. It is drawn on
 * screen with TextRenderer and prepared for print by padding or cutting the string to the item's
 * width in characters. AlignText asks TemplateHelper for the subclass's FontSizeType ratio to
 * decide how many characters fit. Changing text, alignment or font raises a refresh, and setting
 * CharSize resizes the font. Text, alignment and font are persisted to XmlIniFile, and font read
 * errors are rethrown as TemplateException.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates
{
	[Serializable()]
	public abstract class BaseTextTemplateItem : TemplateItem
	{
		private ItemTextAlign textAlign;
		private String text;
		private Font font;

		protected BaseTextTemplateItem(string text)
			: base()
		{
			this.TextAlign = ItemTextAlign.Left;
			this.Text = text;
			// Makes a new item exactly one character cell in size.
			this.PixelSize = new Size(new Point(this.CharSize));
			font = new System.Drawing.Font("Courier New", 16);
		}

		public abstract FontSizeType FontSizeType
		{
			get;
			set;
		}


		[TemplatePropertyName("Выравнивание")]
		[DefaultValue(ItemTextAlign.Right)]
		public ItemTextAlign TextAlign
		{
			set
			{
				if (this.textAlign != value)
				{
					this.textAlign = value;
					this.OnRefreshNeeded(new EventArgs());
				}
			}
			get
			{
				return this.textAlign;
			}
		}

		[Browsable(true)]
		[TemplatePropertyName("Текст элемента")]
		public string Text
		{
			set
			{
				if (value == this.Text)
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

		[Browsable(false)]
		public System.Drawing.Font Font
		{
			get
			{
				return font;
			}
			set
			{
				if (font == value)
				{
					return;
				}
				font = value;
				OnRefreshNeeded(new EventArgs());
			}
		}

		/// <summary>
		/// Shorter text is padded by AlignText. Otherwise the text is cut to TextSize.Width
		/// characters. For example, width 10, text "abc", Left alignment and the Normal ratio give
		/// "abc" followed by 7 spaces.
		/// </summary>
		public override void PrepareItemForPrint(FontRatio fontRatio)
		{
			if (this.Text.Length < this.TextSize.Width)
			{
				this.Text = this.AlignText(this.TextSize.Width, fontRatio);
				return;
			}
			else
			{
				this.Text = this.Text.Substring(0, this.TextSize.Width);
			}
		}

		public override object GetItemDataInTextPosition(int textHeightPosition)
		{
			// Converts the absolute row into a row inside the item; only the item's first row is
			// handled.
			textHeightPosition -= this.TextLocation.Y;
			if (textHeightPosition != 0)
			{
				throw new NotImplementedException();
			}
			if (textHeightPosition > this.TextSize.Height)
			{
				throw new ArgumentOutOfRangeException("textHeightPosition");
			}
			return this.Text;
		}

		protected override void DrawItem(Graphics g)
		{
			base.DrawItem(g);

			// The base drawing still happens for empty text; only the string is skipped.
			if (String.IsNullOrEmpty(this.Text))
			{
				return;
			}

			TextFormatFlags flags = TextFormatFlags.VerticalCenter;
			switch (this.TextAlign)
			{
				case ItemTextAlign.Left:
					flags |= TextFormatFlags.Default;
					break;
				case ItemTextAlign.Middle:
					flags |= TextFormatFlags.HorizontalCenter;
					break;
				case ItemTextAlign.Right:
					flags |= TextFormatFlags.Right;
					break;
				default:
					throw new NotImplementedException();
			}

			// Text is laid out over the whole item and centered vertically.
			Rectangle layout_rectangle = new Rectangle(new Point(0, 0), this.PixelSize);
			TextRenderer.DrawText(g, this.Text, this.font, layout_rectangle, Color.Black, flags);
		}

		protected override void SaveState(XmlIniFile file)
		{
			base.SaveState(file);
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}
			file.WriteString("Text", this.Text);
			file.WriteString("TextAlign", TextAlign.ToString());
			file.WriteString("FontFamily", this.Font.FontFamily.Name);
			file.WriteSingle("EmiSize", this.Font.SizeInPoints);
			file.WriteString("FontStyle", Enum.Format(typeof(FontStyle), this.Font.Style, "G"));
			file.WriteString("GraphicsUnit", this.Font.Unit.ToString());
			file.WriteByte("GdiCharSet", this.Font.GdiCharSet);
			file.WriteBool("GdiVerticalFont", this.Font.GdiVerticalFont);
		}

		protected override void LoadState(XmlIniFile file, TemplateItemFactory factory)
		{
			base.LoadState(file, factory);
			if (file == null)
			{
				throw new ArgumentNullException("file");
			}
			this.Text = file.ReadString("Text", this.Text);
			this.TextAlign = (ItemTextAlign)Enum.Parse(typeof(ItemTextAlign), file.ReadString("TextAlign", this.TextAlign.ToString()));
			try
			{
				string fontFamily = file.ReadString("FontFamily", this.Font.FontFamily.Name);
				float fontSize = file.ReadSingle("EmiSize", this.Font.SizeInPoints);
				// Style and unit are parsed by name, so an unknown name in the file throws and
				// reaches the catch below.
				FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), file.ReadString("FontStyle", Enum.Format(typeof(FontStyle), this.Font.Style, "G")));
				GraphicsUnit unit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), file.ReadString("GraphicsUnit", this.Font.Unit.ToString()));
				byte gdiCharSet = file.ReadByte("GdiCharSet", this.Font.GdiCharSet);
				bool gdiVerticalFont = file.ReadBool("GdiVerticalFont", this.Font.GdiVerticalFont);
				this.Font = new Font(fontFamily, fontSize, style, unit, gdiCharSet, gdiVerticalFont);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				// Parse and font errors are logged and rethrown as TemplateException, with the
				// original error as the inner exception.
				throw new TemplateException(e.Message, e);
			}
		}

		/// <summary>
		/// The number of characters that fit is floor(lineWidth / RatioW). Longer text is cut to
		/// that count, and shorter text is padded to it. For example, lineWidth 10 with RatioW 2
		/// fits 5 characters. "abc" with Middle alignment then gets 1 space on each side. With 3
		/// spare spaces, Middle puts 1 on the left and 2 on the right. A width of 0 returns an
		/// empty string.
		/// </summary>
		protected string AlignText(int lineWidth, FontRatio fontRatio)
		{
			if (lineWidth == 0)
			{
				return String.Empty;
			}

			FontRatioSize ratio = TemplateHelper.GetFontRatio(this.FontSizeType, fontRatio);
			if (this.Text.Length > Math.Floor(lineWidth / ratio.RatioW))
			{
				return this.Text.Substring(0, (int)Math.Floor(lineWidth / ratio.RatioW));
			}

			string text = this.Text;
			int emptySpaceWidth = (int)Math.Floor(lineWidth / ratio.RatioW) - text.Length;
			switch (this.TextAlign)
			{
				case ItemTextAlign.Left:
					return text + new string(' ', emptySpaceWidth);
				case ItemTextAlign.Right:
					return new string(' ', emptySpaceWidth) + text;
				case ItemTextAlign.Middle:
					string leftSpace = new string(' ', emptySpaceWidth / 2);
					string rightSpace = new string(' ', emptySpaceWidth - emptySpaceWidth / 2);
					return leftSpace + text + rightSpace;
				default:
					throw new NotImplementedException();
			}
		}

		protected static string ConcatStrings(string text1, string text2, int resultLength)
		{
			if (text1 == null)
			{
				throw new ArgumentNullException("text1");
			}
			if (text2 == null)
			{
				throw new ArgumentNullException("text2");
			}

			// Pads between the two strings to reach resultLength, for example "A", "B", 5 gives "A
			// B". Too-long input gets no padding and is not cut.
			int spaceCount = resultLength - text1.Length - text2.Length;
			spaceCount = spaceCount < 0 ? 0 : spaceCount;
			return text1 + new string(' ', spaceCount) + text2;
		}

		public override Size CharSize
		{
			get
			{
				return base.CharSize;
			}
			set
			{
				base.CharSize = value;
				// Sets the font size in points to the cell height minus 4, so 20 gives 16. Only
				// the font name is kept, so the style becomes regular. The Font setter raises a
				// refresh.
				Font = new Font(Font.Name, (float)(value.Height - 4));
			}
		}
	}
}
