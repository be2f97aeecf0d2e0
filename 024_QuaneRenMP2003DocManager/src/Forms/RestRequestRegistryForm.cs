/*
 * Shows a registry of stock-balance export requests in a grid and lets the user create, view,
 * edit, delete and send them. All data goes through requestBiList, which requestBiSource feeds to
 * the grid; every action reads the selected request from requestBiSource.Current. The filter combo
 * picks which loader fills the list, and UpdateButtons then enables the toolbar from the selected
 * request's sent state and the session's permissions. Execute must run first: it sets the filter
 * and loads the list before Show raises Load, and Load only then hooks filter changes, so the
 * first load happens once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using UserPermission = QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.DocManager.Forms
{
    internal partial class RestRequestRegistryForm : Form
    {
        /// <summary>
        /// Backing list for the grid. It holds only top-level requests and is changed in place so
        /// the binding source and grid follow it.
        /// </summary>
        private SortableBindingList<RestRequest> requestBiList = new SortableBindingList<RestRequest>();

        public RestRequestRegistryForm()
        {
            InitializeComponent();
            // Binding after InitializeComponent, because the grid's DataSource is set to
            // requestBiSource inside it.
            requestBiSource.DataSource = requestBiList;
        }

        public void Execute()
        {
            // Index 2 is the third filter item, the not-yet-sent requests. The change handler is
            // not attached yet, so this does not reload by itself.
            ctlRequestFilter.SelectedIndex = 2;
            ReloadRegistry();
            Show();
        }

        /// <summary>
        /// Maps filter index 0 to all requests and 1 to sent ones. Any other index, including -1
        /// with nothing selected, falls through to the to-send loader.
        /// </summary>
        private void LoadRequests()
        {
            requestBiList.Clear();

            RestRequest[] requestList;
            if (ctlRequestFilter.SelectedIndex == 0)
                requestList = RestRequest.LoadAll(Program.UserSession);
            else if (ctlRequestFilter.SelectedIndex == 1)
                requestList = RestRequest.LoadSent(Program.UserSession);
            else
                requestList = RestRequest.LoadToSend(Program.UserSession);

            // Requests with a ParentRequest are skipped, so only root requests appear as rows.
            foreach (RestRequest request in requestList)
                if (request.ParentRequest == null)
                    requestBiList.Add(request);

            // Reapplies the grid's current sort to the freshly filled list.
            FormHelper.UpdateGridSorting(ctlRestRequest);

            UpdateButtons();
        }

        /// <summary>
        /// New depends only on permission. View needs only a selection. Edit, Delete and Send each
        /// need an unsent request plus their own permission; Send is gated by the Print permission.
        /// </summary>
        private void UpdateButtons()
        {
            RestRequest request = (RestRequest)requestBiSource.Current;
            btnNewRequest.Enabled = Program.UserSession.CheckPermission(
                RestRequest.PermissionId, UserPermission.Permission.New);
            btnViewRequest.Enabled = request != null;
            btnEditRequest.Enabled = request != null && !request.IsSent &&
                Program.UserSession.CheckPermission(RestRequest.PermissionId,
                UserPermission.Permission.Edit);
            btnDelRequest.Enabled = request != null && !request.IsSent &&
                Program.UserSession.CheckPermission(RestRequest.PermissionId,
                UserPermission.Permission.Delete);
            btnSendRequest.Enabled = request != null && !request.IsSent &&
                Program.UserSession.CheckPermission(RestRequest.PermissionId,
                UserPermission.Permission.Print);
        }

        /// <summary>
        /// Clears and refills the list for the current filter, then refreshes the buttons. Shared
        /// by the reload button, F5 and filter changes.
        /// </summary>
        private void ReloadRegistry()
        {
            requestBiList.Clear();

            LoadRequests();

            UpdateButtons();
        }

        /// <summary>
        /// Linear search comparing items with ==. If the request is not in the list, the position
        /// is left unchanged.
        /// </summary>
        private void SelectRequest(RestRequest request)
        {
            for (int i = 0; i < requestBiSource.List.Count; ++i)
            {
                RestRequest item = (RestRequest)requestBiSource.List[i];
                if (item == request)
                {
                    requestBiSource.Position = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Edits the selected request in place and saves it only when the dialog returns OK. The
        /// row is not reloaded or re-filtered afterwards, so it stays where it is until the next
        /// reload.
        /// </summary>
        private void OnEditRequest()
        {
            try
            {
                RestRequest request = (RestRequest)requestBiSource.Current;
                if (request == null)
                    return;

                RestRequestForm form = new RestRequestForm();
                if (form.EditRequest(request) != DialogResult.OK)
                    return;

                // Saving can raise PermissionException, which is shown as a warning rather than as
                // an unknown error.
                request.Save();

                UpdateButtons();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        /// <summary>
        /// Opens the selected request read-only. Nothing is saved, so the list and buttons stay as
        /// they are.
        /// </summary>
        private void OnViewRequest()
        {
            try
            {
                RestRequest request = (RestRequest)requestBiSource.Current;
                if (request == null)
                    return;

                RestRequestForm form = new RestRequestForm();
                form.ViewRequest(request);
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        /// <summary>
        /// Saves a request built in the dialog and, unless the filter shows only sent requests,
        /// appends and selects it. A new request is unsent, so it belongs under both "all" (0) and
        /// "to send" (2).
        /// </summary>
        private void btnNewRequest_Click(object sender, EventArgs e)
        {
            try
            {
                RestRequestForm form = new RestRequestForm();
                if (form.CreateRequest() != DialogResult.OK)
                    return;

                RestRequest request = form.RestRequest;
                // The save comes first, so if it throws the list gets no unsaved row.
                request.Save();

                if (ctlRequestFilter.SelectedIndex != 1)
                {
                    requestBiList.Add(request);
                    SelectRequest(request);
                }

                UpdateButtons();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        private void btnEditRequest_Click(object sender, EventArgs e)
        {
            OnEditRequest();
        }

        /// <summary>
        /// The IsSent check repeats the button's enabling rule, so a sent request is never deleted
        /// even if the handler runs with stale button states.
        /// </summary>
        private void btnDelRequest_Click(object sender, EventArgs e)
        {
            try
            {
                RestRequest request = (RestRequest)requestBiSource.Current;
                if ((request == null) || request.IsSent)
                    return;

                if (MPMessage.YesNoWarning(CultureStrings.SelectedRequestDelConfirm) !=
                    DialogResult.Yes)
                    return;

                // The store is updated before the list, so a failed Delete leaves the row visible.
                request.Delete();
                requestBiList.Remove(request);
                // Makes the currency manager re-read the shortened list so Current and the grid
                // selection point at an existing row.
                requestBiSource.CurrencyManager.Refresh();

                UpdateButtons();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        /// <summary>
        /// Saves and sends the selected unsent request after confirmation. The row is not removed
        /// even under the "to send" filter; only a reload drops it.
        /// </summary>
        private void btnSendRequest_Click(object sender, EventArgs e)
        {
            try
            {
                RestRequest request = (RestRequest)requestBiSource.Current;
                if ((request == null) || request.IsSent)
                    return;

                if (MPMessage.YesNoWarning(CultureStrings.SelectedRequestSendConfirm) !=
                    DialogResult.Yes)
                    return;

                request.SaveAndSend();
                
                // Repaints so CellFormatting shows the new send time for this row.
                ctlRestRequest.Refresh();
                UpdateButtons();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        private void btnReloadRegistry_Click(object sender, EventArgs e)
        {
            try
            {
                ReloadRegistry();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        private void ctlRequestFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ReloadRegistry();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        /// <summary>
        /// The form has KeyPreview enabled, so F5 reloads the list even while the grid has focus.
        /// </summary>
        private void RestRequestRegistryForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.F5)
                    ReloadRegistry();
            }
            catch (PermissionException err)
            {
                Log.Write(err, this);
                MPMessage.ShowWarning(err.Message);
            }
            catch (Exception err)
            {
                Log.Write(err, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, err);
            }
        }

        /// <summary>
        /// Attaching here, not in the designer, keeps Execute's initial SelectedIndex assignment
        /// from firing a second reload.
        /// </summary>
        private void RestRequestRegistryForm_Load(object sender, EventArgs e)
        {
            ctlRequestFilter.SelectedIndexChanged +=
                ctlRequestFilter_SelectedIndexChanged;
        }

        private void ctlRestRequest_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Skips header cells and rows beyond the list, which can occur while the list is being
            // cleared or refilled.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= requestBiSource.List.Count)
                return;

            // For sent requests with a SendTime, that value replaces the bound SendDate; otherwise
            // the bound value is shown.
            if (colRequestSentDate.Index == e.ColumnIndex)
            {
                RestRequest request = (RestRequest)requestBiSource.List[e.RowIndex];
                if (request.IsSent)
                    if (request.SendTime != null)
                        { e.Value = request.SendTime.Value; }
            }

            // The item-name and rest-date columns have no DataPropertyName, so their values are
            // filled in here for each cell.
            if (e.ColumnIndex == colItemName.Index) 
            {
                RestRequest request = (RestRequest)requestBiSource.List[e.RowIndex];
                e.Value = GetItemIdTypeName(request); 
            }

            if (e.ColumnIndex == colRestDate.Index)
            {
                RestRequest request = (RestRequest)requestBiSource.List[e.RowIndex];
                e.Value = request.RestDate;
            }

    }

        /// <summary>
        /// Builds the type label for a request's item. Without an ItemID only AllGrp gets a label
        /// and the rest give an empty string. For an Art with ID 5 found in the store, the result
        /// is its ArtAnyName, a space, then the Art type label. If the lookup returns null, only
        /// the type label is returned.
        /// </summary>
        private static string GetItemIdTypeName(RestRequest request)
        {
            if (!request.ItemID.HasValue && request.ItemType != RestRequest.ItemIdType.AllGrp) 
                return string.Empty;


            switch (request.ItemType)
            {
                case RestRequest.ItemIdType.AllGrp:
                    return CultureStrings.ItemIdTypeAllGrp;

                        case RestRequest.ItemIdType.Art:
                    Art art = Art.FindByID(request.ItemID.Value, Program.UserSession);
                    if (art == null) return CultureStrings.ItemIdTypeArt;
                    else
                    return string.Format("{0} {1}", art.ArtAnyName, CultureStrings.ItemIdTypeArt); 

                        case RestRequest.ItemIdType.ArtGrp:
                    Grp grp = Grp.Find(request.ItemID.Value, Program.UserSession);
                    if (grp == null) return CultureStrings.ItemIdTypeArtGrp;
                    else
                    return string.Format("{0} {1}", grp.GrpName, CultureStrings.ItemIdTypeArtGrp);

                        default: return "unknown";
                }

        }

        /// <summary>
        /// Moves the binding position to the entered row before UpdateButtons reads Current, so the
        /// buttons match the row being entered.
        /// </summary>
        private void ctlRestRequest_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            requestBiSource.Position = e.RowIndex;

            UpdateButtons();
        }

        /// <summary>
        /// Uses the Edit button's enabled state as the gate, so a double-click obeys the same
        /// selection, sent-state and permission rules.
        /// </summary>
        private void ctlRestRequest_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!btnEditRequest.Enabled)
                return;
            OnEditRequest();
        }

        private void btnViewRequest_Click(object sender, EventArgs e)
        {
            OnViewRequest();
        }
    }
}
