/*
 * A modal dialog asks for a quantity of measured goods and shows the unit name next to the input
 * box. Callers call one of the Execute overloads, which fills the QuantityTextBox and calls
 * ShowDialog. The FormClosing handler keeps an OK close from going through until the entry passes
 * validation. Once OK is returned, callers read PackQuantity.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.Forms;

namespace QuaneRen.MP2003.DocManager.Forms
{
    /// <summary>
    /// Форма для ввода кол-ва измеряемого товара.
    /// </summary>
    internal class QuantityForm : Form
    {
        #region Поля

        private Quantity initialQuantity;

        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private Panel panel3;
        private QuantityTextBox ctlQuantity;
        private Label label3;
        private Label lblUnitName;

        #endregion;

        #region Конструктор

        /// <summary>
        /// Конструктор формы.
        /// </summary>
        public QuantityForm()
        {
            InitializeComponent();
        }

        #endregion;

        #region Свойства

        public Quantity PackQuantity
        {
            // The value is read from the text box each time it is asked for, not stored when the
            // dialog closes.
            get { return ctlQuantity.Quantity; }
        }

        #endregion;

        #region Методы

        public DialogResult Execute(Quantity initialQuantity)
        {
            this.initialQuantity = initialQuantity;

            this.lblUnitName.Text = initialQuantity.UnitName;

            this.ctlQuantity.Quantity = initialQuantity;
            // The text is selected before the dialog opens, so the user's first keystroke replaces
            // the value already there.
            this.ctlQuantity.SelectAll();
            this.ctlQuantity.Focus();

            return this.ShowDialog();
        }

        public DialogResult Execute (
            string quantity, 
            string unitName, 
            Quantity.QuantityTypes quantityType, 
            Quantity.PartialTypes partialType
            )
        {
            // Starts from zero for the quantity and partial types; the passed text is then shown.
            this.initialQuantity = new Quantity(0, quantityType, partialType);

            this.lblUnitName.Text = unitName;

            this.ctlQuantity.Quantity = initialQuantity;
            // Text is set after Quantity, so the box opens showing the caller's string rather than
            // the zero quantity.
            this.ctlQuantity.Text = quantity;
            this.ctlQuantity.SelectAll();
            this.ctlQuantity.Focus();

            return this.ShowDialog();
        }

        #endregion;

        #region Закрытие формы

        /// <summary>
        /// Checks run in order, and the first failure returns false with its own message. For
        /// example, "0" passes the empty and format checks and fails only the zero-amount check.
        /// </summary>
        private bool ValidateQuantity()
        {
            if (ctlQuantity.Text.Length == 0)
            {
                MPMessage.ShowWarning(CultureStrings.PackQuantityNotEntered);
                return false;
            }

            if (!ctlQuantity.ValidateValue())
            {
                MPMessage.ShowWarning(CultureStrings.InvalidPackQuantityFormat);
                return false;
            }

            if (this.PackQuantity.Amount == 0)
            {
                MPMessage.ShowInfo(CultureStrings.PackQuantityIsEmpty);
                return false;
            }

            return true;
        }

        private void QuantityForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close is validated. Cancel or Esc closes with no checks, and setting
            // e.Cancel keeps the dialog open.
            if (DialogResult == DialogResult.OK)
                if (!ValidateQuantity())
                    e.Cancel = true;

        }

        #endregion;

        #region Компоненты формы

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter and Esc are mapped to OK and Cancel, whose DialogResult values close the form. The
        /// quantity box accepts at most 9 characters.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QuantityForm));
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.panel3 = new Panel();
            this.ctlQuantity = new QuantityTextBox();
            this.label3 = new Label();
            this.lblUnitName = new Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = (Image)resources.GetObject("btnCancel.Image");
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(156, 67);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(125, 34);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отменить";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Image = (Image)resources.GetObject("btnOK.Image");
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(4, 67);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(125, 34);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Принять";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.BorderStyle = BorderStyle.FixedSingle;
            this.panel3.Location = new Point(3, 60);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(280, 2);
            this.panel3.TabIndex = 37;
            // 
            // ctlQuantity
            // 
            this.ctlQuantity.BorderStyle = BorderStyle.FixedSingle;
            this.ctlQuantity.Location = new Point(88, 14);
            this.ctlQuantity.MaxLength = 9;
            this.ctlQuantity.Name = "ctlQuantity";
            this.ctlQuantity.Size = new Size(150, 20);
            this.ctlQuantity.TabIndex = 0;
            this.ctlQuantity.Text = "1";
            // 
            // label3
            // 
            this.label3.ImeMode = ImeMode.NoControl;
            this.label3.Location = new Point(2, 14);
            this.label3.Name = "label3";
            this.label3.Size = new Size(86, 16);
            this.label3.TabIndex = 43;
            this.label3.Text = "Количество :";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblUnitName
            // 
            this.lblUnitName.AutoSize = true;
            this.lblUnitName.Location = new Point(244, 17);
            this.lblUnitName.Name = "lblUnitName";
            this.lblUnitName.Size = new Size(20, 13);
            this.lblUnitName.TabIndex = 44;
            this.lblUnitName.Text = "шт";
            // 
            // QuantityForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 105);
            this.Controls.Add(this.lblUnitName);
            this.Controls.Add(this.ctlQuantity);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuantityForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Количество товара";
            this.FormClosing += new FormClosingEventHandler(this.QuantityForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion;
    }
}
