using System;

namespace QuaneRen.MP2003.CommonUnits.PresenterManagement
{
	/// <summary>
	/// Как создаётся презентер: заново для каждого контроллера или один на приложение.
	/// </summary>
	public enum PresenterCreateType
	{
		Create,
		Single
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class PresenterCreateTypeAttribute : Attribute
	{
		private readonly PresenterCreateType createType;

		public PresenterCreateTypeAttribute(PresenterCreateType createType)
		{
			this.createType = createType;
		}

		public PresenterCreateType CreateType
		{
			get { return createType; }
		}
	}
}
