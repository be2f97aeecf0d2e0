/*
 * Turns raw bytes from a connection into HttpRequestPacket objects using a byte-at-a-time state
 * machine. Its state lives in fields, so one request may arrive split across any number of Add
 * calls. Bytes move through the request line, the query parameters, the headers and then
 * Content-Length bytes of body. When the state reaches Eof, a status code is settled, a packet is
 * built, and ResetState clears the fields. The remaining bytes of the same buffer then start the
 * next request. Only the socket ID and endpoint survive a reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;

using System.Net;
using System.Web;

using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.HttpProvider
{
	internal sealed class HttpRequestParser
	{
		/// <summary>
		/// States follow the order of a request. Eof marks a finished request and is handled in the
		/// same loop turn that sets it.
		/// </summary>
		enum ParamType
		{
			Method = 1,
			Url,
			UrlParam,
			UrlValue,
			Version,
			HeaderKey,
			HeaderValue,
			Body,
			Eof,
		}

		internal HttpRequestParser(Guid socketID, IPEndPoint ipEndPoint)
		{
			this.socketID = socketID;
			this.ipEndPoint = ipEndPoint;
		}

		/// <summary>
		/// Returns one packet for each request completed within this chunk, which may be none.
		/// Bytes after the last completed request stay in the fields for the next call. Each byte
		/// is decoded on its own with the given codepage.
		/// </summary>
		internal List<HttpRequestPacket> Add(byte[] buffer, int packetLen, int codepage)
		{
			if (packetLen > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("PacketLength", packetLen, CultureStrings.PacketLengthIsLong);
			}

			List<HttpRequestPacket> packetList = new List<HttpRequestPacket>();
			Encoding encoding = System.Text.Encoding.GetEncoding(codepage);

			int i = 0;
			while (i < packetLen)
			{
				switch (paramType)
				{
					// A space ends the method token. If the token is not one of the seven known
					// names, it is discarded and parsing stays here, so the next token is tried as
					// the method instead. For example, in "FOO /x", "FOO" is dropped and "/x" is
					// tested.
					case ParamType.Method:
						{
							if (buffer[i] == (int)' ')
							{
								i++;
								if (IsMethodNameCorrect(method))
								{
									paramType = ParamType.Url;
								}
								else
								{
									method = "";
								}
							}
							else
							{
								method += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					case ParamType.Url:
						{
							// A '?' switches to query parsing. The URL itself is URL-decoded only
							// when the space before the version arrives.
							if (buffer[i] == (int)'?')
							{
								i++;
								headerKey = "";
								paramType = ParamType.UrlParam;
							}
							else if (buffer[i] == (int)' ')
							{
								i++;
								url = HttpUtility.UrlDecode(url);
								paramType = ParamType.Version;
							}
							else
							{
								url += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					// The key collects until '='. If a space comes first, the key is never added
					// to urlParams.
					case ParamType.UrlParam:
						{
							if (buffer[i] == (int)'=')
							{
								i++;
								headerValue = "";
								paramType = ParamType.UrlValue;
							}
							else if (buffer[i] == (int)' ')
							{
								i++;
								url = HttpUtility.UrlDecode(url);
								paramType = ParamType.Version;
							}
							else
							{
								headerKey += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					case ParamType.UrlValue:
						{
							// Each pair is decoded before it is added. An '&' starts the next key,
							// and a space ends the query and the URL.
							if (buffer[i] == (int)'&')
							{
								i++;
								headerKey = HttpUtility.UrlDecode(headerKey);
								headerValue = HttpUtility.UrlDecode(headerValue);
								urlParams.Add(headerKey, headerValue);
								headerKey = "";
								paramType = ParamType.UrlParam;
							}
							else if (buffer[i] == (int)' ')
							{
								i++;
								headerKey = HttpUtility.UrlDecode(headerKey);
								headerValue = HttpUtility.UrlDecode(headerValue);
								urlParams.Add(headerKey, headerValue);
								url = HttpUtility.UrlDecode(url);
								paramType = ParamType.Version;
							}
							else
							{
								headerValue += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					case ParamType.Version:
						{
							// CR is skipped and LF ends the request line, so both CRLF and a bare
							// LF work.
							if (buffer[i] == (int)13)
							{
								i++;
							}
							else if (buffer[i] == (int)10)
							{
								i++;
								headerKey = "";
								paramType = ParamType.HeaderKey;
							}
							else
							{
								version += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					case ParamType.HeaderKey:
						{
							if (buffer[i] == (int)13)
							{
								i++;
							}
							else if (buffer[i] == (int)10)
							{
								i++;
								if (headers[HttpConst.ContentLength] != null)
								{
									// A missing or zero Content-Length means the request is
									// finished. A negative or non-numeric value forces 411 and
									// finishes the request without reading a body.
									try
									{
										this.bodySize = Convert.ToInt32(headers[HttpConst.ContentLength]);
										if (this.bodySize < 0)
										{
											throw new FormatException();
										}
										paramType = this.bodySize == 0 ? ParamType.Eof : ParamType.Body;
									}
									catch (Exception exc)
									{
										Log.Write(exc);
										paramType = ParamType.Eof;
										statusCode = 411;
									}
								}
								else
								{
									paramType = ParamType.Eof;

								}
							}
							else if (buffer[i] == (int)':')
							{
								i++;
								headerValue = "";
								paramType = ParamType.HeaderValue;
							}
							else if (buffer[i] == (int)' ')
							{
								i++;
								headerValue = "";
								paramType = ParamType.HeaderValue;
							}
							else
							{
								headerKey += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					case ParamType.HeaderValue:
						{
							if (buffer[i] == (int)13)
							{
								i++;
							}
							else if (buffer[i] == (int)10)
							{
								i++;
								// A repeated header name keeps its first value and marks the
								// request 400, but parsing continues.
								if (headers[headerKey] == null)
								{
									headers.Add(headerKey, headerValue);
								}
								else
								{
									statusCode = 400;
								}

								headerKey = "";
								paramType = ParamType.HeaderKey;
							}
							else if (buffer[i] == (int)' ' && headerValue.Length == 0)
							{
								i++;
							}
							else
							{
								headerValue += encoding.GetString(buffer, i++, 1);
							}
							break;
						}
					case ParamType.Body:
						{
							// Copies the smaller of the bytes left in this chunk and the bytes
							// still owed to the body. For example, with 500 bytes left, bodySize
							// 1200 and lastBodyIndex 1000, only 200 are copied. The other 300
							// bytes start the next request.
							int len = packetLen - i < bodySize - lastBodyIndex ? packetLen - i : bodySize - lastBodyIndex;

							byte[] body = EnsureBodyCapacity((byte[])this.entityBody, lastBodyIndex + len);

							try
							{
								Array.Copy(buffer, i, body, lastBodyIndex, len);
								i += len;
								lastBodyIndex += len;
								this.entityBody = body;

								if (lastBodyIndex == bodySize)
								{
									paramType = ParamType.Eof;
								}
							}
							catch (Exception exc)
							{
								Log.Write(exc);
								i += len;
								paramType = ParamType.Eof;
								statusCode = 403;
							}
							break;
						}
					default:
						{
							i++;
							break;
						}
				}

				if (paramType == ParamType.Eof)
				{
					// An absent Host header gives 400 only when the URL lacks
					// HttpConst.HTTPDelimiter.
					if (!this.url.Contains(HttpConst.HTTPDelimiter))
					{
						if (this.headers[HttpConst.Host] == null)
						{
							SetStatusCode(400);
						}
					}

					// SetStatusCode keeps any earlier code, such as 400 or 411, whereas 405 and
					// 403 overwrite it. GET and HEAD drop any body received.
					switch (method.ToUpper())
					{
						case "POST":
							{
								SetStatusCode(200);
								break;
							}
						case "GET":
						case "HEAD":
							{
								SetStatusCode(200);
								this.entityBody = null;
								break;
							}
						case "OPTIONS":
						case "PUT":
						case "DELETE":
						case "TRACE":
							{
								statusCode = 405;
								break;
							}
						default:
							{
								statusCode = 403;
								break;
							}
					}

					try
					{
						HttpRequestPacket packet = new HttpRequestPacket(this.socketID);

						packet.RemoteEndPoint = this.ipEndPoint;
						packet.ResponseStatusCode = this.statusCode;

						// Only 200 and 400 packets carry the parsed request. Any other code sends
						// just the socket ID, endpoint and status.
						if (this.statusCode == 200 || this.statusCode == 400)
						{
							packet.HttpMethod = this.method;
							packet.Url = this.url;
							packet.Headers.Add(this.headers);
							packet.UrlParameters.Add(this.urlParams);

							ParseCookieHeader(packet);

							// Strips HttpConst.HTTP and slashes so that Version can parse the
							// rest. If parsing fails, the catch below replaces the packet with a
							// bare 400.
							this.version = this.version.ToUpper().Replace(HttpConst.HTTP, "").Replace("/", "").Trim();
							packet.ProtocolVersion = new Version(this.version);
							packet.EntityBody = ((byte[])this.entityBody);
						}

						packetList.Add(packet);
					}
					catch (Exception exc)
					{
						Log.Write(exc);
						HttpRequestPacket badPacket = new HttpRequestPacket(this.socketID);
						badPacket.RemoteEndPoint = this.ipEndPoint;
						badPacket.ResponseStatusCode = 400;
						packetList.Add(badPacket);
					}

					// Without this reset, the next request would append to this request's strings
					// and collections.
					this.ResetState();
				}
			}

			return packetList;
		}

		internal void ResetState()
		{
			paramType = ParamType.Method;

			method = string.Empty;
			headerValue = string.Empty;
			headerKey = string.Empty;
			version = string.Empty;
			url = string.Empty;

			this.bodySize = 0;
			this.entityBody = null;
			this.lastBodyIndex = 0;
			this.statusCode = 0;

			this.headers.Clear();
			this.urlParams.Clear();
		}

		#region fields
		ParamType paramType = ParamType.Method;

		string method = string.Empty;
		string headerValue = string.Empty;
		string headerKey = string.Empty;
		string version = string.Empty;
		string url = string.Empty;

		Guid socketID;
		IPEndPoint ipEndPoint;

		int bodySize;
		object entityBody;
		int lastBodyIndex;

		int statusCode;

		#region Collections
		NameValueCollection headers = new NameValueCollection();
		NameValueCollection urlParams = new NameValueCollection();
		#endregion
		#endregion

		#region support methods
		void ParseBody()
		{
			if (this.entityBody != null)
			{
				try
				{
					byte[] body = (byte[])this.entityBody;
					string[] headers = HttpUtility.UrlDecode(body, 0, body.Length, Encoding.UTF8).Split('&');

					foreach (string header in headers)
					{
						string[] temp = header.Split('=');

						if (temp.Length == 2)
						{
							this.urlParams.Add(temp[0].Trim(), temp[1].Trim());
						}
						else
						{
							this.statusCode = 400;
						}
					}
				}
				catch (Exception exc)
				{
                    Log.Write( exc );
					this.statusCode = 400;
				}
			}
		}

		/// <summary>
		/// Grows the body array by doubling, capped at bodySize, and copies only the lastBodyIndex
		/// bytes already filled. With bodySize 10000 and 3000 bytes held, a request for 7000 gives
		/// max(6000, 7000) = 7000. A later request for 10000 gives 14000, which is capped to 10000.
		/// </summary>
		byte[] EnsureBodyCapacity(byte[] body, int required)
		{
			if (body != null && body.Length >= required)
			{
				return body;
			}

			long grown = body == null ? required : Math.Max((long)body.Length * 2, required);
			byte[] result = new byte[(int)Math.Min(grown, (long)bodySize)];

			if (body != null)
			{
				Buffer.BlockCopy(body, 0, result, 0, lastBodyIndex);
			}
			return result;
		}

		/// <summary>
		/// The first code set wins. Later calls are ignored until ResetState zeroes the code.
		/// </summary>
		void SetStatusCode(int code)
		{
			if (this.statusCode == 0)
			{
				this.statusCode = code;
			}
		}

		bool IsMethodNameCorrect(string methodName)
		{
			switch (methodName.ToUpper())
			{
				case "GET":
				case "POST":
				case "HEAD":
				case "PUT":
				case "TRACE":
				case "OPTIONS":
				case "DELETE":
					{
						return true;
					}
				default:
					{
						return false;
					}
			}
		}

		/// <summary>
		/// Splits the decoded Cookie header on ';', and each part on its first '=' only, so values
		/// may contain '='. Parts without '=' are skipped, and names and values are trimmed.
		/// </summary>
		void ParseCookieHeader(HttpRequestPacket requestPacket)
		{
			if (requestPacket == null)
			{
				return;
			}
			if (requestPacket.Headers[HttpConst.Cookie] == null)
			{
				return;
			}

			string[] cookies = HttpUtility.UrlDecode(requestPacket.Headers[HttpConst.Cookie]).Split(';');

			if (cookies.Length == 0)
			{
				return;
			}

			char[] tempdiv = { '=' };

			foreach (string cookie in cookies)
			{
				string[] temp = cookie.Split(tempdiv, 2);

				if (temp.Length == 2)
				{
					System.Net.Cookie newCookie = new System.Net.Cookie(temp[0].Trim(), temp[1].Trim());

					requestPacket.Cookies.Add(newCookie);
				}
			}
		}
		#endregion
	}
}
