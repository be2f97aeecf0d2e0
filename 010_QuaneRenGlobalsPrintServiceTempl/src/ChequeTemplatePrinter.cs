/*
 * Rebuilds a cheque template from its saved bytes and turns it into printable pages: text rows
 * become strings, and barcodes and pictures become their own page items. The printer sets IsTape,
 * PageSize and FontRatio, then calls CreatePages, then reads Pages. Pages is null until
 * CreatePages has run. The pages and the measuring handler are not serialized, so a deserialized
 * instance needs its setters and CreatePages again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.TemplatePrintInfo.CorePrint;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
	/// <summary>
	/// A cheque as the printer sees it (ITemplatePrintInfo). It keeps the template's saved state
	/// and the receipt's values, so it can travel to the print service and wait in its queue;
	/// CreatePages loads the template again, prepares it with the printer's font ratio and reads
	/// it row by row: text rows become strings, barcodes and pictures their own page items.
	/// </summary>
	[Serializable]
	public sealed class ChequeTemplatePrinter : ITemplatePrintInfo
	{
		private TemplateType templateType;
		private byte[] templateState;
		private ExpressionDataSource expressionDataSource;
		private int bellsCount;

		/// <summary>
		/// On tape, the whole cheque goes on one page whatever PageSize says.
		/// </summary>
		private bool isTape = true;
		private PrinterType printerType;
		private Size pageSize;
		private PrinterColorType printerColorType;
		/// <summary>
		/// This ratio is used for PrepareItemForPrint when the printer never sets one.
		/// </summary>
		private FontRatio fontRatio = new FontRatio();
		[NonSerialized]
		private MeasureStringHandler measureString;
		[NonSerialized]
		private List<ITemplatePrintInfoPage> pages;

		internal ChequeTemplatePrinter(TemplateType templateType, byte[] templateState,
			ExpressionDataSource expressionDataSource, int bellsCount)
		{
			this.templateType = templateType;
			this.templateState = templateState;
			this.expressionDataSource = expressionDataSource;
			this.bellsCount = bellsCount;
		}

		/// <summary>
		/// Сколько раз открыть денежный ящик после печати.
		/// </summary>
		public int BellsCount
		{
			get
			{
				return this.bellsCount;
			}
		}

		#region ITemplatePrintInfo Members
		public bool IsTape
		{
			set
			{
				this.isTape = value;
			}
		}

		public PrinterType PrinterType
		{
			set
			{
				this.printerType = value;
			}
		}

		/// <summary>
		/// Width: characters in a line (longer rows are cut); height: lines on a page of page
		/// paper (0 - no page breaks).
		/// </summary>
		public Size PageSize
		{
			set
			{
				this.pageSize = value;
			}
		}

		public PrinterColorType PrinterColorType
		{
			set
			{
				this.printerColorType = value;
			}
		}

		public MeasureStringHandler MeasureString
		{
			set
			{
				this.measureString = value;
			}
		}

		public FontRatio FontRatio
		{
			set
			{
				this.fontRatio = value;
			}
		}

		public object RestaurantReceipt
		{
			get
			{
				return null;
			}
		}

		public void CreatePages()
		{
			// The constructor gives the template its header, body and footer parts before the
			// saved state is loaded into it.
			ChequeBodyTemplate template = new ChequeBodyTemplate(this.templateType);
			using (MemoryStream stream = new MemoryStream(this.templateState))
			{
				template.LoadState(stream);
			}
			// The values are set again because PrepareItemForPrint hands them to every
			// IChequePrintable item only when they are set.
			if (this.expressionDataSource != null)
				template.SetExpressionDataSource(this.expressionDataSource);
			template.PrepareItemForPrint(this.fontRatio);

			List<PageItem> items = new List<PageItem>();
			// Rows to read is the lowest bottom edge of the parts. For example, a header at Y 0
			// with height 3 and a body at Y 3 with height 5 give 8.
			int rows = 0;
			foreach (TemplateItem child in template.Childs)
				rows = Math.Max(rows, child.TextLocation.Y + child.TextSize.Height);
			for (int row = 0; row < rows; row++)
				ReadRow(template, row, template.TextSize.Width, items);

			this.pages = new List<ITemplatePrintInfoPage>();
			// Pages are cut by count of page items, not by printed lines, and a barcode or picture
			// slice counts as one item. For example, 25 items on paper with page height 10 give
			// pages of 10, 10 and 5.
			int pageLength = (!this.isTape && this.pageSize.Height > 0) ? this.pageSize.Height : items.Count;
			// The page-count test yields one empty page when there are no items. In that case
			// pageLength is 0 and Math.Max steps by 1, so the loop ends.
			for (int i = 0; i < items.Count || this.pages.Count == 0; i += Math.Max(pageLength, 1))
			{
				this.pages.Add(new Page(items.GetRange(i, Math.Min(pageLength, items.Count - i))));
			}
		}

		public IEnumerable<ITemplatePrintInfoPage> Pages
		{
			get
			{
				return this.pages;
			}
		}
		#endregion

		#region [Чтение строк шаблона]
		/// <summary>
		/// Reads one row of the template: the text of every text item that starts on it, placed at
		/// its column; a barcode on its first row; a picture slice.
		/// </summary>
		private void ReadRow(ChequeBodyTemplate template, int row, int width, List<PageItem> items)
		{
			char[] line = new string(' ', width).ToCharArray();
			RowState state = new RowState();
			ReadBandRow(template, row, 0, line, state, items);
			// A row with no items at all becomes a blank line, which keeps vertical spacing. A row
			// taken only by a barcode or picture prints no text line.
			if (state.HasText || !state.Covered)
			{
				string text = new string(line).TrimEnd();
				if (this.pageSize.Width > 0 && text.Length > this.pageSize.Width)
					text = text.Substring(0, this.pageSize.Width);
				// The text line goes where its first text item was met, so it keeps its place
				// among barcode and picture items of the same row.
				items.Insert(state.TextIndex < 0 ? items.Count : state.TextIndex,
					new PageItem(PageItemType.String, text, null, state.FontSizeType));
			}
		}

		private void ReadBandRow(TemplateBand band, int row, int left, char[] line, RowState state,
			List<PageItem> items)
		{
			// The row is local to the band, and rows outside its height hold nothing.
			if (row < 0 || row >= band.TextSize.Height)
				return;
			// The band is expected to return the items lying on the row as a TemplateItem array.
			TemplateItem[] children = (TemplateItem[])band.GetItemDataInTextPosition(row);
			foreach (TemplateItem item in children)
			{
				int x = left + item.TextLocation.X;
				TemplateBand childBand = item as TemplateBand;
				if (childBand != null)
				{
					// The row is shifted into the child band's own rows, while the columns add up.
					// For example, a child at Y 4 read on row 6 reads its row 2.
					ReadBandRow(childBand, row - childBand.TextLocation.Y, x, line, state, items);
					continue;
				}
				BaseBarcodeTemplateItem barcode = item as BaseBarcodeTemplateItem;
				if (barcode != null)
				{
					state.Covered = true;
					// A barcode covers every row it spans but is emitted once, on its top row, and
					// only if it has a code.
					if (row == barcode.TextLocation.Y && !String.IsNullOrEmpty(barcode.Barcode))
						items.Add(new PageItem(PageItemType.Barcode, barcode.Barcode, null, FontSizeType.Normal));
					continue;
				}
				ISupportGraphicMode graphic = item as ISupportGraphicMode;
				if (graphic != null)
				{
					state.Covered = true;
					items.Add(new PageItem(PageItemType.Bitmap, null, graphic.GetImageInTextPosition(row), FontSizeType.Normal));
					continue;
				}
				object data = item.GetItemDataInTextPosition(row);
				Bitmap bitmap = data as Bitmap;
				if (bitmap != null)
				{
					state.Covered = true;
					items.Add(new PageItem(PageItemType.Bitmap, null, bitmap, FontSizeType.Normal));
					continue;
				}
				// Text items print only on their top row, even when they are taller.
				if (row != item.TextLocation.Y)
					continue;
				string text = data as string;
				if (text == null)
					continue;
				// The line takes its font size from its first text item; later items on the row
				// cannot change it.
				if (!state.HasText)
				{
					state.HasText = true;
					state.TextIndex = items.Count;
					state.FontSizeType = GetFontSizeType(item);
				}
				// Characters past the line's end are dropped and negative columns skipped. For
				// example, "abcd" at column -2 writes "cd" into columns 0 and 1.
				for (int i = 0; i < text.Length && x + i < line.Length; i++)
				{
					if (x + i >= 0)
						line[x + i] = text[i];
				}
			}
		}

		private static FontSizeType GetFontSizeType(TemplateItem item)
		{
			BaseTextTemplateItem textItem = item as BaseTextTemplateItem;
			if (textItem != null)
				return textItem.FontSizeType;
			ChequePositionTemplateItem positionItem = item as ChequePositionTemplateItem;
			if (positionItem != null)
				return positionItem.FontSizeType;
			return FontSizeType.Normal;
		}

		private sealed class RowState
		{
			/// <summary>
			/// A barcode or a picture lies on the row: without text the row prints no text line.
			/// </summary>
			public bool Covered;
			public bool HasText;
			/// <summary>
			/// A value of -1 means no text yet, and ReadRow then appends the line at the end.
			/// </summary>
			public int TextIndex = -1;
			public FontSizeType FontSizeType = FontSizeType.Normal;
		}
		#endregion

		#region [Страницы]
		[Serializable]
		private sealed class Page : ITemplatePrintInfoPage
		{
			private List<PageItem> items;

			/// <summary>
			/// The page keeps the list it is given, here the range GetRange returns for it.
			/// </summary>
			public Page(List<PageItem> items)
			{
				this.items = items;
			}

			public IEnumerable<ITemplatePrintInfoPageItem> PageItems
			{
				get
				{
					foreach (PageItem item in this.items)
						yield return item;
				}
			}
		}

		[Serializable]
		private sealed class PageItem : ITemplatePrintInfoPageItem
		{
			private PageItemType pageItemType;
			private string stringItem;
			private Bitmap bitmapItem;
			private FontSizeType fontSizeType;

			public PageItem(PageItemType pageItemType, string stringItem, Bitmap bitmapItem, FontSizeType fontSizeType)
			{
				this.pageItemType = pageItemType;
				this.stringItem = stringItem;
				this.bitmapItem = bitmapItem;
				this.fontSizeType = fontSizeType;
			}

			public PageItemType PageItemType
			{
				get
				{
					return this.pageItemType;
				}
			}

			public string StringItem
			{
				get
				{
					return this.stringItem;
				}
			}

			public Bitmap BitmapItem
			{
				get
				{
					return this.bitmapItem;
				}
			}

			public FontSizeType FontSizeType
			{
				get
				{
					return this.fontSizeType;
				}
			}
		}
		#endregion
	}
}
