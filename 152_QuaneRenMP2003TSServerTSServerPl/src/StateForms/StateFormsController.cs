/*
 * Shows modal dialogs for particular remote server states: database cleaning, database updating
 * and a database connection timeout. The remote server controller given to the constructor is
 * passed to each form and, for cleaning, is also used to stop it. SetShellInterface must run
 * before any Show method, because every dialog is shown through that shell. A non-OK result stops
 * cleaning and reports errors on the spot, while for updating and timeout it throws AbortException
 * to the caller.
 */
using System;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.StateForms
{
    /// <summary>
    /// Контроллер, который выводит специфические формы для различных состояний сервера
    /// </summary>
    internal class StateFormsController
    {
        private RemoteServerController remoteServerController;
        /// <summary>
        /// Null until SetShellInterface is called, and the Show methods use it without checking.
        /// </summary>
        private IShellInterface shellInterface;

        /// <summary>
        /// Конструктор контроллера, который выводит специфические формы для различных состояний сервера
        /// </summary>
        public StateFormsController(RemoteServerController remoteServerController)
        {
            if (remoteServerController == null) throw new ArgumentNullException("remoteServerController");

            this.remoteServerController = remoteServerController;
        }

        /// <summary>
        /// Установить интерфейс взаимодействия с главной формой
        /// </summary>
        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null) throw new ArgumentNullException("shellInterface");

            this.shellInterface = shellInterface;
        }

        /// <summary>
        /// Отобразить форму со статусом очистки базы данных
        /// </summary>
        public void ShowDbCleaningForm(object sender, ServiceMonitorEventArgs e)
        {
            // The cast requires ServerState to be a BaseServiceState; any other type throws
            // InvalidCastException before a form is created.
            DbCleaningInfo dbCleaningInfo = ((BaseServiceState)e.ServerState).DbCleaningInfo;
            // The using block disposes the form after the dialog closes and after any stop request
            // has finished.
            using (DbCleaningForm dbCleaningForm = new DbCleaningForm(remoteServerController))
            {
                dbCleaningForm.ProgressBar.Maximum = dbCleaningInfo.StepsCount;
                dbCleaningForm.ProgressBar.Step = dbCleaningInfo.CurrentStep;
                // The bar always starts empty; only Maximum and Step are taken from the cleaning
                // info.
                dbCleaningForm.ProgressBar.Value = 0;
                dbCleaningForm.InfoValueLabel.Text = dbCleaningInfo.LastMessage;

                DialogResult result = shellInterface.ShowDialog(dbCleaningForm);
                // Any result other than OK, such as closing the dialog, is treated as a request to
                // cancel cleaning.
                if (result != DialogResult.OK)
                {
                    // Прекратить очистку по требованию
                    try
                    {
                        remoteServerController.StopDbCleaning();
                    }
                    catch (RemoteServerTimeoutException)
                    {
                        // A timeout gets its own localized message, and any other failure shows
                        // its text with the exception. Neither error is rethrown.
                        MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                    }
                    catch (Exception ex)
                    {
                        MPMessage.ShowErrorEx(shellInterface.TopControl, ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Вывести форму с информацией о обновлении БД
        /// </summary>
        public void ShowDbUpdatingForm(object sender, ServerStateEventArgs e)
        {
            using (DbUpdatingForm dbUpdatingForm = new DbUpdatingForm(remoteServerController))
            {
                DialogResult result = shellInterface.ShowDialog(dbUpdatingForm);
                // Here cancellation is not handled locally: AbortException leaves the handler and
                // goes to whoever raised the event.
                if (result != DialogResult.OK)
                {
                    // Пользователь хочет операцию прекратить
                    throw new AbortException();
                }
            }
        }

        /// <summary>
        /// Вывести форму с информацией о превышении времени ожидания подключения к БД
        /// </summary>
        public void ShowDbTimeoutForm(object sender, ServerStateEventArgs e)
        {
            using (DbConnectionTimeoutForm timeoutForm = new DbConnectionTimeoutForm(remoteServerController))
            {
                DialogResult result = shellInterface.ShowDialog(timeoutForm);
                // This follows the same non-OK rule as updating, so the AbortException leaves the
                // handler uncaught.
                if (result != DialogResult.OK)
                {
                    // Пользователь хочет отключиться
                    throw new AbortException();
                }
            }
        }
    }
}
