/*
 * Round-trips two message formats through Newtonsoft.Json. A Request keeps its method, key and
 * typed parameters, and a Response built from that method and key keeps the key and its error
 * while Result stays null. A MessageDto is read first with object as its payload type, which
 * yields its type, method and key, and then again as ReqAuthDto; StrData is never written to the
 * JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests;
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response;
using ScoPlugin.Common.BaseTypes.Response.Results;
using SstScoDto;
using MethodType = ScoPlugin.Common.BaseTypes.Enums.MethodType;
using SstScoDto.Requests;
using Xunit;

namespace ScoPlugin.Dto.Tests
{
	public class MessageSerializationTests
	{
		[Fact]
		public void ScoRequestAndResponseKeepMethodKeyAndPayload()
		{
			Guid key = Guid.NewGuid();
			Request<AddArtsParams> request = new Request<AddArtsParams>(MethodType.AddArts, key);
			request.Parameters = new AddArtsParams();
			request.Parameters.Arts = new List<Art>();
			request.Parameters.Arts.Add(new Art { ArtCode = 1005, Barcode = "4810000000017", Qty = 1.25m });

			Request<AddArtsParams> read = JsonConvert.DeserializeObject<Request<AddArtsParams>>(JsonConvert.SerializeObject(request));
			Assert.Equal(MethodType.AddArts, read.Method);
			Assert.Equal(key, read.RequestKey);
			Assert.Equal(1005, read.Parameters.Arts[0].ArtCode);
			Assert.Equal(1.25m, read.Parameters.Arts[0].Qty);

			Response<AddArtsResult> response = new Response<AddArtsResult>(read.Method, read.RequestKey);
			// Only Error is set, so Result must come back as null.
			response.Error = new Error { Key = ErrorType.ArtNotFound, IsUser = true, Message = "нет товара" };
			Response<AddArtsResult> answer = JsonConvert.DeserializeObject<Response<AddArtsResult>>(JsonConvert.SerializeObject(response));
			Assert.Equal(key, answer.RequestKey);
			Assert.Equal(ErrorType.ArtNotFound, answer.Error.Key);
			Assert.Null(answer.Result);
		}

		[Fact]
		public void SstMessageIsReadUntypedFirstThenAsItsPayload()
		{
			MessageDto<ReqAuthDto> message = new MessageDto<ReqAuthDto>();
			message.MessageType = MessageType.Request;
			message.MethodType = SstScoDto.MethodType.EvAuth;
			message.Key = Guid.NewGuid();
			message.Data = new ReqAuthDto { CashierName = "Иванова", IsAuth = true };
			// StrData is filled only to show that serialization leaves it out.
			message.StrData = "not sent";
			string wire = JsonConvert.SerializeObject(message);

			Assert.DoesNotContain("StrData", wire);
			// Reading with object first gives the header before the payload type is known; the
			// same text is then read a second time with the concrete type.
			MessageDto<object> untyped = JsonConvert.DeserializeObject<MessageDto<object>>(wire);
			Assert.Equal(MessageType.Request, untyped.MessageType);
			Assert.Equal(SstScoDto.MethodType.EvAuth, untyped.MethodType);
			Assert.Equal(message.Key, untyped.Key);
			MessageDto<ReqAuthDto> typed = JsonConvert.DeserializeObject<MessageDto<ReqAuthDto>>(wire);
			Assert.Equal("Иванова", typed.Data.CashierName);
			Assert.True(typed.Data.IsAuth);
		}
	}
}
