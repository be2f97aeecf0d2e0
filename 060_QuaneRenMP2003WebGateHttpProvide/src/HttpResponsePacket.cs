/*
 * Serializes a response packet into the bytes sent on the socket: a status line, every header
 * except Set-Cookie, one Set-Cookie line per cookie with its attributes, a blank line, and then
 * the entity body if there is one. The header text is UTF-8 encoded, and lines end with
 * Environment.NewLine. On any exception it logs and returns null, which SendResponse treats as
 * nothing to send.
 */
using System;
using System.Text;
using QuaneRen.MP2003.WebGate;


namespace QuaneRen.MP2003.WebGate.HttpProvider
{
    sealed class HttpResponsePacket : HttpResponsePacketBase
    {
        #region Constructors

        public HttpResponsePacket(int statusCode)
            : base(statusCode, null)
        { 
        }

        #endregion

        public static byte[] CreatePacket(IHttpResponsePacket responsePacket)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                //On Status Line
                sb.Append(HttpConst.HTTPVersion);
                sb.Append(" ");
                // The status text is whatever the base class returns for the packet's code.
                sb.Append(HttpResponsePacketBase.GetStatusForCode(responsePacket.StatusCode));
                sb.Append(Environment.NewLine);

                //On Headers
                foreach (string key in responsePacket.Headers.Keys)
                {
                    // Set-Cookie is left out here and written from the Cookies collection
                    // below, one line per cookie.
                    if(key != HttpConst.SetCookie)
                    {
                        sb.AppendFormat("{0}: {1}", key, responsePacket.Headers[key]);
                        sb.Append(Environment.NewLine);
                    }
                }

                //On cookies
                if (responsePacket.Cookies.Count > 0)
                {
                    // Each cookie goes on its own Set-Cookie line, followed by its own attributes.
                    for (int i = 0; i < responsePacket.Cookies.Count; i++)
                    {
                        sb.Append(HttpConst.SetCookie);
                        sb.Append(": ");
                        sb.Append(responsePacket.Cookies[i].Name);
                        sb.Append("=");
                        sb.Append(responsePacket.Cookies[i].Value);

                        // Empty Domain, Path, Comment and Port values are left out of the cookie
                        // line.
                        if(responsePacket.Cookies[i].Domain != String.Empty)
                            ConcutStrings(sb, HttpConst.Domain, responsePacket.Cookies[i].Domain);
                        if (responsePacket.Cookies[i].Path != String.Empty)
                            ConcutStrings(sb, HttpConst.Path, responsePacket.Cookies[i].Path);
                        if (responsePacket.Cookies[i].Comment != String.Empty)
                            ConcutStrings(sb, HttpConst.Comment, responsePacket.Cookies[i].Comment);
                        if (responsePacket.Cookies[i].Port != String.Empty)
                            ConcutStrings(sb, HttpConst.Port, responsePacket.Cookies[i].Port);
                        // Expires becomes a relative Max-Age in whole seconds, truncated toward
                        // zero. An expiry 90.7 s ahead gives 90, and one already past gives a
                        // negative number.
                        if (responsePacket.Cookies[i].Expires != DateTime.MinValue)
                        {
                            TimeSpan ts = responsePacket.Cookies[i].Expires.Subtract(DateTime.Now);
                            ConcutStrings(sb, HttpConst.MaxAge, ((int)ts.TotalSeconds).ToString());
                        }
                        // Flag attributes pass an empty value, so ConcutStrings writes only the
                        // name.
                        if (responsePacket.Cookies[i].Secure )
                            ConcutStrings(sb, HttpConst.Secure, String.Empty);
                        if (responsePacket.Cookies[i].HttpOnly)
                            ConcutStrings(sb, HttpConst.HttpOnly, String.Empty);
                        sb.Append(Environment.NewLine);
                    }
                }
                
                //On empty line
                sb.Append(Environment.NewLine);
                byte[] headers = Encoding.UTF8.GetBytes(sb.ToString());
                // The body bytes are copied directly after the headers; no Content-Length header
                // is added here.
                if (responsePacket.EntityBody != null)
                {
                    //On message body
                    byte[] buffer = new byte[headers.Length + responsePacket.EntityBody.Length];
                    Array.Copy(headers, 0, buffer, 0, headers.Length);
                    Array.Copy(responsePacket.EntityBody, 0, buffer, headers.Length, responsePacket.EntityBody.Length);
                    return buffer;
                }
                else
                    return headers;
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex);
            }
            return null;
        }

        /// <summary>
        /// Appends "; " and the attribute name, then "=" and the value only when the value is
        /// non-empty. For name "Path" and value "/a" it writes "; Path=/a", and for an empty value
        /// it writes just "; Path".
        /// </summary>
        static void ConcutStrings(StringBuilder destination, string paramName, string paramValue)
        {
            destination.Append("; ");
            destination.Append(paramName);
            if (paramValue != String.Empty)
            {
                destination.Append("=");
                destination.Append(paramValue);
            }
        }
    }
}
