/*
 * Exit dialog whose five buttons each call one ExitFormController action; the handlers never hide
 * the dialog themselves. Because the base panel flows right to left after Back, the buttons appear
 * from right to left as Back, Exit, Restart, Block, EndSession, EndWorkDay.
 */
using System;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Окно выхода: закрыть день или смену, блокировать, перезапустить, выйти.
    /// </summary>
    public class ExitFormView : DialogBoxBaseForm<ExitFormController, IExitFormPresenter>
    {
        public ExitFormView()
            : base()
        {
            AddButton(CultureStrings.Exit, delegate { Controller.Exit(); });
            AddButton(CultureStrings.Restart, delegate { Controller.Restart(); });
            AddButton(CultureStrings.Block, delegate { Controller.Block(); });
            AddButton(CultureStrings.EndSession, delegate { Controller.EndSession(); });
            AddButton(CultureStrings.EndWorkDay, delegate { Controller.EndWorkDay(); });
        }
    }
}
