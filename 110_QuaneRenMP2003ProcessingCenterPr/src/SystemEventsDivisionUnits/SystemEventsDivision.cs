/*
 * Provides the UI section that lists system events fetched from a remote server. The host gets the
 * EventsControl through GetControl, supplies the shell through SetShellInterface, and switches the
 * section between connected and disconnected states. Entering the section, going connected, or
 * pressing F5 in the shell asks the control to refresh its list. LoadEvents wraps the server call
 * and turns failures into error dialogs plus an empty list. The state, mode, key and Dispose
 * members use eventsControl, and LoadEvents' error paths and Dispose use shellInterface, all
 * without null checks, so GetControl and SetShellInterface must run first.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SystemEventsDivisionUnits
{
	/// <summary>
	/// The <see cref="SystemEventsDivision"/> class represents divisions witch shows
	/// system events.
	/// </summary>
	internal class SystemEventsDivision : Division
	{
		#region Fields
		
		private EventsControl eventsControl;

		private RemoteServerController remoteServerController;

		/// <summary>
		/// Starts false; only SetConnectedState and SetDisconnectedState change it.
		/// </summary>
		private bool isConnected;

		private IShellInterface shellInterface;

		#endregion // Fields

		#region Constructor

		public SystemEventsDivision(RemoteServerController remoteServerController)
			: base(CultureStrings.SystemEventsDivisionName,
				CultureStrings.SystemEventsDivisionName, Images.SystemEvents16x16, true)
		{
			if (remoteServerController == null)
			{
				throw new ArgumentNullException("remoteServerController");
			}
			this.remoteServerController = remoteServerController;
		}

		#endregion // Constructor

		#region Public Methods

		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
			{
				throw new ArgumentNullException("shellInterface");
			}
			this.shellInterface = shellInterface;
			// Listens to shell-wide key presses so F5 can refresh the list; Dispose removes this
			// handler.
			shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
		}

		#endregion // Public Methods

		#region Protected Methods

		/// <summary>
		/// Creates the UI.
		/// </summary>
		/// <returns></returns>
		protected override Control GetControl()
		{
			// A new control is built on each call, and the field keeps the latest one for the
			// other members to use.
			eventsControl = new EventsControl(this);
			return eventsControl;
		}

		#endregion // Protected Methods

		#region Properties

		/// <summary>
		/// Gets if connection to the server is established.
		/// </summary>
		/// <value>
		/// true                if connection to the server is established;
		/// <para>false</para>  if connection to the server is not established.
		/// </value>
		public bool IsConnected
		{
			get
			{
				return isConnected;
			}
		}

		#endregion // Properties

		#region Division Overrides

		public override bool EnterMode()
		{
			// A refresh is attempted only while connected, and entering the mode always succeeds.
			if (isConnected)
			{
				eventsControl.RefreshEventsList(this, EventArgs.Empty);
			}
			return true;
		}

		#endregion // Division Overrides

		#region Public Method

		/// <summary>
		/// Loads events according the filter.
		/// </summary>
		/// <param name="filter">The filter <see cref="SystemEventFilter"/>.</param>
		/// <returns>Returns the collection of <see cref="SystemEvent"/>.</returns>
		public ICollection<SystemEvent> LoadEvents(SystemEventFilter filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException("filter");
			}
			try
			{
				// Timeouts get their own localized message, and any other exception shows its
				// message with details. In both cases the caller receives an empty list instead of
				// an exception.
				return remoteServerController.GetSystemEvents(filter);
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(shellInterface.TopControl,
					CultureStrings.RemoteServerTimeout);
				return new List<SystemEvent>();
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(shellInterface.TopControl, ex.Message, ex);
				return new List<SystemEvent>();
			}
		}

		public void SetConnectedState()
		{
			isConnected = true;
			// Updates the control's state first, then loads the events at once instead of waiting
			// for the user.
			eventsControl.SetState(isConnected);
			eventsControl.RefreshEventsList(this, EventArgs.Empty);
		}

		public void SetDisconnectedState()
		{
			isConnected = false;
			eventsControl.SetState(isConnected);
		}

		public override void Dispose()
		{
			remoteServerController = null;
			// A new delegate for the same method removes the earlier subscription, because
			// delegate equality compares target and method.
			shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
			shellInterface = null;
			eventsControl.Dispose();
			eventsControl = null;
		}

		#endregion // Methods

		#region Event Handlers

		private void shellInterface_KeyDown(object sender, KeyEventArgs e)
		{
			// Unlike EnterMode, F5 refreshes without checking isConnected.
			if (e.KeyCode == Keys.F5)
			{
				eventsControl.RefreshEventsList(this, EventArgs.Empty);
			}
		}

		#endregion // Event Handlers
	}
}
