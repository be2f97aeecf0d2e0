using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using PaymentQuestionAction = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.PaymentQuestionAction;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement
{
    /// <summary>
    /// Контроллер для печати чеков и документов.
    /// </summary>
    public partial class PrintController : GuiController<IPrintPresenter>, ISystemNumbersService, IShowPaymentMessage
    {
        #region Конструктор и свойства

        /// <summary>
        /// Конструктор.
        /// </summary>
        public PrintController( ISession session ) : base( session )
        {
        }

        /// <summary>
        /// Returned as it stands after the view closes. It is not assigned in this file.
        /// </summary>
        private PaymentQuestionAction paymentQuestionAction;

        private string paymentQuestionText = String.Empty;

        /// <summary>
        /// Текст вопроса об оплате.
        /// </summary>
        public string PaymentQuestionText
        {
            get { return paymentQuestionText; }
        }

        #endregion Конструктор и свойства

        #region Методы 

        /// <summary>
        /// Возвращает системный RPArtDirInfo.
        /// </summary>
        /// <exception cref="MPArtDirException">Ошибка при получении кода артикула</exception>
        public RPArtDirInfo GetSystemArtCode( string artKey )
        {
            // The article is loaded by key and created on first use. For example, if the highest
            // article number is 57, a new key gets 58.
            IRPArtDirGateway gateway = GetGateway<IRPArtDirGateway>();
            RPArtDirInfo artDirInfo = gateway.Load( artKey );

            if ( artDirInfo == null )
            {
                artDirInfo = new RPArtDirInfo( artKey, gateway.MaxArtNum + 1 );
                GetGateway<IRPArtDirGateway>().Save( artDirInfo );
            }

            return artDirInfo;
        }

        /// <summary>
        /// Возвращает системный номер чека.
        /// </summary>
        /// <exception cref="MPKeyReqException">Ошибка при получении системного номера</exception>
        public int GetReceiptSystemNumber()
        {
            ICashReqGateway gateway = GetGateway<ICashReqGateway>();
            // Each call reserves exactly one receipt key for this sales area and cash desk, so
            // every call uses up a number.
            return gateway.ReserveLocalKeys( Profile.SareaId, Profile.CashDeskId,
                                      QuaneRen.MP2003.Globals.CashDesk.CashReqKey.Receipt, 1 );
        }

        /// <summary>
        /// Возвращает номер сессии или 0, если сессия была не открыта.
        /// </summary>
        public int GetSessId()
        {
            WorkDayManager dayManager = WorkDayManager.GetUniqueInstance();
            // 0 stands for "no open session".
            if ( !dayManager.IsSessionOpen )
                return 0;

            return dayManager.Session.SessID;
        }

        /// <summary>
        /// Возвращает код продавца чека.
        /// </summary>
        public Int32 GetCashierId()
        {
            // This expects a current session that has a cashier.
            return SessionManager.Instance.CurrentSession.Cashier.Id;
        }

        /// <summary>
        /// Возвращает имя продавца чека.
        /// </summary>
        public string GetCashierName()
        {
            return SessionManager.Instance.CurrentSession.Cashier.Name;
        }

        /// <summary>
        /// Возвращает артикул, который вносится в чек, если не был найден штрих код.
        /// </summary>
        /// <exception cref="MPException">Не задан артикул, соответствующий неизвестному товару</exception>
        /// <exception cref="MPControllerException">Не найден артикул, соответствующий неизвестному товару</exception>
        public Article GetNotFoundArt()
        {
            // An unset parameter raises MPException. A set parameter whose article is missing or
            // incomplete raises MPControllerException through CheckArticle.
            if ( !Profile.Parameters.GetIntParameter( CashPvg.NotFoundArt ).HasValue )
                throw new MPException( CultureStrings.NotFoundArtNotSpecify );

            Article article = GetGateway<IArticleGateway>().LoadFullArticle(
                Profile.Parameters.GetIntParameter( CashPvg.NotFoundArt ).Value );

            CheckArticle( article, CultureStrings.NotFoundArtNotFound );

            return article;
        }

        /// <summary>
        /// Возвращает артикул пополнения счета.
        /// </summary>
        public Article GetChargeAccountArt()
        {
            // The same rules apply to the account charge article.
            if ( !Profile.Parameters.GetIntParameter( CashPvg.ChargeAccountPurchase ).HasValue )
                throw new MPException( CultureStrings.ChargeAccountArtNotSpecify );

            Article article = GetGateway<IArticleGateway>().LoadFullArticle( Profile.Parameters.GetIntParameter(
                CashPvg.ChargeAccountPurchase ).Value );

            CheckArticle( article, CultureStrings.ChargeAccountArtNotFound );

            return article;
        }

        /// <summary>
        /// Показывает сообщение об ошибке при печати квитанций об оплате
        /// </summary>
        /// <param name="message">сообщение</param>
        public void ShowPaymentError( string message )
        {
            MessageService.ShowError( message );
        }

        /// <summary>
        /// Задает вопрос об оплате.
        /// </summary>
        public PaymentQuestionAction ShowPaymentQuestion( string message )
        {
            // The message is inserted into the localized question template before the view is
            // shown.
            paymentQuestionText = String.Format( CultureStrings.PrintPaymentQuestion, message );

            Show();

            return paymentQuestionAction;
        }

        /// <summary>
        /// Показывает сообщение и задает вопрос о печати.
        /// </summary>
        public bool ShowWarningQuestion( string message )
        {
            return MessageService.ShowWarningConfirm( message );
        }

        /// <summary>
        /// Turns a missing article, or one whose data check fails, into a controller exception
        /// carrying the given message.
        /// </summary>
        private void CheckArticle( Article article, string errorMessage )
        {
            if ( article == null )
                throw new MPControllerException( errorMessage );

            try
            {
                article.CheckFillData();
            }
            catch ( MPEntityException ex )
            {
                Log.Write( ex, this );
                // The entity's own reason goes on a new line after the caller's message, for
                // example "Article not found" followed by the validation text.
                throw new MPControllerException( errorMessage + Environment.NewLine + ex.Message, ex );
            }
        }

        #endregion Методы
    }
}
