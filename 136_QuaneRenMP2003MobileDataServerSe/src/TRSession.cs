/*
 * Keeps one tariffication session as a TRSESSION row and its TRPAUSE rows inside a private
 * TRDataSet. The session is loaded by id, loaded as the running session of a device channel, or
 * built fresh from a channel. Start, Pause and Stop move the status among Tarifficate, Paused and
 * Closed, opening or closing the active pause row. Changes stay in memory until Save writes both
 * tables in one transaction. Times are stored as strings through DateTimeToDB and DBToDateTime,
 * and durations run to now unless the session is Closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Tariffication;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Implements process of interaction with session in database.
	/// This class doesn't bind session to channel.
	/// </summary>
	class TRSession
	{
		/// <summary>
		/// The single session row that every property reads; each constructor either sets it or
		/// throws.
		/// </summary>
		TRDataSet.TRSESSIONRow session;
		TRDataSet.TRPAUSERow activePause;		//It is null while session is not paused.
		TRDataSet dataSet = new TRDataSet();
		public TRSession(IMPDataBase dataBase, Guid sessionId)
		{
			Load(dataBase, sessionId);
		}
		/// <summary>
		/// Constructor for raw session from channel.
		/// It will have status "Tarifficate".
		/// </summary>
		/// <param name="channel">Parent channel.</param>
		public TRSession(Guid sessionId, TRChannel channel)
		{
			// The new row starts as Tarifficate with start and end both set to the current UTC
			// time; it reaches the database only through Save.
			dataSet.TRSESSION.AddTRSESSIONRow(
				sessionId.ToString("D"),
				Convert.ToInt16(TarifficationStatus.Tarifficate),
				channel.ParentDevice.DeviceId,
				channel.ChannelName,
				channel.HallId,
				channel.PlaceId,
				DateTimeToDB(DateTime.UtcNow),
				DateTimeToDB(DateTime.UtcNow));
			// The dataset is new here, so the row just added is at index 0.
			session = dataSet.TRSESSION[0];
		}

		private TRSession(IMPDataBase dataBase, TRChannel channel)
		{
			LoadActiveSession(dataBase, channel.ParentDevice.DeviceId, channel.ChannelName);
		}

		/// <summary>
		/// Turns the SessionNotFound MPOnlineException from LoadActiveSession into null, so callers
		/// can test for "no running session"; other exception types still propagate.
		/// </summary>
		public static TRSession GetActiveSession(IMPDataBase dataBase, TRChannel channel)
		{
			try
			{
				return new TRSession(dataBase, channel);
			}
			catch (MPOnlineException)
			{
				;
			}
			return null;
		}
		
		/// <summary>
		/// Search all no closed sessions
		/// </summary>
		public static TRSession[] GetNoClosedSession(IMPDataBase dataBase)
		{
			List<TRSession> result = new List<TRSession>();
			TRDataSet ds = new TRDataSet();
			// The status is written into the SQL text as a number, so the query binds no
			// parameters and qParams stays empty.
			string select =
				string.Format("select * from {1} where {2}<>{3}",
				QueryParam.ParamsPref,
				SyncConst.TRSession.TableName,
				SyncConst.TRSession.TRSessionStatus,
				Convert.ToInt16(TarifficationStatus.Closed));
			QueryParamCollection 
				qParams = new QueryParamCollection(); 
			ds.Merge(dataBase.GetDir(new PrepQuery(select, qParams), true), false, MissingSchemaAction.Ignore);
			foreach (TRDataSet.TRSESSIONRow row in ds.TRSESSION)
			{
				Guid sessionId = new Guid(row.TRSESSIONID);
				// Each match is loaded again by id, so every returned session has its own dataset
				// with its pause rows, at the cost of extra queries per session.
				result.Add(new TRSession(dataBase, sessionId));
			}
			return result.ToArray();
		}

		public TarifficationStatus SessionStatus
		{
			get
			{
				return (TarifficationStatus)session.TRSESSIONSTATUS;
			}
		}
		public int TotalTime
		{
			get
			{
				// Measured to now while the session is open, or to the stored end once Closed;
				// pauses are not subtracted.
				DateTime endTime = DateTime.UtcNow;
				if (session.TRSESSIONSTATUS == Convert.ToInt16(TarifficationStatus.Closed))
				{
					endTime = DBToDateTime(session.TRSESSIONEND);
				}
				// Truncated to whole seconds, e.g. start 10:00:00 and end 10:05:30.9 give 330.
				return (int)(endTime - DBToDateTime(session.TRSESSIONSTART)).TotalSeconds;
			}
		}
		public DateTime SessionBegin
		{
			get
			{
				return DBToDateTime(session.TRSESSIONSTART);
			}
		}
		public Guid SessionId
		{
			get
			{
				return new Guid(session.TRSESSIONID);
			}
		}
		public TarifficationPauseInfo[] Pauses
		{
			get
			{
				List<TarifficationPauseInfo> pauses = new List<TarifficationPauseInfo>();
				// An active pause has no real end yet, so it is measured to the session end or to
				// now.
				DateTime endSession = DateTime.UtcNow;
				if (session.TRSESSIONSTATUS == Convert.ToInt16(TarifficationStatus.Closed))
				{
					endSession = DBToDateTime(session.TRSESSIONEND);
				}
				foreach (TRDataSet.TRPAUSERow pause in dataSet.TRPAUSE)
				{
					DateTime pauseBegin = DBToDateTime(pause.TRPAUSEBEGIN);
					DateTime pauseEnd = (pause.TRPAUSEACTIVE == Convert.ToInt16(TarifficationPauseStatus.Active)) ?
						endSession : DBToDateTime(pause.TRPAUSEEND);
					// E.g. a pause active since 10:02:00, read at 10:03:15 on an open session,
					// yields 75 seconds.
					int pauseLength = (int)(pauseEnd - pauseBegin).TotalSeconds;
					pauses.Add(new TarifficationPauseInfo(pauseBegin, pauseLength));
				}
				return pauses.ToArray();
			}
		}
		public void Start()
		{
			// Paused resumes and closes the active pause with the current time; Tarifficate is a
			// no-op, Closed and unknown values throw.
			switch ((TarifficationStatus)session.TRSESSIONSTATUS)
			{
				case TarifficationStatus.Paused:
					session.TRSESSIONSTATUS = Convert.ToInt16(TarifficationStatus.Tarifficate);
					// activePause may be null when a session was loaded as Paused but has no pause
					// row marked Active.
					if (activePause != null)
					{
						activePause.TRPAUSEACTIVE = Convert.ToInt16(TarifficationPauseStatus.Inactive);
						activePause.TRPAUSEEND = DateTimeToDB(DateTime.UtcNow);
					}
					break;
				case TarifficationStatus.Closed:
					throw new MPOnlineException(CultureStrings.SessionClosed);
				default:
					throw new MPOnlineException(CultureStrings.UnknownSessionStatus);
				case TarifficationStatus.Tarifficate:
					break;
			}
		}
		public void Pause()
		{
			switch ((TarifficationStatus)session.TRSESSIONSTATUS)
			{
				case TarifficationStatus.Tarifficate:
					session.TRSESSIONSTATUS = Convert.ToInt16(TarifficationStatus.Paused);
					// Begin and end both get the current time; the end is overwritten when Start
					// or Stop closes this pause. Calling Pause while already Paused adds no second
					// row.
					activePause = dataSet.TRPAUSE.AddTRPAUSERow(
						Guid.NewGuid().ToString("D"),
						session.TRSESSIONID,
						Convert.ToInt16(TarifficationPauseStatus.Active),
						DateTimeToDB(DateTime.UtcNow),
						DateTimeToDB(DateTime.UtcNow));
					break;
				case TarifficationStatus.Closed:
					throw new MPOnlineException(CultureStrings.SessionClosed);
				default:
					throw new MPOnlineException(CultureStrings.UnknownSessionStatus);
				case TarifficationStatus.Paused:
					break;
			}
		}
		public int Stop()
		{
			switch ((TarifficationStatus)session.TRSESSIONSTATUS)
			{
				case TarifficationStatus.Tarifficate:
					session.TRSESSIONSTATUS = Convert.ToInt16(TarifficationStatus.Closed);
					session.TRSESSIONEND = DateTimeToDB(DateTime.UtcNow);
					break;
				case TarifficationStatus.Paused:
					session.TRSESSIONSTATUS = Convert.ToInt16(TarifficationStatus.Closed);
					session.TRSESSIONEND = DateTimeToDB(DateTime.UtcNow);
					if (activePause != null)
					{
						activePause.TRPAUSEACTIVE = Convert.ToInt16(TarifficationPauseStatus.Inactive);
						// Reuses the session end string, so the closed pause and the session end
						// at exactly the same stored time.
						activePause.TRPAUSEEND = session.TRSESSIONEND;
					}
					break;
				default:
					throw new MPOnlineException(CultureStrings.UnknownSessionStatus);
				case TarifficationStatus.Closed:
					break;
			}
			// Now that the status is Closed, TotalTime uses the stored end; stopping an already
			// Closed session just returns its existing total.
			return TotalTime;
		}
		public void Save(IMPDataBase dataBase)
		{
			// Sessions are written before pauses inside one transaction, so both commit together;
			// on MPDbException the error is logged, the transaction rolled back and the exception
			// rethrown.
			dataBase.BeginTransaction();
			try
			{
				dataBase.UpdateDir(dataSet.TRSESSION);
				dataBase.UpdateDir(dataSet.TRPAUSE);
			}
			catch (MPDbException err)
			{
				QuaneRen.Globals.Log.Write(err, this);
				dataBase.EndTransaction(false);
				throw;
			}
			dataBase.EndTransaction(true);
		}
		public int DeviceId
		{
			get
			{
				return session.TRDEVICEID;
			}
		}
		public int HallId
		{
			get
			{
				return session.HALLID;
			}
		}
		public int PlaceId
		{
			get
			{
				return session.PLACEID;
			}
		}
		public string ChannelName
		{
			get
			{
				return session.TRCHANNELNAME;
			}
		}
		void LoadActiveSession(IMPDataBase dataBase, int deviceId, string channelName)
		{
			// {0}{2} and {0}{3} form parameter names from the prefix and column names, bound by
			// qParams below; the status must be Tarifficate or Paused.
			string select =
				string.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and ({4}={5} or {4}={6})",
				QueryParam.ParamsPref,
				SyncConst.TRSession.TableName,
				SyncConst.TRSession.TRDeviceId,
				SyncConst.TRSession.TRChannelName,
				SyncConst.TRSession.TRSessionStatus,
				Convert.ToInt16(TarifficationStatus.Tarifficate),
				Convert.ToInt16(TarifficationStatus.Paused));
			QueryParamCollection
				qParams = new QueryParamCollection();
			qParams.Add(new QueryParam(SyncConst.TRSession.TableName, SyncConst.TRSession.TRDeviceId,
				SyncConst.TRSession.TRDeviceId, deviceId));
			qParams.Add(new QueryParam(SyncConst.TRSession.TableName, SyncConst.TRSession.TRChannelName,
				SyncConst.TRSession.TRChannelName, channelName));
			dataSet.Merge(dataBase.GetDir(new PrepQuery(select, qParams), true), false, MissingSchemaAction.Ignore);
			// No matching open session throws SessionNotFound, which GetActiveSession turns into
			// null.
			if (dataSet.TRSESSION.Count == 0)
			{
				throw new MPOnlineException(CultureStrings.SessionNotFound);
			}
			// When several open sessions match, the first returned row is used.
			session = dataSet.TRSESSION[0];
			LoadSessionExtData(dataBase);
		}

		void Load(IMPDataBase dataBase, Guid sessionId)
		{
			string select =
				string.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.TRSession.TableName,
				SyncConst.TRSession.TRSessionId,
				SyncConst.TRSession.TRSessionId);
			QueryParamCollection
				qParams = new QueryParamCollection();
			qParams.Add(new QueryParam(SyncConst.TRSession.TableName, SyncConst.TRSession.TRSessionId,
				SyncConst.TRSession.TRSessionId, sessionId.ToString("D")));
			// Merging into the instance dataset keeps the loaded row inside the dataset that Save
			// later writes back.
			dataSet.Merge(dataBase.GetDir(new PrepQuery(select, qParams), true), false, MissingSchemaAction.Ignore);
			if (dataSet.TRSESSION.Count == 0)
			{
				throw new MPOnlineException(CultureStrings.SessionNotFound);
			}
			session = dataSet.TRSESSION[0];
			LoadSessionExtData(dataBase);
		}
		/// <summary>
		/// Load pause info
		/// </summary>
		void LoadSessionExtData(IMPDataBase dataBase)
		{
			string select =
				string.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.TRPause.TableName,
				SyncConst.TRPause.TRSessionId,
				SyncConst.TRPause.TRSessionId);
			QueryParamCollection
				qParams = new QueryParamCollection();
			qParams.Add(new QueryParam(SyncConst.TRSession.TableName, SyncConst.TRPause.TRSessionId,
				SyncConst.TRPause.TRSessionId, session.TRSESSIONID));
			dataSet.Merge(dataBase.GetDir(new PrepQuery(select, qParams), true), false, MissingSchemaAction.Ignore);
			// The first pause marked Active becomes activePause; it stays null if there is none.
			foreach (TRDataSet.TRPAUSERow pause in dataSet.TRPAUSE)
			{
				if (pause.TRPAUSEACTIVE == Convert.ToInt16(TarifficationPauseStatus.Active))
				{
					activePause = pause;
					break;
				}
			}
		}
		string DateTimeToDB(DateTime dateTime)
		{
			// Must produce the format that DBToDateTime parses with DateTimeHelper.DateFormat, or
			// later reads will fail.
			return QuaneRen.Globals.DateTimeHelper.ToLogDate(dateTime);
		}
		DateTime DBToDateTime(string dateTime)
		{
			// ParseExact throws FormatException on any string that does not match DateFormat;
			// AdjustToUniversal keeps results comparable with DateTime.UtcNow.
			return DateTime.ParseExact(dateTime, QuaneRen.Globals.DateTimeHelper.DateFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
		}
	}
}
