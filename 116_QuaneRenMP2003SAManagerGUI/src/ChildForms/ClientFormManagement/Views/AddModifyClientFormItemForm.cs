/*
 * Edits one ClientFormItem in a modal dialog. AddModifyClientFormItem copies the item's order
 * number, required flag and text into the controls, then shows the dialog. Only on OK does it
 * write the control values back into the same object. DataIsValid overrides the template form's
 * check: it rejects an empty item text or an order key that does not parse as an int, and shows a
 * resource message for each case. The order-key box drops typed characters other than digits and
 * Backspace.
 */
#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

#endregion

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views
{
    public class AddModifyClientFormItemForm : AddModifyTemplateForm
    {
        private ClientForm _clientForm;
        private ClientFormItem _clientFormItem;
        private IContainer components;
        private TextBox tbOrderKey;
        private Label label1;
        private Label label3;
        private TextBox tbItem;
        private CheckBox cbRequired;

        public AddModifyClientFormItemForm(Form owner) : base(owner)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caller's object is changed in place and only when the result is OK; on any other
        /// result its fields keep their old values. The dialog result is returned unchanged so the
        /// caller can branch on it.
        /// </summary>
        public DialogResult AddModifyClientFormItem(ClientForm clientForm, ClientFormItem clientFormItem)
        {
            _clientForm = clientForm;
            _clientFormItem = clientFormItem;

            tbOrderKey.Text = clientFormItem.OrderNum.ToString();
            cbRequired.Checked = clientFormItem.IsRequired;
            tbItem.Text = clientFormItem.Item;

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // int.Parse throws on text that is not a valid int; DataIsValid checks this same
                // text with TryParse and the same int range.
                clientFormItem.OrderNum = int.Parse(tbOrderKey.Text);
                clientFormItem.IsRequired = cbRequired.Checked;
                clientFormItem.Item = tbItem.Text;
            }

            return dialogResult;
        }

        #region Overrides

        protected override bool DataIsValid()
        {
            // The item text only has to be non-empty, so text made only of spaces passes here,
            // unlike the trimmed name check in the company group form.
            if (string.IsNullOrEmpty(tbItem.Text))
            {
                string errorMessage = UIResourceManager.GetString(8608);
                SAMessage.ShowInformation(this, errorMessage);
                return false;
            }

            // Digit-only typing can still leave the box empty, or hold more digits than an int can
            // take. For example, "99999999999" fits in MaxLength 30, but TryParse rejects it and
            // the message for 8606 is shown.
            int parsedValue;
            if (!int.TryParse(tbOrderKey.Text, out parsedValue))
            {
                string errorMessage = UIResourceManager.GetString(8606);
                SAMessage.ShowInformation(this, errorMessage);
                return false;
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void tbOrderKey_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true discards the character before the text box gets it, so
            // letters, signs and spaces never appear when typed.
            e.Handled = !Char.IsDigit(e.KeyChar) && e.KeyChar != 8; /* only keys for digits and Backspace */
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Places the item text box, the order-key box and the required checkbox inside the
        /// inherited panel2, and hooks the order-key KeyPress filter.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbOrderKey = new TextBox();
            this.label1 = new Label();
            this.label3 = new Label();
            this.tbItem = new TextBox();
            this.cbRequired = new CheckBox();
            this.infoGroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new Size(316, 114);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbRequired);
            this.panel2.Controls.Add(this.tbItem);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.tbOrderKey);
            this.panel2.Size = new Size(310, 95);
            // 
            // tbOrderKey
            // 
            this.tbOrderKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbOrderKey.BorderStyle = BorderStyle.FixedSingle;
            this.tbOrderKey.Location = new Point(131, 37);
            this.tbOrderKey.MaxLength = 30;
            this.tbOrderKey.Name = "tbOrderKey";
            this.tbOrderKey.Size = new Size(169, 20);
            this.tbOrderKey.TabIndex = 3;
            this.tbOrderKey.KeyPress += new KeyPressEventHandler(this.tbOrderKey_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(98, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Наименование:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(13, 39);
            this.label3.Name = "label3";
            this.label3.Size = new Size(111, 15);
            this.label3.TabIndex = 2;
            this.label3.Text = "Ключ сортировки:";
            // 
            // tbItem
            // 
            this.tbItem.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbItem.BorderStyle = BorderStyle.FixedSingle;
            this.tbItem.Location = new Point(131, 11);
            this.tbItem.MaxLength = 100;
            this.tbItem.Name = "tbItem";
            this.tbItem.Size = new Size(169, 20);
            this.tbItem.TabIndex = 1;
            // 
            // cbRequired
            // 
            this.cbRequired.FlatStyle = FlatStyle.Flat;
            this.cbRequired.Location = new Point(16, 65);
            this.cbRequired.Name = "cbRequired";
            this.cbRequired.Size = new Size(271, 27);
            this.cbRequired.TabIndex = 4;
            this.cbRequired.Text = "Обязателен для заполнения";
            // 
            // AddModifyClientFormItemForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(326, 177);
            this.Name = "AddModifyClientFormItemForm";
            this.Text = "Пункт анкеты";
            this.infoGroupBox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
