namespace QuaneRen.MP2003.WebGate{

	
	/// <summary>
	/// Содержит набор констант для HTTP
	/// </summary>
	public class HttpConst
	{
		/// <summary>
		/// период проверки соединения с сервером в секундах
		/// </summary>
		public static readonly int ActivityCheckPeriod = 5;
		/// <summary>
		/// Request-line=Method SP Request-URI SP HTTP-Version CRLF 
		/// GET, HEAD, POST,OPTIONS, PUT,DELETE, TRACE
		/// </summary>
		public static readonly string HTTP = "HTTP";
		/// <summary>
		/// Protocol and version token for an HTTP/1.1 start line, e.g. "HTTP/1.1 404 Not Found"
		/// when followed by GetStatusForCode(404).
		/// </summary>
		public static readonly string HTTPVersion = "HTTP/1.1";
		/// <summary>
		/// Method names are const so they can serve as switch case labels. HTTP method tokens are
		/// case-sensitive, so they must stay upper case.
		/// </summary>
		public const string MethodGet = "GET";
		public const string MethodHead = "HEAD";
		public const string MethodPost = "POST";
		public const string MethodOptions = "OPTIONS";
		public const string MethodPut = "PUT";
		public const string MethodDelete = "DELETE";
		public const string MethodTrace = "TRACE";
		/// <summary>
		/// Separator between scheme and host. HttpHelper splits on "//" alone, so it also accepts a
		/// URL that starts with "//" and has no scheme.
		/// </summary>
		public static readonly string HTTPDelimiter = "://";
		/// <summary>
		/// Идентифицирует закрытое соединение сервером.
		/// </summary>
		public static readonly string Closed = "closed";
		/// <summary>
		/// Media type for XML reply bodies.
		/// </summary>
		public static readonly string ResponseContentType ="text/xml";
		#region header Keys
		/// <summary>
		/// date-value = HTTP-date
		/// HTTP-date = rfc1123-date | rfc850-date | asctime-date
		/// rfc1123-date = wkday "," SP date1 SP time SP "GMT"
		/// Sun, 06 Nov 1994 08:49:37 GMT
		/// rfc850-date = weekday "," SP date2 SP time SP "GMT"
		/// Sunday, 06-Nov-94 08:49:37 GMT
		/// </summary>
		public static readonly string Date ="Date";
		/// <summary>
		/// NameValueCollection compares keys case-insensitively by default, which matches HTTP
		/// header names being case-insensitive.
		/// </summary>
		public static readonly string Connection ="Connection";
		public static readonly string KeepAlive ="Keep-Alive";
		/// <summary>
		/// Using MIME-related encoding scheme RFC1521
		/// Accept = "Accept" ":"
		///        #( media-range [ accept-params ] )
		///
		///   media-range    = ( "*" "/" "*"
		///                    | ( type "/" "*" )
		///                    | ( type "/" subtype )
		///                    ) *( ";" parameter )
		///
		///   accept-params  = ";" "q" "=" qvalue *( accept-extension )
		///   accept-extension = ";" token [ "=" ( token | quoted-string ) ]
		///   qvalue         = ( "0" [ "." 0*3DIGIT ] )
		///                  | ( "1" [ "." 0*3("0") ] )
		/// Например, Accept: audio/*; q=0.2, audio/basic
		/// </summary>
		public static readonly string Accept="Accept";
		/// IE: Accept: image/gif, image/x-xbitmap, image/jpeg, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*
		
		public static readonly string Allow="Allow";
		public static readonly string ContentType="Content-Type";
		/// <summary>
		/// HttpResponsePacketBase keeps this header equal to the body length in bytes, or removes
		/// it when there is no body.
		/// </summary>
		public static readonly string ContentLength="Content-Length";
		/// <summary>
		/// Документ нужно будет возвращать в сжатом виде
		/// gzip
		/// compress
		/// deflate
		/// </summary>
		public static readonly string ContentEncoding="Content-Encoding";
		public static readonly string AcceptLanguage = "Accept-Language";
		/// <summary>
		/// Представляет информацию о приложении
		/// Mozilla/4.0 (compatible; MSIE 5.5; Windows NT 5.0)
		/// </summary>
		public static readonly string UserAgent="User-Agent";
		/// <summary>
		/// указывает на политику кэширования клиента для конкретного адреса
		/// пример: Cache-Control: no-cache - документ по этому адресу нужно запрашивать у сервера
		/// </summary>
		public static readonly string CacheControl ="Cache-Control";
		/// <summary>
		/// Заголовок задает интернет-адрес (хост), по которому размещен ресурс
		/// Host ":ДОМЕННОЕ_ИМЯ_ХОСТА":НОМЕР_ПОРТА
		/// </summary>
		public static readonly string Host="Host";
		/// <summary>
		/// Authenticates user with the server
		/// Cookie: userid=221fe022
		/// </summary>
		public static readonly string Cookie="Cookie";
		/// <summary>
		/// Attribute names used inside a Set-Cookie value. All are lower case except HttpOnly.
		/// </summary>
		public static readonly string SetCookie="Set-Cookie";
		public static readonly string Domain="domain";
		public static readonly string Path="path";
		public static readonly string Secure="secure";
		public static readonly string MaxAge="max-age";
		public static readonly string Comment="comment";
		public static readonly string Port="port";
		public static readonly string HttpOnly="HttpOnly";
		#endregion
		
	}

}
