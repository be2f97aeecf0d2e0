    /*
     * Presents the refund receipt controller in the cash desk GUI, with the generic child form as
     * its view rather than a dedicated view class. The constructor passes the main form and
     * controller to the shared presenter base, and ControllerInfo describes the entry.
     */
    using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
    using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;

    namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.RefundManagement
    {
    	public class RefundReceiptPresenter : PCashDeskPresenter<RefundReceiptController, IRefundReceiptPresenter, ChildBaseForm<RefundReceiptController, IRefundReceiptPresenter>>, IRefundReceiptPresenter
    	{

    		public RefundReceiptPresenter(MainFormView mainForm, RefundReceiptController controller)
    			: base(mainForm, controller)
    		{
    		}

    		#region IRefundReceiptPresenter Members

    		public ControllerInfo ControllerInfo
    		{
    			get
    			{
    				ControllerInfo ci = new ControllerInfo();
    				// Name, description and pictures come from the FindRefundReceipt resources, so
    				// this entry matches the one FindRefundReceiptPresenter builds.
    				ci.Description = CultureStrings.FindRefundReceiptControllerDesc;
    				ci.Name = CultureStrings.FindRefundReceiptControllerName;
    				ci.Picture = PictureResources.FindRefundReceiptControllerPicture;
    				ci.SmallPicture = PictureResources.FindRefundReceiptControllerPictureSmall;
    				// A fast key is set only when a profile exists, read under the RefundReceipt
    				// key.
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
