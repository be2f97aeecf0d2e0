/*
 * Server counterpart of the client compression sink. A request carrying the compression header is
 * decompressed with the named provider, and that compressor travels on the sink stack so the reply
 * is compressed with the same provider and tagged with its ID. The reply is compressed right away
 * when processing completes, skipped for one-way calls, and deferred to AsyncProcessResponse when
 * the next sink answers asynchronously.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

using QuaneRen.Globals.Service.CompressProvider;
using QuaneRen.Globals.Service.CompressProvider.Consts;

namespace QuaneRen.Globals.Remoting.Sink.CompressSink
{
	/// <summary>
	/// Серверный приемник: распаковывает запрос, помеченный клиентом заголовком сжатия,
	/// и сжимает ответ тем же алгоритмом. Запрос без заголовка передается дальше как есть,
	/// и ответ на него не сжимается.
	/// </summary>
	internal sealed class CompressServerSink : BaseChannelSinkWithProperties, IServerChannelSink
	{
		private readonly IServerChannelSink nextSink;

		public CompressServerSink(IServerChannelSink nextSink)
		{
			this.nextSink = nextSink;
		}

		#region IServerChannelSink Members

		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
			ITransportHeaders requestHeaders, Stream requestStream,
			out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
		{
			string providerID = requestHeaders == null ? null : requestHeaders[CompressSinkProperties.TransportHeader] as string;
			if (providerID == null)
			{
				// Клиент без сжатия.
				return nextSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
					out responseMsg, out responseHeaders, out responseStream);
			}

			StreamCompressor compressor = StreamCompressor.Get(providerID);
			requestStream = compressor.Decompress(requestStream);

			// Pushed before calling on so the stack can route an asynchronous reply back here with
			// the compressor as state; each outcome below either pops or stores this entry.
			sinkStack.Push(this, compressor);
			ServerProcessing processing = nextSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
				out responseMsg, out responseHeaders, out responseStream);

			switch (processing)
			{
				case ServerProcessing.Complete:
					sinkStack.Pop(this);
					responseStream = CompressResponse(compressor, ref responseHeaders, responseStream);
					break;

				case ServerProcessing.OneWay:
					// One-way calls have no reply, so only the stack entry is removed.
					sinkStack.Pop(this);
					break;

				case ServerProcessing.Async:
					// Keeps the compressor on the stack; it comes back as the state argument of
					// AsyncProcessResponse.
					sinkStack.Store(this, compressor);
					break;
			}

			return processing;
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state,
			IMessage msg, ITransportHeaders headers, Stream stream)
		{
			stream = CompressResponse((StreamCompressor)state, ref headers, stream);
			sinkStack.AsyncProcessResponse(msg, headers, stream);
		}

		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state,
			IMessage msg, ITransportHeaders headers)
		{
			// Ответ сжимается целиком после сериализации.
			return null;
		}

		public IServerChannelSink NextChannelSink
		{
			get { return nextSink; }
		}

		#endregion

		/// <summary>
		/// Headers may be null when the next sink sets none, so a new collection is created and
		/// handed back through ref to carry the provider ID.
		/// </summary>
		private static Stream CompressResponse(StreamCompressor compressor, ref ITransportHeaders headers, Stream stream)
		{
			if (headers == null)
				headers = new TransportHeaders();
			Stream compressed = compressor.Compress(stream);
			headers[CompressSinkProperties.TransportHeader] = compressor.ID;
			return compressed;
		}
	}
}
