/*
 * Runs the scale drivers against protocol models from ScaleStandIn, served on a pseudo-terminal or
 * a TCP port. WeightThroughDriver sets the weight the model will report, opens the driver on the
 * StandIn's port, waits for its first WeightInputed event and returns that amount in grams. The
 * weight tests then only compare it with the value that was set. The VPM label scale tests write
 * articles, read sales and clear both through the driver, and inspect the model's lists to
 * confirm. PtyFactAttribute skips the serial tests unless the pty library is loaded into the test
 * process.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.Scales;
using QuaneRen.Devices.Scales.MassaK;
using QuaneRen.Devices.Scales.MassaK.MassaKVPM;
using QuaneRen.Devices.Scales.Tiger;
using ScaleStandIn;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// A test that opens a pseudo-terminal as a serial port: Mono's SerialPort needs the pty
	/// modem-line stand-in preloaded (stubs/PtyShim/build.sh, then LD_PRELOAD=.../libptyshim.so for
	/// the test run), otherwise it is skipped.
	/// </summary>
	public sealed class PtyFactAttribute : FactAttribute
	{
		/// <summary>
		/// /proc/self/maps lists the libraries mapped into the process, so the name appears only if
		/// the preload took effect. Where the file does not exist the text is empty and the test is
		/// skipped.
		/// </summary>
		public PtyFactAttribute()
		{
			string maps = File.Exists("/proc/self/maps") ? File.ReadAllText("/proc/self/maps") : "";
			if (!maps.Contains("libptyshim"))
			{
				Skip = "needs stubs/PtyShim/bin/libptyshim.so preloaded (LD_PRELOAD) for the test run";
			}
		}
	}

	public class ScaleDriverTests
	{
		/// <summary>
		/// Opens the driver on the stand-in's pseudo-terminal and returns the first weight it reports, in grams.
		/// </summary>
		private static int WeightThroughDriver(IScaleInput driver, ScaleProtocol scale, int grams)
		{
			// The weight is set before the StandIn starts serving, so the very first reading
			// already carries it.
			scale.Weight = grams;
			using (StandIn standIn = StandIn.Serial(scale))
			{
				int weight = -1;
				ManualResetEvent arrived = new ManualResetEvent(false);
				// The handler runs on the driver's thread. Storing weight before setting arrived
				// makes the value visible to the test thread once WaitOne returns.
				driver.WeightInputed += delegate(object sender, WeightInputedEventArgs e)
				{
					weight = e.Weight.Amount;
					arrived.Set();
				};
				// The port is given as Serial with the pty path as its address, so the driver
				// opens that path.
				driver.Open(new Port(PortType.Serial, 0, standIn.PortName));
				try
				{
					// The driver gets five seconds to report its first reading, and Close runs in
					// finally either way.
					Assert.True(arrived.WaitOne(5000), "no weight came");
				}
				finally
				{
					driver.Close();
				}
				return weight;
			}
		}

		[PtyFact]
		public void DibalSendsTheWeightInGrams()
		{
			Assert.Equal(1250, WeightThroughDriver(new MasScale.Dibal400(), new DibalProtocol(), 1250));
		}

		[PtyFact]
		public void TigerSendsTheWeightInGrams()
		{
			Assert.Equal(12345, WeightThroughDriver(new TigerScaleGe(), new TigerProtocol(), 12345));
		}

		[PtyFact]
		public void DatalogicSendsTheWeightInGrams()
		{
			Assert.Equal(2468, WeightThroughDriver(new DatalogicScale.DatalogicScale(), new DatalogicProtocol(), 2468));
		}

		/// <summary>
		/// The MAS driver reads in DataReceived, which Mono's SerialPort never raises: the device layer that hands
		/// the driver to the programs (168 DeviceInfo) raises it.
		/// </summary>
		[PtyFact]
		public void MasSendsTheWeightInGrams()
		{
			IScaleInput driver = (IScaleInput)DeviceInfo.GetDriver(DeviceType.Scale, "mas_ms10_scale");
			Assert.Equal(3075, WeightThroughDriver(driver, new MasProtocol(), 3075));
		}

		[PtyFact]
		public void MassaKInputScaleSendsTheWeightInGrams()
		{
			Assert.Equal(905, WeightThroughDriver(new MassaKScaleInput(), new MassaKInputProtocol(), 905));
		}

		[PtyFact]
		public void MassaK15SendsTheWeightInGrams()
		{
			Assert.Equal(1500, WeightThroughDriver(new MassaK15(), new MassaK15Protocol(), 1500));
		}

		[PtyFact]
		public void VpmLabelScaleClearsItsArticlesOverASerialPort()
		{
			MassaKVpmProtocol scale = new MassaKVpmProtocol();
			using (StandIn standIn = StandIn.Serial(scale))
			{
				// These are the SCALEART columns the driver reads: six integer columns and two
				// name columns.
				DataTable articles = new DataTable("SCALEART");
				foreach (string column in new string[] { "DELFLAG", "ARTNUM", "ARTPRICE", "TAREWEIGHT", "ARTCODE", "SHELFLIFE" })
				{
					articles.Columns.Add(column, typeof(int));
				}
				articles.Columns.Add("ARTNAME", typeof(string));
				articles.Columns.Add("ARTSNAME", typeof(string));
				// Article 4, price 1990, code 2000004, with no shelf life.
				articles.Rows.Add(0, 4, 1990, 0, 2000004, DBNull.Value, "Яблоки", "Яблоки");

				MassaKVPMScale driver = new MassaKVPMScale();
				driver.Open(new Port(PortType.ComPort, 0, standIn.PortName));
				try
				{
					// WriteDir sends one row, after which the model holds exactly that article.
					// ClearAllDirs must then empty the model's list.
					driver.WriteDir(articles.Rows[0]);
					Assert.Equal("Яблоки", Assert.Single(scale.Articles).Name);
					driver.ClearAllDirs();
					Assert.Empty(scale.Articles);
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[Fact]
		public void APortThatIsNotThereEndsInDeviceException()
		{
			Port missing = new Port(PortType.Serial, 0, "/dev/no-such-scale");
			// Every driver must turn a missing device path into DeviceException.
			IDevice[] drivers = new IDevice[] { new MasScale.Dibal400(), new MasScale.MasScale(), new DatalogicScale.DatalogicScale(),
				new TigerScaleGe(), new MassaKScaleInput(), new MassaK15(), new MassaKVPMScale() };
			foreach (IDevice driver in drivers)
			{
				Assert.Throws<DeviceException>(delegate { driver.Open(missing); });
			}

			// Binding port 0 and then stopping leaves a free port, so the TCP connection to it is
			// refused.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Assert.Throws<DeviceException>(delegate { new MassaKVPMScale().Open(new Port(PortType.TcpIpPort, freePort, "127.0.0.1")); });
		}

		[Fact]
		public void VpmLabelScaleTakesArticlesAndGivesSalesOverEthernet()
		{
			MassaKVpmProtocol scale = new MassaKVpmProtocol();
			// Port 0 makes the network StandIn pick a free TCP port, which is read back through
			// TcpPort.
			using (StandIn standIn = StandIn.Network(scale, 0))
			{
				int polls = 0;
				// Polled counts relay polls. Interlocked is used because the handler runs on
				// another thread.
				standIn.Polled += delegate { Interlocked.Increment(ref polls); };
				MassaKVPMScale driver = new MassaKVPMScale();
				driver.Open(new Port(PortType.TcpIpPort, standIn.TcpPort, "127.0.0.1"));
				try
				{
					DataTable articles = new DataTable("SCALEART");
					foreach (string column in new string[] { "DELFLAG", "ARTNUM", "ARTPRICE", "TAREWEIGHT", "ARTCODE", "SHELFLIFE" })
					{
						articles.Columns.Add(column, typeof(int));
					}
					articles.Columns.Add("ARTNAME", typeof(string));
					articles.Columns.Add("ARTSNAME", typeof(string));
					// Article 17 has shelf life 3 and no short name. The model's ShelfLifeMinutes
					// shows the value arrives converted: 3 * 24 * 60 = 4320.
					articles.Rows.Add(0, 17, 45990, 5, 2000017, 3, "Сыр российский", DBNull.Value);
					driver.WriteDir(articles.Rows[0]);

					MassaKVpmProtocol.Article article = Assert.Single(scale.Articles);
					Assert.Equal(17, article.Number);
					Assert.Equal(45990, article.Price);
					Assert.Equal(2000017, article.Code);
					Assert.Equal(3 * 24 * 60, article.ShelfLifeMinutes);
					Assert.Equal("Сыр российский", article.Name);

					// Twenty sales are added, sale i weighing i * 100. All twenty must come back,
					// and row 16 (counting from zero) is article 17 at 1700.
					for (int i = 1; i <= 20; i++)
					{
						scale.AddSale(i, i * 100);
					}
					DataTable sales = driver.ReadDir("SCALEARTREP");
					Assert.Equal(20, sales.Rows.Count);
					Assert.Equal(17, sales.Rows[16]["ARTNUM"]);
					Assert.Equal(1700, sales.Rows[16]["WEIGHT"]);

					// After ClearReports, a new read returns an empty table.
					driver.ClearReports();
					Assert.Equal(0, driver.ReadDir("SCALEARTREP").Rows.Count);
					// The poll is checked last, after several exchanges, so it has had time to
					// arrive.
					Assert.True(polls > 0, "no relay poll came over UDP");
				}
				finally
				{
					driver.Close();
				}
			}
		}
	}
}
