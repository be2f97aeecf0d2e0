/*
 * Loads the questionnaires in force for a client, each with its questions and the answers from
 * that client's latest fill, and saves new fills entered here. Loading runs one query for the
 * forms, then two per form: one finds the latest CLNTFORMRESULT row, and one joins the questions
 * to that fill's answers. Saving reserves the result ids first, then writes all result headers and
 * answer rows inside one InTransaction call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Анкеты клиента (CLNTFORM, CLNTFORMITEMS) с его ответами (CLNTFORMRESULT, CLNTFORMRESULTITEMS). Даты — строки yyyyMMddHHmmss.
	/// </summary>
	public class ClientFormGate
	{
		/// <summary>
		/// The format is fixed width with the most significant part first, so comparing these
		/// strings in SQL orders them the same as the times they encode.
		/// </summary>
		private const string DateFormat = "yyyyMMddHHmmss";

		/// <summary>Анкеты, действующие на дату, кроме привязанных к точкам продаж.</summary>
		public List<ClientForm> GetClientFormObjectsWithResults(int clntId, DateTime date)
		{
			return Load(clntId, null, date);
		}

		/// <summary>Анкеты, действующие на дату: общие и привязанные к этой точке продаж (SAREACLNTFORM).</summary>
		public List<ClientForm> GetClientFormObjectsWithResults(int clntId, int sareaId, DateTime date)
		{
			return Load(clntId, sareaId, date);
		}

		/// <summary>
		/// A null sareaId, from the overload without a sales point, is bound as -1 for the
		/// SAREACLNTFORM subquery.
		/// </summary>
		private static List<ClientForm> Load(int clntId, int? sareaId, DateTime date)
		{
			// The same moment is bound as both ACTIVEFROM and ACTIVETO, so a form passes when it
			// has begun by that moment and has not yet ended. A NULL bound is open. Forms with
			// USESAREA set pass only when they have an undeleted link to the given sales point.
			DataTable forms = SADataBase.Select(
				"SELECT CLNTFORMID, CLNTFORMNAME, ORDERNUM, USESAREA FROM CLNTFORM f WHERE f.DELFLAG = 0 " +
				"AND (f.ACTIVEFROM IS NULL OR f.ACTIVEFROM <= :ACTIVEFROM) AND (f.ACTIVETO IS NULL OR f.ACTIVETO >= :ACTIVETO) " +
				"AND (COALESCE(f.USESAREA, 0) = 0 OR f.CLNTFORMID IN " +
				"(SELECT CLNTFORMID FROM SAREACLNTFORM WHERE SAREAID = :SAREAID AND DELFLAG = 0)) ORDER BY ORDERNUM, CLNTFORMID",
				SADataBase.P("CLNTFORM", "ACTIVEFROM", date.ToString(DateFormat)),
				SADataBase.P("CLNTFORM", "ACTIVETO", date.ToString(DateFormat)),
				SADataBase.P("SAREACLNTFORM", "SAREAID", sareaId.HasValue ? (object)sareaId.Value : -1));
			List<ClientForm> result = new List<ClientForm>();
			foreach (DataRow row in forms.Rows)
			{
				ClientForm form = new ClientForm();
				form.Id = SADataBase.ToInt(row["CLNTFORMID"]);
				form.Name = SADataBase.ToStr(row["CLNTFORMNAME"]);
				form.OrderNumber = SADataBase.ToInt(row["ORDERNUM"]);
				form.UseSArea = SADataBase.ToInt(row["USESAREA"]) != 0;
				// Ответы — последнего заполнения анкеты клиентом (CLNTFORMRESULT и его CLNTFORMRESULTITEMS).
				DataTable last = SADataBase.Select(
					"SELECT SAREAID, SYSTEMID, CLNTFORMRESULTID, FILLTIME FROM CLNTFORMRESULT WHERE CLNTID = :CLNTID AND CLNTFORMID = :CLNTFORMID " +
					"AND DELFLAG = 0 ORDER BY FILLTIME DESC, CLNTFORMRESULTID DESC LIMIT 1",
					SADataBase.P("CLNTFORMRESULT", "CLNTID", clntId), SADataBase.P("CLNTFORMRESULT", "CLNTFORMID", form.Id));
				// fill is null when the client has no undeleted fill of this form. The latest fill
				// is the newest FILLTIME, and equal times go to the larger CLNTFORMRESULTID.
				DataRow fill = last.Rows.Count == 0 ? null : last.Rows[0];
				// The LEFT JOIN keeps every undeleted question even when it has no answer. An
				// answer must match the fill's whole key (SAREAID, SYSTEMID, CLNTFORMRESULTID),
				// and with no fill, -1 is bound for all three parts.
				foreach (DataRow itemRow in SADataBase.Select(
					"SELECT i.CLNTFORMITEMID, i.ORDERNUM, i.CLNTFORMITEM, i.ISREQUIRED, r.CLNTFORMITEMVAL FROM CLNTFORMITEMS i " +
					"LEFT JOIN CLNTFORMRESULTITEMS r ON r.CLNTFORMITEMID = i.CLNTFORMITEMID AND r.SAREAID = :SAREAID AND r.SYSTEMID = :SYSTEMID " +
					"AND r.CLNTFORMRESULTID = :CLNTFORMRESULTID WHERE i.CLNTFORMID = :CLNTFORMID AND i.DELFLAG = 0 ORDER BY i.ORDERNUM, i.CLNTFORMITEMID",
					SADataBase.P("CLNTFORMRESULTITEMS", "SAREAID", fill == null ? -1 : SADataBase.ToInt(fill["SAREAID"])),
					SADataBase.P("CLNTFORMRESULTITEMS", "SYSTEMID", fill == null ? -1 : SADataBase.ToInt(fill["SYSTEMID"])),
					SADataBase.P("CLNTFORMRESULTITEMS", "CLNTFORMRESULTID", fill == null ? -1 : SADataBase.ToInt(fill["CLNTFORMRESULTID"])),
					SADataBase.P("CLNTFORMITEMS", "CLNTFORMID", form.Id)).Rows)
				{
					ClientFormItem item = new ClientFormItem();
					item.Id = SADataBase.ToInt(itemRow["CLNTFORMITEMID"]);
					item.OrderNumber = SADataBase.ToInt(itemRow["ORDERNUM"]);
					item.Item = SADataBase.ToStr(itemRow["CLNTFORMITEM"]);
					item.IsRequired = SADataBase.ToInt(itemRow["ISREQUIRED"]) != 0;
					string value = SADataBase.ToStr(itemRow["CLNTFORMITEMVAL"]);
					// An unanswered question comes back with a null value and gets no Result. An
					// answered one gets the value and the fill's time, parsed with the same
					// format, which throws if FILLTIME does not match it.
					if (fill != null && value != null)
					{
						item.Result = new ClientFormItemResult();
						item.Result.Value = value;
						item.Result.FillTime = DateTime.ParseExact(SADataBase.ToStr(fill["FILLTIME"]), DateFormat, null);
					}
					form.ClientFormItems.Add(item);
				}
				result.Add(form);
			}
			return result;
		}

		/// <summary>
		/// Ответы клиента: анкета, на которую есть хоть один ответ, записывается новым заполнением
		/// (CLNTFORMRESULT менеджера: точка продаж и система 0) с непустыми ответами.
		/// </summary>
		public void SaveFormResults(List<ClientForm> forms, int clntId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Modify);
			// One timestamp is taken for the whole call, so every form saved together gets the
			// same FILLTIME.
			string now = DateTime.Now.ToString(DateFormat);
			List<KeyValuePair<ClientForm, int>> filled = new List<KeyValuePair<ClientForm, int>>();
			foreach (ClientForm form in forms)
			{
				// Only forms with at least one non-empty answer get a new fill; a form whose
				// answers are all empty is skipped. Ids are reserved here, before the transaction
				// begins.
				if (form.ClientFormItems.Exists(i => !string.IsNullOrEmpty(i.ResultValue)))
					filled.Add(new KeyValuePair<ClientForm, int>(form, SADataBase.NewId("CLNTFORMRESULT", "CLNTFORMRESULTID")));
			}
			SADataBase.InTransaction(delegate
			{
				foreach (KeyValuePair<ClientForm, int> pair in filled)
				{
					// This uses the same non-empty filter as above, so ITEMSCOUNT equals the
					// number of answer rows inserted. For example, three answered questions out of
					// five give ITEMSCOUNT 3.
					List<ClientFormItem> answers = pair.Key.ClientFormItems.FindAll(i => !string.IsNullOrEmpty(i.ResultValue));
					SADataBase.Execute(
						"INSERT INTO CLNTFORMRESULT (SAREAID, SYSTEMID, CLNTFORMRESULTID, CLNTID, CLNTFORMID, FILLTIME, ITEMSCOUNT) " +
						"VALUES (0, 0, :CLNTFORMRESULTID, :CLNTID, :CLNTFORMID, :FILLTIME, :ITEMSCOUNT)",
						SADataBase.P("CLNTFORMRESULT", "CLNTFORMRESULTID", pair.Value),
						SADataBase.P("CLNTFORMRESULT", "CLNTID", clntId),
						SADataBase.P("CLNTFORMRESULT", "CLNTFORMID", pair.Key.Id),
						SADataBase.P("CLNTFORMRESULT", "FILLTIME", now),
						SADataBase.P("CLNTFORMRESULT", "ITEMSCOUNT", answers.Count));
					foreach (ClientFormItem item in answers)
					{
						SADataBase.Execute(
							"INSERT INTO CLNTFORMRESULTITEMS (SAREAID, SYSTEMID, CLNTFORMRESULTID, CLNTFORMITEMID, CLNTFORMITEMVAL) " +
							"VALUES (0, 0, :CLNTFORMRESULTID, :CLNTFORMITEMID, :CLNTFORMITEMVAL)",
							SADataBase.P("CLNTFORMRESULTITEMS", "CLNTFORMRESULTID", pair.Value),
							SADataBase.P("CLNTFORMRESULTITEMS", "CLNTFORMITEMID", item.Id),
							SADataBase.P("CLNTFORMRESULTITEMS", "CLNTFORMITEMVAL", item.ResultValue));
					}
				}
			});
		}
	}
}
