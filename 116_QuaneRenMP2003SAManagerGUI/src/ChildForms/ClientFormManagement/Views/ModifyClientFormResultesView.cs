/*
 * Modal dialog in which a client's answers to questionnaire items are edited. A drop-down picks
 * one questionnaire, and a grid below lists that questionnaire's items with an editable answer
 * column. The presenter supplies the questionnaires through ClientForms, listens to SaveData, and
 * ends the dialog with OK through the interface's Close; Cancel closes it without raising
 * anything. Cell edits are written by data binding into the bound item objects, so the presenter
 * reads the answers from the same list it passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views
{
    /// <summary>
    /// Ответы клиента на вопросы анкет: анкета из списка, её вопросы и ответы в таблице.
    /// </summary>
    public class ModifyClientFormResultesView : BaseView, IModifyClientFormResultesView
    {
        private readonly ComboBox formsComboBox = new ComboBox();
        private readonly DataGridView itemsGrid = new DataGridView();
        private readonly BindingSource formsBindingSource = new BindingSource();
        private readonly BindingSource itemsBindingSource = new BindingSource();
        private List<ClientForm> clientForms;

        public event EventHandler SaveData;

        public ModifyClientFormResultesView(Form owner)
        {
            Owner = owner;
            Text = "Анкеты клиента";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(480, 360);

            formsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            formsComboBox.Location = new Point(8, 8);
            formsComboBox.Width = 464;
            formsComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            formsComboBox.DisplayMember = "Name";
            formsComboBox.DataSource = formsBindingSource;
            // Chaining the item source to the forms source with DataMember ClientFormItems makes
            // it follow the combo's current questionnaire. Changing the selection swaps the grid
            // rows to that questionnaire's ClientFormItems.
            itemsBindingSource.DataSource = formsBindingSource;
            itemsBindingSource.DataMember = "ClientFormItems";

            itemsGrid.Location = new Point(8, 36);
            itemsGrid.Size = new Size(464, 280);
            itemsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            itemsGrid.AutoGenerateColumns = false;
            itemsGrid.AllowUserToAddRows = false;
            itemsGrid.AllowUserToDeleteRows = false;
            DataGridViewTextBoxColumn itemColumn = new DataGridViewTextBoxColumn();
            itemColumn.DataPropertyName = "Item";
            itemColumn.HeaderText = "Вопрос";
            itemColumn.ReadOnly = true;
            itemColumn.Width = 220;
            DataGridViewTextBoxColumn resultColumn = new DataGridViewTextBoxColumn();
            resultColumn.DataPropertyName = "ResultValue";
            resultColumn.HeaderText = "Ответ";
            // Only the answer column is editable, and it fills the width left after the fixed
            // 220-pixel question column.
            resultColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            itemsGrid.Columns.AddRange(new DataGridViewColumn[] { itemColumn, resultColumn });
            itemsGrid.DataSource = itemsBindingSource;

            // Save has no DialogResult, so clicking it leaves the dialog open; the dialog closes
            // only when the presenter calls the interface's Close.
            Button saveButton = new Button();
            saveButton.Text = "Сохранить";
            saveButton.Location = new Point(312, 324);
            saveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            saveButton.Click += new EventHandler(saveButton_Click);
            Button cancelButton = new Button();
            cancelButton.Text = "Отмена";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(396, 324);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // CancelButton makes Esc press Cancel, whose DialogResult closes the modal dialog.
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { formsComboBox, itemsGrid, saveButton, cancelButton });
        }

        public List<ClientForm> ClientForms
        {
            set
            {
                DoOperationTheViewThread(delegate
                {
                    // The list is kept only so Save can tell whether any data was ever supplied.
                    clientForms = value;
                    formsBindingSource.DataSource = value;
                });
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // EndEdit commits a cell still being edited, so the last typed answer reaches its
            // object before the handler reads it.
            itemsGrid.EndEdit();
            EventHandler handler = SaveData;
            // Nothing is raised before ClientForms has been set or while no one listens.
            if (handler != null && clientForms != null)
                handler(this, EventArgs.Empty);
        }

        void IModifyClientFormResultesView.Close()
        {
            DoOperationTheViewThread(delegate
            {
                DialogResult = DialogResult.OK;
                // Inside an explicit interface implementation, Close() names Form.Close, not this
                // method, so there is no recursion. DialogResult is set first so the caller of
                // ShowDialog sees OK.
                Close();
            });
        }
    }
}
