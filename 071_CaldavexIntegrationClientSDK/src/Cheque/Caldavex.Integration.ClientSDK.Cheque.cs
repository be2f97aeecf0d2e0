namespace Caldavex.Integration.ClientSDK.Cheque {
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Дополнительные параметры строки чека.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestAdditionalParam {

        /// <summary>
        /// Имя параметра.
        /// </summary>
        string Name { set; }

        /// <summary>
        /// Наименование параметра.
        /// </summary>
        string Value { set; }

        /// <summary>
        /// Тип параметра.
        /// </summary>
        AdditionalParamType Type { set; }
    }
    
    /// <summary>
    /// Чек.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestCheque {

        /// <summary>
        /// Номер чека.
        /// </summary>
        string ChequeNumber { set; }

        /// <summary>
        /// Дата чека.
        /// </summary>
        System.DateTime ChequeDate { set; }
        
        /// <summary>
        /// Развернуть в строку чека.
        /// </summary>
        /// <returns>Строка чека.</returns>
        IRequestChequeLine AddLine();
    }
    
    /// <summary>
    /// Строка чека.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestChequeLine {

        /// <summary>
        /// Номер строки чека.
        /// </summary>
        int PosId { set; }

        /// <summary>
        /// Наименование товара.
        /// </summary>
        string Name { set; }

        /// <summary>
        /// ID товара в базе Caldavex.
        /// </summary>
        string GoodsId { set; }

        /// <summary>
        /// Штрихкод товара.
        /// </summary>
        string Barcode { set; }

        /// <summary>
        /// Количество.
        /// </summary>
        decimal Quantity { set; }

        /// <summary>
        /// Цена.
        /// </summary>
        decimal Price { set; }

        /// <summary>
        /// Сумма.
        /// </summary>
        decimal Amount { set; }

        /// <summary>
        /// Коррекция.
        /// </summary>
        decimal Correction { set; }

        /// <summary>
        /// Сумма, на которую была предоставлена скидка.
        /// </summary>
        decimal Discount { set; }

        /// <summary>
        /// Сумма, которая была выплачена за бонусы.
        /// </summary>
        decimal Cashback { set; }

        /// <summary>
        /// Развернуть в дополнительные параметра.
        /// </summary>
        /// <returns>Дополнительные параметра.</returns>
        IRequestAdditionalParam AddParameter();
    }
    
    /// <summary>
    /// Чек ответ.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IResponseCheque {

        /// <summary>
        /// Общая сумма позиций чека.
        /// </summary>
        [XmlIgnore]
        decimal TotalAmount { get; }

        /// <summary>
        /// Суммарная скидка по всем позициям.
        /// </summary>
        [XmlIgnore]
        decimal TotalDiscount { get; }

        /// <summary>
        /// Суммарная сумма начислений кэшбэка по всем позициям.
        /// </summary>
        [XmlIgnore]
        decimal TotalCashback { get; }

        /// <summary>
        /// Строки чека.
        /// </summary>
        System.Collections.Generic.List<Caldavex.Integration.ClientSDK.Infrastructure.ResponseChequeLine> Lines { get; }

        /// <summary>
        /// Получение текущей строки.
        /// </summary>
        IResponseChequeLine Current { get; }

        /// <summary>
        /// Перейти к следующей строке.
        /// </summary>
        /// <returns>
        /// Значение, определяющее было ли сделано успешное перемещение к следующей строке.
        /// true: переход к следующей строке выполнен;
        /// false: перейти к следующей строке невозможно, выполнен выход за пределы доступных данных.
        /// </returns>
        bool MoveNext();

        /// <summary>
        /// Сбросить состояние итератора.
        /// </summary>
        void Reset();
    }
    
    /// <summary>
    /// Строка чека ответ.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IResponseChequeLine {

        /// <summary>
        /// Уникальный (в пределах чека) идентифкатор строки.
        /// </summary>
        int PosID { get; }

        /// <summary>
        /// Сумма, на которую была предоставлена скидка.
        /// </summary>
        IDecimalRef Amount { get; }

        /// <summary>
        /// Округленный до целого значения, строковое представление суммы, на которую была использована бонусная программа.
        /// </summary>
        IDecimalRef Cashback { get; }

        /// <summary>
        /// Скидка по позиции.
        /// </summary>
        IDecimalRef Discount { get; }

        /// <summary>
        /// Округленный до целого, строковое представление суммы, на которую была предоставлена скидка.
        /// </summary>
        string AmountFormatted { get; }

        /// <summary>
        /// Округленный до целого значения, строковое представление суммы, на которую была использована бонусная программа.
        /// </summary>
        string CashbackFormatted { get; }

        /// <summary>
        /// Округленный до целого значения, строковое представление скидки по строке.
        /// </summary>
        string DiscountFormatted { get; }

        /// <summary>
        /// Количество в строке.
        /// </summary>
        decimal Quantity { get; }

        /// <summary>
        /// Сумма оплаты.
        /// </summary>
        IDecimalRef PayAmount { get; }

        /// <summary>
        /// GoodsId из БД Caldavex.
        /// </summary>
        string GoodsId { get; }

        /// <summary>
        /// Штриход в БД Caldavex.
        /// </summary>
        string Barcode { get; }

        /// <summary>
        /// Сообщения Кассового Места по строке.
        /// </summary>
        string Message { get; set; }
    }
}
