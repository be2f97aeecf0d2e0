using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ScaleStandIn
{
	/// <summary>
	/// A running stand-in: a scale protocol on a pseudo-terminal (Serial) or on 127.0.0.1
	/// (Network: TCP, and UDP on the same port for the VPM relay poll). Stop with Dispose.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		/// <summary>How often a scale that sends by itself (MAS) sends, ms.</summary>
		private const int StreamPeriod = 200;

		private readonly ScaleProtocol protocol;
		private readonly PseudoTerminal terminal;
		private readonly TcpListener listener;
		private readonly UdpClient udp;
		private readonly List<Thread> threads = new List<Thread>();
		private volatile bool stopping;

		private StandIn(ScaleProtocol protocol, PseudoTerminal terminal, TcpListener listener, UdpClient udp)
		{
			this.protocol = protocol;
			this.terminal = terminal;
			this.listener = listener;
			this.udp = udp;
		}

		/// <summary>The scale on a new pseudo-terminal; PortName is the serial port to open.</summary>
		public static StandIn Serial(ScaleProtocol protocol)
		{
			StandIn standIn = new StandIn(protocol, new PseudoTerminal(), null, null);
			standIn.Run(standIn.SerialLoop);
			return standIn;
		}

		/// <summary>The scale on 127.0.0.1:port (0: a free port; see TcpPort).</summary>
		public static StandIn Network(ScaleProtocol protocol, int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			StandIn standIn = new StandIn(protocol, null, listener, udp);
			standIn.Run(standIn.AcceptLoop);
			standIn.Run(standIn.UdpLoop);
			return standIn;
		}

		public ScaleProtocol Protocol
		{
			get { return protocol; }
		}

		/// <summary>The serial port a driver opens (pseudo-terminal), or null.</summary>
		public string PortName
		{
			get { return terminal == null ? null : terminal.PortName; }
		}

		/// <summary>The TCP/UDP port on 127.0.0.1, or 0.</summary>
		public int TcpPort
		{
			get { return listener == null ? 0 : ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <summary>Raised with each UDP packet (the VPM relay poll) that came.</summary>
		public event Action<IPEndPoint> Polled;

		private void Run(ThreadStart loop)
		{
			Thread thread = new Thread(loop);
			thread.IsBackground = true;
			thread.Start();
			threads.Add(thread);
		}

		private void SerialLoop()
		{
			DateTime nextStream = DateTime.Now;
			while (!stopping)
			{
				byte[] request = terminal.Read(20);
				if (request.Length > 0)
				{
					terminal.Write(protocol.Answer(request));
				}
				if (DateTime.Now >= nextStream)
				{
					terminal.Write(protocol.Stream());
					nextStream = DateTime.Now.AddMilliseconds(StreamPeriod);
				}
			}
		}

		private void AcceptLoop()
		{
			while (!stopping)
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
				using (client)
				{
					try
					{
						NetworkStream stream = client.GetStream();
						byte[] buffer = new byte[4096];
						int count;
						while (!stopping && (count = stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							byte[] request = new byte[count];
							Array.Copy(buffer, request, count);
							byte[] reply = protocol.Answer(request);
							stream.Write(reply, 0, reply.Length);
						}
					}
					catch (Exception)
					{
						// the driver went away: wait for the next one
					}
				}
			}
		}

		private void UdpLoop()
		{
			while (!stopping)
			{
				try
				{
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					udp.Receive(ref from);
					Action<IPEndPoint> handler = Polled;
					if (handler != null) handler(from);
				}
				catch (Exception)
				{
					if (stopping) return;
				}
			}
		}

		public void Dispose()
		{
			stopping = true;
			if (listener != null) listener.Stop();
			if (udp != null) udp.Close();
			foreach (Thread thread in threads)
			{
				thread.Join(1000);
			}
			if (terminal != null) terminal.Dispose();
		}
	}
}
