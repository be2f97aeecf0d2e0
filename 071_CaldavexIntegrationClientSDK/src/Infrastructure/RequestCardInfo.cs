using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Карта в запросе: атрибуты элемента Card (пустые не пишутся).
    /// </summary>
    public class RequestCardInfo : IRequestCard
    {
        [XmlAttribute]
        public string Data { get; set; }

        [XmlAttribute]
        public string UID { get; set; }

        [XmlAttribute]
        public string Track2 { get; set; }

        [XmlAttribute]
        public string Number { get; set; }

        [XmlAttribute]
        public string BarCode { get; set; }

        [XmlAttribute]
        public string PIN { get; set; }
    }

    /// <summary>
    /// Цифровая подпись защищённого элемента: номер элемента (ElementID) и подпись (Base64).
    /// </summary>
    public class OperationSignature
    {
        [XmlAttribute(AttributeName = "ElementID")]
        public int ElementID { get; set; }

        [XmlText]
        public string Signature { get; set; }
    }

    /// <summary>
    /// Дополнительные параметры строки чека или запроса (элементы Param).
    /// </summary>
    public class RequestAdditionalParams
    {
        public RequestAdditionalParams()
        {
            ParamsList = new List<RequestAdditionalParam>();
        }

        [XmlElement("Param")]
        public List<RequestAdditionalParam> ParamsList { get; set; }
    }

    public class RequestAdditionalParam : IRequestAdditionalParam
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public AdditionalParamType Type { get; set; }
    }

    /// <summary>
    /// Запрос, к которому процессинг может дать дополнительную информацию.
    /// </summary>
    public interface IMessageWithAdditionalInfo
    {
    }

    /// <summary>
    /// Ответ с дополнительной информацией процессинга.
    /// </summary>
    public interface IMessageResponseWithAdditionalInfo
    {
    }
}
