/*
 * Windows Forms page for editing the session-monitor part of BasicSettings: whether the storage
 * monitor runs, its period, an overall session lifetime and an idle period. The controls are bound
 * through bindingSource to this control's own properties. Those properties convert between the
 * seconds shown on screen and the milliseconds stored in the settings, and they reject values that
 * would overflow. The checkbox setters call ResetBindings so that the dependent Enabled properties
 * are re-read, which greys out the numeric boxes when their switch is off or the page is
 * read-only. A host supplies the settings object through the IBasisSettingsControl.Settings
 * setter.
 */
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI
{
    public class AuthenticationSettingsControl : UserControl, IBasisSettingsControl
    {
        /// <summary>
        /// Largest number of seconds whose product with 1000 still fits in an int: 2147483647 /
        /// 1000 = 2147483, and 2147483 * 1000 = 2147483000.
        /// </summary>
        private static readonly int maxSecValue = Int32.MaxValue / 1000;

        /// <summary>
        /// A default object, so the bindings have something to read before Settings is assigned.
        /// </summary>
        private BasicSettings settings = new BasicSettings();
        private bool isReadOnly = false;

        private Container components = null;
        private CheckBox useMonitorCheckBox;
        private Label secondLabel1;
        private NumericUpDown monitorPeriodUpDown;
        private Label monitorPeriodLabel;
        private CheckBox useGlobalLifePeriodCheckBox;
        private Label label1;
        private NumericUpDown globalLifePeriodUpDown;
        private Label globalLifePeriodLabel;
        private Label label3;
        private NumericUpDown numericUpDown2;
        private Label label4;
        private CheckBox useOutOfUsePeriodCheckBox;
        private BindingSource bindingSource;
        private BindingSource basisSettingsBindingSource;

        public AuthenticationSettingsControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// With blockMonitor true only the monitor and idle-period checkboxes are hidden; the
        /// numeric boxes and the lifetime checkbox stay visible.
        /// </summary>
        public AuthenticationSettingsControl(bool blockMonitor)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            if (blockMonitor)
            {
                useMonitorCheckBox.Visible = false;
                useOutOfUsePeriodCheckBox.Visible = false;
            }
        }

        #region IBasisSettingsControl Members

        string IBasisSettingsControl.ShortName
        {
            get { return GUIStrings.AuthenticationShortName; }
        }

        string IBasisSettingsControl.Name
        {
            get { return GUIStrings.AuthenticationName; }
        }

        string IBasisSettingsControl.Description
        {
            get { return GUIStrings.AuthenticationDescription; }
        }

        BasicSettings IBasisSettingsControl.Settings
        {
            set
            {
                settings = value;
                // The bindings point at this control, not at the settings object, so they go
                // through the second-to-millisecond properties below. Resetting the bindings makes
                // them re-read the new settings.
                bindingSource.DataSource = this;
                bindingSource.ResetBindings(false);
            }
        }

        UserControl IBasisSettingsControl.Control
        {
            get { return this; }
        }

        bool IBasisSettingsControl.IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                // No bindings are reset here, so the Enabled states follow a new value only at the
                // next ResetBindings, such as when Settings is assigned.
                this.isReadOnly = value; ;
            }
        }

        int IBasisSettingsControl.ImageIndex
        {
            get { return 2; }
        }

        #endregion

        #region WinForm Controls define data Binding properties

        /// <summary>
        /// Bound to the monitor checkbox's Enabled, so the top switch is locked while the page is
        /// read-only.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return !this.isReadOnly;
            }
        }

        public bool UseStorageMonitor
        {
            get
            {
                return settings.UseUserSessionStorageMonitor;
            }
            set
            {
                settings.UseUserSessionStorageMonitor = value;
                // The Enabled properties below follow this value: the bindings re-read them.
                bindingSource.ResetBindings(false);
            }
        }

        public int MonitorPeriod
        {
            get
            {
                // Integer division drops sub-second parts: a stored 1500 ms shows as 1 s.
                return settings.UserSessionStorageMonitorTimerPeriod / 1000;
            }
            set
            {
                // The range 0 to maxSecValue keeps value * 1000 from overflowing; the up-down
                // controls themselves allow only 1 to 10000.
                if (value < 0 || value > maxSecValue)
                    throw new ArgumentOutOfRangeException("MonitorPeriod");
                settings.UserSessionStorageMonitorTimerPeriod = value * 1000;
            }
        }

        /// <summary>
        /// Base condition for all the dependent controls: the page is editable and the monitor is
        /// switched on.
        /// </summary>
        public bool MonitorSettingsEnabled
        {
            get
            {
                return !isReadOnly && UseStorageMonitor;
            }
        }

        public bool UseGlobalLifePeriod
        {
            get
            {
                return settings.UseUserSessionGlobalLifePeriod;
            }
            set
            {
                settings.UseUserSessionGlobalLifePeriod = value;
                // The Enabled properties below follow this value: the bindings re-read them.
                bindingSource.ResetBindings(false);
            }
        }

        public int GlobalLifePeriodValue
        {
            get
            {
                // Same millisecond-to-second conversion as MonitorPeriod: 90000 ms shows as 90.
                return settings.UserSessionGlobalLifePeriod / 1000;
            }
            set
            {
                if (value < 0 || value > maxSecValue)
                    throw new ArgumentOutOfRangeException("MonitorPeriod");
                settings.UserSessionGlobalLifePeriod = value * 1000;
            }
        }

        public bool GlobalLifePeriodEnabled
        {
            get
            {
                // The lifetime box is enabled only when the page is editable, the monitor is on
                // and the lifetime switch is on.
                return MonitorSettingsEnabled && UseGlobalLifePeriod;
            }
        }

        public bool IsGlobalLifePeriodEnabled
        {
            get
            {
                return UseStorageMonitor && UseGlobalLifePeriod;
            }
        }

        public bool UseOutOfUsePeriod
        {
            get
            {
                return settings.UseUserOutOfUseLifePeriod;
            }
            set
            {
                settings.UseUserOutOfUseLifePeriod = value;
                // The Enabled properties below follow this value: the bindings re-read them.
                bindingSource.ResetBindings(false);
            }
        }

        public int OutOfUsePeriodValue
        {
            get
            {
                return settings.UserOutOfUseLifePeriod / 1000;                
            }
            set
            {
                if (value < 0 || value > maxSecValue)
                    throw new ArgumentOutOfRangeException("MonitorPeriod");
                settings.UserOutOfUseLifePeriod = value * 1000;
            }
        }

        public bool OutOfUseEnabled
        {
            get
            {
                // The idle-period box likewise needs an editable page, the monitor on and its own
                // switch on.
                return MonitorSettingsEnabled && UseOutOfUsePeriod;
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the components container, which owns both binding
            // sources created in InitializeComponent.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            this.useMonitorCheckBox = new System.Windows.Forms.CheckBox();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.secondLabel1 = new System.Windows.Forms.Label();
            this.monitorPeriodUpDown = new System.Windows.Forms.NumericUpDown();
            this.monitorPeriodLabel = new System.Windows.Forms.Label();
            this.useGlobalLifePeriodCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.globalLifePeriodUpDown = new System.Windows.Forms.NumericUpDown();
            this.globalLifePeriodLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.useOutOfUsePeriodCheckBox = new System.Windows.Forms.CheckBox();
            this.basisSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitorPeriodUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.globalLifePeriodUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.basisSettingsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // useMonitorCheckBox
            // 
            this.useMonitorCheckBox.AutoSize = true;
            this.useMonitorCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "UseStorageMonitor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useMonitorCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "IsEditable", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useMonitorCheckBox.Location = new System.Drawing.Point(13, 13);
            this.useMonitorCheckBox.Name = "useMonitorCheckBox";
            this.useMonitorCheckBox.Size = new System.Drawing.Size(204, 17);
            this.useMonitorCheckBox.TabIndex = 1;
            this.useMonitorCheckBox.Text = "&Использовать монитор хранилища";
            this.useMonitorCheckBox.UseVisualStyleBackColor = true;
            // 
            // secondLabel1
            // 
            this.secondLabel1.AutoSize = true;
            this.secondLabel1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.secondLabel1.Location = new System.Drawing.Point(227, 33);
            this.secondLabel1.Name = "secondLabel1";
            this.secondLabel1.Size = new System.Drawing.Size(28, 13);
            this.secondLabel1.TabIndex = 6;
            this.secondLabel1.Text = "сек.";
            // 
            // monitorPeriodUpDown
            // 
            this.monitorPeriodUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "MonitorPeriod", true));
            this.monitorPeriodUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "MonitorSettingsEnabled", true));
            this.monitorPeriodUpDown.Location = new System.Drawing.Point(162, 31);
            this.monitorPeriodUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.monitorPeriodUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.monitorPeriodUpDown.Name = "monitorPeriodUpDown";
            this.monitorPeriodUpDown.Size = new System.Drawing.Size(59, 20);
            this.monitorPeriodUpDown.TabIndex = 5;
            this.monitorPeriodUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // monitorPeriodLabel
            // 
            this.monitorPeriodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.monitorPeriodLabel.Location = new System.Drawing.Point(10, 33);
            this.monitorPeriodLabel.Name = "monitorPeriodLabel";
            this.monitorPeriodLabel.Size = new System.Drawing.Size(146, 13);
            this.monitorPeriodLabel.TabIndex = 4;
            this.monitorPeriodLabel.Text = "&Пероид итераций:";
            this.monitorPeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // useGlobalLifePeriodCheckBox
            // 
            this.useGlobalLifePeriodCheckBox.AutoSize = true;
            this.useGlobalLifePeriodCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "UseGlobalLifePeriod", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useGlobalLifePeriodCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "MonitorSettingsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useGlobalLifePeriodCheckBox.Location = new System.Drawing.Point(32, 77);
            this.useGlobalLifePeriodCheckBox.Name = "useGlobalLifePeriodCheckBox";
            this.useGlobalLifePeriodCheckBox.Size = new System.Drawing.Size(209, 17);
            this.useGlobalLifePeriodCheckBox.TabIndex = 7;
            this.useGlobalLifePeriodCheckBox.Text = "&Ограничивать длительность сессии";
            this.useGlobalLifePeriodCheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(227, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(28, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "сек.";
            // 
            // globalLifePeriodUpDown
            // 
            this.globalLifePeriodUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "GlobalLifePeriodValue", true));
            this.globalLifePeriodUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "GlobalLifePeriodEnabled", true));
            this.globalLifePeriodUpDown.Location = new System.Drawing.Point(162, 95);
            this.globalLifePeriodUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.globalLifePeriodUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.globalLifePeriodUpDown.Name = "globalLifePeriodUpDown";
            this.globalLifePeriodUpDown.Size = new System.Drawing.Size(59, 20);
            this.globalLifePeriodUpDown.TabIndex = 9;
            this.globalLifePeriodUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // globalLifePeriodLabel
            // 
            this.globalLifePeriodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.globalLifePeriodLabel.Location = new System.Drawing.Point(10, 97);
            this.globalLifePeriodLabel.Name = "globalLifePeriodLabel";
            this.globalLifePeriodLabel.Size = new System.Drawing.Size(146, 13);
            this.globalLifePeriodLabel.TabIndex = 8;
            this.globalLifePeriodLabel.Text = "&Длительность сессии:";
            this.globalLifePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(227, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(28, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "сек.";
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "OutOfUseEnabled", true));
            this.numericUpDown2.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "OutOfUsePeriodValue", true));
            this.numericUpDown2.Location = new System.Drawing.Point(162, 158);
            this.numericUpDown2.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown2.Name = "numericUpDown2";
            this.numericUpDown2.Size = new System.Drawing.Size(59, 20);
            this.numericUpDown2.TabIndex = 13;
            this.numericUpDown2.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(10, 160);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(146, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Период &бездействия:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // useOutOfUsePeriodCheckBox
            // 
            this.useOutOfUsePeriodCheckBox.AutoSize = true;
            this.useOutOfUsePeriodCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "UseOutOfUsePeriod", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useOutOfUsePeriodCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "MonitorSettingsEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.useOutOfUsePeriodCheckBox.Location = new System.Drawing.Point(32, 140);
            this.useOutOfUsePeriodCheckBox.Name = "useOutOfUsePeriodCheckBox";
            this.useOutOfUsePeriodCheckBox.Size = new System.Drawing.Size(246, 17);
            this.useOutOfUsePeriodCheckBox.TabIndex = 11;
            this.useOutOfUsePeriodCheckBox.Text = "Проводить &аутентификацию после простоя";
            this.useOutOfUsePeriodCheckBox.UseVisualStyleBackColor = true;
            // 
            // basisSettingsBindingSource
            // 
            this.basisSettingsBindingSource.DataSource = typeof(QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport.BasicSettings);
            // 
            // AuthenticationSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericUpDown2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.useOutOfUsePeriodCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.globalLifePeriodUpDown);
            this.Controls.Add(this.globalLifePeriodLabel);
            this.Controls.Add(this.useGlobalLifePeriodCheckBox);
            this.Controls.Add(this.secondLabel1);
            this.Controls.Add(this.monitorPeriodUpDown);
            this.Controls.Add(this.monitorPeriodLabel);
            this.Controls.Add(this.useMonitorCheckBox);
            this.Name = "AuthenticationSettingsControl";
            this.Size = new System.Drawing.Size(298, 208);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitorPeriodUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.globalLifePeriodUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.basisSettingsBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
