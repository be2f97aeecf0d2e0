/*
 * Lists report descriptors in a grid, previews the selected FastReport in an ActiveX preview and
 * turns user actions into events for subscribers. A grid double-click and the form button both
 * raise ShowReport. The e-mail, group and block buttons first collect input in a modal dialog and
 * raise their event only when it is confirmed. Setting Report loads the file of the currently
 * selected row, so a row must be current at that moment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FastReport;
using QuaneRen.Globals;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
	public partial class ClientDistributeView : BaseView, IClientDistributeView
	{
		/// <summary>
		/// Last report assigned through Report; it is kept even when null.
		/// </summary>
		private TfrxReportClass report;

		public ClientDistributeView()
		{
			InitializeComponent();
		}

		#region Implementation of IClientDistributeView
		
		/// <summary>
		/// Write-only; the binding-source swap is wrapped in a delegate and run through
		/// DoOperationTheViewThread.
		/// </summary>
		public FastReportInfo[] Reports
		{
			set
			{
				MethodInvoker r = delegate
				{
					extReportBindingSource.DataSource = value;
				};

				DoOperationTheViewThread(r);
			}
		}

		public FastReportInfo CurrentReportInfo
		{
			// Null when the bound list is empty or unset, which makes the Report setter fail and
			// show an error.
			get { return (FastReportInfo)extReportBindingSource.Current; }
		}
		
		/// <summary>
		/// Opens the sent-mail summary with the count and the failures, using the same thread
		/// routing as Reports.
		/// </summary>
		public void ShowEMailReport(int emailSendedCount, List<SendingErrorInfo> emailErrors)
		{
			MethodInvoker r = delegate
			{
				SendedEMailReportView view = new SendedEMailReportView();
				view.Execute(emailSendedCount, emailErrors);
			};

			DoOperationTheViewThread(r);
		}

		public TfrxReportClass Report
		{
			get 
			{
				return report;
			}
			set
			{
				try
				{
					report = value;
					// Null only clears the field, and the preview keeps whatever it last showed.
					if (report == null)
						return;
					report.MainWindowHandle = Handle.ToInt32();
					axTfrxPreviewX1.Report = report;
					axTfrxPreviewX1.Init();
					// The preview stays locked while the report loads and prepares; it is unlocked
					// even if an exception occurs, which is logged and shown as a message.
					axTfrxPreviewX1.Lock();
					try
					{
						// Loads from the selected row's FullName, not from anything inside the
						// assigned report object.
						report.LoadReportFromFile(CurrentReportInfo.FullName);
						report.PrepareReport(true);
						axTfrxPreviewX1.ZoomMode = FastReport.frxZoomMode.zmPageWidth;
					}
					finally
					{
						axTfrxPreviewX1.Unlock();
					}
					// Reached only when loading succeeded; an exception skips it after Unlock.
					axTfrxPreviewX1.Update();
				}
				catch (System.Exception e)
				{
					Log.Write(e, null);
					// Errors are logged and then shown as a message instead of reaching the caller
					// of the setter.
					ShowMessage(e.Message);
				}
			}
		}

		public event EventHandler ShowReport;

		public event EventHandler<SendEMailEventArgs> SendEMail;

		public event EventHandler<BlockClientsEventArgs> BlockClients;

		public event EventHandler<SetClntGroupEventArgs> SetClntGroup;

		public event EventHandler SendPhone;		

		#endregion

		private void okButton_Click(object sender, EventArgs e)
		{
			OnShowReport();
		}

		private void dataGridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{

		}

		#region Events invokes

		/// <summary>
		/// Each On method raises its event only when a handler is attached; with none the action is
		/// dropped.
		/// </summary>
		private void OnShowReport()
		{
			if (ShowReport != null)
				ShowReport(this, EventArgs.Empty);
		}

		private void OnSendEMail(string theme, string text)
		{
			if (SendEMail != null)
				SendEMail(this, new SendEMailEventArgs(theme, text));
		}

		private void OnBlockClients(bool block)
		{
			if (BlockClients != null)
				BlockClients(this, new BlockClientsEventArgs(block));
		}

		private void OnSetClntGroup(int groupId)
		{
			if (SetClntGroup != null)
				SetClntGroup(this, new SetClntGroupEventArgs(groupId));
		}

		private void OnSendPhone()
		{
			if (SendPhone != null)
				SendPhone(this, EventArgs.Empty);
		}				

		#endregion

		private void btnSendPhone_Click(object sender, EventArgs e)
		{
			OnSendPhone();
		}

		private void btnSendEmail_Click(object sender, EventArgs e)
		{
			SendEmailView view = new SendEmailView();
			view.Owner = this;
			// A cancelled dialog raises nothing; Subject and Body become the event's theme and
			// text.
			if (view.ShowDialog() == DialogResult.OK)
				OnSendEMail(view.Subject, view.Body);
		}

		private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			OnShowReport();
		}

		private void btnSetClientGroup_Click(object sender, EventArgs e)
		{
			DomainsManager dm = DomainsManager.GetInstance();
			IChooseClntGrpFormDomain domain = dm.DiscFormDomain.IUpdateDiscFormDomain.IUpdateDiscValAndCondFormDomain.IChooseClntGrpDomain;
			ChooseClntGrpForm view = new ChooseClntGrpForm(domain);
			view.ShowInTaskbar = false;
			view.Owner = this;
			view.StartPosition = FormStartPosition.CenterParent;
			// The chooser is single-select but still returns a list, so only a result of exactly
			// one group raises SetClntGroup.
			view.MultiSelect = false;
			SortedList<int, string> groups = view.ChooseClntGrps();

			if (groups.Count == 1)
			{
				int? groupId = null;
				
				foreach (KeyValuePair<int, string> kvp in groups)
				{
					groupId = kvp.Key;
					break;
				}

				if (groupId.HasValue)
					OnSetClntGroup(groupId.Value);
			}
		}

		private void btnBlockClients_Click(object sender, EventArgs e)
		{
			BlockClientView view = new BlockClientView();
			view.Owner = this;
			// The dialog's Block choice is forwarded only when the dialog is confirmed with OK.
			if (view.ShowDialog() == DialogResult.OK)
				OnBlockClients(view.Block);
		}

	}
}
