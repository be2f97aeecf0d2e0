/*
 * Defines the about-form controller: it is built on the menu controller base from the session it
 * is given, and it declares no menu controllers.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
    /// <summary>
    /// Контроллер для о программе
    /// </summary>
    public class AboutFormController : MenuController<IAboutFormPresenter>
    {
        public AboutFormController(ISession session)
            :base(session)
        {  }

        /// <summary>
        /// Определение списка контроллеров деталей
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
            {
                // The list is built fresh on every read and nothing is added, so each call returns
                // a new zero-length array.
                List<IGuiController> list = new List<IGuiController>();
                return list.ToArray();
            }
        }
    }
}
