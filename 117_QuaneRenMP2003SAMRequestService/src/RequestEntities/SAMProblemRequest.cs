/*
 * Extends a request with the logged problem type, message and parse time so the problem list can
 * travel through the remote interface as one serializable object. A null message is stored as an
 * empty string, so Message is never null.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.RequestEntities
{
	/// <summary>
	/// Запрос, который служба не смогла выполнить, с причиной и временем разбора.
	/// </summary>
	[Serializable]
	public class SAMProblemRequest : SAMRequest
	{
		private ProblemRequestType problemType;
		private string message;
		private DateTime parseTime;

		/// <summary>
		/// Passes the request fields to SAMRequest unchanged and keeps only the three problem
		/// fields here.
		/// </summary>
		public SAMProblemRequest(int sAreaId, int systemId, int requestId, RequestType type, DateTime time,
			int itemsCount, IEnumerable<SAMRequestItem> items, int delflag, int updateNumber,
			ProblemRequestType problemType, string message, DateTime parseTime)
			: base(sAreaId, systemId, requestId, type, time, itemsCount, items, delflag, updateNumber)
		{
			this.problemType = problemType;
			this.message = message != null ? message : string.Empty;
			this.parseTime = parseTime;
		}

		/// <summary>
		/// Copies every field of request through its getters, including items, delete flag and
		/// update number, into the full constructor; a null request fails on the first getter.
		/// </summary>
		public SAMProblemRequest(SAMRequest request, ProblemRequestType problemType, string message, DateTime parseTime)
			: this(request.SAreaId, request.SystemId, request.RequestId, request.Type, request.Time, request.ItemsCount,
			request.Items, request.Delflag, request.UpdateNumber, problemType, message, parseTime)
		{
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
