/*
 * Describes the refund reason step to the cash desk GUI. The constructor passes the main form and
 * controller to the shared presenter base, and ControllerInfo supplies a localized name,
 * description and picture.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
	using QuaneRen.MP2003.ProcessingCashDesk.Entities;
		
	public class RefundReasonPresenter : PCashDeskPresenter<RefundReasonController, IRefundReasonPresenter, RefundReasonView>, IRefundReasonPresenter
	{
		public RefundReasonPresenter(MainFormView mainForm, RefundReasonController controller)
			: base(mainForm, controller)
		{
		}

		#region IToolBoxItem Members

		/// <summary>
		/// Returns a new ControllerInfo on each read, with one picture for both sizes and no fast
		/// key assigned.
		/// </summary>
		public ControllerInfo ControllerInfo
		{
			get
			{
				ControllerInfo ci = new ControllerInfo();
				ci.Description = CultureStrings.RefundReasonControllerDesc;
				ci.Name = CultureStrings.RefundReasonControllerName;
				ci.Picture = PictureResources.RefundReasonControllerPicture;
				ci.SmallPicture = PictureResources.RefundReasonControllerPicture;
				return ci;
			}
		}
		#endregion
	}
}
