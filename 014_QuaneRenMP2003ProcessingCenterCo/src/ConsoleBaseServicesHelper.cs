using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase
{
	/// <summary>
	/// Services of the console framework that the console program supplies.
	/// </summary>
	public abstract class ConsoleBaseServicesHelper
	{
		private		static	ConsoleBaseServicesHelper instance;

		public		static	ConsoleBaseServicesHelper			Instance
		{
								get { return instance;			}
		}
		public		static	void								Initialize(ConsoleBaseServicesHelper instance)
		{
			ConsoleBaseServicesHelper.instance = instance; 
		}

		/// <summary>
		/// Shows modal forms of the console (and watches their activity).
		/// </summary>
		public abstract		IModalFormController				ModalFormController		{ get; }
	}
}
