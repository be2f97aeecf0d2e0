/*
 * Shared web gate contracts: read-only request and response packets, a callback that receives a
 * request together with its response, the worker pool mode, server port and code page settings,
 * and a plugin hook that shows a settings dialog.
 */
using System;
using System.Net;
using System.Collections.Specialized;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.WebGate
{
	#region WebGate global enums
	/// <summary>
	/// How the workers' pool takes requests: all wait for a free worker, or they wait in a queue of QueueSize.
	/// </summary>
	public enum PoolMode { BlockingAll = 1, BlockingQueue = 2 }
	#endregion

	#region WebGate common interfaces
	public interface IHttpRequestPacket
	{
		Guid SocketID { get; }
		bool KeepAlive { get; }
		string[] AcceptTypes { get; }
		string HttpMethod { get; }
		NameValueCollection Headers { get; }
		bool HasEntityBody { get; }
		string ContentType { get; }
		long ContentLength64 { get; }
		Encoding ContentEncoding { get; }
		byte[] EntityBody { get; }
		string[] UserLanguages { get; }
		string Url { get; }
		Version ProtocolVersion { get; }
		System.Collections.Specialized.NameValueCollection UrlParameters { get; }
		System.Net.IPEndPoint RemoteEndPoint { get; }
		String UserAgent { get; }
		CookieCollection Cookies { get;  }
	}

	public interface IHttpResponsePacket
	{
		int StatusCode { get; }
		byte[] EntityBody { get; }
		NameValueCollection Headers { get; }
		CookieCollection Cookies { get;  }
	}

	/// <summary>
	/// Receives both packets of one exchange, so a handler can see the request next to the response
	/// built for it.
	/// </summary>
	public delegate void QueryCallback(IHttpRequestPacket queryPacket, IHttpResponsePacket responsePacket);
	#endregion

	public interface IWGSettingParams
	{
		int ServerPort { get; }
		int Codepage { get; }
	}

	public interface IWebGatePluginSettingsProvider
	{
		/// <summary>
		/// isReadonly asks for a dialog that shows settings without allowing edits; the result is a
		/// standard Windows Forms DialogResult.
		/// </summary>
		DialogResult ShowSettingsDialog(bool isReadonly);
	}
}
