/*
 * Shows a modal dialog for picking a goods group from a tree. Execute stores the flag and opens
 * the dialog, and the Shown handler builds the tree with that flag, so loading starts once the
 * form is visible. The tree's show and hide events drive a loading notice. OK stays disabled until
 * a group is selected.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.MP2003.Globals.Forms;

using QuaneRen.MP2003.DocManager.Properties;
namespace QuaneRen.MP2003.DocManager.Forms
{
	public partial class GrpForm : Form
	{
		#region Members

		private bool isExtGrp;

		#endregion

		#region InfoForm
		
		private InfoForm infoForm = new InfoForm();
		
		#endregion

		#region Public properties

		#region SelectedGrp

		public GrpBase SelectedGrp
		{
			get
			{
				return ctlGrp.SelectedGrp;
			}
		}
		#endregion
		#endregion

		#region Public methods

		#region Execute

		public DialogResult Execute(bool isExtGrp)
		{
			this.isExtGrp = isExtGrp;
			return ShowDialog();
		}

		#endregion

		#endregion

		#region Control event handling

		#region GrpForm_Shown

		private void GrpForm_Shown(object sender, EventArgs e)
		{
			ctlGrp.BuildGrpTree(isExtGrp);
			ctlGrp.Focus();
		}
		#endregion

		#region ctlGrp_ShowInfoForm

		private void ctlGrp_ShowInfoForm(object sender, EventArgs e)
		{
			infoForm.Init(CultureStrings.DataLoading);
			infoForm.Show(this);

			// Processes pending messages so the loading notice is painted before control returns
			// to the tree.
			System.Windows.Forms.Application.DoEvents();
		}
		#endregion

		#region ctlGrp_HideInfoForm

		private void ctlGrp_HideInfoForm(object sender, EventArgs e)
		{
			infoForm.UnInit();
		}

		#endregion

		#region GrpForm

		public GrpForm()
		{
			InitializeComponent();
			// OK starts disabled; ctlGrp_AfterSelect enables it once SelectedGrp is non-null.
			btnOK.Enabled = false;
		}
		#endregion

		#region ctlGrp_AfterSelect

		private void ctlGrp_AfterSelect(object sender, TreeViewEventArgs e)
		{
			btnOK.Enabled = ctlGrp.SelectedGrp != null;
		}
		#endregion
		#endregion
	}
}
