/*
 * Shows synchronization events read from a remote server device storage in a plugin division, and
 * reloads them on entry, on F5 and when the division becomes connected. GetControl creates the
 * events control and stores it in eventsControl. The key handler, EnterMode, the state setters and
 * Dispose all use that stored control, so they assume GetControl has already run.
 * SetShellInterface supplies the shell that provides key events and the parent window for error
 * messages, and Dispose also relies on it. isConnected is pushed to the control by
 * SetConnectedState and SetDisconnectedState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.SynchronizationDivisionUnits {
	sealed class SynchronizationDivision : Division {
		#region Fields

		/// <summary>
		/// Assigned only by GetControl; null before that and after Dispose.
		/// </summary>
		private SynchronizationEventsControl eventsControl;
		private RemoteServerDeviceStorage deviceStorage;

		/// <summary>
		/// EnterMode reloads the list only while this is true.
		/// </summary>
		private bool isConnected=false;

		private IShellInterface shellInterface;

		#endregion Fields

		#region Constructors

		public SynchronizationDivision(RemoteServerDeviceStorage deviceStorage) :
				base(CultureStrings.SynchronizationDivisionName,
						CultureStrings.SynchronizationDivisionName,
						Images.SystemEvents16x16, true) {
			if(deviceStorage==null) {
				throw new ArgumentNullException("deviceStorage");
			}

			this.deviceStorage=deviceStorage;
		}

		#endregion Constructors

		#region Public Members

		public void SetShellInterface(IShellInterface shellInterface) {
			if(shellInterface==null) {
				throw new ArgumentNullException("shellInterface");
			}

			this.shellInterface=shellInterface;
			// Any F5 key-down raised by the shell reloads the event list, whatever the value of
			// isConnected.
			shellInterface.KeyDown+=new KeyEventHandler(shellInterface_KeyDown);
		}

		void shellInterface_KeyDown(object sender,KeyEventArgs e) {
			if(e.KeyCode==Keys.F5) {
				eventsControl.RefreshEventsList(this,EventArgs.Empty);
			}
		}

		#endregion Public Members

		#region Private Members

		protected override Control GetControl() {
			eventsControl=new SynchronizationEventsControl(this);
			return eventsControl;
		}

		#endregion Private Members

		#region Properties

		public bool IsConnected {
			get { return isConnected; }
		}

		#endregion Properties

		#region DivisionControl Members

		public override bool EnterMode() {
			if(isConnected) {
				eventsControl.RefreshEventsList(this,EventArgs.Empty);
			}

			return true;
		}

		#endregion DivisionControl Members

		#region ISynchronizationDivision Members

		/// <summary>
		/// On failure this returns an empty list instead of throwing. A timeout shows the localized
		/// timeout text, and any other exception shows its own message.
		/// </summary>
		public ICollection<SystemEvent> LoadEvents(SystemEventFilter filter) {
			if(filter==null) {
				throw new ArgumentNullException("filter");
			}

			try {
				return deviceStorage.GetSynchronizationEvents(filter);
			}
			catch(RemoteServerTimeoutException) {
				// shellInterface must already be set here, because its top control is the owner of
				// the message box.
				MPMessage.ShowError(shellInterface.TopControl,CultureStrings.RemoteServerTimeout);
				return new List<SystemEvent>();
			}
			catch(Exception ex) {
				MPMessage.ShowErrorEx(shellInterface.TopControl,ex.Message,ex);
				return new List<SystemEvent>();
			}
		}

		/// <summary>
		/// The state is set before the refresh so the control is in connected mode when the new
		/// events arrive.
		/// </summary>
		public void SetConnectedState() {
			isConnected=true;
			eventsControl.SetState(isConnected);
			eventsControl.RefreshEventsList(this,EventArgs.Empty);
		}

		public void SetDisconnectedState() {
			isConnected=false;
			eventsControl.SetState(isConnected);
		}

		public override void Dispose() {
			deviceStorage=null;

			// Removing a new delegate instance works because delegate removal matches on target
			// and method rather than on the instance.
			shellInterface.KeyDown-=new KeyEventHandler(shellInterface_KeyDown);
			shellInterface=null;

			eventsControl.Dispose();
			eventsControl=null;
		}

		#endregion ISynchronizationDivision Members
	}
}
