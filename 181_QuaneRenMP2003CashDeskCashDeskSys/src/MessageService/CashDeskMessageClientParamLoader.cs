using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService
{
	/// <summary>
	/// Параметры клиентов сервиса сообщений из базы кассы: подписки клиента (MSGSUB: клиент по ClientId, подсистема
	/// вывода, набор сообщений) и сообщения их наборов по порядку (MSGSUBCONDITEM: условие и текст), как их пишут экраны
	/// сообщений менеджера (MsgSubView, MsgSubCondView).
	/// </summary>
	public class CashDeskMessageClientParamLoader : ICashDeskMessageClientParamLoader
	{
		private readonly IMPDataBase db;

		public CashDeskMessageClientParamLoader(IMPDataBase db)
		{
			this.db = db;
		}

		public CashDeskMessageClientParam[] LoadParameters(Guid clientId, string inputSubsystem)
		{
			List<CashDeskMessageClientParam> result = new List<CashDeskMessageClientParam>();
			try
			{
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("MSGSUB", "MSGCLIENTID", "MSGCLIENTID", clientId.ToString()));
				qp.Add(new QueryParam("MSGSUB", "MSGSUBSYSTEM", "MSGSUBSYSTEM", inputSubsystem));
				DataTable table = db.GetDir(new PrepQuery("SELECT I.MSGCOND, I.MSGTEXT FROM MSGSUB S, MSGSUBCOND C, MSGSUBCONDITEM I "
					+ "WHERE S.MSGCLIENTID = :MSGCLIENTID AND S.MSGSUBSYSTEM = :MSGSUBSYSTEM AND S.DELFLAG = 0 "
					+ "AND C.MSGSUBCONDID = S.MSGSUBCONDID AND C.DELFLAG = 0 AND I.MSGSUBCONDID = C.MSGSUBCONDID "
					+ "ORDER BY S.MSGSUBID, I.ITEMORDER", qp), false);
				foreach (DataRow row in table.Rows)
				{
					result.Add(new CashDeskMessageClientParam(Convert.ToString(row["MSGCOND"]), Convert.ToString(row["MSGTEXT"])));
				}
			}
			catch (Exception ex)
			{
				// таблиц сообщений в базе кассы может не быть: у клиента сообщений нет
				Log.Write(ex, this);
			}
			return result.ToArray();
		}
	}
}
