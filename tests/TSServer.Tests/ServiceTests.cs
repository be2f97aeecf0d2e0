using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// The service with no cash profile in TSSERVERCFG (qr_ts_service): it answers over remoting as the TS server's
	/// manager; its start on startup keeps the server running while the engine, refusing the empty profile, stays off.
	/// </summary>
	public class NoProfileService : TsService
	{
		public NoProfileService() : base("qr_ts_service", "")
		{
		}
	}

	public class ServiceTests : IClassFixture<NoProfileService>
	{
		private readonly NoProfileService ts;

		public ServiceTests(NoProfileService ts)
		{
			this.ts = ts;
		}

		[Fact]
		public void GetStateAnswersOverRemotingAsTheTsServerManager()
		{
			IRemoteServer server = ts.Server;
			ServerState state = server.GetState();
			Assert.Equal(SystemType.TsServerManager, server.SystemType);
			Assert.False(state.WasDbError);
			Assert.True(state.IsRunning);
		}

		[Fact]
		public void WithoutCashProfileTheEngineStaysOffAndTheServiceRuns()
		{
			Assert.True(TsService.WaitFor(() => ts.Log().Contains("Профиль кассы не задан"), 20), ts.Log());
			ServerState state = ts.Server.GetState();
			Assert.True(state.IsRunning);
			Assert.False(state.IsMainServerLaunched);
		}
	}
}
