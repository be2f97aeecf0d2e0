/*
 * A modal dialog that edits a CompanyGrp's name and whether the group is a root. The caller
 * supplies the window caption. The root checkbox starts checked when the group has no ParentGroup.
 * On OK the name is written back and a checked box clears ParentGroup. DataIsValid rejects a name
 * that is empty after trimming.
 */
#region Using

using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

#endregion

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement
{
    /// <summary>
    /// Форма добавления/изменения группы контрагентов.
    /// </summary>
    public sealed partial class AddModifyCompanyGrpParametersForm : AddModifyTemplateForm
    {
        public AddModifyCompanyGrpParametersForm(Form owner, string captionText)
            : base(owner)
        {
            InitializeComponent();
            // The caption replaces the designer's title after InitializeComponent. This lets the
            // presenter use the same form for adding, changing and restoring a group.
            Text = captionText;
        }

        public DialogResult AddModifyCompanyGrpParameters(CompanyGrp companyGrp)
        {
            tbName.Text = companyGrp.Name;
            cbIsRoot.Checked = companyGrp.ParentGroup == null;

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                companyGrp.Name = tbName.Text;
                // Clearing the box never assigns a parent here; ParentGroup just keeps its value.
                // For example, a root group saved with the box cleared stays a root, because its
                // ParentGroup is still null.
                if (cbIsRoot.Checked)
                {
                    companyGrp.ParentGroup = null;
                }
            }

            return dialogResult;
        }

        #region Overrides

        protected override bool DataIsValid()
        {
            string s = tbName.Text;
            // Trim makes a name such as "   " count as empty, so it is rejected with message 7812.
            if (s.Trim().Length == 0)
            {
                string errorMessage = UIResourceManager.GetString(7812);
                SAMessage.ShowInformation(this, errorMessage);
                return false;
            }

            return true;
        }

        #endregion
    }
}
