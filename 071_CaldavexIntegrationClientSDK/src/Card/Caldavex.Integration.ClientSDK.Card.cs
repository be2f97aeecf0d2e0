namespace Caldavex.Integration.ClientSDK.Card {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Карта.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestCard {

        /// <summary>
        /// Данные плоского штрихкода карты (обычного штрихкода).
        /// </summary>
        string Data { set; }

        /// <summary>
        /// Внутренний номер карты, указанный в базе Caldavex.
        /// </summary>
        string UID { set; }

        /// <summary>
        /// Штрих-код карты.
        /// </summary>
        string Track2 { set; }

        /// <summary>
        /// Внешний номер карты (на самой карте).
        /// </summary>
        string Number { set; }

        /// <summary>
        /// Формат штриход карты двумерный (QR-код).
        /// </summary>
        string BarCode { set; }

        /// <summary>
        /// ПИН-код карты.
        /// </summary>
        string PIN { set; }
    }
    
    /// <summary>
    /// Карта в ответе.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IResponseCard {

        /// <summary>
        /// Внешний Номер Карты Участника.
        /// </summary>
        string CardNumber { get; }

        /// <summary>
        /// Маскированный номер карты.
        /// </summary>
        string MaskedNumber { get; }

        /// <summary>
        /// Фио держателя карты.
        /// </summary>
        string Holder { get; }

        /// <summary>
        /// Тип карты.
        /// </summary>
        string CardType { get; }
    }
}
