/*
 * Runs remoting calls over TCP channels built with the compress sinks, passing them through a
 * loopback relay that counts the bytes in each direction. This shows that compressed and
 * uncompressed clients both work and that a licence exception reaches the caller with its type.
 * WithChannels builds the server and client channels, marshals an echo object, and hands the test
 * a proxy that is reached through the relay. Afterwards it disconnects the object and unregisters
 * both channels. Channel registration is process-wide, so these tests and the notification test
 * share one lock.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Xunit;

using QuaneRen.Globals.License;
using QuaneRen.Globals.Remoting.Sink.CompressSink;
using QuaneRen.Globals.Service.CompressProvider.Consts;

namespace QuaneRen.Globals.Tests
{
	/// <summary>Удаленный объект для проверок канала.</summary>
	public class RemlicEchoService : MarshalByRefObject
	{
		public string Echo(string text)
		{
			return text;
		}

		public void Refuse(string message)
		{
			throw new MPLicenseException(message);
		}

		/// <summary>
		/// Returning null gives the marshalled object an infinite lease, so its lifetime lease
		/// never expires while the tests are still calling it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	/// <summary>
	/// Ретранслятор TCP между клиентом и сервером, считающий байты в обе стороны
	/// (чтобы видеть, что по сети идет сжатый поток).
	/// </summary>
	internal sealed class RemlicCountingProxy : IDisposable
	{
		/// <summary>
		/// Listens on a loopback port assigned by the system. Clients connect here instead of to
		/// the server port.
		/// </summary>
		private readonly TcpListener listener;
		private readonly int targetPort;
		/// <summary>
		/// Pump threads update these totals while the test reads them, hence Interlocked on both
		/// sides.
		/// </summary>
		private long toServer;
		private long toClient;
		/// <summary>
		/// Set by Dispose; volatile so that the accept thread sees the change without a lock.
		/// </summary>
		private volatile bool stopped;

		public RemlicCountingProxy(int targetPort)
		{
			this.targetPort = targetPort;
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Thread acceptor = new Thread(AcceptLoop);
			acceptor.IsBackground = true;
			acceptor.Start();
		}

		public int Port
		{
			// Port 0 was requested, so the real port is read from the bound endpoint after Start.
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public long BytesToServer
		{
			get { return Interlocked.Read(ref toServer); }
		}

		public long BytesToClient
		{
			get { return Interlocked.Read(ref toClient); }
		}

		/// <summary>
		/// For each accepted client a new connection to the target port is opened, and two pump
		/// threads copy the streams in opposite directions. Stopping the listener makes
		/// AcceptTcpClient throw, which ends the loop.
		/// </summary>
		private void AcceptLoop()
		{
			while (!stopped)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				TcpClient server = new TcpClient();
				server.Connect(IPAddress.Loopback, targetPort);
				StartPump(client.GetStream(), server.GetStream(), true);
				StartPump(server.GetStream(), client.GetStream(), false);
			}
		}

		private void StartPump(NetworkStream from, NetworkStream to, bool isToServer)
		{
			Thread pump = new Thread(delegate()
			{
				// Copies until Read returns 0 or an error occurs, adding each chunk to its
				// direction's counter before forwarding it.
				byte[] buffer = new byte[8192];
				try
				{
					int read;
					while ((read = from.Read(buffer, 0, buffer.Length)) > 0)
					{
						if (isToServer)
							Interlocked.Add(ref toServer, read);
						else
							Interlocked.Add(ref toClient, read);
						to.Write(buffer, 0, read);
					}
				}
				catch (Exception)
				{
				}
				// Closing the destination passes the end of the stream on, so the pump for the
				// opposite direction also finishes.
				try { to.Close(); } catch (Exception) { }
			});
			pump.IsBackground = true;
			pump.Start();
		}

		public void Dispose()
		{
			// Only the listener is stopped. Pump threads end when their connections close, and as
			// background threads they do not keep the process alive.
			stopped = true;
			listener.Stop();
		}
	}

	public class RemotingLicenseTests
	{
		// Тесты этого класса регистрируют глобальные каналы remoting и идут последовательно.
		private static readonly object channelGuard = new object();

		/// <summary>
		/// Binds port 0 to obtain a free port and releases it at once. Another process could still
		/// take that port before the server channel binds it.
		/// </summary>
		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Серверный канал на 127.0.0.1 так же, как его строят 087/089: сжатие, затем форматер.</summary>
		private static TcpServerChannel CreateServerChannel(int port)
		{
			IDictionary properties = new Hashtable();
			properties["name"] = "remlic-server-" + Guid.NewGuid().ToString("N");
			properties["port"] = port;
			properties["bindTo"] = "127.0.0.1";

			// In the server chain, the compress sink handles the raw stream first and passes it on
			// to the binary formatter.
			IServerChannelSinkProvider first = new CompressServerSinkProvider();
			first.Next = new BinaryServerFormatterSinkProvider();
			// Mono has no (IDictionary, IServerChannelSinkProvider, IAuthorizeRemotingConnection) constructor.
			return new TcpServerChannel(properties, first);
		}

		/// <summary>Клиентский канал так же, как SyncManager.CreateClientSinkProviders: сжатие только при заданном ID.</summary>
		private static TcpClientChannel CreateClientChannel(string compressProviderID)
		{
			BinaryClientFormatterSinkProvider formatProv = new BinaryClientFormatterSinkProvider();
			// With a null ID the client chain holds only the formatter, so requests go
			// uncompressed. With an ID, the compress sink follows the formatter and receives its
			// output.
			if (compressProviderID != null)
			{
				Hashtable compressSinkProperties = new Hashtable();
				compressSinkProperties.Add(CompressSinkProperties.CompressProviderID, compressProviderID);
				formatProv.Next = new CompressClientSinkProvider(compressSinkProperties);
			}
			// Each call gets a fresh channel name, so its channels never share a name with any
			// other registered channel.
			return new TcpClientChannel("remlic-client-" + Guid.NewGuid().ToString("N"), formatProv);
		}

		private delegate void ChannelTest(RemlicEchoService remote, RemlicCountingProxy proxy);

		private static void WithChannels(string compressProviderID, ChannelTest test)
		{
			lock (channelGuard)
			{
				int port = FreePort();
				TcpServerChannel server = CreateServerChannel(port);
				TcpClientChannel client = CreateClientChannel(compressProviderID);
				RemlicEchoService service = new RemlicEchoService();
				string uri = "remlic-" + Guid.NewGuid().ToString("N");
				ChannelServices.RegisterChannel(server, false);
				ChannelServices.RegisterChannel(client, false);
				RemotingServices.Marshal(service, uri);
				try
				{
					using (RemlicCountingProxy proxy = new RemlicCountingProxy(port))
					{
						// The URL points at the relay and not at the server, so every byte of the
						// call is counted.
						RemlicEchoService remote = (RemlicEchoService)Activator.GetObject(typeof(RemlicEchoService),
							"tcp://127.0.0.1:" + proxy.Port + "/" + uri);
						test(remote, proxy);
					}
				}
				finally
				{
					// Cleanup runs even when the test fails, so the next test can register its own
					// channels.
					RemotingServices.Disconnect(service);
					ChannelServices.UnregisterChannel(client);
					ChannelServices.UnregisterChannel(server);
				}
			}
		}

		private static string RepetitiveText(int length)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(length);
			while (sb.Length < length)
				sb.Append("Сжатие потока синхронизации 0123456789; ");
			// The repeated phrase makes highly compressible text, and ToString cuts the last
			// append down to exactly length characters.
			return sb.ToString(0, length);
		}

		[Fact]
		public void CompressedChannel_RoundTripsCall_AndSendsCompressedBytesBothWays()
		{
			string text = RepetitiveText(200000);
			foreach (string providerID in new string[] { "Deflate", "GZip" })
			{
				WithChannels(providerID, delegate(RemlicEchoService remote, RemlicCountingProxy proxy)
				{
					Assert.Equal(text, remote.Echo(text));
					// UTF-8 текста ~ 370 КБ; сжатый поток в каждую сторону во много раз меньше.
					Assert.True(proxy.BytesToServer < 40000, providerID + " request bytes: " + proxy.BytesToServer);
					Assert.True(proxy.BytesToClient < 40000, providerID + " response bytes: " + proxy.BytesToClient);
				});
			}
		}

		[Fact]
		public void CompressServer_ServesClientWithoutCompressSink_Uncompressed()
		{
			// SyncManager ставит клиентский приемник сжатия только при заданном PumpCompressProviderID.
			string text = RepetitiveText(200000);
			WithChannels(null, delegate(RemlicEchoService remote, RemlicCountingProxy proxy)
			{
				Assert.Equal(text, remote.Echo(text));
				// Without the client compress sink the server still answers, and each direction
				// carries more than the 200000-character text.
				Assert.True(proxy.BytesToServer > 200000);
				Assert.True(proxy.BytesToClient > 200000);
			});
		}

		[Fact]
		public void LicenseException_CrossesCompressedChannel_AsMPLicenseException()
		{
			// DataSyncClientThread узнает отказ сервера по лицензии по типу исключения.
			WithChannels("Deflate", delegate(RemlicEchoService remote, RemlicCountingProxy proxy)
			{
				// The exception thrown in Refuse crosses the compressed channel and is rethrown on
				// the client with its type and message intact.
				MPLicenseException ex = Assert.Throws<MPLicenseException>(delegate { remote.Refuse("Превышено число подключений"); });
				Assert.Equal("Превышено число подключений", ex.Message);
			});
		}

		[Fact]
		public void CompressClientSinkProvider_RejectsUnknownProviderID()
		{
			Hashtable properties = new Hashtable();
			properties.Add(CompressSinkProperties.CompressProviderID, "LZMA-unknown");
			// An unknown provider ID fails in the constructor, before any channel is built.
			Assert.Throws<NotSupportedException>(delegate { new CompressClientSinkProvider(properties); });
		}

		[Fact]
		public void LicenseCheck_FindsNoLicense_AndMissingCountIsNotUnlimited()
		{
			// Как проверяют вызывающие (ReportBuilder, ScaleManager, MPClientsHolder):
			// нет действующих провайдеров -> отказ; отсутствующий параметр читается как 0
			// подключений, и 0 не должен совпадать с маркером "без ограничения".
			MPLicenseEx license = new MPLicenseEx();
			// An empty MPLicenseEx gives no valid providers and no parameter value for any of
			// these system IDs.
			foreach (int systemID in new int[] { 0, 1, 2, 5, 14, 100, 1000 })
			{
				Assert.Empty(license.GetValidLicProviders(systemID));
				Assert.Null(license.ParamValue(systemID, 1));
			}
			int licCnt = 0;
			// A missing count is read as 0, and 0 must differ from the unlimited marker, or a
			// missing licence would allow any number of workplaces.
			Assert.NotEqual(MPLicenseEx.UnlimitedWorkPlaces, licCnt);
		}

		[Fact]
		public void NotifyService_LastMessage_FollowsAddDeleteClear()
		{
			// NotifyService is static, and taking the lock keeps this test from running alongside
			// the channel tests.
			lock (channelGuard)
			{
				NotifyService.ClearErrorList();
				Exception first = new InvalidOperationException("first");
				Exception second = new InvalidOperationException("second");
				NotifyService.AddMessage(first);
				NotifyService.AddMessage(second);
				// LastMessage is the newest message still in the list. Deleting "second" falls
				// back to "first", and an empty list gives an empty string.
				Assert.Equal("second", NotifyService.LastMessage);
				NotifyService.DeleteMessage(second);
				Assert.Equal("first", NotifyService.LastMessage);
				NotifyService.ClearErrorList();
				Assert.Equal(String.Empty, NotifyService.LastMessage);
			}
		}
	}
}
