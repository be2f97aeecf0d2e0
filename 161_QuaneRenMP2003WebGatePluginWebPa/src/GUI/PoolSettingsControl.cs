/*
 * Edits the connection pool part of a BasicSettings object through data binding. Each numeric box
 * and the check box binds to a property of this control, and those properties read and write the
 * held settings object directly. Times are shown in seconds and stored in milliseconds. A new
 * settings object arrives through the interface setter, which re-points the binding source so the
 * inputs refresh. In read-only mode the inputs are disabled through EditMode and EnablePoolEdit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI
{
	public class PoolSettingsControl : UserControl, IBasisSettingsControl
	{
		#region Fields

		private BasicSettings settings = new BasicSettings();

		private bool isReadOnly;

		private IContainer components;

		private Label poolSizeLabel;
		private NumericUpDown poolSizeUpDown;
		private CheckBox poolMonitorCheckBox;
		private GroupBox monitorGroupBox;
		private NumericUpDown outOfUseUpDown;
		private NumericUpDown monitorPeriodUpDown;
		private Label connectionOutOfUseLabel;
		private Label monitorPeriodLabel;
		private Label secondLabel1;
		private Label secondLabel2;

		private BindingSource bindingSource;

		/// <summary>
		/// This is the largest seconds value whose millisecond form still fits in an int: 2147483 *
		/// 1000 = 2147483000, which is below Int32.MaxValue of 2147483647.
		/// </summary>
		private static readonly int maxSecValue = 2147483;
		#endregion

		#region Constructors

		public PoolSettingsControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Changing this does not reset the bindings, so set it before assigning Settings, so that
		/// the Enabled states pick it up.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
			set
			{
				isReadOnly = value;
			}
		}

		public bool EditMode
		{
			get
			{
				return !IsReadOnly;
			}
			set
			{
				IsReadOnly = !value;
			}
		}

		/// <summary>
		/// Drives Enabled of the two time boxes, which are editable only when the control is not
		/// read-only and the monitor is switched on.
		/// </summary>
		public bool EnablePoolEdit
		{
			get
			{
				return !IsReadOnly && UsePoolMonitor;
			}
		}

		public BasicSettings Settings
		{
			get
			{
				return settings;
			}
		}

		public int PoolSize
		{
			get
			{
				return settings.DbPoolMaxSize;
			}
			set
			{
				settings.DbPoolMaxSize = value;
			}
		}

		public bool UsePoolMonitor
		{
			get
			{
				return settings.UseDbPoolMonitorPeriod;
			}
			set
			{
				settings.UseDbPoolMonitorPeriod = value;
				// EnablePoolEdit follows this value: the bindings re-read it.
				this.bindingSource.ResetBindings(false);
			}
		}

		public int MonitorPeriod
		{
			get
			{
				// Integer division drops leftover milliseconds, so 90500 ms reads as 90 seconds.
				return settings.DbPoolMonitorPeriod / 1000;
			}
			set
			{
				// Rejects values whose millisecond form would overflow an int; the boxes
				// themselves stop at 10000.
				if ((value < 0) || (value > maxSecValue))
					throw new ArgumentOutOfRangeException("MonitorPeriod");
				settings.DbPoolMonitorPeriod = value * 1000;
			}
		}

		public int AccessorOutOfUse
		{
			get
			{
				return settings.DbAccessorOutUseTimeLimit / 1000;
			}
			set
			{
				if ((value < 0) || (value > maxSecValue))
					throw new ArgumentOutOfRangeException("MonitorPeriod");
				settings.DbAccessorOutUseTimeLimit = value * 1000;
			}
		}
		#endregion

		#region Private Members

		string IBasisSettingsControl.ShortName
		{
			get
			{
				return GUIStrings.PoolShortName;
			}
		}

		string IBasisSettingsControl.Name
		{
			get
			{
				return GUIStrings.PoolName;
			}
		}

		string IBasisSettingsControl.Description
		{
			get
			{
				return GUIStrings.PoolDescription;
			}
		}

		bool IBasisSettingsControl.IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
			set
			{
				isReadOnly = value;
			}
		}

		BasicSettings IBasisSettingsControl.Settings
		{
			set
			{
				this.settings = value;
				// Assigning the data source and resetting the bindings makes them re-read from the
				// new settings object. Without it the inputs keep showing the previous values.
				this.bindingSource.DataSource = this;
				this.bindingSource.ResetBindings(false);
			}
		}

		UserControl IBasisSettingsControl.Control
		{
			get
			{
				return this;
			}
		}

		int IBasisSettingsControl.ImageIndex
		{
			get
			{
				return 0;
			}
		}
		#endregion

		#region Windows Forms Generated Code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PoolSettingsControl));
			this.poolSizeLabel = new System.Windows.Forms.Label();
			this.poolSizeUpDown = new System.Windows.Forms.NumericUpDown();
			this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.poolMonitorCheckBox = new System.Windows.Forms.CheckBox();
			this.monitorGroupBox = new System.Windows.Forms.GroupBox();
			this.secondLabel2 = new System.Windows.Forms.Label();
			this.secondLabel1 = new System.Windows.Forms.Label();
			this.outOfUseUpDown = new System.Windows.Forms.NumericUpDown();
			this.monitorPeriodUpDown = new System.Windows.Forms.NumericUpDown();
			this.connectionOutOfUseLabel = new System.Windows.Forms.Label();
			this.monitorPeriodLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.poolSizeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
			this.monitorGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.outOfUseUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.monitorPeriodUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// poolSizeLabel
			// 
			resources.ApplyResources(this.poolSizeLabel, "poolSizeLabel");
			this.poolSizeLabel.Name = "poolSizeLabel";
			// 
			// poolSizeUpDown
			// 
			this.poolSizeUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "PoolSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.poolSizeUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "EditMode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.poolSizeUpDown, "poolSizeUpDown");
			this.poolSizeUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.poolSizeUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.poolSizeUpDown.Name = "poolSizeUpDown";
			this.poolSizeUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// poolMonitorCheckBox
			// 
			resources.ApplyResources(this.poolMonitorCheckBox, "poolMonitorCheckBox");
			this.poolMonitorCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.bindingSource, "UsePoolMonitor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.poolMonitorCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "EditMode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.poolMonitorCheckBox.Name = "poolMonitorCheckBox";
			this.poolMonitorCheckBox.UseVisualStyleBackColor = true;
			// 
			// monitorGroupBox
			// 
			resources.ApplyResources(this.monitorGroupBox, "monitorGroupBox");
			this.monitorGroupBox.Controls.Add(this.secondLabel2);
			this.monitorGroupBox.Controls.Add(this.secondLabel1);
			this.monitorGroupBox.Controls.Add(this.outOfUseUpDown);
			this.monitorGroupBox.Controls.Add(this.monitorPeriodUpDown);
			this.monitorGroupBox.Controls.Add(this.connectionOutOfUseLabel);
			this.monitorGroupBox.Controls.Add(this.monitorPeriodLabel);
			this.monitorGroupBox.Controls.Add(this.poolMonitorCheckBox);
			this.monitorGroupBox.Name = "monitorGroupBox";
			this.monitorGroupBox.TabStop = false;
			// 
			// secondLabel2
			// 
			resources.ApplyResources(this.secondLabel2, "secondLabel2");
			this.secondLabel2.Name = "secondLabel2";
			// 
			// secondLabel1
			// 
			resources.ApplyResources(this.secondLabel1, "secondLabel1");
			this.secondLabel1.Name = "secondLabel1";
			// 
			// outOfUseUpDown
			// 
			this.outOfUseUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "AccessorOutOfUse", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.outOfUseUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "EnablePoolEdit", true));
			resources.ApplyResources(this.outOfUseUpDown, "outOfUseUpDown");
			this.outOfUseUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.outOfUseUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.outOfUseUpDown.Name = "outOfUseUpDown";
			this.outOfUseUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// monitorPeriodUpDown
			// 
			this.monitorPeriodUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.bindingSource, "MonitorPeriod", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.monitorPeriodUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSource, "EnablePoolEdit", true));
			resources.ApplyResources(this.monitorPeriodUpDown, "monitorPeriodUpDown");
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
			this.monitorPeriodUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// connectionOutOfUseLabel
			// 
			resources.ApplyResources(this.connectionOutOfUseLabel, "connectionOutOfUseLabel");
			this.connectionOutOfUseLabel.Name = "connectionOutOfUseLabel";
			// 
			// monitorPeriodLabel
			// 
			resources.ApplyResources(this.monitorPeriodLabel, "monitorPeriodLabel");
			this.monitorPeriodLabel.Name = "monitorPeriodLabel";
			// 
			// PoolSettingsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.monitorGroupBox);
			this.Controls.Add(this.poolSizeUpDown);
			this.Controls.Add(this.poolSizeLabel);
			this.Name = "PoolSettingsControl";
			((System.ComponentModel.ISupportInitialize)(this.poolSizeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
			this.monitorGroupBox.ResumeLayout(false);
			this.monitorGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.outOfUseUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.monitorPeriodUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
