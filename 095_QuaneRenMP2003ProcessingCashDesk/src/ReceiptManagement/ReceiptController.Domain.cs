using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement
{
    public partial class ReceiptController
    {
        /// <summary>
        /// Устройства ядра кассы (181) для домена чека: принтеры кассы процессинга - у её менеджера
        /// устройств (097), и чек печатается через IPrintManager этого контроллера (Print).
        /// </summary>
        QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager IDomainCommon.DeviceManager
        {
            get { return QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager.GetUniqueInstance(); }
        }
    }
}
