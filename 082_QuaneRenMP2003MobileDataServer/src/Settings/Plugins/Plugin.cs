/*
 * Wraps one discovered service provider, works out which features it offers (runnable,
 * import/export, configurable) as combined flags, and tracks its run state and last error message
 * for display. StartPlugin and StopPlugin drive the runnable service and move the state between
 * Started, Stoped and ErrorStoped; the service's EndService event can also mark an error stop from
 * the thread that raises it. The active flag is stored through MDSSettings only for providers with
 * a runnable service; all others always count as active.
 */
using System;
using System.Collections.ObjectModel;

using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Plugins
{
    public sealed class Plugin
    {
        #region Declarations

        IMDSServiceProvider service;
        PluginType type;

        /// <summary>
        /// Read and written through the State property, which takes lockState so different threads
        /// see a single value.
        /// </summary>
        PluginState state;
        object lockState;
        string message;

        bool isActive;

        #endregion

        internal Plugin(IMDSServiceProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            // The first feature found replaces Dummy instead of being ORed onto it, so Dummy
            // remains only when none of the three providers exist; runnable plus settings without
            // export gives Runnable | Configurable.
            service = provider;
            type = PluginType.Dummy;
            if (provider.RunableService != null)
                type = PluginType.Runnable;
            if (provider.ServiceExportProvider != null)
            {
                if (type != PluginType.Dummy)
                    type |= PluginType.IEPlugin;
                else
                    type = PluginType.IEPlugin;
            }
            if (provider.ServiceSettingsProvider != null)
            {
                if (type != PluginType.Dummy)
                    type |= PluginType.Configurable;
                else
                    type = PluginType.Configurable;
            }

            // Only runnable plugins subscribe, since only they have a service that can end.
            if ((type & PluginType.Runnable) == PluginType.Runnable)
                service.RunableService.EndService += new EventHandler<SafeThread.EndEventArgs>(RunableService_EndService);

            // lockState must exist before the State setter below takes the lock.
            lockState = new object();
            message = string.Empty;
            State = PluginState.Stoped;
            // SupportActivityChange is true exactly when a runnable service exists, and then the
            // flag is read from the database on a connection of its own.
            if (SupportActivityChange)
                isActive = MDSSettings.LoadPluginState(provider.ServiceID);
            else
                isActive = true;
        }

        /// <summary>
        /// Marks an error stop only when IsErr is set, but records the exception message and
        /// notifies whenever an exception is attached.
        /// </summary>
        void RunableService_EndService(object sender, SafeThread.EndEventArgs e)
        {
            if(e.IsErr)
                State = PluginState.ErrorStoped;

            if (e.Exception != null)
            {
                message = e.Exception.Message;
                NotifyService.AddMessage(e.Exception);
            }
        }

        /// <summary>
        /// Import runs before export; a plugin without the IEPlugin flag throws before either.
        /// </summary>
        internal void ExecuteIEAction()
        {
            if ((type & PluginType.IEPlugin) != PluginType.IEPlugin)
                throw new MDSException(CultureStrings.PluginDoesntSupportFeature);

            service.ServiceExportProvider.ImportData();
            service.ServiceExportProvider.ExportData();
        }

        internal ILicConsumer LicConsumer
        {
            get { return service.LicConsumer; }
        }

        /// <summary>
        /// State becomes Started before the container is registered, so a non-runnable plugin stays
        /// Started after the early return. A failing Start is logged, recorded as ErrorStoped with
        /// its message and not rethrown.
        /// </summary>
        internal void StartPlugin(IServiceContainer serviceContainer)
        {
            if (State == PluginState.Started)
                throw new MDSException(CultureStrings.PluginAlredyStarted);

            State = PluginState.Started;
            message = string.Empty;

            service.RegisterServiceContainer(serviceContainer);

            if ((type & PluginType.Runnable) != PluginType.Runnable)
                return;

            try
            {
                service.RunableService.Start();
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                state = PluginState.ErrorStoped;
                message = ex.Message;
                NotifyService.AddMessage(ex);
            }
        }

        /// <summary>
        /// The finally block sets Stoped on every path, including the early returns; an ErrorStoped
        /// plugin becomes Stoped without Stop being called.
        /// </summary>
        internal void StopPlugin()
        {
            try
            {
                if (State != PluginState.Started)
                    return;

                if ((type & PluginType.Runnable) != PluginType.Runnable)
                    return;

                try
                {
                    service.RunableService.Stop();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                }
            }
            finally
            {
                State = PluginState.Stoped;
            }
        }

        public bool SupportActivityChange
        {
            get
            {
                return service.RunableService != null;
            }
        }

        /// <summary>
        /// Setting is silently ignored when activity can't change; the database write comes first,
        /// so if it throws the field keeps its old value.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (SupportActivityChange)
                {
                    MDSSettings.SavePluginState(service.ServiceID, value);
                    isActive = value;
                }
            }
        }

        public string PluginName
        {
            get { return service.ServiceFriendlyName == null ? string.Empty : service.ServiceFriendlyName; }
        }

        public string PluginId
        {
            get { return service.ServiceID == null ? string.Empty : service.ServiceID; }
        }

        /// <summary>
        /// rebootRequired is true only when the settings dialog returns OK.
        /// </summary>
        public void ShowSettings(out bool rebootRequired)
        {
            if ((type & PluginType.Configurable) != PluginType.Configurable)
                throw new MDSException(CultureStrings.PluginDoesntSupportFeature);

            rebootRequired = service.ServiceSettingsProvider.ShowSettingsDialog(false) == System.Windows.Forms.DialogResult.OK;
        }

        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get { return service.ServiceSettingsProvider; }
        }

        public PluginType Type
        {
            get { return type; }
        }

        /// <summary>
        /// A Started plugin reads as started only if it is runnable and its service reports
        /// IsRunning; otherwise, as for a started non-runnable plugin, it reads as waiting.
        /// </summary>
        public string StringPluginState
        {
            get
            {
                switch (State)
                {
                    case PluginState.Started:
                        if ((type & PluginType.Runnable) == PluginType.Runnable && service.RunableService.IsRunning)
                            return CultureStrings.PluginStarted;
                        return CultureStrings.PluginUserWaiting;
                    case PluginState.Stoped:
                        return CultureStrings.PluginStoped;
                    case PluginState.ErrorStoped:
                        return CultureStrings.PluginErrorStoped;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public PluginState State
        {
            get
            {
                lock (lockState)
                {
                    return state;
                }
            }
            private set
            {
                lock (lockState)
                {
                    state = value;
                }
            }
        }

        public string PluginMessage
        {
            get { return message; }
        }

        /// <summary>
        /// Wraps the service's list in a new read-only view on each call.
        /// </summary>
        public ReadOnlyCollection<ErrorBounds> ErrorBounds
        {
            get { return new ReadOnlyCollection<ErrorBounds>(service.ErrorBounds); }
        }
    }
}
