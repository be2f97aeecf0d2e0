using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using System.Collections.Generic;



namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   /// <summary>
   /// Kiosk configuration returned for GetCashDeskSettings. Bool flags stay false unless set. The
   /// first Payments entry is used as the client's main payment method, so the order of that list
   /// matters.
   /// </summary>
   public class CashDeskSettingsResult : BaseResult
   {
      /// <summary>
      /// Отображаем диалоговое окно по сохранению пакета для покупки
      /// </summary>
      public bool IsShowPackageInStart { get; set; }
      /// <summary>
      /// Требовать дисконтную информацию до оплаты
      /// </summary>
      public bool IsRequestDiscountBeforePayment { get; set; }
      /// <summary>
      /// Пароль для Ассистента (выход из режимов и закрытие программы)
      /// </summary>
      public string Password { get; set; }
      /// <summary>
      /// Разделение артикулов из верхних регистров и нижних
      /// </summary>
      public string SplitArtCodesQr { get; set; }
      /// <summary>
      /// Подтверждение товара при обработке в ручном режиме
      /// </summary>
      public bool IsConfirmationArt { get; set; }
      /// <summary>
      /// Вес
      ///  true -  подтверждение обязательно
      ///  false - не обязательно (при введенном весе изменить вес не возможно)
      /// Подтверждения нет - нельзя ввести значение
      /// </summary>
      public bool IsConfirmationWeight { get; set; }
      /// <summary>
      /// Список процессов карт оплаты
      /// Первый в списке будет использоваться как основной метод расчёта у клиента 
      /// </summary>
      public List<PaymentInfo> Payments { get; set; }
      /// <summary>
      /// Путь к медиа файлам
      /// </summary>
      public string MediaUrl { get; set; }
      /// <summary>
      /// Полный путь к главным медиа файлам
      /// </summary>
      public string MainMediaUrl { get; set; }
      /// <summary>
      /// Разрешить или запретить редактирование введенного дисконта (значок карандаш и крестик)
      /// </summary>
      public bool IsEditBonusSum { get; set; }

      public int FindArtSymbol { get; set; }

      /// <summary>
      /// Показываем пакеты избранных таваров
      /// </summary>
      public bool IsShowPackagesBeforePayment { get; set; }

      public bool IsSearchEntireCatalog { get; set; }

      public bool IsHideLanguage { get; set; }

      public bool IsRefundOnePosition { get; set; }

      /// <summary>
      /// The desk's own code; FindRefundReceiptParams.CashDeslId treats 0 as all desks instead.
      /// </summary>
      public int CashDeskId { get; set; }
   }
}
