/*
 * Edits a SettingsMain object in place through a modal dialog. Execute binds the cash-profile list
 * and the Windows printer names, copies the current values into the controls through InitControls,
 * and then shows the form. Each device button opens a DeviceSettingsForm and, on its OK, writes
 * the chosen device, port and serialized parameters into SettingsMain at once. Each delete button
 * sets one optional terminal to null. Both kinds of change are already applied before this form
 * closes, so cancelling the form does not undo them. On closing with OK, FormClosing validates the
 * scalar fields and either keeps the form open or copies them back.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ScoPlugin.ReceiptWrapper;
using QuaneRen.Devices;
using QuaneRen.Devices.Forms;
using static QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using Newtonsoft.Json;
using QuaneRen.MP2003.Wrappers;

namespace ScoPlugin.Settings
{
    public class SettingsForm : Form
    {
        /// <summary>
        /// Bound as the profile combo's DataSource. With DisplayMember ProfileName and ValueMember
        /// ProfileId, the combo's SelectedValue is a profile id.
        /// </summary>
        private List<CashProfileInfo> _cashProfileList = new List<CashProfileInfo>();
        /// <summary>
        /// Settings being edited. It is assigned only in Execute, and every handler dereferences
        /// it, so the form must be shown through Execute and not through ShowDialog directly.
        /// </summary>
        private SettingsMain _settingsMain;
        /// <summary>
        /// Choices for the report printer. Execute always puts an empty string first so that "no
        /// report printer" is a selectable entry.
        /// </summary>
        private System.Collections.Generic.List<string> _winPrinters = new List<string>();
        /// <summary>
        /// Designer component container. Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxLocalCashProfile;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ctlServerPort;
        private System.Windows.Forms.TextBox ctlSareaId;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox ctlCashDeskProfile;
        private System.Windows.Forms.TextBox ctlSystemId;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox ctlBankTerminalInfo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox ctlPrinterInfo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonBankTerminalSetting;
        private System.Windows.Forms.Button buttonPrinterSetting;
        private System.Windows.Forms.Button buttonBonusTerminalSetting;
        private System.Windows.Forms.TextBox ctlBonusTerminalInfo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button buttonDeleteBonusTreminal;
        private System.Windows.Forms.Button buttonDeleteCertificatePayment;
        private System.Windows.Forms.Button buttonCertificateTerminalSetting;
        private System.Windows.Forms.TextBox ctlCertificateTerminalInfo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button buttonDeletePhoneQrPayment;
        private System.Windows.Forms.Button buttonPhoneQrTerminalSetting;
        private System.Windows.Forms.TextBox ctlPhoneQrTerminalInfo;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonDeleteCashQrPayment;
        private System.Windows.Forms.Button buttonCashQrTerminalSetting;
        private System.Windows.Forms.TextBox ctlCashQrTerminalInfo;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Its caption is switched between "Да" and "Нет" by checkBox1_CheckedChanged to match the
        /// checked state.
        /// </summary>
        private System.Windows.Forms.CheckBox cbIsLoging;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox ctlPrintReportItems;
        /// <summary>
        /// Directory for deferred receipts. Empty means none; any other text must name an existing
        /// directory before OK is accepted.
        /// </summary>
        private System.Windows.Forms.TextBox ctlDirectoryPostend;
        private System.Windows.Forms.Label label13;

        /// <summary>
        /// Only builds the controls. Nothing is loaded until Execute supplies the settings.
        /// </summary>
        public SettingsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the ShowDialog result. OK is returned only after ValidateSettings passed and
        /// FormClosing copied the fields into settingsMain.
        /// </summary>
        public DialogResult Execute(SettingsMain settingsMain, bool isReadonly)
        {
            _settingsMain = settingsMain;

            // In read-only mode the settings group is disabled and the OK button is hidden, so
            // DialogResult.OK can't be reached and FormClosing never writes anything back.
            this.groupBoxLocalCashProfile.Enabled = !isReadonly;
            buttonOk.Visible = !isReadonly;

            // The profile list is bound before InitControls runs, so that setting SelectedValue
            // can find the saved profile among the items.
            _cashProfileList = settingsMain.GetCashProfileList();
            ctlCashDeskProfile.DataSource = _cashProfileList;

            // Clearing first keeps a second call to Execute on the same form from duplicating
            // printer names.
            _winPrinters.Clear();
            _winPrinters.Add(string.Empty);
            // The report-printer choices are the friendly names of the installed Windows printers,
            // listed after the leading blank entry.
            foreach (QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device winPrinter in QuaneRen.MP2003.CashDesk.Globals.CashProfile.DevicesProfile.GetWinPrinters())
            {
                _winPrinters.Add(winPrinter.DeviceFriendlyName);
            }
            ctlPrintReportItems.DataSource = _winPrinters;

            // Runs after both DataSources are set, because the selections it makes need the items
            // to be present already.
            InitControls();

            // Blocks until the form closes; by then FormClosing has already written back any
            // accepted values.
            return this.ShowDialog();
        }

        /// <summary>
        /// Copies every value shown on the form from _settingsMain into its control. Numbers are
        /// shown as text, devices by their full names, and optional terminals that are absent
        /// appear as empty text.
        /// </summary>
        private void InitControls()
        {
            var profileData = _settingsMain.ReceiptProfileInfo;
            // With no receipt profile, the profile combo keeps whatever item the data binding
            // selected.
            if (profileData != null)
            {
                ctlCashDeskProfile.SelectedValue = profileData.ProfileId;
            }
            // Invariant formatting produces plain digits with no group separators, which
            // int.TryParse in ValidateSettings accepts again on OK.
            ctlServerPort.Text = _settingsMain.ServerPort.ToString(CultureInfo.InvariantCulture);
            ctlSareaId.Text = _settingsMain.SareaId.ToString(CultureInfo.InvariantCulture);
            ctlSystemId.Text = _settingsMain.SystemId.ToString(CultureInfo.InvariantCulture);
            // Printer and BankTerminal are read without a null check, so settings passed to
            // Execute must already hold both objects.
            ctlPrinterInfo.Text = _settingsMain.Printer.DeviceFullName;
            ctlBankTerminalInfo.Text = _settingsMain.BankTerminal.DeviceFullName;
            // Optional terminals may be null. The ?. operator combined with IsNullOrEmpty turns
            // both a null object and an empty name into empty text.
            ctlBonusTerminalInfo.Text = string.IsNullOrEmpty(_settingsMain.BonusTerminal?.DeviceFullName) ? string.Empty : _settingsMain.BonusTerminal.DeviceFullName;
            ctlCashQrTerminalInfo.Text = string.IsNullOrEmpty(_settingsMain.CashQrTerminal?.DeviceFullName) ? string.Empty : _settingsMain.CashQrTerminal.DeviceFullName;
            ctlPhoneQrTerminalInfo.Text = string.IsNullOrEmpty(_settingsMain.PhoneQrTerminal?.DeviceFullName) ? string.Empty : _settingsMain.PhoneQrTerminal.DeviceFullName;
            ctlCertificateTerminalInfo.Text = string.IsNullOrEmpty(_settingsMain.CertificateTerminal?.DeviceFullName) ? string.Empty : _settingsMain.CertificateTerminal.DeviceFullName;
            // Changing Checked raises CheckedChanged, which updates the caption. If the value
            // stays false, the designer caption "Нет" is already correct.
            cbIsLoging.Checked = _settingsMain.IsLoging;
            if (!string.IsNullOrEmpty(_settingsMain.PrinterReport?.DeviceFullName))
            {
                ctlPrintReportItems.SelectedItem = _settingsMain.PrinterReport.DeviceFullName;
            } 
            else
            {
                // An empty string selects the blank entry that Execute placed first in
                // _winPrinters.
                ctlPrintReportItems.SelectedItem = string.Empty;
            }
            ctlDirectoryPostend.Text = _settingsMain.DirectoryPostend;
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure. It shows that field's
        /// warning and returns false, so the user sees one problem at a time.
        /// </summary>
        private bool ValidateSettings()
        {
            // Trimmed text is written back into the controls. Because of that, FormClosing
            // converts exactly the text that was checked here.
            ctlServerPort.Text = ctlServerPort.Text.Trim();
            ctlSareaId.Text = ctlSareaId.Text.Trim();
            ctlDirectoryPostend.Text = ctlDirectoryPostend.Text?.Trim();

            // A cash profile must be chosen, since FormClosing stores the selected item's
            // ProfileId.
            if (ctlCashDeskProfile.SelectedItem == null)
            {
                MPMessage.ShowWarning(CultureStrings.ProfileNotSelected);
                return false;
            }

            int toInt;
            // Any positive integer passes: "8080" is accepted, while "0", "-1" or "abc" are
            // rejected.
            if (!int.TryParse(ctlServerPort.Text, out toInt) || toInt <= 0)
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidServerPortNum);
                return false;
            }

            if (!int.TryParse(ctlSareaId.Text, out toInt) || toInt <= 0)
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidSareaId);
                return false;
            }

            if (!int.TryParse(ctlSystemId.Text, out toInt) || toInt <= 0)
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidSystemId);
                return false;
            }

            // These boxes are filled only from the settings or from the device dialogs, so empty
            // text means no fiscal printer has been configured.
            if (string.IsNullOrEmpty(ctlPrinterInfo.Text.Trim()))
            {
                MPMessage.YesNoWarning(CultureStrings.PrinterNotSelected);
                return false;
            }

            if (string.IsNullOrEmpty(ctlBankTerminalInfo.Text.Trim()))
            {
                MPMessage.YesNoWarning(CultureStrings.BankTerminalNotSelected);
                return false;
            }
            // An empty directory is allowed. A non-empty path must exist at the moment OK is
            // pressed.
            if (!string.IsNullOrEmpty(ctlDirectoryPostend.Text) && !Directory.Exists(ctlDirectoryPostend.Text))
            {
                MPMessage.YesNoWarning("Отсутствует указанная директория для отложенных чеков!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on every close, including Cancel and the window's close box. Only a close with
        /// DialogResult OK validates and stores values.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Leaving here writes no scalar fields. Device changes made through the buttons have
            // already been written to _settingsMain.
            if (this.DialogResult != DialogResult.OK)
                return;

            if (!ValidateSettings())
            {
                // Cancelling the close keeps the dialog open, so the user can correct the field
                // that was reported.
                e.Cancel = true;
                return;
            }
            _settingsMain.CashProfileId = ((CashProfileInfo)ctlCashDeskProfile.SelectedItem)?.ProfileId;
            // Convert.ToInt32 receives text that has just passed int.TryParse, so these
            // conversions get the same positive values that were checked.
            _settingsMain.ServerPort = Convert.ToInt32(ctlServerPort.Text);
            _settingsMain.SystemId = Convert.ToInt32(ctlSystemId.Text);
            _settingsMain.SareaId = Convert.ToInt32(ctlSareaId.Text);
            _settingsMain.IsLoging = cbIsLoging.Checked;
            // A new DeviceSettingInfo replaces the previous report printer on each accepted close.
            // The selected printer name fills the full name, the name and the settings alike, and
            // the port type is Printer. "as string" yields null instead of throwing when the value
            // is not a string.
            _settingsMain.PrinterReport =
            new DeviceSettingInfo
            {
                DeviceFullName = ctlPrintReportItems.SelectedValue as string,
                DeviceName = ctlPrintReportItems.SelectedValue as string,
                Port = new Port(QuaneRen.Devices.PortType.Printer),
                Settings = ctlPrintReportItems.SelectedValue as string
            };
            _settingsMain.DirectoryPostend = ctlDirectoryPostend.Text;
        }

        /// <summary>
        /// Opens the device dialog with the list of fiscal printers, preloads the saved printer,
        /// port and parameters, and on OK writes the new choice straight into
        /// _settingsMain.Printer.
        /// </summary>
        private void buttonPrinterSetting_Click(object sender, EventArgs e)
        {
            using (var deviceSettingsForm = new DeviceSettingsForm())
            {
                deviceSettingsForm.Text = "Настройки фискального принтера";
                deviceSettingsForm.Devices = new List<IDevice>(ReceiptProfileFactory.GetDevices(DeviceType.FiscalPrinter)); 

                // Any exception while preloading is logged and the dialog still opens. It keeps
                // whatever was set before the failure, for example when no device matches the
                // saved name.
                try
                {
                    deviceSettingsForm.CurrentDevice = ReceiptProfileFactory.GetDevice(DeviceType.FiscalPrinter, _settingsMain.Printer.DeviceName);
                    deviceSettingsForm.CurrentPort = _settingsMain.Printer.Port;
                    // The device's parameter definitions are copied into a new list and merged
                    // with the saved settings string, so the dialog shows the saved values.
                    deviceSettingsForm.CurrentParameters = ReceiptProfileFactory.GetDeviceParameters(new List<QuaneRen.Globals.Parameter>(deviceSettingsForm.CurrentDevice.Parameters), _settingsMain.Printer.Settings);
                }
                catch (Exception exception)
                {
                    Log.Write(exception, this);
                }

                // The choice is stored at this point and not when this form's OK is pressed, so a
                // later Cancel of SettingsForm keeps it.
                if (deviceSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    _settingsMain.Printer.DeviceName = deviceSettingsForm.CurrentDevice.DeviceName;
                    _settingsMain.Printer.DeviceFullName = deviceSettingsForm.CurrentDevice.DeviceFriendlyName;
                    _settingsMain.Printer.Port = deviceSettingsForm.CurrentPort;

                    // Parameters are serialized as key, "\x1F", value text, with "\x003" placed
                    // before every pair except the first. Keys K1 and K2 with texts v1 and v2 give
                    // "K1\x1Fv1\x003K2\x1Fv2". With no parameters the result is the empty string.
                    string lines = string.Empty;
                    foreach (QuaneRen.Globals.Parameter parameter in deviceSettingsForm.CurrentParameters)
                    {
                        if (!string.IsNullOrEmpty(lines))
                        {
                            lines += "\x003";
                        }
                        lines += string.Format(string.Format("{0}{1}{2}", parameter.Key, "\x1F", parameter), new object[0]);
                    }
                    _settingsMain.Printer.Settings = lines;
                    ctlPrinterInfo.Text = _settingsMain.Printer.DeviceFullName;
                }
            }
        }

        /// <summary>
        /// Same flow as the printer button, but it lists bank POS terminals and fills BankTerminal,
        /// which is read without a null check and so must already exist.
        /// </summary>
        private void buttonBankTerminalSetting_Click(object sender, EventArgs e)
        {
            using (var deviceSettingsForm = new DeviceSettingsForm())
            {
                deviceSettingsForm.Text = "Настройки банковского терминала";
                deviceSettingsForm.Devices = new List<IDevice>(ReceiptProfileFactory.GetDevices(DeviceType.BankPOSTerminal));

                try
                {
                    deviceSettingsForm.CurrentDevice = ReceiptProfileFactory.GetDevice(DeviceType.BankPOSTerminal, _settingsMain.BankTerminal.DeviceName);
                    deviceSettingsForm.CurrentPort = _settingsMain.BankTerminal.Port;
                    deviceSettingsForm.CurrentParameters = ReceiptProfileFactory.GetDeviceParameters(new List<QuaneRen.Globals.Parameter>(deviceSettingsForm.CurrentDevice.Parameters), _settingsMain.BankTerminal.Settings);
                }
                catch (Exception exception)
                {
                    Log.Write(exception, this);
                }

                if (deviceSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    _settingsMain.BankTerminal.DeviceName = deviceSettingsForm.CurrentDevice.DeviceName;
                    _settingsMain.BankTerminal.DeviceFullName = deviceSettingsForm.CurrentDevice.DeviceFriendlyName;
                    _settingsMain.BankTerminal.Port = deviceSettingsForm.CurrentPort;

                    string lines = string.Empty;
                    foreach (QuaneRen.Globals.Parameter parameter in deviceSettingsForm.CurrentParameters)
                    {
                        if (!string.IsNullOrEmpty(lines))
                        {
                            lines += "\x003";
                        }
                        lines += string.Format(string.Format("{0}{1}{2}", parameter.Key, "\x1F", parameter), new object[0]);
                    }
                    _settingsMain.BankTerminal.Settings = lines;
                    ctlBankTerminalInfo.Text = _settingsMain.BankTerminal.DeviceFullName;
                }
            }
        }

        /// <summary>
        /// Optional bonus-payment terminal, chosen from the bank POS terminal list. Preloading is
        /// skipped when none is configured, and the settings object is created on OK if it is
        /// missing.
        /// </summary>
        private void buttonBonusTerminalSetting_Click(object sender, EventArgs e)
        {
            using (var deviceSettingsForm = new DeviceSettingsForm())
            {
                deviceSettingsForm.Text = "Настройки терминала оплаты бонусами";
                deviceSettingsForm.Devices = new List<IDevice>(ReceiptProfileFactory.GetDevices(DeviceType.BankPOSTerminal));

                try
                {
                    if (_settingsMain.BonusTerminal != null)
                    {
                        deviceSettingsForm.CurrentDevice = ReceiptProfileFactory.GetDevice(DeviceType.BankPOSTerminal, _settingsMain.BonusTerminal.DeviceName);
                        deviceSettingsForm.CurrentPort = _settingsMain.BonusTerminal.Port;
                        deviceSettingsForm.CurrentParameters = ReceiptProfileFactory.GetDeviceParameters(new List<QuaneRen.Globals.Parameter>(deviceSettingsForm.CurrentDevice.Parameters), _settingsMain.BonusTerminal.Settings);
                    }
                }
                catch (Exception exception)
                {
                    Log.Write(exception, this);
                }

                if (deviceSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    // The terminal may be null after the delete button or when it was never
                    // configured, so a new object is created before its fields are filled.
                    if (_settingsMain.BonusTerminal == null)
                    {
                        _settingsMain.BonusTerminal = new DeviceSettingInfo();
                    }

                    _settingsMain.BonusTerminal.DeviceName = deviceSettingsForm.CurrentDevice.DeviceName;
                    _settingsMain.BonusTerminal.DeviceFullName = deviceSettingsForm.CurrentDevice.DeviceFriendlyName;
                    _settingsMain.BonusTerminal.Port = deviceSettingsForm.CurrentPort;

                    string lines = string.Empty;
                    foreach (QuaneRen.Globals.Parameter parameter in deviceSettingsForm.CurrentParameters)
                    {
                        if (!string.IsNullOrEmpty(lines))
                        {
                            lines += "\x003";
                        }
                        lines += string.Format(string.Format("{0}{1}{2}", parameter.Key, "\x1F", parameter), new object[0]);
                    }
                    _settingsMain.BonusTerminal.Settings = lines;
                    ctlBonusTerminalInfo.Text = _settingsMain.BonusTerminal.DeviceFullName;
                }
            }
        }

        /// <summary>
        /// Handler of buttonPhoneQrTerminalSetting. It fills PhoneQrTerminal in the same way as the
        /// bonus terminal, including creating the object when it is absent.
        /// </summary>
        private void buttonViewQrTerminalSetting_Click(object sender, EventArgs e)
        {
            using (var deviceSettingsForm = new DeviceSettingsForm())
            {
                deviceSettingsForm.Text = "Настройки терминала оплаты путем отображения QR на телефоне";
                deviceSettingsForm.Devices = new List<IDevice>(ReceiptProfileFactory.GetDevices(DeviceType.BankPOSTerminal));

                try
                {
                    if (_settingsMain.PhoneQrTerminal != null)
                    {
                        deviceSettingsForm.CurrentDevice = ReceiptProfileFactory.GetDevice(DeviceType.BankPOSTerminal, _settingsMain.PhoneQrTerminal.DeviceName);
                        deviceSettingsForm.CurrentPort = _settingsMain.PhoneQrTerminal.Port;
                        deviceSettingsForm.CurrentParameters = ReceiptProfileFactory.GetDeviceParameters(new List<QuaneRen.Globals.Parameter>(deviceSettingsForm.CurrentDevice.Parameters), _settingsMain.PhoneQrTerminal.Settings);
                    }
                }
                catch (Exception exception)
                {
                    Log.Write(exception, this);
                }

                if (deviceSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    if (_settingsMain.PhoneQrTerminal == null)
                    {
                        _settingsMain.PhoneQrTerminal = new DeviceSettingInfo();
                    }

                    _settingsMain.PhoneQrTerminal.DeviceName = deviceSettingsForm.CurrentDevice.DeviceName;
                    _settingsMain.PhoneQrTerminal.DeviceFullName = deviceSettingsForm.CurrentDevice.DeviceFriendlyName;
                    _settingsMain.PhoneQrTerminal.Port = deviceSettingsForm.CurrentPort;

                    string lines = string.Empty;
                    foreach (QuaneRen.Globals.Parameter parameter in deviceSettingsForm.CurrentParameters)
                    {
                        if (!string.IsNullOrEmpty(lines))
                        {
                            lines += "\x003";
                        }
                        lines += string.Format(string.Format("{0}{1}{2}", parameter.Key, "\x1F", parameter), new object[0]);
                    }
                    _settingsMain.PhoneQrTerminal.Settings = lines;
                    ctlPhoneQrTerminalInfo.Text = _settingsMain.PhoneQrTerminal.DeviceFullName;
                }
            }
        }

        /// <summary>
        /// Handler of buttonCashQrTerminalSetting. It fills CashQrTerminal in the same way,
        /// creating the object if it is null.
        /// </summary>
        private void buttonScanQrTerminalSetting_Click(object sender, EventArgs e)
        {
            using (var deviceSettingsForm = new DeviceSettingsForm())
            {
                deviceSettingsForm.Text = "Настройки терминала оплаты путем отображения QR на кассе";
                deviceSettingsForm.Devices = new List<IDevice>(ReceiptProfileFactory.GetDevices(DeviceType.BankPOSTerminal));

                try
                {
                    if (_settingsMain.CashQrTerminal != null)
                    {
                        deviceSettingsForm.CurrentDevice = ReceiptProfileFactory.GetDevice(DeviceType.BankPOSTerminal, _settingsMain.CashQrTerminal.DeviceName);
                        deviceSettingsForm.CurrentPort = _settingsMain.CashQrTerminal.Port;
                        deviceSettingsForm.CurrentParameters = ReceiptProfileFactory.GetDeviceParameters(new List<QuaneRen.Globals.Parameter>(deviceSettingsForm.CurrentDevice.Parameters), _settingsMain.CashQrTerminal.Settings);
                    }
                }
                catch (Exception exception)
                {
                    Log.Write(exception, this);
                }

                if (deviceSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    if (_settingsMain.CashQrTerminal == null)
                    {
                        _settingsMain.CashQrTerminal = new DeviceSettingInfo();
                    }

                    _settingsMain.CashQrTerminal.DeviceName = deviceSettingsForm.CurrentDevice.DeviceName;
                    _settingsMain.CashQrTerminal.DeviceFullName = deviceSettingsForm.CurrentDevice.DeviceFriendlyName;
                    _settingsMain.CashQrTerminal.Port = deviceSettingsForm.CurrentPort;

                    string lines = string.Empty;
                    foreach (QuaneRen.Globals.Parameter parameter in deviceSettingsForm.CurrentParameters)
                    {
                        if (!string.IsNullOrEmpty(lines))
                        {
                            lines += "\x003";
                        }
                        lines += string.Format(string.Format("{0}{1}{2}", parameter.Key, "\x1F", parameter), new object[0]);
                    }
                    _settingsMain.CashQrTerminal.Settings = lines;
                    ctlCashQrTerminalInfo.Text = _settingsMain.CashQrTerminal.DeviceFullName;
                }
            }
        }

        /// <summary>
        /// Handler of buttonCertificateTerminalSetting. It fills CertificateTerminal in the same
        /// way, creating the object if it is null.
        /// </summary>
        private void buttonCertificateTerminalSetting_Click(object sender, EventArgs e)
        {
            using (var deviceSettingsForm = new DeviceSettingsForm())
            {
                deviceSettingsForm.Text = "Настройки терминала оплаты подарочным сертификатом";
                deviceSettingsForm.Devices = new List<IDevice>(ReceiptProfileFactory.GetDevices(DeviceType.BankPOSTerminal));

                try
                {
                    if (_settingsMain.CertificateTerminal != null)
                    {
                        deviceSettingsForm.CurrentDevice = ReceiptProfileFactory.GetDevice(DeviceType.BankPOSTerminal, _settingsMain.CertificateTerminal.DeviceName);
                        deviceSettingsForm.CurrentPort = _settingsMain.CertificateTerminal.Port;
                        deviceSettingsForm.CurrentParameters = ReceiptProfileFactory.GetDeviceParameters(new List<QuaneRen.Globals.Parameter>(deviceSettingsForm.CurrentDevice.Parameters), _settingsMain.CertificateTerminal.Settings);
                    }
                }
                catch (Exception exception)
                {
                    Log.Write(exception, this);
                }

                if (deviceSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    if (_settingsMain.CertificateTerminal == null)
                    {
                        _settingsMain.CertificateTerminal = new DeviceSettingInfo();
                    }

                    _settingsMain.CertificateTerminal.DeviceName = deviceSettingsForm.CurrentDevice.DeviceName;
                    _settingsMain.CertificateTerminal.DeviceFullName = deviceSettingsForm.CurrentDevice.DeviceFriendlyName;
                    _settingsMain.CertificateTerminal.Port = deviceSettingsForm.CurrentPort;

                    string lines = string.Empty;
                    foreach (QuaneRen.Globals.Parameter parameter in deviceSettingsForm.CurrentParameters)
                    {
                        if (!string.IsNullOrEmpty(lines))
                        {
                            lines += "\x003";
                        }
                        lines += string.Format(string.Format("{0}{1}{2}", parameter.Key, "\x1F", parameter), new object[0]);
                    }
                    _settingsMain.CertificateTerminal.Settings = lines;
                    ctlCertificateTerminalInfo.Text = _settingsMain.CertificateTerminal.DeviceFullName;
                }
            }
        }

        /// <summary>
        /// Removes the bonus terminal at once. A null terminal is shown as empty text, and the
        /// settings button creates a new one on its next OK.
        /// </summary>
        private void buttonDeleteBonusTreminal_Click(object sender, EventArgs e)
        {
            _settingsMain.BonusTerminal = null;
            ctlBonusTerminalInfo.Text = string.Empty;
        }
        /// <summary>
        /// Handler of buttonDeletePhoneQrPayment. It clears PhoneQrTerminal immediately, without
        /// waiting for this form's OK.
        /// </summary>
        private void buttonDeleteViewQrPayment_Click(object sender, EventArgs e)
        {
            _settingsMain.PhoneQrTerminal = null;
            ctlPhoneQrTerminalInfo.Text = string.Empty;
        }
        /// <summary>
        /// Handler of buttonDeleteCashQrPayment. It clears CashQrTerminal immediately.
        /// </summary>
        private void buttonDeleteScanQrPayment_Click(object sender, EventArgs e)
        {
            _settingsMain.CashQrTerminal = null;
            ctlCashQrTerminalInfo.Text = string.Empty;
        }
        /// <summary>
        /// Clears CertificateTerminal immediately. Like the other delete buttons, this change is
        /// not undone by Cancel.
        /// </summary>
        private void buttonDeleteCertificatePayment_Click(object sender, EventArgs e)
        {
            _settingsMain.CertificateTerminal = null;
            ctlCertificateTerminalInfo.Text = string.Empty;
        }

        /// <summary>
        /// Keeps the logging checkbox caption in step with its state; it is also triggered when
        /// InitControls sets Checked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (cbIsLoging.Checked)
            {
                cbIsLoging.Text = "Да";
            }
            else
            {
                cbIsLoging.Text = "Нет";
            }
        }

        /// <summary>
        /// Disposes the designer container when it exists, then the form's own resources through
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout and wires the events. The QR setting and delete buttons are
        /// connected to the handlers named ScanQr (cash) and ViewQr (phone). OK carries
        /// DialogResult.OK and is also the AcceptButton, so pressing Enter starts the validation in
        /// FormClosing. Cancel carries DialogResult.Cancel and is the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxLocalCashProfile = new System.Windows.Forms.GroupBox();
            this.ctlPrintReportItems = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cbIsLoging = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.buttonDeleteCashQrPayment = new System.Windows.Forms.Button();
            this.buttonCashQrTerminalSetting = new System.Windows.Forms.Button();
            this.ctlCashQrTerminalInfo = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.buttonDeleteCertificatePayment = new System.Windows.Forms.Button();
            this.buttonCertificateTerminalSetting = new System.Windows.Forms.Button();
            this.ctlCertificateTerminalInfo = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.buttonDeletePhoneQrPayment = new System.Windows.Forms.Button();
            this.buttonPhoneQrTerminalSetting = new System.Windows.Forms.Button();
            this.ctlPhoneQrTerminalInfo = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonDeleteBonusTreminal = new System.Windows.Forms.Button();
            this.buttonBonusTerminalSetting = new System.Windows.Forms.Button();
            this.ctlBonusTerminalInfo = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.buttonBankTerminalSetting = new System.Windows.Forms.Button();
            this.buttonPrinterSetting = new System.Windows.Forms.Button();
            this.ctlBankTerminalInfo = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ctlPrinterInfo = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ctlSystemId = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ctlSareaId = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ctlCashDeskProfile = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ctlServerPort = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.ctlDirectoryPostend = new System.Windows.Forms.TextBox();
            this.groupBoxLocalCashProfile.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLocalCashProfile
            // 
            this.groupBoxLocalCashProfile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlDirectoryPostend);
            this.groupBoxLocalCashProfile.Controls.Add(this.label13);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlPrintReportItems);
            this.groupBoxLocalCashProfile.Controls.Add(this.label12);
            this.groupBoxLocalCashProfile.Controls.Add(this.cbIsLoging);
            this.groupBoxLocalCashProfile.Controls.Add(this.label11);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonDeleteCashQrPayment);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonCashQrTerminalSetting);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlCashQrTerminalInfo);
            this.groupBoxLocalCashProfile.Controls.Add(this.label10);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonDeleteCertificatePayment);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonCertificateTerminalSetting);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlCertificateTerminalInfo);
            this.groupBoxLocalCashProfile.Controls.Add(this.label8);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonDeletePhoneQrPayment);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonPhoneQrTerminalSetting);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlPhoneQrTerminalInfo);
            this.groupBoxLocalCashProfile.Controls.Add(this.label6);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonDeleteBonusTreminal);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonBonusTerminalSetting);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlBonusTerminalInfo);
            this.groupBoxLocalCashProfile.Controls.Add(this.label7);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonBankTerminalSetting);
            this.groupBoxLocalCashProfile.Controls.Add(this.buttonPrinterSetting);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlBankTerminalInfo);
            this.groupBoxLocalCashProfile.Controls.Add(this.label5);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlPrinterInfo);
            this.groupBoxLocalCashProfile.Controls.Add(this.label4);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlSystemId);
            this.groupBoxLocalCashProfile.Controls.Add(this.label3);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlSareaId);
            this.groupBoxLocalCashProfile.Controls.Add(this.label2);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlCashDeskProfile);
            this.groupBoxLocalCashProfile.Controls.Add(this.label1);
            this.groupBoxLocalCashProfile.Controls.Add(this.ctlServerPort);
            this.groupBoxLocalCashProfile.Controls.Add(this.label9);
            this.groupBoxLocalCashProfile.Location = new System.Drawing.Point(12, 12);
            this.groupBoxLocalCashProfile.Name = "groupBoxLocalCashProfile";
            this.groupBoxLocalCashProfile.Size = new System.Drawing.Size(391, 361);
            this.groupBoxLocalCashProfile.TabIndex = 2;
            this.groupBoxLocalCashProfile.TabStop = false;
            // 
            // ctlPrintReportItems
            // 
            this.ctlPrintReportItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlPrintReportItems.DisplayMember = "Type";
            this.ctlPrintReportItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPrintReportItems.FormattingEnabled = true;
            this.ctlPrintReportItems.Location = new System.Drawing.Point(103, 275);
            this.ctlPrintReportItems.Name = "ctlPrintReportItems";
            this.ctlPrintReportItems.Size = new System.Drawing.Size(282, 21);
            this.ctlPrintReportItems.TabIndex = 33;
            this.ctlPrintReportItems.ValueMember = "Type";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 278);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(95, 13);
            this.label12.TabIndex = 32;
            this.label12.Text = "Принтер отчетов:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cbIsLoging
            // 
            this.cbIsLoging.AutoSize = true;
            this.cbIsLoging.Location = new System.Drawing.Point(215, 307);
            this.cbIsLoging.Name = "cbIsLoging";
            this.cbIsLoging.Size = new System.Drawing.Size(45, 17);
            this.cbIsLoging.TabIndex = 31;
            this.cbIsLoging.Text = "Нет";
            this.cbIsLoging.UseVisualStyleBackColor = true;
            this.cbIsLoging.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 307);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(139, 13);
            this.label11.TabIndex = 30;
            this.label11.Text = "Логировать обмен с КСО:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonDeleteCashQrPayment
            // 
            this.buttonDeleteCashQrPayment.Location = new System.Drawing.Point(150, 223);
            this.buttonDeleteCashQrPayment.Name = "buttonDeleteCashQrPayment";
            this.buttonDeleteCashQrPayment.Size = new System.Drawing.Size(59, 20);
            this.buttonDeleteCashQrPayment.TabIndex = 29;
            this.buttonDeleteCashQrPayment.Text = "Удалить";
            this.buttonDeleteCashQrPayment.UseVisualStyleBackColor = true;
            this.buttonDeleteCashQrPayment.Click += new System.EventHandler(this.buttonDeleteScanQrPayment_Click);
            // 
            // buttonCashQrTerminalSetting
            // 
            this.buttonCashQrTerminalSetting.Location = new System.Drawing.Point(355, 223);
            this.buttonCashQrTerminalSetting.Name = "buttonCashQrTerminalSetting";
            this.buttonCashQrTerminalSetting.Size = new System.Drawing.Size(30, 20);
            this.buttonCashQrTerminalSetting.TabIndex = 27;
            this.buttonCashQrTerminalSetting.Text = "...";
            this.buttonCashQrTerminalSetting.UseVisualStyleBackColor = true;
            this.buttonCashQrTerminalSetting.Click += new System.EventHandler(this.buttonScanQrTerminalSetting_Click);
            // 
            // ctlCashQrTerminalInfo
            // 
            this.ctlCashQrTerminalInfo.Enabled = false;
            this.ctlCashQrTerminalInfo.Location = new System.Drawing.Point(215, 223);
            this.ctlCashQrTerminalInfo.Name = "ctlCashQrTerminalInfo";
            this.ctlCashQrTerminalInfo.Size = new System.Drawing.Size(134, 20);
            this.ctlCashQrTerminalInfo.TabIndex = 28;
            this.ctlCashQrTerminalInfo.TabStop = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 226);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(114, 13);
            this.label10.TabIndex = 26;
            this.label10.Text = "Оплата QR на кассе:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonDeleteCertificatePayment
            // 
            this.buttonDeleteCertificatePayment.Location = new System.Drawing.Point(150, 249);
            this.buttonDeleteCertificatePayment.Name = "buttonDeleteCertificatePayment";
            this.buttonDeleteCertificatePayment.Size = new System.Drawing.Size(59, 20);
            this.buttonDeleteCertificatePayment.TabIndex = 25;
            this.buttonDeleteCertificatePayment.Text = "Удалить";
            this.buttonDeleteCertificatePayment.UseVisualStyleBackColor = true;
            this.buttonDeleteCertificatePayment.Click += new System.EventHandler(this.buttonDeleteCertificatePayment_Click);
            // 
            // buttonCertificateTerminalSetting
            // 
            this.buttonCertificateTerminalSetting.Location = new System.Drawing.Point(355, 249);
            this.buttonCertificateTerminalSetting.Name = "buttonCertificateTerminalSetting";
            this.buttonCertificateTerminalSetting.Size = new System.Drawing.Size(30, 20);
            this.buttonCertificateTerminalSetting.TabIndex = 23;
            this.buttonCertificateTerminalSetting.Text = "...";
            this.buttonCertificateTerminalSetting.UseVisualStyleBackColor = true;
            this.buttonCertificateTerminalSetting.Click += new System.EventHandler(this.buttonCertificateTerminalSetting_Click);
            // 
            // ctlCertificateTerminalInfo
            // 
            this.ctlCertificateTerminalInfo.Enabled = false;
            this.ctlCertificateTerminalInfo.Location = new System.Drawing.Point(215, 249);
            this.ctlCertificateTerminalInfo.Name = "ctlCertificateTerminalInfo";
            this.ctlCertificateTerminalInfo.Size = new System.Drawing.Size(134, 20);
            this.ctlCertificateTerminalInfo.TabIndex = 24;
            this.ctlCertificateTerminalInfo.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 252);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(124, 13);
            this.label8.TabIndex = 22;
            this.label8.Text = "Оплата сертификатом:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonDeletePhoneQrPayment
            // 
            this.buttonDeletePhoneQrPayment.Location = new System.Drawing.Point(150, 197);
            this.buttonDeletePhoneQrPayment.Name = "buttonDeletePhoneQrPayment";
            this.buttonDeletePhoneQrPayment.Size = new System.Drawing.Size(59, 20);
            this.buttonDeletePhoneQrPayment.TabIndex = 21;
            this.buttonDeletePhoneQrPayment.Text = "Удалить";
            this.buttonDeletePhoneQrPayment.UseVisualStyleBackColor = true;
            this.buttonDeletePhoneQrPayment.Click += new System.EventHandler(this.buttonDeleteViewQrPayment_Click);
            // 
            // buttonPhoneQrTerminalSetting
            // 
            this.buttonPhoneQrTerminalSetting.Location = new System.Drawing.Point(355, 197);
            this.buttonPhoneQrTerminalSetting.Name = "buttonPhoneQrTerminalSetting";
            this.buttonPhoneQrTerminalSetting.Size = new System.Drawing.Size(30, 20);
            this.buttonPhoneQrTerminalSetting.TabIndex = 19;
            this.buttonPhoneQrTerminalSetting.Text = "...";
            this.buttonPhoneQrTerminalSetting.UseVisualStyleBackColor = true;
            this.buttonPhoneQrTerminalSetting.Click += new System.EventHandler(this.buttonViewQrTerminalSetting_Click);
            // 
            // ctlPhoneQrTerminalInfo
            // 
            this.ctlPhoneQrTerminalInfo.Enabled = false;
            this.ctlPhoneQrTerminalInfo.Location = new System.Drawing.Point(215, 197);
            this.ctlPhoneQrTerminalInfo.Name = "ctlPhoneQrTerminalInfo";
            this.ctlPhoneQrTerminalInfo.Size = new System.Drawing.Size(134, 20);
            this.ctlPhoneQrTerminalInfo.TabIndex = 20;
            this.ctlPhoneQrTerminalInfo.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 200);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(133, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "Оплата QR на телефоне:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonDeleteBonusTreminal
            // 
            this.buttonDeleteBonusTreminal.Location = new System.Drawing.Point(150, 171);
            this.buttonDeleteBonusTreminal.Name = "buttonDeleteBonusTreminal";
            this.buttonDeleteBonusTreminal.Size = new System.Drawing.Size(59, 20);
            this.buttonDeleteBonusTreminal.TabIndex = 17;
            this.buttonDeleteBonusTreminal.Text = "Удалить";
            this.buttonDeleteBonusTreminal.UseVisualStyleBackColor = true;
            this.buttonDeleteBonusTreminal.Click += new System.EventHandler(this.buttonDeleteBonusTreminal_Click);
            // 
            // buttonBonusTerminalSetting
            // 
            this.buttonBonusTerminalSetting.Location = new System.Drawing.Point(355, 171);
            this.buttonBonusTerminalSetting.Name = "buttonBonusTerminalSetting";
            this.buttonBonusTerminalSetting.Size = new System.Drawing.Size(30, 20);
            this.buttonBonusTerminalSetting.TabIndex = 15;
            this.buttonBonusTerminalSetting.Text = "...";
            this.buttonBonusTerminalSetting.UseVisualStyleBackColor = true;
            this.buttonBonusTerminalSetting.Click += new System.EventHandler(this.buttonBonusTerminalSetting_Click);
            // 
            // ctlBonusTerminalInfo
            // 
            this.ctlBonusTerminalInfo.Enabled = false;
            this.ctlBonusTerminalInfo.Location = new System.Drawing.Point(215, 171);
            this.ctlBonusTerminalInfo.Name = "ctlBonusTerminalInfo";
            this.ctlBonusTerminalInfo.Size = new System.Drawing.Size(134, 20);
            this.ctlBonusTerminalInfo.TabIndex = 16;
            this.ctlBonusTerminalInfo.TabStop = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 174);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(99, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Оплата бонусами:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonBankTerminalSetting
            // 
            this.buttonBankTerminalSetting.Location = new System.Drawing.Point(355, 145);
            this.buttonBankTerminalSetting.Name = "buttonBankTerminalSetting";
            this.buttonBankTerminalSetting.Size = new System.Drawing.Size(30, 20);
            this.buttonBankTerminalSetting.TabIndex = 6;
            this.buttonBankTerminalSetting.Text = "...";
            this.buttonBankTerminalSetting.UseVisualStyleBackColor = true;
            this.buttonBankTerminalSetting.Click += new System.EventHandler(this.buttonBankTerminalSetting_Click);
            // 
            // buttonPrinterSetting
            // 
            this.buttonPrinterSetting.Location = new System.Drawing.Point(355, 119);
            this.buttonPrinterSetting.Name = "buttonPrinterSetting";
            this.buttonPrinterSetting.Size = new System.Drawing.Size(30, 20);
            this.buttonPrinterSetting.TabIndex = 5;
            this.buttonPrinterSetting.Text = "...";
            this.buttonPrinterSetting.UseVisualStyleBackColor = true;
            this.buttonPrinterSetting.Click += new System.EventHandler(this.buttonPrinterSetting_Click);
            // 
            // ctlBankTerminalInfo
            // 
            this.ctlBankTerminalInfo.Enabled = false;
            this.ctlBankTerminalInfo.Location = new System.Drawing.Point(215, 145);
            this.ctlBankTerminalInfo.Name = "ctlBankTerminalInfo";
            this.ctlBankTerminalInfo.Size = new System.Drawing.Size(134, 20);
            this.ctlBankTerminalInfo.TabIndex = 12;
            this.ctlBankTerminalInfo.TabStop = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 148);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(123, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Банковский терминал:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ctlPrinterInfo
            // 
            this.ctlPrinterInfo.Enabled = false;
            this.ctlPrinterInfo.Location = new System.Drawing.Point(215, 119);
            this.ctlPrinterInfo.Name = "ctlPrinterInfo";
            this.ctlPrinterInfo.Size = new System.Drawing.Size(134, 20);
            this.ctlPrinterInfo.TabIndex = 10;
            this.ctlPrinterInfo.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 122);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(121, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Фискальный принтер:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ctlSystemId
            // 
            this.ctlSystemId.Location = new System.Drawing.Point(215, 92);
            this.ctlSystemId.Name = "ctlSystemId";
            this.ctlSystemId.Size = new System.Drawing.Size(170, 20);
            this.ctlSystemId.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Номер кассы:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ctlSareaId
            // 
            this.ctlSareaId.Location = new System.Drawing.Point(215, 66);
            this.ctlSareaId.Name = "ctlSareaId";
            this.ctlSareaId.Size = new System.Drawing.Size(170, 20);
            this.ctlSareaId.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(147, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Номер торговой плащадки:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ctlCashDeskProfile
            // 
            this.ctlCashDeskProfile.DisplayMember = "ProfileName";
            this.ctlCashDeskProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlCashDeskProfile.FormattingEnabled = true;
            this.ctlCashDeskProfile.Location = new System.Drawing.Point(103, 39);
            this.ctlCashDeskProfile.Name = "ctlCashDeskProfile";
            this.ctlCashDeskProfile.Size = new System.Drawing.Size(282, 21);
            this.ctlCashDeskProfile.TabIndex = 1;
            this.ctlCashDeskProfile.ValueMember = "ProfileId";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(185, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Порт взаимодействия с сервисом:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ctlServerPort
            // 
            this.ctlServerPort.Location = new System.Drawing.Point(215, 13);
            this.ctlServerPort.Name = "ctlServerPort";
            this.ctlServerPort.Size = new System.Drawing.Size(170, 20);
            this.ctlServerPort.TabIndex = 0;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 42);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(91, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Профиль кассы:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(188, 379);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(104, 26);
            this.buttonOk.TabIndex = 10;
            this.buttonOk.Text = "Принять";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(298, 379);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(104, 26);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Отменить";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 333);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(188, 13);
            this.label13.TabIndex = 34;
            this.label13.Text = "Директория для отложенного чека:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // ctlDirectoryPostend
            // 
            this.ctlDirectoryPostend.Location = new System.Drawing.Point(215, 330);
            this.ctlDirectoryPostend.Name = "ctlDirectoryPostend";
            this.ctlDirectoryPostend.Size = new System.Drawing.Size(170, 20);
            this.ctlDirectoryPostend.TabIndex = 35;
            this.ctlDirectoryPostend.TabStop = false;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(414, 417);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxLocalCashProfile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки сервера  КСО";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.groupBoxLocalCashProfile.ResumeLayout(false);
            this.groupBoxLocalCashProfile.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
