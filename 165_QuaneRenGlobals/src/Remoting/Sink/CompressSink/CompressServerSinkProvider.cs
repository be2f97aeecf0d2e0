using System;
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace QuaneRen.Globals.Remoting.Sink.CompressSink
{
	/// <summary>
	/// Провайдер серверного приемника сжатия. Ставится перед форматером
	/// (first.Next = new BinaryServerFormatterSinkProvider()): сжатый запрос распаковывается,
	/// ответ сжимается тем же алгоритмом. Запросы клиентов без сжатия проходят без изменений.
	/// </summary>
	public class CompressServerSinkProvider : IServerChannelSinkProvider
	{
		private IServerChannelSinkProvider next = null;

		public CompressServerSinkProvider()
		{
		}

		/// <summary>Конструктор для подключения провайдера через конфигурационный файл remoting.</summary>
		public CompressServerSinkProvider(IDictionary properties, ICollection providerData)
		{
		}

		#region IServerChannelSinkProvider Members

		public void GetChannelData(IChannelDataStore channelData)
		{
		}

		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			IServerChannelSink nextSink = null;
			if (next != null)
				nextSink = next.CreateSink(channel);

			return new CompressServerSink(nextSink);
		}

		public IServerChannelSinkProvider Next
		{
			get { return next; }
			set { next = value; }
		}

		#endregion
	}
}
