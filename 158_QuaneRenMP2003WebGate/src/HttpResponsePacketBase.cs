using System;
using System.Collections;
using System.Collections.Specialized;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Реализует хран и запись HTTP заголовков для ответа сервера.
	/// </summary>
	public class HttpResponsePacketBase:IHttpResponsePacket
	{
		private int statusCode;

		/// <summary>
		/// Сущность, которая содержит байтики
		/// </summary>
		private byte[] entityBody;

		/// <summary>
		/// Создает новый экземпляр класса <see cref="HttpResponsePacketBase"/> 
		/// </summary>
		/// <param name="statusCode">
		/// номер запроса
		/// </param>
		public HttpResponsePacketBase(int statusCode):this(statusCode,new NameValueCollection(),null)
		{
		}

		/// <summary>
		/// Создает новый экземпляр класса <see cref="HttpResponsePacketBase"/> 
		/// </summary>
		/// <param name="statusCode">
		/// номер запроса
		/// </param>
		/// <param name="entityBody">
		/// сущность, которая содержит данные
		/// </param>
		public HttpResponsePacketBase(int statusCode, byte[] entityBody):this(statusCode,new NameValueCollection(),entityBody)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="HttpResponsePacketBase"/>
		/// </summary>
		/// <param name="statusCode">
		/// номер ответа
		/// </param>
		/// <param name="headers">
		/// Заголовки ответа
		/// </param>
		/// <param name="entityBody">
		/// содержание ответа.
		/// </param>
		public HttpResponsePacketBase(int statusCode, NameValueCollection headers, byte[] entityBody)
		{
			// The headers field initializer has already run, so SetContentLength can use Headers
			// here. Content-Length is set from the body before the caller's headers are merged in.
			this.statusCode = statusCode;
			this.entityBody = entityBody;
			SetContentLength();
			// A null headers collection is accepted and means no extra headers.
			if(headers!=null)
			{
				// NameValueCollection.Add appends values to keys already present instead of
				// replacing them.
				this.headers.Add(headers);
			}
		}

		/// <summary>
		/// Статусный код ответа
		/// </summary>
		public int StatusCode
		{
			get{return statusCode;}
			set{statusCode = value;}

		}

		/// <summary>
		/// Возвращает тело ответа
		/// </summary>
		public byte[] EntityBody
		{
			get{return entityBody;}
			// Assigning a new array updates Content-Length. Changing bytes inside the current
			// array does not, so a body of a different size must be assigned.
			set
			{
				entityBody = value;
				SetContentLength();		
			}
		}

		private NameValueCollection headers = new NameValueCollection();

		/// <summary>
		/// Возвращает заголовки ответа
		/// </summary>
		public NameValueCollection Headers
		{
			// The live collection is returned, so callers can add headers. Content-Length is
			// adjusted only when the body is set.
			get{return headers;}
		}


		private System.Net.CookieCollection cookies = new System.Net.CookieCollection();

		/// <summary>
		/// Возвращает куки
		/// </summary>
		public System.Net.CookieCollection Cookies
		{
			get { return cookies; }
		}

		private static readonly object hashtableLock = new Object();
		private static Hashtable responceStatus = null;

		/// <summary>
		/// Возвращает статус ответа по номеру ответа состояния.
		/// </summary>
		/// <param name="statusCode">
		/// номер запроса
		/// </param>
		public static string GetStatusForCode(int statusCode)
		{
			// The table is built on first use under the lock, so concurrent first calls fill it
			// only once.
			lock(hashtableLock)
			{
				if(responceStatus == null)
				{
					FillResponceStatusDir();
				}
			
				// The text includes the number, e.g. 404 gives "404 Not Found". Codes not in the
				// table, such as 418, give an empty string.
				return
					responceStatus.ContainsKey(statusCode)?
					responceStatus[statusCode].ToString()
					:
					string.Empty;
			}
		}


		/// <summary>
		/// Only the codes added below are known. The list above is for reference only.
		/// </summary>
		private static void FillResponceStatusDir()
		{
			// B.5 Error Configuration

			// 1xx: Informational - Request received, continuing process 
			//
			// #100 Continue
			// #101 Switching Protocols
			//
			// 2xx: Success - The action was successfully received, 
			//                understood, and accepted.
			//
			// #200 OK
 			// #201 Created
			// #202 Accepted
			// #203 Non-Authoritative Information
 			// #204 No Content
 			// #205 Reset Content
 			// #206 Partial Content
			//
			//                            
			// 3xx: Redirection - Further action must be taken in order to
			//                    complete the request
			//
			// #300 Multiple Choices
			// #301 Moved Permanently
			// #302 Found
			// #303 See Other
			// #304 Not Modified
			// #305 Use Proxy
			// #307 Temporary Redirect 
			//
			//
			// 4xx: Client Error - The request contains bad syntax 
			//                     or cannot be fulfilled
			//
			// #400 Bad Request
			// #401 Unauthorized
			// #402 Payment Required
			// #403 Forbidden
			// #404 Not Found
			// #405 Method Not Allowed
			// #406 Not Acceptable
			// #407 Proxy Authentication Required
			// #408 Request Timeout
 			// #409 Conflict
			// #410 Gone
			// #411 Length Required
			// #412 Precondition Failed
			// #413 Request Entity Too Large
			// #414 Request-URI Too Long
			// #415 Unsupported Media Type
			// #416 Requested Range Not Satisfiable
			// #417 Expectation Failed
			//
			//
			// 5xx: Server Error - The server failed to fulfill an apparently
			//                     valid request
			//
			// #500 Internal Server Error
			// #501 Not Implemented
			// #502 Bad Gateway
			// #503 Service Unavailable
			// #504 Gateway Timeout
 			// #505 HTTP Version Not Supported

			responceStatus = new Hashtable();
			responceStatus.Add(200,"200 Ok");
			responceStatus.Add(201,"201 Created");
			responceStatus.Add(202,"202 Accepted");
			responceStatus.Add(204,"204 No Content");

			responceStatus.Add(301,"301 Moved Permanently");
			responceStatus.Add(302,"302 Redirection");
			responceStatus.Add(304,"304 Not Modified");

			responceStatus.Add(400,"400 Bad Request");
			responceStatus.Add(401,"401 Unauthorized");
			responceStatus.Add(403,"403 Forbidden");
			responceStatus.Add(404,"404 Not Found");
			responceStatus.Add(405,"405 Method Not Allowed");
			responceStatus.Add(411,"411 Length Required");

			responceStatus.Add(500,"500 Internal Server Error");
			responceStatus.Add(501,"501 Not Implemented");
			responceStatus.Add(502,"502 Bad Gateway");
			responceStatus.Add(503,"503 Service Unavailable");
		}

		/// <summary>
		/// A null or empty body removes Content-Length. Otherwise the header holds the byte count,
		/// e.g. "1024" for a 1,024-byte body.
		/// </summary>
		private void SetContentLength()
		{
			if(EntityBody == null)
			{
				Headers.Remove(HttpConst.ContentLength);
				return;
			}

			if(EntityBody.Length == 0)
			{
				Headers.Remove(HttpConst.ContentLength);

				return;
			}

			// Either branch leaves exactly one value under the key.
			if(Headers[HttpConst.ContentLength] == null)
			{
				Headers.Add(HttpConst.ContentLength, EntityBody.Length.ToString());
			}
			else
			{
				Headers[HttpConst.ContentLength] = EntityBody.Length.ToString();
			}
		}
	}
}
