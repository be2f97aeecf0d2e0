/*
 * Wraps ClientFormGateway for batches of client-form requests, building it from the given context
 * manager and a permission checker that allows everything. LoadRequests splits the gateway's batch
 * into integral requests, which it returns, and the rest, which it marks as non-integral. The
 * remaining methods pass their arguments straight to the gateway.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.ClientFormDataAccess;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.RequestImplementation;

namespace QuaneRen.MP2003.SAMRequestService.SupportServices
{
	/// <summary>
	/// Менеджер для работы с пакетом запросов от клиентских форм.
	/// </summary>
	internal class ClientFormRequestManager
	{
		#region Members

		private IDbContextManager contextManager;
		private ClientFormGateway gateway;

		#endregion
		#region Constructors

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="contextManager">Менеджер контекста соединения с базой.</param>
		public ClientFormRequestManager(IDbContextManager contextManager)
		{
			// The null check runs before the gateway is built, so the gateway is never created
			// with a null manager.
			if (contextManager == null)
			{
				throw new ArgumentNullException("contextManager");
			}
			this.contextManager = contextManager;
			AllowAllPermissionChecker pc = new AllowAllPermissionChecker();
			gateway = new ClientFormGateway(contextManager, pc);
		}

		#endregion

		/// <summary>
		/// The filtering loop runs inside this call, not during the caller's iteration. The result
		/// is a filled list, and every non-integral item has already been marked through the
		/// gateway when the method returns.
		/// </summary>
		public IEnumerable<SAMClientFormResult> LoadRequests(int topCount)
		{
			IEnumerable<SAMClientFormResult> predResult = gateway.LoadRequests(topCount);
			List<SAMClientFormResult> result = new List<SAMClientFormResult>();
			foreach (SAMClientFormResult item in predResult)
			{
				if (item.IsInIntegralState)
				{
					result.Add(item);
				}
				else
				{
					gateway.MarkRequestAsNonItegrity(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Delegates to the gateway's own handling of requests previously marked as non-integral.
		/// </summary>
		public void MarkBackNonItegrityRequests()
		{
			gateway.MarkBackNonItegrityRequests();
		}

		public void MarkRequestAsProblem(SAMClientFormResult request,
			RequestUpdateNumberCodes updateNumberValue, ProblemRequestType problemType, string message)
		{
			gateway.MarkRequestAsProblem(request, updateNumberValue, problemType, message);
		}

		public bool CheckClientFormItem(int clientFormId, int clientFormItemId)
		{
			return gateway.CheckClientFormItem(clientFormId, clientFormItemId);
		}
		
		public void DeleteRequest(SAMClientFormResult request)
		{
			gateway.DeleteRequest(request);
		}
	}
}
