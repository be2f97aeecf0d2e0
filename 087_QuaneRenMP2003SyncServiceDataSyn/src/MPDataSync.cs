/*
 * Runs the lifecycle of the data sync service. Start registers a server channel with a
 * compression-then-binary sink chain and hands the run to the shared MPClientsHolder singleton.
 * Stop, Suspend, Resume and PostCommand then forward later changes to that same holder, and each
 * stage is logged and raised through InfoChanged. Stop and Suspend share two flags: a Stop that
 * arrives during Suspend first cancels the suspend wait, then waits for Suspend to exit before
 * telling clients to stop. Both wait loops poll the client list until every client reports and
 * confirms the target status, or until no clients remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;

using QuaneRen.Globals;
using QuaneRen.Globals.Remoting.Sink.CompressSink;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.OnlineServices;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	public class MPDataSync : IMPDataSync, IMPClientsList
	{
		/// <summary>
		/// Registered server channel. It is null when none has been created or the last creation
		/// failed, and it is kept across Start calls so it can be reused.
		/// </summary>
		IChannel srvChannel;
		/// <summary>
		/// Port and type of the channel last created successfully; Start compares them with the new
		/// values to decide whether to rebuild the channel.
		/// </summary>
		ChannelType channelType = ChannelType.IPC;
		int port = 0;
		bool isSuspending = false; // flag, show that Suspend is processing now
		/// <summary>
		/// Set by Stop to make a running Suspend return false; cleared again by Start.
		/// </summary>
		bool suspendAborted = false;

		public MPDataSync()
		{
		}

		#region IMPDataSync members

		public void Start(Hashtable param, SyncStartType startType)
		{
			string str = CultureStrings.SyncStarting;
			Log.Write(str, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
			SendInfoMsg(str);

			try
			{
				if (IsRunning)
				{
					str = CultureStrings.SyncAlreadyRunning;
					Log.Write(str, Log.MessageType.WARN, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR3));
					throw new MPSyncException(str);
				}

				isSuspending = false;
				suspendAborted = false;

				//send init msg
				SyncParam syncParam;
				// A missing key yields null from the Hashtable, which Convert turns into 0 or
				// false; the channel type cast, by contrast, throws when its key is absent.
				int newPort = Convert.ToInt32(param[DBConst.SyncPort]);
				ChannelType newChannelType = (ChannelType)param[DBConst.SyncChannelType];
				syncParam.maxDBConn = Convert.ToInt32(param[DBConst.SyncMaxConn]);
                syncParam.useSyncStat = Convert.ToBoolean(param[DBConst.SyncUseStat]);
				ArrayList newBlockedClients = (ArrayList)param[SyncCommands.BlockClientsList];
				bool ignoreChannelCreation = false;
				if (param.ContainsKey(DBConst.IgnoreChannelCreation))
				{
					ignoreChannelCreation = Convert.ToBoolean(param[DBConst.IgnoreChannelCreation]);
				}

				// A channel that is still registered is reused unless its port or type changed.
				// For example, a channel on port 5000 with a new port of 5001 is unregistered and
				// recreated on 5001. With IgnoreChannelCreation set, a changed channel is only
				// torn down and nothing replaces it.
				if (srvChannel != null && ChannelServices.GetChannel(srvChannel.ChannelName) != null)
				{ //Channel is exists
					if (port != newPort || channelType != newChannelType)
					{ //Recreate channel with new param
						ChannelServices.UnregisterChannel(srvChannel);
						srvChannel = null;
						if (!ignoreChannelCreation)
						{
							CreateChannel(newPort, newChannelType);
						}
					}
				}
				else
				{ //Channel is not created before
					if (!ignoreChannelCreation)
					{
						CreateChannel(newPort, newChannelType);
					}
				}
				bool isSmallEditionMode = false;
				if (param.Contains(DBConst.IsSmallEditionMode))
				{
					isSmallEditionMode = (bool)param[DBConst.IsSmallEditionMode];
				}
				// Each run gets a fresh Guid. Online services start only after the holder has
				// accepted the run, so a throw here leaves them unstarted.
				MPClientsHolder.Instance.RunSync(Guid.NewGuid(), syncParam, startType, newBlockedClients, isSmallEditionMode);
				OnlineServiceManager.Start();
			}
			catch (Exception ex)
			{
				Log.Write(ex.Message, Log.MessageType.WARN, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR3));
				throw;
			}

			str = CultureStrings.SyncStarted + startType.ToString();
			Log.Write(str, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
			SendInfoMsg(str);
		}

		void CreateChannel(int newPort, ChannelType newChannelType)
		{
			try
			{
				// If construction or registration throws, the catch unregisters whatever channel
				// is held and rethrows, so srvChannel is null after a failure.
				srvChannel = new TcpServerChannel("70073C68-B572-43e8-A2FB-D55080BD01FC", newPort, ServerSinkProviders);
				ChannelServices.RegisterChannel(srvChannel, false);
			}
			catch (Exception)
			{
				if (srvChannel != null)
				{
					ChannelServices.UnregisterChannel(srvChannel);
					srvChannel = null;
				}
				throw;
			}
			// Recorded only after registration succeeds, so a failed attempt keeps the previous
			// values for Start's comparison.
			port = newPort;
			channelType = newChannelType;
		}

		public void Stop()
		{
			// Stopping an idle service is a silent no-op.
			if (!IsRunning)
			{
				return;
			}

			string str = CultureStrings.SyncStopping + "...";
			Log.Write(str, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
			SendInfoMsg(str);

			try
			{
				// Save Online Service statistics if required
				OnlineServiceManager.Stop();
				// Set flags in Holder
				MPClientsHolder.Instance.ForbidNewConnections(true);
				// Makes an in-progress Suspend leave its wait loop. The following loop then polls
				// every 500 ms until Suspend's finally block clears isSuspending.
				suspendAborted = true;
				while (isSuspending)
				{
					// If MPDataSync is suspending now then wait it
					// before StopSync. Else there will be problems with notifying.
					Thread.Sleep(500);
				}
				// Send message to all clients about stopping
				MPClientsHolder.Instance.SetSyncStatus(MPSyncStatus.Stopping);
				// Wait while all clients are stopped
				while (true)
				{
					// Exits when no clients remain, or when every listed client has reported
					// Stopping and confirmed it. For example, three clients with two confirmations
					// keep the loop sleeping 2 s and checking again.
					if (MPClientsHolder.Instance.GetNumClients() <= 0) break;

					// The list is fetched again on each pass, so clients that left or joined since
					// the last check are counted.
					Hashtable clientsList = ClientsList;
					int numClientInHash = clientsList.Count;
					int numStoppedClients = 0;
					foreach (DictionaryEntry dictEnum in clientsList)
					{
						MPClientsInfo client = (MPClientsInfo)dictEnum.Value;
						if (client.syncStatus == MPSyncStatus.Stopping && client.syncStatusConfirmed)
						{
							numStoppedClients++;
						}
					}

					if (numStoppedClients == numClientInHash)
					{
						break;
					}
					Thread.Sleep(2000);
				}
				// Now clients are stopped, can stop MPDataSync
				MPClientsHolder.Instance.StopSync();
			}
			catch (Exception ex)
			{
				Log.Write(ex.Message, Log.MessageType.WARN, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR3));
				throw;
			}

			str = CultureStrings.SyncStopped;
			Log.Write(str, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
			SendInfoMsg(str);
		}

		public void PostCommand(Hashtable cmdParam)
		{
			if (!IsRunning)
			{
				string strMsg = CultureStrings.ErrPostCommand;
				Log.Write(strMsg, Log.MessageType.ERR, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR4));
				return;
			}
			// Both keys are optional and handled independently, so a command may carry either,
			// both or neither.
			if (cmdParam.ContainsKey(SyncCommands.BlockClientsList))
			{
				ArrayList newBlockedClients = (ArrayList)cmdParam[SyncCommands.BlockClientsList];
				MPClientsHolder.Instance.SetBlockedClients(newBlockedClients);
			}
			if (cmdParam.ContainsKey(SyncCommands.AdminSetProcessingStatus))
			{
				List<KeyValuePair<int, bool>> dict = (List<KeyValuePair<int, bool>>)cmdParam[SyncCommands.AdminSetProcessingStatus];
				// Only the first entry keyed by TwistService is applied; entries for other system
				// types are skipped.
				foreach (KeyValuePair<int, bool> kvp in dict)
				{
					if (kvp.Key == (int)SystemType.TwistService)
					{
						MPClientsHolder.Instance.IsProcessingLicensed = kvp.Value;
						break;
					}
				}
			}
		}

		public bool Suspend()
		{
			string str = "";
			try
			{
				// Read by Stop to know it must wait. The finally block clears it on every exit
				// path, including the early returns.
				isSuspending = true;
				MPClientsHolder.Instance.Suspend();
				// Connections are already forbidden, so clients are not told to suspend and false
				// is returned.
				if (MPClientsHolder.Instance.IsNewConnectionForbidden())
				{
					// We don't need to say clients suspend, because
					// ForbidNewConnections() or StopSync() was called.
					return false;
				}
				str = CultureStrings.ClientsSuspending;
				Log.Write(str, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
				SendInfoMsg(str);

				MPClientsHolder.Instance.SetSyncStatus(MPSyncStatus.Suspend);
				// wait all clients goes to Suspend mode
				while (true)
				{
					// wait all clients goes suspend mode
					if (MPClientsHolder.Instance.GetNumClients() <= 0) break;

					Hashtable clientsList = ClientsList;
					int numClientInHash = clientsList.Count;
					int numSuspendedClients = 0;
					// Checked before counting, so a Stop arriving mid-wait ends Suspend with false
					// and without the suspended message.
					if (suspendAborted)
					{
						return false;
					}
					foreach (DictionaryEntry dictEnum in clientsList)
					{
						MPClientsInfo client = (MPClientsInfo)dictEnum.Value;
						if (client.syncStatus == MPSyncStatus.Suspend && client.syncStatusConfirmed)
						{
							numSuspendedClients++;
						}
					}
					// Uses the same completion rule as Stop: every listed client must be in
					// Suspend with its status confirmed.
					if (numSuspendedClients == numClientInHash)
					{
						break;
					}
					Thread.Sleep(2000);
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex.Message, Log.MessageType.WARN, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR3));
				throw;
			}
			finally
			{
				isSuspending = false;
			}

			str = CultureStrings.ClientsSuspended;
			Log.Write(str, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
			SendInfoMsg(str);
			return true;
		}

		/// <summary>
		/// No state check is made here; the call goes straight to the holder, and then the resumed
		/// message is logged and raised.
		/// </summary>
		public void Resume(SyncStartType startType)
		{
			MPClientsHolder.Instance.Resume(startType);
			Log.Write(CultureStrings.ClientsResumed + startType.ToString(), Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.START));
			SendInfoMsg(CultureStrings.SyncStarted2);
		}

		public bool IsRunning
		{
			get
			{
				return MPClientsHolder.Instance.IsSyncRun();
			}
		}

		public bool IsSuspended
		{
			get { return MPClientsHolder.Instance.IsSuspended; }
		}
		#endregion IMPDataSync members

		#region IMPClientsList members

		public event InfoChangedEventHandler InfoChanged;

		public Hashtable ClientsList
		{
			get
			{
				return MPClientsHolder.Instance.GetClientsList();
			}
		}

		public int NumClients
		{
			get
			{
				return MPClientsHolder.Instance.GetNumClients();
			}
		}
		#endregion IMPClientsList members

		/// <summary>Send information about event</summary>
		/// <param name="msg">Message text</param>
		void SendInfoMsg(string msg)
		{
			// With no subscribers the message is dropped. Handlers run synchronously on the
			// calling thread, so a slow handler delays Start, Stop or Suspend.
			if (InfoChanged != null)
			{
				InfoEventArgs args = new InfoEventArgs(msg, RoleType.Service);
				InfoChanged(this, args);
			}
		}

		private IServerChannelSinkProvider ServerSinkProviders
		{
			get
			{
				// A new provider chain is built on each read, with the compression provider first
				// and the binary formatter provider after it.
				IServerChannelSinkProvider sinksProvider = new CompressServerSinkProvider();
				sinksProvider.Next = new BinaryServerFormatterSinkProvider();
				return sinksProvider;
			}
		}
	}
}
