/*
 * Applies a company update request by one of two routes. If the request carries a company id (item
 * 12), the stored row is loaded by id, optional registry and tax numbers are checked against it,
 * and the sent fields are written. Otherwise both numbers are required to find the company. A
 * match is updated only if the settings allow it; no match creates a new company from the request.
 * Every failure marks the request as a problem and throws RequestExecutionAbortException, and
 * every success ends by deleting the request.
 */
using System;
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;

namespace QuaneRen.MP2003.SAMRequestService.RequestImplementation
{
	/// <summary>
	/// UpdateCompanyRequestExecutor.
	/// </summary>
	internal class UpdateCompany : RequestExecutorBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateCompany"/> class.
		/// </summary>
		/// <param name="request">Request.</param>
		public UpdateCompany(SAMRequest request)
			: base(request, RequestType.UpdateCompany)
		{
		}
		/// <summary>
		/// Выполняет запрос
		/// </summary>
		public override void Execute()
		{
			// если есть ID компании, то в таблице Company находим соотв. ей строку, например, если
			// не передана группа компании, то эта строка у найденой записи не меняется
			SAMRequestItem idItem = Request.Items.GetItemByKey(12);
			
			// Item 12 carries the company id. When it is present, the row is found by id;
			// otherwise it is looked up by registry and tax numbers, and that path may also create
			// a new company.
			if (idItem != null)
			{
				int ID = ConvertToInt(idItem);
				ExecuteWithCompanyId(ID);
			}
			else
			{
				ExecuteRequestWithoutCompanyId();
			}
		}

		/// <summary>
		/// Checks that the given registry and tax numbers match the stored company, then writes the
		/// request's other fields to its row as ProceedCompanyRowUpdate does.
		/// </summary>
		private void ExecuteWithCompanyId(int companyId)
		{
			CompanyDbExecutor dbexec = new CompanyDbExecutor(this.ContextManager, false);
			DataTable srcTable = dbexec.LoadById(companyId);

			// An unknown id is reported with the id placed into the message and the
			// wrong-company-id problem type.
			if (srcTable.Rows.Count < 1)
			{
				string message = String.Format(CultureStrings.CompanyWithSuchIdDoNotExists, companyId);
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.WrongDCompanyIDInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}
			srcTable.TableName = SyncConst.Company.TableName;
			DataRow companyRow = srcTable.Rows[0];
			SAMRequestItem registryItem = Request.Items.GetItemByKey(7);
			SAMRequestItem taxNumberItem = Request.Items.GetItemByKey(8);
			// Registry and tax numbers are optional on this path, but if either is sent, both must
			// be present and must match the stored row. For example, a request with item 7 but no
			// item 8 aborts in the check.
			if (registryItem != null || taxNumberItem != null)
			{
				CheckRegistryAndTaxNumbersByCopmanyId(companyRow, registryItem, taxNumberItem);
			}

			// Registry and tax numbers are only compared, never written, because
			// ProceedCompanyRowUpdate touches only items 1 to 6, 11 and 13.
			ProceedCompanyRowUpdate(companyRow);
			dbexec.Save(srcTable);
			RequestManager.DeleteRequest(Request);
		}
		
		private void ExecuteRequestWithoutCompanyId()
		{
			SAMRequestItem regNumberItem = Request.Items.GetItemByKey(7);
			SAMRequestItem taxNumberItem = Request.Items.GetItemByKey(8);
				
			// Without an id, both numbers are needed to find the company, so a missing one aborts
			// before any database access.
			if (regNumberItem == null 
				|| taxNumberItem == null)
			{
				string message = CultureStrings.RequestDoNotContainsBothRegistryAndTaxNumberFields;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.MissingRegistryNumberAndTaxNumberFieldsForCompanyUpdate, message);
				throw new RequestExecutionAbortException(Request, message);
			}

			CompanyDbExecutor dbexec = new CompanyDbExecutor(this.ContextManager, false);
			DataTable srcTable = dbexec.LoadByRegistryAndTaxNumbers(regNumberItem.Value, taxNumberItem.Value);
			// When several rows match, only the first one is updated.
			if (srcTable.Rows.Count > 0)
			{
				// company with such parameters exists
				if (Settings.NeedToUpdateByRegisterAndTaxNumber)
				{
					srcTable.TableName = SyncConst.Company.TableName;
					DataRow row = srcTable.Rows[0];
					ProceedCompanyRowUpdate(row);
					dbexec.Save(srcTable);
					RequestManager.DeleteRequest(Request);

					return;
				}

				string message = CultureStrings.UpdateCompanyrequestWithoutIdCanNotBeExecutedDueToSettings;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.WrongDCompanyIDInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}
			// When nothing matches, the request becomes a new company, which the profile check
			// must allow for the company table.
			CheckAbilityToCreateRecordDueToProfile(SyncConst.Company.TableName);

