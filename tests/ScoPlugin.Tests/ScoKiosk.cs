using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Tests
{
	/// <summary>
	/// An SCO kiosk stand-in: each request goes out on its own TCP connection (or one the caller keeps) as 0x02, the UTF-8 JSON of 032's
	/// Request (Method, RequestKey, Parameters), 0x03; the answer is read up to its 0x03 and parsed. It checks that
	/// the answer carries the request's Method and RequestKey.
	/// </summary>
	public sealed class ScoKiosk
	{
		private readonly int port;

		public ScoKiosk(int port)
		{
			this.port = port;
		}

		public TcpClient Connect()
		{
			TcpClient client = new TcpClient("127.0.0.1", port);
			client.ReceiveTimeout = 60000;
			return client;
		}

		public JObject Call(MethodType method, object parameters)
		{
			using (TcpClient client = Connect())
				return Call(client.GetStream(), method, parameters);
		}

		/// <summary>One request on a connection the caller keeps open.</summary>
		public static JObject Call(NetworkStream stream, MethodType method, object parameters)
		{
			Guid key = Guid.NewGuid();
			string json = JsonConvert.SerializeObject(new { Method = method, RequestKey = key, Parameters = parameters ?? new object() });
			List<byte> frame = new List<byte> { 0x02 };
			frame.AddRange(Encoding.UTF8.GetBytes(json));
			frame.Add(0x03);
			stream.Write(frame.ToArray(), 0, frame.Count);

			MemoryStream answer = new MemoryStream();
			bool started = false;
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0)
					throw new IOException("the plug-in closed the connection before the end of the answer");
				if (b == 0x02)
				{
					started = true;
					answer.SetLength(0);
				}
				else if (b == 0x03 && started)
					break;
				else if (started)
					answer.WriteByte((byte)b);
			}
			JObject reply = JObject.Parse(Encoding.UTF8.GetString(answer.ToArray()));
			if ((int)reply["Method"] != (int)method || (Guid)reply["RequestKey"] != key)
				throw new InvalidDataException("the answer is not for this request: " + reply);
			return reply;
		}
	}
}
