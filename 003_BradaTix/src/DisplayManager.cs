/*
 * Writes text and QR data to a customer display over one serial port, with all port access
 * serialised through a single lock. The constructor picks the code page and builds the port.
 * Connect opens the port and, for the IBM type, sends a setup sequence, so DisplayType must be set
 * before Connect. ShowMessage and ShowQr clear the screen (ShowMessage skips this on DP500 types),
 * encode the text, optionally remap bytes through the posiflex table and write the raw bytes.
 * Disconnect closes the port, and IsOpen reports its state for callers that check before writing.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace BradaTix
{
    public class DisplayManager
    {
        /// <summary>
        /// Copies of the constructor settings, used only to build the SerialPort in Init.
        /// </summary>
        private string PortName { get; set; }
        private int BaudRate { get; set; }
        private Parity Parity { get; set; }
        private short DataBits { get; set; }
        private StopBits StopBits { get; set;}
        /// <summary>
        /// Compared as an exact string. "IBM" changes Connect and Clear, "DP500" and "DP500 PAVO"
        /// skip the clear before text, and only "DP500 PAVO" enables ShowQr.
        /// </summary>
        public string DisplayType { get; set; }
        /// <summary>
        /// Guards the port in every method that writes to it or checks it, so calls from several
        /// threads do not interleave bytes.
        /// </summary>
        private readonly object _sync = new object();
        private SerialPort _port;
        /// <summary>
        /// Code page that turns strings into bytes; for posiflex_ru it is cp866, followed by
        /// PosiflexConvert.
        /// </summary>
        private Encoding _pageDest;
        public bool _isEncodingPosiflex = false;
        /// <summary>
        /// After cp866 encoding, bytes that appear as keys are replaced by their values. The keys
        /// are 0x5C and 0x7B through 0xFF, so every other byte passes through unchanged, including
        /// digits, capital Latin letters and lowercase Latin letters.
        /// </summary>
        private Dictionary<Byte, Byte> _posiflexCodePage = new Dictionary<Byte, Byte>() {/* Символ -> Код*/
            {0x5C, 0x2F},//47
            {0x7B, 0x28},//40
            {0x7C, 0xD1},//209
            {0x7D, 0x29},//41
            {0x7E, 0xE9},//233
            {0x7F, 0x7F},//127
            {0x80, 0x41},//65
            {0x81, 0xA0},//160
            {0x82, 0x42},//66
            {0x83, 0xA1},//161
            {0x84, 0xE0},//224
            {0x85, 0x45},//69
            {0x86, 0xA3},//163
            {0x87, 0xA4},//164
            {0x88, 0xA5},//165
            {0x89, 0xA6},//166
            {0x8A, 0x4B},//75
            {0x8B, 0xA7},//167
            {0x8C, 0x4D},//77
            {0x8D, 0x48},//72
            {0x8E, 0x4F},//79
            {0x8F, 0xA8},//168
            {0x90, 0x50},//80
            {0x91, 0x43},//67
            {0x92, 0x54},//84
            {0x93, 0xA9},//169
            {0x94, 0xAA},//170
            {0x95, 0x58},//88
            {0x96, 0xE1},//225
            {0x97, 0xAB},//171
            {0x98, 0xAC},//172
            {0x99, 0xE2},//226
            {0x9A, 0xAD},//173
            {0x9B, 0xAE},//174
            {0x9C, 0x62},//98
            {0x9D, 0xAF},//175
            {0x9E, 0xB0},//176
            {0x9F, 0xB1},//177
            {0xA0, 0x61},//97
            {0xA1, 0xB2},//178
            {0xA2, 0xB3},//179
            {0xA3, 0xB4},//180
            {0xA4, 0xE3},//227
            {0xA5, 0x65},//101
            {0xA6, 0xB6},//182
            {0xA7, 0xB7},//183
            {0xA8, 0xB8},//184
            {0xA9, 0xB9},//185
            {0xAA, 0xBA},//186
            {0xAB, 0xBB},//187
            {0xAC, 0xBC},//188
            {0xAD, 0xBD},//189
            {0xAE, 0x6F},//111
            {0xAF, 0xBE},//190
            {0xB0, 0xFF},//255
            {0xB1, 0xFF},//255
            {0xB2, 0xFF},//255
            {0xB3, 0xD1},//209
            {0xB4, 0x00},//0
            {0xB5, 0x00},//0
            {0xB6, 0x00},//0
            {0xB7, 0x00},//0
            {0xB8, 0x00},//0
            {0xB9, 0x00},//0
            {0xBA, 0x00},//0
            {0xBB, 0x00},//0
            {0xBC, 0x00},//0
            {0xBD, 0x00},//0
            {0xBE, 0x00},//0
            {0xBF, 0x00},//0
            {0xC0, 0x00},//0
            {0xC1, 0x00},//0
            {0xC2, 0x00},//0
            {0xC3, 0x00},//0
            {0xC4, 0x00},//0
            {0xC5, 0x00},//0
            {0xC6, 0x00},//0
            {0xC7, 0x00},//0
            {0xC8, 0x00},//0
            {0xC9, 0x00},//0
            {0xCA, 0x00},//0
            {0xCB, 0x00},//0
            {0xCC, 0x00},//0
            {0xCD, 0x00},//0
            {0xCE, 0x00},//0
            {0xCF, 0x00},//0
            {0xD0, 0x00},//0
            {0xD1, 0x00},//0
            {0xD2, 0x00},//0
            {0xD3, 0x00},//0
            {0xD4, 0x00},//0
            {0xD5, 0x00},//0
            {0xD6, 0x00},//0
            {0xD7, 0x00},//0
            {0xD8, 0x00},//0
            {0xD9, 0x00},//0
            {0xDA, 0x00},//0
            {0xDB, 0xFF},//255
            {0xDC, 0x00},//0
            {0xDD, 0x00},//0
            {0xDE, 0x00},//0
            {0xDF, 0x00},//0
            {0xE0, 0x70},//112
            {0xE1, 0x63},//99
            {0xE2, 0xBF},//191
            {0xE3, 0x79},//121
            {0xE4, 0xE4},//228
            {0xE5, 0x78},//120
            {0xE6, 0xE5},//229
            {0xE7, 0xC0},//192
            {0xE8, 0xC1},//193
            {0xE9, 0xE6},//230
            {0xEA, 0xC2},//194
            {0xEB, 0xC3},//195
            {0xEC, 0xC4},//196
            {0xED, 0xC5},//197
            {0xEE, 0xC6},//198
            {0xEF, 0xC7},//199
            {0xF0, 0xA2},//162
            {0xF1, 0xB5},//181
            {0xF2, 0x7F},//127
            {0xF3, 0x7F},//127
            {0xF4, 0x49},//73
            {0xF5, 0x69},//105
            {0xF6, 0x79},//121
            {0xF7, 0x00},//0
            {0xF8, 0xD7},//215
            {0xF9, 0xDF},//223
            {0xFA, 0xDF},//223
            {0xFB, 0x75},//117
            {0xFC, 0x4E},//78
            {0xFD, 0xDF},//223
            {0xFE, 0xDF},//223
            {0xFF, 0x00},//0
        };
        /// <summary>
        /// Any name other than posiflex_ru goes to Encoding.GetEncoding, which throws for names it
        /// does not know. The port is built here but not opened.
        /// </summary>
        public DisplayManager(string portName, int baudRate, Parity parity, short dataBits, StopBits stopBits, string encoding)
        {
            lock (_sync)
            {
                if (encoding == "posiflex_ru")
                {
                    _isEncodingPosiflex = true;
                    this._pageDest = System.Text.Encoding.GetEncoding("cp866");
                }
                else
                    this._pageDest = System.Text.Encoding.GetEncoding(encoding);
                Init(portName, baudRate, parity, dataBits, stopBits);
            }
        }
        /// <summary>
        /// Stores the settings and creates a new, unopened SerialPort from them; Connect must
        /// follow before any write.
        /// </summary>
        public void Init(string portName, int baudRate, Parity parity, short dataBits, StopBits stopBits)
        {
            lock (_sync)
            {
                this.PortName = portName;
                this.BaudRate = baudRate;
                this.Parity = parity;
                this.DataBits = dataBits;
                this.StopBits = stopBits;
                _port = new SerialPort(this.PortName, this.BaudRate, this.Parity, this.DataBits, this.StopBits);
            }
        }
        /// <summary>
        /// Установка необходимых параметров для дисплея Virtual DSP на драйвере "RUS = Р» IBM"
        /// </summary>
        private void SetIbmParam()
        {
            byte[] data = { 0x00, 0x01, 0x02, 0x0A, 0x11, 0x14 };
            //данные: 00: инициализация:восстановить все заводские параметры, такие как порт, пользовательский набор символов, перемещение курсора, текст, яркость
            //данные:01: установить заданную скорость передачи данных RS232 на 9600 бит/сек
            //данные:02: курсор отключен
            //данные:0A: Всегда отображать текст первой строки в первой строке в течение 62ms  
            //данные:11: устанавливать отображаемый алфавит на русский 
            //данные:14: Очистить экран
            _port.Write(data, 0, data.Length);
        }
        public void Connect()
        {
            lock (_sync)
            {
                // With no port nothing happens; a port that is already open is an error, not a
                // no-op.
                if (_port != null)
                {
                    if (!_port.IsOpen)
                    {
                        try
                        {
                            _port.Open();
                            // The IBM setup is written inside the try, so a failed write also
                            // surfaces as ConnectException, with the port already open.
                            if(this.DisplayType == "IBM")
                            {
                                SetIbmParam();
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new ConnectException(ex.Message, ex);
                        }
                    }
                    else
                        throw new ConnectException("Порт уже открыт");
                }
            }
        }
        public void Disconnect()
        {
            lock (_sync)
            {
                if (_port != null)
                {
                    // Closing a port that is already closed is a no-op.
                    if (_port.IsOpen)
                    {
                        try
                        {
                            _port.Close();
                        }
                        catch (Exception ex)
                        {
                            throw new ConnectException(ex.Message, ex);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The rows are joined without separators and sent in one write. CustomerDisplay pads each
        /// row to 20 characters and a null row adds nothing, so in a single-byte code page such as
        /// cp866 a two-row screen is 40 bytes and a four-row screen is 80.
        /// </summary>
        public void ShowMessage(string line1, string line2, string line3, string line4)
        {

            //Пробовал писать всегда с позиции 0,0. Из-за того, что первый символ умирает. Поэтому сбрасываем
            if (this.DisplayType != "DP500" && this.DisplayType != "DP500 PAVO")
                Clear();

            lock (_sync)
            {
                // Encoded after the clear. With posiflex_ru the bytes are remapped in place before
                // writing.
                byte[] message = _pageDest.GetBytes(line1 + line2 + line3 + line4);
                if (_isEncodingPosiflex)
                    PosiflexConvert(message);
                _port.Write(message, 0, message.Length);
            }
        }
        /// <summary>
        /// Does nothing unless the type is DP500 PAVO, and then always clears the screen first.
        /// </summary>
        public void ShowQr(String qr)
        {
            if (this.DisplayType == "DP500 PAVO")
            {
                Clear();

                lock (_sync)
                {
                    byte[] encodedQrMessage = _pageDest.GetBytes(qr);
                    if (_isEncodingPosiflex)
                        PosiflexConvert(encodedQrMessage);

                    
                    // The frame is the five fixed bytes, then the encoded payload, then one 0x00
                    // byte. Example: the payload "ABC" gives 5 + 3 + 1 = 9 bytes.
                    List<Byte> message = new List<byte> {0x02, 0x07, 0x1d, 0x02, 0x01 };
                    message.AddRange(encodedQrMessage);
                    message.Add(0x00);
                    _port.Write(message.ToArray(), 0, message.Count);
                }
            }
        }
        /// <summary>
        /// Sends four bytes in three writes on most types, and two bytes in two writes on IBM.
        /// </summary>
        public void Clear()
        {
            lock (_sync)
            {
                if(this.DisplayType != "IBM")
                {
                    byte[] dataString = { 0x1b, 0x40 }; //отменяет все режимы отображения и очищает буфер
                    _port.Write(dataString, 0, 2);
                }
                _port.Write(new byte[] { 0x0c }, 0, 1);     //FF - clr//для абс и дп500, для ibm не отрабатывает как надо. Отменяет перевод строки.
                _port.Write(new byte[] { 0x0b }, 0, 1);     //отменяет бегущую строку
            }
        }
        /// <summary>
        /// Определяет, открыт ли COM-порт.
        /// </summary>
        /// <returns></returns>
        public bool IsOpen()
        {
            // A null port counts as closed.
            lock (_sync)
            {
                if (_port != null)
                    return _port.IsOpen;
            }
            return false;
        }

        /// <summary>
        /// Changes the array in place. Bytes with no entry in the table are left as they are, and
        /// an empty array is left untouched.
        /// </summary>
        private void PosiflexConvert(byte[] message)
        {
            for (int i = 0; i < message.Length; i++)
            {
                if (this._posiflexCodePage.ContainsKey(message[i]))
                    message[i] = this._posiflexCodePage[message[i]];
            }
        }
    }
}
