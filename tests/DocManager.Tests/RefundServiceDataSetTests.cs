/*
 * Round-trips a typed RefundServiceDataSet through BinaryFormatter in memory and checks that the
 * copy comes back typed: the header is read through its typed SRecNum property, and its relation
 * to the position rows survives, giving one position, while the relation to payment rows yields
 * none.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using QuaneRen.MP2003.Globals.OnlineServices;
using Xunit;

namespace DocManager.Tests
{
	/// <summary>
	/// The refund service's receipts as the receipt search (FindReceiptForm) gets them over remoting: the set comes
	/// back with typed tables, rows and relations.
	/// </summary>
	public class RefundServiceDataSetTests
	{
		[Fact]
		public void ReceivedSetKeepsTypedRowsAndRelations()
		{
			RefundServiceDataSet sent = new RefundServiceDataSet();
			RefundServiceDataSet.ReceiptHeaderRow header = sent.ReceiptHeader.NewReceiptHeaderRow();
			// Columns are set through the string indexer; the RecId of 7 on both rows is what
			// links the position to its header.
			header["RecId"] = 7;
			header["SRecNum"] = 15;
			header["ReceiptSum"] = 120.5m;
			sent.ReceiptHeader.Rows.Add(header);
			RefundServiceDataSet.ReceiptPositionRow position = sent.ReceiptPosition.NewReceiptPositionRow();
			position["RecId"] = 7;
			position["ArtCode"] = 1001;
			position["ArtName"] = "Чайник";
			position["Quantity"] = 1m;
			sent.ReceiptPosition.Rows.Add(position);

			RefundServiceDataSet received;
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, sent);
				// The stream is rewound, because Deserialize reads from the current position,
				// which Serialize left at the end.
				stream.Position = 0;
				received = (RefundServiceDataSet)formatter.Deserialize(stream);
			}

			Assert.Equal(1, received.ReceiptHeader.Count);
			RefundServiceDataSet.ReceiptHeaderRow receivedHeader = received.ReceiptHeader[0];
			Assert.Equal(15, receivedHeader.SRecNum);
			RefundServiceDataSet.ReceiptPositionRow[] positions = receivedHeader.GetReceiptPositionRows();
			Assert.Single(positions);
			Assert.Equal("Чайник", positions[0].ArtName);
			Assert.Empty(receivedHeader.GetReceiptPaymentRows());
		}
	}
}
