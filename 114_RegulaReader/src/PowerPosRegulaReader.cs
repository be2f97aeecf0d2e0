/*
 * Wraps a document reader as a barcode scanner device: the reader's field-analysis results arrive
 * as XML and are turned into a text message that is handed to StringDataInputed subscribers. Open
 * starts a background thread running StartOpen, and the two result handlers parse results into the
 * shared _message field while holding _guard. The layout of that message depends on _readerType,
 * and _isCheckExpDate can replace it with "ExpDate". CheckMessage must be called to deliver a
 * waiting message. It raises the event and empties _message under the same lock, so a half-built
 * message is never delivered. Settings are read and applied through Parameters as display strings
 * and numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using READERDEMO;
using QuaneRen.Devices.InputDevices.BarcodeScaners;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace RegulaReader
{
    public partial class PowerPosRegulaReader : IBarcodeScaner
    {
        #region Members
        /// <summary>
        /// Reader instance that the index-based result handler queries for result counts and XML.
        /// Open sets it to null before starting the background thread.
        /// </summary>
        private READERDEMO.RegulaReader _mRegulaReader;
        /// <summary>
        /// Guards _message. Both result handlers build the message inside this lock, and
        /// CheckMessage and ClearMessage take it too, so a consumer sees either the previous state
        /// or a finished message.
        /// </summary>
        private readonly object _guard = new object();
        private readonly object _lockDriver = new object();
        /// <summary>
        /// Result type that the handlers parse. A call with any other type is ignored and leaves
        /// _message as it is.
        /// </summary>
        private const int FieldAnalysisResultType = 15;
        /// <summary>
        /// Keys of the three settings offered through Parameters. The setter matches each incoming
        /// parameter against these integer values.
        /// </summary>
        private enum SettingsParameter
        {
            FrequencyDivider = 1, 
            ReaderType = 2, 
            CheckExpDate = 3
        };
        /// <summary>
        /// Chooses the message layout: Aeroport gives numbered tags, PasportNumber gives only the
        /// bare document number, and SaManager gives named fields. The handlers compare these
        /// values directly.
        /// </summary>
        private enum ReaderType
        {
            Aeroport = 0, PasportNumber = 1, SaManager = 2
        };
        /// <summary>
        /// Text built from the latest result and waiting for CheckMessage. An empty string means
        /// there is nothing to deliver.
        /// </summary>
        private string _message = string.Empty;
        /// <summary>
        /// Defaults to 2. The Parameters getter offers 0 to 100 as its range, and the setter copies
        /// the incoming integer without checking it.
        /// </summary>
        private int _frequencyDivider = 2;
        /// <summary>
        /// Set by Open, cleared by Close, and reported by IsOpened.
        /// </summary>
        protected bool IsOpen;

        private Thread _thread = null;
        /// <summary>
        /// Defaults to Aeroport, which is also the fallback for a reader name that is not
        /// recognised.
        /// </summary>
        private ReaderType _readerType = ReaderType.Aeroport;
        /// <summary>
        /// When true, an expired document replaces the whole message with "ExpDate".
        /// </summary>
        private bool _isCheckExpDate = false;
        #endregion
        #region IBarcodeScaner Members

        public string DeviceName
        {
            get
            {
                return "8A1C09DE-C627-4E7C-9D50-1D521ABDA1DE";
            }
        }

        public string DeviceFriendlyName
        {
            get
            {
                return "Регула";
            }
        }

        /// <summary>
        /// Matches PortTypes: USB is the only port kind this device uses.
        /// </summary>
        public Port DefaultPort
        {
            get
            {
                return new Port(PortType.USB);
            }
        }

        public QuaneRen.Devices.PortType[] PortTypes
        {
            get { return new PortType[] { PortType.USB }; }
        }

        
        /// <summary>
        /// Each get builds a new array from the current field values. The reader type and the
        /// expiry check are sent as display strings together with their lists of allowed choices,
        /// and the setter reads them back by text.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> parameters = new List<Parameter>();
                parameters.Add(new Parameter((int)SettingsParameter.FrequencyDivider, _frequencyDivider, 0, 100, "Делитель частоты видеочипа"));
                parameters.Add(new Parameter((int)SettingsParameter.ReaderType,
                                             GetReaderName(_readerType),
                                             new string[] { GetReaderName(ReaderType.Aeroport), GetReaderName(ReaderType.PasportNumber), GetReaderName(ReaderType.SaManager) },
                                             "Тип чтения данных"));
                parameters.Add(new Parameter((int)SettingsParameter.CheckExpDate,
                                             _isCheckExpDate ? "Да" : "Нет",
                                             new string[] { "Да", "Нет" },
                                             "Проверять срок действия паспорта"));
                return parameters.ToArray();
            }
            // Applies each incoming parameter by key. Unknown keys are ignored, and settings
            // absent from the array keep their current values. If a key appears twice, the last
            // one wins.
            set
            {
                foreach (var p in value)
                {
                    switch (p.Key)
                    {
                        case (int)SettingsParameter.FrequencyDivider:
                            _frequencyDivider = p.IntValue;
                            break;
                        case (int)SettingsParameter.ReaderType:
                            // A name that GetReaderName never produces falls back to Aeroport.
                            _readerType = GetReaderType(p.StringValue);
                            break;
                        case (int)SettingsParameter.CheckExpDate:
                            // Only the exact string "Да" turns checking on. Any other text,
                            // including null, turns it off.
                            _isCheckExpDate = p.StringValue == "Да";
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// The port argument is not used. StartOpen runs on a background thread, so Open returns at
        /// once. IsOpen becomes true right after the thread starts, without waiting for StartOpen
        /// to finish.
        /// </summary>
        public void Open(Port port)
        {
            _mRegulaReader = null;
            // As a background thread it does not keep the process running when the foreground
            // threads end.
            _thread = new Thread(StartOpen) { IsBackground = true };
            _thread.Start();

            IsOpen = true;
            string pwd = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.AdminPassword;
        }

        /// <summary>
        /// Handles a result-ready notification by asking _mRegulaReader how many results of the
        /// given type exist, then fetching each one as XML by index. Each result is parsed into
        /// _message according to _readerType while _guard is held. The finished message waits for
        /// CheckMessage; nothing is raised from here.
        /// </summary>
        void _mRegulaReader_OnResultReady(int atype)
        {
            try
            {
                lock (_guard)
                {
                    if (atype == FieldAnalysisResultType)
                    {
                        // Number of results available for this type. Zero skips the loop and
                        // leaves _message as it was.
                        int rCount = ((READERDEMO.IRegulaReader)_mRegulaReader).IsReaderResultTypeAvailable(atype);

                        for (int i = 0; i < rCount; i++)
                        {
                            string resXML = (string)((READERDEMO.IRegulaReader)_mRegulaReader).CheckReaderResultXML(atype, i, 0);
                            XmlDocument tempXmlDocument = new XmlDocument();
                            // With no resolver, the parser does not fetch external DTDs or
                            // entities that the result XML refers to.
                            tempXmlDocument.XmlResolver = null;
                            // If anything in a result throws, such as a missing node, a bad date
                            // or a short string, the outer catch clears _message, so no part of
                            // the result is sent.
                            tempXmlDocument.LoadXml(resXML.ToString());

                            XmlNodeList xnList = tempXmlDocument.GetElementsByTagName("Document_Field_Analysis_Info");
                            // Reset for every result, so when several results are available only
                            // the last one's fields remain, unless an expired date returns first.
                            _message = string.Empty;
                            for (int ii = 0; ii < xnList.Count; ii++)
                            {
                                XmlElement xe = (XmlElement)xnList.Item(ii);


                                if (xe != null)
                                {
                                    // A missing Type node gives null, and Convert.ToInt32 turns
                                    // null into 0.
                                    int type = Convert.ToInt32(xe.GetElementsByTagName("Type").Item(0)?.InnerText);

                                    // Aeroport layout: each recognised field appends "tag:value|"
                                    // in the order the fields appear in the XML. For example, a
                                    // document number followed by a surname gives
                                    // "48:<number>|49:<surname>|". A missing value node still adds
                                    // the tag, with empty text, such as "48:|".
                                    if ((int)_readerType == (int)ReaderType.Aeroport)
                                    {
                                        switch ((eVisualFieldType)type)
                                        {
                                            case eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER:
                                                _message += "48:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_SURNAME:
                                                _message += "49:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_CITIZEN_FIRST_NAME:
                                                _message += "50:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_PDF417_RUFMSMIGRATIONN_CARD_INDIVIDUAL_REGNUMBER:
                                                // The individual registration number from the
                                                // migration-card barcode is tagged 51.
                                                _message += "51:" + xe.GetElementsByTagName("Field_Barcode").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_PDF417_RUFMSMIGRATIONN_PASSPORTRF_NUMBER:
                                                _message += "52:" + xe.GetElementsByTagName("Field_Barcode").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO:
                                                {
                                                    // The expiry date is compared with today at
                                                    // midnight, so a document that expires today still
                                                    // passes, while one that expired yesterday gives
                                                    // "ExpDate".
                                                    if (_isCheckExpDate)
                                                    {
                                                        // The format comes from the first DateFormat element
                                                        // anywhere in the result, not from inside this field
                                                        // element. If there is none, ParseExact gets a null
                                                        // format and throws.
                                                        string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                        if (DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture) < DateTime.Now.Date)
                                                        {
                                                            // The message becomes just "ExpDate", and the fields
                                                            // gathered so far are lost. The return skips the
                                                            // remaining fields and results, and CheckMessage
                                                            // later delivers "ExpDate" as the message.
                                                            _message = "ExpDate";
                                                            return;
                                                        }
                                                    }
                                                }
                                                break;
                                            case eVisualFieldType.RCCF_PDF417_RUFMSMIGRATION_CARD_ORGANIZATION_REGNUMBER:
                                                {
                                                    string tmp = xe.GetElementsByTagName("Field_Barcode").Item(0)?.InnerText;
                                                    // If the third character is '0', it is removed:
                                                    // "AB0123" becomes "AB123". Only one character is
                                                    // removed, so "AB00" becomes "AB0". A value shorter
                                                    // than three characters throws, and the result is
                                                    // dropped.
                                                    if (tmp[2] == '0')
                                                    {
                                                        tmp = tmp.Remove(2, 1);
                                                    }
                                                    _message += "68:" + tmp + "|";
                                                }
                                                break;
                                        }
                                    }
                                    else if (_readerType == ReaderType.PasportNumber)
                                    {
                                        switch ((eVisualFieldType)type)
                                        {
                                            case eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER:
                                                _message = xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText;
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO:
                                                {
                                                    if (_isCheckExpDate)
                                                    {
                                                        string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                        if (DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture) < DateTime.Now.Date)
                                                        {
                                                            _message = "ExpDate";
                                                            return;
                                                        }
                                                    }
                                                }

                                                break;
                                        }
                                    }
                                    else if (_readerType == ReaderType.SaManager)
                                    {
                                        // SaManager layout: named fields, each ending in '|'. The
                                        // dates are reparsed and written in one fixed layout,
                                        // whatever the source format.
                                        switch ((eVisualFieldType)type)
                                        {
                                            case eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER:
                                                _message += "Document_Number:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_SURNAME:
                                                _message += "Surname:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_CITIZEN_FIRST_NAME:
                                                _message += "Given_Names:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO:
                                                {
                                                    string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                    // In this mode the expiry date is parsed even when
                                                    // checking is off, because it is always part of the
                                                    // output. A value that cannot be parsed drops the
                                                    // whole result.
                                                    DateTime dt = DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture);
                                                    if (_isCheckExpDate)
                                                    {

                                                        if (dt < DateTime.Now.Date)
                                                        {
                                                            _message = "ExpDate";
                                                            return;
                                                        }
                                                    }

                                                    // Written as a two-digit day, a two-digit month and
                                                    // a four-digit year, separated by dots.
                                                    _message += string.Format("Date_of_Expiry:{0:dd.MM.yyyy}|", dt);
                                                }
                                                break;
                                            case eVisualFieldType.RCCF_IC_FULL_CITIZEN_BIRTHDAY:
                                                {
                                                    // The birth date is always parsed in this mode, so a
                                                    // missing format or an unreadable date also drops
                                                    // the whole result.
                                                    string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                    DateTime dt =
                                                        DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture);
                                                    _message += string.Format("Date_of_Birth:{0:dd.MM.yyyy}|", dt);
                                                }
                                                break;
                                        }
                                    }

                                }
                            }

                        }

                    }
               }
            }
            catch (Exception)
            {
                // The catch sits outside the lock, so _guard has already been released when
                // ClearMessage takes it.
                ClearMessage();
            }
        }
        
        /// <summary>
        /// The prefix is ignored; this overload only forwards to Open(port).
        /// </summary>
        public void Open(QuaneRen.Devices.Port port, string prefix)
        {
            this.Open(port);
        }

       

        #region Device
        /// <summary>
        /// Does the same parsing as the index-based handler, with the same tags and rules case for
        /// case. Here the XML arrives as an argument and is turned into text with ToString, so each
        /// call handles exactly one result and never queries the reader. A null argument throws and
        /// clears the message.
        /// </summary>
        void OnResultReadyXml(int atype, object resultxml)
        {
            try
            {
                lock (_guard)
                {
                    if (atype == FieldAnalysisResultType)
                    {
                        XmlDocument tempXmlDocument = new XmlDocument();
                        tempXmlDocument.XmlResolver = null;
                        tempXmlDocument.LoadXml(resultxml.ToString());

                        XmlNodeList xnList = tempXmlDocument.GetElementsByTagName("Document_Field_Analysis_Info");
                        // Cleared before parsing, so each call of this type replaces any message
                        // that was still waiting for CheckMessage.
                        _message = string.Empty;
                        for (int ii = 0; ii < xnList.Count; ii++)
                        {
                            XmlElement xe = (XmlElement)xnList.Item(ii);

                            if (xe != null)
                            {
                                int type = Convert.ToInt32(xe.GetElementsByTagName("Type").Item(0)?.InnerText);

                                if ((int)_readerType == (int)ReaderType.Aeroport)
                                {
                                    switch ((eVisualFieldType)type)
                                    {
                                        case eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER:
                                            _message += "48:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_SURNAME:
                                            _message += "49:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_CITIZEN_FIRST_NAME:
                                            _message += "50:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_PDF417_RUFMSMIGRATIONN_CARD_INDIVIDUAL_REGNUMBER:
                                            // As in the index-based handler, the individual
                                            // registration number is tagged 51.
                                            _message += "51:" + xe.GetElementsByTagName("Field_Barcode").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_PDF417_RUFMSMIGRATIONN_PASSPORTRF_NUMBER:
                                            _message += "52:" + xe.GetElementsByTagName("Field_Barcode").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO:
                                            {
                                                if (_isCheckExpDate)
                                                {
                                                    string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                    if (DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture) < DateTime.Now.Date)
                                                    {
                                                        _message = "ExpDate";
                                                        return;
                                                    }
                                                }
                                            }
                                            break;
                                        case eVisualFieldType.RCCF_PDF417_RUFMSMIGRATION_CARD_ORGANIZATION_REGNUMBER:
                                            {
                                                string tmp = xe.GetElementsByTagName("Field_Barcode").Item(0)?.InnerText;
                                                // As in the other handler, a barcode value that is
                                                // missing or shorter than three characters throws
                                                // here, and the catch clears the message.
                                                if (tmp[2] == '0')
                                                {
                                                    tmp = tmp.Remove(2, 1);
                                                }
                                                _message += "68:" + tmp + "|";
                                            }
                                            break;
                                    }
                                }
                                else if (_readerType == ReaderType.PasportNumber)
                                {
                                    switch ((eVisualFieldType)type)
                                    {
                                        case eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER:
                                            // The message is overwritten, so if several
                                            // document-number fields appear, the last one is kept.
                                            _message = xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText;
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO:
                                            {
                                                if (_isCheckExpDate)
                                                {
                                                    string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                    if (DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture) < DateTime.Now.Date)
                                                    {
                                                        _message = "ExpDate";
                                                        return;
                                                    }
                                                }
                                            }

                                            break;
                                    }
                                }
                                else if (_readerType == ReaderType.SaManager)
                                {
                                    switch ((eVisualFieldType)type)
                                    {
                                        case eVisualFieldType.RCCF_IC_FULL_DOCUMENT_NUMBER:
                                            _message += "Document_Number:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_SURNAME:
                                            _message += "Surname:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_CITIZEN_FIRST_NAME:
                                            _message += "Given_Names:" + xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText + "|";
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_PASSPORTRF_VALID_TO:
                                            {
                                                string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                // The parse happens before the check flag is tested,
                                                // so an unreadable expiry date drops the result even
                                                // when checking is off.
                                                DateTime dt = DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture);
                                                if (_isCheckExpDate)
                                                {

                                                    if (dt < DateTime.Now.Date)
                                                    {
                                                        _message = "ExpDate";
                                                        return;
                                                    }
                                                }

                                                _message += string.Format("Date_of_Expiry:{0:dd.MM.yyyy}|", dt);
                                            }
                                            break;
                                        case eVisualFieldType.RCCF_IC_FULL_CITIZEN_BIRTHDAY:
                                            {
                                                string datet = tempXmlDocument.GetElementsByTagName("DateFormat").Item(0)?.InnerText;
                                                DateTime dt =
                                                    DateTime.ParseExact(xe.GetElementsByTagName("Field_MRZ").Item(0)?.InnerText, datet, CultureInfo.InvariantCulture);
                                                _message += string.Format("Date_of_Birth:{0:dd.MM.yyyy}|", dt);
                                            }
                                            break;
                                    }
                                }

                            }
                        }

                    }
                }
            }
            catch { ClearMessage(); }
        }

        /// <summary>
        /// Only clears the flag. The thread, the reader instance and any waiting message are left
        /// as they are.
        /// </summary>
        public void Close()
        {
            IsOpen = false;
        }

        public bool IsOpened
        {
            get { return IsOpen; }
        }

        /// <summary>
        /// Returns a freshly built array holding the current settings; the port type is not
        /// consulted.
        /// </summary>
        public QuaneRen.Globals.Parameter[] GetParameters(QuaneRen.Devices.PortType portType)
        {
            return this.Parameters;
        }

        /// <summary>
        /// Returns the same current settings as GetParameters; the port type is not used.
        /// </summary>
        public QuaneRen.Globals.Parameter[] GetDefaultParameters(QuaneRen.Devices.PortType portType)
        {
            return GetParameters(portType);
        }

        /// <summary>
        /// A linear search over PortTypes, so only USB returns true.
        /// </summary>
        public bool IsPortSupported(QuaneRen.Devices.PortType portType)
        {
            foreach (PortType pt in this.PortTypes)
            {
                if (pt == portType)
                    return true;
            }
            return false;
        }

        #endregion

        #region BarcodeScaner

        /// <summary>
        /// Событие присылаемое при чтении ридера.
        /// </summary>
        public event StringDataInputedEventHandler StringDataInputed;

        /// <summary>
        /// Raises StringDataInputed with the message when at least one handler is subscribed. The
        /// second argument is false for every message sent from here.
        /// </summary>
        protected void OnStringDataInputed(string message)
        {
            StringDataInputedEventArgs e = new StringDataInputedEventArgs(message, false);
            if (StringDataInputed != null)
                StringDataInputed(this, e);
        }
        #endregion

        #endregion IBarcodeScaner Members
       

        /// <summary>
        /// Maps each reader type to the display name used in Parameters. GetReaderType reverses the
        /// three names, so a value read out and written back keeps the same reader type.
        /// </summary>
        private string GetReaderName(ReaderType readerType)
        {
            switch (readerType)
            {
                case ReaderType.Aeroport: return "Полный";
                case ReaderType.PasportNumber: return "Номер паспорта";
                case ReaderType.SaManager: return "МТП";
                default:
                    return "Неизвестный";
            }
        }

        /// <summary>
        /// Unknown names, including null, fall back to Aeroport.
        /// </summary>
        private ReaderType GetReaderType(string name)
        {
            switch (name)
            {
                case "Полный": return ReaderType.Aeroport;
                case "Номер паспорта": return ReaderType.PasportNumber;
                case "МТП": return ReaderType.SaManager;
                default:
                    return ReaderType.Aeroport;
            }
        }
        /// <summary>
        /// Returns false for every character, so no key input is handled by this device.
        /// </summary>
        public bool OnKeyDown(char symbol)
        {
            return false;
        }

       


        /// <summary>
        /// Delivers a waiting message once and then empties it, so repeated calls act as polling
        /// and an empty message raises nothing. Subscribers run while _guard is held, so a result
        /// handler on another thread waits until they return.
        /// </summary>
        public void CheckMessage()
        {
            lock (_guard)
            {
                if (!String.IsNullOrEmpty(_message))
                {
                    OnStringDataInputed(_message);
                    _message = string.Empty;
                }
            }
        }

        /// <summary>
        /// Drops a waiting message without raising the event. Both result handlers call it when
        /// fetching or parsing fails.
        /// </summary>
        public void ClearMessage()
        {
            lock (_guard)
            {
                _message = string.Empty;
            }
        }
    }
}
