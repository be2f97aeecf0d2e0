/*
 * Checks that exceptions and server settings keep their data when copied. CrossBoundary serialises
 * a value with BinaryFormatter into memory and reads it back, the same copy a remoting boundary
 * makes.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.TSServer;
using Xunit;

namespace ServerBase.Tests
{
	public class ServerBaseTests
	{
		static T CrossBoundary<T>(T value)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream())
			{
				formatter.Serialize(stream, value);
				// Rewinding is needed; otherwise Deserialize would start reading at the end of the
				// written data.
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}

		[Fact]
		public void RemoteServiceExceptionFlattensTheInnerChainToPlainMessages()
		{
			Exception cause = new InvalidOperationException("outer", new ArgumentException("inner"));

			// After the trip, both causes are plain Exception objects that carry only their
			// messages, in the same nesting order.
			RemoteServiceException sent = CrossBoundary(ExceptionHelper.CreateException("account refused", cause));

			Assert.Equal("account refused", sent.Message);
			Assert.Equal(typeof(Exception), sent.InnerException.GetType());
			Assert.Equal("outer", sent.InnerException.Message);
			Assert.Equal(typeof(Exception), sent.InnerException.InnerException.GetType());
			Assert.Equal("inner", sent.InnerException.InnerException.Message);
		}

		[Fact]
		public void TSExceptionKeepsItsErrorCodeAcrossRemoting()
		{
			TSException sent = CrossBoundary(new TSException("device busy", 152042));

			Assert.Equal(152042, sent.ErrorCode);
			Assert.Equal("device busy", sent.Message);
			// A TSException built without a code gets 152001.
			Assert.Equal(152001, new TSException("default").ErrorCode);
		}

		[Fact]
		public void MPASPSettingsCloneIsEqualButOwnsItsIndexList()
		{
			Settings settings = new Settings();
			settings.Port = 8080;
			settings.DefaultIndexes.Add("index.html");

			// Clone gives the copy its own DefaultIndexes list. Adding to the copy leaves the
			// original with one entry and makes the two unequal, so Equals compares the list
			// contents.
			Settings copy = (Settings)settings.Clone();
			Assert.Equal(settings, copy);

			copy.DefaultIndexes.Add("default.aspx");
			Assert.Single(settings.DefaultIndexes);
			Assert.NotEqual(settings, copy);
		}
	}
}
