/*
 * The top page of the settings tree, which only shows the general description text. Through the
 * explicitly implemented IBasisSettingsControl it reports its names, its description and image
 * index 0, takes settings and drops them, and returns itself as the control to host.
 */
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI
{
    /// <summary>
    /// Root page of the settings dialog: it names the plugin's settings; the pages below it hold
    /// the values.
    /// </summary>
    public class GeneralSettingsControl : UserControl, IBasisSettingsControl
    {
        private bool isReadOnly = false;
        private Label descriptionLabel;

        public GeneralSettingsControl()
        {
            InitializeComponent();
        }

        #region IBasisSettingsControl Members

        string IBasisSettingsControl.ShortName
        {
            get { return GUIStrings.GeneralShortName; }
        }

        /// <summary>
        /// The explicit implementation keeps this Name apart from Control.Name, which
        /// InitializeComponent sets to "GeneralSettingsControl".
        /// </summary>
        string IBasisSettingsControl.Name
        {
            get { return GUIStrings.GeneralName; }
        }

        string IBasisSettingsControl.Description
        {
            get { return GUIStrings.GeneralDescription; }
        }

        int IBasisSettingsControl.ImageIndex
        {
            get { return 0; }
        }

        bool IBasisSettingsControl.IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        BasicSettings IBasisSettingsControl.Settings
        {
            // The page holds no values, so the settings object it is given is dropped.
            set { }
        }

        UserControl IBasisSettingsControl.Control
        {
            get { return this; }
        }

        #endregion

        /// <summary>
        /// The label fills the whole control; layout is suspended while it is added and then
        /// resumed without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.descriptionLabel = new Label();
            this.SuspendLayout();
            this.descriptionLabel.Dock = DockStyle.Fill;
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Text = GUIStrings.GeneralDescription;
            this.Controls.Add(this.descriptionLabel);
            this.Name = "GeneralSettingsControl";
            this.ResumeLayout(false);
        }
    }
}
