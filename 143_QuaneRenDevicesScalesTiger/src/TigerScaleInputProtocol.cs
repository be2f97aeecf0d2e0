/*
 * Implements a command/reply serial protocol for a Tiger scale at 4800 baud, 8 data bits, even
 * parity and one stop bit. Connect opens the port and sets the flag that every send and GetData
 * check first. Disconnect closes the port and clears that flag. Each send discards unread input
 * and then writes one of three forms: a three-byte command, a nine-byte command carrying a
 * six-digit parameter, or a lone command byte. GetData then reads at least six characters and
 * parses the first six, in reverse order, as a number.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO.Ports;
using System.Threading;

namespace QuaneRen.Devices.Scales.Tiger
{
    /// <summary>
    /// Приведение версии библиотеки от 25.11.2006 к виду, удобному для GPOS 5.x
    /// </summary>
    internal class TigerScaleInputProtocol
    {
        /// <summary>
        /// Changed only by Connect and Disconnect. While it is false, every send and GetData throws
        /// DeviceException.
        /// </summary>
        private bool _isOpen;

        #region PublicProperties

        public bool IsOpen
        {
            get { return _isOpen; }
        }

        #endregion // PublicProperties

        protected Port Port;
        protected SerialPort ComPort;

        /// <summary>
        /// Команды для весов.
        /// </summary>
        public enum Command : byte
        {
            SetTare = 1,
            SetPrice = 2,
            GetTotal = 3
        };

        public TigerScaleInputProtocol()
        {
            // Connect replaces this unconfigured port with one bound to the chosen COM port.
            ComPort = new SerialPort();
        }

        public void Connect(Port port)
        {
            if (port.Type != PortType.ComPort)
                throw new DeviceException(TigerStrings.GetString(TigerStringIds.PortTypeIncorrect));

            this.Port = port;

            ComPort = new SerialPort(port.ToString());
            ComPort.BaudRate = 4800;
            ComPort.DataBits = 8;
            ComPort.Parity = Parity.Even;
            ComPort.StopBits = StopBits.One;
            ComPort.ReadTimeout = 500;
            // If Open throws, _isOpen stays false even though Port already holds the new port.
            ComPort.Open();

            _isOpen = true;
        }

        public void Disconnect()
        {
            ComPort.Close();

            _isOpen = false;
        }

        public void SendCommand(Command cmd)
        {
            if (!IsOpen)
                throw new DeviceException(TigerStrings.GetString(TigerStringIds.PortNotOpen));

            // Two zero bytes are followed by the command code, so GetTotal is sent as {0, 0, 3}.
            byte[] fullCommand = new byte[3] { 0, 0, (byte)cmd };

            ClearBufer();
            ComPort.Write(fullCommand, 0, fullCommand.Length);
        }

        /// <summary>
        /// Устанавливает тару и цену
        /// </summary>
        /// <param name="cmd">Команда</param>
        /// <param name="param">Параметр команды</param>
        private void SendCommand(Command cmd, uint param)
        {
            if (!IsOpen)
                throw new DeviceException(TigerStrings.GetString(TigerStringIds.PortNotOpen));

            byte[] fullCommand = new byte[9] { 0, 0, (byte)cmd, 0, 0, 0, 0, 0, 0 };

            // Values over six digits keep only their first six, so 1234567 is sent as "123456".
            // Shorter values are left-padded with zeros.
            string paramCommand = param.ToString(CultureInfo.InvariantCulture);
            if (paramCommand.Length > 6)
                paramCommand = paramCommand.Substring(0, 6);
            paramCommand = new String('0', 6 - paramCommand.Length) + paramCommand;

            for (int i = 0; i < paramCommand.Length; i++)
            {
                // Digits are placed from the last byte backwards, least significant first. For
                // 1250 the string "001250" fills bytes 3 to 8 as "052100".
                fullCommand[fullCommand.Length - 1 - i] = Encoding.ASCII.GetBytes(new char[] { paramCommand[i] })[0];
            }

            ClearBufer();
            ComPort.Write(fullCommand, 0, fullCommand.Length);
        }

        public void SendCommand1B(Command cmd)
        {
            if (!IsOpen)
                throw new DeviceException(TigerStrings.GetString(TigerStringIds.PortNotOpen));

            ClearBufer();
            ComPort.Write(new byte[1] { (byte)cmd }, 0, 1);
        }

        public uint GetData()
        {
            if (!IsOpen)
                throw new DeviceException(TigerStrings.GetString(TigerStringIds.PortNotOpen));

            string strReplyValues = "";
            string strValues = "";

            int iDeep = 0;

            while (true)
            {
                if (ComPort.BytesToRead > 0)
                {
                    strReplyValues += Encoding.ASCII.GetString(new byte[] { (byte)ComPort.ReadByte() });
                }
                else
                {
                    // Stops once the input is empty and six characters have arrived. Otherwise it
                    // gives up after 101 empty 10 ms waits, a counter that is never reset.
                    if (strReplyValues.Length >= 6)
                        break;

                    iDeep++;
                    Thread.Sleep(10);
                    if (iDeep > 100)
                        break;
                }
            }

            // Fewer than six characters throw DeviceException, and anything beyond six is dropped.
            if (strReplyValues.Length < 6)
                throw new DeviceException(TigerStrings.GetString(TigerStringIds.GetWeightError));
            else
                strReplyValues = strReplyValues.Substring(0, 6);

            // Переворачиваем строку
            for (int i = strReplyValues.Length - 1; i >= 0; i--)
                strValues += strReplyValues[i].ToString();


            // Reversing undoes the least-significant-first order: "052100" becomes "001250", which
            // parses as 1250. Text that is not a number returns 0, the same as a zero reading.
            uint iRetVal;
            if (!uint.TryParse(strValues, out iRetVal))
            {
                return 0;
            }
            return iRetVal;
        }

        private void ClearBufer()
        {
            // Reads and discards everything pending, so GetData sees only the reply to the command
            // written next.
            int iWordCount = ComPort.BytesToRead;

            if (iWordCount > 0)
            {
                byte[] receiveBytes = new byte[iWordCount];
                ComPort.Read(receiveBytes, 0, iWordCount);
            }
        }
    }
}
