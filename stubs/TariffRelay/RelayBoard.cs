// Stand-in for a tariff relay: a board of switched channels (1..N) reached over TCP. Each line it gets is a command,
// "ON n", "OFF n" or "RESET" (all off); it answers "OK" or "ERR <reason>" and reports each switch.
//
//   mono bin/TariffRelay.exe PORT [CHANNELS]      (127.0.0.1, 8 channels unless told)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TariffRelay
{
	public sealed class RelayBoard : IDisposable
	{
		private readonly bool[] channels;
		private readonly TcpListener listener;
		private readonly List<string> switches = new List<string>();

		/// <summary>A switch: channel and its new state.</summary>
		public event Action<int, bool> Switched;

		public RelayBoard(int channelCount, IPAddress address, int port)
		{
			channels = new bool[channelCount];
			listener = new TcpListener(address, port);
			listener.Start();
			Thread thread = new Thread(Accept);
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <summary>Whether channel n (1..N) is on.</summary>
		public bool IsOn(int channel)
		{
			lock (channels)
				return channels[channel - 1];
		}

		/// <summary>The switches so far, "n on" / "n off".</summary>
		public string[] Switches
		{
			get { lock (channels) return switches.ToArray(); }
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					Thread thread = new Thread(delegate() { Serve(client); });
					thread.IsBackground = true;
					thread.Start();
				}
			}
			catch (SocketException)
			{
				// the listener is stopped
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
			using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII))
			{
				writer.NewLine = "\n";
				writer.AutoFlush = true;
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null)
						writer.WriteLine(Execute(line.Trim()));
				}
				catch (IOException)
				{
					// the driver went away
				}
			}
		}

		/// <summary>One command; its answer.</summary>
		public string Execute(string command)
		{
			string[] words = command.Split(' ');
			if (words.Length == 1 && words[0] == "RESET")
			{
				for (int n = 1; n <= channels.Length; n++)
					Switch(n, false);
				return "OK";
			}
			int channel;
			if (words.Length != 2 || (words[0] != "ON" && words[0] != "OFF") || !int.TryParse(words[1], out channel))
				return "ERR unknown command";
			if (channel < 1 || channel > channels.Length)
				return "ERR no channel " + words[1];
			Switch(channel, words[0] == "ON");
			return "OK";
		}

		private void Switch(int channel, bool on)
		{
			lock (channels)
			{
				if (channels[channel - 1] == on)
					return;
				channels[channel - 1] = on;
				switches.Add(channel + (on ? " on" : " off"));
			}
			Action<int, bool> handler = Switched;
			if (handler != null)
				handler(channel, on);
		}

		public void Dispose()
		{
			listener.Stop();
		}

		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: TariffRelay PORT [CHANNELS]");
				return 2;
			}
			int count = args.Length > 1 ? int.Parse(args[1]) : 8;
			using (RelayBoard board = new RelayBoard(count, IPAddress.Loopback, int.Parse(args[0])))
			{
				board.Switched += delegate(int channel, bool on) { Console.WriteLine("channel {0}: {1}", channel, on ? "on" : "off"); };
				Console.WriteLine("relay of {0} channels on 127.0.0.1:{1}", count, board.Port);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
