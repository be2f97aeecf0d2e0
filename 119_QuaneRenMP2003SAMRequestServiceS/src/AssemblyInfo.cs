using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin;

// The console (014 PluginManager) finds its plug-ins by this attribute on the assembly.
[assembly: RequestServicePluginAttribute]
