using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using TsrvRegister;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// The till whose primary printer is 064 (driver MidaRex) on stubs/TsrvRegister (in-process): F7 → 5
	/// refunds a sum on the register and the form closes.
	/// </summary>
	public class RegisterTillTests
	{
		static readonly Random Ports = new Random();

		/// <summary>The register on a free port below 32768 (062 takes the port as a short).</summary>
		internal static TsrvServer StartRegister()
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					return new TsrvServer(IPAddress.Loopback, Ports.Next(20000, 32767), true);
				}
				catch (System.Net.Sockets.SocketException) when (attempt < 50)
				{
				}
			}
		}

		/// <summary>
		/// The GUI started on a till whose printer (device 1) is 064 on the register, serial and PIN its parameters 1
		/// and 2; 033 lets 064 open (the PKS flag) as its profile's printer is an IPcsFiscalPrinter.
		/// </summary>
		internal static SaleForm StartGui(string name, TsrvServer register, params string[] rows)
		{
			CashProfile.GetUniqueInstance().IsRunLicensePks = true;
			return ChildFormTests.StartGui(name, new[]
			{
				"UPDATE LOCALDEVICE SET DEVICENAME = 'MidaRex', PORTTYPE = " + (int)PortType.Ethernet + ", PORTNUMBER = " + register.Port + ", PORTADDRESS = '127.0.0.1' WHERE PROFILEID = 1 AND DEVICEID = 1",
				"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 1, 1, '" + register.Serial + "')",
				"INSERT INTO LOCALDEVICEPARAM (PROFILEID, DEVICEID, PARAMKEY, PARAMVALUE) VALUES (1, 1, 2, '" + register.Pin + "')"
			}.Concat(rows).ToArray());
		}

		internal static void Stop(SaleForm form)
		{
			ChildFormTests.Stop(form);
			CashProfile.GetUniqueInstance().IsRunLicensePks = false;
		}

		[Fact]
		public void F7Then5RefundsASumOn064AndTheFormCloses()
		{
			using (TsrvServer register = StartRegister())
			{
				SaleForm form = StartGui("wt_till_064_refund", register,
					"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, " + (int)CashierPermissions.WriteOff + ", 1)");
				try
				{
					using (MessageCatcher messages = new MessageCatcher())
					{
						form.InputText = TillDatabase.Barcode;
						Assert.True(form.ExecuteKey(Keys.Enter));
						form.InputText = "";
						Assert.True(form.ExecuteKey(Keys.F5));
						Assert.True(form.Receipt.IsClosed);
						Assert.Equal(45.00m, register.Cash("BYN"));

						ChildBaseForm reports = form.OpenPrinterReports();
						Assert.True(reports.PressFastKey(Keys.D5));
						Application.DoEvents();
						ExtRefundSumParamForm refund = Application.OpenForms.OfType<ExtRefundSumParamForm>().Last(f => f.Visible);
						refund.Sum = "10";
						Assert.True(refund.PressFastKey(Keys.Enter));
						Application.DoEvents();
						Assert.Empty(messages.Texts);
						Assert.False(refund.Visible);
						Assert.Equal(35.00m, register.Cash("BYN"));
						Assert.True(reports.PressFastKey(Keys.Left));
					}
				}
				finally
				{
					Stop(form);
				}
			}
		}
	}
}
