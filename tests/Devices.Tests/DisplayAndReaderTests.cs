using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using BradaTix;
using CalneRa;
using QuaneRen.Devices;
using QuaneRen.Devices.InputDevices.ProximityReaders;
using QuaneRen.Globals;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// 003 customer display and the Z2 card readers (036, 031) on their stand-ins' pseudo-terminals.
	/// Tests on a pseudo-terminal run with the pty stand-in preloaded (PtyFact; see the README).
	/// </summary>
	public class DisplayAndReaderTests
	{
		private static Port SerialPort(string path)
		{
			return new Port(PortType.Serial, 0, path);
		}

		[PtyFact]
		public void CustomerDisplayShowsRowsAndClearsInTheChosenCodePage()
		{
			using (StandInProcess display = new StandInProcess("SerialCustomerDisplay.exe", "windows-1251"))
			{
				CustomerDisplay driver = new CustomerDisplay();
				driver.Parameters = new Parameter[] { new Parameter(1, "windows-1251", new string[] { "cp866", "windows-1251" }, "") };
				driver.Open(SerialPort(display.PortPath()));
				try
				{
					driver.ShowMessage(new string[] { "Молоко 1 л", "Итого: 2.35" });
					// each row is its own call, and each call redraws the whole screen
					Assert.Equal("ROW 1 Молоко 1 л          ", display.WaitFor("ROW 1"));
					Assert.Equal("ROW 2 Итого: 2.35         ", display.WaitFor("ROW 2 И"));

					driver.Clear();
					display.WaitFor("CLEAR");
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[PtyFact]
		public void FourRowDisplayShowsFourMessagesOnePerRow()
		{
			using (StandInProcess display = new StandInProcess("SerialCustomerDisplay.exe"))
			{
				CustomerDisplay driver = new CustomerDisplay();
				driver.Parameters = new Parameter[] { new Parameter(3, 4, new int[] { 2, 4 }, "") };
				driver.Open(SerialPort(display.PortPath()));
				try
				{
					driver.ShowMessage(new string[] { "Молоко", "1 x 2.35", "Кефир", "Итого: 4.70" });
					Assert.Equal("ROW 2 1 x 2.35            ", display.WaitFor("ROW 2 1"));
					Assert.Equal("ROW 3 Кефир               ", display.WaitFor("ROW 3"));
					Assert.Equal("ROW 4 Итого: 4.70         ", display.WaitFor("ROW 4"));
				}
				finally
				{
					driver.Close();
				}
			}
		}

		/// <summary>
		/// The DP500 picture goes through TLCDQRCODE.dll, a Windows DLL not here: the driver reports
		/// it as DeviceException and reopens its own port, so text still reaches the display.
		/// </summary>
		[PtyFact]
		public void Dp500PictureWithoutItsWindowsLibraryEndsInDeviceExceptionAndTextGoesOn()
		{
			using (StandInProcess display = new StandInProcess("SerialCustomerDisplay.exe"))
			{
				CustomerDisplay driver = new CustomerDisplay();
				driver.Parameters = new Parameter[] { new Parameter(2, "DP500", new string[] { "ABS", "DP500" }, "") };
				driver.Open(SerialPort(display.PortPath()));
				try
				{
					using (Bitmap picture = new Bitmap(8, 8))
						Assert.Throws<DeviceException>(delegate { driver.ShowAddDisplayMessage(picture, ""); });
					Assert.True(driver.IsOpened);

					driver.ShowMessage("Спасибо");
					Assert.Equal("ROW 1 Спасибо             ", display.WaitFor("ROW 1"));
				}
				finally
				{
					driver.Close();
					// the picture the driver saved for the library, as DP500\Image.jpg
					foreach (string file in new string[] { @"DP500\Image.jpg", "DP500/Image.jpg" })
						if (File.Exists(file))
							File.Delete(file);
					if (Directory.Exists("DP500") && Directory.GetFileSystemEntries("DP500").Length == 0)
						Directory.Delete("DP500");
				}
			}
		}

		[Fact]
		public void CustomerDisplayOnAPortThatIsNotThereEndsInDeviceException()
		{
			Assert.Throws<DeviceException>(delegate { new CustomerDisplay().Open(SerialPort("/dev/no-such-display")); });
		}

		/// <summary>
		/// The reader's card line reaches the host as StringDataInputed when the host polls
		/// CheckMessage.
		/// </summary>
		private static string ReadCard(IProximityReader driver, StandInProcess reader, string card)
		{
			string code = null;
			driver.StringDataInputed += delegate(object sender, StringDataInputedEventArgs e) { code = e.Message; };
			reader.Send(card);
			reader.WaitFor("SENT");
			for (int i = 0; i < 100 && code == null; i++)
			{
				Thread.Sleep(50);
				driver.CheckMessage();
			}
			return code;
		}

		[PtyFact]
		public void Z2ReaderSwapsMifareBytesAndGivesEmMarineInHex()
		{
			using (StandInProcess reader = new StandInProcess("Z2CardReader.exe"))
			{
				// the programs' device layer gives the driver; it raises the port's DataReceived under Mono
				IProximityReader driver = (IProximityReader)DeviceInfo.GetDriver(DeviceType.ProximityReader, "X2Reader");
				driver.Parameters = new Parameter[]
				{
					new Parameter(1, "Да", new string[] { "Да", "Нет" }, ""),
					new Parameter(2, "Да", new string[] { "Да", "Нет" }, "")
				};
				driver.Open(SerialPort(reader.PortPath()));
				try
				{
					// 0D0C0B0A = 218893066
					Assert.Equal("01550218893066", ReadCard(driver, reader, "mifare 0A0B0C0D"));
					// family 0F00, site 123 = 7B, card 45678 = B26E
					Assert.Equal("000F007BB26E", ReadCard(driver, reader, "em 0F00 123 45678"));
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[Fact]
		public void Z2ReaderOnAPortThatIsNotThereEndsInDeviceException()
		{
			Assert.Throws<DeviceException>(delegate { new Z2Reader().Open(SerialPort("/dev/no-such-reader")); });
		}

		[PtyFact]
		public void IntegralReaderGivesTheMifareIdReversedInBase64()
		{
			using (StandInProcess reader = new StandInProcess("Z2CardReader.exe"))
			{
				IProximityReader driver = (IProximityReader)DeviceInfo.GetDriver(DeviceType.ProximityReader, "IntegralZ2Reader");
				driver.Open(SerialPort(reader.PortPath()));
				try
				{
					// bytes 0C 0B 0A
					Assert.Equal("DAsK", ReadCard(driver, reader, "mifare 0A0B0C"));
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[Fact]
		public void IntegralReaderOnAPortThatIsNotThereEndsInDeviceException()
		{
			Assert.Throws<DeviceException>(delegate { new Integral.CardReader().Open(SerialPort("/dev/no-such-reader")); });
		}
	}
}
