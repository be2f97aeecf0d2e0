using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using QuaneRen.Devices;
using QuaneRen.Globals.Units;
using Xunit;

namespace PriceCheckers.Tests
{
	/// <summary>
	/// Price checkers at 127.0.0.1 asking the mobile data server's price-checker services over their own protocols:
	/// Newland (132: a UTF-8 barcode line in, ESC display lines out), Scantech (135: CP1251, ESC %, CR lines), iCheck
	/// (127: the kiosk server driver's STX/ETX frames with the display's size, rows split by CR), Android (125: a barcode
	/// line in, a length-prefixed command byte and JSON out).
	/// </summary>
	public class PriceCheckerTests : IClassFixture<PriceCheckerHost>
	{
		const char STX = '\x02', ETX = '\x03', FS = '\x1C';
		readonly PriceCheckerHost host;

		public PriceCheckerTests(PriceCheckerHost host)
		{
			this.host = host;
		}

		List<string> Newland(string barcode, int packets)
		{
			byte[] answer = CheckerClient.Ask(host.NewlandPort, Encoding.UTF8.GetBytes(barcode + "\r\n"), 0x03, packets);
			return CheckerClient.Lines(Encoding.UTF8.GetString(answer), "\u001b$", "\u001bB0", "\u001b.8");
		}

		List<string> ICheck(string barcode, int columns, int lines)
		{
			string request = STX + "S" + FS + barcode + FS + columns + FS + lines + ETX;
			byte[] answer = CheckerClient.Ask(host.ICheckPort, Encoding.UTF8.GetBytes(request), 0x03, 1);
			string text = Encoding.UTF8.GetString(answer).Trim(STX, ETX);
			return new List<string>(text.Split('\r'));
		}

		static string Rub(long kopecks)
		{
			return (kopecks / 100m).ToString("N2");
		}

		[Fact]
		public void ABarcodeShowsTheGoodsNameInDisplayLinesAndItsPrice()
		{
			// Newland: the name broken at a space into lines of up to 25 characters, then the price line
			Assert.Equal(new[] { "Молоко пастеризованное", "отборное 3,2% 930 мл", "Цена: " + Rub(8990) + " руб." },
				Newland(PriceCheckerHost.Milk, 2));
			// iCheck on 2 lines of 20 columns: the short name cut to the width, then the price of one piece
			Assert.Equal(new[] { PriceCheckerHost.MilkShortName.Substring(0, 20), "Цена: " + new Money(8990) },
				ICheck(PriceCheckerHost.Milk, 20, 2));
		}

		[Fact]
		public void ACardCodeShowsTheClientsCardInfoOnTheNewlandDisplay()
		{
			List<string> lines = Newland(PriceCheckerHost.CardCode, 1);
			Assert.Equal(new[] {
				"Клиент: Ivanov Ivan Ivanovich", "Карта: " + PriceCheckerHost.CardCode, "Группа: Gold",
				// the sales area's own bonus of the group, the group's default discount, the loyalty club's sums
				"Бонус: Bonus 10%", "Скидка: Discount 5%", "Бонусов, руб: " + Rub(5600), "Оборот, руб: " + Rub(123400) }, lines);
		}

		[Fact]
		public void ACardCodeShowsOnTheScantechDisplayTheLinesItsProfileAsksFor()
		{
			byte[] answer = CheckerClient.Ask(host.ScantechPort, Encoding.GetEncoding(1251).GetBytes(PriceCheckerHost.CardCode + "\r"), 0x03, 1);
			string display = Encoding.GetEncoding(1251).GetString(answer);
			Assert.StartsWith("\u001b%\u001bB0", display); // a packet of several lines
			List<string> lines = CheckerClient.Lines(display.Replace('\r', '\n'), "\u001b%", "\u001bB0");
			Assert.Equal(new[] { "Клиент: Ivanov Ivan Ivanovich", "Карта: " + PriceCheckerHost.CardCode, "Бонусов, руб: " + Rub(5600) }, lines);
		}

		[Fact]
		public void ACardCodeWhoseProfileAsksForOneLineShowsThatLineNotAPrice()
		{
			const string flags = " WHERE CASHPROFILEPVGKEY IN (260, 261, 262, 263, 264, 266, 454, 458)";
			host.Execute("UPDATE CASHPROFILEPVG SET CASHPROFILEPVGVALUE = 0" + flags); // the client's name alone
			try
			{
				Assert.Equal(new[] { "Клиент: Ivanov Ivan Ivanovich" }, Newland(PriceCheckerHost.CardCode, 1));
				byte[] answer = CheckerClient.Ask(host.ScantechPort, Encoding.GetEncoding(1251).GetBytes(PriceCheckerHost.CardCode + "\r"), 0x03, 1);
				string display = Encoding.GetEncoding(1251).GetString(answer);
				Assert.Equal("\u001b%\u001bB0Клиент: Ivanov Ivan Ivanovich\r\r\r\r\u0003", display);
			}
			finally
			{
				host.Execute("UPDATE CASHPROFILEPVG SET CASHPROFILEPVGVALUE = 1" + flags);
			}
		}

