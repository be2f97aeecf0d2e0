using System;
using System.Collections.Generic;

namespace QuaneRen.Devices.ExtReceiptSystem
{
    /// <summary>
    /// Внешняя система чеков (например, самосканирование): касса подгружает из неё чек, затем закрывает или отменяет его
    /// </summary>
    public interface IExtReceiptSystem
    {
        #region Свойства
        /// <summary>
        /// Идентификатор системы
        /// </summary>
        string SystemId { get; }

        /// <summary>
        /// Название системы
        /// </summary>
        string SystemName { get; }

        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        Guid SystemGuid { get; }

        /// <summary>
        /// Параметры системы (строка настроек из профиля кассы)
        /// </summary>
        string SystemParams { get; set; }
        #endregion

        /// <summary>
        /// Параметры, которые нужно заполнить для подгрузки чека
        /// </summary>
        List<ExtReceiptSystemParameter> GetLoadParametrs();

        /// <summary>
        /// Проверка заполненных параметров
        /// </summary>
        void CheckParametrs(List<ExtReceiptSystemParameter> parametrs);

        /// <summary>
        /// Подгрузить чек
        /// </summary>
        ExtReceiptInfo LoadReceipt(List<ExtReceiptSystemParameter> parametrs);

        /// <summary>
        /// Закрытие чека (чек пробит на кассе)
        /// </summary>
        void CloseReceipt(ExtReceiptInfo receipt);

        /// <summary>
        /// Отмена подгруженного чека
        /// </summary>
        void CancelReceipt(ExtReceiptInfo receipt);

        /// <summary>
        /// Печать чека
        /// </summary>
        void PrintingReceipt(ExtReceiptInfo receipt);
    }
}
