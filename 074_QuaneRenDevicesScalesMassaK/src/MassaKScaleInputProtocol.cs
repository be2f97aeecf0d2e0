using System;
using System.IO.Ports;
using System.Text;

namespace QuaneRen.Devices.Scales.MassaK {
	/// <summary>
	/// Реализует протокол в режиме ввода штрих-кодов.
	/// </summary>
	internal class MassaKScaleInputProtocol {
		public enum Command: byte {
			SetTare			= 0x01, // Установить тару в единицах массы
			SetPrice		= 0x02, // Установить значение цены на единицу товара
			GetTotal		= 0x03, // Выдает вес и стоимость товара. Выбранных командой Установить тару или Установить цену
			GetState		= 0x44, // Выдает состояние весов
			GetDisplayWeight= 0x45, // Выдает вес который находится на дисплее (без тары), только в режиме штрих-кодов
		}

		public enum StateFlag {
			SfWeighingCompleted = 0x80, // Взвешивание завершено(по этому флагли ждем взвешивания товара на весах)
		}

		protected Port Port;
		protected SerialPort ComPort;

		private bool _isOpen;
		public bool IsOpen { get { return _isOpen; } }

		public void Connect(Port port) {
			Port = port;

			if (port.Type != PortType.ComPort) {
				throw new DeviceException(CultureStrings.PortTypeCorrupt);
			}

			ComPort = new SerialPort(port.ToString());
			ComPort.BaudRate = 4800;
			ComPort.DataBits = 8;
			ComPort.Parity = Parity.Even;
			ComPort.StopBits = StopBits.One;
			ComPort.ReadTimeout = 500;
			// A port that is missing or busy ends in DeviceException, the exception the hosts catch.
			try {
				ComPort.Open();
			} catch (Exception ex) {
				throw new DeviceException(ex.Message, ex);
			}

			_isOpen = true;
		}

		public void Disconnect() {
			if (Port.Type == PortType.ComPort) {
				ComPort.Close();
			}

			_isOpen = false;
		}

		public void SendCommand(Command cmd) {
			if (!IsOpen) {
				throw new DeviceException(CultureStrings.DeviceNotOpen);
			}

			// The command is sent as a three-byte packet: two zero address bytes, then the command
			// code.
			byte[] data = new byte[3]; // команда имеет длину 3  байта (шаг 2 - т. е. пакет из 3 байт и передается двум приборам с адресами 1 и 2):
			data[0] = 0; // нулевой байт (адрес первого прибора)
			data[1] = 0; // первый байт (адрес второго прибора)
			data[2] = (byte)cmd; // второй байт (код команды

			ComPort.Write(data, 0, data.Length);
		}

		public void SendCommand1B(Command cmd) { //способ передачи команды для весов МК-6.3ВА
			if (!IsOpen) {
				throw new DeviceException(CultureStrings.DeviceNotOpen);
			}

			ComPort.Write(new byte[] { (byte)cmd }, 0, 1);
		}
		/// <summary>
		/// Для весов АДА-300 возвращает 6  тэтрад которые являются ASCII кодом(в порядке справа на лево) установленного веса.
		/// </summary>
		/// <returns>
		/// Возвращать 6тэтр 48бит.
		/// </returns>
		public uint GetData() {
			if (!IsOpen) {
				throw new DeviceException(CultureStrings.DeviceNotOpen);
			}

			byte[] buf = new byte[1];
			string sb = "",
				sb1 = "";
			ulong lng = 6;
			for (; lng != 0; lng--) {
				if (ComPort.BytesToRead > 0) {
					if (ComPort.Read(buf, 0, 1) != 1) {
						break;
					}
				} else {
					break;
				}
				// Each byte is a digit value, and adding '0' turns it into its ASCII digit, for
				// example 7 becomes '7'.
				sb += Encoding.ASCII.GetString(new[] { (byte)(buf[0] + '0') });
			}
			if (lng != 0) {
				throw new DeviceException(CultureStrings.AnswerNotRecived);
			}

			// The digits arrive least significant first, so they are reversed: received
			// 5,2,1,0,0,0 gives "000125", which is 125.
			for (int i = sb.Length - 1; i >= 0; i--) {
				sb1 += sb[i].ToString();
			}

			return uint.Parse(sb1);
		}

		/// <summary>
		/// Reads a two-byte little-endian weight, for example 0x34, 0x12 gives 0x1234; it throws if
		/// either byte is not yet buffered.
		/// </summary>
		public uint GetData2B() {//способ получения массы для весов МК-6.3ВА
			byte[] buf = new byte[1];

			if (ComPort.BytesToRead <= 0 || ComPort.Read(buf, 0, 1) < 1) {
				throw new DeviceException(CultureStrings.AnswerNotRecived);
			}

			uint wgt = buf[0];

			if (ComPort.BytesToRead <= 0 || ComPort.Read(buf, 0, 1) < 1) {
				throw new DeviceException(CultureStrings.AnswerNotRecived);
			}

			wgt |= (uint)buf[0] << 8;

			return wgt;
		}
	}
}
