/*
 * One grid control serves two kinds of problem documents: each constructor binds three closures to
 * its division, for the connection check, for loading and for opening one item, and defines its
 * own columns. The shared code never sees the division type; refresh calls the load closure, which
 * also writes the count label, and a double click or Enter passes the current row's bound object
 * to the show closure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.BackAccountTransProblemDocs;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ProblemRequestsDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin
{
    /// <summary>
    /// Список проблемных документов раздела: заявок на возврат средств или операций обратного перевода.
    /// Двойной щелчок (Enter) открывает подробности документа.
    /// </summary>
    internal class ProblemDivisionControl : UserControl
    {
        /// <summary>
        /// These delegates are the only link to the division, so the refresh, count and detail code
        /// below works the same for both constructors.
        /// </summary>
        private delegate IList LoadItemsDelegate();
        private delegate void ShowItemDelegate(object item);
        private delegate bool IsConnectedDelegate();

        private LoadItemsDelegate loadItems;
        private ShowItemDelegate showItem;
        private IsConnectedDelegate isConnected;
        private DataGridView itemsGridView;
        private Label countLabel;
        private Button refreshButton;

        /// <summary>
        /// Заявки на возврат средств от провайдеров.
        /// </summary>
        public ProblemDivisionControl(ProblemRequestsDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            isConnected = delegate { return division.IsConnected; };
            // Wraps each loaded request in a binding item so the columns can bind to its
            // properties; the label then shows how many were loaded.
            loadItems = delegate
            {
                List<ProblemRequestsDivisionUnits.BindingItem> items = new List<ProblemRequestsDivisionUnits.BindingItem>();
                foreach (ProblemRequest request in division.LoadProblemRequests())
                {
                    items.Add(new ProblemRequestsDivisionUnits.BindingItem(request));
                }
                countLabel.Text = items.Count.ToString();
                return items;
            };
            showItem = delegate(object item) { division.ShowRequestinfo((ProblemRequest)item); };
            InitializeComponent();
            // Automatic column generation is off, so only these columns appear, in this order,
            // each bound by property name to the row's object and sized in pixels.
            AddColumn("CreateTimeString", "Создана", 130);
            AddColumn("RequestTypeDescription", "Тип заявки", 160);
            AddColumn("ProblemTypeDescription", "Проблема", 200);
            AddColumn("Message", "Сообщение", 400);
            AddColumn("ParseTimeString", "Разобрана", 130);
            // Refresh stays disabled until the owner reports a connection.
            SetState(false);
        }

        /// <summary>
        /// Операции обратного перевода, не проведённые сервером.
        /// </summary>
        public ProblemDivisionControl(BackAccountTransDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            isConnected = delegate { return division.IsConnected; };
            loadItems = delegate
            {
                int loadedRecordsCount;
                int totalRecordCount;
                List<BackAccountTransProblemDocs.BindingItem> items = new List<BackAccountTransProblemDocs.BindingItem>();
                foreach (ProblemBackAccountTransDoc doc in division.LoadProblemRequests(out loadedRecordsCount, out totalRecordCount))
                {
                    items.Add(new BackAccountTransProblemDocs.BindingItem(doc));
                }
                // Shows loaded and total counts reported through the out parameters, for example
                // 50 of 1200 records as "50 / 1200".
                countLabel.Text = loadedRecordsCount.ToString() + " / " + totalRecordCount.ToString();
                return items;
            };
            showItem = delegate(object item) { division.ShowRequestinfo((BackAccountTransProblemDocs.BindingItem)item); };
            InitializeComponent();
            AddColumn("Id", "Документ", 120);
            AddColumn("CreationTimeString", "Время операции", 130);
            AddColumn("ClientId", "Клиент", 80);
            AddColumn("AccountActionTypeString", "Операция", 100);
            AddColumn("MoneyString", "Сумма", 90);
            AddColumn("Message", "Сообщение", 350);
            AddColumn("ParseTimeStirng", "Разобран", 130);
            SetState(false);
        }

        /// <summary>
        /// Returns silently when not connected, leaving the previous rows; otherwise replaces the
        /// data source with a freshly loaded list, which also updates the count label.
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            if (!isConnected())
            {
                return;
            }
            itemsGridView.DataSource = loadItems();
        }

        public void SetState(bool connected)
        {
            refreshButton.Enabled = connected;
        }

        private void AddColumn(string property, string header, int width)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = property;
            column.HeaderText = header;
            column.Width = width;
            column.ReadOnly = true;
            itemsGridView.Columns.Add(column);
        }

        private void ShowCurrent()
        {
            // An empty grid has no current row and an unbound row has no item, so nothing is
            // opened in either case.
            if (itemsGridView.CurrentRow != null && itemsGridView.CurrentRow.DataBoundItem != null)
            {
                showItem(itemsGridView.CurrentRow.DataBoundItem);
            }
        }

        private void itemsGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header row, so double-clicking a header does not open a
            // document.
            if (e.RowIndex >= 0)
            {
                ShowCurrent();
            }
        }

        private void itemsGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ShowCurrent();
                // Marks the key handled so the grid does not also act on Enter after the document
                // is shown.
                e.Handled = true;
            }
        }

        private void InitializeComponent()
        {
            this.itemsGridView = new DataGridView();
            this.countLabel = new Label();
            this.refreshButton = new Button();
            Panel topPanel = new Panel();
            this.SuspendLayout();

            this.itemsGridView.AutoGenerateColumns = false;
            this.itemsGridView.AllowUserToAddRows = false;
            this.itemsGridView.AllowUserToDeleteRows = false;
            this.itemsGridView.ReadOnly = true;
            this.itemsGridView.RowHeadersVisible = false;
            this.itemsGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.itemsGridView.MultiSelect = false;
            this.itemsGridView.Dock = DockStyle.Fill;
            this.itemsGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.itemsGridView_CellDoubleClick);
            this.itemsGridView.KeyDown += new KeyEventHandler(this.itemsGridView_KeyDown);

            this.refreshButton.Text = "Обновить (F5)";
            this.refreshButton.Dock = DockStyle.Left;
            this.refreshButton.Width = 110;
            this.refreshButton.Click += new EventHandler(this.RefreshEventsList);
            this.countLabel.Dock = DockStyle.Fill;
            this.countLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            topPanel.Height = 26;
            topPanel.Dock = DockStyle.Top;
            topPanel.Controls.Add(this.countLabel);
            topPanel.Controls.Add(this.refreshButton);

            this.Controls.Add(this.itemsGridView);
            this.Controls.Add(topPanel);
            this.Dock = DockStyle.Fill;
            this.ResumeLayout(false);
        }
    }
}
