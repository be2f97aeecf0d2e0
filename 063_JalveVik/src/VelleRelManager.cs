/*
 * Connects to a cash-register service through a VelleRelService and keeps that session usable. The
 * constructor stores the credentials, turns the hex device ids into decimal strings and builds the
 * service. Init then logs out, authorizes, loads the token and its version, sets the trade point
 * information and picks a printer. CheckService reads the token state and reruns Init when the
 * session looks lost.
 */
using JalveVik.Model;
using JalveVik.Model.Response;
using System;
using System.Globalization;

namespace JalveVik
{
    public class VelleRelManager
    {
        private readonly VelleRelService _mlabService;

        private readonly string _password;
        private readonly string _printerName;
        private readonly string _vendorId;
        private readonly string _productId;

        public VelleRelManager(VelleRelManagerSettings settings)
        {
            _password = settings.Password;
            _printerName = settings.PrinterName;
            // Ids are read as hex and stored in decimal, so "1A86" becomes "6790"; text that fails
            // to parse leaves the field null.
            if (!String.IsNullOrEmpty(settings.VendorId?.Trim()) && Int32.TryParse(settings.VendorId, NumberStyles.HexNumber, null, out var val))
            {
                _vendorId = val.ToString();
            }

            if (!String.IsNullOrEmpty(settings.ProductId?.Trim()) && Int32.TryParse(settings.ProductId, NumberStyles.HexNumber, null, out var val1))
            {
                _productId = val1.ToString();
            }

            _mlabService = new VelleRelService(settings.Adress, settings.Port, settings.Serial, settings.CodePageType);
        }

        public VelleRelService Service => _mlabService;

        public void Init()
        {
            // Logging out first lets a repeated Init start a fresh session. Logout errors are
            // ignored.
            Close();
            _mlabService.Authorize(_password, true);
            var tokenRespInfo = _mlabService.GetTokenBySerial(false);
            _mlabService.TokenVersion = tokenRespInfo.Version;

            //получить информацию о ТТ
            _mlabService.SetTradePointInformation(_mlabService.TradePointInformation);

            // With no configured name, a printer is picked from the list the service reports.
            if (String.IsNullOrEmpty(_printerName))
            {
                var prnList = _mlabService.GetPrinters();
                if (prnList != null && prnList.Count > 0)
                {
                    if (_productId != null & _vendorId != null)
                    {
                        // Both ids are compared as the decimal strings built in the constructor.
                        var prn = prnList.Find(p => p.ProductId == _productId && p.VendorId == _vendorId);
                        if (prn != null)
                        {
                            _mlabService.Printer = prn;
                        }
                    }

                    // If there is no id match, or the ids are not set, the first listed printer is
                    // used.
                    if (_mlabService.Printer == null)
                    {
                        _mlabService.Printer = prnList[0];
                    }
                }
                else
                {
                    throw new VelleRelKassaException("Не удается найти принтер!");
                }
            }
            else
            {
                // A configured name is used directly, with no lookup against the service's
                // printers.
                _mlabService.Printer = new PrinterRespInfo { PrinterName = _printerName };
            }
        }

        public void CheckService()
        {
            try
            {
                var tokenState = _mlabService.GetTokenState();
                // A token state with neither ShiftState nor LastUid set is treated as a lost
                // session and rebuilt.
                if (tokenState.ShiftState == null && tokenState.LastUid == null)
                {
                    Init();
                }
            }
            catch (VelleRelKassaException ex)
            {
                if (ex.ExceptionType == Model.Enum.ExceptionType.Tokens_manager_missing)
                {
                    // When the tokens manager is missing, the token is requested again with the
                    // flag set to true before reinitializing. Other service errors are rethrown.
                    _mlabService.GetTokenBySerial(true);
                    Init();
                }
                else
                {
                    throw ex;
                }
            }
        }

        public void Close()
        {
            try
            {
                // Swallowing every exception means Close never throws, even before the first
                // authorization.
                _mlabService.Logout();
            }
            catch (Exception)
            {

            }
        }
    }

    public class VelleRelManagerSettings
    {
        public string Adress { get; set; }

        public short Port { get; set; }

        public string Serial { get; set; }

        public string Password { get; set; }

        public string PrinterName { get; set; }

        public Model.Enum.CodePageType CodePageType { get; set; }

        /// <summary>
        /// Null leaves printer matching off. Matching needs both ids to parse.
        /// </summary>
        public string VendorId { get; set; } = null;
        public string ProductId { get; set; } = null;
    }
}
