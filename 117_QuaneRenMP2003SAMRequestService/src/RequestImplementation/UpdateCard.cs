/*
 * Applies an update request to one existing card row: the request's item 1 names the row, and
 * items 2 to 7 carry optional new values for client, name, code, payment flag, PIN code and lock
 * flag. Execute loads the row through DCardDbExecutor, stamps it with a fresh update number,
 * overwrites only the columns whose items are present, saves the table and then deletes the
 * request. Each failed check first marks the request as a problem through RequestManager and then
 * aborts by throwing RequestExecutionAbortException.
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
	/// UpdateDCardRequestExecutor.
	/// </summary>
	internal class UpdateCard : RequestExecutorBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateCard"/> class.
		/// </summary>
		/// <param name="request">Request.</param>
		public UpdateCard(SAMRequest request)
			: base(request, RequestType.UpdateCard)
		{
		}
		/// <summary>
		/// Выполняет запрос
		/// </summary>
		public override void Execute()
		{
			SAMRequestItem pkItem = CheckPKRequestItemForEditingDeleting(1, SyncConst.DCard.TableName, SyncConst.DCard.DCardID);
			// A request holding only the key item would change nothing, so it is marked as lacking
			// data and aborted. For example, items {1} stop here, while {1, 4} go on to update
			// just the card code.
			if (Request.Items.Count == 1)
			{
				string message = CultureStrings.RequestDoesntContaintEnoughtDataToBeExecuted;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.NotEnoughDataInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}

			DCardDbExecutor dAL = new DCardDbExecutor(this.ContextManager, false);
			// The key item's raw string value is passed to LoadByID as it is. An empty result is
			// treated below as an absent row rather than as a data shortage.
			DataTable table = dAL.LoadByID(pkItem.Value);
			table.TableName = SyncConst.DCard.TableName;
			if (table.Rows.Count < 1)
			{
				string message = CultureStrings.RequestRowIsAbsence;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.ApplicationError, message);
				throw new RequestExecutionAbortException(Request, message);
			}
			DataRow row = table.Rows[0];
			// Every executed update takes a new value from DataPumpManager for the card table and
			// writes it into the update-number column, even when only one field changes.
			int updateNumber = DataPumpManager.GetNextValue(SyncConst.DCard.TableName);
			row[SyncConst.UpdateNumField] = updateNumber;

			// выбрать из коллекции все элементы запроса, помеченные как необходимые для обновления
			// отсюда и далее невалидные значения полей перехватываются в методах, основанных на классе Convert
			// ClntID
			SAMRequestItem clntIdItem = CheckNonPKRequestItemForEditing(2, SyncConst.DCard.TableName, SyncConst.DCard.ClntID);
			// A missing item leaves the column unchanged. When the item is present, the client id
			// is converted to an int and checked with CheckClientExistence before it is written.
			if (clntIdItem != null)
			{
				int clientId = ConvertToInt(clntIdItem);
				CheckClientExistence(clientId);
				row[SyncConst.DCard.ClntID] = clientId;
			}

			// DCardName
			SAMRequestItem cardNameItem = CheckNonPKRequestItemForEditing(3, SyncConst.DCard.TableName, SyncConst.DCard.DCardName);
			if (cardNameItem != null)
			{
				row[SyncConst.DCard.DCardName] = cardNameItem.Value;
			}

			// DCardCode
			SAMRequestItem cardNumberItem = CheckNonPKRequestItemForEditing(4, SyncConst.DCard.TableName, SyncConst.DCard.DCardCode);
			if (cardNumberItem != null)
			{
				string cardNumber = cardNumberItem.Value;
				row[SyncConst.DCard.DCardCode] = cardNumber;
			}

			// IsPayment
			SAMRequestItem isPaymentItem = CheckNonPKRequestItemForEditing(5, SyncConst.DCard.TableName, SyncConst.DCard.IsPayment);
			if (isPaymentItem != null)
			{
				int isPayment = ConvertToInt(isPaymentItem);
				row[SyncConst.DCard.IsPayment] = isPayment;
			}

			// PINCode
			SAMRequestItem pinCodeItem = CheckNonPKRequestItemForEditing(6, SyncConst.DCard.TableName, SyncConst.DCard.PINCode);
			if (pinCodeItem != null)
			{
				row[SyncConst.DCard.PINCode] = pinCodeItem.Value;
			}

			// Locked
			SAMRequestItem lockedItem = CheckNonPKRequestItemForEditing(7, SyncConst.DCard.TableName, SyncConst.DCard.Locked);
			if (lockedItem != null)
			{
				int locked = ConvertToInt(lockedItem);
				row[SyncConst.DCard.Locked] = locked;
			}

			// Save runs before DeleteRequest, so if saving throws, the request is not deleted.
			dAL.Save(table);
			RequestManager.DeleteRequest(Request);
		}
	}
}
