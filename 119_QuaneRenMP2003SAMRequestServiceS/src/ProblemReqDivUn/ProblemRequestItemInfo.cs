/*
 * Fixed-size dialog that shows one problem request. Its header values come through BindingItem and
 * appear in a two-column table of captions and read-only text boxes. A read-only grid shows the
 * request's parameters, bound to a copy of its Items list, and a close button also answers Enter
 * and Escape. Everything is built in code in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemRequestsDivisionUnits;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemReqDivUn
{
    /// <summary>
    /// Диалоговое окно с информацией о проблемной заявке и ее параметрах.
    /// </summary>
    internal class ProblemRequestItemInfo : Form
    {
        private TableLayoutPanel fieldsPanel;
        private DataGridView itemsDataGridView;
        private Button closeButton;

        /// <summary>
        /// Создаёт окно для заявки <paramref name="request"/>.
        /// </summary>
        public ProblemRequestItemInfo(SAMProblemRequest request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            // BindingItem supplies the display strings for the header; the request itself is used
            // afterwards only for its Items.
            BindingItem item = new BindingItem(request);

            this.Text = "Заявка";
            this.ClientSize = new Size(520, 460);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;

            fieldsPanel = new TableLayoutPanel();
            // The caption column is fixed at 160 px, and the value column takes all the remaining
            // width.
            fieldsPanel.ColumnCount = 2;
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            fieldsPanel.Dock = DockStyle.Top;
            // The panel is 250 px high, and the grid below starts at y 258, just under it.
            fieldsPanel.Height = 250;
            AddField("Торговая точка", item.SAreaId.ToString());
            AddField("Рабочее место", item.SystemId.ToString());
            AddField("Номер заявки", item.RequestId.ToString());
            AddField("Вид заявки", item.RequestTypeDescription);
            AddField("Время создания", item.CreateTimeString);
            AddField("Число параметров", item.ItemsCount.ToString());
            AddField("Проблема", item.ProblemTypeDescription);
            AddField("Время обработки", item.ParseTimeString);
            AddField("Сообщение", item.Message);

            itemsDataGridView = new DataGridView();
            // Columns are declared by hand, so only the Key and Value properties of each
            // SAMRequestItem are shown.
            itemsDataGridView.AutoGenerateColumns = false;
            itemsDataGridView.ReadOnly = true;
            itemsDataGridView.AllowUserToAddRows = false;
            itemsDataGridView.RowHeadersVisible = false;
            itemsDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            itemsDataGridView.Location = new Point(8, 258);
            itemsDataGridView.Size = new Size(504, 160);
            itemsDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            DataGridViewTextBoxColumn keyColumn = new DataGridViewTextBoxColumn();
            keyColumn.HeaderText = "Параметр";
            keyColumn.DataPropertyName = "Key";
            DataGridViewTextBoxColumn valueColumn = new DataGridViewTextBoxColumn();
            valueColumn.HeaderText = "Значение";
            valueColumn.DataPropertyName = "Value";
            itemsDataGridView.Columns.Add(keyColumn);
            itemsDataGridView.Columns.Add(valueColumn);
            // Copying Items into a List gives the grid an IList data source, which DataGridView
            // binding needs; later changes to request.Items do not appear in the grid.
            itemsDataGridView.DataSource = new System.Collections.Generic.List<QuaneRen.MP2003.Entities.RequestEntities.SAMRequestItem>(request.Items);

            closeButton = new Button();
            closeButton.Text = "Закрыть";
            // A button with a DialogResult closes a modally shown form when clicked, without any
            // click handler.
            closeButton.DialogResult = DialogResult.OK;
            closeButton.Location = new Point(432, 426);
            closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.Controls.Add(itemsDataGridView);
            this.Controls.Add(fieldsPanel);
            this.Controls.Add(closeButton);
            // Both Enter and Escape press the same button, so either key closes the dialog with
            // OK.
            this.AcceptButton = closeButton;
            this.CancelButton = closeButton;
        }

        /// <summary>
        /// Each call adds a caption label and a read-only text box. With ColumnCount 2 they flow
        /// into the two cells of one row, so the nine calls above give nine rows.
        /// </summary>
        private void AddField(string caption, string value)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            TextBox textBox = new TextBox();
            textBox.ReadOnly = true;
            textBox.Text = value;
            textBox.Dock = DockStyle.Fill;
            fieldsPanel.Controls.Add(label);
            fieldsPanel.Controls.Add(textBox);
        }
    }
}
