using System;

namespace QuaneRen.MP2003.WebGate {
	/// <summary>
	/// Summary description for HttpHelper.
	/// </summary>
	public class HttpHelper
	{
		/// <summary>
		/// предполагаем url имеет один из вариантов
		/// host
		/// http://host/
		/// http://host/service/
		/// http://host/service/methodname/
		/// host/service/methodname/  
		/// //host/service/methodname/
		/// </summary>
		static char[] segmentsDelimiter = new Char[]{'/'};
		static char[] paramDelimiter = new Char[]{'?'};
		static string[] schemeDelimiter = new string[]{"//"};

		public static string[] GetSegments (string url){
			// разобьем на схема-url
			string [] hosturl = url.Split(paramDelimiter)[0].Split(schemeDelimiter,System.StringSplitOptions.None);

			if (hosturl.Length>2)
				// ошибка сли получилось more then 2
				throw new System.ArgumentException("invalid url format");
			if (hosturl.Length==2)
				url = hosturl[1];
			// отбросим параметры если есть  host/services/method/?param=1
			hosturl = url.Split(paramDelimiter);
			// Only the part before the first '?' is kept.
			url = hosturl[0];
			// разделим на сегменты, зная разделитель / и первый сегмен всегда обозначает host
			hosturl = url.Split (segmentsDelimiter);
			System.Collections.Generic.List <string > segments = new System.Collections.Generic.List <string >();
			// The host name itself is dropped and "/" stands for it, so every result has at least
			// one element.
			segments.Add ("/");
			// host
			if (hosturl.Length==1){
				return segments.ToArray ();
			}
			for (int index = 1; index<hosturl.Length ; index++){

				if (index<hosturl.Length -1){
					segments.Add (hosturl[index]+"/");
				}else if (hosturl[index]!=""){
					// если это последний сегмент, то в этом случае мог быть ситуация
					// host/service/method/ или host/service/method
					segments.Add (hosturl[index]);
				}
			}
			return segments.ToArray ();
		}
		
		/// <summary>
		/// With three or more segments the service is the second-to-last one, so "host/a/b/c" gives
		/// "b". With two segments it is the only path segment, and with just the host it is empty.
		/// </summary>
		public static string GetServiceName (string url){
			string [] segments = GetSegments (url);
			if (segments.Length==1)
				return "";
			if (segments.Length==2)
				return HttpHelper.RemoveLastSlash(segments[1]);
			return HttpHelper.RemoveLastSlash(segments[segments.Length-2]);
		}

		/// <summary>
		/// The method is the last segment, e.g. "method" for "host/service/method/". Fewer than two
		/// path segments give an empty name.
		/// </summary>
		public static string GetMethodName (string url){
		    string [] segments = GetSegments (url);
			if (segments.Length <3)
				return "";
			return HttpHelper.RemoveLastSlash(segments[segments.Length-1]);
		}

	private static string RemoveLastSlash(string val){
		if (val.Length==0)
			return val;
		if (val[val.Length-1]=='/'){
			val = val.Substring (0,val.Length-1);
		}
		return val;
	}
	}
}
