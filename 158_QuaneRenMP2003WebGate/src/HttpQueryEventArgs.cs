using System;
using QuaneRen.MP2003.WebGate.HttpProvider;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Парамтры для события Query.
	/// </summary>
	public class HttpQueryEventArgs:EventArgs
	{
		/// <summary>
		/// Конструктор по умолчанию для класса <see cref="HttpQueryEventArgs"/>.
		/// </summary>		
		public HttpQueryEventArgs(IHttpRequestPacket packet, QueryCallback queryCallback)		
		{
			// Both values are stored as given, without null checks, and cannot be replaced
			// afterwards.
			this.packet = packet;
			this.queryCallback = queryCallback;
		}

		/// <summary>
		/// Пакет запроса.
		/// </summary>
		public IHttpRequestPacket Packet
		{
			get { return packet; }
		}

		/// <summary>
		/// Делегат, который необходимо вызвать, чтобы прислать ответ через провайдер обратно клиенту.
		/// </summary>
		public QueryCallback QueryCallback
		{
			// A handler replies by invoking this delegate. The event arguments hold no reply of
			// their own.
			get { return queryCallback; }
		}

		/// <summary>
		/// Пакет
		/// </summary>
		private IHttpRequestPacket packet;
		/// <summary>
		/// Делегат, который необходимо вызвать, чтобы прислать ответ через провайдер обратно клиенту.
		/// </summary>
		private QueryCallback queryCallback;
	}
}
