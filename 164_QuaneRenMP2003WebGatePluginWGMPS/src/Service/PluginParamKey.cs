namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
	/// <summary>
	/// Ключи параметров
	/// </summary>
	public enum PluginParamKey : int
	{
		ProfileID = 1,
		ServerAddress = 2,
		ServerTimeout = 3
	}
}
