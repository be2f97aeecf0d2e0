/*
 * Declares an internal controller class whose only member is an empty constructor.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Application
{

	internal class ApplicationController
	{
		public ApplicationController()
		{
		}
	}
}
