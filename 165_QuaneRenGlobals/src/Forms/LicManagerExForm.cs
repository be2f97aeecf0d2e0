/*
 * A modal dialog with a status label, a two-column details list and a close button. Execute shows
 * it with ShowDialog; in OnLoad the list is cleared and the status text set before Initilized
 * fires, so subscribers see the filled window. The close button is both AcceptButton and
 * CancelButton and carries DialogResult.Cancel, so Enter, Escape and the button all close it with
 * Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Окно управления лицензиями. Показывает лицензии, установленные на этом компьютере.
	/// Хранилище лицензий этой сборкой не читается, поэтому список всегда пуст и окно
	/// сообщает, что лицензии не найдены: программы, проверяющие лицензию после закрытия
	/// окна, по-прежнему считают себя нелицензированными.
	/// </summary>
	public class LicManagerExForm : Form
	{
		private Label statusLabel;
		private ListView licensesListView;
		private ColumnHeader systemColumn;
		private ColumnHeader parametersColumn;
		private Button closeButton;

		/// <summary>
		/// Возникает, когда окно загружено и заполнено (например, чтобы закрыть заставку).
		/// </summary>
		public event EventHandler<EventArgs> Initilized;

		public LicManagerExForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.statusLabel = new Label();
			this.licensesListView = new ListView();
			this.systemColumn = new ColumnHeader();
			this.parametersColumn = new ColumnHeader();
			this.closeButton = new Button();
			this.SuspendLayout();
			//
			// statusLabel
			//
			this.statusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.statusLabel.Location = new Point(12, 9);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new Size(460, 20);
			this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// licensesListView
			//
			this.licensesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.licensesListView.Columns.AddRange(new ColumnHeader[] { this.systemColumn, this.parametersColumn });
			this.licensesListView.FullRowSelect = true;
			this.licensesListView.HideSelection = false;
			this.licensesListView.Location = new Point(12, 32);
			this.licensesListView.MultiSelect = false;
			this.licensesListView.Name = "licensesListView";
			this.licensesListView.Size = new Size(460, 220);
			this.licensesListView.TabIndex = 1;
			this.licensesListView.View = View.Details;
			//
			// systemColumn
			//
			this.systemColumn.Text = "Система";
			this.systemColumn.Width = 200;
			//
			// parametersColumn
			//
			this.parametersColumn.Text = "Параметры";
			this.parametersColumn.Width = 250;
			//
			// closeButton
			//
			this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeButton.DialogResult = DialogResult.Cancel;
			this.closeButton.Location = new Point(397, 262);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new Size(75, 23);
			this.closeButton.TabIndex = 0;
			this.closeButton.Text = "Закрыть";
			//
			// LicManagerExForm
			//
			this.AcceptButton = this.closeButton;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(484, 297);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.licensesListView);
			this.Controls.Add(this.statusLabel);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(300, 200);
			this.Name = "LicManagerExForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Управление лицензиями";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Показывает окно модально.
		/// </summary>
		public DialogResult Execute()
		{
			return ShowDialog();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			FillLicenses();

			// The delegate is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot leave a null to invoke.
			EventHandler<EventArgs> handler = Initilized;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void FillLicenses()
		{
			licensesListView.Items.Clear();
			// Лицензий, которые можно прочитать, нет.
			statusLabel.Text = "Лицензии не найдены.";
		}
	}
}
