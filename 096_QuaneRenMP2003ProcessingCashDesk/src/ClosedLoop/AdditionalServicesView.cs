using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Дополнительные услуги: товары группы услуг из профиля с ценами.
    /// </summary>
    public class AdditionalServicesView : ClosedLoopDialogView<AdditionalServicesController, IAdditionalServicesPresenter>
    {
        private readonly ListBox services;

        public AdditionalServicesView()
        {
            services = new ListBox();
            services.Dock = DockStyle.Fill;
            services.Font = textLabel.Font;
            Controls.Add(services);
            services.BringToFront();
        }

        protected override void RefreshView()
        {
            services.Items.Clear();
            string currency = Controller.GetCurrencyName();
            foreach (ArtInfo article in Controller.Articles)
            {
                services.Items.Add(string.Format("{0}  {1} {2}", article.Name, article.Price, currency));
            }
        }
    }
}