			SAMRequestItem companyGroupIdItem = CheckNonPKREquestItemForCreating(13, false);
			int companyGroupId;
			if (companyGroupIdItem != null)
			{
				companyGroupId = ConvertToInt(companyGroupIdItem);
			}
			else
			{
				// Without item 13, the configured default group is used. In either case the group
				// must exist before creation goes on.
				companyGroupId = Settings.DefaultCompanyGroupId;
			}

			CheckCompanyGroupExistence(companyGroupId);

			// Items 1 and 11 are fetched with true and then read without a null check. The other
			// text fields stay null when their items are absent.
			SAMRequestItem companyNameItem = CheckNonPKREquestItemForCreating(1, true);
			string companyName = companyNameItem.Value;
			SAMRequestItem companySNameItem = CheckNonPKREquestItemForCreating(2, false);
			string companySName = null;
			if (companySNameItem != null)
			{
				companySName = companySNameItem.Value;
			}
			SAMRequestItem certificateNumberItem = CheckNonPKREquestItemForCreating(3, false);
			string certificateNumber = null;
			if (certificateNumberItem != null)
			{
				certificateNumber = certificateNumberItem.Value;
			}
			SAMRequestItem mailAddressItem = CheckNonPKREquestItemForCreating(4, false);
			string mailAddress = null;
			if (mailAddressItem != null)
			{
				mailAddress = mailAddressItem.Value;
			}
			SAMRequestItem juridicalAddressItem = CheckNonPKREquestItemForCreating(5, false);
			string juridicalAddress = null;
			if (juridicalAddressItem != null)
			{
				juridicalAddress = juridicalAddressItem.Value;
			}
			SAMRequestItem phonesItem = CheckNonPKREquestItemForCreating(6, false);
			string phones = null;
			if (phonesItem != null)
			{
				phones = phonesItem.Value;
			}
			SAMRequestItem payVATItem = CheckNonPKREquestItemForCreating(11, true);
			// Any positive integer counts as a VAT payer: "1" gives true, while "0" or "-1" give
			// false.
			bool isVATPayer = (ConvertToInt(payVATItem) > 0);

			int updateNumber = DataPumpManager.GetNextValue(SyncConst.Company.TableName);

