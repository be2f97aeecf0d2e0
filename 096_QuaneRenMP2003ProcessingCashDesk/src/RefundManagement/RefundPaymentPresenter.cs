/*
 * Describes the refund payment step to the cash desk GUI. The constructor passes the main form and
 * controller to the shared presenter base, and ControllerInfo supplies a localized name and
 * description with the bank terminal picture.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
{
	using System.Windows.Forms;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
	using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
	using QuaneRen.MP2003.ProcessingCashDesk.Entities;

	public class RefundPaymentPresenter : PCashDeskPresenter<RefundPaymentController, IRefundPaymentPresenter, RefundPaymentView>, IRefundPaymentPresenter
	{
		public RefundPaymentPresenter(MainFormView mainForm, RefundPaymentController controller)
			: base(mainForm, controller)
		{
		}

		#region IToolBoxItem Members

		/// <summary>
		/// Built anew on each read; no fast key is set, and the bank terminal picture fills both
		/// the large and small image slots.
		/// </summary>
		public ControllerInfo ControllerInfo
		{
			get
			{
				ControllerInfo ci = new ControllerInfo();
				ci.Description = CultureStrings.RefundPaymentControllerDesc;
				ci.Name = CultureStrings.RefundPaymentControllerName;
				ci.Picture = PictureResources.BankTerminalPicture;
				ci.SmallPicture = PictureResources.BankTerminalPicture;
				return ci;
			}
		}
		#endregion
	}

}
