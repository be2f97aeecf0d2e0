/*
 * Shows a list of problem requests in a read-only grid, with the details of the selected one below
 * it. A refresh can be started by either refresh button, by Enter in the minutes box or by F5 on
 * the control; it asks the ClientFormRequestDivision for requests only while that object reports a
 * connection. Each loaded request is wrapped in a BindingItem, and logDataSource is rebound to the
 * new list. Each change of logDataSource's current item copies five of that item's values into the
 * detail text boxes, and a double-click hands the current item back to the division. Column
 * sorting goes through a GridViewSorter that calls GridComparison with a column index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using QuaneRen.MP2003.CommonUnits.UserInterface;

using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;


using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ClientFormDivision
{
    /// <summary>
    /// The control is built around one ClientFormRequestDivision, which it uses both to load its
    /// rows and to show a chosen row.
    /// </summary>
    internal class ClientFormProblemControl : UserControl
    {
        #region Поля и свойства

        /// <summary>
        /// Контроллер проблемных запросов
        /// </summary>
        ClientFormRequestDivision problemRequestsDivision;

        /// <summary>
        /// Список проблемных запросов для отображения
        /// </summary>
        private List<BindingItem> requests;

        /// <summary>
        /// Built at the end of the constructor from the grid, GridComparison and logDataSource.
        /// </summary>
        GridViewSorter<BindingItem> sorter;
        #endregion

        #region Методы

        /// <summary>
        /// Orders two rows by the column index passed in, which matches the order in which
        /// InitializeComponent adds the grid columns: 0 SAreaId, 1 SystemId, 2 ClientFormResultId,
        /// 3 ClientFormId, 4 ClientId, 5 creation time, 6 problem type. Each numeric branch returns
        /// -1, 0 or 1. For example, SAreaId 3 against 5 gives -1, so x counts as the smaller row.
        /// </summary>
        public int GridComparison(BindingItem x, BindingItem y, int columnIndex)
        {
            if (columnIndex == 0)   // Т.П.
            {
                if (x.SAreaId < y.SAreaId)
                {
                    return -1;
                }
                else if (x.SAreaId == y.SAreaId)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (columnIndex == 1) // система
            {
                if (x.SystemId < y.SystemId)
                {
                    return -1;
                }
                else if (x.SystemId == y.SystemId)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (columnIndex == 2) // Ид запроса
            {
                if (x.ClientFormResultId < y.ClientFormResultId)
                {
                    return -1;
                }
                else if (x.ClientFormResultId == y.ClientFormResultId)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (columnIndex == 3) // Ид анкеты
            {
                if (x.ClientFormId < y.ClientFormId)
                {
                    return -1;
                }
                else if (x.ClientFormId == y.ClientFormId)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (columnIndex == 4) // Ид клиента
            {
                if (x.ClientId < y.ClientId)
                {
                    return -1;
                }
                else if (x.ClientId == y.ClientId)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (columnIndex == 5) // Время создания запроса
            {
                // The grid shows CreateTimeString in this column, but rows here are compared by
                // their FillTime values.
                if (x.FillTime < y.FillTime)
                {
                    return -1;
                }
                else if (x.FillTime == y.FillTime)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (columnIndex == 6)
            {
                // Ordinal, case-insensitive comparison that accepts null. A null description sorts
                // before any non-null one.
                return StringComparer.OrdinalIgnoreCase.Compare(x.ProblemTypeDescription, y.ProblemTypeDescription);
            }
            // Any other index, including a negative one, makes every pair of rows compare equal.
            return 0;
        }

        /// <summary>
        /// Метод для обновления доступности кнопок и доступности прав для их нажимания
        /// </summary>
        /// <param name="connected">Подключен или нет наш Сервер</param>
        public void SetState(bool connected)
        {
            // Enables both refresh buttons and the minutes box only while connected.
            // RefreshEventsList still checks the connection itself, so an F5 refresh while
            // disconnected changes nothing.
            refreshButton.Enabled = connected;
            refreshButtonBig.Enabled = connected;
            lastMinutesLimitTextBox.Enabled = connected;
        }


        /// <summary>
        /// Конструктор контрола для вывода Проблемных анкет
        /// </summary>
        public ClientFormProblemControl(ClientFormRequestDivision problemRequestsDivision)
        {
            // Checked before InitializeComponent, so a null division fails before any child
            // control is created.
            if (problemRequestsDivision == null) { throw new ArgumentNullException("problemRequestsDivision"); }
            this.problemRequestsDivision = problemRequestsDivision;

            InitializeComponent();

            this.logDataGridView.AutoGenerateColumns = false;
            this.logDataGridView.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.DarkBlue;

            ReflectFilter();

            // The grid starts with no rows; rows appear only after a refresh made while connected.
            this.logDataSource.DataSource = new List<BindingItem>();

            // Moves the filter icon left by the width of lastMinutesLabel. With the designer
            // values X = 568 and width 187, it ends at X = 381.
            filterPictureBox.Location = new Point(filterPictureBox.Location.X - lastMinutesLabel.Size.Width, filterPictureBox.Location.Y);

            // Created last, after the grid has its columns and logDataSource has a list.
            this.sorter = new GridViewSorter<BindingItem>(this.logDataGridView, new GridComparison<BindingItem>(GridComparison), this.logDataSource);
        }

        /// <summary>
        /// Получает список проблемных запросов с сервера. Работает, когда сервер подключен.
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            // When the division reports no connection, nothing changes: the previous list and the
            // current row stay as they were.
            if (problemRequestsDivision.IsConnected)
            {
                // The loaded sequence is first copied into a list so that its Count can size the
                // BindingItem list.
                List<SAMClientFormProblemRequest> problemList = new List<SAMClientFormProblemRequest>(problemRequestsDivision.LoadProblemRequests());
                this.requests = new List<BindingItem>(problemList.Count);

                foreach (SAMClientFormProblemRequest problemRequestItem in problemList)
                {
                    this.requests.Add(new BindingItem(problemRequestItem));
                }

                // Every refresh replaces the whole list, and requests holds the same list that the
                // grid is bound to.
                this.logDataSource.DataSource = this.requests;
            }
        }


        private void ReflectFilter()
        {

        }

        /// <summary>
        /// Перенос свойств выделенного события на элементы дополнительной информации
        /// </summary>
        private void ReflectCurrentitem(object sender, EventArgs e)
        {
            // Runs on logDataSource.CurrentChanged, which is wired in InitializeComponent.
            if (this.logDataSource.Current != null)
            {
                BindingItem item = this.logDataSource.Current as BindingItem;
                if (item == null)
                {
                    // Any current object that is not a BindingItem throws here, before any detail
                    // box is changed.
                    throw new InvalidCastException();
                }
                this.creationTimeTextBox.Text = item.CreateTimeString;
                this.parseTimeTextBox.Text = item.ParseTimeString;
                // ItemsCount is turned into text with ToString; the other four values are taken as
                // strings from BindingItem.
                this.itemsCountTextBox.Text = item.ItemsCount.ToString();
                this.problemTypetextBox.Text = item.ProblemTypeDescription;
                this.messageTextBox.Text = item.Message;
            }
            else
            {
                // With no current item, as with an empty list, all five detail boxes are cleared.
                this.creationTimeTextBox.Text = string.Empty;
                this.parseTimeTextBox.Text = string.Empty;
                this.itemsCountTextBox.Text = string.Empty;
                this.problemTypetextBox.Text = string.Empty;
                this.messageTextBox.Text = string.Empty;
            }
        }
        #endregion

        #region Обработчики событий

        private void logDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }

        private void lastMinutesLimitTextBox_Validating(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// Обновление списка по нажатию клавиши Enter
        /// </summary>
        private void lastMinutesLimitTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; other keys reach the text box unchanged.
            if (e.KeyCode == Keys.Return)
            {
                this.lastMinutesLimitTextBox_Validating(this, new CancelEventArgs());

                this.RefreshEventsList(this, EventArgs.Empty);
            }
        }

        private void JournalControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Attached to the control's own KeyDown, so F5 refreshes only when the control itself
            // receives the key event.
            if (e.KeyCode == Keys.F5)
            {
                this.RefreshEventsList(this, EventArgs.Empty);
            }
        }

        private void logDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Does nothing when there is no current row. Otherwise the current item, cast with as,
            // goes to the division to be shown.
            if (this.logDataSource.Current != null)
            {
                BindingItem requestDescription = this.logDataSource.Current as BindingItem;

                this.problemRequestsDivision.ShowRequestinfo(requestDescription);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container holding the two binding sources and the tool tip; child
            // controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox lastMinutesLimitTextBox;
        private System.Windows.Forms.Label lastMinutesLabel;
        private System.Windows.Forms.GroupBox eventProperties;
        private System.Windows.Forms.PictureBox filterPictureBox;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.DataGridView logDataGridView;
        private System.Windows.Forms.BindingSource logDataSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Button refreshButtonBig;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox creationTimeTextBox;
        private System.Windows.Forms.Label creationTimeLabel;
        private System.Windows.Forms.TextBox parseTimeTextBox;
        private System.Windows.Forms.TextBox itemsCountTextBox;
        private System.Windows.Forms.Label itemsCountLabel;
        private System.Windows.Forms.Label parseTimeLabel;
        private System.Windows.Forms.TextBox messageTextBox;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.TextBox problemTypetextBox;
        private System.Windows.Forms.Label problemTypeLabel;
        private System.Windows.Forms.BindingSource currentItemBindingSource;
        /// <summary>
        /// This first grid column shows SAreaId, which is why GridComparison treats index 0 as
        /// SAreaId.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn DateTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn systemIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn areaIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn requestTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn clientIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreationTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionColumn;
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Необходимый метод для поддержки конструктора - не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientFormProblemControl));
            this.label3 = new System.Windows.Forms.Label();
            this.lastMinutesLimitTextBox = new System.Windows.Forms.TextBox();
            this.lastMinutesLabel = new System.Windows.Forms.Label();
            this.eventProperties = new System.Windows.Forms.GroupBox();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.problemTypetextBox = new System.Windows.Forms.TextBox();
            this.problemTypeLabel = new System.Windows.Forms.Label();
            this.parseTimeTextBox = new System.Windows.Forms.TextBox();
            this.itemsCountTextBox = new System.Windows.Forms.TextBox();
            this.itemsCountLabel = new System.Windows.Forms.Label();
            this.parseTimeLabel = new System.Windows.Forms.Label();
            this.creationTimeTextBox = new System.Windows.Forms.TextBox();
            this.creationTimeLabel = new System.Windows.Forms.Label();
            this.refreshButtonBig = new System.Windows.Forms.Button();
            this.currentItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.filterPictureBox = new System.Windows.Forms.PictureBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.logDataGridView = new System.Windows.Forms.DataGridView();
            this.logDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.DateTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.systemIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.areaIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.requestTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clientIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreationTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.eventProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentItemBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(647, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 3;
            this.label3.Tag = "1";
            this.label3.Text = "мин.";
            this.label3.Visible = false;
            // 
            // lastMinutesLimitTextBox
            // 
            this.lastMinutesLimitTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lastMinutesLimitTextBox.Location = new System.Drawing.Point(590, 2);
            this.lastMinutesLimitTextBox.Name = "lastMinutesLimitTextBox";
            this.lastMinutesLimitTextBox.Size = new System.Drawing.Size(51, 20);
            this.lastMinutesLimitTextBox.TabIndex = 2;
            this.lastMinutesLimitTextBox.Visible = false;
            this.lastMinutesLimitTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.lastMinutesLimitTextBox_Validating);
            this.lastMinutesLimitTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lastMinutesLimitTextBox_KeyDown);
            // 
            // lastMinutesLabel
            // 
            this.lastMinutesLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lastMinutesLabel.AutoSize = true;
            this.lastMinutesLabel.Location = new System.Drawing.Point(397, 5);
            this.lastMinutesLabel.Name = "lastMinutesLabel";
            this.lastMinutesLabel.Size = new System.Drawing.Size(187, 13);
            this.lastMinutesLabel.TabIndex = 1;
            this.lastMinutesLabel.Text = "Отображать события за последние";
            this.lastMinutesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lastMinutesLabel.Visible = false;
            // 
            // eventProperties
            // 
            this.eventProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.eventProperties.Controls.Add(this.messageTextBox);
            this.eventProperties.Controls.Add(this.messageLabel);
            this.eventProperties.Controls.Add(this.problemTypetextBox);
            this.eventProperties.Controls.Add(this.problemTypeLabel);
            this.eventProperties.Controls.Add(this.parseTimeTextBox);
            this.eventProperties.Controls.Add(this.itemsCountTextBox);
            this.eventProperties.Controls.Add(this.itemsCountLabel);
            this.eventProperties.Controls.Add(this.parseTimeLabel);
            this.eventProperties.Controls.Add(this.creationTimeTextBox);
            this.eventProperties.Controls.Add(this.creationTimeLabel);
            this.eventProperties.Controls.Add(this.refreshButtonBig);
            this.eventProperties.Location = new System.Drawing.Point(3, 432);
            this.eventProperties.Name = "eventProperties";
            this.eventProperties.Size = new System.Drawing.Size(704, 161);
            this.eventProperties.TabIndex = 6;
            this.eventProperties.TabStop = false;
            this.eventProperties.Text = "Информация о событии";
            // 
            // messageTextBox
            // 
            this.messageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.messageTextBox.Location = new System.Drawing.Point(54, 122);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.Size = new System.Drawing.Size(644, 29);
            this.messageTextBox.TabIndex = 24;
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.messageLabel.Location = new System.Drawing.Point(553, 106);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(145, 13);
            this.messageLabel.TabIndex = 23;
            this.messageLabel.Text = "Описание ошибки:";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // problemTypetextBox
            // 
            this.problemTypetextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.problemTypetextBox.Location = new System.Drawing.Point(54, 71);
            this.problemTypetextBox.Multiline = true;
            this.problemTypetextBox.Name = "problemTypetextBox";
            this.problemTypetextBox.ReadOnly = true;
            this.problemTypetextBox.Size = new System.Drawing.Size(644, 32);
            this.problemTypetextBox.TabIndex = 22;
            // 
            // problemTypeLabel
            // 
            this.problemTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.problemTypeLabel.Location = new System.Drawing.Point(553, 55);
            this.problemTypeLabel.Name = "problemTypeLabel";
            this.problemTypeLabel.Size = new System.Drawing.Size(145, 13);
            this.problemTypeLabel.TabIndex = 21;
            this.problemTypeLabel.Text = "Тип проблемы:";
            this.problemTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // parseTimeTextBox
            // 
            this.parseTimeTextBox.Location = new System.Drawing.Point(210, 45);
            this.parseTimeTextBox.Name = "parseTimeTextBox";
            this.parseTimeTextBox.ReadOnly = true;
            this.parseTimeTextBox.Size = new System.Drawing.Size(86, 20);
            this.parseTimeTextBox.TabIndex = 20;
            // 
            // itemsCountTextBox
            // 
            this.itemsCountTextBox.Location = new System.Drawing.Point(494, 19);
            this.itemsCountTextBox.Name = "itemsCountTextBox";
            this.itemsCountTextBox.ReadOnly = true;
            this.itemsCountTextBox.Size = new System.Drawing.Size(71, 20);
            this.itemsCountTextBox.TabIndex = 19;
            // 
            // itemsCountLabel
            // 
            this.itemsCountLabel.Location = new System.Drawing.Point(318, 22);
            this.itemsCountLabel.Name = "itemsCountLabel";
            this.itemsCountLabel.Size = new System.Drawing.Size(170, 13);
            this.itemsCountLabel.TabIndex = 17;
            this.itemsCountLabel.Text = "Количество элементов заявки:";
            this.itemsCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // parseTimeLabel
            // 
            this.parseTimeLabel.Location = new System.Drawing.Point(59, 48);
            this.parseTimeLabel.Name = "parseTimeLabel";
            this.parseTimeLabel.Size = new System.Drawing.Size(145, 13);
            this.parseTimeLabel.TabIndex = 18;
            this.parseTimeLabel.Text = "Время обработки:";
            this.parseTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // creationTimeTextBox
            // 
            this.creationTimeTextBox.Location = new System.Drawing.Point(210, 19);
            this.creationTimeTextBox.Name = "creationTimeTextBox";
            this.creationTimeTextBox.ReadOnly = true;
            this.creationTimeTextBox.Size = new System.Drawing.Size(86, 20);
            this.creationTimeTextBox.TabIndex = 15;
            // 
            // creationTimeLabel
            // 
            this.creationTimeLabel.Location = new System.Drawing.Point(59, 22);
            this.creationTimeLabel.Name = "creationTimeLabel";
            this.creationTimeLabel.Size = new System.Drawing.Size(145, 13);
            this.creationTimeLabel.TabIndex = 14;
            this.creationTimeLabel.Text = "Время создания заявки:";
            this.creationTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // refreshButtonBig
            // 
            this.refreshButtonBig.Image = ((System.Drawing.Image)(resources.GetObject("refreshButtonBig.Image")));
            this.refreshButtonBig.Location = new System.Drawing.Point(6, 19);
            this.refreshButtonBig.Name = "refreshButtonBig";
            this.refreshButtonBig.Size = new System.Drawing.Size(42, 64);
            this.refreshButtonBig.TabIndex = 6;
            this.toolTip.SetToolTip(this.refreshButtonBig, "Обновить список");
            this.refreshButtonBig.UseVisualStyleBackColor = true;
            this.refreshButtonBig.Click += new System.EventHandler(this.RefreshEventsList);
            // 
            // filterPictureBox
            // 
            this.filterPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.filterPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("filterPictureBox.Image")));
            this.filterPictureBox.Location = new System.Drawing.Point(568, 3);
            this.filterPictureBox.Name = "filterPictureBox";
            this.filterPictureBox.Size = new System.Drawing.Size(16, 16);
            this.filterPictureBox.TabIndex = 12;
            this.filterPictureBox.TabStop = false;
            this.filterPictureBox.Visible = false;
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
            this.refreshButton.Location = new System.Drawing.Point(683, -1);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(24, 24);
            this.refreshButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.refreshButton, "Обновить список");
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Visible = false;
            this.refreshButton.Click += new System.EventHandler(this.RefreshEventsList);
            // 
            // logDataGridView
            // 
            this.logDataGridView.AllowUserToAddRows = false;
            this.logDataGridView.AllowUserToResizeRows = false;
            this.logDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.logDataGridView.AutoGenerateColumns = false;
            this.logDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.logDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.logDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.logDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.logDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DateTimeColumn,
            this.systemIdColumn,
            this.areaIdColumn,
            this.requestTypeColumn,
            this.clientIdColumn,
            this.CreationTimeColumn,
            this.descriptionColumn});
            this.logDataGridView.DataSource = this.logDataSource;
            this.logDataGridView.Location = new System.Drawing.Point(3, 35);
            this.logDataGridView.MultiSelect = false;
            this.logDataGridView.Name = "logDataGridView";
            this.logDataGridView.ReadOnly = true;
            this.logDataGridView.RowHeadersVisible = false;
            this.logDataGridView.RowTemplate.Height = 20;
            this.logDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.logDataGridView.Size = new System.Drawing.Size(704, 391);
            this.logDataGridView.TabIndex = 5;
            this.logDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.logDataGridView_CellDoubleClick);
            this.logDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.logDataGridView_CellPainting);
            // 
            // logDataSource
            // 
            this.logDataSource.CurrentChanged += new System.EventHandler(this.ReflectCurrentitem);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(41, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(183, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Проблемные анкеты";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "EventTime";
            this.dataGridViewTextBoxColumn1.HeaderText = "Дата/Время";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "SystemId";
            this.dataGridViewTextBoxColumn2.HeaderText = "Ид. системы";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "AreaId";
            this.dataGridViewTextBoxColumn3.HeaderText = "Т.П.";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Data";
            this.dataGridViewTextBoxColumn4.HeaderText = "Описание события";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
            this.pictureBox.Location = new System.Drawing.Point(3, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.TabIndex = 13;
            this.pictureBox.TabStop = false;
            // 
            // DateTimeColumn
            // 
            this.DateTimeColumn.DataPropertyName = "SAreaId";
            this.DateTimeColumn.HeaderText = "Т.П.";
            this.DateTimeColumn.Name = "DateTimeColumn";
            this.DateTimeColumn.ReadOnly = true;
            this.DateTimeColumn.Width = 60;
            // 
            // systemIdColumn
            // 
            this.systemIdColumn.DataPropertyName = "SystemId";
            this.systemIdColumn.HeaderText = "Cист.";
            this.systemIdColumn.Name = "systemIdColumn";
            this.systemIdColumn.ReadOnly = true;
            this.systemIdColumn.Width = 60;
            // 
            // areaIdColumn
            // 
            this.areaIdColumn.DataPropertyName = "ClientFormResultId";
            this.areaIdColumn.HeaderText = "Ид.запроса";
            this.areaIdColumn.Name = "areaIdColumn";
            this.areaIdColumn.ReadOnly = true;
            // 
            // requestTypeColumn
            // 
            this.requestTypeColumn.DataPropertyName = "ClientFormId";
            this.requestTypeColumn.HeaderText = "Ид.анкеты";
            this.requestTypeColumn.Name = "requestTypeColumn";
            this.requestTypeColumn.ReadOnly = true;
            this.requestTypeColumn.Width = 80;
            // 
            // clientIdColumn
            // 
            this.clientIdColumn.DataPropertyName = "ClientId";
            this.clientIdColumn.HeaderText = "Ид.клиента";
            this.clientIdColumn.Name = "clientIdColumn";
            this.clientIdColumn.ReadOnly = true;
            this.clientIdColumn.Width = 80;
            // 
            // CreationTimeColumn
            // 
            this.CreationTimeColumn.DataPropertyName = "CreateTimeString";
            this.CreationTimeColumn.HeaderText = "Время созд.";
            this.CreationTimeColumn.Name = "CreationTimeColumn";
            this.CreationTimeColumn.ReadOnly = true;
            this.CreationTimeColumn.Width = 120;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionColumn.DataPropertyName = "ProblemTypeDescription";
            this.descriptionColumn.HeaderText = "Тип проблемы";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.ReadOnly = true;
            // 
            // ClientFormProblemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lastMinutesLimitTextBox);
            this.Controls.Add(this.lastMinutesLabel);
            this.Controls.Add(this.eventProperties);
            this.Controls.Add(this.filterPictureBox);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.logDataGridView);
            this.Controls.Add(this.label1);
            this.Name = "ClientFormProblemControl";
            this.Size = new System.Drawing.Size(710, 596);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.JournalControl_KeyDown);
            this.eventProperties.ResumeLayout(false);
            this.eventProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentItemBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
