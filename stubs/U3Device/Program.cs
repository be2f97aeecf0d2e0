using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns
{
	/// <summary>
	/// Stands in for a U3 device: a COM to TCP/IP converter that connects to the U3 server (153
	/// QuaneRen.Devices.U3), names itself by its device number and pings; the serial device behind it
	/// is whoever types on standard input.
	/// Usage: mono U3Device.exe HOST PORT DEVICE-ID
	/// Frames, either way: 0xAA, operation, length (high, low), data, XOR of operation, length and data.
	/// Sends on connecting: DeviceID (the number, high byte first), then Ping; pings again as often
	/// as the server's PingTimeout says.
	/// Prints what the server sends: "TXD <hex> | <text, control bytes as dots>", "DTR on|off", "BUS8 n", "PINGTIMEOUT n",
	/// and "CONNECTED" / "DISCONNECTED".
	/// Standard input, one a line: "rxd text" (the serial device sent text), "rxdhex 01 02 ..."
	/// (bytes), "ping". Ends on an empty line or end of standard input.
	/// </summary>
	public static class Program
	{
		private const byte Start = 0xAA;
		private const byte OpDeviceID = 0, OpPing = 1, OpRXD = 2, OpTXD = 3, OpDTR = 4, OpBus8 = 5, OpPingTimeout = 6;

		private static TcpClient client;
		private static NetworkStream stream;
		private static readonly object sendGuard = new object();
		private static int pingSeconds = 30;

		public static void Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.WriteLine("usage: U3Device.exe HOST PORT DEVICE-ID");
				return;
			}
			ushort id = ushort.Parse(args[2]);
			client = new TcpClient(args[0], int.Parse(args[1]));
			stream = client.GetStream();
			Console.WriteLine("CONNECTED");
			Send(OpDeviceID, new byte[] { (byte)(id >> 8), (byte)(id & 0xFF) });
			Send(OpPing, new byte[0]);

			Thread reader = new Thread(Receive);
			reader.IsBackground = true;
			reader.Start();
			Thread pinger = new Thread(delegate()
			{
				while (true)
				{
					Thread.Sleep(pingSeconds * 1000);
					Send(OpPing, new byte[0]);
				}
			});
			pinger.IsBackground = true;
			pinger.Start();

			string line;
			while ((line = Console.ReadLine()) != null && line.Length > 0)
			{
				if (line.StartsWith("rxdhex "))
				{
					List<byte> bytes = new List<byte>();
					foreach (string s in line.Substring(7).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
						bytes.Add(Convert.ToByte(s, 16));
					Send(OpRXD, bytes.ToArray());
				}
				else if (line.StartsWith("rxd "))
					Send(OpRXD, Encoding.ASCII.GetBytes(line.Substring(4)));
				else if (line == "ping")
					Send(OpPing, new byte[0]);
				else
				{
					Console.WriteLine("ERROR " + line);
					continue;
				}
				Console.WriteLine("OK");
			}
			client.Close();
		}

		private static void Send(byte op, byte[] data)
		{
			byte[] frame = new byte[data.Length + 5];
			frame[0] = Start;
			frame[1] = op;
			frame[2] = (byte)(data.Length >> 8);
			frame[3] = (byte)(data.Length & 0xFF);
			byte check = (byte)(frame[1] ^ frame[2] ^ frame[3]);
			for (int i = 0; i < data.Length; i++)
			{
				frame[4 + i] = data[i];
				check ^= data[i];
			}
			frame[frame.Length - 1] = check;
			lock (sendGuard)
				stream.Write(frame, 0, frame.Length);
		}

		private static void Receive()
		{
			try
			{
				while (true)
				{
					if (ReadByte() != Start)
						continue;
					byte op = ReadByte();
					byte hi = ReadByte(), lo = ReadByte();
					int length = (hi << 8) | lo;
					byte check = (byte)(op ^ hi ^ lo);
					byte[] data = new byte[length];
					for (int i = 0; i < length; i++)
					{
						data[i] = ReadByte();
						check ^= data[i];
					}
					if (ReadByte() != check)
					{
						Console.WriteLine("BADFRAME op " + op.ToString());
						continue;
					}
					switch (op)
					{
						case OpTXD:
							Console.WriteLine("TXD " + BitConverter.ToString(data).Replace("-", " ") + " | " + Printable(data));
							break;
						case OpDTR:
							Console.WriteLine("DTR " + (data[0] != 0 ? "on" : "off"));
							break;
						case OpBus8:
							Console.WriteLine("BUS8 " + data[0].ToString());
							break;
						case OpPingTimeout:
							pingSeconds = Math.Max(1, (int)data[0]);
							Console.WriteLine("PINGTIMEOUT " + data[0].ToString());
							break;
						default:
							Console.WriteLine("OP " + op.ToString() + " " + BitConverter.ToString(data));
							break;
					}
				}
			}
			catch (Exception)
			{
				Console.WriteLine("DISCONNECTED");
			}
		}

		/// <summary>The bytes as text, control bytes as dots.</summary>
		private static string Printable(byte[] data)
		{
			StringBuilder text = new StringBuilder();
			foreach (byte b in data)
				text.Append(b < 0x20 || b > 0x7E ? '.' : (char)b);
			return text.ToString();
		}

		private static byte ReadByte()
		{
			int b = stream.ReadByte();
			if (b < 0)
				throw new System.IO.EndOfStreamException();
			return (byte)b;
		}
	}
}
