/*
 * Presenters for the report menu entries. The two X report entries derive from ActionPresenter,
 * have no view and build their entry through CreateInfo. The Z report and fast report presenters
 * derive from PCashDeskPresenter, each with its own view, and build ControllerInfo by hand. All of
 * them use the same report pictures. Only the fast report entry also carries a fast key, taken
 * from the profile.
 */
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Reports
{
    /// <summary>
    /// Report menu: X report (prints at once).
    /// </summary>
    public class ReportPrintXPresenter : ActionPresenter<ReportPrintXController, IReportPrintXPresenter>, IReportPrintXPresenter
    {
        public ReportPrintXPresenter(MainFormView mainForm, ReportPrintXController controller)
            : base(mainForm, controller)
        {
        }

        /// <summary>
        /// Overrides the base entry. CreateInfo takes the name, description, large picture and
        /// small picture, in that order.
        /// </summary>
        public override ControllerInfo ControllerInfo
        {
            get
            {
                return CreateInfo(CultureStrings.ReportPrintXControllerName, CultureStrings.ReportPrintXControllerDesc,
                    PictureResources.ReportPicture, PictureResources.ReportPictureSmall);
            }
        }
    }

    /// <summary>
    /// Report menu: X report by articles (prints at once).
    /// </summary>
    public class ReportPrintXByArticlePresenter : ActionPresenter<ReportPrintXByArticleController, IReportPrintXByArticlePresenter>, IReportPrintXByArticlePresenter
    {
        public ReportPrintXByArticlePresenter(MainFormView mainForm, ReportPrintXByArticleController controller)
            : base(mainForm, controller)
        {
        }

        /// <summary>
        /// Same pictures as the plain X report; only the texts differ.
        /// </summary>
        public override ControllerInfo ControllerInfo
        {
            get
            {
                return CreateInfo(CultureStrings.ReportPrintXByArticleControllerName, CultureStrings.ReportPrintXByArticleControllerDesc,
                    PictureResources.ReportPicture, PictureResources.ReportPictureSmall);
            }
        }
    }

    /// <summary>
    /// Report menu: Z reports between two dates.
    /// </summary>
    public class ReportPrintZByDatePresenter : PCashDeskPresenter<ReportPrintZByDateController, IReportPrintZByDatePresenter, ReportPrintZByDateView>, IReportPrintZByDatePresenter
    {
        public ReportPrintZByDatePresenter(MainFormView mainForm, ReportPrintZByDateController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A new object is built on each read, with the same report pictures as the other
                // entries in this menu.
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.ReportPrintZByDateControllerDesc;
                info.Name = CultureStrings.ReportPrintZByDateControllerName;
                info.Picture = PictureResources.ReportPicture;
                info.SmallPicture = PictureResources.ReportPictureSmall;
                return info;
            }
        }
    }

    /// <summary>
    /// Report menu: Z reports between two numbers.
    /// </summary>
    public class ReportPrintZByNumberPresenter : PCashDeskPresenter<ReportPrintZByNumberController, IReportPrintZByNumberPresenter, ReportPrintZByNumberView>, IReportPrintZByNumberPresenter
    {
        public ReportPrintZByNumberPresenter(MainFormView mainForm, ReportPrintZByNumberController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // Built the same way as the by-date entry, so changing one does not change the
                // other.
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.ReportPrintZByNumberControllerDesc;
                info.Name = CultureStrings.ReportPrintZByNumberControllerName;
                info.Picture = PictureResources.ReportPicture;
                info.SmallPicture = PictureResources.ReportPictureSmall;
                return info;
            }
        }
    }

    /// <summary>
    /// Report menu and main form's report key: fast reports.
    /// </summary>
    public class ChooseFastReportPresenter : PCashDeskPresenter<ChooseFastReportController, IChooseFastReportPresenter, ChooseFastReportView>, IChooseFastReportPresenter
    {
        public ChooseFastReportPresenter(MainFormView mainForm, ChooseFastReportController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.ChooseFastReportControllerDesc;
                info.Name = CultureStrings.ChooseFastReportControllerName;
                info.Picture = PictureResources.ReportPicture;
                info.SmallPicture = PictureResources.ReportPictureSmall;
                // Without a profile, FastKey is left unset.
                if (Profile != null)
                {
                    // The key configured in the profile's FastKeys table for printing user reports
                    // is attached to the menu entry.
                    info.FastKey = Profile.FastKeys[FastKeys.PrintUserRepotrs];
                }
                return info;
            }
        }
    }
}
