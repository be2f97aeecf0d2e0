/*
 * Holds requests sent to the centre: each request is one REQUESTREGISTRY row plus a key-value map
 * of fields stored as REQUESTREGISTRYITEMS rows, and it may own child requests. Subclasses only
 * pick a kind number and map their typed properties onto integer field keys through the protected
 * Get/Set helpers, which keep every value as a string. Saving walks the tree three times:
 * ReserveIDs numbers new requests and links children to their parent, MarkSent stamps the whole
 * tree when sending, and AddRows flattens the tree into one data set that the gateway saves. Load
 * runs the reverse path: it builds every row first and then links children to parents. Once a
 * request is sent, Save, SaveAndSend and Delete throw on it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Заявка в центр (создать или изменить товар, контрагента, штрихкод; запросить остатки):
	/// запись REQUESTREGISTRY и её поля парами ключ - значение (REQUESTREGISTRYITEMS). Заявка может
	/// иметь дочерние заявки (упаковки товара). «Отправленная» заявка (ISSENT = 1) передана на
	/// отправку синхронизации и больше не изменяется.
	/// </summary>
	[Serializable]
	public abstract class RequestBase<T> where T : RequestBase<T>
	{
		/// <summary>Ключ поля «целевая система».</summary>
		protected const int FieldTargetSystem = 1;

		/// <summary>
		/// The session is not serialized, so a deserialized request has a null session until one is
		/// set, and any save, delete or ID reservation needs it.
		/// </summary>
		[NonSerialized]
		private Session session;
		/// <summary>
		/// Zero means the request has never been saved; ReserveIDs replaces it with a
		/// database-issued number on the first save.
		/// </summary>
		private int requestID;
		private T parentRequest;
		private readonly List<T> childRequests = new List<T>();
		private bool isSent;
		/// <summary>
		/// New requests keep their creation time; Load overwrites it with the stored time, or with
		/// DateTime.MinValue when that column is null.
		/// </summary>
		private DateTime requestTime = DateTime.Now;
		private DateTime? sendTime;
		/// <summary>
		/// Field key to raw string value; a missing key and an empty string both read back as "",
		/// so the getters cannot tell them apart.
		/// </summary>
		private readonly Dictionary<int, string> fields = new Dictionary<int, string>();

		protected RequestBase(Session session)
		{
			this.session = session;
		}

		/// <summary>Вид заявки (REQUESTTYPE), свой у каждого класса заявок.</summary>
		protected abstract int RequestKind { get; }

		public Session Session
		{
			get { return session; }
		}

		public int RequestID
		{
			get { return requestID; }
		}

		/// <summary>Заявка, в которую входит эта; null у основной.</summary>
		public T ParentRequest
		{
			get { return parentRequest; }
		}

		public List<T> ChildRequests
		{
			get { return childRequests; }
		}

		public bool IsSent
		{
			get { return isSent; }
		}

		public DateTime RequestTime
		{
			get { return requestTime; }
		}

		/// <summary>Время отправки; null у неотправленной.</summary>
		public DateTime? SendTime
		{
			get { return sendTime; }
		}

		public SystemType TargetSystem
		{
			// A request with no target field reads as system 0.
			get { return (SystemType)GetInt(FieldTargetSystem, 0); }
			set { SetInt(FieldTargetSystem, (int)value); }
		}

		#region Поля

		protected string GetString(int key)
		{
			string value;
			// A missing key gives "" rather than null, so callers can test Length without a null
			// check.
			return fields.TryGetValue(key, out value) ? value : "";
		}

		protected void SetString(int key, string value)
		{
			// Setting null drops the key, so that field gets no REQUESTREGISTRYITEMS row on the
			// next save.
			if (value == null)
				fields.Remove(key);
			else
				fields[key] = value;
		}

		protected int? GetInt(int key)
		{
			string value = GetString(key);
			// Example: "42" gives 42 and "" gives null; a stored value that is not an integer
			// makes int.Parse throw FormatException.
			return value.Length == 0 ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture);
		}

		protected int GetInt(int key, int defaultValue)
		{
			int? value = GetInt(key);
			return value.HasValue ? value.Value : defaultValue;
		}

		protected void SetInt(int key, int? value)
		{
			// The invariant culture keeps stored numbers free of group separators, so GetInt can
			// parse them back; a null value removes the field through SetString.
			SetString(key, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : null);
		}

		protected DateTime? GetDate(int key)
		{
			string value = GetString(key);
			// Dates are stored in the log date format and parsed back by DateTimeHelper.LogToDate,
			// so SetDate and GetDate must use matching formats.
			return value.Length == 0 ? (DateTime?)null : DateTimeHelper.LogToDate(value);
		}

		protected void SetDate(int key, DateTime? value)
		{
			SetString(key, value.HasValue ? value.Value.ToLogDate() : null);
		}

		#endregion

		#region Сохранение

		/// <summary>
		/// Сохраняет заявку с дочерними (новые получают номера).
		/// </summary>
		public void Save()
		{
			// A sent request stays read-only; this check covers only the request it is called on,
			// and its children are marked sent together with it.
			if (isSent)
				throw new DocumentException(string.Format(CultureStrings.RequestSent, requestID));
			Write(false);
		}

		/// <summary>
		/// Сохраняет заявку и передаёт её на отправку: дальше она только для просмотра.
		/// </summary>
		public void SaveAndSend()
		{
			if (isSent)
				throw new DocumentException(string.Format(CultureStrings.RequestSent, requestID));
			Write(true);
		}

		/// <summary>
		/// Удаляет неотправленную заявку с дочерними.
		/// </summary>
		public void Delete()
		{
			if (isSent)
				throw new DocumentException(string.Format(CultureStrings.RequestSent, requestID));
			// A request with no number has no rows in the database, so there is nothing to delete.
			if (requestID == 0)
				return;
			RequestGateway gateway = new RequestGateway(session.DataProvider);
			RequestDataSet dataSet = new RequestDataSet();
			// Only registry rows are collected, for this request and every child, so the delete
			// below reaches the whole tree.
			AddRows(dataSet, false, false);
			dataSet.REQUESTREGISTRYITEMS.Clear();
			DataProvider dataProvider = session.DataProvider;
			// If the caller already holds a transaction, this method joins it and leaves commit or
			// rollback to the caller.
			bool startedTransactionLocally = !dataProvider.InTransaction;
			if (startedTransactionLocally)
				dataProvider.BeginTransaction();
			try
			{
				// Поля удаляются сохранением заявок без полей, затем сами записи.
				gateway.Save(dataSet.REQUESTREGISTRY, dataSet.REQUESTREGISTRYITEMS);
				foreach (RequestDataSet.REQUESTREGISTRYRow row in dataSet.REQUESTREGISTRY)
					gateway.Delete(row.REQUESTID);
				if (startedTransactionLocally)
					dataProvider.Commit();
			}
			catch
			{
				if (startedTransactionLocally)
					dataProvider.Rollback();
				throw;
			}
		}

		private void Write(bool send)
		{
			// Numbers are reserved before any rows are built, because AddRows writes the parent's
			// number into each child's PARENTREQUESTID.
			ReserveIDs();
			// The old send time is kept so a failed save can put the in-memory state back.
			DateTime? oldSendTime = sendTime;
			if (send)
				MarkSent(DateTime.Now);
			RequestDataSet dataSet = new RequestDataSet();
			AddRows(dataSet, true, false);
			try
			{
				new RequestGateway(session.DataProvider).Save(dataSet.REQUESTREGISTRY, dataSet.REQUESTREGISTRYITEMS);
			}
			catch
			{
				// Without this rollback the object would stay marked sent after the save failed,
				// and Save could never be called on it again. Reserved numbers are kept, so a
				// retry reuses them.
				if (send)
					UnmarkSent(oldSendTime);
				throw;
			}
		}

		private void MarkSent(DateTime time)
		{
			isSent = true;
			sendTime = time;
			// Every child gets the same send time as its parent.
			foreach (T child in childRequests)
				child.MarkSent(time);
		}

		private void UnmarkSent(DateTime? time)
		{
			isSent = false;
			sendTime = time;
			foreach (T child in childRequests)
				child.UnmarkSent(time);
		}

		/// <summary>Номера новым заявкам - до транзакции сохранения.</summary>
		private void ReserveIDs()
		{
			// Only unsaved requests get a number; a request that already has one keeps it on every
			// later save.
			if (requestID == 0)
				requestID = session.DataProvider.GetNextID(SyncConst.RequestRegistry.TableName, SyncConst.RequestRegistry.RequestID);
			foreach (T child in childRequests)
			{
				// Children added straight to ChildRequests get their parent link here, so
				// ParentRequest is set only after the first save or load.
				child.parentRequest = (T)this;
				child.ReserveIDs();
			}
		}

		private void AddRows(RequestDataSet dataSet, bool withFields, bool isChild)
		{
			RequestDataSet.REQUESTREGISTRYRow row = dataSet.REQUESTREGISTRY.NewREQUESTREGISTRYRow();
			row.REQUESTID = requestID;
			// A top-level request gets a null PARENTREQUESTID.
			if (parentRequest != null) row.PARENTREQUESTID = parentRequest.requestID; else row.SetPARENTREQUESTIDNull();
			row.REQUESTTYPE = RequestKind;
			row.REQUESTTIME = requestTime.ToLogDate();
			if (sendTime.HasValue) row.REQUESTSENDTIME = sendTime.Value.ToLogDate(); else row.SetREQUESTSENDTIMENull();
			row.ISSENT = isSent ? 1 : 0;
			// The current user of this request's session is written as SAUSERID on every save, so
			// it does not stay fixed to the user who created the request.
			row.SAUSERID = session.CurUser.UserID;
			dataSet.REQUESTREGISTRY.AddREQUESTREGISTRYRow(row);
			if (withFields)
			{
				// Item numbers start at 1 for each request and follow the dictionary's enumeration
				// order. Example: fields {1, 12} give ITEMNUM 1 and 2.
				int num = 0;
				foreach (KeyValuePair<int, string> field in fields)
				{
					RequestDataSet.REQUESTREGISTRYITEMSRow itemRow = dataSet.REQUESTREGISTRYITEMS.NewREQUESTREGISTRYITEMSRow();
					itemRow.REQUESTID = requestID;
					itemRow.ITEMNUM = ++num;
					itemRow.ITEMKEY = field.Key;
					itemRow.ITEMVALUE = field.Value;
					dataSet.REQUESTREGISTRYITEMS.AddREQUESTREGISTRYITEMSRow(itemRow);
				}
			}
			// Children are added after their parent, so the table lists each parent before its
			// descendants.
			foreach (T child in childRequests)
				child.AddRows(dataSet, withFields, true);
		}

		#endregion

		#region Загрузка

		/// <summary>
		/// Заявки вида (все, отправленные или неотправленные) с полями; дочерние связаны с основными.
		/// </summary>
		protected static T[] Load(Session session, int requestKind, bool? isSent, Func<Session, T> create)
		{
			RequestGateway gateway = new RequestGateway(session.DataProvider);
			RequestDataSet dataSet = new RequestDataSet();
			// A null isSent loads every request of this kind, true loads only sent ones and false
			// only unsent ones.
			if (!isSent.HasValue)
				gateway.LoadByRequestType(requestKind, dataSet, false);
			else if (isSent.Value)
				gateway.LoadSentByRequestType(requestKind, dataSet, false);
			else
				gateway.LoadToSendByRequestType(requestKind, dataSet, false);

			Dictionary<int, T> byID = new Dictionary<int, T>();
			List<T> result = new List<T>();
			// One item table is passed to LoadItems for every request row in turn.
			RequestDataSet.REQUESTREGISTRYITEMSDataTable items = new RequestDataSet.REQUESTREGISTRYITEMSDataTable();
			foreach (RequestDataSet.REQUESTREGISTRYRow row in dataSet.REQUESTREGISTRY)
			{
				// The factory is needed because the generic base cannot call the subclasses'
				// protected constructors.
				T request = create(session);
				request.requestID = row.REQUESTID;
				request.isSent = row.ISSENT != 0;
				request.requestTime = row.IsREQUESTTIMENull() ? DateTime.MinValue : DateTimeHelper.LogToDate(row.REQUESTTIME);
				request.sendTime = row.IsREQUESTSENDTIMENull() ? (DateTime?)null : DateTimeHelper.LogToDate(row.REQUESTSENDTIME);
				gateway.LoadItems(row.REQUESTID, items);
				// Items with a null key are skipped, and a null value becomes "". If a key appears
				// twice, the later item wins.
				foreach (RequestDataSet.REQUESTREGISTRYITEMSRow itemRow in items)
					if (!itemRow.IsITEMKEYNull())
						request.fields[itemRow.ITEMKEY] = itemRow.IsITEMVALUENull() ? "" : itemRow.ITEMVALUE;
				// The first pass builds every request before any link is made, so a child's row
				// may come before its parent's row.
				byID[request.requestID] = request;
				result.Add(request);
			}
			foreach (RequestDataSet.REQUESTREGISTRYRow row in dataSet.REQUESTREGISTRY)
			{
				if (row.IsPARENTREQUESTIDNull())
					continue;
				T parent;
				// A child whose parent was not loaded, for example because the parent does not
				// match the isSent filter, keeps a null parent.
				if (byID.TryGetValue(row.PARENTREQUESTID, out parent))
				{
					T child = byID[row.REQUESTID];
					child.parentRequest = parent;
					parent.childRequests.Add(child);
				}
			}
			// The array holds both top-level requests and children, so callers that want only
			// top-level requests must filter on ParentRequest.
			return result.ToArray();
		}

		#endregion
	}

	/// <summary>
	/// Заявка на товар (основная) или его упаковку (дочерняя).
	/// </summary>
	[Serializable]
	public class ArtRequest : RequestBase<ArtRequest>
	{
		/// <summary>Вид заявок на товары (REQUESTTYPE).</summary>
		public const int Kind = 101;

		public static readonly string NewArtDefaultName = CultureStrings.NewArtDefaultName;
		public static readonly string NewPackDefaultName = CultureStrings.NewPackDefaultName;

		/// <summary>
		/// These keys are stored as ITEMKEY values, so renumbering them would break reading of
		/// saved requests. Pack fields use keys 20-29, the same keys BarcodeRequest uses.
		/// </summary>
		private const int FieldArtID = 10, FieldArtCode = 11, FieldArtName = 12, FieldArtSName = 13, FieldGrpID = 14,
			FieldTaxGrpID = 15, FieldSAreaID = 16, FieldPrcLevelID = 17, FieldArtDelflag = 18,
			FieldPackID = 20, FieldPackName = 21, FieldUnitID = 22, FieldBarcID = 23, FieldPackDType = 24,
			FieldQuantMask = 25, FieldQuantityInPack = 26, FieldPackPriceVAT = 27, FieldPackDelflag = 28, FieldIsDefault = 29;

		protected ArtRequest(Session session) : base(session)
		{
		}

		protected override int RequestKind
		{
			get { return Kind; }
		}

		/// <summary>
		/// New requests start with default names, piece as the quantity type and one unit per pack;
		/// everything else stays unset.
		/// </summary>
		public static ArtRequest Create(Session session)
		{
			ArtRequest request = new ArtRequest(session);
			request.ArtName = NewArtDefaultName;
			request.PackName = NewPackDefaultName;
			request.PackDType = Quantity.QuantityTypes.Piece;
			request.QuantityInPack = 1;
			return request;
		}

		public static ArtRequest[] LoadAll(Session session)
		{
			// The anonymous delegate gives Load access to the protected constructor.
			return Load(session, Kind, null, delegate(Session s) { return new ArtRequest(s); });
		}

		public static ArtRequest[] LoadSent(Session session)
		{
			return Load(session, Kind, true, delegate(Session s) { return new ArtRequest(s); });
		}

		public static ArtRequest[] LoadToSend(Session session)
		{
			return Load(session, Kind, false, delegate(Session s) { return new ArtRequest(s); });
		}

		public int? ArtID { get { return GetInt(FieldArtID); } set { SetInt(FieldArtID, value); } }
		public int? ArtCode { get { return GetInt(FieldArtCode); } set { SetInt(FieldArtCode, value); } }
		public string ArtName { get { return GetString(FieldArtName); } set { SetString(FieldArtName, value); } }
		public string ArtSName { get { return GetString(FieldArtSName); } set { SetString(FieldArtSName, value); } }
		/// <summary>
		/// The short name is preferred and the full name is used only when the short name is empty.
		/// </summary>
		public string ArtAnyName { get { return string.IsNullOrEmpty(ArtSName) ? ArtName : ArtSName; } }
		public int? GrpID { get { return GetInt(FieldGrpID); } set { SetInt(FieldGrpID, value); } }
		public int? TaxGrpID { get { return GetInt(FieldTaxGrpID); } set { SetInt(FieldTaxGrpID, value); } }
		public int? SAreaID { get { return GetInt(FieldSAreaID); } set { SetInt(FieldSAreaID, value); } }
		public int? PrcLevelID { get { return GetInt(FieldPrcLevelID); } set { SetInt(FieldPrcLevelID, value); } }
		/// <summary>
		/// An unset flag reads as 0.
		/// </summary>
		public int ArtDelflag { get { return GetInt(FieldArtDelflag, 0); } set { SetInt(FieldArtDelflag, value); } }
		public int? PackID { get { return GetInt(FieldPackID); } set { SetInt(FieldPackID, value); } }
		public string PackName { get { return GetString(FieldPackName); } set { SetString(FieldPackName, value); } }
		public int? UnitID { get { return GetInt(FieldUnitID); } set { SetInt(FieldUnitID, value); } }
		public int? BarcID { get { return GetInt(FieldBarcID); } set { SetInt(FieldBarcID, value); } }
		public Quantity.QuantityTypes PackDType { get { return (Quantity.QuantityTypes)GetInt(FieldPackDType, 0); } set { SetInt(FieldPackDType, (int)value); } }
		public Quantity.PartialTypes QuantMask { get { return (Quantity.PartialTypes)GetInt(FieldQuantMask, 0); } set { SetInt(FieldQuantMask, (int)value); } }
		public int QuantityInPack { get { return GetInt(FieldQuantityInPack, 0); } set { SetInt(FieldQuantityInPack, value); } }
		/// <summary>
		/// The price is kept as an integer field and rebuilt as Money with an absent value reading
		/// as 0.
		/// </summary>
		public Money PackPriceVAT { get { return new Money((long)GetInt(FieldPackPriceVAT, 0)); } set { SetInt(FieldPackPriceVAT, value.Amount); } }
		public int PackDelflag { get { return GetInt(FieldPackDelflag, 0); } set { SetInt(FieldPackDelflag, value); } }
		/// <summary>
		/// Stored as 1 or 0; an absent field reads as false.
		/// </summary>
		public bool IsDefault { get { return GetInt(FieldIsDefault, 0) != 0; } set { SetInt(FieldIsDefault, value ? 1 : 0); } }
	}

	/// <summary>
	/// Заявка на штрихкоды упаковок: те же поля, что у заявки на упаковку товара.
	/// </summary>
	[Serializable]
	public class BarcodeRequest : RequestBase<BarcodeRequest>
	{
		public const int Kind = 103;

		/// <summary>
		/// Keys match ArtRequest's pack fields, so items of both kinds have the same key layout.
		/// </summary>
		private const int FieldPackID = 20, FieldPackName = 21, FieldUnitID = 22, FieldBarcID = 23, FieldPackDType = 24,
			FieldQuantMask = 25, FieldQuantityInPack = 26, FieldPackPriceVAT = 27, FieldPackDelflag = 28, FieldIsDefault = 29;

		protected BarcodeRequest(Session session) : base(session)
		{
		}

		protected override int RequestKind
		{
			get { return Kind; }
		}

		/// <summary>
		/// Unlike ArtRequest.Create, no defaults are set, so every field starts unset.
		/// </summary>
		public static BarcodeRequest Create(Session session)
		{
			return new BarcodeRequest(session);
		}

		public static BarcodeRequest[] LoadAll(Session session)
		{
			return Load(session, Kind, null, delegate(Session s) { return new BarcodeRequest(s); });
		}

		public static BarcodeRequest[] LoadSent(Session session)
		{
			return Load(session, Kind, true, delegate(Session s) { return new BarcodeRequest(s); });
		}

		public static BarcodeRequest[] LoadToSend(Session session)
		{
			return Load(session, Kind, false, delegate(Session s) { return new BarcodeRequest(s); });
		}

		public int? PackID { get { return GetInt(FieldPackID); } set { SetInt(FieldPackID, value); } }
		public string PackName { get { return GetString(FieldPackName); } set { SetString(FieldPackName, value); } }
		public int? UnitID { get { return GetInt(FieldUnitID); } set { SetInt(FieldUnitID, value); } }
		public int? BarcID { get { return GetInt(FieldBarcID); } set { SetInt(FieldBarcID, value); } }
		public Quantity.QuantityTypes PackDType { get { return (Quantity.QuantityTypes)GetInt(FieldPackDType, 0); } set { SetInt(FieldPackDType, (int)value); } }
		public Quantity.PartialTypes QuantMask { get { return (Quantity.PartialTypes)GetInt(FieldQuantMask, 0); } set { SetInt(FieldQuantMask, (int)value); } }
		public int QuantityInPack { get { return GetInt(FieldQuantityInPack, 0); } set { SetInt(FieldQuantityInPack, value); } }
		public Money PackPriceVAT { get { return new Money((long)GetInt(FieldPackPriceVAT, 0)); } set { SetInt(FieldPackPriceVAT, value.Amount); } }
		public int PackDelflag { get { return GetInt(FieldPackDelflag, 0); } set { SetInt(FieldPackDelflag, value); } }
		public bool IsDefault { get { return GetInt(FieldIsDefault, 0) != 0; } set { SetInt(FieldIsDefault, value ? 1 : 0); } }
	}

	/// <summary>
	/// Заявка на создание или изменение контрагента.
	/// </summary>
	[Serializable]
	public class CompanyRequest : RequestBase<CompanyRequest>
	{
		public const int Kind = 102;

		/// <summary>
		/// Keys 10-19 overlap ArtRequest's keys; they do not clash because each request kind reads
		/// only its own rows.
		/// </summary>
		private const int FieldCompanyID = 10, FieldCompanyName = 11, FieldCompanySName = 12, FieldCertificateNum = 13,
			FieldJuridicalAddress = 14, FieldMailAddress = 15, FieldPhones = 16, FieldRegistryNum = 17,
			FieldTaxIdentNum = 18, FieldPayVAT = 19;

		protected CompanyRequest(Session session) : base(session)
		{
		}

		protected override int RequestKind
		{
			get { return Kind; }
		}

		public static CompanyRequest Create(Session session)
		{
			return new CompanyRequest(session);
		}

		public static CompanyRequest[] LoadAll(Session session)
		{
			return Load(session, Kind, null, delegate(Session s) { return new CompanyRequest(s); });
		}

		public static CompanyRequest[] LoadSent(Session session)
		{
			return Load(session, Kind, true, delegate(Session s) { return new CompanyRequest(s); });
		}

		public static CompanyRequest[] LoadToSend(Session session)
		{
			return Load(session, Kind, false, delegate(Session s) { return new CompanyRequest(s); });
		}

		public int? CompanyID { get { return GetInt(FieldCompanyID); } set { SetInt(FieldCompanyID, value); } }
		public string CompanyName { get { return GetString(FieldCompanyName); } set { SetString(FieldCompanyName, value); } }
		public string CompanySName { get { return GetString(FieldCompanySName); } set { SetString(FieldCompanySName, value); } }
		public string CertificateNum { get { return GetString(FieldCertificateNum); } set { SetString(FieldCertificateNum, value); } }
		public string JuridicalAddress { get { return GetString(FieldJuridicalAddress); } set { SetString(FieldJuridicalAddress, value); } }
		public string MailAddress { get { return GetString(FieldMailAddress); } set { SetString(FieldMailAddress, value); } }
		public string Phones { get { return GetString(FieldPhones); } set { SetString(FieldPhones, value); } }
		public string RegistryNum { get { return GetString(FieldRegistryNum); } set { SetString(FieldRegistryNum, value); } }
		public string TaxIdentNum { get { return GetString(FieldTaxIdentNum); } set { SetString(FieldTaxIdentNum, value); } }
		public bool PayVAT { get { return GetInt(FieldPayVAT, 0) != 0; } set { SetInt(FieldPayVAT, value ? 1 : 0); } }

		/// <summary>Название контрагента, а без него - краткое.</summary>
		public string CompanyAnyName
		{
			// Unlike ArtAnyName, the full name is preferred and the short name is used only when
			// the full name is empty.
			get { return CompanyName.Length > 0 ? CompanyName : CompanySName; }
		}
	}

	/// <summary>
	/// Запрос остатков точки на складе: по товару, группе или всем товарам на дату.
	/// </summary>
	[Serializable]
	public class RestRequest : RequestBase<RestRequest>
	{
		public const int Kind = 104;

		/// <summary>Права на запросы остатков.</summary>
		public const PermissionObject PermissionId = PermissionObject.ReferenceCompanyRequest;

		/// <summary>Что запрошено: товар, группа, все товары …</summary>
		public enum ItemIdType
		{
			/// <summary>
			/// These values are stored as integers in the item-type field, so renumbering them
			/// changes how saved requests read.
			/// </summary>
			AllGoods = 0,
			Art = 1,
			Grp = 2,
			AllGrp = 3,
			ArtGrp = 4,
		}

		/// <summary>
		/// If ItemType is absent it reads as 0, which is AllGoods.
		/// </summary>
		private const int FieldItemType = 10, FieldItemID = 11, FieldSAreaID = 12, FieldWarehouseID = 13, FieldRestDate = 14;

		protected RestRequest(Session session) : base(session)
		{
		}

		protected override int RequestKind
		{
			get { return Kind; }
		}

		public static RestRequest Create(Session session)
		{
			RestRequest request = new RestRequest(session);
			// A new request starts at the current time, including the time of day.
			request.RestDate = DateTime.Now;
			return request;
		}

		public static RestRequest[] LoadAll(Session session)
		{
			return Load(session, Kind, null, delegate(Session s) { return new RestRequest(s); });
		}

		public static RestRequest[] LoadSent(Session session)
		{
			return Load(session, Kind, true, delegate(Session s) { return new RestRequest(s); });
		}

		public static RestRequest[] LoadToSend(Session session)
		{
			return Load(session, Kind, false, delegate(Session s) { return new RestRequest(s); });
		}

		public ItemIdType ItemType { get { return (ItemIdType)GetInt(FieldItemType, 0); } set { SetInt(FieldItemType, (int)value); } }
		public int? ItemID { get { return GetInt(FieldItemID); } set { SetInt(FieldItemID, value); } }
		public int? SAreaID { get { return GetInt(FieldSAreaID); } set { SetInt(FieldSAreaID, value); } }
		public int? WarehouseID { get { return GetInt(FieldWarehouseID); } set { SetInt(FieldWarehouseID, value); } }

		public DateTime RestDate
		{
			// An absent or empty date reads as DateTime.MinValue instead of null.
			get { DateTime? date = GetDate(FieldRestDate); return date.HasValue ? date.Value : DateTime.MinValue; }
			set { SetDate(FieldRestDate, value); }
		}
	}
}
