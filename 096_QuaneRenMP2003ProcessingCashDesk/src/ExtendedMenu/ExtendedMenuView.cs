/*
 * Form for the extended menu. It runs the designer's InitializeComponent in its constructor and
 * frees the designer's component container on disposal, with behaviour coming from MenuBaseForm.
 */
using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    public partial class ExtendedMenuView : ExtendedMenuView1
	{
		public ExtendedMenuView()
		{
			InitializeComponent();
		}
		#region Dispose(bool)
		protected override void Dispose(bool disposing)
		{
			// Only explicit disposal with an existing container releases it. Base disposal follows
			// in every case.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
        
    }
    /// <summary>
    /// Binds MenuBaseForm to the extended menu controller and presenter, so the partial form
    /// inherits a non-generic class.
    /// </summary>
    public class ExtendedMenuView1 : MenuBaseForm<ExtendedMenuController, IExtendedMenuPresenter>
    {
       
    }
}
