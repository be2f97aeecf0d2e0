using System;
using System.Collections;
using System.Runtime.Remoting.Channels;

using QuaneRen.Globals.Service.CompressProvider;
using QuaneRen.Globals.Service.CompressProvider.Consts;

namespace QuaneRen.Globals.Remoting.Sink.CompressSink
{
	/// <summary>
	/// Провайдер клиентского приемника сжатия. Ставится после форматера (BinaryClientFormatterSinkProvider.Next):
	/// сериализованный запрос сжимается перед транспортом, ответ сервера распаковывается.
	/// Алгоритм задается свойством CompressSinkProperties.CompressProviderID.
	/// </summary>
	public class CompressClientSinkProvider : IClientChannelSinkProvider
	{
		private IClientChannelSinkProvider next = null;
		private readonly string compressProviderID;

		public CompressClientSinkProvider(IDictionary properties)
		{
			string providerID = null;
			if (properties != null && properties.Contains(CompressSinkProperties.CompressProviderID))
			{
				object value = properties[CompressSinkProperties.CompressProviderID];
				if (value != null)
					providerID = value.ToString();
			}

			// Проверяем идентификатор сразу, чтобы ошибка настройки была видна при создании канала.
			compressProviderID = StreamCompressor.Get(providerID).ID;
		}

		/// <summary>Конструктор для подключения провайдера через конфигурационный файл remoting.</summary>
		public CompressClientSinkProvider(IDictionary properties, ICollection providerData)
			: this(properties)
		{
		}

		#region IClientChannelSinkProvider Members

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
		{
			IClientChannelSink nextSink = null;
			if (next != null)
			{
				nextSink = next.CreateSink(channel, url, remoteChannelData);
				if (nextSink == null)
					return null;
			}

			return new CompressClientSink(nextSink, compressProviderID);
		}

		public IClientChannelSinkProvider Next
		{
			get { return next; }
			set { next = value; }
		}

		#endregion
	}
}
