/*
 * Lists the articles offered by AdditionalServicesController and sells the selected one through
 * SaleArtice. RefreshView rebuilds the list on every call, which drops any selection. A Format
 * handler turns each ArtInfo into one line of name, price and currency.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Дополнительные услуги: товары группы услуг из профиля с ценами; «Продать» продаёт выбранную услугу
    /// клиенту со счёта.
    /// </summary>
    public class AdditionalServicesView : ClosedLoopDialogView<AdditionalServicesController, IAdditionalServicesPresenter>
    {
        private readonly ListBox services;
        private string currency = string.Empty;

        public AdditionalServicesView()
        {
            services = new ListBox();
            services.Dock = DockStyle.Fill;
            services.Font = textLabel.Font;
            services.FormattingEnabled = true;
            services.Format += delegate(object sender, ListControlConvertEventArgs e)
            {
                ArtInfo item = (ArtInfo)e.ListItem;
                // With name Sauna, price 500 and currency RUB, the row reads 'Sauna  500 RUB'.
                e.Value = string.Format("{0}  {1} {2}", item.Name, item.Price, currency);
            };
            Controls.Add(services);
            services.BringToFront();
            AddButton(CultureStrings.ClosedLoopSale, delegate
            {
                ArtInfo article = services.SelectedItem as ArtInfo;
                // Nothing is sold when no row is selected.
                if (article != null)
                {
                    Run(delegate { Controller.SaleArtice(article); });
                }
            });
        }

        protected override void Back()
        {
            Controller.Hide();
        }

        protected override void RefreshView()
        {
            services.Items.Clear();
            // The currency is read before the items are added because the Format handler uses this
            // field as each row is formatted.
            currency = Controller.GetCurrencyName();
            foreach (ArtInfo article in Controller.Articles)
            {
                services.Items.Add(article);
            }
        }
    }
}
