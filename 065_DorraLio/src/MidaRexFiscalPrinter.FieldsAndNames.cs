/*
 * Holds the printer's settings fields, small helper types and converters between enum values and
 * the display strings used for them. In restaurant mode, SetRestaurantNotSendInfo saves each
 * OperationInfo as a JSON file named by the current tick count. FileInfoComparer orders such files
 * by that number, so they sort in the order they were written. The code-page and DFS-kind helpers
 * come in pairs that turn a value into a name and a name back into a value. GetPaymentNameFromId
 * reads payment names from the current cash profile's parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JalveVik.Model.Enum;
using JalveVik.Model.Request;
using Newtonsoft.Json;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Devices.Printers;
using PaymentType = QuaneRen.Devices.Printers.PaymentType;

namespace DorraLio
{
    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        /// <summary>
        /// Newtonsoft.Json writes enums as numbers by default, so the explicit 0 and 1 are what
        /// saved files contain; renumbering would change the meaning of files already on disk.
        /// </summary>
        private enum OperationOrderType
        {
            SetOrder = 0,
            CancelOrder = 1
        }

        /// <summary>
        /// This is the record that SetRestaurantNotSendInfo serializes, one per file.
        /// </summary>
        private class OperationInfo
        {
            public OperationOrderType Operation { get; set; }

            public string OrderNum { get; set; }

            public NewOrderReqInfo OrderInfo { get; set; }
        }

        private class FileInfoComparer : IComparer<FileInfo>
        {
            /// <summary>
            /// Each name has ".json" stripped and the rest is parsed as a long, so the comparison
            /// is numeric: "100.json" sorts after "99.json", while plain string order would put it
            /// first. A null argument throws ArgumentException, and a name that is not a number
            /// makes long.Parse throw.
            /// </summary>
            public int Compare(FileInfo p1, FileInfo p2)
            {
                if (p1 == null || p2 == null)
                    throw new ArgumentException("Некорректное значение параметра");
                return long.Parse(p1.Name.Replace(".json", string.Empty)).CompareTo(long.Parse(p2.Name.Replace(".json", string.Empty)));
            }
        }

        private string _printerName = string.Empty;
        private string _printerVendorId = string.Empty;
        private string _printerProductId = string.Empty;
        private readonly PrinterFeatures _features = new PrinterFeatures();
        private bool _isCutter = true;
        private int _cutterPause = 1000;
        private int _codeTable = 17;
        /// <summary>
        /// This is the default line width in characters, used until settings replace it.
        /// </summary>
        private int _qtyCharsInLine = 48;
        private byte _qtyLinePapperCut = 5;
        private byte _widthBarcode = 2;
        private readonly List<string> _textDoc = new List<string>();
        private readonly List<string> _textHeaderDoc = new List<string>();
        private List<string> _barcodes = new List<string>();
        private List<CommentReqInfo> _headers = new List<CommentReqInfo>();
        private List<LineEscPosReqInfo> _headersNotFiscal = new List<LineEscPosReqInfo>();
        private string _tradeInfo = string.Empty;
        private List<CommentReqInfo> _footers = new List<CommentReqInfo>();
        private List<LineEscPosReqInfo> _footersNotFiscal = new List<LineEscPosReqInfo>();
        private string _cashierName = string.Empty;
        private bool _masterMod = true;
        private List<LineEscPosReqInfo> _textReceipt = new List<LineEscPosReqInfo>();
        private int _showQrTimeout = 5;
        /// <summary>
        /// The restaurant folder sits under the application's base directory, not the working
        /// directory.
        /// </summary>
        private string _restaurantPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IKassaRestaurant");

        /// <summary>
        /// The "F2" format gives two decimals, e.g. 12.5 becomes "12.50", which matches the 0.01
        /// smallest amount below.
        /// </summary>
        private string _moneyFormat = "F2";
        private decimal _minMoney = 0.01M;

        private Dictionary<PaymentType, string> _namePayments = new Dictionary<PaymentType, string>();
        private Dictionary<PaymentType, bool> _additionalPayments = new Dictionary<PaymentType, bool>();
        private List<PrinterCurrency> _currencys = new List<PrinterCurrency>();

        protected string _yes = "Да";
        protected string _no = "Нет";

        /// <summary>
        /// The numbers are explicit and not contiguous (there is no 3 or 4), so each member keeps
        /// its id; change existing values only together with everything keyed on them.
        /// </summary>
        protected enum SettingsParameter
        {
            SerialNum = 1,
            Pin = 2,
            CodeTable = 5,
            SessionFileDirectory = 6,
            Cutter = 7,
            PrinterName = 8,
            QtyCharsInLine = 9,
            QtyLinePapperCut = 10,
            HorizontalСompression = 11,
            VerticalСompression = 12,
            CutterPause = 13,
            UseBuferImage = 14,
            LineSpace = 15,
            WidthBarcode = 16,
            CodePage = 17,
            DfsKind = 18,
            PrinterVendorId = 19,
            PrinterProductId = 20,
            MasterMod = 21
        }

        private readonly object _sync = new object();
        private string _versionToken = "1";

        /// <summary>
        /// Does nothing unless _restaurantMode is set. The folder is created on demand, and the
        /// file name is the current tick count. If two calls land on the same tick, the loop keeps
        /// rebuilding the name until the clock moves on, so no existing file is overwritten.
        /// </summary>
        private void SetRestaurantNotSendInfo(OperationInfo info)
        {
            if (!_restaurantMode)
                return;
            if (!Directory.Exists(_restaurantPath))
                Directory.CreateDirectory(_restaurantPath);
            var path = Path.Combine(_restaurantPath, $"{DateTime.Now.Ticks}.json");
            while (File.Exists(path))
                path = Path.Combine(_restaurantPath, $"{DateTime.Now.Ticks}.json");
            File.WriteAllText(path, JsonConvert.SerializeObject(info));
        }

        /// <summary>
        /// Only CP_866 and CP_1251 have names, and any other value gives an empty string.
        /// </summary>
        private string GetCodePadeName(CodePageType codePageType)
        {
            switch (codePageType)
            {
                case CodePageType.CP_866:
                    return "CP 866";
                case CodePageType.CP_1251:
                    return "CP 1251";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// An unknown or empty name falls back to CP_866. So converting a page without a name to a
        /// string and back yields CP_866.
        /// </summary>
        private CodePageType GetCodePage(string codePageName)
        {
            switch (codePageName)
            {
                case "CP 866":
                    return CodePageType.CP_866;
                case "CP 1251":
                    return CodePageType.CP_1251;
                default:
                    return CodePageType.CP_866;
            }
        }

        /// <summary>
        /// A null value or an unmatched kind both give the same placeholder text.
        /// </summary>
        private string GetDfsKindName(DfsKindType? dfsKind)
        {
            if (dfsKind != null)
            {
                switch (dfsKind.Value)
                {
                    case DfsKindType.Airport:
                        return "Аэропорт";
                    case DfsKindType.Railways:
                        return "Железная дорога";
                    case DfsKindType.Overland:
                        return "Наземный переход";
                    case DfsKindType.DutyFree:
                        return "Дип. магазин";
                }
            }
            return "Пусто";
        }

        /// <summary>
        /// The placeholder from GetDfsKindName matches no case and maps back to null, so null makes
        /// the round trip unchanged.
        /// </summary>
        private DfsKindType? GetDfsKind(string dfsKind)
        {
            switch (dfsKind)
            {
                case "Аэропорт":
                    return DfsKindType.Airport;
                case "Железная дорога":
                    return DfsKindType.Railways;
                case "Наземный переход":
                    return DfsKindType.Overland;
                case "Дип. магазин":
                    return DfsKindType.DutyFree;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The int is cast to CashDeskPaymentType without a range check. Each listed type reads its
        /// name from _currentCashProfile.Parameters, and any other value, including out-of-range
        /// numbers, returns an empty string.
        /// </summary>
        public string GetPaymentNameFromId(int paymentType)
        {
            switch ((CashDeskPaymentType) paymentType)
            {
                case CashDeskPaymentType.CardCommand:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.Card);

                case CashDeskPaymentType.CardCommandInType:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.NamePaymentTypeCardInType);

                case CashDeskPaymentType.LoyaleCommand:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.NamePaymentLoyaleCommand);

                case CashDeskPaymentType.Cash:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.CashNamePayment);

                case CashDeskPaymentType.CashOther1:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.NameCashPaymentType1);

                case CashDeskPaymentType.CashOther3:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.NameCashPaymentType3);

                case CashDeskPaymentType.ElectronPayment:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.ElectronPaymentName);

                case CashDeskPaymentType.SberBank:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.SberSPvg35);

                case CashDeskPaymentType.UnionPay:
                    return _currentCashProfile.Parameters.GetStringParameter(CashSPvg.UnionSPvg36);

                default:
                    return string.Empty;
            }
        }
    }
}
