namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.StateForms
{
    using System;
    using System.Windows.Forms;
    using QuaneRen.Globals.Forms;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
    using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
    using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating;

    /// <summary>
    /// Создает формы, утображающие состояние службы.
    /// </summary>
    internal class StateFormsController
    {
        // Объект для работы с удаленным сервером.
        private RemoteServerController remoteServerController;

        // Интерфейс доступа к оболочке плагина.
        private IShellInterface shellInterface = null;

        /// <summary>
        /// Создает объект.
        /// </summary>
        /// <param name="remoteServerController">
        /// Объект для работы с удаленным сервером.
        /// </param>
        public StateFormsController(RemoteServerController remoteServerController)
        {
            if (remoteServerController == null)
            {
                throw new ArgumentNullException("remoteServerController");
            }

            this.remoteServerController = remoteServerController;
        }

        /// <summary>
        /// Задает интерфейс доступа к оболочке плагина.
        /// </summary>
        /// <param name="shellInterface">
        /// Интерфейс доступа к оболочке плагина.
        /// </param>
        public void SetShellInterface(IShellInterface shellInterface)
        {
            // A null shell is rejected here because every Show method dereferences the shell
            // without a check; calling them before this setter throws NullReferenceException.
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
        }

        /// <summary>
        /// Показывает форму, уведомлябщую о ходе процесса очистки БД.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Информация о событии.</param>
        public void ShowDbCleaningForm(object sender, ServerStateEventArgs e)
        {
            // The cast assumes the reported server state is a BaseServiceState; any other state
            // type throws InvalidCastException before a dialog is shown.
            DbCleaningInfo dbCleaningInfo = ((BaseServiceState)(e.ServerState)).DbCleaningInfo;

            // The dialog is created with the same remote controller, so whatever it does against
            // the server goes to the server this controller stops below.
            using (DbCleaningForm form = new DbCleaningForm(remoteServerController))
            {
                // The bar spans the reported number of cleanup steps and always starts empty; the
                // current step number is used as the bar's step increment.
                form.ProgressBar.Maximum = dbCleaningInfo.StepsCount;
                form.ProgressBar.Step = dbCleaningInfo.CurrentStep;
                form.ProgressBar.Value = 0;
                form.InfoValueLabel.Text = dbCleaningInfo.LastMessage;

                // Any result other than OK, including closing the window, counts as a cancel and
                // asks the server to stop the cleanup.
                if (shellInterface.ShowDialog(form) != DialogResult.OK)
                {
                    try
                    {
                        // A timeout gets its own message; any other failure is shown with its
                        // exception details. Neither is rethrown, so the handler returns normally
                        // after a failed stop.
                        remoteServerController.StopDbCleaning();
                    }
                    catch (RemoteServerTimeoutException)
                    {
                        MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                    }
                    catch (Exception exception)
                    {
                        MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Показывает форму, уведомлябщую о ходе процесса обновления БД.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Информация о событии.</param>
        public void ShowDbUpdatingForm(object sender, ServerStateEventArgs e)
        {
            using (DbUpdatingForm form = new DbUpdatingForm(remoteServerController))
            {
                // Unlike a cancelled cleanup, a cancelled update throws AbortException so the
                // caller stops the current operation.
                if (shellInterface.ShowDialog(form) != DialogResult.OK)
                {
                    // Процесс обновления не был запущен, прервать операцию.
                    throw new AbortException();
                }
            }
        }

        /// <summary>
        /// Показывает форму, уведомляющую о превышении времени ожидания подключения к БД.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Информация о событии.</param>
        public void ShowDbTimeoutForm(object sender, ServerStateEventArgs e)
        {
            using (DbConnectionTimeoutForm form = new DbConnectionTimeoutForm(remoteServerController))
            {
                // The dialog is disposed by the using block before the AbortException reaches the
                // caller.
                if (shellInterface.ShowDialog(form) != DialogResult.OK)
                {
                    // Форма закрыта без подтверждения, прервать операцию.
                    throw new AbortException();
                }
            }
        }
    }
}
