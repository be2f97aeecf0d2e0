/*
 * Shows a modeless list of top-level article requests and lets the user create, view, edit, delete
 * and send them. Execute picks the third filter entry, reloads, then shows the form. The form's
 * Load event attaches the filter handler only after that, so setting the index in Execute does not
 * trigger a second reload. Every reload goes from an ArtRequest loader chosen by the filter, into
 * requestBiList, through requestBiSource, to the grid. UpdateButtons re-derives which toolbar
 * buttons are enabled from the current request, its IsSent flag and the session's permissions, and
 * it runs after every list or position change.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
    internal partial class ArtRequestRegistryForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing list for requestBiSource. It holds only requests without a parent, and every
        /// handler below adds to or removes from it directly.
        /// </summary>
        private SortableBindingList<ArtRequest> requestBiList = new SortableBindingList<ArtRequest>();

        public ArtRequestRegistryForm()
        {
            InitializeComponent();
            // Must come after InitializeComponent, because requestBiSource is created there.
            requestBiSource.DataSource = this.requestBiList;
        }

        #region Public methods

        /// <summary>
        /// Index 2 is the third combo item, the to-send filter. Exceptions from this first load are
        /// not caught here, unlike the later reloads.
        /// </summary>
        public void Execute()
        {
            // В фильтре надо указать - "Не отправленные", чтобы были видны только не отправленные заявки
            ctlRequestFilter.SelectedIndex = 2;
            // Выполнить загрузку
            ReloadRegistry();
            this.Show();
        }

        #endregion


        /// <summary>
        /// Clears the list and refills it from the loader that matches the filter. It then
        /// reapplies the grid's sort and recomputes the buttons, since the previous current item is
        /// gone.
        /// </summary>
        private void LoadRequests()
        {
            requestBiList.Clear();
            // Все, отправленные, на отправку
            ArtRequest[] requests;
            // Index 0 loads everything and 1 loads sent requests. Any other value, including -1
            // when nothing is selected, loads the to-send requests.
            if (ctlRequestFilter.SelectedIndex == 0)
                requests = ArtRequest.LoadAll(Program.UserSession);
            else if (ctlRequestFilter.SelectedIndex == 1)
                requests = ArtRequest.LoadSent(Program.UserSession);
            else
                requests = ArtRequest.LoadToSend(Program.UserSession);

            // Child requests are dropped. For example, if the loader returns one parent and two
            // children, only the parent appears in the grid.
            foreach (ArtRequest request in requests)
                // Только основные заявки (потомков нет)
                if (request.ParentRequest == null)
                    requestBiList.Add(request);

            // Обновим порядок сортировки
            FormHelper.UpdateGridSorting(ctlArtRequest);
            // Поменяем доступность кнопок
            UpdateButtons();
        }

        /// <summary>
        /// View needs only a selection. Edit, delete and send also need the request to be unsent
        /// and the matching permission. Create depends only on the Create permission, not on the
        /// selection.
        /// </summary>
        private void UpdateButtons()
        {
            ArtRequest currentRequest = (ArtRequest)requestBiSource.Current;
            btnNewRequest.Enabled = Program.UserSession.CheckPermission(
                PermissionObject.ArtRequest, Permission.Create);
            btnViewRequest.Enabled = currentRequest != null;
            btnEditRequest.Enabled = currentRequest != null && !currentRequest.IsSent
                && Program.UserSession.CheckPermission(PermissionObject.ArtRequest, Permission.Edit);
            btnDelRequest.Enabled = currentRequest != null && !currentRequest.IsSent
                && Program.UserSession.CheckPermission(PermissionObject.ArtRequest, Permission.Remove);
            btnSendRequest.Enabled = currentRequest != null && !currentRequest.IsSent
                && Program.UserSession.CheckPermission(PermissionObject.ArtRequest, Permission.Send);
        }

        /// <summary>
        /// All callers of this method wrap it in try/catch, so loader failures end up as logged
        /// message boxes rather than unhandled exceptions.
        /// </summary>
        private void ReloadRegistry()
        {
            requestBiList.Clear();
            LoadRequests();
            // Поменяем доступность кнопок
            UpdateButtons();
        }

        /// <summary>
        /// Opens the request read-only. Nothing is saved afterwards, so the list needs no update.
        /// </summary>
        private void OnViewRequest()
        {
            try
            {
                // Выделенная заявка
                ArtRequest currentRequest = (ArtRequest)requestBiSource.Current;
                if (currentRequest == null)
                    return;
                // Создадим форму
                ArtRequestForm form = new ArtRequestForm();
                form.ViewRequest(currentRequest);
            }
            catch (PermissionException ex)
            {
                // A permission refusal is logged and shown as a plain warning with its own
                // message. Every other exception falls through to the generic error below.
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Reached from the edit button and from a grid double-click.
        /// </summary>
        private void OnEditRequest()
        {
            try
            {
                // Выделенная заявка
                ArtRequest currentRequest = (ArtRequest)requestBiSource.Current;
                // The enable checks are repeated here because a double-click arrives whatever the
                // edit button's state is.
                if (currentRequest == null || currentRequest.IsSent
                    || !Program.UserSession.CheckPermission(PermissionObject.ArtRequest, Permission.Edit))
                    return;
                // Создадим форму
                ArtRequestForm form = new ArtRequestForm();
                // Запустим диалог
                if (form.EditRequest(currentRequest) != System.Windows.Forms.DialogResult.OK)
                    return;
                // Сохраним
                currentRequest.Save();
                // Обновим кнопки
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        #region UI events

        /// <summary>
        /// Moves the binding position to the entered row, so that Current matches the row
        /// UpdateButtons is about to inspect.
        /// </summary>
        private void ctlArtRequest_RowEnter(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            requestBiSource.Position = e.RowIndex;
            UpdateButtons();
        }

        /// <summary>
        /// Finds the request by reference and makes it current. If it is not in the list, the
        /// position stays unchanged.
        /// </summary>
        private void SelectRequest(ArtRequest request)
        {
            for (int index = 0; index < requestBiSource.List.Count; index++)
            {
                ArtRequest currentRequest = (ArtRequest)requestBiSource.List[index];
                if (currentRequest == request)
                {
                    requestBiSource.Position = index;
                    return;
                }
            }
        }

        /// <summary>
        /// A new request is shown only when the filter is not the sent-only view (index 1). With
        /// the all or to-send filter it belongs in the list.
        /// </summary>
        private void btnNewRequest_Click(object sender, EventArgs e)
        {
            try
            {
                // Создадим форму
                ArtRequestForm form = new ArtRequestForm();
                // Запустим диалог
                if (form.CreateRequest() != System.Windows.Forms.DialogResult.OK)
                    return;
                // Сохраним
                ArtRequest request = form.ArtRequest;
                // Saved before it is added to the list, so a failed save leaves the grid
                // untouched.
                request.Save();
                // Добавим в список
                if (ctlRequestFilter.SelectedIndex != 1) // Только не от правленные
                {
                    // Appended at the end and not re-sorted until the next reload.
                    this.requestBiList.Add(request);
                    // Выделим
                    SelectRequest(request);
                }
                // Обновим кнопки
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void btnEditRequest_Click(object sender, EventArgs e)
        {
            OnEditRequest();
        }

        /// <summary>
        /// Repeats the unsent check but not the permission check. The delete happens only after the
        /// user confirms.
        /// </summary>
        private void btnDelRequest_Click(object sender, EventArgs e)
        {
            try
            {
                // Выделенная заявка
                ArtRequest currentRequest = (ArtRequest)requestBiSource.Current;
                if (currentRequest == null || currentRequest.IsSent)
                    return;

                // Запрос на удаление
                string confirmMessage = string.Format(CultureStrings.ArtRequestDelConfirm, currentRequest.ArtAnyName);
                // Any answer other than Yes cancels the delete.
                if (MPMessage.YesNoWarning(confirmMessage) != System.Windows.Forms.DialogResult.Yes)
                    return;
                // Удалим из БД
                currentRequest.Delete();
                // Удалим из списка
                this.requestBiList.Remove(currentRequest);
                // Removal happens after the database delete, so a failed Delete leaves the row in
                // place. The refresh makes the grid and Current reflect the removed row before the
                // buttons are recomputed.
                this.requestBiSource.CurrencyManager.Refresh();

                // Обновим кнопки
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// After SaveAndSend the request counts as sent but stays in the list, even under the
        /// to-send filter, until the next reload. Repainting the grid lets CellFormatting show its
        /// send time, and UpdateButtons then disables edit, delete and send for it.
        /// </summary>
        private void btnSendRequest_Click(object sender, EventArgs e)
        {
            try
            {
                // Выделенная заявка
                ArtRequest currentRequest = (ArtRequest)requestBiSource.Current;
                if (currentRequest == null || currentRequest.IsSent)
                    return;

                // Запрос на отправку
                string confirmMessage = string.Format(CultureStrings.ArtRequestSendConfirm, currentRequest.ArtAnyName);
                if (MPMessage.YesNoWarning(confirmMessage) != System.Windows.Forms.DialogResult.Yes)
                    return;
                currentRequest.SaveAndSend();
                // Обновим список
                ctlArtRequest.Refresh();
                // Обновим кнопки
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Manual reload, guarded the same way as the other handlers.
        /// </summary>
        private void btnReloadRegistry_Click(object sender, EventArgs e)
        {
            try
            {
                ReloadRegistry();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// The bounds check skips header cells (index -1) and rows past the list. For the sent-date
        /// column, the cell shows SendTime once the request is sent; otherwise the bound SendDate
        /// value is left as it is.
        /// </summary>
        private void ctlArtRequest_CellFormatting(object sender,
            System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || e.RowIndex >= requestBiSource.List.Count)
                return;

            if (this.colRequestSentDate.Index == e.ColumnIndex) // Дата передачи
            {
                ArtRequest currentRequest = (ArtRequest)requestBiSource.List[e.RowIndex];
                if (currentRequest.IsSent && currentRequest.SendTime != null)
                    e.Value = currentRequest.SendTime.Value;
            }
        }

        private void ctlArtRequest_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnEditRequest();
        }

        /// <summary>
        /// The handler is attached here, after Execute has already set the initial filter. That way
        /// changing the index in Execute causes no extra reload.
        /// </summary>
        private void ArtRequestRegistryForm_Load(object sender, EventArgs e)
        {
            this.ctlRequestFilter.SelectedIndexChanged +=
                new EventHandler(ctlRequestFilter_SelectedIndexChanged);
        }

        /// <summary>
        /// Every user change of the filter runs a full reload.
        /// </summary>
        private void ctlRequestFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ReloadRegistry();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// F5 reloads from anywhere on the form. This works because KeyPreview lets the form see
        /// keys before the grid does.
        /// </summary>
        private void ArtRequestRegistryForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == System.Windows.Forms.Keys.F5)
                    ReloadRegistry();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Same action as a view from the toolbar; double-click in the grid edits instead.
        /// </summary>
        private void btnViewRequest_Click(object sender, EventArgs e)
        {
            OnViewRequest();
        }

        #endregion
    }
}
