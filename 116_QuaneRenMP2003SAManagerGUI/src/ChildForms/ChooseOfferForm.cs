namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	/// <summary>
	/// Выбор предложения (окна группы товаров и товара): список действующих предложений, выбор
	/// двойным щелчком или OK.
	/// </summary>
	public class ChooseOfferForm : Form
	{
		private IChooseOfferFormDomain domain;
		private DataGridView offerGrid;

		public ChooseOfferForm(IChooseOfferFormDomain domain)
		{
			this.domain = domain;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			offerGrid = new DataGridView();
			offerGrid.Dock = DockStyle.Fill;
			offerGrid.ReadOnly = true;
			offerGrid.AllowUserToAddRows = false;
			offerGrid.AllowUserToDeleteRows = false;
			offerGrid.MultiSelect = false;
			offerGrid.RowHeadersVisible = false;
			offerGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			offerGrid.AutoGenerateColumns = false;
			offerGrid.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = UIResourceManager.GetString(851);
			nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			offerGrid.Columns.Add(nameColumn);
			offerGrid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
			{
				if (e.RowIndex >= 0)
					Accept();
			};

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 34;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			Button cancelButton = new Button();
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.Click += delegate { Accept(); };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);

			Controls.Add(offerGrid);
			Controls.Add(buttons);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(300, 320);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.Manual;
			Text = "Предложения";
		}

		/// <summary>Показывает список; по OK — выбранное предложение.</summary>
		public DialogResult ChooseOffer(out OfferInfo info)
		{
			info = null;
			domain.LoadData();
			offerGrid.Columns[0].DataPropertyName = domain.OfferNameColumnName;
			offerGrid.DataSource = domain.Source;
			DialogResult result = ShowDialog();
			if (result == DialogResult.OK)
			{
				DataRowView row = (DataRowView)offerGrid.CurrentRow.DataBoundItem;
				info = new OfferInfo();
				info.RecordWasFound = true;
				info.OfferId = Convert.ToInt32(row[domain.OfferIdColumnName]);
				info.OfferName = Convert.ToString(row[domain.OfferNameColumnName]);
			}
			return result;
		}

		private void Accept()
		{
			if (offerGrid.CurrentRow == null)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(852));
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
