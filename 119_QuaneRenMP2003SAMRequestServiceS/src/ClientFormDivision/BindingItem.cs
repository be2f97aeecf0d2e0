using System.Windows.Forms;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ClientFormDivision
{
	/// <summary>
	/// Дополнительные свойства, необходимые для биндинга
	/// </summary>
	internal class BindingItem : SAMClientFormProblemRequest
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public BindingItem(SAMClientFormProblemRequest request)
			: base((SAMClientFormResult)request, request.ProblemType, request.Message, request.ParseTime)
		{
		}

		/// <summary>
		/// Описание типа проблемы
		/// </summary>
		public string ProblemTypeDescription
		{
			// Text for the grid column, looked up from the problem type code on every read.
			get
			{
				return RequestInfoHelper.GetRequestProblemTypeDescription(ProblemType);
			}
		}

		/// <summary>
		/// Строковое представление времени создания пакета
		/// </summary>
		public string CreateTimeString
		{
			get
			{
				// "G" uses the current culture: short date plus long time, with no fixed layout.
				return FillTime.ToString("G");
			}
		}

		/// <summary>
		/// Строковое представление времени парсинга
		/// </summary>
		public string ParseTimeString
		{
			get
			{
				// Same "G" format as the creation time, so both columns read alike.
				return ParseTime.ToString("G");
			}
		}
	}
}
