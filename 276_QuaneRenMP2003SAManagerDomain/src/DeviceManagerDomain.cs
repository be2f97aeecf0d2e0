/*
 * Picks barcode scans out of the key stream that the window passes to OnKeyDown one character at a
 * time. Once every prefix character has arrived in order, the following characters are collected
 * until CR or LF, and the collected text is raised through BarcodeScanerDataWereReceived.
 * StartScaningDevices and StopScaningDevices switch this on and off and reset the matcher, and one
 * lock guards all of this state.
 */
using System;
using System.Text;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public interface IDeviceManagerDomain
	{
		string BarcCodeScanerPrefix { get; set; }
		event InfoEventHandler BarcodeScanerDataWereReceived;
		event InfoEventHandler CardReaderDataWereReceived;
		event InfoEventHandler TMKeyReaderDataWereReceived;
		event InfoEventHandler ProximityCardReaderDataWereReceived;
		event InfoEventHandler ErrorOccured;
		void StartScaningDevices();
		void StopScaningDevices();
		void OnKeyDown(char symbol);
	}

	/// <summary>
	/// Устройства ввода главного окна. Сканер штрихкодов подключён как клавиатура: его данные
	/// начинаются с префикса (настройка BarCodeReaderPrefix) и кончаются Enter; остальное —
	/// обычный ввод с клавиатуры. Без префикса сканер не отличить от клавиатуры, и данные не
	/// разбираются.
	/// </summary>
	internal class DeviceManagerDomain : IDeviceManagerDomain
	{
		private readonly object sync = new object();
		private readonly StringBuilder received = new StringBuilder();
		/// <summary>
		/// While this is empty, OnKeyDown ignores every key.
		/// </summary>
		private string prefix = "";
		private bool scanning;
		private int prefixMatched;
		private bool inCode;

		public event InfoEventHandler BarcodeScanerDataWereReceived;
		public event InfoEventHandler CardReaderDataWereReceived;
		public event InfoEventHandler TMKeyReaderDataWereReceived;
		public event InfoEventHandler ProximityCardReaderDataWereReceived;
		public event InfoEventHandler ErrorOccured;

		public string BarcCodeScanerPrefix
		{
			get { return prefix; }
			set { prefix = value ?? ""; }
		}

		public void StartScaningDevices()
		{
			lock (sync)
			{
				scanning = true;
				Reset();
			}
		}

		public void StopScaningDevices()
		{
			lock (sync)
			{
				scanning = false;
				Reset();
			}
		}

		public void OnKeyDown(char symbol)
		{
			string code = null;
			lock (sync)
			{
				if (!scanning || prefix.Length == 0)
					return;

				if (inCode)
				{
					if (symbol == '\r' || symbol == '\n')
					{
						code = received.ToString();
						Reset();
					}
					else
					{
						received.Append(symbol);
					}
				}
				else if (symbol == prefix[prefixMatched])
				{
					prefixMatched++;
					if (prefixMatched == prefix.Length)
					{
						inCode = true;
						prefixMatched = 0;
					}
				}
				else
				{
					// On a mismatch, matching starts over and counts this key if it is the first
					// prefix character: with prefix #$, the keys #x#$ give counts 1, 0, 1, 2 and
					// then start the code.
					prefixMatched = symbol == prefix[0] ? 1 : 0;
				}
			}

			// Pressing Enter straight after the prefix gives an empty code, which is dropped; the
			// handler runs after the lock has been released.
			if (!string.IsNullOrEmpty(code))
			{
				InfoEventHandler handler = BarcodeScanerDataWereReceived;
				if (handler != null)
					handler(this, new InfoEventArgs(code));
			}
		}

		private void Reset()
		{
			received.Length = 0;
			prefixMatched = 0;
			inCode = false;
		}
	}
}
