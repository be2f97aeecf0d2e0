using System;
using System.Runtime.Serialization;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Содержит описание ошибки Центра обработки
	/// </summary>
	[Serializable]
	public class ProcessingException : MPException
    {
        private const string ErrorCodeKey = "ErrorCode";

        /// <summary>
        /// Default code kept when a constructor without errorCode is used.
        /// </summary>
        private int errorCode = 147001;

        #region Constructor/Destructor

        /// <summary>
        /// Deserialization constructor. The error code must be read under the same key that
        /// GetObjectData writes, or it falls back to the default.
        /// </summary>
        public ProcessingException(SerializationInfo si, StreamingContext ctx) :
            base(si, ctx)
        {
            if (si != null)
                this.errorCode = si.GetInt32(ProcessingException.ErrorCodeKey);
        }

        /// <summary>
        /// Создает экземпляр описания ошибки Центра обработки
        /// </summary>
        public ProcessingException()
        { }

        /// <summary>
        /// Создает экземпляр описания ошибки Центра обработки
        /// </summary>
        public ProcessingException(string message) :
            base(message)
        { }

        /// <summary>
        /// Создает экземпляр описания ошибки Центра обработки
        /// </summary>
        public ProcessingException(string message, int errorCode) :
            base(message)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Создает экземпляр описания ошибки Центра обработки
        /// </summary>
        public ProcessingException(string message, Exception innerException) :
            base(message, innerException)
        { }

        /// <summary>
        /// Создает экземпляр описания ошибки Центра обработки
        /// </summary>
        public ProcessingException(string message, int errorCode, Exception innerException) :
            base(message, innerException)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Adds the error code to the base serialized data, so it survives remoting across the
        /// service boundary.
        /// </summary>
        public override void GetObjectData(SerializationInfo si, StreamingContext context)
        {
            base.GetObjectData(si, context);
            if (si != null)
                si.AddValue(ProcessingException.ErrorCodeKey, this.errorCode);
        }

        public int ErrorCode
        {
            get { return this.errorCode; }
        }

        #endregion
    }
}
