#region System usings
#endregion

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Класс описывает внутренний монитор производительности системы.
	/// </summary>
	internal class PerformanceMonitor
	{
	}
}
