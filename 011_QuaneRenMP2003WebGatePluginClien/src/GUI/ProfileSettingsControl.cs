/*
 * Settings page holding only the profile identifier. Its one text box is bound to the ProfileId
 * property of the settings object passed in through the Settings setter. Its Enabled state is
 * bound to this control's EnableControls. The page is listed with image index 4 and uses the same
 * localized string for its short name, name and description.
 */
using System.Windows.Forms;

using ClientFormsPluginSettings = QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport.ClientFormsPluginSettings;
using IBasisSettingsControl = QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI.IBasisSettingsControl;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.GUI
{
	public class ProfileSettingsControl : UserControl, IBasisSettingsControl
	{
		public ProfileSettingsControl()
		{
			InitializeComponent();
		}

		#region Реализация свойств интерфейса IBasisSettingsControl

		string IBasisSettingsControl.ShortName
		{
			get { return CultureStrings.ProfileSettingsControlName; }
		}

		string IBasisSettingsControl.Name
		{
			get { return CultureStrings.ProfileSettingsControlName; }
		}

		string IBasisSettingsControl.Description
		{
			get { return CultureStrings.ProfileSettingsControlName; }
		}

		int IBasisSettingsControl.ImageIndex
		{
			get { return 4; }
		}

		#endregion

		/// <summary>
		/// Negation of IsReadOnly, read by the text box's Enabled binding through
		/// readOnlyBindingSource.
		/// </summary>
		public bool EnableControls
		{
			get { return !isReadOnly; }
		}

		private bool isReadOnly = false;

		bool IBasisSettingsControl.IsReadOnly
		{
			get { return isReadOnly; }
			set { isReadOnly = value; }
		}

		private SettingsSupport.ClientFormsPluginSettings settings;

		WebPartCore.SettingsSupport.BasicSettings IBasisSettingsControl.Settings
		{
			set
			{
				// Throws InvalidCastException when the settings are not ClientFormsPluginSettings;
				// unlike the database page there is no combo box to sync, so binding is all the
				// setter does.
				settings = (ClientFormsPluginSettings)value;

				bindingSource.DataSource = settings;
				readOnlyBindingSource.DataSource = this;
			}
		}

		UserControl IBasisSettingsControl.Control
		{
 			get { return this; }
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's container, which owns the three binding sources, before the
			// base cleanup.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.readOnlyBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.iBasisSettingsControlBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.serverNameTextBox = new System.Windows.Forms.TextBox();
			this.profileIdLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.readOnlyBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iBasisSettingsControlBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// iBasisSettingsControlBindingSource
			// 
			this.iBasisSettingsControlBindingSource.DataSource = typeof(QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI.IBasisSettingsControl);
			// 
			// serverNameTextBox
			// 
			this.serverNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.readOnlyBindingSource, "EnableControls", true));
			this.serverNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ProfileId", true));
			this.serverNameTextBox.Location = new System.Drawing.Point(152, 21);
			this.serverNameTextBox.Name = "serverNameTextBox";
			this.serverNameTextBox.Size = new System.Drawing.Size(140, 20);
			this.serverNameTextBox.TabIndex = 20;
			// 
			// profileIdLabel
			// 
			this.profileIdLabel.Location = new System.Drawing.Point(3, 19);
			this.profileIdLabel.Name = "profileIdLabel";
			this.profileIdLabel.Size = new System.Drawing.Size(143, 23);
			this.profileIdLabel.TabIndex = 19;
			this.profileIdLabel.Text = "&Идентификатор профиля:";
			this.profileIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ProfileSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.serverNameTextBox);
			this.Controls.Add(this.profileIdLabel);
			this.Name = "ProfileSettingsControl";
			this.Size = new System.Drawing.Size(318, 89);
			((System.ComponentModel.ISupportInitialize)(this.readOnlyBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iBasisSettingsControlBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.BindingSource readOnlyBindingSource;
		private System.Windows.Forms.BindingSource iBasisSettingsControlBindingSource;
		private System.Windows.Forms.BindingSource bindingSource;
		/// <summary>
		/// Despite its name, this box edits ProfileId through the Text binding set up in
		/// InitializeComponent.
		/// </summary>
		private System.Windows.Forms.TextBox serverNameTextBox;
		private System.Windows.Forms.Label profileIdLabel;
		#endregion
	}
}
