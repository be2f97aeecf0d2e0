using QuaneRen.MP2003.TSServer.TSServerPlugin;

// The console (014 PluginManager) finds its plug-ins by this attribute on the assembly.
[assembly: TSServerPluginAttribute]
