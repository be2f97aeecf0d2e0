/*
 * Applies an update request to one existing client row, keyed by the request's item 1, with
 * optional new values in items 2 to 7 for group, name, birthday, lock flag, e-mail and phone.
 * Execute converts the key to an int, loads the row through ClientDbExecutor, stamps a fresh
 * update number, writes only the fields that are present, saves, and then deletes the request.
 * Each failed check marks the request as a problem and throws RequestExecutionAbortException
 * before Save is reached, so the row stays unsaved.
 */
using System;
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.DbExecutors;

namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
	/// <summary>
	/// UpdateClientRequestExecutor.
	/// </summary>
	internal class UpdateClient : RequestExecutorBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateClient"/> class.
		/// </summary>
		/// <param name="request"></param>
		public UpdateClient(SAMRequest request)
			: base(request, RequestType.UpdateClient)
		{
		}

		/// <summary>
		/// Выполняет запрос
		/// </summary>
		public override void Execute()
		{
			SAMRequestItem clientItem = CheckPKRequestItemForEditingDeleting(1, SyncConst.Clnt.TableName, SyncConst.Clnt.ClntID);
			// With only the key item present there is nothing to change, so the request is marked
			// as lacking data and aborted before any database access.
			if (Request.Items.Count == 1)
			{
				string message = CultureStrings.RequestDoesntContaintEnoughtDataToBeExecuted;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.NotEnoughDataInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}

			// The key goes through ConvertToInt before the lookup, unlike the card update, which
			// passes the raw string to LoadByID.
			int id = ConvertToInt(clientItem);
			ClientDbExecutor clientExecutor = new ClientDbExecutor(this.ContextManager, false);
			DataTable table = clientExecutor.LoadByID(id);
			table.TableName = SyncConst.Clnt.TableName;
			// If no row exists for the id, the request is recorded as an application error rather
			// than as a data shortage.
			if (table.Rows.Count < 1)
			{
				string message = CultureStrings.RequestRowIsAbsence;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.ApplicationError, message);
				throw new RequestExecutionAbortException(Request, message);
			}
			DataRow row = table.Rows[0];
			int updateNumber = DataPumpManager.GetNextValue(SyncConst.Clnt.TableName);
			// The update number is written before any field. Every executed request therefore gets
			// a new number, whichever of items 2 to 7 it carries.
			row[SyncConst.UpdateNumField] = updateNumber;

			// выбрать из коллекции все элементы запроса, помеченные как необходимые для обновления
			// отсюда и далее невалидные значения полей перехватываются в методах, основанных на классе Convert
			// ClntGrpID
			SAMRequestItem clientGroupItem = CheckNonPKRequestItemForEditing(2, SyncConst.Clnt.TableName, SyncConst.Clnt.ClntGrpID);
			// The group id is checked with CheckGroupExistence before it is written. A failing
			// check aborts the request, and the row is never saved.
			if (clientGroupItem != null)
			{
				int groupId = ConvertToInt(clientGroupItem);
				CheckGroupExistence(groupId);
				row[SyncConst.Clnt.ClntGrpID] = groupId;
			}

			// ClntName
			SAMRequestItem nameItem = CheckNonPKRequestItemForEditing(3, SyncConst.Clnt.TableName, SyncConst.Clnt.ClntName);
			if (nameItem != null)
			{
				row[SyncConst.Clnt.ClntName] = nameItem.Value;
			}

			// ClntBirthday
			SAMRequestItem birthdayItem = CheckNonPKRequestItemForEditing(4, SyncConst.Clnt.TableName, SyncConst.Clnt.ClntBirthday);
			if (birthdayItem != null)
			{
				DateTime birthday = ConvertToDateTime(birthdayItem);
				// The birthday is parsed by ConvertToDateTime and stored in the form returned by
				// DateTimeHelper.ToLogDate, not as the raw request string.
				row[SyncConst.Clnt.ClntBirthday] = QuaneRen.Globals.DateTimeHelper.ToLogDate(birthday);
			}
			
			// IsLocked
			SAMRequestItem isLockedItem = CheckNonPKRequestItemForEditing(5, SyncConst.Clnt.TableName, SyncConst.Clnt.IsLocked);
			if (isLockedItem != null)
			{
				int isLocked = ConvertToInt(isLockedItem);
				row[SyncConst.Clnt.IsLocked] = isLocked;
			}

			// PrimaryEmail
			SAMRequestItem primaryEmailItem = CheckNonPKRequestItemForEditing(6, SyncConst.Clnt.TableName, SyncConst.Clnt.PrimaryEmail);
			if (primaryEmailItem != null)
			{
				row[SyncConst.Clnt.PrimaryEmail] = primaryEmailItem.Value;
			}
			
			// PrimaryPhone
			SAMRequestItem primaryPhoneItem = CheckNonPKRequestItemForEditing(7, SyncConst.Clnt.TableName, SyncConst.Clnt.PrimaryPhone);
			if (primaryPhoneItem != null)
			{
				row[SyncConst.Clnt.PrimaryPhone] = primaryPhoneItem.Value;
			}
			
			// Deletion follows a successful save, so an exception from Save leaves the request in
			// place.
			clientExecutor.Save(table);
			RequestManager.DeleteRequest(Request);
		}
	}
}
