using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CustomDiscount.MeltaZa;
using MeltaZaProxy;
using Newtonsoft.Json.Linq;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;
using Client = QuaneRen.MP2003.Entities.Client;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 015's MeltaZa: the profile names MeltaZaDiscount, chained down to 141's StdDiscount; a code of
	/// the MeltaZa mask is validated by the proxy stand-in and gives the till's client of that MeltaZa client; closing the
	/// receipt queues "codewasused", which the plug-in's sender sends to the proxy.
	/// </summary>
	public class MeltaZaTests
	{
		const string Milk = "4600000000017";
		const string Code = "MZ000123";

		static readonly MeltaZaProxyServer Proxy = new MeltaZaProxyServer(0);

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() =>
		{
			// the plug-in reads its settings beside the program once: they name the stand-in's port
			// (it appends the name to the base folder, which the test host gives without its last '/')
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MeltaZaDiscount.config");
			File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "MeltaZaDiscount.config",
				Regex.Replace(File.ReadAllText(file), "key=\"PortNumber\" value=\"[0-9]*\"", "key=\"PortNumber\" value=\"" + Proxy.Port + "\""));
			return new CashDeskDatabase("qr_plug_meltaza", Till.Rows(
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'MeltaZaDiscount')",
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 1, NULL)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)",
				// the till's client of MeltaZa client 5001: the card whose code is that number
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (77, 1, 'Петров', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, ISPAYMENT, LOCKED) VALUES ('D77', '5001', 'MeltaZa', 77, 0, 0)"));
		});

		static void Sell(Till till, Client client)
		{
			Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
			if (client != null)
			{
				// the till's GUI puts the card's client on the receipt
				receipt.ReceiptDiscount = new DiscValues(0, "MeltaZa", string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = client };
			}
			Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
			receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
			Assert.True(receipt.Payment(new Money(5000), null, null, null));
			Assert.True(receipt.IsClosed);
		}

		[Fact]
		public void ACodeIsValidatedAndItsUseSentOnClose()
		{
			Proxy.SetCode(Code, 5001, "Петров");
			if (Directory.Exists("MeltaZaDiscount"))
			{
				Directory.Delete("MeltaZaDiscount", true);
			}
			Till till = Till.Start(Database.Value);
			try
			{
				MeltaZaDiscount lib = Assert.IsType<MeltaZaDiscount>(till.DiscountLib);
				Sell(till, null); // the till's first sale opens its session, whose numbers the proxy gets

				new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Client client = lib.GetClient(Code, "", 0);
				Assert.Equal(77, client.ClientId);
				Assert.Equal("MZ000123:5001:0", client.ExtDiscountId);
				// a code the proxy doesn't know, and the proxy without its service
				Assert.Equal("Код не действителен, попробуйте ввести новый код!",
					Assert.Throws<MPDomainException>(() => lib.GetClient("MZ999999", "", 0)).Message);
				Proxy.Offline = true;
				try
				{
					Assert.StartsWith("Связь с сервисом отсутствует!", Assert.Throws<MPDomainException>(() => lib.GetClient(Code, "", 0)).Message);
				}
				finally
				{
					Proxy.Offline = false;
				}

				Sell(till, client);
				// the queued message goes at the sender's next tick
				object messager = typeof(MeltaZaDiscount).GetField("_meltaZaMessager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lib);
				messager.GetType().GetMethod("SenderTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(messager, new object[] { null, null });
			}
			finally
			{
				till.Stop();
			}

			JObject used = Assert.Single(Proxy.Received.Where(r => r.Key == "codewasused")).Value;
			Assert.Equal(Code, (string)used["cuponCode"]);
			Assert.Equal(5001, (int)used["clientID"]);
			Assert.Equal(1, (int)used["status"]);
			Assert.Equal(50m, (decimal)used["total"]);
			Assert.Equal(50m, (decimal)used["cash"]);
			Assert.Empty(Directory.GetFiles("MeltaZaDiscount", "*.bcf"));
		}
	}
}
