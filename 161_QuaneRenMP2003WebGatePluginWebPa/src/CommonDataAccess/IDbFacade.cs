namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    using System;
    using System.Data;

    // <summary> Представляет низкоуровневый доступ к источнику данных. </summary> 
    public interface IDbFacade : ITransactionManagement
    {
        /// <summary> Создает команду и связывает ее с текущим подключением. </summary> 
        /// <returns> Возвращает команду. </returns> 
        IDbCommand CreateCommand();

        /// <summary> Добавляет параметр-наполнитель к команде. </summary> 
        /// <param name="command"> Команда, которой добавляется параметр. </param> 
        /// <param name="name"> Имя параметра. </param> 
        /// <param name="type"> Тип параметра. </param> 
        /// <param name="size"> Размер параметра. </param> 
        /// <param name="value"> Значение параметра. </param> 
        /// <returns> Возвращает добавленный параметр. </returns> 
        IDbDataParameter AddParameterToCommand(IDbCommand command, String name, DbType type, Int32 size, Object value);

        /// <summary>
        /// Sets the database-specific type on a parameter already created. The type is passed as an
        /// untyped object.
        /// </summary>
        void SetParameter(IDbDataParameter parameter, Object dbType);

        /// <summary> Выполняет SELECT запрос. </summary> 
        /// <param name="dbCommand"> Команда с запросом. </param> 
        /// <returns> Возвращает таблицу с результирующими строками. </returns> 
        DataTable SelectSQL(IDbCommand dbCommand);

        /// <summary> Выполняет запрос не возвращуший строки. </summary> 
        /// <param name="dbCommand"> Команда с запросом. </param> 
        /// <returns> Возвращает число измененных заданным запросом строк. </returns> 
        /// <remarks> Удобно использовать для запросов типа 
        ///  INSERT, DELETE, UPDATE или SET xxx OFF. </remarks> 
        Int32 ExecuteNonQuery(IDbCommand dbCommand);

        /// <summary> Выполняет запрос особенностью которого является то, 
        /// что он возвращает одно значение типа data_object, и это значение в данном случае несущественно. </summary> 
        /// <param name="dbCommand"> Команда, выполняющаяся в рамках текущего подключения. </param> 
        /// <returns> Возвращает первую ячейку первой строки получившейся талицы. </returns> 
        /// <remarks> Удобно испольховать для запросов типа SELECT@@Identiti 
        /// в случаях где возвращаемый идентификатор строки не имеет значения. </remarks> 
        Object ExecuteScalar(IDbCommand dbCommand);

        /// <summary>
        /// The prefix this provider expects before parameter names in SQL text, which is also used
        /// when naming added parameters.
        /// </summary>
        String ParameterPrefix { get; }
    }
}