		[Fact]
		public void ASecondStartOfAPriceCheckerServiceIsRefusedAndTheRunningServiceGoesOnAnswering()
		{
			Assert.Throws<DeviceException>(() => new ServerNewlandService.ServiceProvider().RunableService.Start());
			Assert.Throws<DeviceException>(() => new ServerScantechService.ServiceProvider().RunableService.Start());
			Assert.Throws<DeviceException>(() => new QuaneRen.MP2003.MobileDataServer.Service.iCheck.ServiceProvider().RunableService.Start());
			Assert.Throws<DeviceException>(() => new ServerAndroidScannerService.ServiceProvider().RunableService.Start());
			Assert.Equal(new[] { PriceCheckerHost.MilkShortName.Substring(0, 20), "Цена: " + new Money(8990) }, ICheck(PriceCheckerHost.Milk, 20, 2));
			Assert.Equal(PriceCheckerHost.MilkName, (string)Android(PriceCheckerHost.Milk, 0)["Name"]);
			Assert.Contains("Цена: " + Rub(8990) + " руб.", Newland(PriceCheckerHost.Milk, 2));
			byte[] answer = CheckerClient.Ask(host.ScantechPort, Encoding.GetEncoding(1251).GetBytes(PriceCheckerHost.Milk + "\r"), 0x03, 2);
			Assert.EndsWith("Цена: " + Rub(8990) + " руб.\u0003", Encoding.GetEncoding(1251).GetString(answer));
		}

		[Fact]
		public void AScantechCheckerThatConnectsAnewIsAnsweredOnTheNewConnection()
		{
			byte[] request = Encoding.GetEncoding(1251).GetBytes(PriceCheckerHost.Milk + "\r");
			using (TcpClient old = new TcpClient())
			{
				old.Connect(IPAddress.Loopback, host.ScantechPort);
				old.ReceiveTimeout = 30000;
				old.GetStream().Write(request, 0, request.Length);
				old.GetStream().ReadByte(); // the old connection is being answered
				// the same checker connects anew: the service drops the old connection, its handler ends, the new one stays
				byte[] answer = CheckerClient.Ask(host.ScantechPort, request, 0x03, 2);
				Assert.EndsWith("Цена: " + Rub(8990) + " руб.\u0003", Encoding.GetEncoding(1251).GetString(answer));
			}
		}

		[Fact]
		public void AnAndroidScannerGetsTheGoodsAndTheCardAsJson()
		{
			JObject product = Android(PriceCheckerHost.Milk, 0); // ProductDto
			Assert.Equal(PriceCheckerHost.MilkName, (string)product["Name"]);
			Assert.Equal(89.90m, (decimal)product["Price"]);
			JObject card = Android(PriceCheckerHost.CardCode, 1); // CardDto
			Assert.Equal("Ivanov Ivan Ivanovich", (string)card["Name"]);
			Assert.Equal("Gold", (string)card["Group"]);
			Assert.Equal("Bonus 10%", (string)card["Bonus"]);
			Assert.Equal("Discount 5%", (string)card["Discount"]);
		}

		/// <summary>The JSON of the answer: 4-byte big-endian length, the command byte, UTF-8 JSON.</summary>
		JObject Android(string barcode, byte command)
		{
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, host.AndroidPort);
				client.ReceiveTimeout = 30000;
				NetworkStream stream = client.GetStream();
				byte[] request = Encoding.UTF8.GetBytes(barcode + "\n");
				stream.Write(request, 0, request.Length);
				byte[] length = Read(stream, 4);
				byte[] body = Read(stream, (length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3]);
				Assert.Equal(command, body[0]);
				return JObject.Parse(Encoding.UTF8.GetString(body, 1, body.Length - 1));
			}
		}

		static byte[] Read(NetworkStream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int read = 0; read < count; )
			{
				int n = stream.Read(buffer, read, count - read);
				Assert.True(n > 0, "the service closed the connection");
				read += n;
			}
			return buffer;
		}

		[Fact]
		public void ACardCodeFillsTheKiosksDisplayAndStopsAtItsLastLine()
		{
			// 20 columns, 4 lines: the name cut to the width, then code, group and the area's bonus; nothing more fits
			Assert.Equal(new[] { "Ivanov Ivan Ivanovic", PriceCheckerHost.CardCode, "Gold", "Bonus 10%" }, ICheck(PriceCheckerHost.CardCode, 20, 4));
		}

		[Fact]
		public void AnUnknownBarcodeShowsTheNotFoundText()
		{
			Assert.Equal(new[] { "Информация не найдена" }, Newland("4600000000993", 1));
			Assert.Equal(new[] { "Информация не найдена" }, ICheck("4600000000993", 20, 2));
		}
	}
}
