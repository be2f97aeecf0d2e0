// Stand-in for a turnstile reached over TCP. Each line it gets is a command, "OPEN" (stays open until CLOSE),
// "OPEN ms" (closes by itself after ms) or "CLOSE"; it answers "OK" or "ERR <reason>" and reports each open and close.
// "fail" on its input makes it refuse the next command ("ERR jammed").
//
//   mono bin/GateStandIn.exe PORT      (127.0.0.1; 0 takes a free port, printed)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GateStandIn
{
	public sealed class Turnstile : IDisposable
	{
		private readonly TcpListener listener;
		private readonly List<string> events = new List<string>();
		private readonly object guard = new object();
		private bool isOpen;
		private bool failNext;
		private Timer closeTimer;

		/// <summary>An open (true) or a close (false).</summary>
		public event Action<bool> Moved;

		public Turnstile(IPAddress address, int port)
		{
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

		public bool IsOpen
		{
			get { lock (guard) return isOpen; }
		}

		/// <summary>The opens and closes so far, "open" / "close".</summary>
		public string[] Events
		{
			get { lock (guard) return events.ToArray(); }
		}

		/// <summary>The next command is refused.</summary>
		public void FailNext()
		{
			lock (guard)
				failNext = true;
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
			lock (guard)
			{
				if (failNext)
				{
					failNext = false;
					return "ERR jammed";
				}
			}
			if (words.Length == 1 && words[0] == "CLOSE")
			{
				Move(false);
				return "OK";
			}
			if (words[0] == "OPEN" && words.Length <= 2)
			{
				int time = 0;
				if (words.Length == 2 && (!int.TryParse(words[1], out time) || time <= 0))
					return "ERR bad time " + words[1];
				Move(true);
				if (time > 0)
					lock (guard)
						closeTimer = new Timer(delegate { Move(false); }, null, time, Timeout.Infinite);
				return "OK";
			}
			return "ERR unknown command";
		}

		private void Move(bool open)
		{
			lock (guard)
			{
				if (isOpen == open)
					return;
				isOpen = open;
				events.Add(open ? "open" : "close");
			}
			Action<bool> handler = Moved;
			if (handler != null)
				handler(open);
		}

		public void Dispose()
		{
			listener.Stop();
		}

		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: GateStandIn PORT");
				return 2;
			}
			using (Turnstile gate = new Turnstile(IPAddress.Loopback, int.Parse(args[0])))
			{
				gate.Moved += delegate(bool open) { Console.WriteLine(open ? "OPEN" : "CLOSE"); };
				Console.WriteLine("PORT {0}", gate.Port);
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (line.Trim() == "fail")
						gate.FailNext();
				}
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
