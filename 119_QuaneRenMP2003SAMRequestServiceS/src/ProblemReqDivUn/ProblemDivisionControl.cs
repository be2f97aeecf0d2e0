/*
 * Shows the problem requests supplied by a ProblemRequestsDivision in a read-only grid and fills a
 * details panel for the selected row. RefreshEventsList loads requests only while the division
 * reports a connection, wraps each SAMProblemRequest in a BindingItem and rebinds logDataSource.
 * The binding source's CurrentChanged event then drives ReflectCurrentitem, which copies the
 * current item's fields into the text boxes. A GridViewSorter built in the constructor sorts the
 * grid through GridComparison by column index. A refresh starts from either refresh button, from
 * F5 on the control or from Enter in the minutes box, and a double-click passes the current item
 * back to the division.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using QuaneRen.MP2003.CommonUnits.UserInterface;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemRequestsDivisionUnits;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;


namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemReqDivUn
{
    /// <summary>
    /// Управляющий элемент вкладки "Заявки"
    /// </summary>
    internal partial class ProblemDivisionControl : UserControl
    {
        /// <summary>
        /// Подразделение "Заявки" для этого элемента управления
        /// </summary>
        private ProblemRequestsDivision problemRequestsDivision;

        /// <summary>
        /// Список проблемных заявок
        /// </summary>
        private List<BindingItem> requests;

        /// <summary>
        /// Сортировщик списка
        /// </summary>
        private GridViewSorter<BindingItem> sorter;

        #region конструкторы и инициализация

        /// <summary>
        /// Создает новый экземпляр класса ProblemDivisionControl.
        /// </summary>
        /// <param name="problemRequestsDivision">Подразделение "Заявки".</param>
        public ProblemDivisionControl(ProblemRequestsDivision problemRequestsDivision)
        {
            // The division is stored once here and used by every refresh and double-click, so a
            // null one is rejected before any controls are built.
            if (problemRequestsDivision == null)
            {
                throw new ArgumentNullException("problemRequestsDivision");
            }

            this.problemRequestsDivision = problemRequestsDivision;

            // InitializeComponent creates the grid, binding sources and text boxes, so it must run
            // before any of them is touched below.
            InitializeComponent();

            logDataGridView.AutoGenerateColumns = false;
            logDataGridView.DefaultCellStyle.SelectionBackColor = Color.DarkBlue;

            ReflectFilter();
            // Binding an empty list makes the grid and the details panel start empty; the requests
            // field stays null until the first refresh while connected.
            logDataSource.DataSource = new List<BindingItem>();


            // ищем нулевую точку немного левее надписи
            filterPictureBox.Location = new Point(filterPictureBox.Location.X - lastMinutesLabel.Size.Width, filterPictureBox.Location.Y);

            // создаем сортировщик
            sorter = new GridViewSorter<BindingItem>(logDataGridView, GridComparison, logDataSource);
        }

        /// <summary>
        /// Сравнивает элементы отфильтрованного списка в grid'e.
        /// </summary>
        /// <param name="x">Первый элемент списка.</param>
        /// <param name="y">Второй элемент списка.</param>
        /// <param name="columnIndex">Индекс выбранной колонки.</param>
        /// <returns></returns>
        public int GridComparison(BindingItem x, BindingItem y, int columnIndex)
        {
            // The indices follow the order in which the designer adds the columns: 0 is the column
            // bound to SAreaId, 1 SystemId, 2 RequestId, 3 RequestTypeDescription, 4
            // ProblemTypeDescription. Reordering the columns means changing these cases.
            switch (columnIndex)
            {
                case 0:  // area id   
                    if (x.SAreaId < y.SAreaId)
                        return -1;

                    if (x.SAreaId == y.SAreaId)
                        return 0;
                                        
                    return 1;

                case 1:  //  system id  
                    if (x.SystemId < y.SystemId)
                        return -1;

                    if (x.SystemId == y.SystemId)
                        return 0;

                    return 1;

                case 2:  //  request id
                    if (x.RequestId < y.RequestId)
                        return -1;

                    if (x.RequestId == y.RequestId)
                        return 0;

                    return 1;

                case 3:  //  request type
                    // The column shows RequestTypeDescription, but rows are ordered by the
                    // underlying Type value, so the order need not match the alphabetical order of
                    // the shown text.
                    if (x.Type < y.Type)
                        return -1;

                    if (x.Type == y.Type)
                        return 0;

                    return 1;
                
                case 4:  //  description
                    // A null description sorts before any text, and the comparison follows the current
                    // culture.
                    return String.Compare(x.ProblemTypeDescription, y.ProblemTypeDescription);

                // Any other column index treats the two rows as equal.
                default:
                    break;
            }

            return 0;
        }
        #endregion конструкторы и инициализация

        #region общие функции
        /// <summary>
        /// Проставляет состояния контролов в соответствии с состоянием подключения.
        /// </summary>
        /// <param name="connected">Состояние соединения.</param>
        public void SetState(bool connected)
        {
            // Only the buttons and the minutes box are disabled; F5 still reaches
            // RefreshEventsList, which then does nothing because it checks IsConnected itself.
            refreshButton.Enabled = connected;
            refreshButtonBig.Enabled = connected;
            lastMinutesLimitTextBox.Enabled = connected;
        }

        /// <summary>
        /// Обновляет список.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Параметры события.</param>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            // While disconnected the grid keeps whatever list it already shows.
            if (problemRequestsDivision.IsConnected)
            {
                // The loaded sequence is copied into a list so its Count can size the BindingItem
                // list.
                List<SAMProblemRequest> tempList = new List<SAMProblemRequest>(problemRequestsDivision.LoadProblemRequests());

                requests = new List<BindingItem>(tempList.Count);

                foreach (SAMProblemRequest request in tempList)
                {
                    requests.Add(new BindingItem(request));
                }

                // Replacing the DataSource rebinds the grid, and ReflectCurrentitem runs when the
                // current item changes.
                logDataSource.DataSource = requests;
            }
        }

        /// <summary>
        /// Задает значения полей, описывающих фильтр.
        /// </summary>
        private void ReflectFilter()
        {
        }

        /// <summary>
        /// Перезаполнение полей элемента в соответствии с выбранным событием.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Параметры события.</param>
        private void ReflectCurrentitem(object sender, EventArgs e)
        {
            // Current is null when the bound list is empty, for example before the first refresh
            // or after a refresh that returned nothing; the details fields are then cleared.
            if (logDataSource.Current != null)
            {
                BindingItem bindedItem = logDataSource.Current as BindingItem;

                if (bindedItem == null)
                {
                    // The bound lists hold only BindingItem objects, so any other current object
                    // is reported as an error instead of being shown.
                    throw new InvalidCastException();
                }

                creationTimeTextBox.Text = bindedItem.CreateTimeString;
                parseTimeTextBox.Text = bindedItem.ParseTimeString;
                itemsCountTextBox.Text = bindedItem.ItemsCount.ToString();
                problemTypetextBox.Text = bindedItem.ProblemTypeDescription;
                messageTextBox.Text = bindedItem.Message;
              
            }
            else
            {
                creationTimeTextBox.Text = String.Empty;
                parseTimeTextBox.Text = String.Empty;
                itemsCountTextBox.Text = String.Empty;
                problemTypetextBox.Text = String.Empty;
                messageTextBox.Text = String.Empty;
            }
        }

        private void logDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }
        #endregion общие функции

        #region обработчики событий интерфейса

        private void lastMinutesLimitTextBox_Validating(object sender, CancelEventArgs e)
        {
        }

        private void lastMinutesLimitTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Validating is called with a fresh CancelEventArgs and its Cancel flag is never
                // read, so the refresh below always follows.
                lastMinutesLimitTextBox_Validating(this, new CancelEventArgs());
                RefreshEventsList(this, EventArgs.Empty);
            }
        }

        private void JournalControl_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 refreshes the list when the key event reaches the control.
            if (e.KeyCode == Keys.F5)
            {
                RefreshEventsList(this, EventArgs.Empty);
            }
        }
        #endregion обработчики событий интерфейса

        private void logDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // With an empty list there is no current item, and a double-click does nothing.
            if (logDataSource.Current != null)
            {
                BindingItem bindedItem = logDataSource.Current as BindingItem;

                // The division receives the selected row's BindingItem to show the request's
                // details.
                problemRequestsDivision.ShowRequestinfo(bindedItem);
            }
        }
    }
}
