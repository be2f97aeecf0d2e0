/*
 * Backs three client windows. The list window does a filtered, capped load, a soft delete and a
 * plug-in import; the lookup window picks a client; the edit window adds, changes or restores one
 * client record. ClntQuery holds the shared list and count queries, so both list-style windows
 * follow the same filter and limit rules. The edit window is built from part objects: ClntPart for
 * the client row, and two LookupPart instances for client groups and companies. Every write first
 * demands a user permission, then hands its statement to AddChange or Stage as a delegate instead
 * of running it in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Import;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Группа свойств (PROPERTYGRP), выбранная для клиента.</summary>
	[Serializable]
	public struct PropertyGrpInfo
	{
		public int PropertyGrpId;
		public string PropertyGrpName;

		public PropertyGrpInfo(int propertyGrpId, string propertyGrpName)
		{
			PropertyGrpId = propertyGrpId;
			PropertyGrpName = propertyGrpName;
		}
	}

	/// <summary>Клиент (CLNT): запись окна изменения клиента.</summary>
	[Serializable]
	public class ClntInfo
	{
		/// <summary>
		/// False on a fresh instance. The loaders return such an empty instance when no row
		/// matches, so check this before reading the other fields.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int ClntId;
		public string ClntName;
		public int ClntGrpId;
		public int? CompanyId;
		public DateTime? ClntBirthday;
		public bool Locked;
		public string ClntEMail;
		public string ClntPhone;
		/// <summary>
		/// Null when the client row has no property group id.
		/// </summary>
		public PropertyGrpInfo? PropertyGrpInfo;
	}

	#region Interfaces of the client list window

	public interface IClntFormShowClntDomain
	{
		DataView Source { get; }
		string ClntIdColumnName { get; }
		string ClntNameColumnName { get; }
		string ClntGrpIdColumnName { get; }
		string DelflagColumnName { get; }
		/// <summary>Загружает не больше quantity клиентов по условию окна; возвращает число загруженных.</summary>
		int LoadData(int quantity, string whereClause);
		/// <summary>
		/// Repeats the last LoadData with the same limit and condition. It returns false without
		/// loading when no condition has been remembered; otherwise it returns whether the reload
		/// found any rows.
		/// </summary>
		bool UpdateSource();
	}

	public interface IClntFormDeleteClntDomain
	{
		void Delete(int clntId);
	}

	public interface IClntFormClntDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IClntFormShowClntDomain IShowDomain { get; }
		IClntFormDeleteClntDomain IDeleteDomain { get; }
		IPermissions IPermissions { get; }
		/// <summary>
		/// Counts with the same condition handling as LoadData but with no row limit, so the window
		/// can tell whether the list was cut off.
		/// </summary>
		int GetNumberOfClntRecords(string whereClause);
		/// <summary>Запускает модули импорта клиентов (IClientImport) из каталога программы.</summary>
		void Import(IWin32Window owner, ISplashShower splash);
	}

	public interface IClntFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IClntFormClntDomain IClntDomain { get; }
		IUpdateClntFormDomain IUpdateClntFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the client choice window

	public interface IChooseClntFormShowClntDomain
	{
		DataTable Source { get; }
		string ClntIdColumnName { get; }
		string ClntNameColumnName { get; }
		string ClntDelflagColumnName { get; }
		int LoadData(int quantity, string whereClause);
	}

	public interface IChooseClntFormClntDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IChooseClntFormShowClntDomain IShowDomain { get; }
		int GetNumberOfClntRecords(string whereClause);
	}

	public interface IChooseClntFormDomain
	{
		IChooseClntFormClntDomain IClntDomain { get; }
		void Clear();
	}

	#endregion

	#region Interfaces of the client edit window

	public interface IUpdateClntFormShowClntDomain
	{
		ClntInfo Source { get; }
		void LoadRecordIntoDataSet(int clntId);
	}

	public interface IUpdateClntFormAddClntDomain
	{
		int Add(string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked, string eMail, string phone,
			int? propertyGrpId);
	}

	public interface IUpdateClntFormModifyClntDomain
	{
		void Modify(int clntId, string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked, string eMail,
			string phone, int? propertyGrpId);
	}

	public interface IUpdateClntFormRestoreClntDomain
	{
		void Restore(int clntId, string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked, string eMail,
			string phone, int? propertyGrpId);
	}

	public interface IUpdateClntFormClntDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntFormShowClntDomain IShowDomain { get; }
		IUpdateClntFormAddClntDomain IAddDomain { get; }
		IUpdateClntFormModifyClntDomain IModifyDomain { get; }
		IUpdateClntFormRestoreClntDomain IRestoreDomain { get; }
		ClntInfo GetClntInfo(string clntName);
	}

	public interface IUpdateClntFormShowClntGrpDomain
	{
		DataTable Source { get; }
		string ClntGrpIdColumnName { get; }
		string ClntGrpNameColumnName { get; }
		void LoadNotDeletedData(int enterpriseNumber);
	}

	public interface IUpdateClntFormClntGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntFormShowClntGrpDomain IShowDomain { get; }
	}

	public interface IUpdateClntFormShowCompanyDomain
	{
		DataTable Source { get; }
		string CompanyIdColumnName { get; }
		string CompanyNameColumnName { get; }
		string CompanyTaxIdentNumColumnName { get; }
		void LoadNotDeletedData(int enterpriseNumber);
	}

	public interface IUpdateClntFormCompanyDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntFormShowCompanyDomain IShowDomain { get; }
	}

	/// <summary>Выбор группы свойств (PROPERTYGRP).</summary>
	public interface IChoosePropertyGrpFormDomain
	{
		/// <summary>Действующие группы свойств по имени.</summary>
		List<PropertyGrpInfo> GetPropertyGrps();
	}

	public interface IUpdateClntFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntFormClntDomain IClntDomain { get; }
		IUpdateClntFormClntGrpDomain IClntGrpDomain { get; }
		IUpdateClntFormCompanyDomain ICompanyDomain { get; }
		IChoosePropertyGrpFormDomain IChoosePropertyGrpFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Выборка клиентов по условию окна (имя, признак удаления, группа).</summary>
	internal static class ClntQuery
	{
		/// <summary>
		/// Used both as the DataTable name and as the table argument to SADataBase.P.
		/// </summary>
		public const string Table = "CLNT";

		/// <summary>
		/// Условие строит окно из имён полей домена и введённого имени (кавычки удвоены окном), как
		/// фильтр своего списка; значение числа записей — параметр. Число не задано (0) — без предела.
		/// </summary>
		public static DataTable Load(int quantity, string whereClause)
		{
			// The row limit is passed as a parameter that borrows the CLNTID column name. A
			// quantity of 50 gives LIMIT 50, while 0 or a negative value becomes int.MaxValue,
			// which in practice removes the limit. Rows are ordered by name, then id, so equal
			// names keep a stable order.
			DataTable table = SADataBase.Select(
				"SELECT CLNTID, CLNTNAME, CLNTGRPID, DELFLAG FROM CLNT WHERE " + Where(whereClause) +
				" ORDER BY CLNTNAME, CLNTID LIMIT :CLNTID", SADataBase.P(Table, "CLNTID", quantity > 0 ? quantity : int.MaxValue));
			table.TableName = Table;
			return table;
		}

		public static int Count(string whereClause)
		{
			// Uses the same WHERE text as Load, so the count and the list agree for one condition.
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM CLNT WHERE " + Where(whereClause)));
		}

		private static string Where(string whereClause)
		{
			// Null, empty or all-blank text becomes 1 = 1, which matches every client, deleted
			// ones included. DELFLAG is filtered only if the condition itself says so.
			return string.IsNullOrEmpty(whereClause) || whereClause.Trim().Length == 0 ? "1 = 1" : whereClause;
		}
	}

	/// <summary>
	/// Окно клиентов: клиенты по условию (не больше предела профиля), удаление, импорт модулями.
	/// </summary>
	internal class ClntFormDomain : BaseDomain, IClntFormDomain, IClntFormClntDomain, IClntFormShowClntDomain, IClntFormDeleteClntDomain
	{
		/// <summary>
		/// Until the first load, this is a view over a table with no columns.
		/// </summary>
		private DataView source = new DataView(new DataTable(ClntQuery.Table));
		/// <summary>
		/// These hold the limit and condition of the last load whose query succeeded, kept for
		/// UpdateSource. loadedWhere stays null until then.
		/// </summary>
		private int loadedQuantity;
		private string loadedWhere;

		public ClntFormDomain()
			: base("CLNT")
		{
		}

		public IClntFormClntDomain IClntDomain { get { return this; } }
		public IClntFormShowClntDomain IShowDomain { get { return this; } }
		public IClntFormDeleteClntDomain IDeleteDomain { get { return this; } }
		/// <summary>
		/// Each read builds a new edit-window domain with its own state.
		/// </summary>
		public IUpdateClntFormDomain IUpdateClntFormDomain { get { return new UpdateClntFormDomain(); } }

		public IPermissions IPermissions
		{
			// Asks the current user for permissions on every access instead of caching the result.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.ClntForm)); }
		}

		public DataView Source { get { return source; } }
		public string ClntIdColumnName { get { return "CLNTID"; } }
		public string ClntNameColumnName { get { return "CLNTNAME"; } }
		public string ClntGrpIdColumnName { get { return "CLNTGRPID"; } }
		public string DelflagColumnName { get { return "DELFLAG"; } }

		public int LoadData(int quantity, string whereClause)
		{
			Inform("Загрузка данных...");
			// The query runs before the start event. If it throws, the old view and the remembered
			// limit and condition stay as they were.
			DataTable table = ClntQuery.Load(quantity, whereClause);
			RaiseSourceUpdatingWasStarted();
			source = new DataView(table);
			loadedQuantity = quantity;
			loadedWhere = whereClause;
			RaiseSourceUpdatingWasFinished();
			return table.Rows.Count;
		}

		public bool UpdateSource()
		{
			// A load made with a null condition also leaves loadedWhere null, so UpdateSource then
			// declines to reload.
			if (loadedWhere == null)
				return false;
			LoadData(loadedQuantity, loadedWhere);
			return source.Count != 0;
		}

		public int GetNumberOfClntRecords(string whereClause)
		{
			return ClntQuery.Count(whereClause);
		}

		public void Delete(int clntId)
		{
			// The permission is demanded when Delete is called, before the change is handed over.
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Delete);
			// This is a soft delete: the row stays and only DELFLAG becomes 1, so Restore in the
			// edit window can bring it back.
			AddChange(ClntQuery.Table, delegate
			{
				SADataBase.Execute("UPDATE CLNT SET DELFLAG = 1 WHERE CLNTID = :CLNTID", SADataBase.P(ClntQuery.Table, "CLNTID", clntId));
			});
		}

		/// <summary>
		/// Каждый модуль импорта (тип IClientImport в сборке каталога программы) получает окружение
		/// окна; принятые номера карт записываются свободными картами (DCARD без клиента).
		/// </summary>
		public void Import(IWin32Window owner, ISplashShower splash)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Create);
			// Import modules are looked up in the application's base directory on every call.
			List<IClientImport> imports = FindImports(AppDomain.CurrentDomain.BaseDirectory);
			if (imports.Count == 0)
				throw new ServerPolicyException("Модули импорта клиентов не найдены.");
			foreach (IClientImport import in imports)
				import.Run(new ImportEnvironment(owner, splash));
			// CLNT is marked as modified once, after all modules have run.
			ModificationManager.TableModified(ClntQuery.Table);
		}

		internal static List<IClientImport> FindImports(string directory)
		{
			List<IClientImport> result = new List<IClientImport>();
			// Every .dll in the directory is examined, not only import modules, and the scan
			// repeats on each call.
			foreach (string file in Directory.GetFiles(directory, "*.dll"))
			{
				Type[] types;
				try
				{
					types = Assembly.LoadFrom(file).GetTypes();
				}
				catch (Exception)
				{
					// A file that cannot be loaded as an assembly, or whose types cannot all be
					// listed, is skipped without a message.
					continue;
				}
				foreach (Type type in types)
				{
					// Only concrete classes qualify. Activator.CreateInstance needs a public
					// parameterless constructor and throws otherwise, which ends the whole search.
					if (typeof(IClientImport).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
						result.Add((IClientImport)Activator.CreateInstance(type));
				}
			}
			return result;
		}

		/// <summary>Окружение модуля импорта: лицензия — параметр настроек ClientImportLicense.</summary>
		internal class ImportEnvironment : IImportEnvironment
		{
			private readonly IWin32Window owner;
			private readonly ISplashShower splash;

			public ImportEnvironment(IWin32Window owner, ISplashShower splash)
			{
				this.owner = owner;
				this.splash = splash;
			}

			public IWin32Window Owner { get { return owner; } }

			public string LicenseValue
			{
				// Returns an empty string while FileSettings is not initialized; otherwise it
				// returns the ClientImportLicense setting with an empty default.
				get { return FileSettings.IsInitialized ? FileSettings.GetString("ClientImportLicense", "") : ""; }
			}

			public string CurrentKey
			{
				// The machine name is handed to the module as its current key.
				get { return Environment.MachineName; }
			}

			public void ImportCards(IList<long> cardCodes)
			{
				// The splash is optional; when it is null, nothing is shown.
				if (splash != null)
				{
					splash.Show();
					splash.SetText("Импорт дисконтных карт...");
				}
				try
				{
					// All cards from one call are written inside one SADataBase.InTransaction
					// block.
					SADataBase.InTransaction(delegate
					{
						foreach (long code in cardCodes)
						{
							string text = code.ToString();
							// A code that already exists in DCARD is skipped, so it is not written
							// twice.
							if (SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM DCARD WHERE DCARDCODE = :DCARDCODE",
								SADataBase.P("DCARD", "DCARDCODE", text))) > 0)
								continue;
							// The decimal text of the code fills DCARDID, DCARDCODE and DCARDNAME
							// alike: code 4600123 gives id, code and name 4600123. No client is
							// set, and the card is unlocked, not a payment card and not deleted.
							SADataBase.Execute("INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, ISPAYMENT, LOCKED, DELFLAG) " +
								"VALUES (:DCARDID, :DCARDCODE, :DCARDNAME, 0, 0, 0)",
								SADataBase.P("DCARD", "DCARDID", text),
								SADataBase.P("DCARD", "DCARDCODE", text),
								SADataBase.P("DCARD", "DCARDNAME", text));
						}
					});
				}
				finally
				{
					// The splash is hidden in finally, so it also closes when the transaction
					// throws.
					if (splash != null)
						splash.Hide();
				}
			}
		}
	}

	/// <summary>Окно выбора клиента: действующие клиенты по началу имени.</summary>
	internal class ChooseClntFormDomain : PartDomain, IChooseClntFormDomain, IChooseClntFormClntDomain, IChooseClntFormShowClntDomain
	{
		/// <summary>
		/// A table without columns until LoadData replaces it with the query result.
		/// </summary>
		private DataTable source = new DataTable(ClntQuery.Table);

		public IChooseClntFormClntDomain IClntDomain { get { return this; } }
		public IChooseClntFormShowClntDomain IShowDomain { get { return this; } }
		public DataTable Source { get { return source; } }
		public string ClntIdColumnName { get { return "CLNTID"; } }
		public string ClntNameColumnName { get { return "CLNTNAME"; } }
		public string ClntDelflagColumnName { get { return "DELFLAG"; } }

		public int LoadData(int quantity, string whereClause)
		{
			Inform("Загрузка данных...");
			// Follows the same filter and limit rules as the list window. Here only the finish
			// event is raised, and no condition is remembered for reloading.
			source = ClntQuery.Load(quantity, whereClause);
			RaiseSourceUpdatingWasFinished();
			return source.Rows.Count;
		}

		public int GetNumberOfClntRecords(string whereClause)
		{
			return ClntQuery.Count(whereClause);
		}

		public void Clear()
		{
		}
	}

	/// <summary>
	/// Окно изменения клиента: запись клиента, списки групп клиентов и контрагентов, выбор группы
	/// свойств; добавление, изменение и восстановление.
	/// </summary>
	internal class UpdateClntFormDomain : StagingDomain, IUpdateClntFormDomain, IChoosePropertyGrpFormDomain
	{
		/// <summary>
		/// The client row part needs this domain as its owner because its writes go through
		/// owner.Stage.
		/// </summary>
		private readonly ClntPart clntPart;
		/// <summary>
		/// Groups and companies share one LookupPart class; the company lookup adds TAXIDENTNUM as
		/// an extra column.
		/// </summary>
		private readonly LookupPart clntGrpPart = new LookupPart("CLNTGRP", "CLNTGRPID", "CLNTGRPNAME");
		private readonly LookupPart companyPart = new LookupPart("COMPANY", "COMPANYID", "COMPANYNAME", "TAXIDENTNUM");

		public UpdateClntFormDomain()
		{
			clntPart = new ClntPart(this);
		}

		public IUpdateClntFormClntDomain IClntDomain { get { return clntPart; } }
		public IUpdateClntFormClntGrpDomain IClntGrpDomain { get { return clntGrpPart; } }
		public IUpdateClntFormCompanyDomain ICompanyDomain { get { return companyPart; } }
		public IChoosePropertyGrpFormDomain IChoosePropertyGrpFormDomain { get { return this; } }

		public List<PropertyGrpInfo> GetPropertyGrps()
		{
			List<PropertyGrpInfo> result = new List<PropertyGrpInfo>();
			foreach (DataRow row in SADataBase.Select(
				"SELECT PROPERTYGRPID, PROPERTYGRPNAME FROM PROPERTYGRP WHERE DELFLAG = 0 ORDER BY PROPERTYGRPNAME, PROPERTYGRPID").Rows)
			{
				// Names are taken from ToStr as they come, without the empty-string fallback used
				// elsewhere.
				result.Add(new PropertyGrpInfo(SADataBase.ToInt(row["PROPERTYGRPID"]), SADataBase.ToStr(row["PROPERTYGRPNAME"])));
			}
			return result;
		}

		private class LookupPart : PartDomain, IUpdateClntFormClntGrpDomain, IUpdateClntFormShowClntGrpDomain,
			IUpdateClntFormCompanyDomain, IUpdateClntFormShowCompanyDomain
		{
			private readonly string table;
			private readonly string idColumn;
			private readonly string nameColumn;
			private readonly string extraColumns;
			private DataTable source;

			/// <summary>Код, имя и другие поля записи (у контрагента — ИНН: окно ищет и по нему).</summary>
			public LookupPart(string table, string idColumn, string nameColumn, params string[] otherColumns)
			{
				this.table = table;
				this.idColumn = idColumn;
				this.nameColumn = nameColumn;
				// The starting table has typed id and name columns plus string extras, so the
				// window can bind before loading.
				source = new DataTable(table);
				source.Columns.Add(idColumn, typeof(int));
				source.Columns.Add(nameColumn, typeof(string));
				extraColumns = "";
				foreach (string column in otherColumns)
				{
					source.Columns.Add(column, typeof(string));
					// extraColumns builds the additional select list: TAXIDENTNUM gives ",
					// TAXIDENTNUM", and no extras give an empty string.
					extraColumns += ", " + column;
				}
			}

			/// <summary>
			/// Both explicit IShowDomain views return this object, and the group and company
			/// column-name properties resolve to the same stored names.
			/// </summary>
			IUpdateClntFormShowClntGrpDomain IUpdateClntFormClntGrpDomain.IShowDomain { get { return this; } }
			IUpdateClntFormShowCompanyDomain IUpdateClntFormCompanyDomain.IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string ClntGrpIdColumnName { get { return idColumn; } }
			public string ClntGrpNameColumnName { get { return nameColumn; } }
			public string CompanyIdColumnName { get { return idColumn; } }
			public string CompanyNameColumnName { get { return nameColumn; } }
			/// <summary>
			/// Fixed text that does not depend on the columns passed to the constructor.
			/// </summary>
			public string CompanyTaxIdentNumColumnName { get { return "TAXIDENTNUM"; } }

			/// <summary>Действующие записи; номер предприятия их не делит (в таблицах нет его поля).</summary>
			public void LoadNotDeletedData(int enterpriseNumber)
			{
				Inform("Загрузка данных...");
				// For the company part the format yields SELECT COMPANYID, COMPANYNAME,
				// TAXIDENTNUM FROM COMPANY WHERE DELFLAG = 0 ORDER BY COMPANYNAME, COMPANYID. The
				// {3} slot puts the extra list right after the name.
				DataTable loaded = SADataBase.Select(string.Format(
					"SELECT {0}, {1}{3} FROM {2} WHERE DELFLAG = 0 ORDER BY {1}, {0}", idColumn, nameColumn, table, extraColumns));
				loaded.TableName = table;
				// The loaded table replaces the starting one, so from here on the column types
				// come from the query, not from the constructor.
				source = loaded;
				RaiseSourceUpdatingWasFinished();
			}
		}

		private class ClntPart : PartDomain, IUpdateClntFormClntDomain, IUpdateClntFormShowClntDomain, IUpdateClntFormAddClntDomain,
			IUpdateClntFormModifyClntDomain, IUpdateClntFormRestoreClntDomain
		{
			private const string Table = "CLNT";
			/// <summary>
			/// Birthdays are stored as text in this format and parsed back with it, so both sides
			/// must change together.
			/// </summary>
			private const string DateFormat = "yyyyMMddHHmmss";
			private readonly StagingDomain owner;
			/// <summary>
			/// An empty record until a load, with RecordWasFound false.
			/// </summary>
			private ClntInfo source = new ClntInfo();

			public ClntPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateClntFormShowClntDomain IShowDomain { get { return this; } }
			public IUpdateClntFormAddClntDomain IAddDomain { get { return this; } }
			public IUpdateClntFormModifyClntDomain IModifyDomain { get { return this; } }
			public IUpdateClntFormRestoreClntDomain IRestoreDomain { get { return this; } }
			public ClntInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int clntId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(
					"SELECT c.*, p.PROPERTYGRPNAME FROM CLNT c LEFT JOIN PROPERTYGRP p ON p.PROPERTYGRPID = c.PROPERTYGRPID " +
					"WHERE c.CLNTID = :CLNTID", SADataBase.P(Table, "CLNTID", clntId));
				// An id with no match leaves an empty ClntInfo in Source, with RecordWasFound
				// false. The left join keeps clients that have no property group.
				source = table.Rows.Count == 0 ? new ClntInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>Клиент с этим именем (без учёта регистра и пробелов по краям), удалённый тоже.</summary>
			public ClntInfo GetClntInfo(string clntName)
			{
				// Deleted clients match too. Ordering by DELFLAG, then CLNTID, puts an active
				// client first and then the lowest id. For example, ' abc ' and 'ABC' match each
				// other, and a null name is searched as an empty string.
				DataTable table = SADataBase.Select(
					"SELECT c.*, p.PROPERTYGRPNAME FROM CLNT c LEFT JOIN PROPERTYGRP p ON p.PROPERTYGRPID = c.PROPERTYGRPID " +
					"WHERE UPPER(TRIM(c.CLNTNAME)) = UPPER(TRIM(:CLNTNAME)) ORDER BY c.DELFLAG, c.CLNTID",
					SADataBase.P(Table, "CLNTNAME", clntName ?? ""));
				return table.Rows.Count == 0 ? new ClntInfo() : Read(table.Rows[0]);
			}

			/// <summary>Ключ нового клиента выдаётся сразу: окно записывает по нему карты и анкеты.</summary>
			public int Add(string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked, string eMail,
				string phone, int? propertyGrpId)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Create);
				// The id is taken before staging so it can be returned at once; the insert itself
				// runs only when the staged delegate runs.
				int clntId = SADataBase.NewId(Table, "CLNTID");
				owner.Stage(Table, delegate
				{
					// The name check runs inside the delegate, at the same time as the insert.
					CheckName(clntId, clntName);
					SADataBase.Execute(
						"INSERT INTO CLNT (CLNTID, CLNTNAME, CLNTGRPID, COMPANYID, CLNTBIRTHDAY, ISLOCKED, PRIMARYEMAIL, PRIMARYPHONE, " +
						"PROPERTYGRPID, DELFLAG) VALUES (:CLNTID, :CLNTNAME, :CLNTGRPID, :COMPANYID, :CLNTBIRTHDAY, :ISLOCKED, " +
						":PRIMARYEMAIL, :PRIMARYPHONE, :PROPERTYGRPID, :DELFLAG)",
						Values(clntId, clntName, clntGrpId, companyId, clntBirthday, locked, eMail, phone, propertyGrpId));
				});
				return clntId;
			}

			public void Modify(int clntId, string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked,
				string eMail, string phone, int? propertyGrpId)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Modify);
				// Modify and Restore differ only in the permission they demand. Both write the
				// same full set of columns, DELFLAG = 0 included, so a modify on a deleted client
				// also restores it.
				Update(clntId, clntName, clntGrpId, companyId, clntBirthday, locked, eMail, phone, propertyGrpId);
			}

			public void Restore(int clntId, string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked,
				string eMail, string phone, int? propertyGrpId)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Delete);
				Update(clntId, clntName, clntGrpId, companyId, clntBirthday, locked, eMail, phone, propertyGrpId);
			}

			private void Update(int clntId, string clntName, int clntGrpId, int? companyId, DateTime? clntBirthday, bool locked,
				string eMail, string phone, int? propertyGrpId)
			{
				// Every listed column is overwritten from the arguments; none is kept from the
				// stored row.
				owner.Stage(Table, delegate
				{
					CheckName(clntId, clntName);
					SADataBase.Execute(
						"UPDATE CLNT SET CLNTNAME = :CLNTNAME, CLNTGRPID = :CLNTGRPID, COMPANYID = :COMPANYID, CLNTBIRTHDAY = :CLNTBIRTHDAY, " +
						"ISLOCKED = :ISLOCKED, PRIMARYEMAIL = :PRIMARYEMAIL, PRIMARYPHONE = :PRIMARYPHONE, PROPERTYGRPID = :PROPERTYGRPID, " +
						"DELFLAG = :DELFLAG WHERE CLNTID = :CLNTID",
						Values(clntId, clntName, clntGrpId, companyId, clntBirthday, locked, eMail, phone, propertyGrpId));
				});
			}

			private void CheckName(int clntId, string clntName)
			{
				// Any other client with the same name, deleted or not, blocks the save. The
				// client's own id passes, so saving an unchanged name works.
				ClntInfo other = GetClntInfo(clntName);
				if (other.RecordWasFound && other.ClntId != clntId)
					throw new ServerPolicyException("Клиент с таким именем уже есть.");
			}

			private static DataProviders.QueryParam[] Values(int clntId, string clntName, int clntGrpId, int? companyId,
				DateTime? clntBirthday, bool locked, string eMail, string phone, int? propertyGrpId)
			{
				// Birthday keeps only the date: 3 May 1990 at 14:20 is written as 19900503000000,
				// and a missing birthday as null. ISLOCKED is 1 or 0, and DELFLAG is always 0,
				// which is what makes Restore undelete the row.
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "CLNTID", clntId),
					SADataBase.P(Table, "CLNTNAME", clntName),
					SADataBase.P(Table, "CLNTGRPID", clntGrpId),
					SADataBase.P(Table, "COMPANYID", SADataBase.Db(companyId)),
					SADataBase.P(Table, "CLNTBIRTHDAY", clntBirthday.HasValue ? clntBirthday.Value.Date.ToString(DateFormat) : null),
					SADataBase.P(Table, "ISLOCKED", locked ? 1 : 0),
					SADataBase.P(Table, "PRIMARYEMAIL", eMail),
					SADataBase.P(Table, "PRIMARYPHONE", phone),
					SADataBase.P(Table, "PROPERTYGRPID", SADataBase.Db(propertyGrpId)),
					SADataBase.P(Table, "DELFLAG", 0)
				};
			}

			private static ClntInfo Read(DataRow row)
			{
				ClntInfo info = new ClntInfo();
				info.RecordWasFound = true;
				info.ClntId = SADataBase.ToInt(row["CLNTID"]);
				info.ClntName = SADataBase.ToStr(row["CLNTNAME"]) ?? "";
				info.ClntGrpId = SADataBase.ToInt(row["CLNTGRPID"]);
				info.CompanyId = SADataBase.ToNullableInt(row["COMPANYID"]);
				string birthday = SADataBase.ToStr(row["CLNTBIRTHDAY"]);
				// An empty or missing birthday gives null; any other text must match DateFormat
				// exactly or ParseExact throws.
				info.ClntBirthday = string.IsNullOrEmpty(birthday) ? (DateTime?)null : DateTime.ParseExact(birthday, DateFormat, null);
				info.Locked = SADataBase.ToInt(row["ISLOCKED"]) != 0;
				info.ClntEMail = SADataBase.ToStr(row["PRIMARYEMAIL"]);
				info.ClntPhone = SADataBase.ToStr(row["PRIMARYPHONE"]);
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				int? propertyGrpId = SADataBase.ToNullableInt(row["PROPERTYGRPID"]);
				// PropertyGrpInfo is filled only when the id is present, and its name comes from
				// the left-joined PROPERTYGRP row.
				if (propertyGrpId.HasValue)
					info.PropertyGrpInfo = new PropertyGrpInfo(propertyGrpId.Value, SADataBase.ToStr(row["PROPERTYGRPNAME"]));
				return info;
			}
		}
	}
}
