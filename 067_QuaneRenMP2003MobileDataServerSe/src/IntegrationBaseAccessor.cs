using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    /// <summary>
    /// В данном классе инкапсулирована работа с БД
    /// </summary>
    public class IntegrationBaseAccessor
    {
        /// <summary>
        /// Shared by every query this accessor prepares until ClearParameters is called, so
        /// parameters from one query carry into the next.
        /// </summary>
        private QueryParamCollection parameterCollection = new QueryParamCollection();
        protected IMPDataBase baseAccessor = new MPBaseMediator();
        protected DataRow row;
        /// <summary>
        /// Открыт ли курсор на чтение
        /// </summary>
        public bool ReaderIsOpen
        {
            get{ return baseAccessor.IsReadStreamOpened(); }
        }
        /// <summary>
        /// Текущая прочитанная строка
        /// </summary>
        public DataRow Row
        {
            get{ return row;}
        }
        /// <summary>
        /// Префикс для параметра запроса
        /// </summary>
        public string PrefParam
        {
            get{ return QueryParam.ParamsPref.ToString();}
        }
        /// <summary>
        /// Открыть класс БД
        /// </summary>
        public void Open()
        {
            // Must be called before any query or transaction call; the service base opens it
            // lazily on each polling pass.
            baseAccessor.Open(null, false, false);
        }
        /// <summary>
        /// Закрыть класс БД
        /// </summary>
        public void Close()
        {
            baseAccessor.Close();
        }
        /// <summary>
        /// Запрос на состояние БД
        /// </summary>
        /// <returns>true - если открыт, либо false - закрыт</returns>
        public bool IsOpened()
        {
            return baseAccessor.IsOpened();
        }
        /// <summary>
        /// Начать трензакцию
        /// </summary>
        public void BeginTransaction()
        {
            baseAccessor.BeginTransaction();
        }
        /// <summary>
        /// Закончить транзакцию
        /// </summary>
        /// <param name="commit">true - подтвердить, false - откатить</param>
        public void EndTransaction(bool commit)
        {
            baseAccessor.EndTransaction(commit);
        }
        /// <summary>
        /// Открыть курсор для чтения
        /// </summary>
        /// <param name="sQuery"></param>
        public void OpenDataReader(string sQuery)
        {
            PrepQuery prpQ = new PrepQuery(sQuery, parameterCollection);
            baseAccessor.OpenReadStream(prpQ);
        }
        /// <summary>
        /// Закрыть курсор для чтения
        /// </summary>
        public void CloseDataReader()
        {
            // Safe to call when no cursor is open, so it can sit in cleanup paths.
            if (baseAccessor.IsReadStreamOpened())
            {
                baseAccessor.FinishReading();
            }
        }
        /// <summary>
        /// Прочитать строку. Результат в row
        /// </summary>
        /// <returns>true - Строка доступна, false - строк больше нет</returns>
        public bool GetRow()
        {
            // Reads one record at a time; Row keeps the previous record when the end is reached,
            // so check the return value before using it.
            bool isEoF = true;
            DataTable dt = baseAccessor.ReadRecords(1, out isEoF);
            if (isEoF)
            {
                return false;
            }
            // Only reached when not at end of data, so the table is expected to hold exactly one
            // row.
            row = dt.Rows[0];
            return true;
        }
        /// <summary>
        /// Получить схему таблицы
        /// </summary>
        /// <param name="dirName">Имя таблицы</param>
        /// <returns></returns>
        public DataTable GetTableSchema(string dirName)
        {
            return baseAccessor.GetDirSchema(dirName);
        }
        /// <summary>
        /// Изменить данные в таблице
        /// </summary>
        /// <param name="data">Данные</param>
        public void SetTableData(DataTable data)
        {
            baseAccessor.UpdateDir(data);
        }
        /// <summary>
        /// Удалить все параметры для запросов
        /// </summary>
        public void ClearParameters()
        {
            parameterCollection.Clear();
        }
        /// <summary>
        /// Добавить параметр запроса
        /// </summary>
        /// <param name="dirName"></param>
        /// <param name="fieldName"></param>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        public void AddParameter(string dirName, string fieldName, string parameterName, object parameterValue)
        {
            parameterCollection.Add(new QueryParam(dirName, fieldName, parameterName, parameterValue));
        }
        /// <summary>
        /// Выполнить запрос
        /// </summary>
        /// <param name="sQuery">sql-запрос</param>
        /// <returns></returns>
        public DataTable RandomSelect(string sQuery)
        {
            PrepQuery prpQ = new PrepQuery(sQuery, parameterCollection);
            return baseAccessor.GetDir(prpQ, false);
        }
        /// <summary>
        /// Выполнить не возвращающий результат запрос
        /// </summary>
        /// <param name="sQuery">sql-запрос</param>
        public void ExecuteNonQuery(string sQuery)
        {
            PrepQuery prpQ = new PrepQuery(sQuery, parameterCollection);
            baseAccessor.ExecuteNonQuery(prpQ);
        }
    }
}
