using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint
{
    /// <summary>
    /// Представляет собой сервис предоставляющий доступ к информации о системном бидж идентификаторе артикула
    /// </summary>
    public interface ISystemNumbersService
    {
        /// <summary>
        /// Получение информации о системном биджевом коде артикула
        /// </summary>
        /// <param name="artKey">Ключ артикла</param>
        /// <returns>Информация</returns>
        RPArtDirInfo GetSystemArtCode(string artKey);
        /// <summary> Получить съквенцию чека </summary>
        /// <returns>Сквенция</returns>
        int GetReceiptSystemNumber();
        /// <summary>
        /// Получение номера смены
        /// </summary>
        /// <returns>Номер смены </returns>
        int GetSessId();
        /// <summary>
        /// Получение признака кассира
        /// </summary>
        /// <returns>Признак</returns>
        int GetCashierId();
        /// <summary>
        /// Получение имени кассира
        /// </summary>
        /// <returns>Имя</returns>
        string GetCashierName();
        /// <summary>
        /// Получение не бандра- не артикула "Товар не найден"
        /// </summary>
        Article GetNotFoundArt();
        /// <summary>
        /// Получение не бандра- не артикула "Счет"
        /// </summary>
        Article GetChargeAccountArt();
    }
}
