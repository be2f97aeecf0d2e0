/*
 * Wraps a VelleRelService built from connection settings and brings it into a usable state. Init
 * closes any prior session, starts a new one, authorizes with the stored password, fetches the
 * token by serial and picks a printer. CheckService reruns Init when no active session is reported
 * or when the token state has neither a shift state nor a last uid. On a token-not-found error it
 * first calls GetTokenBySerial(true) and then reinitializes. Close logs out, ignoring errors, and
 * clears the session only when both the active and local session ids are non-empty.
 */
using System;
using DorneLix.Enum;
using DorneLix.Model;

namespace DorneLix.Service
{
    public class VelleRelManager
    {
        private readonly VelleRelService _mlabService;
        private readonly string _password;
        private readonly string _printerName;

        public VelleRelManager(string adress, short port, string serial, string password, string sessionFilePath,
            string printerName)
        {
            _mlabService = new VelleRelService(adress, port, serial, sessionFilePath);
            _password = password;
            _printerName = printerName;
        }

        public void Init()
        {
            // Close runs first so each Init starts from a cleared state, and because it swallows
            // logout errors, Init also works when no session exists yet.
            Close();
            _mlabService.InitSession();
            _mlabService.Authorize(_password, true);
            _mlabService.GetTokenBySerial(false);
            // An empty name falls back to the first printer the service lists, and an empty or
            // null list is an error.
            if (string.IsNullOrEmpty(_printerName))
            {
                var printers = _mlabService.GetPrinters();
                if (printers != null && printers.Count > 0)
                    _mlabService.Printer = printers[0];
                else
                    throw new Exception("Не удается найти принтер!");
            }
            else
                _mlabService.Printer = new PrinterInfo {PrinterName = _printerName};
        }

        public void CheckService()
        {
            try
            {
                if (string.IsNullOrEmpty(_mlabService.GetActiveSession()))
                {
                    Init();
                }
                else
                {
                    var res = _mlabService.GetTokenState();
                    if (res.ShiftState == null && res.LastUid == null) 
                        Init();
                }
            }
            catch (VelleRelKassaException exception)
            {
                if (exception.ExceptionType == ExceptionType.TSRV_TOKEN_NOT_FOUND)
                {
                    _mlabService.GetTokenBySerial(true);
                    Init();
                }
                else
                {
                    // Any other service error propagates to the caller.
                    throw exception;
                }
            }
        }

        public VelleRelService Service
        {
            get { return _mlabService; }
        }

        public void Close()
        {
            try
            {
                _mlabService.Logout();
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(_mlabService.GetActiveSession()) && !string.IsNullOrEmpty(_mlabService.LocalSessionId))
            {
                _mlabService.ClearSession();
            }
        }
    }
}
