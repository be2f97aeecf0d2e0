/*
 * Owns the single connection to the cash-desk database. Execute reads the connection settings,
 * opens an MPBaseMediator with retries, builds a DbContextManager from the same parameters and
 * hands it to SessionManager. Each step is reported through SeviceStatusChanged. Execute,
 * GetOpenedConnect and Close share the one static instance and take the same lock. CleanDataBase
 * works through the context manager and deletes whole closed work days in dependency order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Services
{
	/// <summary>
	/// Состояние службы для заставки (текст шага).
	/// </summary>
	public class ServiceStatusEventArgs : EventArgs
	{
		private readonly string message;

		public ServiceStatusEventArgs(string message)
		{
			this.message = message;
		}

		public string Message
		{
			get { return message; }
		}
	}

	/// <summary>
	/// База кассы: подключение по файлу настроек (ключи DBConst, их пишет FileSettingsService), менеджер
	/// контекстов для шлюзов сессий, очистка старых рабочих дней.
	/// </summary>
	public class DataBaseService
	{
		/// <summary>
		/// Number of retries after the first failed open, so there are up to four open attempts in
		/// total.
		/// </summary>
		private const int ConnectRetries = 3;

		private static readonly DataBaseService uniqueInstance = new DataBaseService();

		private readonly object sync = new object();
		private Hashtable connectionParameters;
		private MPBaseMediator dataBase;
		private DbContextManager contextManager;

		public event EventHandler<ServiceStatusEventArgs> SeviceStatusChanged;

		private DataBaseService()
		{
		}

		public static DataBaseService GetUniqueInstance()
		{
			return uniqueInstance;
		}

		/// <summary>
		/// Подключается к базе кассы из файла настроек.
		/// </summary>
		public void Execute()
		{
			Hashtable parameters = new Hashtable();
			parameters[DBConst.dbType] = FileSettings.GetString(DBConst.dbType);
			parameters[DBConst.srvLocation] = FileSettings.GetString(DBConst.srvLocation);
			parameters[DBConst.dbName] = FileSettings.GetString(DBConst.dbName);
			parameters[DBConst.login] = FileSettings.GetString(DBConst.login);
			parameters[DBConst.psw] = FileSettings.GetString(DBConst.psw);
			// 5 is passed as the fallback wait between attempts, in seconds.
			Execute(parameters, FileSettings.GetInt(DBConst.waitBeforeConnect, 5));
		}

		/// <summary>
		/// Подключается к базе parameters (ключи DBConst): до трёх повторов через waitSeconds секунд, затем
		/// отдаёт менеджер контекстов менеджеру сессий. Повторный вызов переподключает.
		/// </summary>
		public void Execute(Hashtable parameters, int waitSeconds)
		{
			lock (sync)
			{
				// Any existing connection is closed before the new one is tried, so a repeat call
				// reconnects rather than keeping two mediators.
				Close();
				OnSeviceStatusChanged("Подключение к базе данных кассы...");
				MPBaseMediator db = new MPBaseMediator();
				int attempt = 0;
				while (true)
				{
					try
					{
						db.Open(parameters);
						break;
					}
					catch (MPDbException ex)
					{
						// Only MPDbException is retried. With waitSeconds 5 the sequence runs:
						// fail, sleep 5 s ("attempt 1 of 3"), fail, sleep, fail, sleep, then the
						// fourth failure is logged and rethrown after about 15 s of waiting.
						if (attempt >= ConnectRetries)
						{
							Log.Write(ex, this);
							throw;
						}
						attempt++;
						OnSeviceStatusChanged(String.Format("Нет подключения к базе данных, попытка {0} из {1}...", attempt, ConnectRetries));
						// The sleep runs while the lock is held, so GetOpenedConnect and Close on
						// other threads wait for the whole retry sequence.
						Thread.Sleep(waitSeconds * 1000);
					}
				}
				// State is published only after a successful open, so on failure dataBase stays
				// null and IsConnected reports false.
				connectionParameters = parameters;
				dataBase = db;
				contextManager = new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters), true);
				SessionManager.Instance.ContextManager = contextManager;
				OnSeviceStatusChanged("База данных кассы подключена.");
			}
		}

		public bool IsConnected
		{
			get { return dataBase != null; }
		}

		public Hashtable ConnectionParameters
		{
			get { return connectionParameters; }
		}

		public IDbContextManager ContextManager
		{
			get { return contextManager; }
		}

		/// <summary>
		/// Открытое подключение к базе кассы (подключается из файла настроек, если подключения нет).
		/// </summary>
		public IMPDataBase GetOpenedConnect()
		{
			lock (sync)
			{
				if (dataBase == null)
				{
					// A C# lock is reentrant for the same thread, so calling Execute, which takes
					// the same lock, from inside this block does not deadlock.
					Execute();
				}
				return dataBase;
			}
		}

		public void Close()
		{
			lock (sync)
			{
				if (dataBase != null)
				{
					dataBase.Close();
					dataBase = null;
				}
			}
		}

		/// <summary>
		/// Удаляет закрытые рабочие дни, начатые раньше, чем days дней назад, со всем, что к ним относится:
		/// смены и их закрытия, продажи, внесения и изъятия, Z-отчёты. Открытый день не трогается.
		/// </summary>
		/// <returns>Сколько дней удалено.</returns>
		public int CleanDataBase(int days)
		{
			if (days < 0)
			{
				throw new ArgumentOutOfRangeException("days");
			}
			IDbContextManager manager = contextManager;
			if (manager == null)
			{
				throw new InvalidOperationException("Нет подключения к базе кассы.");
			}
			// The cutoff is midnight of the date that lies days before today. Run with days 3 on
			// the 10th, it is midnight of the 7th; days 0 selects closed days started before
			// today.
			string cutoff = QuaneRen.MP2003.CashDesk.Globals.Const.DateTimeToString(DateTime.Now.Date.AddDays(-days));
			using (IDbAccessContext context = manager.CreateContext())
			{
				QueryParamCollection p = new QueryParamCollection();
				p.Add(new QueryParam(SyncConst.WorkDay.TableName, SyncConst.WorkDay.WorkDayStart, "CUTOFF", cutoff));
				// Only days that have a WORKDAYEND row are selected, so an open day is never
				// deleted, however old it is.
				DataTable old = context.ExecSql(new PrepQuery(String.Format(
					"select w.SAREAID, w.SYSTEMID, w.WORKDAYID from WORKDAY w where w.WORKDAYSTART < :CUTOFF " +
					"and exists (select 1 from WORKDAYEND e where e.SAREAID=w.SAREAID and e.SYSTEMID=w.SYSTEMID and e.WORKDAYID=w.WORKDAYID)"), p));
				foreach (DataRow row in old.Rows)
				{
					int sarea = Convert.ToInt32(row[0]);
					int system = Convert.ToInt32(row[1]);
					int workDay = Convert.ToInt32(row[2]);
					string sessions = "SESSID in (select SESSID from SESS where SAREAID=:SAREAID and SYSTEMID=:SYSTEMID and WORKDAYID=:WORKDAYID)";
					// Rows that depend on sessions go first because they are chosen through a
					// subquery on SESS. Deleting SESS first would empty that subquery and leave
					// those rows behind.
					foreach (string table in new string[] { "SALESEXT", "SALES", "CASHIO", "SESSEND" })
					{
						context.ExecNonQuery(new PrepQuery(String.Format(
							"delete from {0} where SAREAID=:SAREAID and SYSTEMID=:SYSTEMID and {1}", table, sessions), Keys(sarea, system, workDay)));
					}
					// WORKDAY is deleted last, after every other table keyed by the same area,
					// desk and day id.
					foreach (string table in new string[] { "SESS", "ZREP", "WORKDAYEND", "WORKDAY" })
					{
						context.ExecNonQuery(new PrepQuery(String.Format(
							"delete from {0} where SAREAID=:SAREAID and SYSTEMID=:SYSTEMID and WORKDAYID=:WORKDAYID", table), Keys(sarea, system, workDay)));
					}
				}
				return old.Rows.Count;
			}
		}

		private static QueryParamCollection Keys(int sarea, int system, int workDay)
		{
			QueryParamCollection p = new QueryParamCollection();
			// The parameter names come from SyncConst.Sess and must match the :SAREAID, :SYSTEMID
			// and :WORKDAYID placeholders, because every table's delete uses such a collection.
			p.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, SyncConst.Sess.SAreaID, sarea));
			p.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SystemID, SyncConst.Sess.SystemID, system));
			p.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, SyncConst.Sess.WorkDayID, workDay));
			return p;
		}

		private void OnSeviceStatusChanged(string message)
		{
			EventHandler<ServiceStatusEventArgs> handler = SeviceStatusChanged;
			if (handler != null)
			{
				handler(this, new ServiceStatusEventArgs(message));
			}
		}
	}
}
