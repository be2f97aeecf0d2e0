/*
 * Lets the management console edit a remote server's settings and database connection parameters
 * through dialogs, and fetch its cash desk profiles. Every remote call goes through the
 * RemoteServerController given to the constructor. Errors are shown through the shell interface
 * set by SetShellInterface, so that must be called before any other method. A server timeout gets
 * its own message, and other errors show the exception. Each method reports failure by its return
 * value rather than by throwing.
 */
using System;

using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;
using QuaneRen.MP2003.TSServer.Settings;
using System.Collections.Generic;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.SettingsManagment
{
    /// <summary>
    /// Edits are done on clones, and only a successful dialog sends them back to the server.
    /// </summary>
    internal class SettingsController
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="remoteServerController">Контроллер взаимодействия с сервером</param>
        public SettingsController(RemoteServerController remoteServerController)
        {
            // The controller is required because every operation below reaches the server through
            // it.
            if (remoteServerController == null)
                throw new ArgumentNullException("remoteServerController");

            this.remoteServerController = remoteServerController;
        }

        /// <summary>
        /// Устанавливает реализацию интерефейса для обращения к главному окну консоли
        /// </summary>
        /// <param name="shellInterface">Реализация интерефейса для обращения к главному окну консоли</param>
        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
                throw new ArgumentNullException("shellInterface");
            // Every error message below reads TopControl from this field.
            this.shellInterface = shellInterface;
        }

        /// <summary>
        /// Задает настройки сервера
        /// </summary>
        public bool SetSettings()
        {
            try
            {
                bool isForced = false;
                // Settings of a running server are locked. Answering Yes opens the editor in
                // forced mode, and any other answer leaves without changes.
                if (remoteServerController.GetState().IsRunning)
                {
                    string mess = string.Format(CultureStrings.ServerIsWorkingSettingsAreBLocked, '\n');
                    var dr = MPMessage.YesNoCancelQuestion(mess);
                    if (dr == System.Windows.Forms.DialogResult.Yes)
                        isForced = true;
                    else
                        return false;
                }

                var prevSettings = remoteServerController.LoadSettings();
                // The form edits this clone, so cancelling leaves the loaded settings untouched.
                SettingsContainer settings = (SettingsContainer)prevSettings.Clone();

                //редактируем
                if (SettingsForm.SetSettings(settings, isForced, this, this.shellInterface))
                {
                    // The state is checked again after the dialog closes, because the server may
                    // have started while the user was editing. In that case the edits are
                    // discarded with a warning instead of being saved.
                    if (remoteServerController.GetState().IsRunning)
                    {
                        string message = string.Format(CultureStrings.ServerWasTurnedOn, '\n');
                        MPMessage.ShowWarning(this.shellInterface.TopControl, message);
                        return false;
                    }
                    else
                    {
                        remoteServerController.SaveSettings(settings);
                        return true;
                    }
                }
                else
                    return false;
            }
            catch (RemoteServerTimeoutException)
            {
                // A timeout returns false without retrying.
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Задает параметры подключения к Big DB
        /// </summary>
        /// <param name="settings">Настройки</param>
        /// <param name="container">Настройки, полученные от сервера</param>
        public bool SetDbParameters(SettingsContainer settings, out SettingsContainer container)
        {
            container = null;

            // The dialog edits a cloned copy, so the caller's settings stay unchanged until the
            // server accepts new parameters.
            var dbs = (DbSettings)settings.DbSettings.Clone();
            // The loop ends only on success, a cancelled dialog or a timeout. Other failures
            // reopen the dialog.
            while (true)
            {
                try
                {
                    // A fresh DbSettings supplies the default parameters offered by the form,
                    // while dbs.DbParam holds the user's current values.
                    if (DbConnectionSettingsForm.SetDbParam(ref dbs.DbParam, new DbSettings().DbParam, this.shellInterface))
                    {
                        SettingsContainer result;
                        try
                        {
                            // On success the server returns its updated settings, which are passed
                            // out through container.
                            remoteServerController.SetDbParameters(dbs.DbParam, out result);

                            container = result;
                            return true;
                        }
                        catch (RemoteServerTimeoutException)
                        {
                            MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                            return false;
                        }
                        catch (Exception ex)
                        {
                            MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.NewDbError, ex);
                            // The dialog reopens with the values the user last entered, because
                            // dbs is kept across iterations.
                            continue;
                        }
                    }
                    else
                        return false;
                }
                catch (AbortException)
                {
                    // On an abort the connection is dropped and the dialog is shown again.
                    remoteServerController.Disconnect();
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the server's cash desk profiles keyed by integer.
        /// </summary>
        public IDictionary<int, string> GetCashProfiles()
        {
            try
            {
                return remoteServerController.GetCashDeskProfiles();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                // On any failure an empty dictionary is returned, so callers never receive null
                // from this method.
                return new Dictionary<int, string>();
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, ex.Message, ex);
                return new Dictionary<int, string>();
            }
        }

        #region Implementation

        /// <summary>
        /// Интерфейс GUI консоли управления
        /// </summary>
        IShellInterface shellInterface;

        /// <summary>
        /// Контроллер взаимодействия с сервером
        /// </summary>
        RemoteServerController remoteServerController;

        #endregion Implementation
    }
}
