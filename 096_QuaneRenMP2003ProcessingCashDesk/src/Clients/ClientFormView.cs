/*
 * Edits one client's card. InitView builds every field from Controller.CurrentClient and stores
 * the controls in the fields below. The Save handler, wired in the constructor, reads those same
 * controls back into Controller.Save, so it depends on InitView having run first. Back cancels
 * through the controller, and RefreshView captions the window with the client's name or the
 * new-client text.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Данные клиента: имя, группа, блокировка, день рождения, почта, телефон; «Сохранить» - ClientFormController.Save.
    /// </summary>
    public class ClientFormView : ClientEditView<ClientFormController, IClientFormPresenter>
    {
        private TextBox nameBox;
        private ComboBox groupBox;
        private ComboBox lockedBox;
        private DateTimePicker birthdayPicker;
        private TextBox emailBox;
        private TextBox phoneBox;

        public ClientFormView()
        {
            AddButton(CultureStrings.Save, delegate
            {
                Run(delegate
                {
                    ClientGroup group = groupBox.SelectedItem as ClientGroup;
                    // No selection gives a null group ID. That happens when the client's group
                    // matched none of the groups loaded in InitView.
                    int? groupID = (group == null) ? (int?)null : group.ClientGroupID;
                    // When the box is checked, only the date part is sent, so any time held by the
                    // picker is dropped. An unchecked box sends the OLE Automation zero date
                    // rather than a null.
                    DateTime birthday = birthdayPicker.Checked ? birthdayPicker.Value.Date : DateTime.FromOADate(0);
                    Controller.Save(nameBox.Text, groupID, CheckValue(lockedBox), birthday, emailBox.Text, phoneBox.Text);
                });
            });
        }

        protected override void InitView()
        {
            base.InitView();
            // Ошибка чтения показывается, окно остаётся.
            Run(delegate
            {
                Client client = Controller.CurrentClient;
                nameBox = AddText(CultureStrings.ClientName, "nameBox", client.ClientName);
                groupBox = AddField(CultureStrings.ClientGroup, "groupBox", new ComboBox());
                groupBox.DropDownStyle = ComboBoxStyle.DropDownList;
                groupBox.DisplayMember = "ClientGroupName";
                foreach (ClientGroup group in Controller.ClientGroups)
                {
                    groupBox.Items.Add(group);
                    // The group whose ID equals the client's is preselected. If none matches, the
                    // DropDownList stays empty and Save later passes a null group.
                    if (group.ClientGroupID == client.ClientGroupID)
                    {
                        groupBox.SelectedItem = group;
                    }
                }
                lockedBox = AddCheck(CultureStrings.Locked, "lockedBox", Controller.GetCheckProperties(), client.Locked);
                birthdayPicker = AddField(CultureStrings.ClientBirthday, "birthdayPicker", new DateTimePicker());
                birthdayPicker.Format = DateTimePickerFormat.Short;
                birthdayPicker.ShowCheckBox = true;
                // An unchecked picker keeps its default value, and the Save handler reads
                // unchecked as no birthday.
                if (client.ClientBirthday.HasValue)
                {
                    birthdayPicker.Value = client.ClientBirthday.Value;
                    birthdayPicker.Checked = true;
                }
                else
                {
                    birthdayPicker.Checked = false;
                }
                emailBox = AddText(CultureStrings.Email, "emailBox", client.Email);
                phoneBox = AddText(CultureStrings.Phone, "phoneBox", client.Phone);
            });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            textLabel.Text = Controller.CurrentClient.IsNew ? CultureStrings.NewClient : Controller.CurrentClient.ClientName;
        }
    }
}
