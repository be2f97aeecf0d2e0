/*
 * Searches goods through an IArtSearchingFormDomain and shows the hits in a two-column grid bound
 * to the domain's Source. Search passes the chosen field, the text and LookForDeleted to the
 * domain and shows the count it returns. Choose reads the ARTID of the current row, raises
 * ArtWasChosen and, when CloseAfterSelect is set, ends the dialog with OK. The grid columns take
 * their names from the domain, so the constructor stores the domain before calling
 * InitializeComponent.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	/// <summary>
	/// Поиск товара по имени, коду, штрихкоду или по всему сразу. Выбор (двойной щелчок, Enter,
	/// кнопка «Выбрать») извещает ArtWasChosen; с CloseAfterSelect окно закрывается с OK.
	/// Открывают окна номенклатуры, скидок и профиля кассы (домен — через окно столика).
	/// </summary>
	public class ArtSearchingForm : Form
	{
		public delegate void ArtIdEventHandler(int artId);

		/// <summary>Выбран товар (его код записи ARTID).</summary>
		public event ArtIdEventHandler ArtWasChosen;

		private IArtSearchingFormDomain domain;
		private ComboBox fieldComboBox;
		private TextBox searchTextBox;
		private Label infoLabel;
		private DataGridView artGrid;

		public ArtSearchingForm(IArtSearchingFormDomain domain)
		{
			// This must come before InitializeComponent, which reads the domain's column names.
			this.domain = domain;
			InitializeComponent();
		}

		/// <summary>После выбора окно закрывается с DialogResult.OK.</summary>
		public bool CloseAfterSelect { get; set; }

		/// <summary>Искать среди удалённых товаров.</summary>
		public bool LookForDeleted { get; set; }

		private void InitializeComponent()
		{
			fieldComboBox = new ComboBox();
			fieldComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			for (int key = 6100; key <= 6103; key++)
				fieldComboBox.Items.Add(UIResourceManager.GetString(key));
			fieldComboBox.SelectedIndex = 0;
			fieldComboBox.Location = new Point(6, 8);
			fieldComboBox.Width = 150;
			searchTextBox = new TextBox();
			searchTextBox.Location = new Point(162, 8);
			searchTextBox.Width = 200;
			searchTextBox.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					e.SuppressKeyPress = true;
					Search();
				}
			};
			Button searchButton = new Button();
			searchButton.Text = "Найти";
			searchButton.Location = new Point(368, 7);
			searchButton.Click += delegate { Search(); };
			Button chooseButton = new Button();
			chooseButton.Text = "Выбрать";
			chooseButton.Location = new Point(449, 7);
			chooseButton.Click += delegate { Choose(); };
			infoLabel = new Label();
			infoLabel.Location = new Point(534, 11);
			infoLabel.AutoSize = true;

			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = 36;
			top.Controls.AddRange(new Control[] { fieldComboBox, searchTextBox, searchButton, chooseButton, infoLabel });

			artGrid = new DataGridView();
			artGrid.Dock = DockStyle.Fill;
			artGrid.ReadOnly = true;
			artGrid.AllowUserToAddRows = false;
			artGrid.AllowUserToDeleteRows = false;
			artGrid.MultiSelect = false;
			artGrid.RowHeadersVisible = false;
			artGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			artGrid.AutoGenerateColumns = false;
			artGrid.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			DataGridViewTextBoxColumn codeColumn = new DataGridViewTextBoxColumn();
			codeColumn.HeaderText = "Код";
			codeColumn.DataPropertyName = domain.ArtCodeColumnName;
			codeColumn.Width = 80;
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = "Наименование";
			nameColumn.DataPropertyName = domain.ArtNameColumnName;
			nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			artGrid.Columns.Add(codeColumn);
			artGrid.Columns.Add(nameColumn);
			artGrid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
			{
				if (e.RowIndex >= 0)
					Choose();
			};
			artGrid.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					e.SuppressKeyPress = true;
					Choose();
				}
			};

			Controls.Add(artGrid);
			Controls.Add(top);
			ClientSize = new Size(640, 260);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.Manual;
			Text = "Поиск товара";
		}

		private void Search()
		{
			// SelectedIndex is set to 0 at build time and the list is DropDownList, so the message
			// here only shows if the items are empty.
			if (fieldComboBox.SelectedIndex < 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(6104));
				return;
			}
			try
			{
				// The combo index is cast straight to ArtSearchField, so the order of the four
				// items must match the enum's order.
				int found = domain.Search((ArtSearchField)fieldComboBox.SelectedIndex, searchTextBox.Text, LookForDeleted);
				// The grid is rebound after every search so it shows the refilled Source.
				artGrid.DataSource = domain.Source;
				infoLabel.Text = string.Format(UIResourceManager.GetString(6105), found);
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}

		private DataRowView CurrentRow
		{
			get { return artGrid.CurrentRow == null ? null : artGrid.CurrentRow.DataBoundItem as DataRowView; }
		}

		/// <summary>Код записи (ARTID) выбранного товара; нет выбора — -1.</summary>
		public int GetCurrentArtId()
		{
			DataRowView row = CurrentRow;
			return row == null ? -1 : Convert.ToInt32(row[domain.ArtIdColumnName]);
		}

		/// <summary>Код (ARTCODE) выбранного товара; нет выбора — -1.</summary>
		public int GetCurrentArtCode()
		{
			DataRowView row = CurrentRow;
			// A DBNull code returns -1, the same value as having no row selected.
			return row == null || row[domain.ArtCodeColumnName] == DBNull.Value ? -1 : Convert.ToInt32(row[domain.ArtCodeColumnName]);
		}

		private void Choose()
		{
			int artId = GetCurrentArtId();
			// -1 means no current row, and then nothing is raised and the form stays open.
			if (artId == -1)
				return;
			ArtIdEventHandler handler = ArtWasChosen;
			if (handler != null)
				handler(artId);
			if (CloseAfterSelect)
				DialogResult = DialogResult.OK;
		}
	}
}
