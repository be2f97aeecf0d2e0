/*
 * Lists company requests chosen by the filter combo box, shows the current one's details in the
 * side panel, and lets the user create, edit, delete or send a request. The grid is bound through
 * requestBiSource to requestBiList, and every action reads the selected request from
 * requestBiSource.Current. After any change, UpdateGUI refreshes the detail labels and
 * UpdateButtons re-enables the toolbar from the request's sent state and the session's
 * permissions. Handlers log each exception, show a PermissionException as a warning and anything
 * else as an unknown error.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using UserPermission = QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.DocManager.Forms
{
	public partial class CompanyRequestRegistryForm : Form
	{
		/// <summary>
		/// Source of every grid row; the constructor attaches it to requestBiSource, so adding or
		/// removing items here changes the grid.
		/// </summary>
		SortableBindingList<CompanyRequest> requestBiList = new SortableBindingList<CompanyRequest>();

		public CompanyRequestRegistryForm()
		{
			InitializeComponent();
			requestBiSource.DataSource = requestBiList;
		}

		/// <summary>
		/// The index is set before Show, so Load has not yet attached the SelectedIndexChanged
		/// handler and the registry is loaded once, by the explicit ReloadRegistry call. Index 2 is
		/// the third filter entry. Unlike the event handlers, this method does not catch errors, so
		/// they reach the caller.
		/// </summary>
		public void Execute()
		{
			ctlRequestFilter.SelectedIndex = 2;
			ReloadRegistry();
			Show();
		}

		/// <summary>
		/// Filter index 0 loads all requests and 1 loads sent ones. Any other index, including -1
		/// with nothing selected, loads the ones still to send. Grid sorting is reapplied after the
		/// list is refilled.
		/// </summary>
		void LoadRequests()
		{
			requestBiList.Clear();
			CompanyRequest[] requests;
			if (ctlRequestFilter.SelectedIndex == 0)
			{
				requests = CompanyRequest.LoadAll(Program.UserSession);
			}
			else if (ctlRequestFilter.SelectedIndex == 1)
			{
				requests = CompanyRequest.LoadSent(Program.UserSession);
			}
			else
			{
				requests = CompanyRequest.LoadToSend(Program.UserSession);
			}
			foreach (CompanyRequest request in requests)
			{
				requestBiList.Add(request);
			}
			FormHelper.UpdateGridSorting(ctlCompanyRequest);
			UpdateButtons();
		}

		/// <summary>
		/// Create depends only on permission. Edit, delete and send also need a current request
		/// that is not yet sent, so a sent request disables all three whatever the permissions.
		/// </summary>
		void UpdateButtons()
		{
			CompanyRequest request = (CompanyRequest) requestBiSource.Current;
			btnNewRequest.Enabled = Program.UserSession.CheckPermission(UserPermission.PermissionObject.CompanyRequest, UserPermission.Permission.Create);
			btnEditRequest.Enabled = request != null && !request.IsSent && Program.UserSession.CheckPermission(UserPermission.PermissionObject.CompanyRequest, UserPermission.Permission.Edit);
			btnDelRequest.Enabled = request != null && !request.IsSent && Program.UserSession.CheckPermission(UserPermission.PermissionObject.CompanyRequest, UserPermission.Permission.Del);
			btnSendRequest.Enabled = request != null && !request.IsSent && Program.UserSession.CheckPermission(UserPermission.PermissionObject.CompanyRequest, UserPermission.Permission.Send);
		}

		void UpdateGUI()
		{
			// Clearing first means that with no current request the panel stays blank instead of
			// showing the previous request.
			ClearCompanyInfo();

			if (requestBiSource.Current == null)
				return;
			
			CompanyRequest request = (CompanyRequest)requestBiSource.Current;

			lblSName.Text = request.CompanySName;
			lblName.Text = request.CompanyName;
			lblTaxIdentNum.Text = request.TaxIdentNum;
			lblCertificateNum.Text = request.CertificateNum;
			lblRegistryNum.Text = request.RegistryNum;
			lblJuridicalAddress.Text = request.JuridicalAddress;
			lblMailAddress.Text = request.MailAddress;
			lblPhones.Text = request.Phones;
			lblPayVAT.Text = request.PayVAT ? CultureStrings.Yes : CultureStrings.No;
		}

		void ClearCompanyInfo()
		{
			lblSName.Text = "";
			lblName.Text = "";
			lblTaxIdentNum.Text = "";
			lblCertificateNum.Text = "";
			lblRegistryNum.Text = "";
			lblJuridicalAddress.Text = "";
			lblMailAddress.Text = "";
			lblPhones.Text = "";
			lblPayVAT.Text = "";
		}

		private void ctlCompanyRequest_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Position is set from the entered row so that Current matches it before UpdateGUI and
			// UpdateButtons read it.
			requestBiSource.Position = e.RowIndex;
			UpdateGUI();
			UpdateButtons();
		}

		private void ReloadRegistry()
		{
			requestBiList.Clear();
			// LoadRequests also clears the list and updates the buttons. The panel still has to be
			// refreshed here for the new current item.
			LoadRequests();
			UpdateGUI();
			UpdateButtons();
		}

		/// <summary>
		/// Matches by reference, so only the same instance is selected; if it is not in the list,
		/// the position is left unchanged.
		/// </summary>
		private void SelectRequest(CompanyRequest request)
		{
			for (Int32 i = 0; i < requestBiSource.List.Count; ++i)
			{
				CompanyRequest cur = (CompanyRequest)requestBiSource.List[i];
				if (cur == request)
				{
					requestBiSource.Position = i;
					return;
				}
			}
		}

		private void OnEditRequest()
		{
			try
			{
				CompanyRequest request = (CompanyRequest)requestBiSource.Current;
				// Re-checks the state because this method is also reached from a double-click.
				if (request == null || request.IsSent)
				{
					return;
				}
				CompanyRequestForm frm = new CompanyRequestForm();
				if (frm.EditRequest(request) != DialogResult.OK)
				{
					return;
				}
				request.Save();
				UpdateGUI();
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

		private void btnNewRequest_Click(object sender, EventArgs e)
		{
			try
			{
				CompanyRequestForm frm = new CompanyRequestForm();
				if (frm.CreateRequest() != DialogResult.OK)
				{
					return;
				}
				CompanyRequest request = frm.CompanyRequest;
				request.Save();
				// A new request is saved but only added to the grid when the filter is not index
				// 1, the sent-only view.
				if (ctlRequestFilter.SelectedIndex != 1)
				{
					requestBiList.Add(request);
					SelectRequest(request);
				}
				UpdateGUI();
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

		private void btnDelRequest_Click(object sender, EventArgs e)
		{
			try
			{
				CompanyRequest request = (CompanyRequest)requestBiSource.Current;
				if (request == null || request.IsSent)
				{
					return;
				}
				String warn = String.Format(CultureStrings.CompanyRequestDelConfirm, request.CompanyAnyName);
				if (MPMessage.YesNoWarning(warn) != DialogResult.Yes)
				{
					return;
				}
				// The request is deleted in storage before it leaves the list, and the currency
				// manager is refreshed so Current points at a remaining row before the panel reads
				// it.
				request.Delete();
				requestBiList.Remove(request);
				requestBiSource.CurrencyManager.Refresh();
				UpdateGUI();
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

		private void btnSendRequest_Click(object sender, EventArgs e)
		{
			try
			{
				CompanyRequest request = (CompanyRequest)requestBiSource.Current;
				if (request == null || request.IsSent)
				{
					return;
				}
				String warn = String.Format(CultureStrings.CompanyRequestSendConfirm, request.CompanyAnyName);
				if (MPMessage.YesNoWarning(warn) != DialogResult.Yes)
				{
					return;
				}
				// The request stays in the current list until the next reload. The grid is
				// repainted so CellFormatting can show the send time, and the buttons are
				// re-evaluated from the request's new state.
				request.SaveAndSend();
				ctlCompanyRequest.Refresh();
				UpdateGUI();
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

		private void ctlCompanyRequest_DoubleClick(object sender, EventArgs e)
		{
			// The edit button's enabled state serves as the combined permission and not-sent
			// check.
			if (!btnEditRequest.Enabled)
				return;
			OnEditRequest();
		}

		private void ctlCompanyRequest_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Skips header cells, where an index is -1, and any row index past the end of the
			// list.
			if (e.ColumnIndex < 0 || e.RowIndex < 0 || e.RowIndex >= requestBiSource.List.Count)
				return;

			if (colRequestSentDate.Index == e.ColumnIndex)
			{
				CompanyRequest request = (CompanyRequest)requestBiSource.List[e.RowIndex];
				// For the send-date column, the bound value is replaced by SendTime only when the
				// request is sent and has a time; otherwise the bound value is shown unchanged.
				if (request.IsSent && request.SendTime != null)
				{
					e.Value = request.SendTime.Value;
				}
			}
		}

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

		private void CompanyRequestRegistryForm_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// The form has KeyPreview set, so F5 is seen here even while the grid has focus.
				if (e.KeyCode == Keys.F5)
				{
					ReloadRegistry();
				}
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

		private void CompanyRequestRegistryForm_Load(object sender, EventArgs e)
		{
			// Attaching here, after Execute has set the initial filter, keeps that first
			// assignment from causing a second reload.
			ctlRequestFilter.SelectedIndexChanged += new EventHandler(ctlRequestFilter_SelectedIndexChanged);
		}

		private void CompanyRequestRegistryForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			ctlRequestFilter.SelectedIndexChanged -= new EventHandler(ctlRequestFilter_SelectedIndexChanged);
		}

	}
}
