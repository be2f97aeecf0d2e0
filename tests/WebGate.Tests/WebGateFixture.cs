using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using Xunit;

// The plug-in cache and the core are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebGate.Tests
{
	/// <summary>
	/// The core started as 137's ServiceManager starts it: settings registered in the service container as
	/// IWGSettingParams, the default (060) provider, on a free port, IP filter 127.0.0.1.
	/// </summary>
	public class WebGateFixture : IDisposable
	{
		public readonly int Port;
		public readonly WebGateCoreManager Core = new WebGateCoreManager();
		public readonly ServiceContainer Container = new ServiceContainer();

		public WebGateFixture()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			ServiceSettings settings = new ServiceSettings();
			Container.RegisterService(typeof(IWGSettingParams), settings);
			settings.ServerPort = Port;
			settings.PoolSize = 4;
			settings.IPFilter = new IPAddress[] { IPAddress.Loopback };
			settings.PluginIDList = ActivePlugins.ToArray();
			Core.Start(settings, Container);
		}

		/// <summary>
		/// The plug-ins turned on (the rows of WEBGATEPLUGINCFG with IsActive).
		/// </summary>
		public static List<string> ActivePlugins = new List<string>();

		public HttpWebResponse Get(string pathAndQuery, out string body)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + pathAndQuery);
			request.Timeout = 20000;
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			response.Close();
			return response;
		}

		public void Dispose()
		{
			Core.Stop();
		}
	}
}
