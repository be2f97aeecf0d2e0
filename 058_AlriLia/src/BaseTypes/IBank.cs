using System;
using AlriLia.Events;

namespace AlriLia.BaseTypes
{
    /// <summary>
    /// Интерфейс взаимодествия с банком
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IBank : IDisposable
    {
        /// <summary>
        /// Номер ECR
        /// </summary>
        int EcrNumber { get; set; }

        /// <summary>
        /// Событие получения ответа от сервера
        /// </summary>
        event AnswerHandler OnAnswer;

        /// <summary>
        /// Оплата
        /// </summary>
        /// <param name="summ">Сумма</param>
        /// <param name="currency">Валюта</param>
        /// <returns>Ответ</returns>
        TransactionResult Payment(int summ, string currency);

        /// <summary>
        /// Отмена операции 
        /// </summary>
        /// <param name="summ">Сумма</param>
        /// <param name="acode"></param>
        /// <param name="currency">Валюта</param>
        /// <param name="rrn"></param>
        /// <param name="pan"></param>
        /// <returns>Ответ</returns>
        TransactionResult PaymentCancel(int summ, string acode, string currency, string rrn, string pan);

        /// <summary>
        /// Возврат 
        /// </summary>
        /// <param name="summ">Сумма</param>
        /// <param name="currency">Валюта</param>
        /// <returns>Ответ</returns>
        TransactionResult Return(int summ, string currency);

        /// <summary>
        /// Откат транзакции
        /// </summary>
        /// <param name="transactionResult"></param>
        /// <returns>Результат отката</returns>
        TransactionResult RollbackTransaction(TransactionResult transactionResult);

        /// <summary>
        /// Закрыть операционный день
        /// </summary>
        /// <returns>Ответ</returns>
        TransactionResult SessionClose(string bankName);

        /// <summary>
        /// Получить отчёт банка по конкретному ТСР
        /// </summary>
        /// <param name="reportType">Тип отчёта</param>
        /// <param name="lineLength"></param>
        /// <param name="bankName"></param>
        /// <returns>Ответ</returns>
        TransactionResult SessionReport(ReportType reportType, string bankName, int lineLength);

        /// <summary>
        /// Остановить работу
        /// </summary>
        void Stop();

        /// <summary>
        /// Проверка связи с банком
        /// </summary>
        bool TestConnection();

        /// <summary>
        /// Включить внешнее сообщение из базового взаимодействия 
        /// драйвера и инициализацией банка
        /// </summary>
        /// <param name="message">Сообщение</param>
        void IncludeExternalMessage(byte[] message);
    }
}
