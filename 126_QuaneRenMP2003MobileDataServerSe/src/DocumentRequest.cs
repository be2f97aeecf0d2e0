/*
 * Turns pending outlet orders into stored local documents, one database transaction per order,
 * over a single connection. ImportDocRequests loads the order headers and skips flagged ones. For
 * each remaining order it reserves a document ID, then inside a transaction has ImportDocRequest
 * build and save the document, marks the order as imported and clears its problem record.
 * ImportDocRequest copies the header fields and has FillItem fill every item, summing item totals
 * into two headers added through AddHeader. Any failure rolls back and records the reason through
 * SaveProblem, whose own errors are only logged, so the loop always moves on to the next order.
 */
using System;
using System.Data;
using System.Globalization;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents
{
	/// <summary>
	/// Импорт заказов точек продаж (DOCREQUEST, DOCREQUESTHEADER, DOCREQUESTITEMS) в документы
	/// (LOCALDOC, LOCALDOCHEADER, LOCALDOCITEMS) базы из настроек программы.
	/// </summary>
	internal static class DocumentRequest
	{
		/// <summary>
		/// Номер обновления принятого заказа: такие заказы больше не загружаются.
		/// </summary>
		private const int ImportedUpdateNum = -1;

		/// <summary>
		/// Каждый ещё не принятый заказ становится открытым документом того же вида, номера и даты
		/// с полями заголовка заказа; позиции - с наименованиями из справочника, цена заказа -
		/// цена с НДС. Заказ, который принять не удалось, остаётся непринятым и попадает в
		/// проблемные документы (PROBLEMDOC) с причиной; принятый оттуда удаляется.
		/// </summary>
		public static void ImportDocRequests()
		{
			DataProvider dataProvider = new DataProvider();
			dataProvider.Connect(true);
			try
			{
				DocRequestGateway requestGateway = new DocRequestGateway(dataProvider);
				DocumentDataSet.DOCREQUESTDataTable requests = new DocumentDataSet.DOCREQUESTDataTable();
				requestGateway.LoadAllDocumentHeader(new int[0], requests);
				foreach (DocumentDataSet.DOCREQUESTRow request in requests)
				{
					// Any nonzero DELFLAG skips the order silently, with no problem record.
					if (request.DELFLAG != 0)
						continue;
					try
					{
						// Ключ резервируется вне транзакции (внутри неё база его не выдаёт).
						int newDocID = new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(dataProvider).GetNextDocID();
						dataProvider.BeginTransaction();
						ImportDocRequest(dataProvider, request.DOCID, request.SAREAID, newDocID);
						// Both steps run before Commit, so an exception in either is caught below
						// and undone by the same rollback as the saved document.
						requestGateway.SetUpdateNum(request.DOCID, request.SAREAID, ImportedUpdateNum);
						requestGateway.DeleteProblemDoc(request.DOCID, request.SAREAID);
						dataProvider.Commit();
						Log.Write(string.Format(CultureStrings.DocRequestImported, request.DOCID, request.SAREAID, newDocID),
							Log.MessageType.Information);
					}
					catch (Exception ex)
					{
						// The check is needed because GetNextDocID or BeginTransaction can throw
						// before any transaction is open.
						if (dataProvider.InTransaction)
							dataProvider.Rollback();
						Log.Write(ex, null);
						// Runs after the rollback, outside any transaction, so the problem record
						// persists even though the import was undone.
						SaveProblem(requestGateway, request, ex.Message);
					}
				}
			}
			finally
			{
				// Per-order exceptions are caught inside the loop, so only a failure to load the
				// headers reaches here; the connection is closed either way.
				dataProvider.Disconnect();
			}
		}

		/// <summary>Документ по заказу под номером newDocID (DOCID).</summary>
		private static void ImportDocRequest(DataProvider dataProvider, int docID, int sareaID, int newDocID)
		{
			DocumentDataSet requestSet = new DocumentDataSet();
			new DocRequestGateway(dataProvider).LoadDocument(docID, sareaID, requestSet, true);
			// A missing order becomes a DocumentException, which the caller turns into a problem
			// record like any other failure.
			if (requestSet.DOCREQUEST.Rows.Count == 0)
				throw new DocumentException(string.Format(CultureStrings.DocRequestNotFound, docID, sareaID));
			DocumentDataSet.DOCREQUESTRow request = requestSet.DOCREQUEST[0];
			// A null DOCTYPE is passed to the converter as -1.
			DocumentType docType = TypeConverter.ToDocumentType(request.IsDOCTYPENull() ? -1 : request.DOCTYPE);

			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(dataProvider);
			DocumentDataSet docSet = new DocumentDataSet();

			DocumentDataSet.LOCALDOCRow docRow = docSet.LOCALDOC.NewLOCALDOCRow();
			docRow.DOCID = newDocID;
			docRow.DOCTYPE = (int)docType;
			docRow.DOCNUM = request.IsDOCNUMNull() ? "" : request.DOCNUM;
			// A missing date falls back to the current time via ToLogDate, and a missing number
			// above falls back to an empty string.
			docRow.DOCDATE = request.IsDOCDATENull() ? DateTime.Now.ToLogDate() : request.DOCDATE;
			docRow.DOCSTATUS = (int)DocumentState.Opened;
			docRow.SAREAID = sareaID;
			docSet.LOCALDOC.AddLOCALDOCRow(docRow);

			foreach (DocumentDataSet.DOCREQUESTHEADERRow field in requestSet.DOCREQUESTHEADER)
			{
				// The order's own totals are dropped because they are recomputed from the items
				// and added after the loop; copying them too would duplicate those DOCID/FIELDKEY
				// keys.
				if (field.FIELDKEY == (int)DocumentHeaderKey.SumTotal || field.FIELDKEY == (int)DocumentHeaderKey.SumTotalVAT)
					continue;
				DocumentDataSet.LOCALDOCHEADERRow headerRow = docSet.LOCALDOCHEADER.NewLOCALDOCHEADERRow();
				headerRow.DOCID = newDocID;
				headerRow.FIELDKEY = field.FIELDKEY;
				if (field.IsFIELDVALUENull()) headerRow.SetFIELDVALUENull(); else headerRow.FIELDVALUE = field.FIELDVALUE;
				docSet.LOCALDOCHEADER.AddLOCALDOCHEADERRow(headerRow);
			}
			// The order's own SArea header wins; sareaID is added only when the order carried
			// none.
			if (docSet.LOCALDOCHEADER.FindByDOCIDFIELDKEY(newDocID, (int)DocumentHeaderKey.SArea) == null)
				AddHeader(docSet, newDocID, DocumentHeaderKey.SArea, sareaID);

			// Totals accumulate from each item's ITEMSUMTOTAL and ITEMSUMTOTALVAT and are then
			// narrowed to int for the header text, e.g. item totals 1000 and 2500 give a SumTotal
			// of "3500".
			Money sumTotal = new Money(0L);
			Money sumTotalVAT = new Money(0L);
			ArticleGateway articleGateway = new ArticleGateway(dataProvider);
			foreach (DocumentDataSet.DOCREQUESTITEMSRow item in requestSet.DOCREQUESTITEMS)
			{
				DocumentDataSet.LOCALDOCITEMSRow itemRow = docSet.LOCALDOCITEMS.NewLOCALDOCITEMSRow();
				itemRow.DOCID = newDocID;
				FillItem(articleGateway, new TaxGateway(dataProvider), item, itemRow);
				docSet.LOCALDOCITEMS.AddLOCALDOCITEMSRow(itemRow);
				sumTotal += new Money((long)itemRow.ITEMSUMTOTAL);
				sumTotalVAT += new Money((long)itemRow.ITEMSUMTOTALVAT);
			}
			AddHeader(docSet, newDocID, DocumentHeaderKey.SumTotal, (int)sumTotal.Amount);
			AddHeader(docSet, newDocID, DocumentHeaderKey.SumTotalVAT, (int)sumTotalVAT.Amount);

			// The document row, its headers and its items are saved in one call.
			docGateway.SaveDocument(docSet);
		}

		/// <summary>
		/// Позиция заказа: упаковка и товар из справочника (нет упаковки - DocumentException),
		/// количество - в виде количества упаковки, цена заказа - с НДС ставки налоговой группы товара.
		/// </summary>
		private static void FillItem(ArticleGateway articleGateway, TaxGateway taxGateway,
			DocumentDataSet.DOCREQUESTITEMSRow item, DocumentDataSet.LOCALDOCITEMSRow itemRow)
		{
			ArticleDataSet.PACKDataTable packs = new ArticleDataSet.PACKDataTable();
			// A null PACKID leaves the table empty, so it fails the same way as an unknown pack,
			// with an empty ID in the message.
			if (!item.IsPACKIDNull())
				articleGateway.LoadPackByID(item.PACKID, packs);
			if (packs.Rows.Count == 0)
				throw new DocumentException(string.Format(CultureStrings.DocRequestPackNotFound,
					item.IsPACKIDNull() ? "" : item.PACKID.ToString(CultureInfo.InvariantCulture), item.ITEMNUM));
			DataRow pack = packs.Rows[0];
			// The article comes from the pack; the item's own ARTID is used only when the pack's
			// ArtID is null.
			int artID = ToInt(pack[SyncConst.Pack.ArtID], item.IsARTIDNull() ? 0 : item.ARTID);

			ArticleDataSet.ARTDataTable arts = new ArticleDataSet.ARTDataTable();
			articleGateway.LoadArtByID(artID, arts);
			// A missing article is not an error: the item keeps code 0, an empty name and no tax.
			DataRow art = arts.Rows.Count == 0 ? null : arts.Rows[0];
			int unitID = ToInt(pack[SyncConst.Pack.UnitID], 0);
			ArticleDataSet.UNITDataTable units = new ArticleDataSet.UNITDataTable();
			articleGateway.LoadUnit(unitID, units);

			// The rate stays zero without an article, tax group or group row; then the net price
			// equals the price with VAT.
			Percent taxRate = new Percent(0);
			if (art != null && !(art[SyncConst.ART.TaxGrpID] is DBNull))
			{
				ArticleDataSet.TAXGRPDataTable taxGrps = new ArticleDataSet.TAXGRPDataTable();
				taxGateway.LoadTaxGrp(ToInt(art[SyncConst.ART.TaxGrpID], 0), taxGrps);
				if (taxGrps.Rows.Count > 0)
					taxRate = new Percent((uint)ToInt(taxGrps.Rows[0][SyncConst.TaxGrp.TaxGrpRate], 0));
			}

			// The pack's PackDType sets the quantity type, defaulting to Piece when null.
			Quantity quantity = new Quantity(item.QUANTITY,
				(Quantity.QuantityTypes)ToInt(pack[SyncConst.Pack.PackDType], (int)Quantity.QuantityTypes.Piece));
			Money priceVAT = new Money((long)item.PRICE);
			// The net price is the VAT-inclusive price minus the tax contained in it.
			Money price = priceVAT - priceVAT.GetInTax(taxRate);
			Money sumVAT = priceVAT * quantity;
			// The net sum is derived from the VAT-inclusive sum in the same way, not from the net
			// price times quantity.
			Money sum = sumVAT - sumVAT.GetInTax(taxRate);

			itemRow.ITEMNUM = item.ITEMNUM;
			itemRow.ARTID = artID;
			itemRow.ARTCODE = art == null ? 0 : ToInt(art[SyncConst.ART.ArtCode], 0);
			itemRow.ARTNAME = art == null ? "" : Convert.ToString(art[SyncConst.ART.ArtName]);
			itemRow.BARCODE = "";
			itemRow.PACKID = ToInt(pack[SyncConst.Pack.PackID], 0);
			itemRow.PACKNAME = Convert.ToString(pack[SyncConst.Pack.PackName]);
			itemRow.UNITID = unitID;
			itemRow.UNITNAME = units.Rows.Count == 0 ? "" : Convert.ToString(units.Rows[0][SyncConst.Unit.UnitName]);
			itemRow.QUANTITY = item.QUANTITY;
			// No remaining quantity is known for an order item, so it is left null.
			itemRow.SetRESTQUANTITYNull();
			itemRow.PRICE = (int)price.Amount;
			itemRow.PRICEVAT = (int)priceVAT.Amount;
			itemRow.ITEMSUM = (int)sum.Amount;
			itemRow.ITEMSUMVAT = (int)sumVAT.Amount;
			// With no discount (DISCOUNTSUM 0), the totals equal the plain sums.
			itemRow.ITEMSUMTOTAL = (int)sum.Amount;
			itemRow.ITEMSUMTOTALVAT = (int)sumVAT.Amount;
			itemRow.DISCOUNTSUM = 0;
		}

		/// <summary>
		/// Header values are stored as text; the invariant culture keeps numbers free of locale
		/// formatting, so 3500 is written as "3500".
		/// </summary>
		private static void AddHeader(DocumentDataSet docSet, int docID, DocumentHeaderKey key, int value)
		{
			DocumentDataSet.LOCALDOCHEADERRow headerRow = docSet.LOCALDOCHEADER.NewLOCALDOCHEADERRow();
			headerRow.DOCID = docID;
			headerRow.FIELDKEY = (int)key;
			headerRow.FIELDVALUE = value.ToString(CultureInfo.InvariantCulture);
			docSet.LOCALDOCHEADER.AddLOCALDOCHEADERRow(headerRow);
		}

		/// <summary>Непринятый заказ - в проблемные документы с причиной.</summary>
		private static void SaveProblem(DocRequestGateway requestGateway, DocumentDataSet.DOCREQUESTRow request, string problem)
		{
			// Errors here are logged and swallowed so that one bad order cannot stop the import
			// loop; the order is then left without a problem record.
			try
			{
				DocumentDataSet.PROBLEMDOCDataTable table = new DocumentDataSet.PROBLEMDOCDataTable();
				DocumentDataSet.PROBLEMDOCRow row = table.NewPROBLEMDOCRow();
				row.DOCID = request.DOCID;
				row.SAREAID = request.SAREAID;
				if (request.IsDOCDATENull()) row.SetDOCDATENull(); else row.DOCDATE = request.DOCDATE;
				row.PROBLEMTEXT = problem;
				table.AddPROBLEMDOCRow(row);
				requestGateway.SaveProblemDoc(table);
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
			}
		}

		/// <summary>
		/// Null or DBNull gives the default; any other value goes through Convert.ToInt32, so a
		/// non-numeric string throws, and in FillItem that becomes the order's problem.
		/// </summary>
		private static int ToInt(object value, int defaultValue)
		{
			return value == null || value is DBNull ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}
