/*
 * Holds one bitmap for a print-form element and draws it stretched to the element's pixel size. It
 * stores the bitmap in the template file as PNG bytes under the key Image. Loading reverses this:
 * an empty or absent byte array leaves no picture, and bytes the Bitmap constructor rejects are
 * logged and rethrown as a TemplateException. Before printing, the picture is resampled to the
 * current pixel size. For text-mode output it is cut into strips one character high, one strip per
 * text row the element covers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QuaneRen.Globals;

namespace QuaneRen.Globals.PrintService.Templates
{
	/// <summary>
	/// Представляет класс, реализующий основу для элементов форм печати, которые только могут хранить в себе 
	/// картинку.
	/// </summary>
	[Serializable]
	public abstract class BasePictureBoxTemplateItem : TemplateItem
	{
		private Bitmap picture;

		[TemplatePropertyName("Рисунок")]
		public Bitmap Picture
		{
			get { return picture; }
			set
			{
				// Assigning the same reference again raises no refresh; any other value, null
				// included, asks for a redraw.
				if (picture == value) return;
				picture = value;
				OnRefreshNeeded(EventArgs.Empty);
			}
		}

		protected override void DrawItem(Graphics g)
		{
			// With no picture nothing is drawn, and the base drawing is skipped as well.
			if (picture == null) return;
			Rectangle destinationRectangle = new Rectangle(new Point(0, 0), this.PixelSize);
			g.DrawImage(picture, destinationRectangle);
			base.DrawItem(g);
		}

		protected override void SaveState(XmlIniFile file)
		{
			base.SaveState(file);
			if (file == null) throw new ArgumentNullException("file");
			// Without a picture no Image key is written, so a later LoadState reads its empty
			// default and clears the picture.
			if (picture == null) return;
			MemoryStream stream = new MemoryStream();
			try
			{
				picture.Save(stream, ImageFormat.Png);
				byte[] array = stream.ToArray();
				file.WriteBinary("Image", array);
			}
			finally
			{
				stream.Dispose();
			}
		}

		protected override void LoadState(XmlIniFile file, TemplateItemFactory factory)
		{
			base.LoadState(file, factory);
			if (file == null) throw new ArgumentNullException("file");

			MemoryStream stream = new MemoryStream();
			try
			{
				// An absent key yields the empty default, which is handled the same as no picture.
				byte[] array = file.ReadBinary("Image", new byte[0]);
				if (array.GetLength(0) != 0)
				{
					stream.Write(array, 0, array.GetLength(0));
					// Writing left the position at the end, where Bitmap would find no data, so
					// the stream is rewound first.
					stream.Position = 0;
					try
					{
						// A Bitmap built from a stream depends on that stream, so a copy is kept
						// and both the temporary bitmap and the stream can be disposed.
						using (Bitmap loaded = new Bitmap(stream))
							picture = new Bitmap(loaded);
					}
					catch (ArgumentException ex)
					{
						Log.Write(ex, null);
						throw new TemplateException(CultureStrings.WrongImageData, ex);
					}
				}
				else
					picture = null;
			}
			finally
			{
				stream.Dispose();
			}
		}

		public override void PrepareItemForPrint(TemplatePrintInfo.FontRatio fontRatio)
		{
			if (picture == null) return;
			// Resamples the picture to exactly PixelSize, so later drawing needs no scaling.
			picture = new Bitmap(picture, this.PixelSize);
		}

		public override object GetItemDataInTextPosition(int textHeightPosition)
		{
			// The strip is as wide as the element and one character high, e.g. PixelSize.Width 200
			// and CharSize.Height 12 give a 200x12 bitmap.
			Bitmap result = new Bitmap(PixelSize.Width, CharSize.Height);
			if (Picture == null) return result; //если нету данных - возвращаем пустой рисунок

			Graphics g = Graphics.FromImage(result);
			try
			{
				//заливаем всю область фона результирующего елемента белым цветом (что бы была виднее графика)
				g.FillRegion(new SolidBrush(Color.White), new Region(new Rectangle(new Point(0, 0), result.Size)));

				Rectangle targetRec = new Rectangle(new Point(0, 0), result.Size);
				// The strip starts (textHeightPosition - TextLocation.Y) character rows below the
				// picture's top: with the element at text row 5 and CharSize.Height 12, row 7
				// copies picture pixels 24 to 35.
				Rectangle sourceRec =
						new Rectangle(new Point(0, CharSize.Height * (textHeightPosition - TextLocation.Y)), result.Size);
				//копируем из основного изображения только ту часть которая нужна для данной строки
				g.DrawImage(Picture, targetRec, sourceRec, GraphicsUnit.Pixel);
			}
			finally
			{
				g.Dispose();
			}
			return result;
		}
	}
}
