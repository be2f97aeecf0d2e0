namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    using System;

    /// <summary> Представляет доступ к источнику данных. </summary> 
    public interface IDbAccessor : IDbFacade, ITransactionManagement, IDisposable
    {
        /// <summary> Открывает соединение с источником данных. </summary> 
        void Open();

        /// <summary> Закрывает соединение с источником данных. </summary> 
        void Close();
    }
}
