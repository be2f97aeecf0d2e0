/*
 * Declares a minimal print-service plug-in that the console finds through the assembly-level
 * attribute below. Each new instance stores itself in the static Last, and ConnectToRemoteService
 * records the service it receives before checking its type, so a test can poll Last.Service to
 * learn that a connection reached a plug-in. Its single action, division and event channel give
 * the console something to show; the state channel collection is empty.
 */
using System;
using System.Drawing;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;

[assembly: ManagementConsole.Tests.TestPluginAttribute]

namespace ManagementConsole.Tests
{
	/// <summary>
	/// A plug-in as a server's plug-in assembly declares it, for the plug-in search.
	/// </summary>
	public class TestPlugin : IServicePlugin, IDisposable
	{
		/// <summary>
		/// Static and unlocked: tests set it to null before a connect and poll it from the UI
		/// thread.
		/// </summary>
		public static TestPlugin Last;
		public IRemoteServiceBase Service;
		public bool Disposed;
		public readonly ServiceEventChannel Events = new ServiceEventChannel("Журнал", true, 10);
		readonly DelegatedAction startAction = new DelegatedAction("Запустить", new Bitmap(16, 16), new Bitmap(32, 32), delegate { });

		public TestPlugin() { Last = this; }
		public void SetShellInterface(IShellInterface shellInterface) { }
		public ActionCollection GetActions() { return new ActionCollection(new GUIAction[] { startAction }); }
		public DivisionCollection GetDivisions() { return new DivisionCollection(new Division[] { new TestDivision() }); }
		public ServiceEventChannelCollection GetEventChannels() { return new ServiceEventChannelCollection(new IServiceEventChannel[] { Events }); }
		public ServiceStateChannelCollection GetStateShannels() { return new ServiceStateChannelCollection(new IServiceStateChannel[0]); }
		public SystemType SystemType { get { return SystemType.PrintService; } }
		/// <summary>
		/// Service is stored even when the type check fails, so a non-null Service shows only that
		/// the call happened; the return value carries the type match.
		/// </summary>
		public bool ConnectToRemoteService(IRemoteServiceBase remoteService) { Service = remoteService; return remoteService.SystemType == SystemType.PrintService; }
		public void Disconnect() { Service = null; }
		public void Dispose() { Disposed = true; }
	}

	class TestDivision : Division
	{
		public TestDivision() : base("Журнал", "Журнал", new Bitmap(16, 16), true) { }
		protected override System.Windows.Forms.Control GetControl() { return new System.Windows.Forms.Label(); }
	}

	/// <summary>
	/// Marks the assembly as holding a plug-in for SystemType.PrintService, with the name and
	/// description given by the overrides below.
	/// </summary>
	sealed class TestPluginAttribute : PluginAssemblyAttribute
	{
		public TestPluginAttribute() : base(SystemType.PrintService) { }
		public override string Name { get { return "Test"; } }
		public override string Description { get { return "Test plug-in"; } }
		public override Image Image16x16Bmp { get { return null; } }
		public override Icon Icon { get { return null; } }
	}
}
