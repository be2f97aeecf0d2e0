namespace Caldavex.Integration.ClientSDK {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Интерфейс для работы с целочисленной ссылкой.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IIntRef {
        /// <summary>
        /// Значение.
        /// Считывает значение. При чтении, в случае если значения не было установлено - возвращает исключение.
        /// </summary>
        /// <value>Целочисленное значение.</value>
        int Value { get; set; }

        /// <summary>
        /// Получение значения, которое указывает, установлено ли значение.
        /// </summary>
        /// <value>Значение, которое указывает, установлено ли значение.</value>
        bool HasValue { get; }
    }
    
    /// <summary>
    /// Интерфейс для работы с целочисленной ссылкой типа Long.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ILongRef {
        /// <summary>
        /// Значение.
        /// Считывает значение. При чтении, в случае если значения не было установлено - возвращает исключение.
        /// </summary>
        long Value { get; set; }

        /// <summary>
        /// Получение значения, которое указывает, установлено ли значение.
        /// </summary>
        /// <value>Значение, которое указывает, установлено ли значение.</value>
        bool HasValue { get; }
    }
    
    /// <summary>
    /// Типы оплат.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum PaymentType {
        /// <summary>
        /// Операции с использованием банковской карты.
        /// </summary>
        [XmlEnum("Card")]
        Card = 1,
        
        /// <summary>
        /// Операции с использованием бонусов.
        /// </summary>
        [XmlEnum("Bonus")]
        Bonus = 2,
        
        /// <summary>
        /// (-Не используется-)Операции с использованием наличных денег.
        /// </summary>
        [XmlEnum("Cash")]
        Cash = 3,
        
        /// <summary>
        /// Операции с использованием Эквайринга Caldavex.
        /// </summary>
        [XmlEnum("Caldavex")]
        Caldavex = 4,
        
        /// <summary>
        /// Операции с использованием купона.
        /// </summary>
        [XmlEnum("Coupon")]
        Coupon = 5,
        
        /// <summary>
        /// Операции с использованием другого платежного средства, в том числе Подарочного сертификата.
        /// </summary>
        [XmlEnum("Other")]
        Other = 6,
    }

    /// <summary>
    /// Типы возвратов.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum RefundOperationType {
        /// <summary>
        /// Serialised by member name because no XmlEnum attribute is given, so renaming a member
        /// changes the text sent to or read from the platform.
        /// </summary>
        DiscountRefund,
        
        /// <summary>
        /// Unlike PaymentType, no explicit values are given, so DiscountRefund is 0 and
        /// PaymentRefund is 1. Inserting or reordering members shifts those numbers for COM
        /// callers.
        /// </summary>
        PaymentRefund,
    }
}
