/*
 * Edits a CompanyRequest, either one passed to EditRequest or a new one from CompanyRequest.Create
 * with the current user session. Init copies the request's fields into the controls. The "На
 * основании..." button can refill every control from a Company picked in CompanyForm, and it also
 * records that company's ID. When the dialog closes with OK, ValidateData must pass or the close
 * is cancelled. After that, SetRequestData writes the controls back into the same request object.
 * Any other close leaves the request's fields unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
    public class CompanyRequestForm : Form
    {
        #region ======== [Поля] =================================================
        private CompanyRequest request;
        #endregion
        #region ======== [Поля компонент контролов] ===========================
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Button btnCancel;
        private Button btnOK;
        private Panel panel2;
        private Label label1;
        private Label label2;
        private TextBox ctlName;
        private TextBox ctlSName;
        private TextBox ctlCertificateNum;
        private TextBox ctlTaxIdentNum;
        private Label label3;
        private Label label4;
        private TextBox ctlPhones;
        private TextBox ctlMailAddress;
        private Label label5;
        private Label label6;
        private TextBox ctlJuridicalAddress;
        private TextBox ctlRegistryNum;
        private Label label7;
        private Label label8;        
        private CheckBox ctlPayVAT;
        private Button btnCompany;
        #endregion ==============================================================

        // Значения имени и сокращенного имени, заданные при создании новой заявки.
        private string defaultCompanyName = "";
        private string defaultCompanySName = "";

        /// <summary>
        /// Stays null unless a company is picked; only then does SetRequestData overwrite
        /// request.CompanyID, so an edited request otherwise keeps its own ID.
        /// </summary>
        private int? companyID = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        public CompanyRequestForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Заявка.
        /// </summary>
        public CompanyRequest CompanyRequest
        {
            // Returns the object given to EditRequest or made by CreateRequest; it is null before
            // either is called, and its fields are changed only on an OK close.
            get { return request; }
        }

        /// <summary>
        /// Редактирование существующей заявки.
        /// </summary>
        /// <param name="request">Заявка</param>
        public DialogResult EditRequest(CompanyRequest request)
        {
            // The request has to be stored before ShowDialog, because FormClosing writes the
            // edited values into it.
            this.request = request;
            Init(request);
            return ShowDialog();
        }

        /// <summary>
        /// Создание новой заявки.
        /// </summary>
        public DialogResult CreateRequest()
        {
            request = CompanyRequest.Create(Program.UserSession);
            // The defaults are captured right after Create, so ctlName_Enter can tell whether the
            // user has changed the names since then.
            defaultCompanyName = request.CompanyName;
            defaultCompanySName = request.CompanySName;
            Init(request);
            return ShowDialog();
        }

        /// <summary>
        /// Инициализация формы данными документа
        /// </summary>
        private void Init(CompanyRequest request)
        {
            ctlSName.Text = request.CompanySName;
            ctlName.Text = request.CompanyName;
            ctlTaxIdentNum.Text = request.TaxIdentNum;
            ctlCertificateNum.Text = request.CertificateNum;
            ctlRegistryNum.Text = request.RegistryNum;
            ctlJuridicalAddress.Text = request.JuridicalAddress;
            ctlMailAddress.Text = request.MailAddress;
            ctlPhones.Text = request.Phones;
            ctlPayVAT.Checked = request.PayVAT;
        }

        /// <summary>
        /// Инициализация формы данными контрагента
        /// </summary>
        private void Init(Company company)
        {
            // The picked company's ID is kept and later written to the request in SetRequestData.
            companyID = company.CompanyID;
            ctlSName.Text = company.CompanySName;
            ctlName.Text = company.CompanyName;
            ctlTaxIdentNum.Text = company.TaxIdentNum;
            ctlCertificateNum.Text = company.CertificateNum;
            ctlRegistryNum.Text = company.RegistryNum;
            ctlJuridicalAddress.Text = company.JuridicalAddress;
            ctlMailAddress.Text = company.MailAddress;
            ctlPhones.Text = company.Phones;
            ctlPayVAT.Checked = company.PayVAT;
        }

        /// <summary>
        /// Установка данных в заявку.
        /// </summary>
        private void SetRequestData()
        {
            if (companyID.HasValue)
            {
                request.CompanyID = companyID;
            }
            // TargetSystem is read from the profile settings on each OK, replacing the request's
            // previous value.
            request.TargetSystem = ProfileSettings.GetUniqueInstance().CompanyTargetSystem;
            request.CompanySName = ctlSName.Text;
            request.CompanyName = ctlName.Text;
            request.TaxIdentNum = ctlTaxIdentNum.Text;
            request.CertificateNum = ctlCertificateNum.Text;
            request.RegistryNum = ctlRegistryNum.Text;
            request.JuridicalAddress = ctlJuridicalAddress.Text;
            request.MailAddress = ctlMailAddress.Text;
            request.Phones = ctlPhones.Text;
            request.PayVAT = ctlPayVAT.Checked;
        }

        /// <summary>
        /// Проверка данных в заявке перед сохранением.
        /// </summary>
        /// <returns>true - данные ок, false - есть ошибки</returns>
        private bool ValidateData()
        {
            // A blank or whitespace-only full name fails; the other fields are not checked.
            if (ctlName.Text.Trim().Length == 0)
            {
                MPMessage.ShowWarning(CultureStrings.CompanyNameIsEmpty);
                return false;
            }
            return true;
        }

        private void CompanyRequestForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (!ValidateData())
                {
                    // Cancelling keeps the dialog open so the user can correct the name.
                    e.Cancel = true;
                    return;
                }
            }

            // This point is reached only with valid data on OK; Cancel or the close box skips the
            // write-back.
            if (DialogResult == DialogResult.OK)
                SetRequestData();
        }

        private void CompanyRequestForm_Shown(object sender, EventArgs e)
        {
            // The short name comes first in the tab order; selecting its text lets typing replace
            // it.
            ctlSName.SelectAll();
            ctlSName.Focus();
        }

        private void ctlName_Enter(object sender, EventArgs e)
        {
            // Fills the full name from the short name while the full name is still at its default.
            // In edit mode both defaults are "", so with an empty full name and a short name
            // "Alpha", entering the field sets it to "Alpha". A full name the user has changed is
            // left alone.
            if (ctlName.Text == defaultCompanyName && ctlSName.Text != defaultCompanySName)
            {
                ctlName.Text = ctlSName.Text;
            }
        }

        private void btnCompany_Click(object sender, EventArgs e)
        {
            try
            {
                CompanyForm frm = new CompanyForm();
                // Any result other than OK leaves the controls as they are.
                if (frm.Execute(CompanyForm.ModeType.SimpleSelectMode) != DialogResult.OK)
                    return;

                // Overwrites every control, including values the user has already typed.
                Init(frm.Company);
            }
            catch (DocumentException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }
        #region ---------- [Автогенерированый код] ------------------------------------------

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyRequestForm));
            panel1 = new Panel();
            btnCompany = new Button();
            btnCancel = new Button();
            btnOK = new Button();
            panel2 = new Panel();
            ctlPayVAT = new CheckBox();
            ctlPhones = new TextBox();
            ctlMailAddress = new TextBox();
            label5 = new Label();
            label6 = new Label();
            ctlJuridicalAddress = new TextBox();
            ctlRegistryNum = new TextBox();
            label7 = new Label();
            label8 = new Label();
            ctlCertificateNum = new TextBox();
            ctlTaxIdentNum = new TextBox();
            label3 = new Label();
            label4 = new Label();
            ctlName = new TextBox();
            ctlSName = new TextBox();
            label2 = new Label();
            label1 = new Label();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(btnCompany);
            panel1.Controls.Add(btnCancel);
            panel1.Controls.Add(btnOK);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 239);
            panel1.Name = "panel1";
            panel1.Size = new Size(506, 44);
            panel1.TabIndex = 1;
            // 
            // btnCompany
            // 
            btnCompany.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnCompany.Image = (Image)(resources.GetObject("btnCompany.Image"));
            btnCompany.ImageAlign = ContentAlignment.MiddleLeft;
            btnCompany.Location = new Point(3, 5);
            btnCompany.Name = "btnCompany";
            btnCompany.Size = new Size(125, 34);
            btnCompany.TabIndex = 2;
            btnCompany.Text = "На основании...";
            btnCompany.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCompany.UseVisualStyleBackColor = true;
            btnCompany.Click += new EventHandler(btnCompany_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Image = (Image)(resources.GetObject("btnCancel.Image"));
            btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            btnCancel.Location = new Point(374, 4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(125, 34);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Отменить";
            btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Image = (Image)(resources.GetObject("btnOK.Image"));
            btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            btnOK.Location = new Point(243, 4);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(125, 34);
            btnOK.TabIndex = 0;
            btnOK.Text = "Принять";
            btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOK.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            panel2.Controls.Add(ctlPayVAT);
            panel2.Controls.Add(ctlPhones);
            panel2.Controls.Add(ctlMailAddress);
            panel2.Controls.Add(label5);
            panel2.Controls.Add(label6);
            panel2.Controls.Add(ctlJuridicalAddress);
            panel2.Controls.Add(ctlRegistryNum);
            panel2.Controls.Add(label7);
            panel2.Controls.Add(label8);
            panel2.Controls.Add(ctlCertificateNum);
            panel2.Controls.Add(ctlTaxIdentNum);
            panel2.Controls.Add(label3);
            panel2.Controls.Add(label4);
            panel2.Controls.Add(ctlName);
            panel2.Controls.Add(ctlSName);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(label1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(506, 239);
            panel2.TabIndex = 2;
            // 
            // ctlPayVAT
            // 
            ctlPayVAT.AutoSize = true;
            ctlPayVAT.Checked = true;
            ctlPayVAT.CheckState = CheckState.Checked;
            ctlPayVAT.Location = new Point(147, 214);
            ctlPayVAT.Name = "ctlPayVAT";
            ctlPayVAT.Size = new Size(115, 17);
            ctlPayVAT.TabIndex = 8;
            ctlPayVAT.Text = "плательщик НДС";
            ctlPayVAT.UseVisualStyleBackColor = true;
            // 
            // ctlPhones
            // 
            ctlPhones.BorderStyle = BorderStyle.FixedSingle;
            ctlPhones.Location = new Point(147, 187);
            ctlPhones.MaxLength = 50;
            ctlPhones.Name = "ctlPhones";
            ctlPhones.Size = new Size(353, 20);
            ctlPhones.TabIndex = 7;
            // 
            // ctlMailAddress
            // 
            ctlMailAddress.BorderStyle = BorderStyle.FixedSingle;
            ctlMailAddress.Location = new Point(147, 162);
            ctlMailAddress.MaxLength = 50;
            ctlMailAddress.Name = "ctlMailAddress";
            ctlMailAddress.Size = new Size(353, 20);
            ctlMailAddress.TabIndex = 6;
            // 
            // label5
            // 
            label5.Location = new Point(8, 188);
            label5.Name = "label5";
            label5.Size = new Size(136, 13);
            label5.TabIndex = 13;
            label5.Text = "Телефоны:";
            label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            label6.Location = new Point(44, 162);
            label6.Name = "label6";
            label6.Size = new Size(100, 13);
            label6.TabIndex = 12;
            label6.Text = "Почтовый адрес:";
            label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlJuridicalAddress
            // 
            ctlJuridicalAddress.BorderStyle = BorderStyle.FixedSingle;
            ctlJuridicalAddress.Location = new Point(147, 136);
            ctlJuridicalAddress.MaxLength = 50;
            ctlJuridicalAddress.Name = "ctlJuridicalAddress";
            ctlJuridicalAddress.Size = new Size(353, 20);
            ctlJuridicalAddress.TabIndex = 5;
            // 
            // ctlRegistryNum
            // 
            ctlRegistryNum.BorderStyle = BorderStyle.FixedSingle;
            ctlRegistryNum.Location = new Point(147, 111);
            ctlRegistryNum.MaxLength = 50;
            ctlRegistryNum.Name = "ctlRegistryNum";
            ctlRegistryNum.Size = new Size(353, 20);
            ctlRegistryNum.TabIndex = 4;
            // 
            // label7
            // 
            label7.Location = new Point(8, 137);
            label7.Name = "label7";
            label7.Size = new Size(136, 13);
            label7.TabIndex = 9;
            label7.Text = "Юридический адрес:";
            label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            label8.Location = new Point(44, 111);
            label8.Name = "label8";
            label8.Size = new Size(100, 13);
            label8.TabIndex = 8;
            label8.Text = "ЕГРПОУ:";
            label8.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlCertificateNum
            // 
            ctlCertificateNum.BorderStyle = BorderStyle.FixedSingle;
            ctlCertificateNum.Location = new Point(147, 85);
            ctlCertificateNum.MaxLength = 50;
            ctlCertificateNum.Name = "ctlCertificateNum";
            ctlCertificateNum.Size = new Size(353, 20);
            ctlCertificateNum.TabIndex = 3;
            // 
            // ctlTaxIdentNum
            // 
            ctlTaxIdentNum.BorderStyle = BorderStyle.FixedSingle;
            ctlTaxIdentNum.Location = new Point(147, 60);
            ctlTaxIdentNum.MaxLength = 50;
            ctlTaxIdentNum.Name = "ctlTaxIdentNum";
            ctlTaxIdentNum.Size = new Size(353, 20);
            ctlTaxIdentNum.TabIndex = 2;
            // 
            // label3
            // 
            label3.Location = new Point(8, 86);
            label3.Name = "label3";
            label3.Size = new Size(136, 13);
            label3.TabIndex = 5;
            label3.Text = "Номер свидетельства:";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.Location = new Point(44, 60);
            label4.Name = "label4";
            label4.Size = new Size(100, 13);
            label4.TabIndex = 4;
            label4.Text = "ИНН:";
            label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlName
            // 
            ctlName.BorderStyle = BorderStyle.FixedSingle;
            ctlName.Location = new Point(147, 34);
            ctlName.MaxLength = 50;
            ctlName.Name = "ctlName";
            ctlName.Size = new Size(353, 20);
            ctlName.TabIndex = 1;
            ctlName.Enter += new EventHandler(ctlName_Enter);
            // 
            // ctlSName
            // 
            ctlSName.BorderStyle = BorderStyle.FixedSingle;
            ctlSName.Location = new Point(147, 9);
            ctlSName.MaxLength = 50;
            ctlSName.Name = "ctlSName";
            ctlSName.Size = new Size(353, 20);
            ctlSName.TabIndex = 0;
            // 
            // label2
            // 
            label2.Location = new Point(8, 35);
            label2.Name = "label2";
            label2.Size = new Size(136, 13);
            label2.TabIndex = 1;
            label2.Text = "Полное наименование:";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            label1.Location = new Point(44, 9);
            label1.Name = "label1";
            label1.Size = new Size(100, 13);
            label1.TabIndex = 0;
            label1.Text = "Наименование:";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // CompanyRequestForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(506, 283);
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CompanyRequestForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Заявка на создание/изменение контрагента";
            Shown += new EventHandler(CompanyRequestForm_Shown);
            FormClosing += new FormClosingEventHandler(CompanyRequestForm_FormClosing);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
        #endregion ==============================================================
    }
}
