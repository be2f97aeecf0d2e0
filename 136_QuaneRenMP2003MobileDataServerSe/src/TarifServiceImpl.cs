/*
 * Runs tariff sessions on device channels. Each operation checks that the manager is running, then
 * locks the shared database object and opens it. It loads or creates a TRSession, maps it to a
 * channel of the loaded TRProfile, drives that channel's device and saves the session, and closes
 * the database in finally. InitTariffication must succeed once before any operation, because it
 * loads the profile the others depend on.
 */
using System;
using System.Runtime.CompilerServices;

using QuaneRen.Devices;
using QuaneRen.Globals;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.LogEventCodes;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	internal class TarifServiceImpl
	{
		/// <summary>
		/// Created lazily by GetUniqueInstance; the Synchronized attribute on that static method
		/// locks on the type, so concurrent first callers cannot create two instances.
		/// </summary>
		private static TarifServiceImpl uniqueInstance;
		/// <summary>
		/// The one database object used by every method; it is also the lock object, so only one
		/// method uses the connection at a time, and each Open is paired with a Close.
		/// </summary>
		private IMPDataBase dataBase = new MPBaseMediator();
		private TRProfile profile;
		/// <summary>
		/// Set only after InitTariffication fully succeeds, so a failed initialization can be tried
		/// again.
		/// </summary>
		private bool isInit;

		private TarifServiceImpl() { }

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public static TarifServiceImpl GetUniqueInstance()
		{
			if (uniqueInstance == null)
			{
				uniqueInstance = new TarifServiceImpl();
			}
			return uniqueInstance;
		}

		#region Service state

		public bool IsRunning
		{
			get
			{
				return TarifServiceManager.GetUniqueInstance().IsRunning;
			}
		}
		#endregion Service state

		#region ITarifService members

		/// <summary>
		/// Loads the session if it is stored and resolves its channel; otherwise it builds a new
		/// session on the channel for hallNuber and placeNumber. Throws if that channel already has
		/// a different active session, so a channel runs at most one session.
		/// </summary>
		public void Start(Guid sessionId, int hallNuber, int placeNumber)
		{
			this.CheckStarted();

			lock (dataBase)
			{
				try
				{
					this.OpenDataBase();

					TRSession currentSession = null;
					TRSession nextSession = null;
					TRChannel channel = null;

					// An MPOnlineException while loading is treated as no stored session, which
					// leads to a new one.
					try
					{
						currentSession = new TRSession(dataBase, sessionId);
					}
					catch (MPOnlineException) { }

					if (currentSession == null)
					{
						channel = this.profile.GetChannel(hallNuber, placeNumber);

						if (channel == null)
						{
							throw new MPOnlineException(CultureStrings.ChannelNotFound);
						}

						currentSession = new TRSession(sessionId, channel);
					}
					else
					{
						channel = this.profile.GetChannel(currentSession);

						if (channel == null)
						{
							throw new MPOnlineException(CultureStrings.ChannelNotFound);
						}
					}

					nextSession = TRSession.GetActiveSession(dataBase, channel);
					if (nextSession != null && nextSession.SessionId != currentSession.SessionId)
					{
						throw new MPOnlineException(CultureStrings.SessionActiveForChannel);
					}

					currentSession.Start();

					channel.ParentDevice.Device.Start(channel.ChannelName);
					currentSession.Save(dataBase);
				}
				finally
				{
					dataBase.Close();
				}
			}
		}

		/// <summary>
		/// Needs a stored session: unlike Start, a loading failure here reaches the caller. Returns
		/// the session's state as saved after stopping.
		/// </summary>
		public TarifficationInfo Stop(Guid sessionId)
		{
			this.CheckStarted();

			lock (dataBase)
			{
				try
				{
					this.OpenDataBase();

					TRSession currentSession = new TRSession(dataBase, sessionId);
					TRChannel channel = this.profile.GetChannel(currentSession);

					if (channel == null)
					{
						throw new MPOnlineException(CultureStrings.ChannelNotFound);
					}

					currentSession.Stop();

					channel.ParentDevice.Device.Stop(channel.ChannelName);
					currentSession.Save(dataBase);

					return new TarifficationInfo(
										currentSession.SessionStatus,
										currentSession.SessionBegin,
										currentSession.TotalTime,
										currentSession.Pauses);
				}
				finally
				{
					dataBase.Close();
				}
			}
		}

		public TarifficationInfo Pause(Guid sessionId)
		{
			this.CheckStarted();

			lock (dataBase)
			{
				try
				{
					this.OpenDataBase();

					TRSession currentSession = new TRSession(dataBase, sessionId);
					TRChannel channel = this.profile.GetChannel(currentSession);

					if (channel == null)
					{
						throw new MPOnlineException(CultureStrings.ChannelNotFound);
					}

					currentSession.Pause();

					// Pause switches the device channel off the same way Stop does; only the
					// session's own Pause call makes the two differ.
					channel.ParentDevice.Device.Stop(channel.ChannelName);
					currentSession.Save(dataBase);

					return new TarifficationInfo(
										currentSession.SessionStatus,
										currentSession.SessionBegin,
										currentSession.TotalTime,
										currentSession.Pauses);
				}
				finally
				{
					dataBase.Close();
				}
			}
		}

		public TarifficationInfo GetTarifficationInfo(Guid sessionId)
		{
			this.CheckStarted();

			lock (dataBase)
			{
				try
				{
					this.OpenDataBase();

					TRSession currentSession = null;

					try
					{
						currentSession = new TRSession(dataBase, sessionId);
					}
					catch (MPOnlineException) { }

					// An unknown session gives a SessionNotFound result with the current local
					// time, zero total time and no pauses, instead of an exception.
					if (currentSession == null)
					{
						return new TarifficationInfo(TarifficationStatus.SessionNotFound, DateTime.Now, 0, new TarifficationPauseInfo[0]);
					}

					return new TarifficationInfo(
										currentSession.SessionStatus,
										currentSession.SessionBegin,
										currentSession.TotalTime,
										currentSession.Pauses);
				}
				finally
				{
					dataBase.Close();
				}
			}
		}

		#endregion ITarifService members


		#region Internal methods

		/// <summary>
		/// Order matters here. The profile is loaded first because the retention period for
		/// clearing comes from it, and devices are opened before active sessions restart their
		/// channels. If opening or restarting fails, every profile device is closed and the
		/// exception is rethrown.
		/// </summary>
		internal void InitTariffication()
		{
			if (this.isInit)
			{
				throw new QuaneRen.MP2003.Globals.MPOnlineException(CultureStrings.TarifServiceAlreadyInit);
			}

			this.profile = new TRProfile();
			this.profile.Load(false);
			this.ClearOldSessions();

			try
			{
				this.InitDevices();
			}
			catch (DeviceException e)
			{
				Log.Write(e, this);
				this.CloseDevices();

				throw;
			}

			try
			{
				this.StartNoClosedSession();
			}
			catch
			{
				this.CloseDevices();

				throw;
			}
			this.isInit = true;
		}

		#endregion Internal methods

		#region Svc methods

		private void CloseDevices()
		{
			foreach (TRDevice device in this.profile.Devices)
			{
				device.Device.Close();
			}
		}
		private void InitDevices()
		{
			foreach (TRDevice device in this.profile.Devices)
			{
				device.Device.Parameters = device.DeviceParameters;
				device.Device.Open(device.DevicePort);
				device.Device.Reset();
			}
		}

		private void ClearOldSessions()
		{
			lock (dataBase)
			{
				try
				{
					this.OpenDataBase();

					// Deletes SessionEnd sessions whose start is earlier than the parameter named
					// by the prefix plus the start column. With ClearOldSession at 30, the cutoff
					// is the UTC time 30 days back, converted by DateTimeHelper.ToLogDate.
					string query = String.Format("delete from {1} where {2}<{0}{2} and {3}={4}",
						QueryParam.ParamsPref,
						SyncConst.TRSession.TableName,
						SyncConst.TRSession.TRSessionStart,
						SyncConst.TRSession.TRSessionStatus,
						(int)TarifficationStatus.SessionEnd);

					QueryParamCollection qpc = new QueryParamCollection();

					qpc.Add(new QueryParam(
									SyncConst.TRSession.TableName,
									SyncConst.TRSession.TRSessionStart,
									SyncConst.TRSession.TRSessionStart,
									DateTimeHelper.ToLogDate(DateTime.UtcNow.AddDays(-this.profile.ClearOldSession))));

					dataBase.ExecuteNonQuery(new PrepQuery(query, qpc));
				}
				finally
				{
					dataBase.Close();
				}
			}
		}
		private void StartNoClosedSession()
		{
			lock (dataBase)
			{
				TRDataSet ds = new TRDataSet();
				try
				{
					this.OpenDataBase();

					// Loads sessions still marked SessionActive so their device channels run
					// again. The parameter collection stays empty because the status is embedded
					// as a number.
					string query = String.Format("select * from {1} where {2}={3}",
						QueryParam.ParamsPref,
						SyncConst.TRSession.TableName,
						SyncConst.TRSession.TRSessionStatus,
						(int)TarifficationStatus.SessionActive);

					QueryParamCollection qpc = new QueryParamCollection();

					ds.Merge(
						dataBase.GetDir(new PrepQuery(query, qpc), true),
						false,
						System.Data.MissingSchemaAction.Ignore);

					foreach (TRDataSet.TRSESSIONRow row in ds.TRSESSION)
					{
						TRSession session = new TRSession(dataBase, new Guid(row.TRSESSIONID));
						TRChannel channel = this.profile.GetChannel(session);

						if (channel != null)
						{//Если канал с такими параметрами есть в конф-и, то запускаем его
							channel.ParentDevice.Device.Start(channel.ChannelName);
						}
					}
				}
				finally
				{
					dataBase.Close();
				}
			}
		}

		private void OpenDataBase()
		{
			dataBase.Open(null, true, false);
		}

		/// <summary>
		/// Every public operation calls this first, so requests fail with OnlineServiceNotRunning
		/// before TarifServiceManager.Start and after its Stop.
		/// </summary>
		private void CheckStarted()
		{
			if (!this.IsRunning)
			{
				throw new MPOnlineException(CultureStrings.OnlineServiceNotRunning);
			}
		}
		#endregion Svc methods
	}
}
