/*
 * Holds the per-connection state for one accepted socket: an ID (a new Guid unless one is passed
 * in), the socket, the request parser assigned to it, a fixed 8192-byte receive buffer and the
 * last-activity time. It also carries a flag saying whether to close after sending.
 */
using System;
using System.Net.Sockets;

namespace QuaneRen.MP2003.WebGate.HttpProvider
{
	class ConnectionInfo
	{
		#region constructors
		internal ConnectionInfo(Socket socket)
			: this(Guid.NewGuid(), socket) { }

		internal ConnectionInfo(Guid socketID, Socket socket)
		{
			this.socketID = socketID;
			this.socket = socket;

			// Starts the activity clock at construction. The property setter lets callers move it
			// forward as traffic arrives.
			this.lastActivityTime = DateTime.Now;
		}
		#endregion

		#region fields
		static internal readonly int DefaultBufferSize = 8192;

		Guid socketID;
		Socket socket;
		HttpRequestParser requestParser;

		/// <summary>
		/// Allocated once per connection and reused for every receive.
		/// </summary>
		byte[] receiveDataBuffer = new byte[DefaultBufferSize];

		DateTime lastActivityTime;

		bool closeAfterSending;
		#endregion

		#region properties
		internal Guid SocketID
		{
			get { return socketID; }
		}

		internal Socket Socket
		{
			get { return socket; }
		}

		internal HttpRequestParser RequestParser
		{
			get { return requestParser; }
			set { requestParser = value; }
		}

		internal DateTime LastActivityTime
		{
			get { return lastActivityTime; }
			set { lastActivityTime = value; }
		}

		internal byte[] ReceiveDataBuffer
		{
			get { return receiveDataBuffer; }
		}

		internal bool CloseAfterSending
		{
			get { return closeAfterSending; }
			set { closeAfterSending = value; }
		}
		#endregion
	}
}
