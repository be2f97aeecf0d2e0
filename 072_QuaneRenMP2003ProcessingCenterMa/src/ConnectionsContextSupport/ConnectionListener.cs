/*
 * Reacts to the steps of one connection attempt run by a ConnectionDriver. ConnectionLaunched
 * builds the name, server and port text and asks the base viewer to show the progress window.
 * Every later event hides that window before any message or question is shown. When the user
 * closes the window, the driver's cancel flag is set, and a user abort then ends without an error
 * message. Messages are owned by the main form controller's top control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ConnectionsContextSupport
{
	/// <summary>
	/// Shows the course of one connection: a progress window while connecting (closing it
	/// cancels the connection), the failure message, and on success saves the connection as the
	/// last one and opens the first plug-in division.
	/// </summary>
	internal class ConnectionListener : ProgressViewerBase, IConnectionProcessListener
	{
		/// <summary>
		/// The progress window appears only if connecting takes longer than this (ms)
		/// </summary>
		private const int progressDelay = 500;

		private ConnectionDriver connectionDriver;
		private bool askDifferentSystemTypeQuestion;
		/// <summary>
		/// Stays empty until ConnectionLaunched fills it; both the progress label and the failure
		/// message use it.
		/// </summary>
		private string connectionText = String.Empty;

		public ConnectionListener(ConnectionDriver connectionDriver, bool askDifferentSystemTypeQuestion)
			: base(true, progressDelay)
		{
			if (connectionDriver == null)
				throw new ArgumentNullException("connectionDriver");

			this.connectionDriver = connectionDriver;
			this.askDifferentSystemTypeQuestion = askDifferentSystemTypeQuestion;
		}

		private IWin32Window Owner
		{
			get { return ServicesHelper.MainFormController.TopControl; }
		}

		#region IConnectionProcessListener members

		public void ConnectionLaunched(ConnectionInformation connectionInformation)
		{
			// For a connection named Office on server srv with port 4000, the text is "Office
			// srv:4000".
			connectionText = connectionInformation.ConnectionName + " " +
				connectionInformation.ServerName + ":" + connectionInformation.Port.ToString();
			ShowViewer();
		}

		public void ConnectionFinished(bool result, ConnectionContext connectionContext, bool isUserAbort)
		{
			HideViewer();

			if (result && connectionContext != null)
			{
				ServicesHelper.SettingsController.SaveLastConnection(connectionContext.ConnectionInformation);
				// The first plug-in division opens only when a division controller exists and the
				// main form has more than one tab. TopControl is cast to MainForm here, so it must
				// be that form.
				if (ServicesHelper.MainFormController.DivisionController != null &&
					((MainFormSupport.MainForm)ServicesHelper.MainFormController.TopControl).TabControl.TabCount > 1)
				{
					ServicesHelper.MainFormController.ShowFirstPluginDivision();
				}
			}
			else if (!isUserAbort)
			{
				MPMessage.ShowError(Owner,
					String.Format(CultureStrings.UnableToConnectToRemoteService, connectionText));
			}
		}

		public bool NeedToProceedDifferentReceivedSystemType(SystemType expectedSystemType, SystemType receivedSystemType)
		{
			// When the question is switched off, a different system type is accepted without
			// asking.
			if (!askDifferentSystemTypeQuestion)
				return true;

			HideViewer();
			return MPMessage.YesNoQuestion(Owner, String.Format(CultureStrings.ConnectionSystemTypeQuestion,
				SystemTypeHelper.GetTypeName(receivedSystemType))) == DialogResult.Yes;
		}

		public void UnableToGetPluginInstance(SystemType expectedPluginSystemType)
		{
			HideViewer();
			MPMessage.ShowError(Owner, String.Format(CultureStrings.PluginAbsence,
				SystemTypeHelper.GetTypeName(expectedPluginSystemType)));
		}

		public void ProceedUnexpectedException(Exception exception)
		{
			HideViewer();
			MPMessage.ShowErrorEx(Owner, CultureStrings.UnexpectedConnectionException, exception);
		}

		public void HideView()
		{
			HideViewer();
		}

		#endregion

		#region ProgressViewerBase members

		protected override Form CreateViewerForm()
		{
			Form form = new Form();
			form.Text = "Подключение";
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.ControlBox = true;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.ClientSize = new Size(320, 90);

			Label label = new Label();
			// The base must create this form only after ConnectionLaunched has set connectionText,
			// which it does before calling ShowViewer.
			label.Text = "Подключение к " + connectionText + " ...";
			label.SetBounds(12, 12, 296, 36);

			Button cancelButton = new Button();
			cancelButton.Text = "Отмена";
			// This button closes the window with DialogResult.Cancel, and so does the Escape key
			// through CancelButton.
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(233, 56, 75, 25);

			form.Controls.Add(label);
			form.Controls.Add(cancelButton);
			form.CancelButton = cancelButton;
			return form;
		}

		protected override void OnClosedByUser()
		{
			connectionDriver.CancelFlag = true;
		}

		#endregion
	}
}
