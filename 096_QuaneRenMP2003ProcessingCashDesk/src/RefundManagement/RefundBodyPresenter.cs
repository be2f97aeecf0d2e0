/*
 * Describes the refund body step to the cash desk GUI. The constructor hands the main form and
 * controller to the shared presenter base, and ControllerInfo supplies a localized name and
 * description plus a picture.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
	using QuaneRen.MP2003.ProcessingCashDesk.Entities;

	public class RefundBodyPresenter : PCashDeskPresenter<RefundBodyController, IRefundBodyPresenter, RefundBodyView>, IRefundBodyPresenter
	{
		public RefundBodyPresenter(MainFormView mainForm, RefundBodyController controller)
			: base(mainForm, controller)
		{
		}

		#region IToolBoxItem Members

		/// <summary>
		/// Builds a new ControllerInfo on each read, sets no fast key, and uses one picture for
		/// both sizes.
		/// </summary>
		public ControllerInfo ControllerInfo
		{
			get
			{
				ControllerInfo ci = new ControllerInfo();
				ci.Description = CultureStrings.RefundBodyControllerDesc;
				ci.Name = CultureStrings.RefundBodyControllerName;
				ci.Picture = PictureResources.RefundBodyControllerPicture;
				ci.SmallPicture = PictureResources.RefundBodyControllerPicture;
				return ci;
			}
		}
		#endregion
	}
}
