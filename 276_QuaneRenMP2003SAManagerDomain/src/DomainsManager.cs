/*
 * Keeps one shared DomainsManager, through which the application checks and updates the database,
 * connects, logs a user in and gets the domain object behind each window. The database checks open
 * their own connection with SADataBase.OpenNew and always close it in finally, while Connect and
 * Disconnect act through SADataBase directly. NotifyAboutModifications first raises TableModified
 * for each modified table, then asks every registered presenter to apply the latest changes. The
 * sync lock guards the instance and the lazily created parent form domain, and the presenter list
 * is locked on itself.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Вход в домен менеджера точек продаж: проверка и обновление базы (mp2500sa), соединение,
	/// вход пользователя, домены окон и извещение открытых окон об изменении справочников.
	/// </summary>
	public class DomainsManager
	{
		/// <summary>
		/// Guards creation of the instance and of parentFormDomain. NotifyAboutModifications also
		/// reads the instance under this lock.
		/// </summary>
		private static readonly object sync = new object();
		private static DomainsManager instance;

		/// <summary>Справочник (таблица) изменён: домены списков обновляют источники.</summary>
		internal static event Action<string> TableModified;

		/// <summary>
		/// Read and changed only while locked on the list itself.
		/// </summary>
		private readonly List<IPresenter> presenters = new List<IPresenter>();
		/// <summary>
		/// One device domain for the manager's whole lifetime, returned by every
		/// DeviceManagerDomain read.
		/// </summary>
		private readonly DeviceManagerDomain deviceManagerDomain = new DeviceManagerDomain();
		private ParentFormDomain parentFormDomain;

		private DomainsManager()
		{
		}

		/// <summary>
		/// Creates the single instance on the first call. The lock makes concurrent first calls
		/// share one object.
		/// </summary>
		public static DomainsManager GetInstance()
		{
			lock (sync)
			{
				if (instance == null)
					instance = new DomainsManager();
				return instance;
			}
		}

		#region Database

		/// <summary>Пробное соединение по настройкам; error — причина неудачи.</summary>
		public static bool TryToConnect(ref string error)
		{
			// Opens and closes a separate connection only to test the settings. On failure the
			// exception is logged and its message is returned in error, which is left unchanged on
			// success.
			try
			{
				IMPDataBase db = SADataBase.OpenNew();
				db.Close();
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				error = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Система и версия базы. Версия без записи (база другой системы) — 0.0.
		/// </summary>
		public static DataBaseInfo GetDataBaseInfo()
		{
			// The connection is opened before try, so if opening fails there is nothing to close
			// and the exception reaches the caller.
			IMPDataBase db = SADataBase.OpenNew();
			try
			{
				SystemType systemType = DBUpdater.GetBaseSystemType(db);
				BaseVersion version;
				// Only MPDbException from reading the version becomes 0.0. Any other error,
				// including one while reading the system type, propagates after the connection is
				// closed.
				try
				{
					version = DBUpdater.GetBaseVersion(db);
				}
				catch (MPDbException)
				{
					version = new BaseVersion(0, 0);
				}
				return new DataBaseInfo(systemType, version);
			}
			finally
			{
				db.Close();
			}
		}

		/// <summary>
		/// Обновляет базу скриптами файла scriptPath до версии ниже maxHiDbVer (016 DBUpdater);
		/// без файла база остаётся как есть.
		/// </summary>
		public static void UpdateDataBaseVersion(ushort maxHiDbVer, string scriptPath)
		{
			IMPDataBase db = SADataBase.OpenNew();
			try
			{
				// The system type passed is fixed; only the version bound and the script file come
				// from the caller.
				DBUpdater.UpdateBase(db, SystemType.mp2500sa, maxHiDbVer, scriptPath);
			}
			finally
			{
				db.Close();
			}
		}

		public void Connect()
		{
			SADataBase.Connect();
		}

		public void Disconnect()
		{
			SADataBase.Disconnect();
		}

		/// <summary>Вход по паролю пользователя (SAUSER).</summary>
		public bool Login(string password)
		{
			// Goes through CurrentSAUser.Instance, the same object that CurrentSAUserDomain
			// returns.
			return CurrentSAUser.Instance.Login(password);
		}

		/// <summary>Поднимает счётчики ключей (PKHOLDER) до наибольших ключей таблиц.</summary>
		public void SyncKeys()
		{
			SADataBase.SyncKeys();
		}

		#endregion

		#region Notifications

		public void RegisterPresenterForNotifications(IPresenter presenter)
		{
			// A presenter registered twice is kept only once, so one UnregisterPresenter call
			// removes it.
			lock (presenters)
			{
				if (!presenters.Contains(presenter))
					presenters.Add(presenter);
			}
		}

		public void UnregisterPresenter(IPresenter presenter)
		{
			lock (presenters)
			{
				presenters.Remove(presenter);
			}
		}

		/// <summary>
		/// Извещает домены об изменённых справочниках и открытые окна о последних изменениях.
		/// Ошибка одного окна не мешает остальным.
		/// </summary>
		internal static void NotifyAboutModifications()
		{
			// Copying the event to a local keeps it from turning null between the check and the
			// calls if a handler unsubscribes in between.
			Action<string> handler = TableModified;
			if (handler != null)
			{
				// Tables are checked in this fixed order, and only those ModificationManager
				// reports as modified reach the handlers. A table not in this list is never
				// announced.
				foreach (string table in new[] { "FIRM", "SAREA", "COMPANY", "COMPANYGRP", "CURRENCY", "CLNT", "WAREHOUSE", "CLNTGRP", "CASHIER", "CASHIERGRP", "TAXGRP", "PRCLEVEL", "BARC", "DCARD", "TXTBIN", "NUMBERS", "HALL", "EXTGRP", "GRP", "ART", "ARTEXTGRP", "MODGRP", "ARTHOTKEYSET", "ARTHOTKEY", "BINARYDATA", "PRNSCHEME", "CASHPROFILE" })
				{
					if (ModificationManager.IsTableModified(table))
					{
						// An exception from the handler call is logged, and the loop goes on to
						// the next table.
						try { handler(table); }
						catch (Exception ex) { Log.Write(ex); }
					}
				}
			}

			DomainsManager manager;
			// If GetInstance was never called, there are no presenters to notify, though the table
			// handlers above have already run.
			lock (sync)
			{
				manager = instance;
			}
			if (manager == null)
				return;

			IPresenter[] current;
			lock (manager.presenters)
			{
				// The copy is called outside the lock, so a presenter can register or unregister
				// during its own callback without changing the array being walked.
				current = manager.presenters.ToArray();
			}
			foreach (IPresenter presenter in current)
			{
				// A failing presenter is logged and the rest are still notified.
				try { presenter.ApplyLatestDataModifications(); }
				catch (Exception ex) { Log.Write(ex); }
			}
		}

		#endregion

		#region Domains

		public IDeviceManagerDomain DeviceManagerDomain
		{
			get { return deviceManagerDomain; }
		}

		public ICurrentSAUserDomain CurrentSAUserDomain
		{
			get { return CurrentSAUser.Instance; }
		}

		public IParentFormDomain ParentFormDomain
		{
			get
			{
				lock (sync)
				{
					// Created on first read under sync and then shared, unlike the window domains
					// below.
					if (parentFormDomain == null)
						parentFormDomain = new ParentFormDomain();
					return parentFormDomain;
				}
			}
		}

		/// <summary>Домен окна фирм: новый на каждое открытие окна.</summary>
		public IFirmFormDomain FirmFormDomain
		{
			// Each read builds a new domain, so a caller must keep the object it received to keep
			// that window's state.
			get { return new FirmFormDomain(); }
		}

		public IClntFormDomain ClntFormDomain
		{
			get { return new ClntFormDomain(); }
		}

		public ICashierFormDomain CashierFormDomain
		{
			get { return new CashierFormDomain(); }
		}

		public ICashierGrpFormDomain CashierGrpFormDomain
		{
			get { return new CashierGrpFormDomain(); }
		}

		public ITaxGrpFormDomain TaxGrpFormDomain
		{
			get { return new TaxGrpFormDomain(); }
		}

		public IPrcLevelFormDomain PrcLevelFormDomain
		{
			get { return new PrcLevelFormDomain(); }
		}

		public IBarcFormDomain BarcFormDomain
		{
			get { return new BarcFormDomain(); }
		}

		public IDCardFormDomain DCardFormDomain
		{
			get { return new DCardFormDomain(); }
		}

		public ITxtBinFormDomain TxtBinFormDomain
		{
			get { return new TxtBinFormDomain(); }
		}

		public IChooseInputDeviceFormDomain ChooseInputDeviceFormDomain
		{
			get { return new ChooseInputDeviceFormDomain(); }
		}

		public IClntGrpFormDomain ClntGrpFormDomain
		{
			get { return new ClntGrpFormDomain(); }
		}

		public IDiscFormDomain DiscFormDomain
		{
			get { return new DiscFormDomain(); }
		}

		public IDiscOfferFormDomain DiscOfferFormDomain
		{
			get { return new DiscOfferFormDomain(); }
		}

		public IOfferFormDomain OfferFormDomain
		{
			get { return new OfferFormDomain(); }
		}

		public ISettingsFormDomain SettingsFormDomain
		{
			get { return new SettingsFormDomain(); }
		}

		public INumbersFormDomain NumbersFormDomain
		{
			get { return new NumbersFormDomain(); }
		}

		public ISareaFormDomain SareaFormDomain
		{
			get { return new SareaFormDomain(); }
		}

		public IHallFormDomain HallFormDomain
		{
			get { return new HallFormDomain(); }
		}

		public IExtGrpFormDomain ExtGrpFormDomain
		{
			get { return new ExtGrpFormDomain(); }
		}

		public IModGrpFormDomain ModGrpFormDomain
		{
			get { return new ModGrpFormDomain(); }
		}

		public IArtHotKeySetFormDomain ArtHotKeySetFormDomain
		{
			get { return new ArtHotKeySetFormDomain(); }
		}

		public IArtHotKeyFormDomain ArtHotKeyFormDomain
		{
			get { return new ArtHotKeyFormDomain(); }
		}

		public IBinaryDataFormDomain BinaryDataFormDomain
		{
			get { return new BinaryDataFormDomain(); }
		}

		public IPrnSchemeFormDomain PrnSchemeFormDomain
		{
			get { return new PrnSchemeFormDomain(); }
		}

		/// <summary>Домен окна штрихкода упаковки (его откроет окно упаковки).</summary>
		public IUpdateExBarcFormDomain UpdateExBarcFormDomain
		{
			get { return new UpdateExBarcFormDomain(); }
		}

		/// <summary>Домен окна номенклатуры (группы, товары, упаковки).</summary>
		public INomenclatureFormDomain NomenclatureFormDomain
		{
			get { return new NomenclatureFormDomain(); }
		}

		/// <summary>Домен окна товара (его упаковок, цен и штрихкодов).</summary>
		public IUpdateNomenclatureFormDomain UpdateNomenclatureFormDomain
		{
			get { return new UpdateNomenclatureFormDomain(); }
		}

		/// <summary>Домен окна кассовых профилей (и окна изменения профиля).</summary>
		public ICashProfileFormDomain CashProfileFormDomain
		{
			get { return new CashProfileFormDomain(); }
		}

		/// <summary>Домены окон справочников (единицы, тары, отделы, принтеры, группы принтеров, группы свойств, строки, пользователи, профили).</summary>
		public IUnitFormDomain UnitFormDomain
		{
			// These come from DirectoryFormDomain factory methods, not from constructors.
			get { return DirectoryFormDomain.Unit(); }
		}

		public ITareFormDomain TareFormDomain
		{
			get { return DirectoryFormDomain.Tare(); }
		}

		public ISDeptFormDomain SDeptFormDomain
		{
			get { return DirectoryFormDomain.SDept(); }
		}

		public IPrnFormDomain PrnFormDomain
		{
			get { return DirectoryFormDomain.Prn(); }
		}

		public IPrnGrpFormDomain PrnGrpFormDomain
		{
			get { return DirectoryFormDomain.PrnGrp(); }
		}

		public IPropertyGrpFormDomain PropertyGrpFormDomain
		{
			get { return DirectoryFormDomain.PropertyGrp(); }
		}

		public IStringsFormDomain StringsFormDomain
		{
			get { return DirectoryFormDomain.Strings(); }
		}

		public ISaUserFormDomain SaUserFormDomain
		{
			get { return DirectoryFormDomain.SaUser(); }
		}

		public ISaUserProfileFormDomain SaUserProfileFormDomain
		{
			get { return new SaUserProfileFormDomain(); }
		}

		#endregion
	}
}
