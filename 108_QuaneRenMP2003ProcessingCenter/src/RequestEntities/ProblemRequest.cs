using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.RequestEntities
{
    /// <summary>
    /// Класс обертка вокруг <see cref="SAMRequest"/>, с доп.
    /// полем, описывающим проблему с запросом.
    /// </summary>
    [Serializable]
    public class ProblemRequest : SAMRequest, 
        IClonableTo<ProblemRequest>,
        IEquatableByContent<ProblemRequest>
    {
        #region Private fields

        /// <summary>
        /// Проблема с запросом.
        /// </summary>
        LogEventCodes.ProcessingServer problemType;

        /// <summary>
        /// Сообщение, описывающее проблему.
        /// </summary>
        string message;

        /// <summary>
        /// Время, когда запрос был обработан и описана его проблема.
        /// </summary>
        DateTime parseTime;

        #endregion

        #region Constructors

        /// <summary>
        /// Пустой конструктор для xml (де)сериализации.
        /// </summary>
        ProblemRequest()
            : base() { }

        /// <summary>
        /// Инциализирует экземпляр класса.
        /// </summary>
        /// <param name="sAreaId">Идентификатор торговой сети.</param>
        /// <param name="systemId">Идентификатор рабочего места в торговой
        /// сети.</param>
        /// <param name="requestId">Идентификатор запроса.</param>
        /// <param name="type">Тип запроса.</param>
        /// <param name="time">Время формирования запроса.</param>
        /// <param name="itemsCount">Количество записей запроса.</param>
        /// <param name="items">Записи запроса.</param>
        /// <param name="delflag">Флаг удаления.</param>
        /// <param name="updateNumber">Номер обновления.</param>
        /// <param name="problemType">Проблема с запросом.</param>
        /// <param name="message">Сообщение, описывающее проблему.</param>
        /// <param name="parseTime">Время, когда запрос был обработан и описана 
        /// его проблема.</param>
        public ProblemRequest(int sAreaId, int systemId, int requestId,
            RequestType type, DateTime time, int itemsCount,
            IEnumerable<SAMRequestItem> items, int delflag, 
            int updateNumber, LogEventCodes.ProcessingServer problemType,
            string message, DateTime parseTime)
            : base(sAreaId, systemId, requestId, 
            type, time, itemsCount, items, delflag, updateNumber)
        {
			// присвоение нового значения свойству
            this.problemType = problemType;

            // A null message becomes an empty string, so Message is never null right after this
            // constructor; the setter still accepts null.
            this.message = message != null ? message : string.Empty;

            this.parseTime = parseTime;
        }

        /// <summary>
        /// Инциализирует экземпляр класса.
        /// </summary>
        /// <param name="request">Запрос, с которым связанна информация. </param>
        /// <param name="problemType">Проблема с запросом.</param>
        /// <param name="message">Сообщение, описывающее проблему.</param>
        /// <param name="parseTime">Время, когда запрос был обработан и
        /// описана его проблема.</param>
        public ProblemRequest(SAMRequest request,
            LogEventCodes.ProcessingServer problemType,
            string message, DateTime parseTime)
            : this(request.SAreaId, request.SystemId, request.RequestId,
            request.Type, request.Time, request.ItemsCount, request.Items,
            request.Delflag, request.UpdateNumber,
            problemType, message, parseTime)
        {
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Получает или устанавливает проблему с запросом.
        /// </summary>
        /// <value>The problem type.</value>
        public LogEventCodes.ProcessingServer ProblemType
        {
            get { return problemType; }
            set { problemType = value; }
        }

        /// <summary>
        /// Получает или устанавливает сообщение, описывающее проблему.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Получает или устанавливает время, когда запрос был обработан и
        /// описана его проблема.
        /// </summary>
        /// <value>The parse time.</value>
        public DateTime ParseTime
        {
            get { return parseTime; }
            set { parseTime = value; }
        }

        #endregion

        #region IClonableTo<ProblemRequest> Members

        /// <summary>
        /// Создает копию этого экземпляра.
        /// </summary>
        /// <returns>
        /// Копия данного экземпляра.
        /// </returns>
        public override object Clone()
        {
            // The private parameterless constructor gives an empty object, and CloneTo then copies
            // every field, base fields included.
            ProblemRequest target = new ProblemRequest();
            CloneTo(target);
            return target;
        }

        /// <summary>
        /// Копирует данные текущего экземпляра в указанный объект.
        /// </summary>
        /// <param name="target">Объект, в который нужно скопировать
        /// данные.</param>
        public void CloneTo(ProblemRequest target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // Base fields are copied first, then the three problem fields; leaving out the base
            // call would lose the request data.
            base.CloneTo(target);
            target.problemType = this.problemType;
            target.message = this.message;
            target.parseTime = this.parseTime;
        }

        #endregion

        #region IEquatableByContent<ProblemRequest> Members

        /// <summary>
        /// Определяет, содержит ли переданный объект такой же набор 
        /// данных, как и текущий.
        /// </summary>
        /// <param name="target">Целевой объект.</param>
        /// <returns>
        /// <value>true</value>, если объекты содержат одинаковые данные, 
        /// <value>false</value> - если объекты не равны, или 
        /// <paramref name="target"/> равно null.
        /// </returns>
        public bool EqualsByContent(ProblemRequest target)
        {
            // A null target counts as not equal rather than throwing.
            if (target == null)
                return false;

            // The problem fields are compared only when the base request content is equal; message
            // uses ordinal string equality.
            return base.EqualsByContent(target) &&
                (target.problemType == this.problemType) &&
                (target.message == this.message) &&
                (target.parseTime == this.parseTime);
        }

        #endregion
    }
}
