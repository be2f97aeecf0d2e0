/*
 * Request parameter that receives text and keeps it as a DateTime. SetValue rejects null with
 * ArgumentNullException and text DateTimeHelper does not accept with ArgumentOutOfRangeException;
 * otherwise it stores the parsed date.
 */
using System;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class StringDateTimeParam: RequestParameter
	{
		public StringDateTimeParam(string eName, RequestSet eAvailableSet, bool eIsMandatory, bool eIsUrlParameter) : base(eName, RequestParameterType.String, eAvailableSet, eIsMandatory, eIsUrlParameter)
		{}

		/// <summary>
		/// Until SetValue succeeds, DateTimeValue returns the moment this object was created.
		/// </summary>
		private DateTime dateTimeValue = DateTime.Now;

		public DateTime DateTimeValue
		{
			get
			{
				return dateTimeValue;
			}
		}

		protected override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new ArgumentNullException("newValue");
			}

			if (!DateTimeHelper.IsFormatCorrect(newValue))
			{
				throw new ArgumentOutOfRangeException("newValue");
			}

			dateTimeValue = DateTimeHelper.LogToDate(newValue);
		}
	}
}
