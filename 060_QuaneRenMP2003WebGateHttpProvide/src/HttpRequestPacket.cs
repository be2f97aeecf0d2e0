using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using QuaneRen.MP2003.WebGate;

namespace QuaneRen.MP2003.WebGate.HttpProvider
{
	internal sealed class HttpRequestPacket : IHttpRequestPacket
	{
		#region Private Members

		Guid socketID;

		string method;
		NameValueCollection headers = new NameValueCollection();
		Version version;

		string url;
		NameValueCollection urlParams = new NameValueCollection();

		byte[] entityBody;

		IPEndPoint remoteEndPoint;
		CookieCollection cookies = new CookieCollection();

		int responseStatusCode;
		char[] delimiter = new char[] { ',' };
		
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="socketID">ID of connection that packet has come.</param>
		public HttpRequestPacket(Guid socketID)
		{
			this.socketID = socketID;
		}
		
		#endregion

		#region IHttpRequestPacket Members

		/// <summary>
		/// ID of connection that packet has come.
		/// </summary>
		public Guid SocketID
		{
			get { return socketID; }
		}

		/// <summary>
		/// Query with "keep-alive" header value.
		/// </summary>
		public bool KeepAlive
		{
			get
			{
				// A missing Connection header counts as not keep-alive, even for HTTP/1.1
				// requests. The comparison ignores case.
				if (headers[HttpConst.Connection] == null)
					return false;
				else
					return headers[HttpConst.Connection].ToUpper() == HttpConst.KeepAlive.ToUpper();
			}
		}

		/// <summary>
		/// Returns an array containing the names of the MIME types that
		/// are acceptable to the client.
		/// </summary>
		public string[] AcceptTypes
		{
			get
			{
				// Values are split on commas only. Spaces and quality parameters such as ";q=0.8"
				// stay in each entry.
				if (headers[HttpConst.Accept] != null)
					return headers[HttpConst.Accept].Split(delimiter);
				else
					return new string[] { };
			}
		}

		/// <summary>
		/// The HTTP method specified by the client -
		/// is always either GET, HEAD, or POST.
		/// </summary>
		public string HttpMethod
		{
			get { return method; }
			internal set { method = value; }
		}

		/// <summary>
		/// The HTTP headers in the request.
		/// </summary>
		public NameValueCollection Headers
		{
			get { return headers; }
		}

		/// <summary>
		/// Is there any data passed in the message body.
		/// </summary>
		public bool HasEntityBody
		{
			get
			{
				if (entityBody == null)
					return false;
				else
					return entityBody.Length > 0;
			}
		}

		/// <summary>
		/// The MIME type of the body data included in the request.
		/// </summary>
		public string ContentType
		{
			get { return headers[HttpConst.ContentType]; }
		}

		/// <summary>
		/// Length of the body data included in the request.
		/// </summary>
		public long ContentLength64
		{
			get
			{
				// Returns -1 when the header is absent. A value that is present but cannot be
				// parsed returns 0, because TryParse sets result to 0 on failure.
				if (headers[HttpConst.ContentLength] == null)
					return -1;
				long result;
				Int64.TryParse(headers[HttpConst.ContentLength], out result);
				return result;
			}
		}

		/// <summary>
		/// The contents of the HTTP content-encoding field.
		/// </summary>
		public Encoding ContentEncoding
		{
			// Always the system default encoding, whatever Content-Type says.
			get { return Encoding.Default; }
		}

		/// <summary>
		/// Passed in body data included in the request.
		/// </summary>
		public byte[] EntityBody
		{
			get { return entityBody; }
			internal set { entityBody = value; }
		}

		/// <summary>
		/// Array of values set in the HTTP Accept-Language header.
		/// </summary>
		public string[] UserLanguages
		{
			get
			{
				if (headers[HttpConst.AcceptLanguage] != null)
					return headers[HttpConst.AcceptLanguage].Split(delimiter);
				else
					return null;
			}
		}

		/// <summary>
		/// Request URL.
		/// </summary>
		public string Url
		{
			get
			{
				// A URL that already contains the delimiter is returned as is. Otherwise the Host
				// header is placed in front. For example, Host "a:8080" and url "/x" give "http" +
				// delimiter + "a:8080/x".
				if (url.Contains(HttpConst.HTTPDelimiter))
					return url;

				string hostHeader = this.Headers.Get(HttpConst.Host);
				if (hostHeader == null)
					return url;
				return (HttpConst.HTTP.ToLower() + HttpConst.HTTPDelimiter + hostHeader.Trim() + url);
			}
			internal set { url = value; }
		}

		/// <summary>
		/// HTTP protocol version of the request.
		/// </summary>
		public Version ProtocolVersion
		{
			get { return version; }
			internal set { version = value; }
		}

		/// <summary>
		/// Collection of request GET params.
		/// </summary>
		public NameValueCollection UrlParameters
		{
			get { return urlParams; }
		}

		public IPEndPoint RemoteEndPoint
		{
			get { return remoteEndPoint; }
			internal set { remoteEndPoint = value; }
		}

		/// <summary>
		/// Value of the User-Agent header.
		/// </summary>
		public string UserAgent
		{
			get { return headers[HttpConst.UserAgent]; }
		}

		/// <summary>
		/// Cookies of the request.
		/// </summary>
		public CookieCollection Cookies
		{
			get { return cookies; }
		}

		internal int ResponseStatusCode
		{
			get { return responseStatusCode; }
			set { responseStatusCode = value; }
		}

		#endregion
	}
}
