/*
 * Compresses each outgoing remoting request and decompresses the reply on the client side. The
 * constructor picks one compressor by provider ID, and every request is compressed with it and
 * tagged with that ID in a transport header. A reply is decompressed only if the server set the
 * same header, using whatever provider ID it names. This happens both in the synchronous path and
 * in the asynchronous path, where this sink pushes itself on the sink stack to receive the reply.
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
	/// Клиентский приемник: сжимает поток запроса и отмечает алгоритм в транспортном заголовке,
	/// распаковывает ответ, если сервер отметил его тем же заголовком.
	/// </summary>
	internal sealed class CompressClientSink : BaseChannelSinkWithProperties, IClientChannelSink
	{
		private readonly IClientChannelSink nextSink;
		private readonly StreamCompressor compressor;

		public CompressClientSink(IClientChannelSink nextSink, string compressProviderID)
		{
			this.nextSink = nextSink;
			this.compressor = StreamCompressor.Get(compressProviderID);
		}

		#region IClientChannelSink Members

		public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
			out ITransportHeaders responseHeaders, out Stream responseStream)
		{
			// The header is set before the next sink runs, so the server can see which provider to
			// decompress with.
			requestStream = CompressRequest(requestHeaders, requestStream);

			nextSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);

			responseStream = DecompressResponse(responseHeaders, responseStream);
		}

		public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg,
			ITransportHeaders headers, Stream stream)
		{
			stream = CompressRequest(headers, stream);

			// Ответ (если он будет) должен вернуться через этот приемник для распаковки.
			sinkStack.Push(this, null);
			nextSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
		}

		public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state,
			ITransportHeaders headers, Stream stream)
		{
			// Called by the sink stack because AsyncProcessRequest pushed this sink; the state
			// pushed there was null and is not used.
			stream = DecompressResponse(headers, stream);
			sinkStack.AsyncProcessResponse(headers, stream);
		}

		public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
		{
			// Форматер пишет в собственный поток, который затем сжимается целиком.
			return null;
		}

		public IClientChannelSink NextChannelSink
		{
			get { return nextSink; }
		}

		#endregion

		private Stream CompressRequest(ITransportHeaders headers, Stream stream)
		{
			Stream compressed = compressor.Compress(stream);
			headers[CompressSinkProperties.TransportHeader] = compressor.ID;
			return compressed;
		}

		/// <summary>
		/// Static and independent of this sink's own compressor: the provider comes from the reply
		/// header, so a reply with no headers, or with no such header, passes through untouched.
		/// </summary>
		private static Stream DecompressResponse(ITransportHeaders headers, Stream stream)
		{
			string providerID = headers == null ? null : headers[CompressSinkProperties.TransportHeader] as string;
			if (providerID == null)
				return stream;

			return StreamCompressor.Get(providerID).Decompress(stream);
		}
	}
}
