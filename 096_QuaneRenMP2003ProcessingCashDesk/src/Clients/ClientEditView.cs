/*
 * Base for the client-section edit forms. Subclasses call AddField, AddText and AddCheck, usually
 * from InitView, and each call adds one labelled row to a two-column table. CheckValue reads a
 * yes/no box back as a bool, and ClearFields empties the table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.CommonUnits.UserInterface;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Окно редактирования в разделе «Клиенты»: поля с подписями одно под другим, текст окна над кнопками.
    /// </summary>
    public class ClientEditView<TController, TPresenter> : ClosedLoopDialogView<TController, TPresenter>
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        private TableLayoutPanel fieldPanel;

        public ClientEditView()
        {
            textLabel.Dock = DockStyle.Bottom;
            textLabel.Height = 60;
            fieldPanel = new TableLayoutPanel();
            fieldPanel.Dock = DockStyle.Fill;
            fieldPanel.ColumnCount = 2;
            fieldPanel.AutoScroll = true;
            fieldPanel.Padding = new Padding(10);
            // The first column is 260 pixels wide and holds the 250-pixel labels with room for
            // margins. The second column takes the rest of the width for the 400-pixel fields.
            fieldPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 260F));
            fieldPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Controls.Add(fieldPanel);
            // Brought to front so the filling table docks last, above the bottom-docked text
            // label.
            fieldPanel.BringToFront();
        }

        /// <summary>
        /// Поле с подписью; name - имя элемента.
        /// </summary>
        protected T AddField<T>(string caption, string name, T field) where T : Control
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = false;
            label.Size = new Size(250, 28);
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Font = new Font("Arial", 12F, FontStyle.Bold);
            field.Name = name;
            field.Font = new Font("Arial", 12F);
            field.Width = 400;
            fieldPanel.Controls.Add(label);
            // With two columns, adding the label and then the field places them side by side, and
            // each call starts a new row.
            fieldPanel.Controls.Add(field);
            return field;
        }

        protected TextBox AddText(string caption, string name, string value)
        {
            TextBox box = AddField(caption, name, new TextBox());
            // A null value becomes an empty box.
            box.Text = value ?? string.Empty;
            return box;
        }

        /// <summary>
        /// Признак да/нет (CheckProperty контроллера).
        /// </summary>
        protected ComboBox AddCheck(string caption, string name, CheckProperty[] properties, bool value)
        {
            ComboBox box = AddField(caption, name, new ComboBox());
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (CheckProperty property in properties)
            {
                box.Items.Add(property);
                if (property.Value == value)
                {
                    // If several properties match, the last one stays selected. If none match,
                    // nothing is selected and CheckValue later returns false.
                    box.SelectedItem = property;
                }
            }
            return box;
        }

        protected static bool CheckValue(ComboBox box)
        {
            CheckProperty property = box.SelectedItem as CheckProperty;
            return property != null && property.Value;
        }

        protected void ClearFields()
        {
            // Removes every label and field, so the next AddField starts again in the first row.
            // Fields held by subclasses still refer to the removed controls.
            fieldPanel.Controls.Clear();
        }
    }
}
