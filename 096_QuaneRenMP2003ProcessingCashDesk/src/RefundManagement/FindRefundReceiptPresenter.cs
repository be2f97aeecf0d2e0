/*
 * Describes the refund-receipt search step to the cash desk GUI. The constructor passes the main
 * form and controller to the shared presenter base. ControllerInfo assembles the step's localized
 * name and description, its pictures and, when a profile exists, its fast key.
 */
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	public class FindRefundReceiptPresenter : PCashDeskPresenter<FindRefundReceiptController, IFindRefundReceiptPresenter, FindRefundReceiptView>, IFindRefundReceiptPresenter
	{

		public FindRefundReceiptPresenter(MainFormView mainForm, FindRefundReceiptController controller)
			: base(mainForm, controller)
		{
		}

		#region IFindRefundReceiptPresenter Members

		public ControllerInfo ControllerInfo
		{
			get
			{
				ControllerInfo ci = new ControllerInfo();
				ci.Description = CultureStrings.FindRefundReceiptControllerDesc;
				ci.Name = CultureStrings.FindRefundReceiptControllerName;
				ci.Picture = PictureResources.FindRefundReceiptControllerPicture;
				ci.SmallPicture = PictureResources.FindRefundReceiptControllerPictureSmall;
				// Without a profile, FastKey keeps the default that ControllerInfo gives it;
				// otherwise it is read from the profile's table under the RefundReceipt key.
				if (this.Profile != null)
				{
					ci.FastKey = this.Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.RefundReceipt];
				}
				return ci;
			}
		}

		#endregion
	}
}
