using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Выбор группы свойств клиента из действующих групп (PROPERTYGRP).
    /// </summary>
    public class ChoosePropertyGrpForm : Form
    {
        private readonly IChoosePropertyGrpFormDomain domain;
        private readonly ListBox propertyGrpListBox = new ListBox();

        public ChoosePropertyGrpForm(IChoosePropertyGrpFormDomain domain)
        {
            this.domain = domain;
            Text = UIResourceManager.GetString((int)Consts.ResourceKeys.ChoosePropertyGrpForm.PropertyGrpNameHeaderText);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(260, 300);

            propertyGrpListBox.Location = new Point(8, 8);
            propertyGrpListBox.Size = new Size(244, 248);
            propertyGrpListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertyGrpListBox.DisplayMember = "Value";
            propertyGrpListBox.DoubleClick += delegate { Choose(); };

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(96, 264);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Click += delegate { Choose(); };
            Button cancelButton = new Button();
            cancelButton.Text = "Отмена";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(176, 264);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { propertyGrpListBox, okButton, cancelButton });
        }

        private void Choose()
        {
            if (propertyGrpListBox.SelectedItem == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString(
                    (int)Consts.ResourceKeys.ChoosePropertyGrpForm.PropertyGrpWasNotChosenMessageText));
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>Показывает группы; при OK result — выбранная.</summary>
        public DialogResult ChoosePropertyGrp(out PropertyGrpInfo result)
        {
            result = new PropertyGrpInfo();
            propertyGrpListBox.Items.Clear();
            foreach (PropertyGrpInfo info in domain.GetPropertyGrps())
                propertyGrpListBox.Items.Add(new KeyValuePair<PropertyGrpInfo, string>(info, info.PropertyGrpName));
            propertyGrpListBox.DisplayMember = "Value";
            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
                result = ((KeyValuePair<PropertyGrpInfo, string>)propertyGrpListBox.SelectedItem).Key;
            return dialogResult;
        }
    }
}
