/*
 * Drives one connection. Its connect and disconnect GUI actions run ConnectAsync or Disconnect,
 * the link itself is opened through the shared RemoteServiceController, and the result becomes a
 * ConnectionContext that is reported to every registered IConnectionProcessListener.
 * ConnectToRemoteService runs on a worker thread and sends its start and finish notices to the
 * control's thread with BeginInvoke, so PublishConnectionFinished always runs there. cancelFlag,
 * activeContext and remoteServiceBase are shared by these steps. The driver also acts as the
 * plugin's IShellInterface, forwarding key presses and modal dialogs to the console.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	public class ConnectionDriver: IShellInterface, IDisposable
	{
		private Control                  control;
		/// <summary>
		/// Volatile because it is set through CancelFlag by other code and read on the worker
		/// thread after the remote connect returns.
		/// </summary>
		private volatile bool            cancelFlag = false;
		private IModalFormController     modalFormController;
		private IInputListener           inputListener;
		private ConnectionInformation    connectionInformation;
		/// <summary>
		/// Created on the first successful connection and reused by later reconnects; it is cleared
		/// only when connecting on it fails.
		/// </summary>
		private ConnectionContext        activeContext;
		private IRemoteServiceBase       remoteServiceBase;
		private int                      remoteCallTimeout;
		private delegate void            ConnectionFinishedDelegate(bool result);
		private delegate void            ConnectionStartDelegate(ConnectionInformation connectionInformation);
		private delegate void            HideViewDelegate();
		private DelegatedAction          connectAction;
		private DelegatedAction          disconnectAction;
		/// <summary>
		/// Serializes worker connection attempts and guards changes to the listener list.
		/// </summary>
		private object                   locker = new object();

		private List<IConnectionProcessListener> listeners = 
												new List<IConnectionProcessListener>();

		/// <summary>
		/// Initializes a new instance of the ConnectionDriver class
		/// </summary>
		public ConnectionDriver(ConnectionInformation connectionInformation,
			Control control, IModalFormController modalFormController,
			IInputListener inputListener, int remoteCallTimeout)
		{
			if (connectionInformation == null)
				throw new ArgumentNullException("connectionInformation");
			if (control == null)
				throw new ArgumentNullException("control");
			if (modalFormController == null)
				throw new ArgumentNullException("modalFormController");
			if (inputListener == null)
				throw new ArgumentNullException("inputListener");

			this.connectionInformation = connectionInformation;
			this.control = control;
			this.modalFormController = modalFormController;
			this.inputListener = inputListener;
			inputListener.KeyDown += inputListener_KeyDown;

			// Creating actions
			connectAction = new DelegatedAction(
										CultureStrings.ConnectActionName,
										Images.Connect16x16, Images.Connect32x32,
										new DelegatedAction.ActionDelegate(ConnectAsync));
			// Both actions stay disabled until SetActionState is first called.
			connectAction.Enabled = false;

			disconnectAction = new DelegatedAction(CultureStrings.DisconnectActionName,
										Images.Disconnect16x16, Images.Disconnect32x32,
										new DelegatedAction.ActionDelegate(Disconnect));
			disconnectAction.Enabled = false;

			this.remoteCallTimeout = remoteCallTimeout;
		}
		private IEnumerable<GUIAction> GetActions()
		{
			return new List<GUIAction>(new GUIAction[] { 
											connectAction,
											disconnectAction,
											GUIAction.Separator });
		}

		/// <summary>
		/// Sets action if connection established or not
		/// </summary>
		/// <param name="connected"></param>
		private void SetActionState(bool connected)
		{
			connectAction.Enabled = !connected;
			disconnectAction.Enabled = connected;
		}

		/// <summary>
		/// Re-raises the input listener's key events as this driver's KeyDown, so code holding the
		/// shell interface receives them.
		/// </summary>
		private void inputListener_KeyDown(object sender, KeyEventArgs e)
		{
			if (KeyDown != null)
				KeyDown(sender, e);
		}

		public bool CancelFlag
		{
			set { cancelFlag = value; }
			get { return cancelFlag; }
		}

		/// <summary>
		/// Connects to the remote service
		/// </summary>
		public void Connect()
		{
			// Synchronous version: the connect and the listener notices all run on the calling
			// thread.
			cancelFlag = false;

			RemoteServiceController serviceController = 
									ConnectionServicesHelper.Instance.RemoteServiceController;

			PublishConnectionStart(connectionInformation);
			remoteServiceBase = serviceController.ConnectToRemoteService(
														connectionInformation);
			PublishConnectionFinished(remoteServiceBase != null);
		}

		/// <summary>
		/// Disconnects from remote service
		/// </summary>
		public void Disconnect()
		{
			if (activeContext != null)
				activeContext.Disconnect();
			ConnectionServicesHelper.Instance.RemoteServiceController.Disconnect(
															connectionInformation);
			// Setting actions
			SetActionState(false);
		}

		/// <summary>
		/// Connectying to remote service in another thread
		/// </summary>
		public void ConnectAsync()
		{
			// Each call starts a new thread. Overlapping calls wait for each other on locker
			// inside ConnectToRemoteService.
			Thread t = new Thread(new ThreadStart(ConnectToRemoteService));
			cancelFlag = false;
			t.Start();
		}

		/// <summary>
		/// Connecting to remote service in thread
		/// </summary>
		private void ConnectToRemoteService()
		{
			lock (locker)
			{
				RemoteServiceController serviceController = 
									ConnectionServicesHelper.Instance.RemoteServiceController;

				// BeginInvoke does not wait, so the worker keeps going while listeners run. The UI
				// queue still delivers the start notice before the finish notice.
				control.BeginInvoke(new ConnectionStartDelegate(PublishConnectionStart), new object[] { connectionInformation });

				remoteServiceBase = serviceController.ConnectToRemoteService(
															connectionInformation);
				// A cancelled attempt, or one that returned no proxy, is reported as a failure,
				// and any connection item registered for this information is released.
				if (!cancelFlag && remoteServiceBase != null)
					control.BeginInvoke(new ConnectionFinishedDelegate(
										PublishConnectionFinished), new object[] { true });
				else
				{
					control.BeginInvoke(new ConnectionFinishedDelegate(
										PublishConnectionFinished), new object[] { false });
					serviceController.Disconnect(connectionInformation);
				}
			}
		}

		/// <summary>
		/// Attaches listener to driver events
		/// </summary>
		public void Attach(IConnectionProcessListener listener)
		{
			lock (locker)
			{
				if (!listeners.Contains(listener))
					listeners.Add(listener);
			}
		}

		/// <summary>
		/// Detaches listener from driver events
		/// </summary>
		public bool Detach(IConnectionProcessListener listener)
		{
			lock (locker)
				return listeners.Remove(listener);
		}

		/// <summary>
		/// Publishing connection start for registered listeners
		/// </summary>
		private void PublishConnectionStart(ConnectionInformation connectionInformation)
		{
			foreach (IConnectionProcessListener listener in listeners)
				listener.ConnectionLaunched(connectionInformation);
		}

		/// <summary>
		/// Publishing HideView delegate for registered listeners
		/// </summary>
		public void PublishHideViewDelegate()
		{
			foreach (IConnectionProcessListener listener in listeners)
				listener.HideView();
		}

		/// <summary>
		/// Called then connecting to remote service completed
		/// </summary>
		private void PublishConnectionFinished(bool result)
		{
			try
			{
				if (result)
				{
					// Loading remote system type
					SystemType systemType = 
							SystemTypeLoader.LoadSystemType(remoteServiceBase, 5000);

					if (connectionInformation.SystemType != systemType)
					{
						bool proceedToWork = true;
						// Every listener must agree to go on. Because && short-circuits, listeners
						// after the first refusal are not asked.
						foreach (IConnectionProcessListener listener in listeners)
							proceedToWork = proceedToWork &&
									listener.NeedToProceedDifferentReceivedSystemType(
													connectionInformation.SystemType,
													systemType);
						if (!proceedToWork || cancelFlag)
						{
							cancelFlag = true;
							ProceedUserCancelAction();
							return;
						}
						else
							connectionInformation.SystemType = systemType;
					}

					// Creating interface; a reconnect keeps the active context and its plugin
					IServicePlugin plugin = activeContext != null ? null :
						ConnectionServicesHelper.Instance.ServicePluginController.
													CreatePluginInstance(
														systemType);

					if (activeContext == null && plugin == null)
					{
						foreach (IConnectionProcessListener listener in listeners)
							listener.UnableToGetPluginInstance(systemType);
						cancelFlag = true;
						ProceedUserCancelAction();
						return;
					}

					if (plugin != null)
						plugin.SetShellInterface(this);

					// Cancellation may have been requested while the checks above ran; it is
					// honoured before a context is created.
					if (!cancelFlag)
					{
						ContextManager contextManager = 
									ConnectionServicesHelper.Instance.ContextManager;

						if (activeContext == null)
						{
							activeContext = contextManager.CreateContext(
								connectionInformation, plugin,
								this, GetActions());
							activeContext.Activate();
						}
						
						PublishHideViewDelegate();

						// If the context cannot attach to the new proxy, it is destroyed and
						// cancelFlag is cleared, so listeners see a failure that is not a user
						// cancel.
						if (activeContext.Connect(remoteServiceBase))
						{
							foreach (IConnectionProcessListener listener in listeners)
								listener.ConnectionFinished(result, activeContext,
															cancelFlag);

							SetActionState(true);
						}
						else
						{
							contextManager.DestroyContext(activeContext);
							activeContext = null;
							cancelFlag = false;
							ProceedUserCancelAction();
						}
					}
					else
					{
						ProceedUserCancelAction();
					}
				}
				else
				{
					foreach (IConnectionProcessListener listener in listeners)
						listener.ConnectionFinished(result, null, cancelFlag);
				}
			}
			catch (Exception exc)
			{
				// Any failure in the steps above is wrapped with a connection message and given to
				// every listener; nothing is rethrown to the UI thread.
				Exception wrapperException = new Exception(
										CultureStrings.UnexpectedConnectionException, exc);
				foreach (IConnectionProcessListener listener in listeners)
					listener.ProceedUnexpectedException(wrapperException);
			}
		}

		/// <summary>
		/// Drops the connection, re-enables the connect action, then reports a failed finish with
		/// the current context, which may be null, and the cancel state.
		/// </summary>
		private void ProceedUserCancelAction()
		{
			Disconnect();
			foreach (IConnectionProcessListener listener in listeners)
				listener.ConnectionFinished(false, activeContext, cancelFlag);
		}

		#region IShellInterface implementation
		
		public void DisconnectFromService()
		{
			Disconnect();
		}
		
		public Control TopControl
		{
			get { return control; }
		}

		public int RemotingCallTimeout
		{
			get { return remoteCallTimeout; }
		}

		public event KeyEventHandler KeyDown;

		public DialogResult ShowDialog(Form form)
		{
			return modalFormController.ShowModalForm(form);
		}

		public void CloseAllModalForms()
		{
			modalFormController.CloseAllModalForms();
		}

		#endregion IShellInterface implementation

		#region IDisposable members

		/// <summary>
		/// Unsubscribes from key events first, then disconnects while the context is still
		/// referenced, and only then drops the references.
		/// </summary>
		public void Dispose()
		{
			inputListener.KeyDown -= inputListener_KeyDown;
			Disconnect();
			control = null;
			modalFormController = null;
			inputListener = null;
			activeContext = null;
			remoteServiceBase = null;
		}
		#endregion IDisposable members
	}
}