			using (IDbAccessContext context = this.ContextManager.CreateContext())
			{
				// The new primary key is reserved in the same context that writes the row through
				// UpdateDir. The request is deleted before that context is disposed.
				int id = context.ReservePK(SyncConst.Company.TableName, SyncConst.Company.CompanyID);
				Company company = new Company(id,
					companyGroupId,
					null,
					companyName,
					companySName,
					certificateNumber,
					mailAddress,
					juridicalAddress,
					phones,
					regNumberItem.Value,
					taxNumberItem.Value,
					isVATPayer,
					updateNumber);

				DataTable table = CompanyDataMapper.CreateTable(company, 0);
				context.UpdateDir(table);
				RequestManager.DeleteRequest(Request); 
			}
		}
		
		/// <summary>
		/// Stamps the row with a fresh company update number, then overwrites each column whose
		/// item is present and leaves the rest as loaded. Both the id path and the
		/// registry-and-tax-number path use it.
		/// </summary>
		private void ProceedCompanyRowUpdate(DataRow companyRow)
		{
			// UpdateNumber
			int updateNumber = DataPumpManager.GetNextValue(SyncConst.Company.TableName);
			companyRow[SyncConst.UpdateNumField] = updateNumber;

			// выбрать из коллекции все элементы запроса, помеченные как необходимые для обновления
			// отсюда и далее невалидные значения полей перехватываются в методах, основанных на классе Convert
			// CompanyName
			SAMRequestItem companyNameItem = CheckNonPKRequestItemForEditing(1, SyncConst.Company.TableName, SyncConst.Company.CompanyName);
			if (companyNameItem != null)
			{
				companyRow[SyncConst.Company.CompanyName] = companyNameItem.Value;
			}
			// CompanyShortName
			SAMRequestItem shortCompanyNameItem = CheckNonPKRequestItemForEditing(2, SyncConst.Company.TableName, SyncConst.Company.CompanySName);
			if (shortCompanyNameItem != null)
			{
				companyRow[SyncConst.Company.CompanySName] = shortCompanyNameItem.Value;
			}
			// CertificateNum
			SAMRequestItem certificateNumberItem = CheckNonPKRequestItemForEditing(3, SyncConst.Company.TableName, SyncConst.Company.CertificateNum);
			if (certificateNumberItem!= null)
			{
				companyRow[SyncConst.Company.CertificateNum] = certificateNumberItem.Value;
			}
			// MailAddr
			SAMRequestItem mailAddressItem = CheckNonPKRequestItemForEditing(4, SyncConst.Company.TableName, SyncConst.Company.MailAddr);
			if (mailAddressItem != null)
			{
				companyRow[SyncConst.Company.MailAddr] = mailAddressItem.Value;
			}
			// JuridicalAddr
			SAMRequestItem juridicalAddressItem = CheckNonPKRequestItemForEditing(5, SyncConst.Company.TableName, SyncConst.Company.JuridicalAddr);
			if (juridicalAddressItem != null)
			{
				companyRow[SyncConst.Company.JuridicalAddr] = juridicalAddressItem.Value;
			}
			// Phones
			SAMRequestItem phonesItem = CheckNonPKRequestItemForEditing(6, SyncConst.Company.TableName, SyncConst.Company.Phones);
			if (phonesItem != null)
			{
				companyRow[SyncConst.Company.Phones] = phonesItem.Value;
			}
			// PayVAT
			SAMRequestItem payVATItem = CheckNonPKRequestItemForEditing(11, SyncConst.Company.TableName, SyncConst.Company.PayVAT);
			if (payVATItem != null)
			{
				int payVAT = ConvertToInt(payVATItem);
				companyRow[SyncConst.Company.PayVAT] = payVAT;
			}

			// CompanyGrpID
			SAMRequestItem companyGroupItem = CheckNonPKRequestItemForEditing(13, SyncConst.Company.TableName, SyncConst.Company.CompanyGrpID);
			if (companyGroupItem != null)
			{
				int groupId = ConvertToInt(companyGroupItem);
				// The group is checked before it is written. A bad group aborts the request with
				// the row partly changed in memory, but the row is never saved.
				CheckCompanyGroupExistence(groupId);
				companyRow[SyncConst.Company.CompanyGrpID] = groupId;
			}
		}
		
		/// <summary>
		/// Requires both numbers. Each stored value is compared as its ToString() text against the
		/// item value using exact, case-sensitive string equality, so a stored 123 against "0123"
		/// aborts as a mismatch.
		/// </summary>
		private void CheckRegistryAndTaxNumbersByCopmanyId(DataRow companyRow, SAMRequestItem registryItem, SAMRequestItem taxNumberItem)
		{
			if (registryItem == null || taxNumberItem == null)
			{
				string message = CultureStrings.OneOfAmongRegistryOrTaxNumberFieldsISNull;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.MissingRegistryNumberAndTaxNumberFieldsForCompanyUpdate, message);
				throw new RequestExecutionAbortException(Request, message);
			}
			if (companyRow[SyncConst.Company.RegistryNum].ToString() != registryItem.Value)
			{
				string message = CultureStrings.RegistryFieldHasInvalidValueInRequestWithCompanyId;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.WrongDCompanyIDInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}
			if (companyRow[SyncConst.Company.TaxIdentNum].ToString() != taxNumberItem.Value)
			{
				string message = CultureStrings.TaxNumberFieldHasInvalidValueInRequestWithCompanyId;
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.WrongDCompanyIDInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}
		}
		
		/// <summary>
		/// Loads the group by id and aborts with a formatted message if no row comes back. The
		/// problem type is the same wrong-company-id type used for a bad company id.
		/// </summary>
		private void CheckCompanyGroupExistence(int groupId)
		{
			CompanyGrpDbExecutor companyGroupDbExecutor = new CompanyGrpDbExecutor(this.ContextManager, false);
			DataTable table = companyGroupDbExecutor.LoadById(groupId);
			if (table.Rows.Count < 1)
			{
				string message = String.Format(CultureStrings.CompanyRequestHasInvalidGroupId, groupId);
				RequestManager.MarkRequestAsProblem(Request, RequestUpdateNumberCodes.UnableToCheckRecordState, ProblemRequestType.WrongDCompanyIDInRequest, message);
				throw new RequestExecutionAbortException(Request, message);
			}
		}
	}
}
