/*
 * Lets discount modules read and write loyalty data in the cash desk's local database. It covers
 * finding a client by discount card, reserving single primary keys for request and form-result
 * tables, and saving those documents with their items. Every method opens the database through
 * DomainDb.Open with the service's domainCommon, so a wrapped data holder is used when one is
 * present.
 */
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Клиенты по картам, заявки и результаты анкет, которые модули скидок (015) пишут в локальную БД кассы.
	/// </summary>
	public partial class CashDeskDomainService
	{
		/// <summary>
		/// Клиент по коду дисконтной карты (DCARD - CLNT) с данными карты. Нет такой карты или её клиента -
		/// MPDomainException.
		/// </summary>
		public QuaneRen.MP2003.Entities.Client FindDiscountExt(string cardCode)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			// A null card code is searched as an empty string.
			DataRow cardRow = DomainDb.First(db, "SELECT * FROM DCARD WHERE DCARDCODE = :CODE AND DELFLAG = 0",
				SyncConst.DCard.TableName, SyncConst.DCard.DCardCode, cardCode ?? string.Empty);
			DataRow clientRow = cardRow == null ? null : DomainDb.First(db, "SELECT * FROM CLNT WHERE CLNTID = :ID AND DELFLAG = 0",
				SyncConst.Clnt.TableName, SyncConst.Clnt.ClntID, DomainDb.Int(cardRow[SyncConst.DCard.ClntID]));
			// A missing card and a missing or deleted client both give the same exception.
			if (clientRow == null)
			{
				throw new MPDomainException(string.Format("Клиент по карте [{0}] не найден!", cardCode));
			}
			DCard card = DCardMapper.CreateFromRow(cardRow);
			QuaneRen.MP2003.Entities.Client client = ClientMapper.CreateFromRow(clientRow, null);
			// The card's id, code and name are copied onto the client built from the CLNT row.
			client.CardID = card.CardID;
			client.CardCode = card.CardCode;
			client.CardName = card.CardName;
			return client;
		}

		public int ReserveLocalRequestPk()
		{
			return ReservePk(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestID);
		}

		public int ReserveBackRequestPk()
		{
			return ReservePk(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestID);
		}

		public int ReserveLocalClntFormResultPk()
		{
			return ReservePk(SyncConst.LocalClntFormResult.TableName, SyncConst.LocalClntFormResult.ClntFormResultID);
		}

		/// <summary>Заявка кассы (LOCALREQUEST) со строками.</summary>
		public void SaveLocalRequest(LocalRequest request)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			// The header table is written first, then one UpdateDir call per request item. The
			// other Save methods follow the same order.
			db.UpdateDir(LocalRequestMapper.CreateTable(request));
			foreach (RequestItem item in request.RequestItems)
			{
				db.UpdateDir(LocalRequestItemMapper.CreateTable(item));
			}
		}

		/// <summary>Заявка в учётную систему (BACKREQUEST) со строками.</summary>
		public void SaveBackRequest(BackRequest request)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			db.UpdateDir(BackRequestMapper.CreateTable(request));
			foreach (RequestItem item in request.RequestItems)
			{
				db.UpdateDir(BackRequestItemMapper.CreateTable(item));
			}
		}

		/// <summary>Результат анкеты клиента кассы (LOCALCLNTFORMRESULT) со строками.</summary>
		public void SaveLocalClntFormResult(LocalClientFormResult result)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			db.UpdateDir(LocalClientFormResultMapper.CreateTable(result));
			foreach (ClientFormResultItems item in result.ResultItems)
			{
				db.UpdateDir(LocalClientFormResultItemsMapper.CreateTable(item));
			}
		}

		/// <summary>Результат анкеты клиента (CLNTFORMRESULT) со строками.</summary>
		public void SaveClntFormResult(ClientFormResult result)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			db.UpdateDir(ClientFormResultMapper.CreateTable(result));
			foreach (ClientFormResultItems item in result.ResultItems)
			{
				db.UpdateDir(ClientFormResultItemsMapper.CreateTable(item));
			}
		}

		/// <summary>
		/// Reserves one key through the local database's IMPBaseKeysHolder and returns it. The cast
		/// throws InvalidCastException if the database object does not implement that interface.
		/// </summary>
		private int ReservePk(string table, string field)
		{
			return ((IMPBaseKeysHolder)DomainDb.Open(domainCommon)).ReservePK(table, field, 1)[0];
		}
	}
}
