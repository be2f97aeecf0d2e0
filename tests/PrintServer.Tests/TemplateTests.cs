/*
 * Builds a cheque template in code, saves and reloads it, fills it with receipt data and renders
 * it to text, checking the layout row by row. MakeTemplate and FillReceipt are internal so that
 * ServerTests sends this same cheque to the print server. The template holds layout only, so the
 * receipt data is applied after loading. PrintedLines renders for a 40-column tape and flattens
 * every page item to "Type:Text".
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;
using QuaneRen.Globals.PrintService.Templates.Cheque.Components;
using QuaneRen.Globals.PrintService.Templates.Cheque.Positions;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.TemplatePrintInfo.CorePrint;
using QuaneRen.Globals.Units;
using Xunit;

namespace PrintServer.Tests
{
	public class TemplateTests
	{
		/// <summary>
		/// A cheque: a header row with the receipt number and date, a block with a barcode, the body's
		/// positions and sums, a footer row with the waiter.
		/// </summary>
		internal static ChequeBodyTemplate MakeTemplate()
		{
			ChequeBodyTemplate template = new ChequeBodyTemplate(TemplateType.Cheque);
			// A new Cheque template already has its bands in Childs. Index 0 is used as the header
			// and index 2 as the footer, and index 1 is left alone.
			TemplateBand header = (TemplateBand)template.Childs[0];
			TemplateBand footer = (TemplateBand)template.Childs[2];

			CommonPropertyTemplateBand headerRow = new CommonPropertyTemplateBand();
			header.Childs.Add(headerRow);
			ChequeReceiptNumberLabel number = new ChequeReceiptNumberLabel();
			headerRow.Childs.Add(number);
			// Sizes and locations are in characters. The number takes 12 columns from column 0 and
			// the date 16 columns from column 24, so the date ends exactly at column 40 (24 + 16)
			// of the tape.
			number.TextSize = new Size(12, 1);
			ChequeReceiptDateTimeLabel date = new ChequeReceiptDateTimeLabel();
			headerRow.Childs.Add(date);
			date.TextLocation = new Point(24, 0);
			date.TextSize = new Size(16, 1);

			CompositeTemplateItemBand block = new CompositeTemplateItemBand();
			header.Childs.Add(block);
			ChequeReceiptBarcodeLabel barcode = new ChequeReceiptBarcodeLabel();
			block.Childs.Add(barcode);
			barcode.Barcode = "4601234567893";
			// The header is raised to 3 rows to hold the text row and the barcode block, and its
			// width is kept.
			header.TextSize = new Size(header.TextSize.Width, 3);

			CommonPropertyTemplateBand footerRow = new CommonPropertyTemplateBand();
			footer.Childs.Add(footerRow);
			ChequeReceiptWaiterLabel waiter = new ChequeReceiptWaiterLabel();
			footerRow.Childs.Add(waiter);
			waiter.TextSize = new Size(20, 1);
			footer.TextSize = new Size(footer.TextSize.Width, 1);
			return template;
		}

		internal static void FillReceipt(ChequeBodyTemplate template)
		{
			// The amounts add up: 2 × 15000 = 30000, and 30000 + 9000 = 39000, which is the total
			// and the sum below. Both discounts are zero.
			template.AddPosition(new ChequeReceiptPosition("Bread", new Quantity(2, Quantity.QuantityTypes.Piece), 101,
				new Money(15000L), new Money(30000L), new Money(0L)));
			template.AddPosition(new ChequeReceiptPosition("Milk", new Quantity(1, Quantity.QuantityTypes.Piece), 102,
				new Money(9000L), new Money(9000L), new Money(0L)));
			template.AddSummaryPosition(ReceiptSummaryPositionType.Total, new Money(39000L));
			template.AddSummaryPosition(ReceiptSummaryPositionType.Sum, new Money(39000L));
			// The values printed by the header and footer labels come from this data source, keyed
			// by service item.
			ExpressionDataSource ds = new ExpressionDataSource();
			ds[TemplateServiceInfo.ServiceItem.ReceiptNumber] = "123";
			ds[TemplateServiceInfo.ServiceItem.ReceiptDateTime] = "13.12.2026 12:00";
			ds[TemplateServiceInfo.ServiceItem.ReceiptWaiter] = "Anna";
			template.SetExpressionDataSource(ds);
		}

		internal static List<string> PrintedLines(ITemplatePrintInfo info)
		{
			// The height of 0 is set together with tape mode at a width of 40. Items from all
			// pages are joined in order.
			info.IsTape = true;
			info.PageSize = new Size(40, 0);
			info.FontRatio = new FontRatio();
			info.CreatePages();
			List<string> lines = new List<string>();
			foreach (ITemplatePrintInfoPage page in info.Pages)
				foreach (ITemplatePrintInfoPageItem item in page.PageItems)
					lines.Add(item.PageItemType + ":" + item.StringItem);
			return lines;
		}

		[Fact]
		public void ChequeSavedAndLoadedPrintsItsRows()
		{
			ChequeBodyTemplate template = MakeTemplate();
			MemoryStream stream = new MemoryStream();
			template.SaveState(stream);
			// Rewinding is needed so LoadState reads what SaveState just wrote. Only the layout
			// goes through the stream, which is why FillReceipt runs afterwards.
			stream.Position = 0;
			ChequeBodyTemplate loaded = new ChequeBodyTemplate(TemplateType.Cheque);
			loaded.LoadState(stream);
			FillReceipt(loaded);

			List<string> lines = PrintedLines(loaded.GetTemplatePrinter());
			// Money columns are built with Money's own formatting, so no number format is
			// hard-coded.
			string sep = new string('-', 40);
			Assert.Equal(new string[] {
				"String:Чек № 123               13.12.2026 12:00",
				"Barcode:4601234567893",
				"String:Наименование  Кол.    Цена Скидка  Сумма",
				"String:" + sep,
				"String:Bread",
				"String:" + Columns("2", 15000L, 30000L),
				"String:Milk",
				"String:" + Columns("1", 9000L, 9000L),
				"String:" + sep,
				"String:Сумма" + (" " + new Money(39000L)).PadLeft(35),
				"String:Итого" + (" " + new Money(39000L)).PadLeft(35),
				"String:Официант: Anna",
			}, lines.ToArray());
		}

		/// <summary>
		/// A position row when the name has a row of its own: quantity 6, price 8, discount 7, worth 7.
		/// </summary>
		private static string Columns(string quantity, long price, long worth)
		{
			// Example: quantity "2" padded to 6, plus price to 8, discount to 7 and worth to 7,
			// makes 28 characters. Padding left to 40 then pushes the columns to the right edge
			// under the name row.
			string columns = quantity.PadLeft(6) + (" " + new Money(price)).PadLeft(8) +
				(" " + new Money(0L)).PadLeft(7) + (" " + new Money(worth)).PadLeft(7);
			return columns.PadLeft(40);
		}
	}
}
