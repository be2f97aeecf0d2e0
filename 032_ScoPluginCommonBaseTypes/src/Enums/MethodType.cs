namespace ScoPlugin.Common.BaseTypes.Enums
{
   /// <summary>
   /// Способы работы драйвера
   /// </summary>
   public enum MethodType
   {
        /// <summary>
        /// Состояние смены
        /// </summary>
        GetWorkDayState = 0,

        /// <summary>
        /// Проверка ассистента
        /// </summary>
        CheckAssistant = 1,

        /// <summary>
        /// Состояние кассового места
        /// </summary>
        GetCashDeskSettings = 2,

        /// <summary>
        /// Открытие смены
        /// </summary>
        OpenWorkDay = 3,

        /// <summary>
        /// Закрытие смены
        /// </summary>
        CloseWorkDay = 4,

        /// <summary>
        /// X отчёт
        /// </summary>
        XReport = 5,

        /// <summary>
        /// Пакеты Избранных товаров
        /// </summary>
        GetPackages = 6,

        /// <summary>
        /// Быстрый поиск
        /// </summary>
        GetQuickSearch = 7,

        /// <summary>
        /// Добавление скидки
        /// </summary>
        AddDiscount = 8,

        /// <summary>
        /// Добавление Артикулов и Пакетов
        /// </summary>
        AddArts = 9,

        /// <summary>
        /// Запрос на платёж (сторновать платеж, главней метод который вызыввает способ оплаты)
        /// </summary>
        Payment = 10,

        /// <summary>
        /// Получить результат платежа
        /// </summary>
        GetPayment = 11,

        /// <summary>
        /// Отложить покупку
        /// </summary>
        PostponeReceipt = 12,

        /// <summary>
        /// Отменить чек
        /// </summary>
        CancelReceipt = 13,

        /// <summary>
        /// Сторнировать чек
        /// </summary>
        VoidReceipt = 14,

        /// <summary>
        /// Копировать чек
        /// </summary>
        CopyReceipt = 15,

        /// <summary>
        /// Тестировать чек
        /// </summary>
        TestReceipt = 16,

        /// <summary>
        /// Редактировать позицию в чеке
        /// </summary>
        EditReceipItem = 17,

        /// <summary>
        /// Информация об артикуле или о скидки Сертификате итд..
        /// </summary>
        GetInfo = 18,

        /// <summary>
        /// Получить номера чека на регистраторе
        /// </summary>
        GetLastRecNumber = 19,

        /// <summary>
        /// Отмена скидки по виду кабинка выдаёт запрос увести карту, затем пользователь нажимает кнопку в драйвере что карта отсутствует.
        /// После чего карта затирается и отправляется драйверу запрос что карта отсутствует
        /// </summary>
        CancelDiscount = 20,

        /// <summary>
        /// Отменить платеж
        /// </summary>
        CancelPayment = 21,

        /// <summary>
        /// Текущий чек
        /// </summary>
        GetCurrentReceipt = 22,

        /// <summary>
        /// Запрос на пришатие мерчанта или снятие операии с предыдущего терминала
        /// </summary>
        OperationBankTerminal = 23,

        /// <summary>
        /// Валидация операций если есть проблемные. Например неверный порядок оплаты.
        /// Бонусу нельзя начислять если идет возврат или нельзя добавить товаров если чек пробит частично.
        /// Отдельно метод вызывать в случае пробития одной смены (OperationVoucher)
        /// </summary>
        ReceiptStateValidate = 24,

        /// <summary>
        /// Параметры быстрого поиска задает пользователь после выбора этих параметров добавляются в продажу
        /// </summary>
        SetArtGroupParams = 25,

        /// <summary>
        /// Закрытие чека 
        /// </summary>
        CloseReceipt = 26,

        /// <summary>
        /// Поиск по артикулам в группе Быстрого Поиска
        /// </summary>
        GetQuickSearchArtInfo = 27,

        /// <summary>
        /// Редактировать позицию в чеке
        /// </summary>
        EditQtyInCurrentItem = 28,

        /// <summary>
        /// Найти чеки возрата
        /// </summary>
        FindRefundReceipt = 29,

        /// <summary>
        /// Выбрать чёк по которому осуществляется возрат
        /// </summary>
        SelectRefundReceipt = 30,

        /// <summary>
        /// Возрат товара
        /// </summary>
        GetCurrentRefundReceipt = 31,

        /// <summary>
        /// Выбрать какие позиции хотят возрвращать
        /// </summary>
        SelectItemRefundReceipt = 32,

        /// <summary>
        /// Запрос на платёж (сторновать платеж, главней метод который вызыввает способ оплаты)
        /// </summary>
        PaymentRefundReceipt = 33,

        /// <summary>
        /// Отменить платеж
        /// </summary>
        CancelPaymentRefundReceipt = 34,

        /// <summary>
        /// Получить результат платежа
        /// </summary>
        GetPaymentRefundReceipt = 35,

      /// <summary>
      /// Удаление количества из введенного количества
      /// </summary>
      ClearQtyInCurrentItem = 36,
      /// <summary>
      /// Валидация марьировки товара
      /// </summary>
      ValidationMarkingCode = 37,
      /// <summary>
      /// Вадедация при добавлении товара если он марьированный в возрате. Для того чтоб не пытаться сразу добавлять товар и после добавления выдавать ошибку пользователю
      /// </summary>
      ValidationMarkingCodeRefund = 38
    }
}
