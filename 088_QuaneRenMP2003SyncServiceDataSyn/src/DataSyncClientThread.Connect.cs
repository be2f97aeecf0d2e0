/*
 * Opens the client's connection to the data server. The mediator is created remotely through .NET
 * Remoting client activation, and every server operation the client thread uses is then called
 * through a delegate bound to that proxy. The isOnline, connectError and stream fields tell the
 * rest of the thread whether a usable connection exists.
 */
using System;
using System.Runtime.Remoting.Activation;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataSync;

namespace QuaneRen.MP2003.SyncService.DataSyncClient {
	public partial class DataSyncClientThread {
		/// <summary>
		/// Активирует на сервере данных (tcp://serverLocation) посредника MPSyncMediator, как
		/// DataSyncPort.Connect, и связывает с его методами делегаты srv*. Ошибка подключения не
		/// выбрасывается: клиент остается не в сети, цикл завершается неуспешно, и подключение
		/// повторяется в следующем цикле. Ошибка пишется в журнал один раз до успешного подключения.
		/// </summary>
		private void ConnectToServer() {
			// Cleared first, so any failure below leaves the client offline and unregistered.
			isOnline = false;
			isRegister = false;
			try {
				OnInfoChanged(string.Format(CultureStrings.ConnectToServer, serverLocation));
				RegisterChannel();
				UrlAttribute url = new UrlAttribute(string.Format(@"tcp://{0}", serverLocation));
				object[] activationAttributes = { url };
				object[] clientArgs = new object[] { serverLocation };
				MPSyncMediator mediator = (MPSyncMediator)Activator.CreateInstance(
					typeof(MPSyncMediator), clientArgs, activationAttributes);

				syncMediator = mediator;
				serverReadStream = mediator;
				serverWriteStream = mediator;

				srvGetSyncStatus = new GetSyncStatusDelegate(mediator.GetSyncStatus);
				srvRegClient = new RegClientDelegate(mediator.RegClient);
				srvUnRegClient = new UnRegClientDelegate(mediator.UnRegClient);
				srvStartSession = new StartSessionDelegate(mediator.StartSession);
				srvIsClientRegistered = new IsClientRegisteredDelegate(mediator.IsClientRegistered);
				srvSetClientStatus = new SetClientStatusDelegate(mediator.SetClientStatus);
				srvPing = new PingDelegate(mediator.Ping);
				srvConfirmStatus = new ConfirmStatusDelegate(mediator.ConfirmStatus);
				srvIsSyncRun = new IsSyncRunDelegate(mediator.IsSyncRun);
				srvOpenReadStream = new OpenReadStreamDelegate(mediator.OpenReadStream);
				srvFinishReading = new FinishReadingDelegate(mediator.FinishReading);
				srvReadRecords = new ReadRecordsDelegate(mediator.ReadRecords);
				srvGetLastRecords = new GetLastRecordsDelegate(mediator.GetLastRecords);
				srvOpenWriteStream = new OpenWriteStreamDelegate(mediator.OpenWriteStream);
				srvFinishWriting = new FinishWritingDelegate(mediator.FinishWriting);
				srvWriteRecords = new WriteRecordsDelegate(mediator.WriteRecords);

				// Set only after every delegate is bound; connectError is reset so the next
				// failure is logged again.
				isOnline = true;
				connectError = false;
			} catch (Exception err) {
				if (!connectError) {
					Log.Write(err, MPLogInfoHolder.GetLogInfo(WrnCommon));
				}
				connectError = true;
				// References to the failed proxy are dropped so no stream call reaches it.
				syncMediator = null;
				serverReadStream = null;
				serverWriteStream = null;
				OnInfoChanged(CultureStrings.Error2 + err.Message);
			}
		} // ConnectToServer
	} // DataSyncClientThread
}
