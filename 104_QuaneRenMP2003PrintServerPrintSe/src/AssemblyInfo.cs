using QuaneRen.MP2003.PrintServer.PrintServerPlugin;

// The console (014 PluginManager) finds its plug-ins by this attribute on the assembly.
[assembly: PluginAttribute]
