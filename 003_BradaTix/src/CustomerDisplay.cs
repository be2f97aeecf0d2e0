/*
 * Drives a 20-column customer display over a serial port. It keeps one padded string per screen
 * row and hands all rows to DisplayManager after every change. Settings come in through the
 * Parameters setter (code page, display type, two or four rows) and take effect on the next Open,
 * which builds a new DisplayManager at 9600 baud, 8 data bits, no parity and one stop bit. For
 * DP500 an image is shown through a native library, which needs the serial connection closed; text
 * calls then fail until Clear reopens it. For DP500 PAVO a QR payload goes over the serial
 * connection instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace BradaTix
{
    public class CustomerDisplay : IIndicator
    {
        /// <summary>
        /// Created anew by each Open and null until the first Open, which IsOpened treats as not
        /// open.
        /// </summary>
        private DisplayManager _diasplayManager;
        /// <summary>
        /// Screen buffer with one string per display row. PrepareString keeps each one at exactly
        /// RowLength characters, and all of them are sent together on every update.
        /// </summary>
        private string _row1;
        private string _row2;
        /// <summary>
        /// Rows 3 and 4 stay null unless the row count is set to 4; a null row adds nothing when
        /// DisplayManager joins the rows into one string.
        /// </summary>
        private string _row3;
        private string _row4;
        /// <summary>
        /// Remembered by Open so that the DP500 image path and Clear can reconnect to the same port
        /// after the native library has used it.
        /// </summary>
        private Port _lastPort;
        /// <summary>
        /// True while the native library holds the port for an image; Clear uses it to decide
        /// whether CloseLCD and a reconnect are needed.
        /// </summary>
        private bool _isShowImage = false;
        /// <summary>
        /// Parameters reports these defaults until its setter replaces them, and Open passes the
        /// current values to DisplayManager.
        /// </summary>
        private string _encoding = "cp866";
        private string _type = "ABS";
        private int _rowCount = 2;
        /// <summary>
        /// Native calls used only on the DP500 image path. Callers treat a returned status of 0 as
        /// success and any other value as an error.
        /// </summary>
        [DllImport("TLCDQRCODE.dll", CharSet = CharSet.Ansi)]
        public static extern byte OpenLCD(string comPort, int baudrate);
        [DllImport("TLCDQRCODE.dll", CharSet = CharSet.Ansi)]
        public static extern byte CloseLCD();
        [DllImport("TLCDQRCODE.dll", CharSet = CharSet.Ansi)]
        public static extern byte ShowQrCode(string fileName, sbyte aligmentX, sbyte aligmentY);
        /// <summary>
        /// Keys of the Parameter entries; both the Parameters getter and the setter switch on these
        /// values.
        /// </summary>
        protected enum SettingsParameter
        {
            Encoding = 1,
            Type = 2,
            RowCount = 3
        }
        /// <summary>
        /// Only rows 1 and 2 are blanked because the default row count is 2; the Parameters setter
        /// blanks rows 3 and 4 when four rows are chosen.
        /// </summary>
        public CustomerDisplay()
        {
            _row1 = new String(' ', RowLength);
            _row2 = new String(' ', RowLength);
        }
        public void Open(Port port)
        {
            Log.Write("Открытие соединения", Log.MessageType.Trace, this);
            try
            {
                // Stored before connecting, so a later reconnect uses this port even if this
                // attempt fails.
                _lastPort = port;
                // A new manager is built on every call, so encoding and type changes made through
                // Parameters reach the device only on the next Open. Any failure, including
                // ConnectException for a port that is already open, comes out as DeviceException.
                _diasplayManager = new DisplayManager(port.ToString(), 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One, _encoding)
                {
                    DisplayType = this._type,
                };
                _diasplayManager.Connect();
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }
        public void Close()
        {
            // Closing a display that is not open is an error, not a no-op. Disconnect errors are
            // logged and rethrown as a plain Exception.
            if (!IsOpened)
                throw new Exception("Порт не открыт");
            Log.Write("Закрытие соединения", Log.MessageType.Trace, this);
            try
            {
                _diasplayManager.Disconnect();
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// The port type is ignored and the current settings are returned, so GetDefaultParameters
        /// reports current values, not fixed defaults.
        /// </summary>
        public Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }
        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }
        /// <summary>
        /// PortTypes lists only Serial, so this returns true for Serial alone.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType supportedPortType in PortTypes)
                if (supportedPortType == portType)
                    return true;
            return false;
        }
        #region IDevice Members
        public string DeviceName
        {
            get { return "Стандартный дисплей"; }
        }
        public string DeviceFriendlyName
        {
            get { return "Стандартный дисплей"; }
        }
        public Port DefaultPort
        {
            get { return new Port(PortType.Serial, 1); }
        }
        public PortType[] PortTypes
        {
            get
            {
                List<PortType> portTypes = new List<PortType>();
                portTypes.Add(PortType.Serial);
                return portTypes.ToArray();
            }
        }
        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> res = new List<Parameter>();
                res.Add(new Parameter((int)SettingsParameter.Encoding, this._encoding, new string[] { "cp866", "windows-1251", "posiflex_ru" }, "Кодовая страница"));
                res.Add(new Parameter((int)SettingsParameter.Type, this._type, new string[] { "ABS", "IBM", "DP500", "DP500 PAVO" }, "Тип дисплея"));
                // The row count offers only 2 or 4; ShowMessage and Clear treat any value but 4 as
                // a two-row display.
                res.Add(new Parameter((int)SettingsParameter.RowCount, this.RowCount1, new int[] { 2, 4 }, "Количество строк"));
                return res.ToArray();
            }
            // Entries with unknown keys are ignored, and a later entry with the same key
            // overwrites an earlier one.
            set
            {
                foreach (var item in value)
                {
                    switch (item.Key)
                    {
                        case (int)SettingsParameter.Encoding:
                            this._encoding = item.StringValue;
                            break;
                        case (int)SettingsParameter.Type:
                            this._type = item.StringValue;
                            break;
                        case (int)SettingsParameter.RowCount:
                            this.RowCount1 = item.IntValue;
                            // Rows 3 and 4 are created blank here so they are full-width strings
                            // before the next screen update.
                            if (this.RowCount1 == 4)
                            {
                                this._row3 = new String(' ', RowLength);
                                this._row4 = new String(' ', RowLength);
                            }
                            break;
                    }
                }
                // Recomputed after every assignment, so IsAddDisplay is true exactly when the type
                // is DP500 or DP500 PAVO.
                this.IsAddDisplay = this._type == "DP500" || this._type == "DP500 PAVO";
            }
        }
        public bool IsOpened
        {
            get
            {
                try
                {
                    // A null manager counts as closed. Errors from the check are logged and
                    // rethrown as FiscalPrinterException.
                    return _diasplayManager != null && _diasplayManager.IsOpen();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                    throw new FiscalPrinterException(ex.Message, ex);
                }
            }
        }
        #endregion
        #region IOutputDevice Members
        public void SetDefaultMessage(string message)
        {
        }
        public void SetDefaultMessage(string message, int row)
        {
        }
        public void SetDefaultMessage(string[] messages)
        {
        }
        /// <summary>
        /// Writes to caller row 0. On a four-row display, a message longer than 20 characters also
        /// fills the second display row.
        /// </summary>
        public void ShowMessage(string message)
        {
            if (!IsOpened)
                throw new Exception("Порт не открыт");
            ShowMessage(message, 0);
        }
        public void ShowMessage(string message, int row)
        {
            if (!IsOpened)
                throw new Exception("Порт не открыт");

            // Four-row layout: caller row 0 fills display rows 1 and 2, caller row 1 fills rows 3
            // and 4, and any other row number returns without sending.
            if (this.RowCount1 == 4)
            {
                bool isSkipSecondRow = true;
                // Example: a 25-character message puts characters 0 to 19 on row 1 and characters
                // 20 to 24, padded with 15 spaces, on row 2. Anything past 40 characters is cut
                // off, and a message of 20 characters or fewer leaves row 2 blank.
                if (row == 0)
                {
                    this._row1 = PrepareString(message);
                    if (message != null && message.Length > RowLength)
                    {
                        this._row2 = PrepareString(message.Substring(RowLength));
                        isSkipSecondRow = false;
                    }
                    else
                        this._row2 = new String(' ', RowLength);
                }
                else if (row == 1)
                {
                    if (isSkipSecondRow)
                    {
                        this._row3 = new String(' ', RowLength);
                        this._row4 = PrepareString(message);
                    }
                    else
                    {
                        this._row3 = PrepareString(message);
                        this._row4 = new String(' ', RowLength);
                    }
                }
                else
                    return;
            }
            else
            {
                // Two-row layout maps caller rows 0 and 1 straight to display rows 1 and 2; other
                // row numbers are ignored without sending.
                if (row == 0)
                    this._row1 = PrepareString(message);
                else if (row == 1)
                    this._row2 = PrepareString(message);
                else
                    return;
            }
            // The whole screen is resent on each call, so updating one row also rewrites the
            // others from the buffer.
            _diasplayManager.ShowMessage(this._row1, this._row2, this._row3, this._row4);
        }
        /// <summary>
        /// A null array throws and an empty array sends nothing. On a two-row display, entries past
        /// the second are dropped.
        /// </summary>
        public void ShowMessage(string[] messages)
        {
            if (messages.Length > 0)
                this.ShowMessage(messages[0], 0);
            if (messages.Length > 1)
                this.ShowMessage(messages[1], 1);
            // ShowMessage(message, row) takes caller rows 0 and 1 only, so on a four-row display
            // the messages are put one to a display row here and the screen is sent once more.
            if (messages.Length > 2 && this.RowCount1 > 2)
            {
                this._row2 = PrepareString(messages[1]);
                this._row3 = PrepareString(messages[2]);
                // Row 4 is blanked when only three messages are given.
                this._row4 = PrepareString(messages.Length > 3 ? messages[3] : null);
                _diasplayManager.ShowMessage(this._row1, this._row2, this._row3, this._row4);
            }
        }
        /// <summary>
        /// Does nothing unless the type is DP500 and an image is given. On success the serial
        /// connection stays closed and the native library keeps the screen until Clear runs. On
        /// failure the serial connection is reopened and the error surfaces as DeviceException.
        /// </summary>
        public void ShowAddDisplayMessage(Image image, string message)
        {
            if (_type == "DP500")
            {
                String logo = @"DP500\Image.jpg";
                if (image != null)
                {
                    try
                    {
                        // Clear runs while the serial connection is still open; Close then
                        // releases the port so the native library can open it.
                        this.Clear();
                        this.Close();
                        try
                        {
                            // The old image file is removed so that Save writes a new one. The
                            // folder is created relative to the current working directory when it
                            // is missing.
                            if (File.Exists(logo))
                                File.Delete(logo);
                            else if (!Directory.Exists("DP500"))
                                Directory.CreateDirectory("DP500");
                            image.Save(logo, ImageFormat.Jpeg);

                            // The native library opens the same port at 9600 baud. A non-zero
                            // status is turned into an exception, which sends control to the
                            // reconnect below.
                            var resOpenLCD = OpenLCD(_lastPort.ToString(), 9600);
                            if (resOpenLCD != 0)
                                throw new Exception(String.Format("Ошибка открытия DP500 OpenLCD [{0}]", resOpenLCD));

                            resOpenLCD = ShowQrCode(logo, 2, 2);
                            if (resOpenLCD != 0)
                                throw new Exception(String.Format("Ошибка отображения изображения DP500 ShowQrCode [{0}]", resOpenLCD));

                            this._isShowImage = true;
                        }
                        catch (Exception)
                        {
                            // Reopens the serial connection so the text display works again before
                            // the error leaves.
                            this._isShowImage = false;
                            this.Open(_lastPort);
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new DeviceException(ex.Message, ex);
                    }
                }
            }
        }
        /// <summary>
        /// Sends the QR payload only for DP500 PAVO; other types return without doing anything.
        /// </summary>
        public void ShowAddDisplayQr(String qr, string message)
        {
            if (_type == "DP500 PAVO")
            {
                if (!IsOpened)
                    throw new Exception("Порт не открыт");

                this._diasplayManager.ShowQr(qr);
            }
        }
        /// <summary>
        /// Returns the display to text mode if an image is showing, then clears the screen and
        /// blanks the buffer.
        /// </summary>
        public void Clear()
        {
            try
            {
                if (_isShowImage)
                {
                    try
                    {
                        // The finally block resets the flag and reopens the serial connection even
                        // when CloseLCD fails, so the text display is usable after either outcome.
                        // Failures from either step come out as DeviceException.
                        var closeResult = CloseLCD();
                        if (closeResult != 0)
                            throw new Exception(String.Format("Ошибка закрытия DP500 CloseLCD [{0}]", closeResult));
                    }
                    finally
                    {
                        _isShowImage = false;
                        this.Open(_lastPort);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DeviceException(ex.Message, ex);
            }

            // Checked after the reconnect, so a display that was in image mode counts as open
            // again here.
            if (!IsOpened)
                throw new Exception("Порт не открыт");
            _diasplayManager.Clear();
            _row1 = new String(' ', RowLength);
            _row2 = new String(' ', RowLength);
            // On a two-row display rows 3 and 4 are left as they are, which is null.
            if (this.RowCount1 == 4)
            {
                _row3 = new String(' ', RowLength);
                _row4 = new String(' ', RowLength);
            }
        }
        #endregion
        #region IIndicator Members
        public int RowCount
        {
            get { return this.RowCount1; }
        }
        /// <summary>
        /// Fixed at 20 characters; PrepareString and the row layouts in ShowMessage depend on it.
        /// </summary>
        public int RowLength
        {
            get
            {
                return 20;
            }
        }
        public bool IsAddDisplay { get; private set; }
        /// <summary>
        /// Backing store for RowCount. Parameters offers only 2 and 4, and only the value 4
        /// switches ShowMessage and Clear to the four-row layout.
        /// </summary>
        public int RowCount1 { get => _rowCount; set => _rowCount = value; }
        #endregion
        #region Private Members
        /// <summary>
        /// Normalises text to exactly RowLength characters. Null becomes 20 spaces, longer text is
        /// cut at 20, and shorter text is padded on the right. Example: "Total", which has 5
        /// characters, gets 15 spaces added.
        /// </summary>
        private string PrepareString(string message)
        {
            if (message == null)
                message = new String(' ', RowLength);
            if (message.Length > RowLength)
                message = message.Substring(0, RowLength);
            if (message.Length < RowLength)
                message = message + new String(' ', RowLength - message.Length);
            return message;
        }
        public void ShowAddDisplayReceipt(ReceiptInfo receiptInfo)
        {
        }
        public void CloseAddDisplayMessage()
        {
        }
    }
    #endregion
}
