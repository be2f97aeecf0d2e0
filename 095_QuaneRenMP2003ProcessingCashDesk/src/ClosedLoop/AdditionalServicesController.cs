/*
 * Lets a cashier sell an additional closed-loop service to a client whose card and account are
 * already chosen. Show stores the client, card and account, and it opens the form only when the
 * services ext-group parameter is set. The Articles property loads the group's articles once,
 * behind a wait screen, into a cached list. SaleArtice looks a code up in that list, asks the user
 * to confirm, builds and pays a cash receipt, and reports the outcome through CashDeskSys event
 * center events. GetCurrencyName caches the name of the profile currency for display.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using CommonUnits.ControllerManagement;
    using CommonUnits.EntityBase;
    using CommonUnits.DataAccess;
    using ProcessingCashDesk.Entities;
    using ProcessingCashDesk.Entities.Domain;
    using ProcessingCashDesk.Entities.ActionDocument;
    using QuaneRen.MP2003.Entities;
    using QuaneRen.MP2003.Gateways;
    using CommonUnits.SessionManagement;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.Globals;
    using ProcessingCashDesk.DocumentPrint;
    using System.Drawing;
    using ProcessingCashDesk.Controllers.ReceiptManagement;
    using ProcessingCashDesk.Entities.DocumentPrint;
    using QuaneRen.Globals.Units;
    using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;
    using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;
    using Client = QuaneRen.MP2003.Entities.Client;

    public class AdditionalServicesController : GuiController<IAdditionalServicesPresenter>
    {
        /// <summary>
        /// Cache filled by LoadArticles, where null means not loaded yet. LoadArticles assigns a
        /// new list before any check, so this field stops being null as soon as loading starts.
        /// After that the Articles getter never reloads it, even after an exception or an empty
        /// group.
        /// </summary>
        List<ArtInfo> articles;

        private Client client;
        private DCard clientCard;
        private Account account;
        private string currencyName = string.Empty;

        public AdditionalServicesController(ISession session) : base(session)
        {
        }

        /// <summary>
        /// The three values are stored before the parameter check, so they are replaced even when
        /// the form is not shown. SaleArtice later uses them for the receipt controller and the
        /// event payload.
        /// </summary>
        public void Show(Client client, DCard clientCard, Account account)
        {
            this.client = client;
            this.account = account;
            this.clientCard = clientCard;


            if(!Profile.Parameters.GetIntParameter(CashPvg.ClosedLoopServicesExtGrpCode).HasValue)
            {
                MessageService.ShowWarning(CultureStrings.ExtGroupNotSpecify, CultureStrings.SettingsError);
                return;
            }

            this.Show();
        }

        public ArtInfo[] Articles
        {
            get
            {
                if (this.articles == null)
                {
                    this.Presenter.ShowWait(CultureStrings.LoadingArticles, delegate()
                    {
                        LoadArticles();
                    }
                    );
                }
                // ToArray returns a new array on each call, so callers cannot change the cached
                // list through the result.
                return articles.ToArray();
            }
        }

       

        /// <summary>
        /// Input that does not parse as an int returns silently, with no message. A parsed code is
        /// matched against ArtCode by a linear scan of Articles, which loads the list on first use.
        /// For example, the input "0042" parses to 42 and matches an article whose ArtCode is 42.
        /// </summary>
        public void SaleArtice(string code)
        {
            int artCode = 0;
            if (!int.TryParse(code, out artCode)) return;
            ArtInfo article=null;
            foreach (ArtInfo a in Articles)
            {
                if (a.ArtCode == artCode)
                {
                    article = a;
                    break;
                }
            }
            if (article == null)
            {
                this.MessageService.ShowInfo(string.Format(CultureStrings.ServiceCodeNotFound, code), CultureStrings.InfoCaption);
                return;
            }

            SaleArtice(article);
        }

        public void SaleArtice(ArtInfo article)
        {

            if (article == null)
            {
                throw new ArgumentNullException("ArtInfo");
            }
            string message = string.Format(CultureStrings.SaleService, article.Name);
            if (!MessageService.ShowQuestion(message, CultureStrings.QuestionCaption))
            {
                return;
            }

            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.Client, this.client);

            try
            {
                ClosedLoopSalesReceiptController controller = new ClosedLoopSalesReceiptController(Session, account, clientCard);
                // The receipt gets the closed-loop receipt controller built from the stored
                // account and card, and it is created as a sale of the closed-loop cash system.
                CashDeskSys.Domain.Receipt receipt = new CashDeskSys.Domain.Receipt(controller, CashDeskSys.Domain.Receipt.ReceiptType.Sale, 0, true, SystemType.ClosedLoopCashSystem);
                // If the item cannot be added, the method returns without sending any event and
                // without changing FormResult.
                if (!receipt.AddReceiptItem(article.ArtCode.ToString(), new CashProfile.Device(), null, false, false))
                {
                    return;
                }
                
                if (receipt.CurrentReceiptItem != null)
                {                   
                    // An item added with an empty count is given a Quantity of 1000 that keeps the
                    // count's type and partial type, so the item never stays at an empty count.
                    if(receipt.CurrentReceiptItem.Count.IsEmpty)
                    {
                        receipt.CurrentReceiptItem.Count = new Quantity(1000, receipt.CurrentReceiptItem.Count.Type, receipt.CurrentReceiptItem.Count.PartialType);
                    }
                }

                receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
                // The setter may refuse the cash type. This re-check then ends the sale quietly,
                // before any payment is made.
                if (receipt.CurrentPaymentType != CashDeskPaymentType.Cash)
                {
                    return;
                }

                CashDeskSys.Domain.TxtBinInfo binInfo = null;
                // Each pass pays whatever RestSum remains, with no bin info, and the loop repeats
                // while the receipt still reports NeedPayment.
                do
                {
                    receipt.Payment(receipt.RestSum, binInfo, null, null);
                }
                while (receipt.NeedPayment == true);

                // A receipt still open after paying is treated as a failed sale. The payment is
                // cancelled and the form stays open, and no success event is sent.
                if (receipt.IsOpen)
                {
                    receipt.CancelPayment();
                    this.FormResult = FormResult.Cancel;
                    return;
                }
                else
                {
                    this.FormResult = FormResult.Ok;
                    Hide();
                }

                // Card, account and article are added only on success. The failure event carries
                // the client and the error message instead.
                eventInfo.Add(CashDeskEventInfo.ClientCard, this.clientCard);
                eventInfo.Add(CashDeskEventInfo.Account, this.account);
                eventInfo.Add(CashDeskEventInfo.Article, article);

                CashDeskSys.EventCenter.SendEvent(CashDeskEvents.CLAdditionalServiceSaleSuccess, eventInfo);
            }
            catch (Exception ex)
            {
                // The failure event is sent for any exception in the try block, including one from
                // the payment loop. The exception is then rethrown to the caller.
                eventInfo.Add(CashDeskEventInfo.ErrorMessage, ex.Message);
                CashDeskSys.EventCenter.SendEvent(CashDeskEvents.CLAdditionalServiceSaleFailure, eventInfo);
                throw;
            }
        }

        /// <summary>
        /// The name is cached after the first lookup that finds a currency. An empty result is not
        /// kept, so while the profile has no currency id, or the gateway returns null, every call
        /// repeats the check or the load.
        /// </summary>
        public string GetCurrencyName()
        {
            if(string.IsNullOrEmpty(currencyName))
            {
                if(Profile.CurrencyId.HasValue)
                {
                    Currency currency = this.Session.GetGateway<ICurrencyGateway>()
                        .LoadByID(Profile.CurrencyId.Value);

                    if(currency == null)
                        currencyName = string.Empty;
                    else
                        currencyName = currency.CurrencyName;
                }
            }
            return currencyName;
        }

        /// <summary>
        /// Fills articles from the ext group named by the closed-loop services parameter. Articles
        /// that have no current pack are skipped.
        /// </summary>
        private void LoadArticles()
        {
            articles = new List<ArtInfo>();
            Image picture = null;

            if (!Profile.Parameters.GetIntParameter(CashPvg.ClosedLoopServicesExtGrpCode).HasValue)
            {
                throw new MPControllerException(CultureStrings.ExtGroupNotSpecify);
            }

            int extGroupCode = this.Profile.Parameters.GetIntParameter(CashPvg.ClosedLoopServicesExtGrpCode).Value;

            ExtGroup extGroup = this.Session.GetGateway<IExtGroupGateway>().Load(extGroupCode);
            if (extGroup == null || extGroup.Articles == null)
            {
                return;
            }

            // Loaded once for all articles. When the sales area or its price level is missing,
            // every article gets a price of zero.
            SArea sarea = this.GetGateway<ISAreaGateway>().Load(Profile.SareaId);

            foreach (Article art in extGroup.Articles)
            {
                Pack pack = art.CurrentPack;        
                if(pack!=null)
                {
                    picture = null;
                    // The picture is reset for each pack. The promo picture is taken only when the
                    // pack has a property group holding that binary key; otherwise the picture
                    // stays null.
                    if (pack.PropertyGrp != null && pack.PropertyGrp.BinaryProperties.ContainsKey(SyncConst.BinaryProperty.PropertyKey.PackPromoPicture))
                    {
                        picture = pack.PropertyGrp.BinaryProperties[SyncConst.BinaryProperty.PropertyKey.PackPromoPicture].Image;
                    }

                    // With the show-with-code parameter on, article 15 named Sauna is listed as
                    // "15-Sauna"; with it off, just "Sauna".
                    string name = Profile.Parameters[CashPvg.ClClientShowArtNameWithCode] ?
                        string.Format("{0}-{1}", art.Code, art.Name) : art.Name;

                    Money price = new Money(0);
                    if (sarea != null && sarea.PriceLevel != null)
                    {
                        // If no price record exists for this pack and price level, the price stays
                        // at zero.
                        PackPrc packPrc = GetGateway<IPackPrcGareway>().Load(pack, sarea.PriceLevel);
                        if (packPrc != null)
                        {
                            price = packPrc.PackPrice;
                        }
                    }

                    articles.Add(new ArtInfo(art.Code, name, picture, price));
                }
            }
        }
    }
}
