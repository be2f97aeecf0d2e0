/*
 * Shows a settings dialog with a tree on the left and a group box on the right. The tree lists a
 * general page plus the caller's pages, and the group box hosts all the page controls stacked and
 * docked, with only the selected node's page visible. Every page is handed the same BasicSettings
 * object, so edits made through bindings land in that object, which the caller reads back through
 * Settings after the dialog closes. In read-only mode each page is marked read-only and OK is
 * disabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI
{
	class SettingsEditForm : Form
	{
		#region Fields

		private BasicSettings settings;

		private IBasisSettingsControl[] settingsControls;

		private bool isReadOnly;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButtom;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.TreeView settingsTypeTreeView;
		private System.Windows.Forms.GroupBox mainGroupBox;
		private System.Windows.Forms.ImageList imageList16;
		#endregion

		#region Constructors

		public SettingsEditForm(bool eIsReadOnly, BasicSettings eSettings, IBasisSettingsControl[] eSettingsControls)
		{
			InitializeComponent();

			settingsControls = eSettingsControls;
			settings = eSettings;
			isReadOnly = eIsReadOnly;

			SetControls();
			settingsTypeTreeView.ExpandAll();
		}
		#endregion

		#region Properties
		internal BasicSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				settings = value;
			}
		}
		#endregion

		#region Private Members

		private void SetControls()
		{
			// Relies on the tree from resources having a root node. The root hosts the general
			// page, and any child nodes that came from resources are discarded before the caller's
			// pages are added beneath it.
			TreeNode rootNode = settingsTypeTreeView.Nodes[0];

			AddSettingsControl(new GeneralSettingsControl(), rootNode);
			settingsTypeTreeView.SelectedNode = rootNode;
			rootNode.Nodes.Clear();
			foreach (IBasisSettingsControl control in settingsControls)
			{
				// Placeholder text, which AddSettingsControl replaces with the page's short name.
				TreeNode node = new TreeNode("NewNode");
				rootNode.Nodes.Add(node);
				AddSettingsControl(control, node);
			}
			okButtom.Enabled = !isReadOnly;
		}

		private void AddSettingsControl(IBasisSettingsControl control, TreeNode node)
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsEditForm));

			mainGroupBox.Controls.Add(control.Control);
			resources.ApplyResources(control.Control, control.Name);
			
			node.Text = control.ShortName;
			node.ToolTipText = control.Description;
			node.Tag = control;
			node.ImageIndex = control.ImageIndex;
			node.SelectedImageIndex = control.ImageIndex;

			control.Control.Dock = DockStyle.Fill;
			// For PoolSettingsControl, assigning Settings is what refreshes the bound inputs, so
			// read-only is set first to be picked up by that refresh.
			control.IsReadOnly = isReadOnly;
			control.Settings = settings;
			// Pages start hidden, and the AfterSelect handler shows the page of whichever node is
			// selected.
			control.Control.Visible = false;
		}

		private void SetVisibleFalse(TreeNode node)
		{
			if (node == null)
			{
				return;
			}
			if (node.Tag != null)
			{
				(node.Tag as IBasisSettingsControl).Control.Visible = false;
			}
			foreach (TreeNode child in node.Nodes)
			{
				SetVisibleFalse(child);
			}
		}
		#endregion

		#region Event Handlers

		private void okButtom_Click(object sender, EventArgs e)
		{

		}

		private void cancelButton_Click(object sender, EventArgs e)
		{

		}

		private void settingsTypeTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Hides every page in the tree first, so at most one page is visible after a
			// selection.
			SetVisibleFalse(settingsTypeTreeView.Nodes.Count > 0 ? settingsTypeTreeView.Nodes[0] : null);
			if (e.Node == null || e.Node.Tag == null)
			{
				return;
			}

			IBasisSettingsControl control = e.Node.Tag as IBasisSettingsControl;
			if (control == null)
			{
				return;
			}
			control.Control.Visible = true;
			mainGroupBox.Text = control.Name;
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsEditForm));
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButtom = new System.Windows.Forms.Button();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.settingsTypeTreeView = new System.Windows.Forms.TreeView();
			this.imageList16 = new System.Windows.Forms.ImageList(this.components);
			this.mainGroupBox = new System.Windows.Forms.GroupBox();
			this.bottomPanel.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButtom);
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			this.bottomPanel.Name = "bottomPanel";
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButtom
			// 
			resources.ApplyResources(this.okButtom, "okButtom");
			this.okButtom.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButtom.Name = "okButtom";
			this.okButtom.UseVisualStyleBackColor = true;
			this.okButtom.Click += new System.EventHandler(this.okButtom_Click);
			// 
			// splitContainer
			// 
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.settingsTypeTreeView);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.mainGroupBox);
			this.splitContainer.TabStop = false;
			// 
			// settingsTypeTreeView
			// 
			resources.ApplyResources(this.settingsTypeTreeView, "settingsTypeTreeView");
			this.settingsTypeTreeView.HideSelection = false;
			this.settingsTypeTreeView.ImageList = this.imageList16;
			this.settingsTypeTreeView.Name = "settingsTypeTreeView";
			this.settingsTypeTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("settingsTypeTreeView.Nodes")))});
			this.settingsTypeTreeView.ShowNodeToolTips = true;
			this.settingsTypeTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.settingsTypeTreeView_AfterSelect);
			// 
			// imageList16
			// 
			this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
			this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList16.Images.SetKeyName(0, "Symbol Configuration 2.bmp");
			this.imageList16.Images.SetKeyName(1, "Data 1 Sort 2.bmp");
			this.imageList16.Images.SetKeyName(2, "User 3.bmp");
			this.imageList16.Images.SetKeyName(3, "Data 1 Configuration.bmp");
			this.imageList16.Images.SetKeyName(4, "Time.bmp");
			this.imageList16.Images.SetKeyName(5, "Symbol Configuration.bmp");
			this.imageList16.Images.SetKeyName(6, "Symbol Configuration 3.bmp");
			this.imageList16.Images.SetKeyName(7, "Symbol Information 2.bmp");
			this.imageList16.Images.SetKeyName(8, "Symbol New.bmp");
			this.imageList16.Images.SetKeyName(9, "Symbol Refresh.bmp");
			this.imageList16.Images.SetKeyName(10, "Symbol Refresh 3.bmp");
			this.imageList16.Images.SetKeyName(11, "Symbol Refresh 4.bmp");
			// 
			// mainGroupBox
			// 
			resources.ApplyResources(this.mainGroupBox, "mainGroupBox");
			this.mainGroupBox.Name = "mainGroupBox";
			this.mainGroupBox.TabStop = false;
			// 
			// SettingsEditForm
			// 
			this.AcceptButton = this.okButtom;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.bottomPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsEditForm";
			this.ShowInTaskbar = false;
			this.bottomPanel.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
