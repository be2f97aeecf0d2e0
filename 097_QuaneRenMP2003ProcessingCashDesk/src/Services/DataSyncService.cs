/*
 * Starts and stops the background data synchronisation client for the processing cash desk and
 * reports its state. Run sets up database logging and global log fields, starts the pump with a
 * fixed parameter table, and then launches a background thread. That thread polls the client once
 * a second and raises DataSyncInfoChanged. Stop ends the thread before it stops the pump.
 * SeviceStatusChanged is raised only at the start of Run.
 */
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.SyncService.DataPump;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MPLog;
using QuaneRen.MP2003.SyncService.DataSyncClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;

namespace QuaneRen.MP2003.ProcessingCashDesk.Services
{
	public class DataSyncService
	{
		/// <summary>
		/// Both fields point to the same client object through two interfaces. Either one is null
		/// if the client does not implement that interface.
		/// </summary>
		private IMPDataPump dataSync = null;
		private IMPDataPumpInfo dataSyncInfo = null;
		private Thread dataSyncInfoThread = null;

		public event EventHandler<DataSyncInfoChangedEventArgs> DataSyncInfoChanged;

		public event EventHandler<ServiceStatusEventArgs> SeviceStatusChanged;

		public void Run(PCashProfile profile)
		{
			OnSeviceStatusChanged(CultureStrings.DataSyncInitializing);

			try
			{
				Log.AddWriterToList(new MPDatabaseLog());
				
				MPLogInfo logParam = new MPLogInfo();
				logParam.SystemID = profile.CashDeskId;
				logParam.SAreaID = profile.SareaId;
				logParam.CashierID = 0;
				logParam.EventCode = 0;
				logParam.SysType = SystemType.CashDesk;

				MPLogInfoHolder.LogParam = logParam;

				MPDataServerClient dataClient = new MPDataServerClient();
				// The as casts give null instead of throwing. A null dataSync makes the Run call
				// below throw, and that error is wrapped like any other failure.
				dataSync = dataClient as IMPDataPump;
				dataSyncInfo = dataClient as IMPDataPumpInfo;

				Hashtable pumpParams = new Hashtable();
				pumpParams.Add(DBConst.PumpPingTime, 60000);
				pumpParams.Add(DBConst.PumpErrorTime, 60000);
				pumpParams.Add(DBConst.PacketSize, 1000);
				pumpParams.Add(DBConst.PumpServerLocation, profile.CurrentLocalProfile.DataServerPath);
				pumpParams.Add(DBConst.SystemName, profile.CurrentLocalProfile.CashDeskName);
				pumpParams.Add(DBConst.PumpReplyTimeout, 180000);
				pumpParams.Add(DBConst.SalesArea, profile.SareaId.ToString());
				pumpParams.Add(DBConst.PumpNumReconnect, 3);
				pumpParams.Add(DBConst.PumpPacketsInterval, 0);
				pumpParams.Add(DBConst.PumpDirMaxPackets, 0);
				pumpParams.Add(DBConst.PumpCycleSrvDisconnect, false);
				pumpParams.Add(DBConst.PumpSendOnlySales, false);
				pumpParams.Add(DBConst.SystemType, SystemType.CashDesk);
				pumpParams.Add(DBConst.RoleType, RoleType.ProcessingCashDesk);
				pumpParams.Add(DBConst.PumpIsScheduled, false);
				pumpParams.Add(DBConst.UseSAreaMgr, false);
				pumpParams.Add(DBConst.PumpLicConnections, GetLicConnections());
				pumpParams.Add(DBConst.PumpSysLogSendType, SysLogSendType.SendError);
				pumpParams.Add(DBConst.PumpThreadPriority, ThreadPriority.Lowest);

				dataSync.Run(pumpParams);

				dataSyncInfoThread = new Thread(new ThreadStart(DataSyncInfo));
				// A background thread does not keep the process alive after the foreground threads
				// end.
				dataSyncInfoThread.IsBackground = true;
				dataSyncInfoThread.Start();				
			}
			catch (System.Exception e)
			{
				Log.Write(e, this);
				// Any setup failure is logged and then rethrown as MPServiceException, whose
				// message appends the original message after the not-started text.
				throw new MPServiceException(CultureStrings.DataSyncNotStarted + " " + e.Message, e);
			}
		}

		/// <summary>
		/// Sustabdo DataSyncService'o darbà
		/// </summary>
		public void Stop()
		{
			try
			{
				if (dataSyncInfoThread != null)
				{
					// The polling loop never exits on its own, so it is aborted and joined before
					// the pump is stopped.
					dataSyncInfoThread.Abort();
					dataSyncInfoThread.Join();
				}

				if (dataSync != null)
				{
					dataSync.Stop();
				}
			}
			catch (System.Exception e)
			{
				// Errors during shutdown are only logged, never rethrown.
				Log.Write(e, this);
			}
		}

		/// <summary>
		/// Graþina licencijuojamos veiklos darbuotoju tipø sàraðà ir jø maksimalø skaièiø.
		/// </summary>
		private Dictionary<int, int> GetLicConnections()
		{
			Dictionary<int, int> licConnections = new Dictionary<int, int>();
			licConnections[1] = 1; // -1 - neribotas kasoje besiregistruojanèiø kasininkø skaièius

			return licConnections;
		}

		/// <summary>
		/// Cikle tikrina informaciná log sinchronizacijos paskutiná praneðimà
		/// ir praneða CashDesk'ui, praneðimas áraðomas á status
		/// </summary>
		private void DataSyncInfo()
		{
			// Without the info interface, no polling happens and no DataSyncInfoChanged events are
			// raised.
			if (dataSyncInfo == null) return;

			while (true)
			{
				// A null or empty last-success time becomes the default DateTime value instead of
				// being parsed.
				DateTime lastTransactionTime = string.IsNullOrEmpty(dataSyncInfo.LastSucceededTransTime) ?
						new DateTime() : DateTimeHelper.LogToDate(dataSyncInfo.LastSucceededTransTime);

				DataSyncInfo status = new DataSyncInfo(dataSyncInfo.IsRunning, dataSyncInfo.IsOnline, dataSyncInfo.InTransaction,
					lastTransactionTime, dataSyncInfo.LastTransFailed, dataSyncInfo.LastTransInfo, dataSyncInfo.IsWaiting);

				// The event fires on every pass, even when nothing changed. Handlers run on this
				// background thread, not on the thread that called Run.
				OnDataSyncInfoChanged(status);

				Thread.Sleep(1000);
			}
		}	//	private void DataSyncInfo()

		private void OnDataSyncInfoChanged(DataSyncInfo info)
		{
			if (DataSyncInfoChanged != null)
			{
				DataSyncInfoChanged(this, new DataSyncInfoChangedEventArgs(info));
			}
		}

		private void OnSeviceStatusChanged(string msg)
		{
			if (SeviceStatusChanged != null)
			{
				SeviceStatusChanged(this, new ServiceStatusEventArgs(msg));
			}
		}
	}
}
