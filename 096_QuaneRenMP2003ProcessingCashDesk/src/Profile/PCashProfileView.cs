/*
 * Edits the local profile object supplied by the controller in a two-column table of captions and
 * text boxes, with a list of its devices underneath. InitView copies the profile into the boxes.
 * Save checks that the number boxes parse, copies the values back into that same object, and then
 * asks the controller to save. The device list is only displayed; Save never reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Profile
{
    /// <summary>
    /// Локальный профиль кассы (копия, которую правит PCashProfileController): торговая точка, касса, сервер данных,
    /// профиль кассы; список устройств. «Сохранить» записывает профиль.
    /// </summary>
    public class PCashProfileView : DialogBoxBaseForm<PCashProfileController, IPCashProfilePresenter>
    {
        /// <summary>
        /// Two columns: captions at a fixed 250 pixels and inputs in the remaining width. Controls
        /// added in pairs fill one row each.
        /// </summary>
        private TableLayoutPanel fieldsPanel;
        private TextBox profileName;
        private TextBox sareaId;
        private TextBox cashDeskId;
        private TextBox cashDeskName;
        private TextBox dataServerPath;
        private TextBox onlineProfileId;
        private ListBox devices;

        public PCashProfileView()
            : base()
        {
            AddButton(CultureStrings.Save, delegate { Save(); });
            // The table replaces the dialog's text label.
            textLabel.Visible = false;
            fieldsPanel = new TableLayoutPanel();
            fieldsPanel.Dock = DockStyle.Fill;
            fieldsPanel.ColumnCount = 2;
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
            fieldsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // The order of these calls is the order of the rows on screen.
            profileName = AddField(CultureStrings.ProfileName);
            sareaId = AddField(CultureStrings.SareaId);
            cashDeskId = AddField(CultureStrings.CashDeskId);
            cashDeskName = AddField(CultureStrings.CashDeskName);
            dataServerPath = AddField(CultureStrings.DataServerPath);
            onlineProfileId = AddField(CultureStrings.OnlineProfileId);
            devices = new ListBox();
            devices.Dock = DockStyle.Fill;
            fieldsPanel.Controls.Add(NewLabel(CultureStrings.Devices));
            fieldsPanel.Controls.Add(devices);
            Controls.Add(fieldsPanel);
            // Brought to the front of the z-order so it is docked last and fills whatever space
            // other docked controls leave.
            fieldsPanel.BringToFront();
        }

        protected override void InitView()
        {
            base.InitView();
            LocalProfile profile = Controller.LocalProfileData;
            if (profile == null)
            {
                // With no profile, the boxes keep their current text.
                return;
            }
            profileName.Text = profile.ProfileName;
            sareaId.Text = profile.SareaId.ToString();
            cashDeskId.Text = profile.CashDeskId.ToString();
            cashDeskName.Text = profile.CashDeskName;
            dataServerPath.Text = profile.DataServerPath;
            // A missing online profile id is shown as an empty box, and Save turns an empty box
            // back into null.
            onlineProfileId.Text = profile.OnlineProfileId.HasValue ? profile.OnlineProfileId.Value.ToString() : string.Empty;
            // The list is cleared first so that showing the view again does not duplicate the
            // devices. Each item is the Device object itself, displayed by its ToString.
            devices.Items.Clear();
            foreach (Device device in profile.DevicesProfile.Devices)
            {
                devices.Items.Add(device);
            }
        }

        private void Save()
        {
            LocalProfile profile = Controller.LocalProfileData;
            // online starts at 0 because its TryParse is skipped when the box is empty.
            int sarea, cashDesk, online = 0;
            // All parsing happens before anything is changed. Example: sarea "12", cash desk "x"
            // makes the second parse fail, a warning is shown, and the profile is left untouched.
            // An online box of "  " trims to empty, so it is not parsed at all.
            if (!int.TryParse(sareaId.Text, out sarea) || !int.TryParse(cashDeskId.Text, out cashDesk)
                || (onlineProfileId.Text.Trim().Length > 0 && !int.TryParse(onlineProfileId.Text, out online)))
            {
                Controller.MessageService.ShowWarning(CultureStrings.NotNumber);
                return;
            }
            // With no profile, the parsed values are dropped, but SaveProfile is still called.
            if (profile != null)
            {
                profile.ProfileName = profileName.Text;
                profile.SareaId = sarea;
                profile.CashDeskId = cashDesk;
                profile.CashDeskName = cashDeskName.Text;
                profile.DataServerPath = dataServerPath.Text;
                // The same trimmed-length test as above, so an empty box gives null and anything
                // else gives the parsed number.
                profile.OnlineProfileId = (onlineProfileId.Text.Trim().Length > 0) ? (int?)online : null;
            }
            Controller.SaveProfile();
        }

        /// <summary>
        /// Adds a caption and a box as the next two cells, which is one table row. It returns the
        /// box so the caller can keep it as a field.
        /// </summary>
        private TextBox AddField(string caption)
        {
            TextBox box = new TextBox();
            box.Dock = DockStyle.Fill;
            box.Font = new Font("Arial", 12F);
            fieldsPanel.Controls.Add(NewLabel(caption));
            fieldsPanel.Controls.Add(box);
            return box;
        }

        private static Label NewLabel(string caption)
        {
            Label label = new Label();
            label.Text = caption;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Font = new Font("Arial", 12F);
            return label;
        }
    }
}
