/*
 * Empty internal class whose only member is a parameterless constructor.
 */
namespace QuaneRen.MP2003.TSServer.Service
{
	internal class PerformanceMonitor
    {
        #region Конструкторы
        
		public PerformanceMonitor()
        {
        }

        #endregion
    }
}
