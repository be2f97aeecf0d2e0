/*
 * Exposes the saved-sales print controller to the cash desk's main form, handing both the main
 * form and the controller to the generic presenter base. Its one member builds the descriptive
 * ControllerInfo from culture strings and picture resources, and adds a fast key from the current
 * profile when one is set.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Reports
{
    /// <summary>
    /// Class for ReportPrintSavedSales controller
    /// </summary>
    public class ReportPrintSavedSalesPresenter
        :
        PCashDeskPresenter<ReportPrintSavedSalesController, 
            IReportPrintSavedSalesPresenter, ReportPrintSavedSalesView>,
        IReportPrintSavedSalesPresenter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainForm"></param>
        /// <param name="controller"></param>
        public ReportPrintSavedSalesPresenter(MainFormView mainForm,
            ReportPrintSavedSalesController controller)
            : base(mainForm, controller)
        { }

        #region IGuiPresenter Members

        /// <summary>
        /// Each read builds and returns a new ControllerInfo, so changes a caller makes to one
        /// result do not show up in later reads.
        /// </summary>
        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.ReportPrintSavedSalesControllerDesc;
                info.Name = CultureStrings.ReportPrintSavedSalesControllerName;
                info.Picture = PictureResources.ReportSavedSalesPicture;
                info.SmallPicture = PictureResources.ReportPictureSmall;
                // With no profile, FastKey is left unassigned and keeps whatever default
                // ControllerInfo gives it.
                if (Profile != null)
                {
                    // The key is looked up in the profile's FastKeys by the fkPrintSavedSales
                    // entry.
                    info.FastKey = Profile.FastKeys[QuaneRen.MP2003.Globals.CashDesk.FastKeys.fkPrintSavedSales];
                }

                return info;
            }
        }
        #endregion
    }
}
