/*
 * Base class for every document kind. It holds the LOCALDOC row fields and a dictionary of header
 * fields keyed by DocumentHeaderKey and stored as text. Save turns both into a DocumentDataSet,
 * and Load reads them back. Subclasses plug in through WriteHeader, WriteItems and ReadItems, and
 * CreateInstance picks the subclass from the stored document type. Point, firm, warehouse and
 * parent are kept as numbers, loaded on first read through the session and then cached. Setters
 * mark the document changed, Save clears the mark, and editing locks are taken and released
 * through DocumentGateway.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Документ: запись LOCALDOC и поля заголовка (LOCALDOCHEADER, пары DocumentHeaderKey -
	/// значение текстом). Новый документ получает номер (DOCID) при первом сохранении.
	/// </summary>
	[Serializable]
	public abstract class Document
	{
		/// <summary>
		/// Every on-demand lookup and Save below go through this session.
		/// </summary>
		[NonSerialized]
		private Session session;
		/// <summary>
		/// 0 means the document has never been saved. Save assigns a number from the gateway, and
		/// HasChildDocuments and CheckRequiredFields treat 0 as a new document.
		/// </summary>
		private int docID;
		private readonly DocumentType docType;
		private string docNumber = "";
		private DateTime docDate = DateTime.Now;
		private DocumentState docStatus = DocumentState.Opened;
		private int? parentDocID;
		private bool markedDeleted;
		/// <summary>
		/// Set by every setter through MarkChanged and by InitNew; cleared only by Save and Read.
		/// </summary>
		private bool hasChanges;
		private int? blockSAUserID;
		private string blockStation;
		/// <summary>
		/// Header values are never empty: SetHeader removes the key instead of storing "" or null.
		/// Numbers are written in the invariant culture and dates with ToLogDate, and the GetHeader
		/// helpers read them back the same way.
		/// </summary>
		private readonly Dictionary<DocumentHeaderKey, string> header = new Dictionary<DocumentHeaderKey, string>();

		/// <summary>
		/// Caches for the header-backed lookups. Read doesn't reset them because it only runs on
		/// freshly created instances.
		/// </summary>
		private SArea sarea;
		private Firm firm;
		private Warehouse warehouse;
		private Document parentDocument;

		protected Document(Session session, DocumentType docType)
		{
			this.session = session;
			this.docType = docType;
		}

		/// <summary>
		/// Начало нового документа: владелец - пользователь сеанса, дата - текущая.
		/// </summary>
		protected void InitNew()
		{
			// Needs session.CurUser. The owner number is stored as header text and read back by
			// OwnerUserID.
			SetHeader(DocumentHeaderKey.DocOwner, session.CurUser.UserID);
			hasChanges = true;
		}

		public Session Session
		{
			get { return session; }
		}

		public int DocID
		{
			get { return docID; }
		}

		public DocumentType DocType
		{
			get { return docType; }
		}

		public string DocNumber
		{
			get { return docNumber; }
			// null is stored as "", and Save then generates a number for it.
			set { docNumber = value ?? ""; MarkChanged(); }
		}

		public DateTime DocDate
		{
			get { return docDate; }
			set { docDate = value; MarkChanged(); }
		}

		public DocumentState DocStatus
		{
			get { return docStatus; }
		}

		public bool MarkedDeleted
		{
			get { return markedDeleted; }
			set { markedDeleted = value; MarkChanged(); }
		}

		/// <summary>Есть несохранённые изменения.</summary>
		public bool HasChanges
		{
			get { return hasChanges; }
		}

		/// <summary>Закрытый, переданный или удалённый документ не изменяется.</summary>
		public bool IsReadonly
		{
			// Example: an Opened document that is marked deleted is read-only, and Close throws
			// for it.
			get { return docStatus != DocumentState.Opened || markedDeleted; }
		}

		public string Comment
		{
			get { return GetHeader(DocumentHeaderKey.DocComment); }
			set { SetHeader(DocumentHeaderKey.DocComment, value); }
		}

		/// <summary>Точка продаж; задание точки ставит и её фирму.</summary>
		public SArea SArea
		{
			get
			{
				// Looked up once from the SArea header entry and then cached. While the entry is
				// missing, every read checks again and returns null.
				if (sarea == null)
				{
					int? id = GetHeaderInt(DocumentHeaderKey.SArea);
					if (id.HasValue)
						sarea = SArea.Find(id.Value, session);
				}
				return sarea;
			}
			set
			{
				sarea = value;
				SetHeader(DocumentHeaderKey.SArea, value == null ? (int?)null : value.SAreaID);
				// Clearing the point leaves Firm as it was, and so does setting a point that has
				// no firm. Reading value.Firm may load the firm through the point's own session.
				if (value != null && value.Firm != null)
					Firm = value.Firm;
			}
		}

		public Firm Firm
		{
			get
			{
				if (firm == null)
				{
					int? id = GetHeaderInt(DocumentHeaderKey.Firm);
					if (id.HasValue)
						firm = Firm.Find(id.Value, session);
				}
				return firm;
			}
			set
			{
				firm = value;
				SetHeader(DocumentHeaderKey.Firm, value == null ? (int?)null : value.FirmID);
			}
		}

		/// <summary>Склад документа.</summary>
		public Warehouse Warehouse
		{
			get
			{
				if (warehouse == null)
				{
					int? id = GetHeaderInt(DocumentHeaderKey.PrimaryWarehouse);
					if (id.HasValue)
						warehouse = Warehouse.Find(id.Value, session);
				}
				return warehouse;
			}
			set
			{
				warehouse = value;
				SetHeader(DocumentHeaderKey.PrimaryWarehouse, value == null ? (int?)null : value.WarehouseID);
			}
		}

		public Warehouse PrimaryWarehouse
		{
			get { return Warehouse; }
			set { Warehouse = value; }
		}

		/// <summary>Автор документа; null, если не записан.</summary>
		public int? OwnerUserID
		{
			get { return GetHeaderInt(DocumentHeaderKey.DocOwner); }
		}

		public string OwnerUserFullName
		{
			get
			{
				// No owner entry gives "", and so does an owner number for which User.Find returns
				// null.
				if (!OwnerUserID.HasValue)
					return "";
				User owner = User.Find(OwnerUserID.Value, session);
				return owner == null ? "" : owner.FullName;
			}
		}

		/// <summary>Документ-основание; null, если его нет.</summary>
		public Document ParentDocument
		{
			get
			{
				// Load throws NotFoundException when the parent row is gone, so reading this
				// property can throw instead of returning null.
				if (parentDocument == null && parentDocID.HasValue)
					parentDocument = Load(parentDocID.Value, session);
				return parentDocument;
			}
			protected set
			{
				parentDocument = value;
				// A parent that was never saved has DocID 0, and 0 is what gets stored.
				parentDocID = value == null ? (int?)null : value.DocID;
				MarkChanged();
			}
		}

		public string ParentDocNumber
		{
			get { return ParentDocument == null ? "" : ParentDocument.DocNumber; }
		}

		/// <summary>Дата документа-основания; null, если его нет.</summary>
		public DateTime? ParentDocDate
		{
			get { return ParentDocument == null ? (DateTime?)null : ParentDocument.DocDate; }
		}

		/// <summary>Есть документы, созданные на основании этого.</summary>
		public bool HasChildDocuments
		{
			// A new document (DocID 0) answers false without querying.
			get { return docID != 0 && new DocumentGateway(session.DataProvider).HasChildDocuments(docID); }
		}

		/// <summary>
		/// Проверяет, что обязательные реквизиты заданы; нет - DocumentException с перечнем.
		/// </summary>
		public void CheckRequiredFieldsValue()
		{
			List<string> missing = new List<string>();
			CheckRequiredFields(missing);
			if (missing.Count > 0)
				throw new DocumentException(string.Format(CultureStrings.RequiredFieldsMissing, string.Join(", ", missing.ToArray())));
		}

		/// <summary>Добавляет названия незаданных обязательных реквизитов.</summary>
		protected virtual void CheckRequiredFields(List<string> missing)
		{
			// A missing number is reported only for saved documents, because Save generates one
			// for a new document.
			if (docNumber.Length == 0 && docID != 0)
				missing.Add(CultureStrings.FieldDocNumber);
			// Goes through the Firm getter, which may load the firm from the header.
			if (Firm == null)
				missing.Add(CultureStrings.FieldFirm);
		}

		#region Блокировка

		/// <summary>Пользователь, заблокировавший документ для правки; null, если не заблокирован.</summary>
		public User BlockingUser
		{
			get { return blockSAUserID.HasValue ? User.Find(blockSAUserID.Value, session) : null; }
		}

		/// <summary>Рабочее место, с которого документ заблокирован.</summary>
		public string BlockingStation
		{
			get { return blockStation; }
		}

		/// <summary>Рабочее место, с которого документ заблокирован; "" - не заблокирован.</summary>
		public string BlockingMashineName
		{
			get { return blockStation ?? ""; }
		}

		/// <summary>
		/// Снимает блокировку документа, чья бы она ни была (пользователь с правом править
		/// документы, заблокированные другими).
		/// </summary>
		public void ReleaseBlockForce()
		{
			QueryParamCollection paramList = new QueryParamCollection();
			// {0} is the parameter prefix and {2} the DocID column, so the where clause compares
			// that column with a parameter named after it. Unlike ReleaseBlock, this doesn't
			// filter on who holds the lock.
			string sql = string.Format("update {1} set {3}=null, {4}=null where {2}={0}{2}",
				QueryParam.ParamsPref, SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID,
				SyncConst.LocalDoc.BlockSAUserID, SyncConst.LocalDoc.BlockStation);
			paramList.Add(new QueryParam(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocID, SyncConst.LocalDoc.DocID));
			PrepQuery query = new PrepQuery(sql, paramList);
			query.Parameters.SetValue(SyncConst.LocalDoc.DocID, docID);
			session.DataProvider.ExecuteNonQuery(query);
			// The local fields are cleared too, so BlockingUser reports no lock. Without this, a
			// later Save would write the old lock back into the row.
			blockSAUserID = null;
			blockStation = null;
		}

		/// <summary>Блокирует сохранённый документ за пользователем сеанса на этом компьютере.</summary>
		public bool TryBlock()
		{
			return TryBlock(Environment.MachineName);
		}

		/// <summary>
		/// Блокирует сохранённый документ за пользователем сеанса на рабочем месте; false, если его
		/// уже заблокировал другой пользователь.
		/// </summary>
		public bool TryBlock(string station)
		{
			int userID = session.CurUser.UserID;
			// The gateway decides whether the lock is taken. The local fields change only on
			// success, so a failed attempt leaves the last known holder in place.
			if (!new DocumentGateway(session.DataProvider).TryBlockDocument(docID, userID, station))
				return false;
			blockSAUserID = userID;
			blockStation = station;
			return true;
		}

		/// <summary>Снимает блокировку пользователя сеанса.</summary>
		public void ReleaseBlock()
		{
			int userID = session.CurUser.UserID;
			new DocumentGateway(session.DataProvider).ReleaseDocumentBlock(docID, userID);
			// The database release is always requested for the current user, but the local copy is
			// cleared only if this user held it. When blockSAUserID is null the comparison is
			// false.
			if (blockSAUserID == userID)
			{
				blockSAUserID = null;
				blockStation = null;
			}
		}

		#endregion

		internal void MarkChanged()
		{
			hasChanges = true;
		}

		#region Заголовок

		protected string GetHeader(DocumentHeaderKey key)
		{
			string value;
			// A missing key gives "", the same as a cleared field.
			return header.TryGetValue(key, out value) ? value : "";
		}

		protected int? GetHeaderInt(DocumentHeaderKey key)
		{
			string value = GetHeader(key);
			if (value.Length == 0)
				return null;
			// Parsed with the invariant culture to match SetHeader(int?). Text that isn't an
			// integer makes int.Parse throw FormatException.
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		protected DateTime? GetHeaderDate(DocumentHeaderKey key)
		{
			string value = GetHeader(key);
			if (value.Length == 0)
				return null;
			// Read back with DateTimeHelper.LogToDate, since SetHeader(DateTime?) writes dates
			// with ToLogDate.
			return DateTimeHelper.LogToDate(value);
		}

		/// <summary>Поля заголовка - в копию, кроме автора и блокировок.</summary>
		protected void CopyHeaderTo(Document copy)
		{
			// Writes into the copy's own dictionary, overwriting keys present in both. DocOwner
			// and GoodsListLocked are skipped, so the copy keeps its own values for them.
			foreach (KeyValuePair<DocumentHeaderKey, string> field in header)
				if (field.Key != DocumentHeaderKey.DocOwner && field.Key != DocumentHeaderKey.GoodsListLocked)
					copy.header[field.Key] = field.Value;
			copy.MarkChanged();
		}

		protected void SetHeader(DocumentHeaderKey key, string value)
		{
			// null and "" both remove the key. MarkChanged runs even when the value didn't
			// actually change.
			if (string.IsNullOrEmpty(value))
				header.Remove(key);
			else
				header[key] = value;
			MarkChanged();
		}

		protected void SetHeader(DocumentHeaderKey key, int? value)
		{
			SetHeader(key, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : null);
		}

		protected void SetHeader(DocumentHeaderKey key, DateTime? value)
		{
			SetHeader(key, value.HasValue ? value.Value.ToLogDate() : null);
		}

		#endregion

		#region Сохранение и загрузка

		/// <summary>
		/// Сохраняет документ. Новый получает номер (DOCID), а без номера документа - и его.
		/// </summary>
		public virtual void Save()
		{
			DocumentGateway gateway = new DocumentGateway(session.DataProvider);
			// Order matters: DOCID is taken first, then a missing document number is built from
			// the firm and date, so both exist before any row is built. If SaveDocument later
			// throws, both stay on the object and HasChanges stays true.
			if (docID == 0)
				docID = gateway.GetNextDocID();
			if (docNumber.Length == 0)
				docNumber = CreateDocumentNumber(session, Firm, docType, docDate);

			DocumentDataSet dataSet = new DocumentDataSet();
			DocumentDataSet.LOCALDOCRow docRow = dataSet.LOCALDOC.NewLOCALDOCRow();
			docRow.DOCID = docID;
			docRow.DOCTYPE = (int)docType;
			docRow.DOCNUM = docNumber;
			docRow.DOCDATE = docDate.ToLogDate();
			docRow.DOCSTATUS = (int)docStatus;
			if (parentDocID.HasValue) docRow.PARENTDOCID = parentDocID.Value; else docRow.SetPARENTDOCIDNull();
			int? sareaID = GetHeaderInt(DocumentHeaderKey.SArea);
			// SAREAID comes from the header entry, not from the cached sarea field.
			if (sareaID.HasValue) docRow.SAREAID = sareaID.Value; else docRow.SetSAREAIDNull();
			if (blockSAUserID.HasValue) docRow.BLOCKSAUSERID = blockSAUserID.Value; else docRow.SetBLOCKSAUSERIDNull();
			if (blockStation != null) docRow.BLOCKSTATION = blockStation; else docRow.SetBLOCKSTATIONNull();
			// DELFLAG is written as 1 or 0.
			docRow.DELFLAG = markedDeleted ? 1 : 0;
			dataSet.LOCALDOC.AddLOCALDOCRow(docRow);

			// WriteHeader runs before the header is turned into rows, so the fields it computes
			// are saved too.
			WriteHeader();
			foreach (KeyValuePair<DocumentHeaderKey, string> field in header)
			{
				DocumentDataSet.LOCALDOCHEADERRow headerRow = dataSet.LOCALDOCHEADER.NewLOCALDOCHEADERRow();
				headerRow.DOCID = docID;
				headerRow.FIELDKEY = (int)field.Key;
				headerRow.FIELDVALUE = field.Value;
				dataSet.LOCALDOCHEADER.AddLOCALDOCHEADERRow(headerRow);
			}
			// Subclasses add their item rows to the same data set, which the gateway then saves in
			// one call.
			WriteItems(dataSet);

			gateway.SaveDocument(dataSet);
			hasChanges = false;
		}

		/// <summary>
		/// Закрывает (проводит) документ: дальше он только для чтения.
		/// </summary>
		public virtual void Close()
		{
			if (IsReadonly)
				throw new DocumentException(string.Format(CultureStrings.DocumentReadonly, docNumber));
			// The status changes before Save, so the row that is written already carries Closed.
			docStatus = DocumentState.Closed;
			Save();
		}

		/// <summary>Поля заголовка, вычисляемые при сохранении (суммы …).</summary>
		protected virtual void WriteHeader()
		{
		}

		protected virtual void WriteItems(DocumentDataSet dataSet)
		{
		}

		protected virtual void ReadItems(DocumentDataSet dataSet)
		{
		}

		private void Read(DocumentDataSet.LOCALDOCRow docRow, DocumentDataSet dataSet)
		{
			docID = docRow.DOCID;
			docNumber = docRow.IsDOCNUMNull() ? "" : docRow.DOCNUM;
			docDate = docRow.IsDOCDATENull() ? DateTime.MinValue : DateTimeHelper.LogToDate(docRow.DOCDATE);
			docStatus = (DocumentState)docRow.DOCSTATUS;
			parentDocID = docRow.IsPARENTDOCIDNull() ? (int?)null : docRow.PARENTDOCID;
			markedDeleted = docRow.DELFLAG != 0;
			blockSAUserID = docRow.IsBLOCKSAUSERIDNull() ? (int?)null : docRow.BLOCKSAUSERID;
			blockStation = docRow.IsBLOCKSTATIONNull() ? null : docRow.BLOCKSTATION;
			header.Clear();
			// The data set can hold several documents (Find loads them together), so only header
			// rows with this DOCID are taken. Rows with a null value are skipped.
			foreach (DocumentDataSet.LOCALDOCHEADERRow headerRow in dataSet.LOCALDOCHEADER)
				if (headerRow.DOCID == docID && !headerRow.IsFIELDVALUENull())
					header[(DocumentHeaderKey)headerRow.FIELDKEY] = headerRow.FIELDVALUE;
			ReadItems(dataSet);
			// Reset after ReadItems, so values set while reading don't count as edits.
			hasChanges = false;
		}

		/// <summary>
		/// Документ по номеру (DOCID) с его позициями; нет такого - NotFoundException.
		/// </summary>
		public static Document Load(int docID, Session session)
		{
			return Load(docID, true, session);
		}

		/// <summary>
		/// Документ по номеру (DOCID), с позициями, если loadItems; нет такого - NotFoundException.
		/// </summary>
		public static Document Load(int docID, bool loadItems, Session session)
		{
			DocumentDataSet dataSet = new DocumentDataSet();
			new DocumentGateway(session.DataProvider).LoadDocument(docID, dataSet, loadItems);
			// A missing row throws NotFoundException instead of returning null, unlike the
			// directory Find methods.
			if (dataSet.LOCALDOC.Count == 0)
				throw new NotFoundException(string.Format(CultureStrings.DocNotFound, docID));
			return FromRow(dataSet.LOCALDOC[0], dataSet, session);
		}

		/// <summary>
		/// Документ по номеру (DOCID), с позициями, если loadItems; нет такого - NotFoundException.
		/// </summary>
		public static Document LoadDocument(int docID, bool loadItems, Session session)
		{
			return Load(docID, loadItems, session);
		}

		/// <summary>
		/// Документы, отвечающие фильтру (с позициями, если loadItems).
		/// </summary>
		public static Document[] Find(DocumentFilter filter, bool loadItems, Session session)
		{
			DocumentDataSet dataSet = new DocumentDataSet();
			// A filter that matches nothing gives an empty array.
			new DocumentGateway(session.DataProvider).LoadDocument(filter, dataSet, loadItems);
			List<Document> result = new List<Document>();
			foreach (DocumentDataSet.LOCALDOCRow row in dataSet.LOCALDOC)
				result.Add(FromRow(row, dataSet, session));
			return result.ToArray();
		}

		private static Document FromRow(DocumentDataSet.LOCALDOCRow row, DocumentDataSet dataSet, Session session)
		{
			Document document = CreateInstance((DocumentType)row.DOCTYPE, session);
			document.Read(row, dataSet);
			return document;
		}

		/// <summary>
		/// Пустой документ данного вида (без начальных значений нового).
		/// </summary>
		internal static Document CreateInstance(DocumentType docType, Session session)
		{
			// Task kinds (…2Do) are caught first and become a TaskDocument that keeps its own
			// type. For example, Invoice2Do gives a TaskDocument, not an Invoice. Any type the
			// switch doesn't list throws DocumentException.
			if (GetBaseDocumentType(docType) != docType)
				return new TaskDocument(session, docType);
			switch (docType)
			{
				case DocumentType.Invoice:
					return new Invoice(session, docType);
				case DocumentType.Inventory:
				case DocumentType.WriteOffDoc:
					return new Inventory(session, docType);
				case DocumentType.DiscardingCertificate:
				case DocumentType.DiscardingInvoice:
					return new DiscardingCertificate(session, docType);
				case DocumentType.DeliveryOrder:
				case DocumentType.ServiceOrder:
					return new DeliveryOrder(session, docType);
				case DocumentType.BillPaid:
					return new BillPaid(session, docType);
				case DocumentType.BillToPay:
					return new BillToPay(session, docType);
				case DocumentType.Expenditure:
					return new Expenditure(session, docType);
				case DocumentType.ExpenditureRefund:
				case DocumentType.ExpenditureRefundReceipt:
				case DocumentType.ExpenditureRefund4:
					return new ExpenditureRefund(session, docType);
				case DocumentType.TaxBill:
					return new TaxBill(session, docType);
				case DocumentType.CashInOrder:
					return new CashInOrder(session, docType);
				case DocumentType.CashOutOrder:
					return new CashOutOrder(session, docType);
				case DocumentType.Relocation:
				case DocumentType.RelocationReceipt:
					return new Relocation(session, docType);
				default:
					throw new DocumentException(string.Format(CultureStrings.UnknownDocumentType, docType));
			}
		}

		/// <summary>
		/// Вид документа, для которого дано задание (…2Do); у остальных - он сам.
		/// </summary>
		public static DocumentType GetBaseDocumentType(DocumentType docType)
		{
			switch (docType)
			{
				case DocumentType.Invoice2Do: return DocumentType.Invoice;
				case DocumentType.Inventory2Do: return DocumentType.Inventory;
				case DocumentType.BillToPay2Do: return DocumentType.BillToPay;
				case DocumentType.Expenditure2Do: return DocumentType.Expenditure;
				case DocumentType.Relocation2Do: return DocumentType.Relocation;
				case DocumentType.ExpenditureRefund2Do: return DocumentType.ExpenditureRefund;
				default: return docType;
			}
		}

		/// <summary>
		/// Новый номер документа: «фирма-ггММдд-порядковый номер» (порядковый - из PKHOLDER,
		/// LOCALDOC.DOCNUM).
		/// </summary>
		public static string CreateDocumentNumber(Session session, Firm firm, DocumentType docType, DateTime docDate)
		{
			// Example: firm 7 and serial 42 give "7-", then the date as six digits yyMMdd, then
			// "-42". Without a firm the prefix is 0. The serial comes from a single GetNextID key
			// shared by every firm and document type.
			int serial = session.DataProvider.GetNextID(SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocNum);
			return string.Format(CultureInfo.InvariantCulture, "{0}-{1:yyMMdd}-{2}",
				firm == null ? 0 : firm.FirmID, docDate, serial);
		}

		#endregion

		/// <summary>Название вида документа.</summary>
		public string DocName
		{
			// Gives the enum member name as text, not a localized title.
			get { return docType.ToString(); }
		}

		public override string ToString()
		{
			return docNumber;
		}
	}
}
