namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Application
{
	using CommonUnits;
	using QuaneRen.MP2003.PCashDeskGateways;
	using QuaneRen.MP2003.PCashDeskSys;
	using Entities = QuaneRen.MP2003.Entities;
	using QuaneRen.MP2003.ProcessingGlobals;

	/// <summary>
	/// Holds no state or behaviour; the constructor only allows creation.
	/// </summary>
	internal class ApplicationController
	{
		public ApplicationController()
		{
		}
	}
}
