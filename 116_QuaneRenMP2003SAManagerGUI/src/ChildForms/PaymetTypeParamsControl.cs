/*
 * A WinForms control that edits the settings of one payment type: a use checkbox, a name, three
 * option flags, an additional-payment flag, an image and a sort index. Most public properties read
 * and write the child controls directly, so the values live in those controls. The only separate
 * state is the enabled flag behind CbParamsEnabled. Checking cbUse enables the whole parameters
 * group, while CbParamsEnabled separately enables the three option checkboxes. InitializeComponent
 * must run before any property is touched, since every property reaches into a child control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public class PaymetTypeParamsControl : UserControl
    {
        bool cbParamsEnabled = false;

        public PaymetTypeParamsControl()
        {
            InitializeComponent();
            // This runs after InitializeComponent so the checkboxes exist. It keeps the three
            // option flags disabled, even once cbUse enables the group, until a caller sets this
            // to true.
            CbParamsEnabled = false;
        }

        /// <summary>
        /// Only the no-fiscal, bonus and bank-terminal checkboxes follow this flag; the name,
        /// image, sort key and additional-payment box depend on groupBox1.Enabled alone.
        /// </summary>
        public bool CbParamsEnabled
        {
            get
            {
                return cbParamsEnabled;
            }
            set
            {
                cbParamsEnabled = value;
                cbNoFiscal.Enabled = cbParamsEnabled;
                cbBonus.Enabled = cbParamsEnabled;
                cbBankTerminal.Enabled = cbParamsEnabled;
            }
        }

        public bool IsNoFiscal
        {
            get
            {
                return cbNoFiscal.Checked;
            }
            set
            {
                cbNoFiscal.Checked = value;
            }
        }

        public bool IsBonus
        {
            get
            {
                return cbBonus.Checked;
            }
            set
            {
                cbBonus.Checked = value;
            }
        }

        public bool IsBankTerminal
        {
            get
            {
                return cbBankTerminal.Checked;
            }
            set
            {
                cbBankTerminal.Checked = value;
            }
        }

        public bool IsAdditionalPyment
        {
            get
            {
                return cbIsAdditionalPayment.Checked;
            }
            set
            {
                cbIsAdditionalPayment.Checked = value;
            }
        }

        /// <summary>
        /// This only hides the checkbox and does not clear it, so IsAdditionalPyment still returns
        /// whatever was last checked.
        /// </summary>
        public bool IsAdditionalPymentVisible
        {
            get
            {
                return cbIsAdditionalPayment.Visible;
            }
            set
            {
                cbIsAdditionalPayment.Visible = value;
            }
        }

        public bool UsePayment
        {
            get
            {
                return cbUse.Checked;
            }
            set
            {
                cbUse.Checked = value;
            }
        }

        public string UsePaymentName
        {
            get
            {
                return cbUse.Text;
            }
            set
            {
                cbUse.Text = value;
            }
        }

        public string PaymentName
        {
            get
            {
                return tbName.Text;
            }
            set
            {
                tbName.Text = value;
            }
        }

        public Image Image
        {
            get
            {
                return pictureBox1.Image;
            }
            set
            {
                pictureBox1.Image = value;
            }
        }

        /// <summary>
        /// Индекс сортировки
        /// </summary>
        public int? SortKey
        {
            // Blank or whitespace text gives null, and text that does not parse gives -1; for
            // example " 7 " gives 7 and "12a" gives -1. MaxLength 9 keeps typed digits within
            // Int32 range.
            get
            {
                try
                {
                    string sortKeyRaw = sortKeyTextBox.Text?.Trim();
                    if (string.IsNullOrEmpty(sortKeyRaw)) { return null; }

                    return Convert.ToInt32(sortKeyRaw);
                }
                catch { return -1; }
            }
            set
            {
                // A null SortKey writes an empty box, which the getter reads back as null.
                this.sortKeyTextBox.Text = value.ToString() ?? string.Empty;
            }
        }

        private void cbUse_CheckedChanged(object sender, EventArgs e)
        {
            // groupBox1 starts disabled, so the parameters are editable only while cbUse is
            // checked; setting UsePayment from code fires this too.
            groupBox1.Enabled = cbUse.Checked;
        }

        private void btnImageClear_Click(object sender, EventArgs e)
        {
            pictureBox1.Image = null;
        }

        private void btnImage_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the current image in place.
            if (openImageDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                // If the file cannot be loaded as an image, the error is shown with the control's
                // Text as the caption, and the previous image stays.
                pictureBox1.Image = Image.FromFile(openImageDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

#region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Disposes the components container when disposing, then lets the base class release the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with groupBox1 disabled and the sort key box set to "0", so a new
        /// control reports SortKey 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbUse = new CheckBox();
            this.tbName = new TextBox();
            this.pictureBox1 = new PictureBox();
            this.label1 = new Label();
            this.cbNoFiscal = new CheckBox();
            this.cbBankTerminal = new CheckBox();
            this.cbBonus = new CheckBox();
            this.btnImage = new Button();
            this.groupBox1 = new GroupBox();
            this.cbIsAdditionalPayment = new CheckBox();
            this.btnImageClear = new Button();
            openImageDialog = new OpenFileDialog();
            this.sortKeyTextBox = new TextBox();
            this.label2 = new Label();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbUse
            // 
            this.cbUse.AutoSize = true;
            this.cbUse.Location = new Point(3, 15);
            this.cbUse.Name = "cbUse";
            this.cbUse.Size = new Size(99, 17);
            this.cbUse.TabIndex = 0;
            this.cbUse.Text = "Использовать";
            this.cbUse.UseVisualStyleBackColor = true;
            this.cbUse.CheckedChanged += new EventHandler(this.cbUse_CheckedChanged);
            // 
            // tbName
            // 
            this.tbName.Location = new Point(72, 18);
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(273, 20);
            this.tbName.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.Location = new Point(371, 11);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(50, 47);
            this.pictureBox1.TabIndex = 87;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(57, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Название";
            // 
            // cbNoFiscal
            // 
            this.cbNoFiscal.AutoSize = true;
            this.cbNoFiscal.Location = new Point(13, 41);
            this.cbNoFiscal.Name = "cbNoFiscal";
            this.cbNoFiscal.Size = new Size(102, 17);
            this.cbNoFiscal.TabIndex = 2;
            this.cbNoFiscal.Text = "Нефискальная";
            this.cbNoFiscal.UseVisualStyleBackColor = true;
            // 
            // cbBankTerminal
            // 
            this.cbBankTerminal.AutoSize = true;
            this.cbBankTerminal.Location = new Point(214, 41);
            this.cbBankTerminal.Name = "cbBankTerminal";
            this.cbBankTerminal.Size = new Size(131, 17);
            this.cbBankTerminal.TabIndex = 4;
            this.cbBankTerminal.Text = "Исп. банк. терминал";
            this.cbBankTerminal.UseVisualStyleBackColor = true;
            // 
            // cbBonus
            // 
            this.cbBonus.AutoSize = true;
            this.cbBonus.Location = new Point(126, 41);
            this.cbBonus.Name = "cbBonus";
            this.cbBonus.Size = new Size(84, 17);
            this.cbBonus.TabIndex = 3;
            this.cbBonus.Text = "Как скидка";
            this.cbBonus.UseVisualStyleBackColor = true;
            // 
            // btnImage
            // 
            this.btnImage.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.btnImage.FlatStyle = FlatStyle.Flat;
            this.btnImage.Location = new Point(427, 37);
            this.btnImage.Name = "btnImage";
            this.btnImage.Size = new Size(44, 21);
            this.btnImage.TabIndex = 5;
            this.btnImage.Text = "...";
            this.btnImage.TextAlign = ContentAlignment.TopCenter;
            this.btnImage.UseVisualStyleBackColor = true;
            this.btnImage.Click += new EventHandler(this.btnImage_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.sortKeyTextBox);
            this.groupBox1.Controls.Add(this.cbIsAdditionalPayment);
            this.groupBox1.Controls.Add(this.btnImageClear);
            this.groupBox1.Controls.Add(this.tbName);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Controls.Add(this.btnImage);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbBonus);
            this.groupBox1.Controls.Add(this.cbNoFiscal);
            this.groupBox1.Controls.Add(this.cbBankTerminal);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new Point(108, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(560, 82);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Параметры";
            // 
            // cbIsAdditionalPayment
            // 
            this.cbIsAdditionalPayment.AutoSize = true;
            this.cbIsAdditionalPayment.Location = new Point(13, 59);
            this.cbIsAdditionalPayment.Name = "cbIsAdditionalPayment";
            this.cbIsAdditionalPayment.Size = new Size(114, 17);
            this.cbIsAdditionalPayment.TabIndex = 88;
            this.cbIsAdditionalPayment.Text = "Дополнительный";
            this.cbIsAdditionalPayment.UseVisualStyleBackColor = true;
            // 
            // btnImageClear
            // 
            this.btnImageClear.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.btnImageClear.FlatStyle = FlatStyle.Flat;
            this.btnImageClear.Location = new Point(477, 28);
            this.btnImageClear.Name = "btnImageClear";
            this.btnImageClear.Size = new Size(77, 30);
            this.btnImageClear.TabIndex = 6;
            this.btnImageClear.Text = "Очистить";
            this.btnImageClear.TextAlign = ContentAlignment.TopCenter;
            this.btnImageClear.UseVisualStyleBackColor = true;
            this.btnImageClear.Click += new EventHandler(this.btnImageClear_Click);
            // 
            // sortKeyTextBox
            // 
            this.sortKeyTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.sortKeyTextBox.Location = new Point(302, 58);
            this.sortKeyTextBox.MaxLength = 9;
            this.sortKeyTextBox.Name = "sortKeyTextBox";
            this.sortKeyTextBox.Size = new Size(43, 20);
            this.sortKeyTextBox.TabIndex = 89;
            this.sortKeyTextBox.Text = "0";
            // 
            // label2
            // 
            this.label2.ImeMode = ImeMode.NoControl;
            this.label2.Location = new Point(185, 60);
            this.label2.Name = "label2";
            this.label2.Size = new Size(111, 17);
            this.label2.TabIndex = 90;
            this.label2.Text = "Индекс сортировки:";
            // 
            // PaymetTypeParamsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbUse);
            this.Name = "PaymetTypeParamsControl";
            this.Size = new Size(668, 85);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// These child controls are created in InitializeComponent, and the public properties above
        /// read and write them directly.
        /// </summary>
        private CheckBox cbUse;
        private Button btnImage;
        private CheckBox cbNoFiscal;
        private CheckBox cbBankTerminal;
        private CheckBox cbBonus;
        private Label label1;
        private TextBox tbName;
        private PictureBox pictureBox1;
        private GroupBox groupBox1;
        private Button btnImageClear;
        private OpenFileDialog openImageDialog;
        private CheckBox cbIsAdditionalPayment;
        private TextBox sortKeyTextBox;
        private Label label2;
        #endregion
    }
}
