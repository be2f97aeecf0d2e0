/*
 * Defines an exception that carries an ExceptionType, and a manager that sets up and repairs one
 * VelleRelService session for a fixed password and printer name. Init logs out, authorizes,
 * fetches a token by serial and picks a printer, in that order. CheckService queries the token
 * state and reruns Init when that state looks empty or the token is reported missing. Close logs
 * out and ignores any error.
 */
using MidaRex.Enum;
using MidaRex.Model.Response;
using System;
using System.Runtime.Serialization;

namespace MidaRex
{
    /// <summary>
    /// Исключение во время работы с сервисом
    /// </summary>
    public class VelleRelKassaException : Exception
    {
        public VelleRelKassaException(ExceptionType exceptionType)
        {
            _exceptionType = exceptionType;
        }

        public VelleRelKassaException(ExceptionType exceptionType, string message) : base(message)
        {
            _exceptionType = exceptionType;
        }

        public VelleRelKassaException(ExceptionType exceptionType, string message, Exception innerException) : base(message, innerException)
        {
            _exceptionType = exceptionType;
        }

        protected VelleRelKassaException(ExceptionType exceptionType, SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _exceptionType = exceptionType;
        }

        /// <summary>
        /// Every constructor sets this, including the serialization one, where the type comes from
        /// the caller and not from the serialized info.
        /// </summary>
        readonly ExceptionType _exceptionType;

        /// <summary>
        /// Тип ошибки
        /// </summary>
        public ExceptionType ExceptionType
        {
            get
            {
                return _exceptionType;
            }
        }
    }

    /// <summary>
    /// Wraps one VelleRelService for a fixed password and printer name; Init and CheckService
    /// rebuild the session on it in place.
    /// </summary>
    public class VelleRelManager
    {
        readonly VelleRelService _mlabService;
        readonly string _password;        
        readonly string _printerName;        

        public VelleRelManager(string adress, short port, string serial, string password, string printerName)
        {
            _password = password;            
            _printerName = printerName;
            _mlabService = new VelleRelService(adress, port, serial);
        }

        public VelleRelService Service
        {
            get
            {
                return _mlabService;
            }
        }

        public void Init()
        {
            // Logging out first lets Init be rerun on the same service object; Close swallows
            // Logout errors, so a session that is already gone does not block re-initialization.
            Close();

            _mlabService.Authorize(_password, true);
            _mlabService.GetTokenBySerial(false);
            // With no configured name, the first printer from GetPrinters is used; a null or empty
            // list ends Init with a plain Exception, not a VelleRelKassaException.
            if (string.IsNullOrEmpty(_printerName))
            {
                var printers = _mlabService.GetPrinters();
                if (printers != null && printers.Count > 0)
                {
                    _mlabService.Printer = printers[0];
                }
                else
                {
                    throw (new Exception("Не удается найти принтер!"));
                }
            }
            else
            {
                // A configured name is used as given, without checking it against GetPrinters.
                _mlabService.Printer = new PrinterRespInfo() { PrinterName = _printerName };
            }
        }

        public void CheckService()
        {
            try
            {
                var tokenState = _mlabService.GetTokenState();
                // Both fields null is treated as a lost session and triggers a full Init.
                if (tokenState.ShiftState == null && tokenState.LastUid == null)
                {
                    Init();
                }                
            }
            catch (VelleRelKassaException ex)
            {
                // Only a missing token is recovered: GetTokenBySerial(true) runs before Init,
                // which then calls GetTokenBySerial(false) again; any other type is rethrown.
                if (ex.ExceptionType == ExceptionType.TSRV_TOKEN_NOT_FOUND)
                {
                    _mlabService.GetTokenBySerial(true);
                    Init();
                }
                else
                    throw ex;
            }
        }

        public void Close()
        {
            try
            {
                _mlabService.Logout();
            }
            catch (Exception)
            { }
        }
    }
}
