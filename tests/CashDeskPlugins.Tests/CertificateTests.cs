/*
 * Checks that the online certificate service refuses an empty or blank certificate number locally.
 * The profile's WEXServerPath points at a loopback listener that never accepts, so Pending staying
 * false at the end proves that no connection was ever opened.
 */
using System;
using System.Net;
using System.Net.Sockets;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 044's online certificate with an empty number is refused before anything goes to the
	/// certificate server the profile names.
	/// </summary>
	public class CertificateTests
	{
		/// <summary>
		/// Started once and never accepted from: a client that tried to connect would show up as a
		/// pending connection.
		/// </summary>
		static readonly TcpListener Server = Listen();

		static TcpListener Listen()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			return listener;
		}

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_tillplugin_cert", Till.Rows(
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.WEXServerPath + ", '127.0.0.1:" + ((IPEndPoint)Server.LocalEndpoint).Port + "')")));

		[Fact]
		public void ACertificateWithAnEmptyNumberIsRefusedAndNothingIsSent()
		{
			Till till = Till.Start(Database.Value);
			try
			{
				IOnlineArticleService service = new OnlineCertificate.OnlineCertificate();
				OnlineArticleTransactionInfo info = service.GetTransactionInfo("ActivateOnlineCertificate");
				// A fresh transaction's number is empty, which CheckTransactionInfo refuses; three
				// spaces are then refused by RunTransaction, so blank counts as empty too.
				Assert.Equal("", info.Parameters[0].Value);

				MPCashDeskException ex = Assert.Throws<MPCashDeskException>(() => service.CheckTransactionInfo(info));
				Assert.EndsWith("Некорректный номер сертификата", ex.Message);
				info.Parameters[0].Value = "   ";
				ex = Assert.Throws<MPCashDeskException>(() => service.RunTransaction(info));
				Assert.Equal("Не удалось произвести оплату сертификата. Некорректный номер сертификата", ex.Message);
				Assert.False(Server.Pending());
			}
			finally
			{
				till.Stop();
			}
		}
	}
}
