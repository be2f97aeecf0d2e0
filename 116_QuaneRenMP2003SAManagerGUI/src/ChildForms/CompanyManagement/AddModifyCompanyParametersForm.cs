/*
 * Modal dialog for adding or editing a company. AddModifyCompanyParameters copies the Company into
 * the text boxes and check box, shows the dialog, and writes the values back only when it closes
 * with OK. The purchase price level combo is filled separately by the PriceLevelList setter, which
 * runs through DoOperationTheViewThread and preselects the company's stored level. DataIsValid
 * requires a name that is not blank and, when price levels are switched on, a chosen level.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    public sealed class AddModifyCompanyParametersForm : AddModifyTemplateForm, IAddModifyCompanyView
    {
        /// <summary>
        /// Set by AddModifyCompanyParameters so that the PriceLevelList setter can preselect this
        /// company's level. It is null until then.
        /// </summary>
        private Company _company;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbName;
        private FixedSingleComboBox cbPriceLevels;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbSName;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbCertificateNum;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbMailAddr;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbJuridicalAddr;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbPhones;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbRegistryNum;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbTaxNum;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private CheckBox cbUsePriceLevels;
        private CheckBox cbPayVat;

        public AddModifyCompanyParametersForm(Form owner, string captionText)
            : base(owner)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set after InitializeComponent, which assigns its own Text and would otherwise
            // overwrite the caption.
            Text = captionText;
        }

        public DialogResult AddModifyCompanyParameters(Company company)
        {
            _company = company;

            // cbUsePriceLevels and cbPriceLevels are not set here. PriceLevelList does that once
            // the level list is bound.
            tbName.Text = company.Name;
            tbSName.Text = company.ShortName;
            tbCertificateNum.Text = company.CertificateNumber;
            tbMailAddr.Text = company.MailAddress;
            tbJuridicalAddr.Text = company.JuridicalAddress;
            tbPhones.Text = company.Phones;
            tbRegistryNum.Text = company.RegistryNumber;
            tbTaxNum.Text = company.TaxIdentNumber;
            cbPayVat.Checked = company.PayVat;

            DialogResult dialogResult = ShowDialog();
            // Any other result leaves company unchanged.
            if (dialogResult == DialogResult.OK)
            {
                company.Name = tbName.Text;
                company.ShortName = tbSName.Text;
                company.CertificateNumber = tbCertificateNum.Text;
                company.MailAddress = tbMailAddr.Text;
                company.JuridicalAddress = tbJuridicalAddr.Text;
                company.Phones = tbPhones.Text;
                company.RegistryNumber = tbRegistryNum.Text;
                company.TaxIdentNumber = tbTaxNum.Text;
                company.PayVat = cbPayVat.Checked;
                if (cbUsePriceLevels.Checked)
                {
                    // SelectedValue is the Id of the chosen PriceLevel, because ValueMember is set
                    // to Id. When the box is unchecked, null is stored instead, whatever the combo
                    // shows.
                    company.PurchasePriceLevel = (int?) cbPriceLevels.SelectedValue;
                }else
                {
                    company.PurchasePriceLevel = null;
                }
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            string message;

            string name = tbName.Text;
            // Trim makes a name of only spaces, such as "   ", count as empty. Each check shows
            // its message and returns at once, so only the first problem is reported.
            if (name.Trim().Length == 0)
            {
                message = UIResourceManager.GetString(7810);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            // SelectedIndex -1 means the box is ticked but no level is picked.
            if (cbUsePriceLevels.Checked && (cbPriceLevels.SelectedIndex == -1))
            {
                message = UIResourceManager.GetString(7811);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            return true;
        }

        #region IAddModifyCompanyView members

        public PriceLevel[] PriceLevelList
        {
            set
            {
                MethodInvoker setDataSourceThrougMethodInvoker =
                    () =>
                        {
                            // DisplayMember and ValueMember are set before DataSource, so the
                            // combo shows names and yields Ids from the moment it is bound.
                            cbPriceLevels.DisplayMember = "Name";
                            cbPriceLevels.ValueMember = "Id";
                            cbPriceLevels.DataSource = value;

                            // If the list arrives before AddModifyCompanyParameters has run,
                            // _company is null and nothing is preselected. A company without a
                            // stored level also leaves the box unchecked.
                            if (_company != null)
                            {
                                if (_company.PurchasePriceLevel.HasValue)
                                {
                                    // Ticking the box fires cbUsePriceLevels_CheckedChanged, which
                                    // enables the combo before its value is set.
                                    cbUsePriceLevels.Checked = true;
                                    cbPriceLevels.SelectedValue = _company.PurchasePriceLevel.Value;
                                }
                            }
                        };
                DoOperationTheViewThread(setDataSourceThrougMethodInvoker);
            }
        }

        #endregion

        private void cbUsePriceLevels_CheckedChanged(object sender, System.EventArgs e)
        {
            // The combo starts disabled in the designer and then follows the box both ways.
            cbPriceLevels.Enabled = cbUsePriceLevels.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label4 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.cbPriceLevels = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTaxNum = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbRegistryNum = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbPhones = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbJuridicalAddr = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbMailAddr = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbCertificateNum = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbSName = new System.Windows.Forms.TextBox();
            this.cbUsePriceLevels = new System.Windows.Forms.CheckBox();
            this.cbPayVat = new System.Windows.Forms.CheckBox();
            this.infoGroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new System.Drawing.Size(466, 334);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbPayVat);
            this.panel2.Controls.Add(this.cbUsePriceLevels);
            this.panel2.Controls.Add(this.label9);
            this.panel2.Controls.Add(this.tbSName);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.tbCertificateNum);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.tbMailAddr);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.tbJuridicalAddr);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.tbPhones);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.tbRegistryNum);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.tbTaxNum);
            this.panel2.Controls.Add(this.cbPriceLevels);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.tbName);
            this.panel2.Size = new System.Drawing.Size(460, 315);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(11, 14);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Наименование:";
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbName.Location = new System.Drawing.Point(180, 12);
            this.tbName.MaxLength = 100;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(269, 20);
            this.tbName.TabIndex = 1;
            // 
            // cbPriceLevels
            // 
            this.cbPriceLevels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPriceLevels.Enabled = false;
            this.cbPriceLevels.FormattingEnabled = true;
            this.cbPriceLevels.Items.AddRange(new object[] {
            "процентах",
            "гривнах (на цену)",
            "уровень цен",
            "гривнах (на сумму)"});
            this.cbPriceLevels.Location = new System.Drawing.Point(180, 73);
            this.cbPriceLevels.Name = "cbPriceLevels";
            this.cbPriceLevels.Size = new System.Drawing.Size(269, 21);
            this.cbPriceLevels.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(11, 255);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "УНП:";
            // 
            // tbTaxNum
            // 
            this.tbTaxNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTaxNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTaxNum.Location = new System.Drawing.Point(180, 253);
            this.tbTaxNum.MaxLength = 30;
            this.tbTaxNum.Name = "tbTaxNum";
            this.tbTaxNum.Size = new System.Drawing.Size(269, 20);
            this.tbTaxNum.TabIndex = 17;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(11, 225);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "ЕГРПОУ:";
            // 
            // tbRegistryNum
            // 
            this.tbRegistryNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbRegistryNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbRegistryNum.Location = new System.Drawing.Point(180, 223);
            this.tbRegistryNum.MaxLength = 30;
            this.tbRegistryNum.Name = "tbRegistryNum";
            this.tbRegistryNum.Size = new System.Drawing.Size(269, 20);
            this.tbRegistryNum.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(11, 195);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(63, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Телефоны:";
            // 
            // tbPhones
            // 
            this.tbPhones.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPhones.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbPhones.Location = new System.Drawing.Point(180, 193);
            this.tbPhones.MaxLength = 30;
            this.tbPhones.Name = "tbPhones";
            this.tbPhones.Size = new System.Drawing.Size(269, 20);
            this.tbPhones.TabIndex = 13;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(11, 165);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(111, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Юридический адрес:";
            // 
            // tbJuridicalAddr
            // 
            this.tbJuridicalAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbJuridicalAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbJuridicalAddr.Location = new System.Drawing.Point(180, 163);
            this.tbJuridicalAddr.MaxLength = 100;
            this.tbJuridicalAddr.Name = "tbJuridicalAddr";
            this.tbJuridicalAddr.Size = new System.Drawing.Size(269, 20);
            this.tbJuridicalAddr.TabIndex = 11;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(11, 135);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(93, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Почтовый адрес:";
            // 
            // tbMailAddr
            // 
            this.tbMailAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMailAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbMailAddr.Location = new System.Drawing.Point(180, 133);
            this.tbMailAddr.MaxLength = 100;
            this.tbMailAddr.Name = "tbMailAddr";
            this.tbMailAddr.Size = new System.Drawing.Size(269, 20);
            this.tbMailAddr.TabIndex = 9;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label8.Location = new System.Drawing.Point(11, 105);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(123, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "Номер свидетельства:";
            // 
            // tbCertificateNum
            // 
            this.tbCertificateNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCertificateNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbCertificateNum.Location = new System.Drawing.Point(180, 103);
            this.tbCertificateNum.MaxLength = 100;
            this.tbCertificateNum.Name = "tbCertificateNum";
            this.tbCertificateNum.Size = new System.Drawing.Size(269, 20);
            this.tbCertificateNum.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label9.Location = new System.Drawing.Point(11, 44);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(129, 13);
            this.label9.TabIndex = 2;
            this.label9.Text = "Краткое наименование:";
            // 
            // tbSName
            // 
            this.tbSName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSName.Location = new System.Drawing.Point(180, 42);
            this.tbSName.MaxLength = 100;
            this.tbSName.Name = "tbSName";
            this.tbSName.Size = new System.Drawing.Size(269, 20);
            this.tbSName.TabIndex = 3;
            // 
            // cbUsePriceLevels
            // 
            this.cbUsePriceLevels.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbUsePriceLevels.Location = new System.Drawing.Point(14, 73);
            this.cbUsePriceLevels.Name = "cbUsePriceLevels";
            this.cbUsePriceLevels.Size = new System.Drawing.Size(145, 21);
            this.cbUsePriceLevels.TabIndex = 4;
            this.cbUsePriceLevels.Text = "Закупочные цены:";
            this.cbUsePriceLevels.CheckedChanged += new System.EventHandler(this.cbUsePriceLevels_CheckedChanged);
            // 
            // cbPayVat
            // 
            this.cbPayVat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbPayVat.Location = new System.Drawing.Point(14, 273);
            this.cbPayVat.Name = "cbPayVat";
            this.cbPayVat.Size = new System.Drawing.Size(167, 28);
            this.cbPayVat.TabIndex = 18;
            this.cbPayVat.Text = "Плательщик НДС";
            // 
            // AddModifyCompanyParametersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 397);
            this.Name = "AddModifyCompanyParametersForm";
            this.Text = "AddModifyCompanyParametersForm";
            this.infoGroupBox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
