using System.Runtime.CompilerServices;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin;

// The console (014 PluginManager) finds its plug-ins by this attribute on the assembly.
[assembly: ProcessingPluingAttribute]
// The tests drive the plug-in's own server controller.
[assembly: InternalsVisibleTo("ProcessingCenterPlugin.Tests")]
