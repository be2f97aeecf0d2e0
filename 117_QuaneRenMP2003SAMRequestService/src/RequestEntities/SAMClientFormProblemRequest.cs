/*
 * Extends a client form result with the logged problem type, message and parse time, taking the
 * result's fields through the protected copy constructor. A null message is stored as an empty
 * string, so Message is never null; equality is inherited and still compares the key alone.
 */
using System;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;

namespace QuaneRen.MP2003.SAMRequestService.RequestEntities
{
	/// <summary>
	/// Анкета, которую служба не смогла записать, с причиной и временем разбора.
	/// </summary>
	[Serializable]
	public class SAMClientFormProblemRequest : SAMClientFormResult
	{
		private ProblemRequestType problemType;
		private string message;
		private DateTime parseTime;

		/// <summary>
		/// The base copy constructor reads request's fields directly, so a null request fails there
		/// before any field here is set.
		/// </summary>
		public SAMClientFormProblemRequest(SAMClientFormResult request, ProblemRequestType problemType, string message, DateTime parseTime)
			: base(request)
		{
			this.problemType = problemType;
			this.message = message != null ? message : string.Empty;
			this.parseTime = parseTime;
		}

		public ProblemRequestType ProblemType
		{
			get { return problemType; }
		}

		public string Message
		{
			get { return message; }
		}

		public DateTime ParseTime
		{
			get { return parseTime; }
		}
	}
}
