using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.UpdatePrnSchemeForm;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ChildForms
{
    /// <summary>
    /// Printer scheme dialog: adds (id -1), modifies or restores a scheme by its name; OK writes the
    /// change and closes the dialog only when it was saved.
    /// </summary>
    public sealed class UpdatePrnSchemeForm : AddModifyTemplateForm
    {
        private readonly IUpdatePrnSchemeFormDomain mainDomain;
        private readonly UserActionType userAction;
        private readonly int prnSchemeId;
        private TextBox tbName;

        public UpdatePrnSchemeForm(Form owner, IUpdatePrnSchemeFormDomain mainDomain, UserActionType userAction, int prnSchemeId)
            : base(owner)
        {
            InitializeComponent();
            this.mainDomain = mainDomain;
            this.userAction = userAction;
            this.prnSchemeId = userAction == UserActionType.Add ? -1 : prnSchemeId;
            Keys caption = userAction == UserActionType.Add ? Keys.AddPrnSchemepFormText
                : userAction == UserActionType.Restore ? Keys.RestorePrnSchemepFormText : Keys.ModifyPrnSchemepFormText;
            Text = UIResourceManager.GetString((int)caption);
            if (this.prnSchemeId != -1)
                tbName.Text = mainDomain.GetPrnSchemeInfo(this.prnSchemeId).PrnSchemeName;
            FormClosed += delegate { mainDomain.Clear(); };
        }

        protected override bool DataIsValid()
        {
            string name = tbName.Text.Trim();
            if (name.Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.PrnSchemeNameWasNotEnteredMessageText));
                return false;
            }
            PrnSchemeInfo other = mainDomain.GetPrnSchemeInfo(name);
            if (other.RecordWasFound && other.PrnSchemeId != prnSchemeId)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString(other.Delflag
                    ? (int)Keys.PrnGrpAlreadyExistAndDeletedMessageText : (int)Keys.PrnGrpAlreadyExistMessageText));
                return false;
            }
            try
            {
                if (userAction == UserActionType.Add)
                    mainDomain.Add(name);
                else if (userAction == UserActionType.Restore)
                    mainDomain.Restore(prnSchemeId, name);
                else
                    mainDomain.Modify(prnSchemeId, name);
                mainDomain.Save();
                return true;
            }
            catch (ServerPolicyException ex)
            {
                SAMessage.ShowAndLogServerPolicyWarning(this, ex);
                return false;
            }
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            panel2.SuspendLayout();
            SuspendLayout();
            Label label = new Label();
            label.Text = "Наименование:";
            label.Location = new Point(10, 23);
            label.Size = new Size(100, 16);
            tbName.Name = "tbName";
            tbName.MaxLength = 255;
            tbName.Location = new Point(116, 20);
            tbName.Size = new Size(226, 20);
            panel2.Controls.Add(label);
            panel2.Controls.Add(tbName);
            ClientSize = new Size(360, 110);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
