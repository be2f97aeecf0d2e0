/*
 * Hosts a print-server service inside a shell as a plugin. The constructor builds six toolbar
 * actions, all disabled, plus one RemoteServerController that the service monitor, settings and
 * printer controllers and journal division all share. SetShellInterface has to run before the
 * action handlers, because their error dialogs use the shell's TopControl. ConnectToRemoteService
 * attaches the remote server to the shared controller, launches the monitor and raises a state
 * event. State events from the controller and from the monitor both go to ProceedStateChanging,
 * which enables each action from the connection flag and the server's running state.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.MP2003.PrintServer.RemoteAccess;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin.SettingsManagment;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin.JournalDivisionUnits;
using CultureStrings = QuaneRen.MP2003.PrintServer.PrintServerPlugin.CultureStrings;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;


namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin
{
	public class Plugin : IServicePlugin, IDisposable
	{
        private RemoteServerController remoteServerController;

        private IShellInterface shellIterface;

        private ServiceMonitor serviceMonitor;

        private SettingsController settingsController;

        private PrintersController printersController;

        private JounalDivision journalDivision;

        private List<Division> divisions;

        private bool isConnected;

        private List<GUIAction> actions;

        private DelegatedAction startAction;

        private DelegatedAction stopAction;

        private DelegatedAction startNewLogAction;

        private DelegatedAction settingsAction;

        private DelegatedAction editPrintersAction;

        private DelegatedAction printTestPageAction;
        

        public Plugin()
        {
            startAction = new DelegatedAction(
                CultureStrings.StartActionName,
                Images.Start16x16, Images.Start32x32,
                new DelegatedAction.ActionDelegate(Start));

            stopAction = new DelegatedAction(
                CultureStrings.StopActionName,
                Images.Stop16x16, Images.Stop32x32,
                new DelegatedAction.ActionDelegate(Stop));

            startNewLogAction = new DelegatedAction(
                CultureStrings.StartNewLogActionName,
                Images.StartNewLog16x16, Images.StartNewLog32x32,
                new DelegatedAction.ActionDelegate(StartNewLogFile));

            settingsAction = new DelegatedAction(
                CultureStrings.SettingsActionName,
                Images.Configuration16x16, Images.Configuration32x32,
                new DelegatedAction.ActionDelegate(Settings));
            editPrintersAction = new DelegatedAction(
                CultureStrings.EditPrintersActionName,
                Images.Printer16x16, Images.Printer32x32,
                new DelegatedAction.ActionDelegate(EditPrinters));

            printTestPageAction = new DelegatedAction(
                CultureStrings.PintTestPageActionName,
                Images.TestPrinting16x16, Images.TestPrinting32x32,
                new DelegatedAction.ActionDelegate(PrintTestPage));
                        
            // Every action starts disabled; only SetControlsAccess, driven by state events or
            // Disconnect, turns any of them on.
            startAction.Enabled         = false;
            stopAction.Enabled          = false;
            startNewLogAction.Enabled   = false;
            settingsAction.Enabled      = false;
            editPrintersAction.Enabled  = false;
            printTestPageAction.Enabled = false;
            
            // GetActions returns the actions in this order, with separators splitting start/stop,
            // the configuration actions and test printing.
            actions = new List<GUIAction>(
               new GUIAction[]{startAction,stopAction,GUIAction.Separator,
               settingsAction, editPrintersAction,GUIAction.Separator,
               printTestPageAction});


            // All four helpers below get this same controller instance, so assigning RemoteServer
            // on it in ConnectToRemoteService or Disconnect affects all of them at once.
            remoteServerController  = new RemoteServerController();
            serviceMonitor          = new ServiceMonitor(1000, 1000, remoteServerController);
            settingsController      = new SettingsController( remoteServerController );
            printersController      = new PrintersController( remoteServerController );
            journalDivision         = new JounalDivision(remoteServerController);

            divisions = new List<Division>(
                new Division[] { journalDivision });

            // Both state sources go to ProceedStateChanging, so a polled change and a pushed
            // change update the actions the same way; Dispose removes both subscriptions.
            remoteServerController.OnStateChange += new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
            
            serviceMonitor.StateChanged += new EventHandler<ServiceMonitorEventArgs>(serviceMonitor_StateChanged);
        }

        /// <summary>
        /// A timeout gets the localized timeout text, and any other exception is shown with its own
        /// message and details; neither is rethrown into the shell.
        /// </summary>
        private void Start()
        {
            try
            {
                remoteServerController.Start();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception exception)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, exception.Message, exception);
            }
        }

        /// <summary>
        /// Handles errors the same way as Start: a timeout message, or the exception's own message,
        /// shown over the shell's top control.
        /// </summary>
        private void Stop()
        {
            try
            {
                remoteServerController.Stop();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception exception)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, exception.Message, exception);
            }           
        }

        private void StartNewLogFile()
        {
            
        }
        
        private void PrintTestPage()
        {
            printersController.PrintTestPage();
        }

        private void Settings()
        {
            settingsController.EditSettings();
        }

        private void EditPrinters()
        {
            printersController.EditPrinters();
        }

        
		/// <summary>
		/// The null check runs before any assignment, so neither the plugin nor any helper is left
		/// holding a null shell.
		/// </summary>
		public void SetShellInterface(IShellInterface shellIterface)
		{
            if (shellIterface == null)
                throw new ArgumentNullException("shellIterface");

            this.shellIterface = shellIterface;
            remoteServerController.SetShellInterface(shellIterface);
            serviceMonitor.SetShellInterface(shellIterface);
            settingsController.SetShellInterface(shellIterface);
            printersController.SetShellInterface(shellIterface);
            journalDivision.SetShellInterface(shellIterface);
		}
		

		/// <summary>
		/// Each call wraps the same underlying list in a new collection, so every caller sees the
		/// same action objects and their live Enabled values.
		/// </summary>
		public ActionCollection GetActions()
		{
            return new ActionCollection(actions);
		}

		public DivisionCollection GetDivisions()
		{
			return new DivisionCollection(divisions);
		}

		/// <summary>
		/// This plugin exposes no event channels; a fresh empty collection is returned on every
		/// call.
		/// </summary>
		public ServiceEventChannelCollection GetEventChannels()
		{
            return new ServiceEventChannelCollection(
                new System.Collections.Generic.List<IServiceEventChannel>());
		}

		/// <summary>
		/// Also empty: the plugin publishes no state channels.
		/// </summary>
		public ServiceStateChannelCollection GetStateShannels()
		{
            return new ServiceStateChannelCollection(
                new System.Collections.Generic.List<IServiceStateChannel>());
		}
		

		public SystemType SystemType
		{
			get
			{
				return SystemType.PrintService;
			}
		}

        /// <summary>
        /// Returns true only if every step in both try blocks completes. The cast goes through
        /// object, so a service of the wrong type throws InvalidCastException, which the general
        /// handler logs as a warning and turns into false. Aborts and timeouts return false without
        /// logging.
        /// </summary>
        public bool ConnectToRemoteService(IRemoteServiceBase remoteService)
		{
			try
			{
                remoteServerController.RemoteServer = (IRemoteServer)(object)remoteService;

                // The result is discarded; this call checks that the server answers before the
                // plugin marks itself connected.
                remoteServerController.GetState();
                
				isConnected = true;

                journalDivision.SetConnectedState();
			    
			    // Within this class only Disconnect clears the flag, so these rechecks return
			    // false if it ran during the calls before them.
			    if (!isConnected) 
                    return false;
			    
				serviceMonitor.Launch();

                if (!isConnected)
                    return false;
			}
			catch (AbortException)
			{
				return false;
			}
			catch (RemoteServerTimeoutException)
			{
				return false;
			}
			catch (Exception ex)
			{
				RemoteServerException e =
					new RemoteServerException( String.Format(CultureStrings.RemoteServerConnectionError),ex);
				Log.Write(e, Log.MessageType.Warning, this);
				return false;
			}
			// This phase runs only after the monitor has been launched, and the success message is
			// logged only if raising the state event did not throw.
			try
			{
                remoteServerController.RaiseChangeStateEvent();
				
				Log.Write(String.Format(CultureStrings.RemoteServerConnectionSucceed), Log.MessageType.Information, this);

				
			}
			catch (RemoteServerTimeoutException)
			{
				return false;
			}
			catch (Exception ex)
			{
				RemoteServerException e =
					new RemoteServerException(String.Format(CultureStrings.RemoteServerConnectionError), ex);
				Log.Write(e, Log.MessageType.Warning, this);
				return false;
			}
			return isConnected;

		}
	
        /// <summary>
        /// The monitor is stopped before the flag is cleared and the server detached.
        /// SetControlsAccess then sees isConnected as false, so every action is disabled whatever
        /// the state says. Any exception is logged and then rethrown to the caller.
        /// </summary>
        public void Disconnect()
		{
			try
			{
                serviceMonitor.StopMonitor();

				isConnected = false;
                
                journalDivision.SetDisconnectedState();
				remoteServerController.RemoteServer = null;
				

				SetControlsAccess(new ServerState());
			}
			catch (Exception exception)
			{
				Log.Write(exception, this);
				throw;
			}
		}

        /// <summary>
        /// Each action's state comes from two flags. For example, connected with the service
        /// running enables stop, new log and test page and disables start, settings and edit
        /// printers. Connected and stopped is the reverse, except new log stays enabled. When not
        /// connected, every action is disabled.
        /// </summary>
        private void SetControlsAccess(ServerState state)
		{
            bool serviceIsRunning = state.IsRunning;
			
			startAction.Enabled				= (isConnected && !serviceIsRunning);
			stopAction.Enabled				= (isConnected && serviceIsRunning);
            startNewLogAction.Enabled       = isConnected;
            settingsAction.Enabled          = (isConnected && !serviceIsRunning);
			editPrintersAction.Enabled		= (isConnected && !serviceIsRunning);
			printTestPageAction.Enabled		= (isConnected && serviceIsRunning);
			
				
			// The shell must already be set here, since Disconnect and state events both reach
			// this call.
			if(!isConnected)
                shellIterface.CloseAllModalForms();
		}


        void serviceMonitor_StateChanged(object sender, ServiceMonitorEventArgs e)
        {
            ProceedStateChanging(e.ServerState);
        }

        void remoteServerController_OnStateChange(object sender, ServerStateEventArgs e)
        {
            ProceedStateChanging(e.ServerState);
        }

        /// <summary>
        /// Both event handlers use this method, so a failure while updating the actions becomes an
        /// error dialog and does not propagate back to the event source.
        /// </summary>
        void ProceedStateChanging(ServerState state)
        {
            try
            {
                SetControlsAccess(state);

                
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception exception)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, exception.Message, exception);
            }
        }



        #region IDisposable Members

        /// <summary>
        /// Each handler is removed before its field is set to null. Removal with a new delegate
        /// instance works because delegates compare equal by target and method.
        /// </summary>
        public void Dispose()
        {
            remoteServerController.OnStateChange -= new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
            remoteServerController = null;
            serviceMonitor.StateChanged -= new EventHandler<ServiceMonitorEventArgs>(serviceMonitor_StateChanged);
            serviceMonitor.Dispose();
            serviceMonitor = null;
            shellIterface = null;

            // The journal division is disposed last, after the monitor and the shell reference are
            // released.
            journalDivision.Dispose();
            journalDivision = null;
        }

        #endregion


    }

    /// <summary>
    /// Describes the plugin assembly to the host: the PrintService system type, a localized name
    /// and description, and the images shown for it.
    /// </summary>
    internal sealed class PluginAttribute : PluginAssemblyAttribute
	{
        public PluginAttribute()
            : base(QuaneRen.MP2003.Globals.SystemType.PrintService)
        {
		}
		
		
        public override string Name
		{
			get
			{
                return CultureStrings.PluginName;
			}
		}

        public override string Description
		{
			get
			{
                return CultureStrings.PluginDescription;
			}
		}

        public override System.Drawing.Image Image16x16Bmp
		{
			get
			{
				return Images.PrinterPlugin16x16;
			}
		}

        public override System.Drawing.Icon Icon
		{
			get
			{
				return Images.Printer;
			}
		}
	}
}
