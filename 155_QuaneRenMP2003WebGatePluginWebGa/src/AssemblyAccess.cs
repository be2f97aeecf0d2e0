using System.Runtime.CompilerServices;

// The web gate tests save the plug-in's settings (MPCashDeskPluginSettings, SettingsMapper) as its dialog saves them.
[assembly: InternalsVisibleTo("WebGate.Tests")]
