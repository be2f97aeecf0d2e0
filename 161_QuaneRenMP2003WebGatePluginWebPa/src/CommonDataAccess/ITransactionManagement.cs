namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    using System;
    using System.Data;

    /// <summary>
    /// At most one transaction is active at a time. Commit and Rollback require an active one, and
    /// BeginTransaction requires none.
    /// </summary>
    public interface ITransactionManagement
    {
        /// <summary> Начинает транзакцию. </summary> 
        /// <exception cref="InvalidOperationException"> Возникает 
        /// в случаях когда уже имеется активная транзакция </exception> 
        void BeginTransaction();

        /// <summary> Подтверждает завершение транзакции. </summary> 
        /// <exception cref="InvalidOperationException"> Возникает 
        /// в случаях когда отсутствует активная транзакция </exception> 
        void Commit();

        /// <summary> Откатывает завершение транзакции. </summary> 
        /// <exception cref="InvalidOperationException"> Возникает 
        /// в случаях когда отсутствует активная транзакция </exception> 
        void Rollback();

        /// <summary> Присоединяет транзакцию к команде. </summary> 
        /// <param name="command"> Команда к которой присоединяется транзакция. </param> 
        void SetTransaction(IDbCommand command);

        /// <summary> Получает значение, указывающее, 
        /// что идет процесс транзакции. </summary> 
        Boolean InTransaction { get; }
    }
}
