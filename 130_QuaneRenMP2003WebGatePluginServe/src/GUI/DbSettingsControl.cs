/*
 * Binds four text boxes and a check box to a MonitorSettings object through one BindingSource:
 * server, database, login, password and integrated security. The host sets IsReadOnly and then
 * Settings. The Settings setter points the binding at the object and enables or disables every
 * child control.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.GUI
{
    /// <summary>
    /// Settings page for the monitored SQL Server database: server, database, login and password
    /// or integrated security.
    /// </summary>
    public class DbSettingsControl : UserControl, IBasisSettingsControl
    {
        private bool isReadOnly = false;
        private MonitorSettings settings;
        private BindingSource bindingSource;
        private TextBox serverNameTextBox;
        private TextBox dataBaseNameTextBox;
        private TextBox loginTextBox;
        private TextBox passwordTextBox;
        private CheckBox integratedSecurityCheckBox;

        public DbSettingsControl()
        {
            InitializeComponent();
        }

        #region IBasisSettingsControl Members

        string IBasisSettingsControl.ShortName
        {
            get { return GUIStrings.DbSettingsShortName; }
        }

        string IBasisSettingsControl.Name
        {
            get { return GUIStrings.DbSettingsName; }
        }

        string IBasisSettingsControl.Description
        {
            get { return GUIStrings.DbSettingsDescription; }
        }

        int IBasisSettingsControl.ImageIndex
        {
            get { return 3; }
        }

        bool IBasisSettingsControl.IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        /// <summary>
        /// IsReadOnly must be set before Settings, because the enable pass runs only here; a later
        /// IsReadOnly change leaves the controls as they are.
        /// </summary>
        BasicSettings IBasisSettingsControl.Settings
        {
            set
            {
                // The cast throws if another BasicSettings type is passed.
                settings = (MonitorSettings)value;
                // Rebinding refreshes all five controls at once, and edits are written back into
                // this same MonitorSettings object when a control validates.
                bindingSource.DataSource = settings;
                foreach (Control control in Controls)
                    control.Enabled = !isReadOnly;
            }
        }

        UserControl IBasisSettingsControl.Control
        {
            get { return this; }
        }

        #endregion

        private void InitializeComponent()
        {
            bindingSource = new BindingSource();
            serverNameTextBox = AddTextBox("Server", 0, "ServerName");
            dataBaseNameTextBox = AddTextBox("Database", 1, "DataBaseName");
            loginTextBox = AddTextBox("Login", 2, "Login");
            passwordTextBox = AddTextBox("Password", 3, "Password");
            passwordTextBox.UseSystemPasswordChar = true;
            integratedSecurityCheckBox = new CheckBox();
            integratedSecurityCheckBox.Text = "Integrated security";
            integratedSecurityCheckBox.SetBounds(110, 8 + 4 * 28, 200, 22);
            integratedSecurityCheckBox.DataBindings.Add(new Binding("Checked", bindingSource, "UseIntegratedSecurity", true));
            Controls.Add(integratedSecurityCheckBox);
            Name = "DbSettingsControl";
        }

        private TextBox AddTextBox(string caption, int row, string property)
        {
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(8, 11 + row * 28, 100, 20);
            Controls.Add(label);
            TextBox textBox = new TextBox();
            // Rows are 28 pixels apart. For row 2 the box sits at 8 + 2*28 = 64 and its label 3
            // pixels lower at 67. The check box takes row 4 at 8 + 4*28 = 120.
            textBox.SetBounds(110, 8 + row * 28, 200, 22);
            // formattingEnabled true lets the binding convert between the text and the type of the
            // bound property.
            textBox.DataBindings.Add(new Binding("Text", bindingSource, property, true));
            Controls.Add(textBox);
            return textBox;
        }
    }
}
