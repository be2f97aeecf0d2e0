using System;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.Entities
{
	/// <summary>
	/// Параметр отчета: имя переменной отчета, описание для пользователя и введенное значение.
	/// </summary>
	[Serializable]
	public class ReportParam
	{
		private readonly Guid reportID;
		private readonly Guid paramID = Guid.NewGuid();
		private string name = string.Empty;
		private string description = string.Empty;
		private string value;

		public ReportParam(Guid reportID)
		{
			this.reportID = reportID;
		}

		public Guid ReportID
		{
			get { return reportID; }
		}

		/// <summary>Идентификатор экземпляра параметра (связывает поле ввода формы с параметром)</summary>
		public Guid ParamID
		{
			get { return paramID; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}
	}
}
