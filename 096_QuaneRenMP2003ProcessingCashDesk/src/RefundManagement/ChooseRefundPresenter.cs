/*
 * Presenter that joins ChooseRefundController to ChooseRefundView. Its only addition to the shared
 * presenter base is the menu entry data: a name, a description and the find-receipt pictures,
 * built fresh on each read.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;

	/// <summary>
	/// Presenter for choosing one of the receipts found for a refund, shown through ChooseRefundView.
	/// </summary>
	public class ChooseRefundPresenter : PCashDeskPresenter<ChooseRefundController, IChooseRefundPresenter, ChooseRefundView>, IChooseRefundPresenter
	{
		public ChooseRefundPresenter(MainFormView mainForm, ChooseRefundController controller)
			: base(mainForm, controller)
		{
		}

		public ControllerInfo ControllerInfo
		{
			get
			{
				ControllerInfo ci = new ControllerInfo();
				ci.Description = CultureStrings.ChooseRefundControllerDesc;
				ci.Name = CultureStrings.ChooseRefundControllerName;
				// Uses the same pictures as the find-refund-receipt step rather than pictures of
				// its own.
				ci.Picture = PictureResources.FindRefundReceiptControllerPicture;
				ci.SmallPicture = PictureResources.FindRefundReceiptControllerPictureSmall;
				return ci;
			}
		}
	}
}
