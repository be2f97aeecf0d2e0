/*
 * Wraps directory records (users, counterparties, own firms, warehouses, price levels, points of
 * sale and tax groups) in serializable objects built from typed data rows. Each class reads its
 * row through the RowValue helpers, which turn DBNull into "", null or a default. Each also offers
 * static LoadAll/Find methods that fill a fresh data table through a gateway on the session's
 * DataProvider; Find returns null when no row comes back. Related records are fetched on demand
 * through a session kept in a NonSerialized field, and the guarded lookups return null when it is
 * absent. Equality and hash codes use only the record number.
 */
using System;
using System.Data;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Значения полей строки справочника с DBNull.
	/// </summary>
	internal static class RowValue
	{
		/// <summary>
		/// DBNull becomes "". Any other value goes through Convert.ToString, so numeric columns
		/// come back as text.
		/// </summary>
		public static string Str(DataRow row, string column)
		{
			object value = row[column];
			return value is DBNull ? "" : Convert.ToString(value);
		}

		/// <summary>
		/// DBNull becomes null. Other values go through Convert.ToInt32, so a column holding
		/// something not convertible to int throws here.
		/// </summary>
		public static int? Int(DataRow row, string column)
		{
			object value = row[column];
			return value is DBNull ? (int?)null : Convert.ToInt32(value);
		}

		/// <summary>
		/// Same as the nullable overload, with defaultValue used for DBNull. Flags in this file
		/// pass 0 and then test != 0, so a missing flag reads as false.
		/// </summary>
		public static int Int(DataRow row, string column, int defaultValue)
		{
			int? value = Int(row, column);
			return value.HasValue ? value.Value : defaultValue;
		}
	}

	/// <summary>
	/// Пользователь (запись SAUSER).
	/// </summary>
	[Serializable]
	public class User
	{
		private readonly int userID;
		private readonly string fullName;
		private readonly int? profileID;
		private readonly bool disabled;
		private readonly bool sareaControl;
		/// <summary>
		/// Kept out of serialization. The internal Session setter lets the owner reattach a session
		/// after deserialization, and LoadUserTasks needs one.
		/// </summary>
		[NonSerialized]
		private Session session;

		internal User(CompanyDataSet.SAUSERRow row, Session session)
		{
			this.session = session;
			userID = row.SAUSERID;
			fullName = RowValue.Str(row, SyncConst.SAUser.SAUserName);
			profileID = RowValue.Int(row, SyncConst.SAUser.SAUserProfileID);
			// Both flags are stored as integers: any non-zero value is true, and DBNull counts as
			// false.
			disabled = RowValue.Int(row, SyncConst.SAUser.SAUserDisabled, 0) != 0;
			sareaControl = RowValue.Int(row, SyncConst.SAUser.UserSAreaControl, 0) != 0;
		}

		public int UserID
		{
			get { return userID; }
		}

		/// <summary>Сеанс, в котором пользователь прочитан.</summary>
		internal Session Session
		{
			get { return session; }
			set { session = value; }
		}

		public string FullName
		{
			get { return fullName; }
		}

		public int? ProfileID
		{
			get { return profileID; }
		}

		public bool Disabled
		{
			get { return disabled; }
		}

		/// <summary>Пользователю доступны только назначенные ему точки.</summary>
		public bool SAreaControl
		{
			get { return sareaControl; }
		}

		/// <summary>Задания, данные пользователю.</summary>
		public Task[] LoadUserTasks()
		{
			// Delegates to Task.LoadUserTasks with this user's number and the stored session.
			return Task.LoadUserTasks(userID, session);
		}

		/// <summary>Пользователь по номеру; нет такого - null.</summary>
		/// <summary>Действующие пользователи.</summary>
		public static User[] LoadAll(Session session)
		{
			CompanyDataSet.SAUSERDataTable table = new CompanyDataSet.SAUSERDataTable();
			// The array has one entry per row the gateway returns for active users, in table
			// order. It is empty, never null, when there are none.
			new UserGateway(session.DataProvider).LoadAllActiveUsers(table);
			User[] result = new User[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = new User(table[i], session);
			return result;
		}

		public static User Find(int userID, Session session)
		{
			CompanyDataSet.SAUSERDataTable table = new CompanyDataSet.SAUSERDataTable();
			new UserGateway(session.DataProvider).LoadUser(userID, table);
			// The first row is used; an unknown number gives null.
			return table.Count == 0 ? null : new User(table[0], session);
		}

		public override bool Equals(object obj)
		{
			User other = obj as User;
			// Two User objects are equal when their numbers match, even if they were read in
			// different sessions. GetHashCode returns that same number, so equal users hash alike
			// as dictionary keys.
			return other != null && other.userID == userID;
		}

		public override int GetHashCode()
		{
			return userID;
		}

		public override string ToString()
		{
			return fullName;
		}
	}

	/// <summary>
	/// Контрагент (запись COMPANY), в документах - поставщик или получатель. Хранится как
	/// компания сущностей (QuaneRen.MP2003.Entities.Company).
	/// </summary>
	[Serializable]
	public class Company
	{
		/// <summary>
		/// All counterparty data lives in this entity; the properties below only forward to it.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.Company entity;
		[NonSerialized]
		private Session session;

		/// <summary>
		/// A Company built this way keeps session null, so PurchPrcLevel always returns null for
		/// it. Only LoadBySubName and Find attach a session.
		/// </summary>
		public Company(QuaneRen.MP2003.Entities.Company entity)
		{
			this.entity = entity;
		}

		/// <summary>
		/// Builds the entity from the row as follows. A missing group number becomes 0, a missing
		/// purchase price level stays null, and text columns become "". PayVAT is true for any
		/// non-zero value, and UPDATENUM is passed as read.
		/// </summary>
		internal Company(CompanyDataSet.COMPANYRow row)
			: this(new QuaneRen.MP2003.Entities.Company(row.COMPANYID,
				RowValue.Int(row, SyncConst.Company.CompanyGrpID, 0),
				RowValue.Int(row, SyncConst.Company.PurchPrcLevelID),
				RowValue.Str(row, SyncConst.Company.CompanyName),
				RowValue.Str(row, SyncConst.Company.CompanySName),
				RowValue.Str(row, SyncConst.Company.CertificateNum),
				RowValue.Str(row, SyncConst.Company.MailAddr),
				RowValue.Str(row, SyncConst.Company.JuridicalAddr),
				RowValue.Str(row, SyncConst.Company.Phones),
				RowValue.Str(row, SyncConst.Company.RegistryNum),
				RowValue.Str(row, SyncConst.Company.TaxIdentNum),
				RowValue.Int(row, SyncConst.Company.PayVAT, 0) != 0,
				row.UPDATENUM))
		{
		}

		public QuaneRen.MP2003.Entities.Company Entity
		{
			get { return entity; }
		}

		public int CompanyID
		{
			get { return entity.DbId; }
		}

		public string CompanyName
		{
			get { return entity.Name; }
		}

		public string CompanySName
		{
			get { return entity.SName; }
		}

		/// <summary>Краткое наименование, а без него полное.</summary>
		public string CompanyAnyName
		{
			// Example: SName "" and Name "Alpha" give "Alpha". A non-empty SName always wins.
			get { return string.IsNullOrEmpty(entity.SName) ? entity.Name : entity.SName; }
		}

		public string MailAddress
		{
			get { return entity.MailAddress; }
		}

		/// <summary>Уровень закупочных цен контрагента; null, если не задан.</summary>
		public PrcLevel PurchPrcLevel
		{
			// Queried on every read. The result is null when the entity has no level, when there
			// is no session, or when PrcLevel.Find finds no alive level with that number.
			get { return entity.PurchPrcLevel.HasValue && session != null ? PrcLevel.Find(entity.PurchPrcLevel.Value, session) : null; }
		}

		public string CertificateNum
		{
			get { return entity.CertificateNumber; }
		}

		public string JuridicalAddress
		{
			get { return entity.JuridicalAddress; }
		}

		public string Phones
		{
			get { return entity.Phones; }
		}

		public string RegistryNum
		{
			get { return entity.RegistryNumber; }
		}

		public string TaxIdentNum
		{
			get { return entity.TaxNumber; }
		}

		public bool PayVAT
		{
			get { return entity.PayVAT; }
		}

		/// <summary>Контрагент по номеру (и помеченный на удаление); нет такого - null.</summary>
		/// <summary>Действующие контрагенты, в наименовании которых есть подстрока (пустая - все).</summary>
		public static Company[] LoadBySubName(string subName, Session session)
		{
			CompanyDataSet.COMPANYDataTable table = new CompanyDataSet.COMPANYDataTable();
			// null is turned into "" before the call, so null and an empty substring behave alike.
			new CompanyGateway(session.DataProvider).LoadAliveCompanyBySubName(subName ?? "", 1000, table);
			Company[] result = new Company[table.Count];
			for (int i = 0; i < table.Count; i++)
			{
				result[i] = new Company(table[i]);
				// The session is assigned after construction because the row constructor takes
				// none. Without it, PurchPrcLevel would always return null.
				result[i].session = session;
			}
			return result;
		}

		public static Company Find(int companyID, Session session)
		{
			CompanyDataSet.COMPANYDataTable table = new CompanyDataSet.COMPANYDataTable();
			new CompanyGateway(session.DataProvider).LoadCompany(companyID, table);
			if (table.Count == 0)
				return null;
			Company company = new Company(table[0]);
			company.session = session;
			return company;
		}

		public override bool Equals(object obj)
		{
			Company other = obj as Company;
			// Equality is by CompanyID alone, matching GetHashCode.
			return other != null && other.CompanyID == CompanyID;
		}

		public override int GetHashCode()
		{
			return CompanyID;
		}

		public override string ToString()
		{
			return CompanyName;
		}
	}

	/// <summary>
	/// Фирма - своё юридическое лицо (запись FIRM с реквизитами).
	/// </summary>
	[Serializable]
	public class Firm
	{
		/// <summary>
		/// Created together with the object and filled in the constructor. Requisites the entity
		/// doesn't hold are kept in the fields below.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.Firm entity = new QuaneRen.MP2003.Entities.Firm();
		private readonly string certificateNum;
		private readonly string juridicalAddress;
		private readonly string phones;
		private readonly string registryNum;
		private readonly string taxIdentNum;
		[NonSerialized]
		private Session session;

		internal Firm(CompanyDataSet.FIRMRow row, Session session)
		{
			this.session = session;
			entity.FirmID = row.FIRMID;
			entity.FirmName = RowValue.Str(row, SyncConst.Firm.FirmName);
			entity.CurrencyID = RowValue.Int(row, SyncConst.Firm.CurrencyID);
			entity.LoyaltyClubID = RowValue.Int(row, SyncConst.Firm.LoyaltyClubID);
			entity.AskPINCode = RowValue.Int(row, SyncConst.Firm.AskPINCode, 0) != 0;
			// These requisites are read from the FIRM row under the SyncConst.Company column
			// names. The FIRM row must therefore carry columns with these names, or the row
			// indexer throws.
			certificateNum = RowValue.Str(row, SyncConst.Company.CertificateNum);
			juridicalAddress = RowValue.Str(row, SyncConst.Company.JuridicalAddr);
			phones = RowValue.Str(row, SyncConst.Company.Phones);
			registryNum = RowValue.Str(row, SyncConst.Company.RegistryNum);
			taxIdentNum = RowValue.Str(row, SyncConst.Company.TaxIdentNum);
		}

		public QuaneRen.MP2003.Entities.Firm Entity
		{
			get { return entity; }
		}

		public int FirmID
		{
			get { return entity.FirmID; }
		}

		public string FirmName
		{
			get { return entity.FirmName; }
		}

		public string CertificateNum
		{
			get { return certificateNum; }
		}

		public string JuridicalAddress
		{
			get { return juridicalAddress; }
		}

		public string Phones
		{
			get { return phones; }
		}

		public string RegistryNum
		{
			get { return registryNum; }
		}

		public string TaxIdentNum
		{
			get { return taxIdentNum; }
		}

		/// <summary>Клуб лояльности фирмы; null, если фирма не в клубе (или клуб удалён).</summary>
		public LoyaltyClub LoyaltyClub
		{
			// Queried on every read. The result is null when the firm has no club number or there
			// is no session; otherwise it is whatever LoyaltyClub.Find returns.
			get { return entity.LoyaltyClubID.HasValue && session != null ? LoyaltyClub.Find(entity.LoyaltyClubID.Value, session) : null; }
		}

		/// <summary>Действующие склады фирмы (FIRMWAREHOUSE).</summary>
		public Warehouse[] LoadWarehouses()
		{
			CompanyDataSet.WAREHOUSEDataTable table = new CompanyDataSet.WAREHOUSEDataTable();
			// Goes through the session kept from construction, and every call queries again and
			// builds a new array.
			new WarehouseGateway(session.DataProvider).LoadAliveWarehouseByFirmID(FirmID, table);
			System.Collections.Generic.List<Warehouse> result = new System.Collections.Generic.List<Warehouse>();
			foreach (CompanyDataSet.WAREHOUSERow row in table)
				result.Add(new Warehouse(row));
			return result.ToArray();
		}

		/// <summary>Действующие фирмы.</summary>
		public static Firm[] LoadAll(Session session)
		{
			CompanyDataSet.FIRMDataTable table = new CompanyDataSet.FIRMDataTable();
			new FirmGateway(session.DataProvider).LoadAllAliveFirms(table);
			Firm[] result = new Firm[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = new Firm(table[i], session);
			return result;
		}

		public static Firm Find(int firmID, Session session)
		{
			CompanyDataSet.FIRMDataTable table = new CompanyDataSet.FIRMDataTable();
			new FirmGateway(session.DataProvider).LoadFirm(firmID, table);
			return table.Count == 0 ? null : new Firm(table[0], session);
		}

		public override bool Equals(object obj)
		{
			Firm other = obj as Firm;
			return other != null && other.FirmID == FirmID;
		}

		public override int GetHashCode()
		{
			return FirmID;
		}

		/// <summary>
		/// object.Equals(a, b) handles the same-reference and null cases first and only then calls
		/// a.Equals(b). So == compares by FirmID, and two nulls are equal. Firm.Equals itself tests
		/// other against null with !=, which stops in object.Equals's null check and so doesn't
		/// recurse.
		/// </summary>
		public static bool operator ==(Firm a, Firm b)
		{
			return Equals(a, b);
		}

		public static bool operator !=(Firm a, Firm b)
		{
			return !Equals(a, b);
		}

		public override string ToString()
		{
			return FirmName;
		}
	}

	/// <summary>
	/// Склад (запись WAREHOUSE).
	/// </summary>
	[Serializable]
	public class Warehouse
	{
		/// <summary>
		/// Warehouse keeps no session, only a number and a name, so nothing is loaded on demand.
		/// </summary>
		private readonly int warehouseID;
		private readonly string warehouseName;

		internal Warehouse(CompanyDataSet.WAREHOUSERow row)
		{
			warehouseID = row.WAREHOUSEID;
			// A missing name becomes "", and ToString then returns it.
			warehouseName = row.IsWAREHOUSENAMENull() ? "" : row.WAREHOUSENAME;
		}

		public int WarehouseID
		{
			get { return warehouseID; }
		}

		public string WarehouseName
		{
			get { return warehouseName; }
		}

		/// <summary>Действующие склады.</summary>
		public static Warehouse[] LoadAll(Session session)
		{
			CompanyDataSet.WAREHOUSEDataTable table = new CompanyDataSet.WAREHOUSEDataTable();
			new WarehouseGateway(session.DataProvider).LoadAllAliveWarehouses(table);
			Warehouse[] result = new Warehouse[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = new Warehouse(table[i]);
			return result;
		}

		public static Warehouse Find(int warehouseID, Session session)
		{
			CompanyDataSet.WAREHOUSEDataTable table = new CompanyDataSet.WAREHOUSEDataTable();
			new WarehouseGateway(session.DataProvider).LoadWarehouse(warehouseID, table);
			// The result is null when no row comes back.
			return table.Count == 0 ? null : new Warehouse(table[0]);
		}

		public override bool Equals(object obj)
		{
			Warehouse other = obj as Warehouse;
			return other != null && other.warehouseID == warehouseID;
		}

		public override int GetHashCode()
		{
			return warehouseID;
		}

		public override string ToString()
		{
			return warehouseName;
		}
	}

	/// <summary>
	/// Уровень цен (запись PRCLEVEL), как уровень цен сущностей.
	/// </summary>
	[Serializable]
	public class PrcLevel
	{
		private readonly QuaneRen.MP2003.Entities.PrcLevel entity;

		public PrcLevel(QuaneRen.MP2003.Entities.PrcLevel entity)
		{
			this.entity = entity;
		}

		internal PrcLevel(CompanyDataSet.PRCLEVELRow row)
			: this(new QuaneRen.MP2003.Entities.PrcLevel(row.PRCLEVELID))
		{
			// The chained constructor creates the entity from the number alone; name and key are
			// filled in afterwards. The key stays null when its column is DBNull.
			entity.PrcLevelName = RowValue.Str(row, SyncConst.PrcLevel.PrcLevelName);
			entity.PrcLevelKey = RowValue.Int(row, SyncConst.PrcLevel.PrcLevelKey);
		}

		public QuaneRen.MP2003.Entities.PrcLevel Entity
		{
			get { return entity; }
		}

		public int PrcLevelID
		{
			get { return entity.PrcLevelID; }
		}

		public string PrcLevelName
		{
			get { return entity.PrcLevelName; }
		}

		/// <summary>Действующий уровень цен по номеру; нет такого - null.</summary>
		public static PrcLevel Find(int prcLevelID, Session session)
		{
			CompanyDataSet.PRCLEVELDataTable table = new CompanyDataSet.PRCLEVELDataTable();
			// Only levels that LoadAlive puts into the table are found; anything else gives null.
			new PrcLevelGateway(session.DataProvider).LoadAlive(prcLevelID, table);
			return table.Count == 0 ? null : new PrcLevel(table[0]);
		}

		public override bool Equals(object obj)
		{
			PrcLevel other = obj as PrcLevel;
			return other != null && other.PrcLevelID == PrcLevelID;
		}

		public override int GetHashCode()
		{
			return PrcLevelID;
		}

		public override string ToString()
		{
			return PrcLevelName;
		}
	}

	/// <summary>
	/// Точка продаж (запись SAREA), как точка сущностей: её уровень цен догружается через
	/// шлюз уровней цен.
	/// </summary>
	[Serializable]
	public class SArea : QuaneRen.MP2003.Entities.ISAreaLoader
	{
		/// <summary>
		/// The entity is created with this object as its ISAreaLoader, so it can ask GetPiceLevel
		/// for its price level.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.SArea entity;
		private readonly int? warehouseID;
		[NonSerialized]
		private Session session;
		/// <summary>
		/// Cached and serialized with the point, unlike session. A firm loaded once therefore
		/// survives serialization, while Warehouse then returns null.
		/// </summary>
		private Firm firm;

		internal SArea(CompanyDataSet.SAREARow row, Session session)
		{
			this.session = session;
			// A missing price level number becomes 0. The entity is built before the other fields
			// are set on it.
			entity = new QuaneRen.MP2003.Entities.SArea(this, row.SAREAID,
				RowValue.Int(row, SyncConst.SArea.PrcLevelID, 0));
			entity.SAreaName = RowValue.Str(row, SyncConst.SArea.SAreaName);
			// FirmID and CashProfileID default to 0. CurrencyID and the warehouse number stay null
			// when missing.
			entity.FirmID = RowValue.Int(row, SyncConst.SArea.FirmID, 0);
			entity.CashProfileID = RowValue.Int(row, SyncConst.SArea.CashProfileID, 0);
			entity.CurrencyID = RowValue.Int(row, SyncConst.SArea.CurrencyID);
			entity.AskPINCode = RowValue.Int(row, SyncConst.SArea.AskPINCode, 0) != 0;
			warehouseID = RowValue.Int(row, SyncConst.SArea.WarehouseID);
		}

		public QuaneRen.MP2003.Entities.SArea Entity
		{
			get { return entity; }
		}

		public int SAreaID
		{
			get { return entity.SAreaID; }
		}

		public string SAreaName
		{
			get { return entity.SAreaName; }
		}

		/// <summary>Фирма точки.</summary>
		public string Name
		{
			// Returns the same text as SAreaName.
			get { return SAreaName; }
		}

		/// <summary>Склад точки по умолчанию; null, если не задан.</summary>
		public Warehouse Warehouse
		{
			// Not cached: each read runs Warehouse.Find.
			get { return warehouseID.HasValue && session != null ? Warehouse.Find(warehouseID.Value, session) : null; }
		}

		public Firm Firm
		{
			get
			{
				// Loaded once and then reused. While nothing is cached and session is null, the
				// result is null. A point whose FirmID is 0 still calls Firm.Find with 0.
				if (firm == null && session != null)
					firm = Firm.Find(entity.FirmID, session);
				return firm;
			}
		}

		/// <summary>Склад точки по умолчанию; null, если не задан.</summary>
		public int? WarehouseID
		{
			get { return warehouseID; }
		}

		/// <summary>Действующий уровень цен точки; null, если его нет.</summary>
		public PrcLevel DefaultAlivePrcLevel
		{
			get
			{
				// Reads the entity's PriceLevel and wraps it in a new PrcLevel on each read; a
				// null level passes through as null.
				QuaneRen.MP2003.Entities.PrcLevel level = entity.PriceLevel;
				return level == null ? null : new PrcLevel(level);
			}
		}

		/// <summary>Действующие уровни цен точки.</summary>
		public PrcLevel[] LoadAlivePrcLevel()
		{
			CompanyDataSet.PRCLEVELDataTable table = new CompanyDataSet.PRCLEVELDataTable();
			// Uses the stored session. The array holds every level LoadAliveBySAreaID put into the
			// table, and is empty if there are none.
			new PrcLevelGateway(session.DataProvider).LoadAliveBySAreaID(SAreaID, table);
			System.Collections.Generic.List<PrcLevel> result = new System.Collections.Generic.List<PrcLevel>();
			foreach (CompanyDataSet.PRCLEVELRow row in table)
				result.Add(new PrcLevel(row));
			return result.ToArray();
		}

		/// <summary>
		/// Loader callback for the entity. It looks up the level by the entity's PrcLevelID and
		/// returns that level's entity, or null when there is no session or no such level. Being an
		/// explicit implementation, it is reachable only through the interface.
		/// </summary>
		QuaneRen.MP2003.Entities.PrcLevel QuaneRen.MP2003.Entities.ISAreaLoader.GetPiceLevel(QuaneRen.MP2003.Entities.SArea sarea)
		{
			if (session == null)
				return null;
			PrcLevel level = PrcLevel.Find(sarea.PrcLevelID, session);
			return level == null ? null : level.Entity;
		}

		/// <summary>Действующие торговые точки.</summary>
		public static SArea[] LoadAll(Session session)
		{
			CompanyDataSet.SAREADataTable table = new CompanyDataSet.SAREADataTable();
			new SAreaGateway(session.DataProvider).LoadAllAliveSArea(table);
			SArea[] result = new SArea[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = new SArea(table[i], session);
			return result;
		}

		public static SArea Find(int sareaID, Session session)
		{
			CompanyDataSet.SAREADataTable table = new CompanyDataSet.SAREADataTable();
			// Unlike FindAlive, this goes through LoadSArea rather than LoadAliveSArea.
			new SAreaGateway(session.DataProvider).LoadSArea(sareaID, table);
			return table.Count == 0 ? null : new SArea(table[0], session);
		}

		/// <summary>Действующая (не удалённая) торговая точка по номеру; нет такой - null.</summary>
		public static SArea FindAlive(int sareaID, Session session)
		{
			CompanyDataSet.SAREADataTable table = new CompanyDataSet.SAREADataTable();
			new SAreaGateway(session.DataProvider).LoadAliveSArea(sareaID, table);
			return table.Count == 0 ? null : new SArea(table[0], session);
		}

		public override bool Equals(object obj)
		{
			SArea other = obj as SArea;
			return other != null && other.SAreaID == SAreaID;
		}

		public override int GetHashCode()
		{
			return SAreaID;
		}

		public override string ToString()
		{
			return SAreaName;
		}
	}

	/// <summary>
	/// Налоговая группа (запись TAXGRP), как налоговая группа сущностей.
	/// </summary>
	[Serializable]
	public class TaxGrp
	{
		private readonly QuaneRen.MP2003.Entities.TaxGroup entity;

		internal TaxGrp(ArticleDataSet.TAXGRPRow row)
		{
			entity = new QuaneRen.MP2003.Entities.TaxGroup(row.TAXGRPID);
			entity.TaxGroupName = RowValue.Str(row, SyncConst.TaxGrp.TaxGrpName);
			// The integer rate column becomes a Percent through a cast to uint; a missing rate
			// gives 0.
			entity.TaxGroupRate = new Percent((uint)RowValue.Int(row, SyncConst.TaxGrp.TaxGrpRate, 0));
			// A missing type becomes 0.
			entity.TaxGroupType = RowValue.Int(row, SyncConst.TaxGrp.TaxGrpType, 0);
		}

		public int TaxGrpID
		{
			get { return entity.TaxGroupID; }
		}

		public string TaxGrpName
		{
			get { return entity.TaxGroupName; }
		}

		/// <summary>Ставка НДС группы.</summary>
		public Percent TaxGrpRate
		{
			get { return entity.TaxGroupRate; }
		}

		/// <summary>
		/// TaxGrp overrides neither Equals nor GetHashCode, so two lookups of the same group give
		/// distinct, unequal objects.
		/// </summary>
		public static TaxGrp[] LoadAll(Session session)
		{
			ArticleDataSet.TAXGRPDataTable table = new ArticleDataSet.TAXGRPDataTable();
			new TaxGateway(session.DataProvider).LoadAll(table);
			System.Collections.Generic.List<TaxGrp> result = new System.Collections.Generic.List<TaxGrp>();
			foreach (ArticleDataSet.TAXGRPRow row in table)
				result.Add(new TaxGrp(row));
			return result.ToArray();
		}

		public static TaxGrp Find(int taxGrpID, Session session)
		{
			ArticleDataSet.TAXGRPDataTable table = new ArticleDataSet.TAXGRPDataTable();
			new TaxGateway(session.DataProvider).LoadTaxGrp(taxGrpID, table);
			return table.Count == 0 ? null : new TaxGrp(table[0]);
		}

		public override string ToString()
		{
			return TaxGrpName;
		}
	}
}
