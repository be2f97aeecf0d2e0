using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Анкеты клиента (CLIENTFORM, CLIENTFORMITEMS) с его ответами (CLIENTFORMRESULT). Даты — строки yyyyMMddHHmmss.
	/// </summary>
	public class ClientFormGate
	{
		private const string DateFormat = "yyyyMMddHHmmss";

		/// <summary>Анкеты, действующие на дату, кроме привязанных к точкам продаж.</summary>
		public List<ClientForm> GetClientFormObjectsWithResults(int clntId, DateTime date)
		{
			return Load(clntId, null, date);
		}

		/// <summary>Анкеты, действующие на дату: общие и привязанные к этой точке продаж (SAREACLIENTFORM).</summary>
		public List<ClientForm> GetClientFormObjectsWithResults(int clntId, int sareaId, DateTime date)
		{
			return Load(clntId, sareaId, date);
		}

		private static List<ClientForm> Load(int clntId, int? sareaId, DateTime date)
		{
			DataTable forms = SADataBase.Select(
				"SELECT CLIENTFORMID, CLIENTFORMNAME, ORDERNUMBER, USESAREA FROM CLIENTFORM f WHERE f.DELFLAG = 0 " +
				"AND (f.ACTIVEFROM IS NULL OR f.ACTIVEFROM <= :ACTIVEFROM) AND (f.ACTIVETO IS NULL OR f.ACTIVETO >= :ACTIVETO) " +
				"AND (COALESCE(f.USESAREA, 0) = 0 OR f.CLIENTFORMID IN " +
				"(SELECT CLIENTFORMID FROM SAREACLIENTFORM WHERE SAREAID = :SAREAID AND DELFLAG = 0)) ORDER BY ORDERNUMBER, CLIENTFORMID",
				SADataBase.P("CLIENTFORM", "ACTIVEFROM", date.ToString(DateFormat)),
				SADataBase.P("CLIENTFORM", "ACTIVETO", date.ToString(DateFormat)),
				SADataBase.P("SAREACLIENTFORM", "SAREAID", sareaId.HasValue ? (object)sareaId.Value : -1));
			List<ClientForm> result = new List<ClientForm>();
			foreach (DataRow row in forms.Rows)
			{
				ClientForm form = new ClientForm();
				form.Id = SADataBase.ToInt(row["CLIENTFORMID"]);
				form.Name = SADataBase.ToStr(row["CLIENTFORMNAME"]);
				form.OrderNumber = SADataBase.ToInt(row["ORDERNUMBER"]);
				form.UseSArea = SADataBase.ToInt(row["USESAREA"]) != 0;
				foreach (DataRow itemRow in SADataBase.Select(
					"SELECT i.CLIENTFORMITEMID, i.ORDERNUMBER, i.CLIENTFORMITEM, i.ISREQUIRED, r.RESULTVALUE, r.FILLTIME " +
					"FROM CLIENTFORMITEMS i LEFT JOIN CLIENTFORMRESULT r ON r.CLIENTFORMITEMID = i.CLIENTFORMITEMID AND r.CLNTID = :CLNTID " +
					"WHERE i.CLIENTFORMID = :CLIENTFORMID AND i.DELFLAG = 0 ORDER BY i.ORDERNUMBER, i.CLIENTFORMITEMID",
					SADataBase.P("CLIENTFORMRESULT", "CLNTID", clntId),
					SADataBase.P("CLIENTFORMITEMS", "CLIENTFORMID", form.Id)).Rows)
				{
					ClientFormItem item = new ClientFormItem();
					item.Id = SADataBase.ToInt(itemRow["CLIENTFORMITEMID"]);
					item.OrderNumber = SADataBase.ToInt(itemRow["ORDERNUMBER"]);
					item.Item = SADataBase.ToStr(itemRow["CLIENTFORMITEM"]);
					item.IsRequired = SADataBase.ToInt(itemRow["ISREQUIRED"]) != 0;
					string fillTime = SADataBase.ToStr(itemRow["FILLTIME"]);
					if (fillTime != null)
					{
						item.Result = new ClientFormItemResult();
						item.Result.Value = SADataBase.ToStr(itemRow["RESULTVALUE"]);
						item.Result.FillTime = DateTime.ParseExact(fillTime, DateFormat, null);
					}
					form.ClientFormItems.Add(item);
				}
				result.Add(form);
			}
			return result;
		}

		/// <summary>Ответы клиента на вопросы анкет: пустой ответ убирает записанный.</summary>
		public void SaveFormResults(List<ClientForm> forms, int clntId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Modify);
			string now = DateTime.Now.ToString(DateFormat);
			SADataBase.InTransaction(delegate
			{
				foreach (ClientForm form in forms)
				{
					foreach (ClientFormItem item in form.ClientFormItems)
					{
						SADataBase.Execute("DELETE FROM CLIENTFORMRESULT WHERE CLNTID = :CLNTID AND CLIENTFORMITEMID = :CLIENTFORMITEMID",
							SADataBase.P("CLIENTFORMRESULT", "CLNTID", clntId),
							SADataBase.P("CLIENTFORMRESULT", "CLIENTFORMITEMID", item.Id));
						if (string.IsNullOrEmpty(item.ResultValue))
							continue;
						SADataBase.Execute(
							"INSERT INTO CLIENTFORMRESULT (CLNTID, CLIENTFORMITEMID, RESULTVALUE, FILLTIME) " +
							"VALUES (:CLNTID, :CLIENTFORMITEMID, :RESULTVALUE, :FILLTIME)",
							SADataBase.P("CLIENTFORMRESULT", "CLNTID", clntId),
							SADataBase.P("CLIENTFORMRESULT", "CLIENTFORMITEMID", item.Id),
							SADataBase.P("CLIENTFORMRESULT", "RESULTVALUE", item.ResultValue),
							SADataBase.P("CLIENTFORMRESULT", "FILLTIME", now));
					}
				}
			});
		}
	}
}
