using System.Runtime.CompilerServices;
using QuaneRen.MP2003.MPASPServer;

// The console (014 PluginManager) finds its plug-ins by this attribute on the assembly.
[assembly: PluginAttribute]
// The tests drive the plug-in's own alias checks.
[assembly: InternalsVisibleTo("MPASPServer.Tests")]
