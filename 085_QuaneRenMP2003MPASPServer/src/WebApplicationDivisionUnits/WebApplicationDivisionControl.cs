/*
 * User control that lists a server's web application aliases obtained from the division and offers
 * add, edit and delete. LoadAppList and ResetStat may be called from any thread and switch to the
 * UI thread. They set isConnected, which gates all the buttons. Each list item keeps its Alias in
 * Tag, and SelectedAlias reads it back for the edit and delete actions, which reload the list when
 * the division reports a change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;

namespace QuaneRen.MP2003.MPASPServer.WebApplicationDivisionUnits
{
	/// <summary>
	/// Список веб-приложений (алиасов) сервера с кнопками добавления, изменения и удаления.
	/// </summary>
	internal class WebApplicationDivisionControl : UserControl
	{
		private WebApplicationDivision division;
		private ListView appListView;
		private ColumnHeader nameColumn;
		private ColumnHeader pathColumn;
		private ColumnHeader startupFileColumn;
		private ColumnHeader enabledColumn;
		private ColumnHeader descriptionColumn;
		private FlowLayoutPanel buttonsPanel;
		private Button addButton;
		private Button editButton;
		private Button deleteButton;
		/// <summary>
		/// This stays false until the first LoadAppList, so the constructor's UpdateButtons call
		/// leaves every button disabled.
		/// </summary>
		private bool isConnected = false;

		/// <summary>
		/// Создается конструктором дивизиона, до того как дивизион получит контроллер сервера.
		/// </summary>
		public WebApplicationDivisionControl(WebApplicationDivision division)
		{
			if (division == null)
			{
				throw new ArgumentNullException("division");
			}
			this.division = division;
			InitializeComponent();
			UpdateButtons();
		}

		/// <summary>
		/// Загружает список веб-приложений с сервера
		/// </summary>
		public void LoadAppList()
		{
			if (InvokeRequired)
			{
				// Invoke blocks until the UI thread has run the method, and then this call
				// returns.
				Invoke(new MethodInvoker(LoadAppList));
				return;
			}

			isConnected = true;
			// The selection is captured before the items are cleared and restored afterwards by
			// matching ID, because the reload creates new ListViewItem objects.
			Alias selected = SelectedAlias;
			List<Alias> aliases = division.LoadWebApplications();

			appListView.BeginUpdate();
			appListView.Items.Clear();
			foreach (Alias alias in aliases)
			{
				ListViewItem item = new ListViewItem(new string[] {
					alias.Name, alias.Path, alias.StartupFile, alias.Enabled ? "Да" : "Нет", alias.Description });
				item.Tag = alias;
				appListView.Items.Add(item);
				if (selected != null && selected.ID == alias.ID)
				{
					item.Selected = true;
				}
			}
			appListView.EndUpdate();
			UpdateButtons();
		}

		/// <summary>
		/// Очищает список при отключении от сервера
		/// </summary>
		public void ResetStat()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(ResetStat));
				return;
			}

			isConnected = false;
			appListView.Items.Clear();
			UpdateButtons();
		}

		/// <summary>
		/// Выбранное приложение
		/// </summary>
		private Alias SelectedAlias
		{
			get
			{
				if (appListView.SelectedItems.Count == 0)
				{
					return null;
				}
				// MultiSelect is off, so the first selected item is the only one.
				return (Alias)appListView.SelectedItems[0].Tag;
			}
		}

		private void UpdateButtons()
		{
			addButton.Enabled = isConnected;
			// Edit and delete also need a selected alias, while add needs only a connection.
			editButton.Enabled = isConnected && SelectedAlias != null;
			deleteButton.Enabled = isConnected && SelectedAlias != null;
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			// The list is reloaded only when the division call returns true.
			if (division.AddApplication())
			{
				LoadAppList();
			}
		}

		private void editButton_Click(object sender, EventArgs e)
		{
			Alias alias = SelectedAlias;
			if (alias != null && division.EditApplication(alias))
			{
				LoadAppList();
			}
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			Alias alias = SelectedAlias;
			if (alias != null && division.DeleteApplication(alias))
			{
				LoadAppList();
			}
		}

		private void appListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void appListView_DoubleClick(object sender, EventArgs e)
		{
			// A double-click edits only when the edit button is enabled, so it is ignored while
			// disconnected or when nothing is selected.
			if (editButton.Enabled)
			{
				editButton_Click(sender, e);
			}
		}

		private void InitializeComponent()
		{
			this.appListView = new ListView();
			this.nameColumn = new ColumnHeader();
			this.pathColumn = new ColumnHeader();
			this.startupFileColumn = new ColumnHeader();
			this.enabledColumn = new ColumnHeader();
			this.descriptionColumn = new ColumnHeader();
			this.buttonsPanel = new FlowLayoutPanel();
			this.addButton = new Button();
			this.editButton = new Button();
			this.deleteButton = new Button();
			this.SuspendLayout();

			this.nameColumn.Text = "Имя";
			this.nameColumn.Width = 120;
			this.pathColumn.Text = "Каталог";
			this.pathColumn.Width = 220;
			this.startupFileColumn.Text = "Стартовая страница";
			this.startupFileColumn.Width = 130;
			this.enabledColumn.Text = "Включено";
			this.enabledColumn.Width = 70;
			this.descriptionColumn.Text = "Описание";
			this.descriptionColumn.Width = 200;

			this.appListView.Name = "appListView";
			this.appListView.Columns.AddRange(new ColumnHeader[] {
				this.nameColumn, this.pathColumn, this.startupFileColumn, this.enabledColumn, this.descriptionColumn });
			this.appListView.Dock = DockStyle.Fill;
			this.appListView.FullRowSelect = true;
			this.appListView.HideSelection = false;
			this.appListView.MultiSelect = false;
			this.appListView.View = View.Details;
			this.appListView.SelectedIndexChanged += new EventHandler(this.appListView_SelectedIndexChanged);
			this.appListView.DoubleClick += new EventHandler(this.appListView_DoubleClick);

			this.addButton.Name = "addButton";
			this.addButton.Text = "Добавить...";
			this.addButton.AutoSize = true;
			this.addButton.Click += new EventHandler(this.addButton_Click);
			this.editButton.Name = "editButton";
			this.editButton.Text = "Изменить...";
			this.editButton.AutoSize = true;
			this.editButton.Click += new EventHandler(this.editButton_Click);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Text = "Удалить";
			this.deleteButton.AutoSize = true;
			this.deleteButton.Click += new EventHandler(this.deleteButton_Click);

			this.buttonsPanel.Dock = DockStyle.Bottom;
			this.buttonsPanel.AutoSize = true;
			this.buttonsPanel.Controls.AddRange(new Control[] { this.addButton, this.editButton, this.deleteButton });

			this.Controls.Add(this.appListView);
			this.Controls.Add(this.buttonsPanel);
			this.Dock = DockStyle.Fill;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
