/*
 * Shows a modal dialog for editing a SettingsMain in place. Execute copies the settings into the
 * editors and fills the plugin grid, where each row's Tag holds its PluginConfig, and then shows
 * the dialog. On OK, ApplySettings first checks every filter address and only then writes all
 * fields back, so a rejected entry leaves the settings untouched and the dialog open. In read-only
 * mode the editors are disabled, nothing is applied and Execute reports Cancel. A plugin's own
 * settings dialog opens from its grid row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.HttpProvider;

namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{
    /// <summary>
    /// Диалог настроек сервера УСВ: порт, режим и размер пула, очередь, фильтр адресов, HTTP провайдер,
    /// кодовая страница; плагины (включён, размер пула) и их собственные диалоги настроек.
    /// Изменения попадают в SettingsMain только по OK; сохраняет их вызывающий.
    /// </summary>
    internal class SettingsForm : Form
    {
        /// <summary>
        /// The settings being edited. Execute sets it, and ApplySettings is the only place that
        /// writes to it.
        /// </summary>
        private SettingsMain settings;
        /// <summary>
        /// When true, the editors are disabled, OK skips ApplySettings, and the flag is passed on
        /// to the plugin dialogs.
        /// </summary>
        private bool isReadonly;

        private TabControl tabControl;
        private NumericUpDown nudPort;
        private ComboBox cbPoolMode;
        private NumericUpDown nudPoolSize;
        private NumericUpDown nudQueueSize;
        private TextBox tbIPFilter;
        private ComboBox cbProvider;
        private ComboBox cbCodepage;
        private DataGridView dgPlugins;
        private Button btnPluginSettings;
        private Button btnOk;
        private Button btnCancel;

        public SettingsForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Показывает настройки settings; в режиме только для чтения ничего не меняется, а OK
        /// закрывает диалог как Cancel.
        /// </summary>
        public DialogResult Execute(SettingsMain settings, bool isReadonly)
        {
            this.settings = settings;
            this.isReadonly = isReadonly;

            // Stored values are clamped to the editor ranges set in InitializeComponent, so
            // out-of-range data cannot throw here. For example, a port of 0 shows as 1 and is
            // saved as 1 on OK.
            nudPort.Value = Math.Max(nudPort.Minimum, Math.Min(nudPort.Maximum, settings.Port));
            // Index 1 matches the second item added to cbPoolMode in InitializeComponent. Any
            // other mode shows as index 0.
            cbPoolMode.SelectedIndex = settings.Mode == PoolMode.BlockingQueue ? 1 : 0;
            nudPoolSize.Value = Math.Max(nudPoolSize.Minimum, Math.Min(nudPoolSize.Maximum, settings.PoolSize));
            nudQueueSize.Value = Math.Max(nudQueueSize.Minimum, Math.Min(nudQueueSize.Maximum, settings.QueueSize));
            tbIPFilter.Text = IPFilterToString(settings.IPFilter);

            cbProvider.Items.Clear();
            if (settings.ProviderList != null)
            {
                // The provider ID is matched ignoring case. If several providers match, the last
                // one added stays selected.
                foreach (IHttpProvider provider in settings.ProviderList)
                {
                    int index = cbProvider.Items.Add(new ProviderItem(provider.DriverID, provider.DriverFriendlyName));
                    if (string.Equals(provider.DriverID, settings.HttpProviderID, StringComparison.OrdinalIgnoreCase))
                        cbProvider.SelectedIndex = index;
                }
            }
            // The stored ID is kept as its own item so that pressing OK writes it back unchanged,
            // not as whatever item happens to be selected.
            if (cbProvider.SelectedIndex < 0 && !string.IsNullOrEmpty(settings.HttpProviderID))
            {
                // провайдер из настроек не найден среди сборок: оставляем его идентификатор
                cbProvider.SelectedIndex = cbProvider.Items.Add(new ProviderItem(settings.HttpProviderID, settings.HttpProviderID));
            }

            cbCodepage.Items.Clear();
            foreach (CogepageItem item in settings.CodepageList)
            {
                // If no code equals settings.Codepage, nothing is selected and ApplySettings
                // leaves Codepage as it was.
                int index = cbCodepage.Items.Add(new CodepageListItem(item));
                if (item.Code == settings.Codepage)
                    cbCodepage.SelectedIndex = index;
            }

            dgPlugins.Rows.Clear();
            if (settings.PluginConfigList != null)
            {
                foreach (PluginConfig config in settings.PluginConfigList)
                {
                    if (config == null)
                        continue;
                    // Cells follow the column order name, active, pool size, which ApplySettings
                    // reads back by index 1 and 2. The Tag ties the row to its config.
                    int index = dgPlugins.Rows.Add(config.PluginName, config.IsPluginSupported, config.PoolSize);
                    dgPlugins.Rows[index].Tag = config;
                }
            }

            foreach (Control control in new Control[] { nudPort, cbPoolMode, nudPoolSize, nudQueueSize, tbIPFilter, cbProvider, cbCodepage })
            {
                control.Enabled = !isReadonly;
            }
            dgPlugins.ReadOnly = isReadonly;
            // The name column stays read-only even when the grid is editable. Only the active flag
            // and the pool size can be edited.
            dgPlugins.Columns[0].ReadOnly = true;

            DialogResult result = this.ShowDialog();
            return isReadonly ? DialogResult.Cancel : result;
        }

        /// <summary>
        /// Joins the addresses with ';', the same separator ApplySettings splits on. A null filter
        /// gives an empty box.
        /// </summary>
        private static string IPFilterToString(IPAddress[] filter)
        {
            if (filter == null)
                return string.Empty;
            string[] items = new string[filter.Length];
            for (int i = 0; i < filter.Length; i++)
            {
                items[i] = filter[i].ToString();
            }
            return string.Join(";", items);
        }

        /// <summary>
        /// Переносит введённое в SettingsMain; неверный адрес фильтра оставляет диалог открытым.
        /// </summary>
        private bool ApplySettings()
        {
            List<IPAddress> filter = new List<IPAddress>();
            // Empty parts are skipped, so a trailing or doubled ';' is accepted and an empty box
            // gives an empty filter.
            foreach (string part in tbIPFilter.Text.Split(';'))
            {
                string ip = part.Trim();
                if (ip.Length == 0)
                    continue;
                IPAddress address;
                if (!IPAddress.TryParse(ip, out address))
                {
                    MessageBox.Show(this, string.Format(CultureStrings.WrongIPAddress, ip), CultureStrings.ErrorCaption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tabControl.SelectedIndex = 0;
                    tbIPFilter.Focus();
                    return false;
                }
                filter.Add(address);
            }

            // Commits a cell still being edited so that its value is in the row before the loop
            // below reads it.
            dgPlugins.EndEdit();
            settings.Port = (int)nudPort.Value;
            settings.Mode = cbPoolMode.SelectedIndex == 1 ? PoolMode.BlockingQueue : PoolMode.BlockingAll;
            settings.PoolSize = (int)nudPoolSize.Value;
            settings.QueueSize = (int)nudQueueSize.Value;
            settings.IPFilter = filter.ToArray();
            if (cbProvider.SelectedItem != null)
                settings.HttpProviderID = ((ProviderItem)cbProvider.SelectedItem).ID;
            if (cbCodepage.SelectedItem != null)
                settings.Codepage = ((CodepageListItem)cbCodepage.SelectedItem).Item.Code;

            foreach (DataGridViewRow row in dgPlugins.Rows)
            {
                PluginConfig config = (PluginConfig)row.Tag;
                // IsActive is stored as 1 or 0. An empty checkbox cell converts to false.
                config.IsActive = Convert.ToBoolean(row.Cells[1].Value) ? 1 : 0;
                int poolSize;
                // A pool size that isn't a positive integer, for example "0" or "abc", leaves the
                // config's previous PoolSize unchanged.
                if (int.TryParse(Convert.ToString(row.Cells[2].Value), out poolSize) && poolSize > 0)
                    config.PoolSize = poolSize;
            }
            return true;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog. If ApplySettings returns false, the
            // dialog stays open for correction.
            if (isReadonly || ApplySettings())
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnPluginSettings_Click(object sender, EventArgs e)
        {
            // Reached from the button and from a double-click on a plugin name. With no current
            // row it does nothing.
            if (dgPlugins.CurrentRow == null)
                return;
            PluginConfig config = (PluginConfig)dgPlugins.CurrentRow.Tag;
            if (config.PluginSettingsProvider == null)
            {
                MessageBox.Show(this, CultureStrings.PluginHasNoSettings, config.PluginName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The plugin's dialog works on its own settings, independently of OK or Cancel in this
            // form.
            config.PluginSettingsProvider.ShowSettingsDialog(isReadonly);
        }

        /// <summary>
        /// Builds the form: minimums and maximums for port (1 to 65535), pool (1 to 10000) and
        /// queue (1 to 10000000), and the two pool-mode items in the order Execute maps.
        /// Common-page rows are laid out 30 pixels apart with each label paired to its editor by
        /// index. The plugin grid has fixed columns and no user-added rows, and a double-click on a
        /// name cell opens that plugin's settings. Cancel closes through its DialogResult without
        /// applying anything.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new TabControl();
            TabPage commonPage = new TabPage(CultureStrings.CommonPage);
            TabPage pluginsPage = new TabPage(CultureStrings.PluginsPage);
            this.nudPort = new NumericUpDown();
            this.cbPoolMode = new ComboBox();
            this.nudPoolSize = new NumericUpDown();
            this.nudQueueSize = new NumericUpDown();
            this.tbIPFilter = new TextBox();
            this.cbProvider = new ComboBox();
            this.cbCodepage = new ComboBox();
            this.dgPlugins = new DataGridView();
            this.btnPluginSettings = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();

            this.nudPort.Minimum = 1;
            this.nudPort.Maximum = 65535;
            this.nudPoolSize.Minimum = 1;
            this.nudPoolSize.Maximum = 10000;
            this.nudQueueSize.Minimum = 1;
            this.nudQueueSize.Maximum = 10000000;
            this.cbPoolMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPoolMode.Items.AddRange(new object[] { CultureStrings.PoolModeBlockingAll, CultureStrings.PoolModeBlockingQueue });
            this.cbProvider.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCodepage.DropDownStyle = ComboBoxStyle.DropDownList;

            string[] labels = { CultureStrings.PortLabel, CultureStrings.PoolModeLabel, CultureStrings.PoolSizeLabel,
                                CultureStrings.QueueSizeLabel, CultureStrings.IPFilterLabel, CultureStrings.ProviderLabel,
                                CultureStrings.CodepageLabel };
            Control[] editors = { nudPort, cbPoolMode, nudPoolSize, nudQueueSize, tbIPFilter, cbProvider, cbCodepage };
            for (int i = 0; i < editors.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.Location = new Point(10, 15 + i * 30);
                label.Size = new Size(180, 20);
                editors[i].Location = new Point(195, 12 + i * 30);
                editors[i].Size = new Size(250, 20);
                editors[i].Name = "ctl" + i;
                commonPage.Controls.Add(label);
                commonPage.Controls.Add(editors[i]);
            }

            this.dgPlugins.AllowUserToAddRows = false;
            this.dgPlugins.AllowUserToDeleteRows = false;
            this.dgPlugins.RowHeadersVisible = false;
            this.dgPlugins.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgPlugins.MultiSelect = false;
            this.dgPlugins.Dock = DockStyle.Fill;
            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            nameColumn.HeaderText = CultureStrings.PluginNameColumn;
            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewCheckBoxColumn activeColumn = new DataGridViewCheckBoxColumn();
            activeColumn.HeaderText = CultureStrings.PluginActiveColumn;
            activeColumn.Width = 70;
            DataGridViewTextBoxColumn poolColumn = new DataGridViewTextBoxColumn();
            poolColumn.HeaderText = CultureStrings.PluginPoolSizeColumn;
            poolColumn.Width = 90;
            this.dgPlugins.Columns.AddRange(new DataGridViewColumn[] { nameColumn, activeColumn, poolColumn });
            this.dgPlugins.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && e.ColumnIndex == 0)
                    btnPluginSettings_Click(sender, e);
            };

            this.btnPluginSettings.Text = CultureStrings.PluginSettingsButton;
            this.btnPluginSettings.Dock = DockStyle.Bottom;
            this.btnPluginSettings.Click += new EventHandler(this.btnPluginSettings_Click);
            pluginsPage.Controls.Add(this.dgPlugins);
            pluginsPage.Controls.Add(this.btnPluginSettings);

            this.tabControl.TabPages.Add(commonPage);
            this.tabControl.TabPages.Add(pluginsPage);
            this.tabControl.Location = new Point(5, 5);
            this.tabControl.Size = new Size(470, 265);
            this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOk.Text = CultureStrings.OkButton;
            this.btnOk.Location = new Point(310, 278);
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Text = CultureStrings.CancelButton;
            this.btnCancel.Location = new Point(395, 278);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Text = CultureStrings.SettingsCaption;
            this.ClientSize = new Size(480, 310);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
        }

        /// <summary>
        /// Строка списка провайдеров.
        /// </summary>
        private class ProviderItem
        {
            /// <summary>
            /// The provider ID saved to settings on OK.
            /// </summary>
            public readonly string ID;
            private readonly string name;

            public ProviderItem(string id, string name)
            {
                this.ID = id;
                this.name = name;
            }

            /// <summary>
            /// The combo box shows this text, which is the friendly name, or the bare ID for a
            /// provider not found.
            /// </summary>
            public override string ToString()
            {
                return name;
            }
        }

        /// <summary>
        /// Строка списка кодовых страниц.
        /// </summary>
        private class CodepageListItem
        {
            public readonly CogepageItem Item;

            public CodepageListItem(CogepageItem item)
            {
                this.Item = item;
            }

            /// <summary>
            /// The combo box shows the code page name. ApplySettings reads Item.Code.
            /// </summary>
            public override string ToString()
            {
                return Item.Name;
            }
        }
    }
}
