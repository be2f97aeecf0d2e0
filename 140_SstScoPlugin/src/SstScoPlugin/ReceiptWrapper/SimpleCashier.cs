using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace SstScoPlugin.ReceiptWrapper
{
    /// <summary>
    /// Информация о кассире Возвращаемая нашей библиотекой
    /// </summary>
    public class SimpleCashier
    {
        /// <summary>
        /// The wrapped cashier is stored as given. A null cashier only fails when a member is read.
        /// </summary>
        private Cashier _cashier;

        /// <summary>
        /// Создание класса обёртки кассира
        /// </summary>
        /// <param name="cashier">Кассир</param>
        public SimpleCashier(QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Cashier cashier)
        {
            _cashier = cashier;
        }

        /// <summary>
        /// Id кассира
        /// </summary>
        public int CashierId => _cashier.CashierId;

        /// <summary>
        /// Имя кассира
        /// </summary>
        public string Name => _cashier.CashierName;

        /// <summary>
        /// Проверка прав пользователя
        /// </summary>
        /// <param name="permission">Тип прав</param>
        public bool CheckPermission(CashierPermissions permission)
        {
            // The check is left entirely to the domain cashier's own permission test.
            return _cashier.ChekPermission(permission);
        }
    }
}
