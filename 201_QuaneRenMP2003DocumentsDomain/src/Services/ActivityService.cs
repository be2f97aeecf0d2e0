/*
 * Keeps one STATIONACTIVITY row per station and system type up to date while the program runs, and
 * counts the stations whose mark is recent. Start writes a start mark, adding the row if it is
 * missing, and starts a timer that refreshes the mark every MarkPeriod. Stop cancels the timer and
 * writes an inactive mark. A lock makes Start, Stop and the timer callback run one at a time.
 */
using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Services
{
	/// <summary>
	/// Отметка рабочего места в базе, пока программа работает (STATIONACTIVITY: станция - по её
	/// первому MAC-адресу, тип системы, время последней отметки), и подсчёт работающих мест.
	/// Место считается работающим, пока его отметка не старше <see cref="ActiveTimeout"/>.
	/// </summary>
	public sealed class ActivityService
	{
		public const string TableName = "STATIONACTIVITY";
		public const string StationIDField = "STATIONID";
		public const string SystemTypeField = "SYSTEMTYPE";
		public const string StartTimeField = "STARTTIME";
		public const string LastActiveTimeField = "LASTACTIVETIME";
		public const string IsActiveField = "ISACTIVE";

		/// <summary>Период отметки.</summary>
		public static readonly TimeSpan MarkPeriod = TimeSpan.FromMinutes(1);

		/// <summary>Сколько живёт отметка.</summary>
		public static readonly TimeSpan ActiveTimeout = TimeSpan.FromMinutes(5);

		private readonly IMPDbCommandExecuter dataBase;
		private readonly SystemType systemType;
		private readonly string stationID;
		private readonly object guard = new object();
		private Timer timer;

		public ActivityService(IMPDataBase dataBase, SystemType systemType, string stationID)
		{
			// The cast throws InvalidCastException if the database object does not also implement
			// IMPDbCommandExecuter.
			this.dataBase = (IMPDbCommandExecuter)dataBase;
			this.systemType = systemType;
			// A null or empty station ID falls back to the machine name.
			this.stationID = string.IsNullOrEmpty(stationID) ? Environment.MachineName : stationID;
		}

		/// <summary>Отмечает место работающим и продолжает отмечать его каждую минуту.</summary>
		public void Start()
		{
			lock (guard)
			{
				Mark(true, true);
				// Calling Start again rewrites the start time but does not create a second timer.
				if (timer == null)
					timer = new Timer(OnTimer, null, MarkPeriod, MarkPeriod);
			}
		}

		/// <summary>Перестаёт отмечать место и отмечает его остановленным.</summary>
		public void Stop()
		{
			lock (guard)
			{
				// Stop is a no-op if the service is not running, so calling it twice writes only
				// one inactive mark.
				if (timer == null)
					return;
				timer.Dispose();
				timer = null;
				Mark(false, false);
			}
		}

		/// <summary>Число мест данного типа системы, работающих сейчас.</summary>
		public static int GetStationsCount(IMPDataBase dataBase, SystemType systemType)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			string sql = string.Format("select count(*) from {1} where {2}={0}{2} and {3}=1 and {4}>={0}{4}",
				QueryParam.ParamsPref, TableName, SystemTypeField, IsActiveField, LastActiveTimeField);
			parameters.Add(new QueryParam(TableName, SystemTypeField, SystemTypeField, (int)systemType));
			parameters.Add(new QueryParam(TableName, LastActiveTimeField, LastActiveTimeField,
				(DateTime.Now - ActiveTimeout).ToLogDate()));
			// Example: at 12:10 the cutoff is 12:05, so a station last marked at 12:04 or flagged
			// inactive is not counted.
			return Convert.ToInt32(((IMPDbCommandExecuter)dataBase).GetScalar(new PrepQuery(sql, parameters)));
		}

		private void OnTimer(object state)
		{
			lock (guard)
			{
				// A callback already queued when Stop ran finds a null timer and writes nothing.
				if (timer == null)
					return;
				try
				{
					Mark(true, false);
				}
				catch (Exception ex)
				{
					// Failures are logged and not rethrown, so one failed refresh does not stop
					// later ticks.
					Log.Write(ex, this);
				}
			}
		}

		private void Mark(bool active, bool starting)
		{
			string now = DateTime.Now.ToLogDate();
			QueryParamCollection parameters = new QueryParamCollection();
			string sql = string.Format("update {1} set {4}={0}{4}, {5}={0}{5}" + (starting ? ", {6}={0}{6}" : "") +
				" where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref, TableName, StationIDField, SystemTypeField, LastActiveTimeField, IsActiveField, StartTimeField);
			parameters.Add(new QueryParam(TableName, LastActiveTimeField, LastActiveTimeField, now));
			parameters.Add(new QueryParam(TableName, IsActiveField, IsActiveField, active ? 1 : 0));
			if (starting)
				parameters.Add(new QueryParam(TableName, StartTimeField, StartTimeField, now));
			parameters.Add(new QueryParam(TableName, StationIDField, StationIDField, stationID));
			parameters.Add(new QueryParam(TableName, SystemTypeField, SystemTypeField, (int)systemType));
			// Only a start mark adds a missing row; a timer refresh or a stop that updates nothing
			// leaves the table unchanged.
			if (dataBase.ExecuteNonQuery(new PrepQuery(sql, parameters)) > 0 || !starting)
				return;

			parameters = new QueryParamCollection();
			sql = string.Format("insert into {1} ({2}, {3}, {4}, {5}, {6}) values ({0}{2}, {0}{3}, {0}{4}, {0}{5}, {0}{6})",
				QueryParam.ParamsPref, TableName, StationIDField, SystemTypeField, StartTimeField, LastActiveTimeField, IsActiveField);
			parameters.Add(new QueryParam(TableName, StationIDField, StationIDField, stationID));
			parameters.Add(new QueryParam(TableName, SystemTypeField, SystemTypeField, (int)systemType));
			parameters.Add(new QueryParam(TableName, StartTimeField, StartTimeField, now));
			parameters.Add(new QueryParam(TableName, LastActiveTimeField, LastActiveTimeField, now));
			parameters.Add(new QueryParam(TableName, IsActiveField, IsActiveField, 1));
			dataBase.ExecuteNonQuery(new PrepQuery(sql, parameters));
		}
	}
}
