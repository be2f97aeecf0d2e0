/*
 * Maintains questionnaire definitions: it lists and loads forms, and adds, edits, deletes and
 * restores them with their questions and sales-point links. Add and Update follow one pattern:
 * question ids are reserved first, and then inside one transaction the name is checked for
 * uniqueness, the CLNTFORM row is written from Values, and WriteDetails rewrites the questions and
 * links. Update first marks all of the form's questions and links deleted, so only those still on
 * the object come back undeleted. Active dates are stored as the start and end of a day and read
 * back as plain dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Окно анкет клиентов: анкеты (CLNTFORM) с вопросами (CLNTFORMITEMS) и точками продаж
	/// (SAREACLNTFORM); срок действия — строки yyyyMMddHHmmss (с начала первого дня до конца последнего).
	/// </summary>
	public class ClientFormManagementGate
	{
		private const string Table = "CLNTFORM";
		private const string DateFormat = "yyyyMMddHHmmss";

		/// <summary>
		/// Lists forms by delete state without their questions or sales points, because Read fills
		/// only the header fields.
		/// </summary>
		public List<ClientForm> GetClientFormObjects(bool deleted)
		{
			DataTable table = SADataBase.Select(
				"SELECT * FROM CLNTFORM WHERE DELFLAG = :DELFLAG ORDER BY ORDERNUM, CLNTFORMID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<ClientForm> result = new List<ClientForm>();
			foreach (DataRow row in table.Rows)
				result.Add(Read(row));
			return result;
		}

		/// <summary>Анкета с действующими вопросами и точками продаж; null, если её нет.</summary>
		public ClientForm GetClientForm(int clientFormId)
		{
			DataTable table = SADataBase.Select("SELECT * FROM CLNTFORM WHERE CLNTFORMID = :CLNTFORMID",
				SADataBase.P(Table, "CLNTFORMID", clientFormId));
			if (table.Rows.Count == 0)
				return null;
			ClientForm form = Read(table.Rows[0]);
			// Only undeleted questions are loaded, so questions dropped by an earlier Update stay
			// hidden.
			DataTable items = SADataBase.Select(
				"SELECT CLNTFORMITEMID, ORDERNUM, CLNTFORMITEM, ISREQUIRED FROM CLNTFORMITEMS WHERE CLNTFORMID = :CLNTFORMID AND DELFLAG = 0 " +
				"ORDER BY ORDERNUM, CLNTFORMITEMID",
				SADataBase.P("CLNTFORMITEMS", "CLNTFORMID", clientFormId));
			foreach (DataRow row in items.Rows)
			{
				ClientFormItem item = new ClientFormItem();
				item.Id = SADataBase.ToInt(row["CLNTFORMITEMID"]);
				item.OrderNumber = SADataBase.ToInt(row["ORDERNUM"]);
				item.Item = SADataBase.ToStr(row["CLNTFORMITEM"]) ?? "";
				item.IsRequired = SADataBase.ToInt(row["ISREQUIRED"]) != 0;
				form.ClientFormItems.Add(item);
			}
			// Links are joined to SAREA to get the name. Only undeleted links are read, sorted by
			// name and then by id.
			DataTable sareas = SADataBase.Select(
				"SELECT s.SAREAID, s.SAREANAME FROM SAREACLNTFORM c JOIN SAREA s ON s.SAREAID = c.SAREAID " +
				"WHERE c.CLNTFORMID = :CLNTFORMID AND c.DELFLAG = 0 ORDER BY s.SAREANAME, s.SAREAID",
				SADataBase.P("SAREACLNTFORM", "CLNTFORMID", clientFormId));
			form.Sareas = ReadSareas(sareas);
			return form;
		}

		/// <summary>Действующие точки продаж.</summary>
		public List<SareaInformation> GetSareas()
		{
			// Uses the same reader as the form's own links, but over all undeleted sales points.
			return ReadSareas(SADataBase.Select("SELECT SAREAID, SAREANAME FROM SAREA WHERE DELFLAG = 0 ORDER BY SAREANAME, SAREAID"));
		}

		public void Add(ClientForm form)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClientForm, Permission.Create);
			// The form id and any new question ids are set on the objects before the transaction
			// starts, so they stay set even if a later step throws.
			form.Id = SADataBase.NewId(Table, "CLNTFORMID");
			ReserveItemIds(form);
			SADataBase.InTransaction(delegate
			{
				CheckName(form);
				SADataBase.Execute(
					"INSERT INTO CLNTFORM (CLNTFORMID, CLNTFORMNAME, ORDERNUM, USESAREA, ACTIVEFROM, ACTIVETO, DELFLAG) " +
					"VALUES (:CLNTFORMID, :CLNTFORMNAME, :ORDERNUM, :USESAREA, :ACTIVEFROM, :ACTIVETO, 0)",
					Values(form));
				WriteDetails(form);
			});
			form.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(ClientForm form)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClientForm, Permission.Modify);
			// Update always writes DELFLAG 0, so editing a deleted form also restores it.
			Update(form);
		}

		public void Restore(ClientForm form)
		{
			// Restore needs the Delete permission and rewrites the whole form, including questions
			// and links.
			CurrentSAUser.Instance.Demand(PermissionObject.ClientForm, Permission.Delete);
			Update(form);
		}

		public void Delete(ClientForm form)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClientForm, Permission.Delete);
			SADataBase.Execute("UPDATE CLNTFORM SET DELFLAG = 1 WHERE CLNTFORMID = :CLNTFORMID",
				SADataBase.P(Table, "CLNTFORMID", form.Id));
			form.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		/// <summary>Анкета, её вопросы и точки продаж записываются заново; убранные вопросы и точки помечаются удалёнными.</summary>
		private void Update(ClientForm form)
		{
			// Ids are reserved first, so new questions have ids when WriteDetails inserts them.
			// Inside the transaction all of the form's questions and links are flagged deleted,
			// then WriteDetails re-inserts those still on the object with DELFLAG 0. A question
			// dropped from the object stays flagged.
			ReserveItemIds(form);
			SADataBase.InTransaction(delegate
			{
				CheckName(form);
				SADataBase.Execute(
					"UPDATE CLNTFORM SET CLNTFORMNAME = :CLNTFORMNAME, ORDERNUM = :ORDERNUM, USESAREA = :USESAREA, " +
					"ACTIVEFROM = :ACTIVEFROM, ACTIVETO = :ACTIVETO, DELFLAG = 0 WHERE CLNTFORMID = :CLNTFORMID",
					Values(form));
				SADataBase.Execute("UPDATE CLNTFORMITEMS SET DELFLAG = 1 WHERE CLNTFORMID = :CLNTFORMID",
					SADataBase.P("CLNTFORMITEMS", "CLNTFORMID", form.Id));
				SADataBase.Execute("UPDATE SAREACLNTFORM SET DELFLAG = 1 WHERE CLNTFORMID = :CLNTFORMID",
					SADataBase.P("SAREACLNTFORM", "CLNTFORMID", form.Id));
				WriteDetails(form);
			});
			form.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		/// <summary>Имя анкеты уникально среди действующих анкет.</summary>
		private static void CheckName(ClientForm form)
		{
			// Compares trimmed names without regard to case among undeleted forms other than this
			// one, so ' Survey' and 'SURVEY' clash. A null name is checked as empty. A clash
			// throws ServerPolicyException before the write that follows.
			object count = SADataBase.Scalar(
				"SELECT COUNT(*) FROM CLNTFORM WHERE DELFLAG = 0 AND CLNTFORMID <> :CLNTFORMID AND UPPER(TRIM(CLNTFORMNAME)) = UPPER(TRIM(:CLNTFORMNAME))",
				SADataBase.P(Table, "CLNTFORMID", form.Id), SADataBase.P(Table, "CLNTFORMNAME", form.Name ?? ""));
			if (SADataBase.ToInt(count) > 0)
				throw new ServerPolicyException("Анкета с таким именем уже есть.");
		}

		private static void ReserveItemIds(ClientForm form)
		{
			foreach (ClientFormItem item in form.ClientFormItems)
			{
				// Only questions with id 0 get a fresh id; the others keep theirs. For example,
				// questions 7, 0 and 9 keep 7 and 9, and the middle one gets a new id.
				if (item.Id == 0)
					item.Id = SADataBase.NewId("CLNTFORMITEMS", "CLNTFORMITEMID");
			}
		}

		private static void WriteDetails(ClientForm form)
		{
			foreach (ClientFormItem item in form.ClientFormItems)
			{
				// Deleting by id before inserting turns the insert into an overwrite. An existing
				// question row, even one just flagged deleted, is replaced with the current values
				// and DELFLAG 0; for a new id the delete removes nothing.
				SADataBase.Execute("DELETE FROM CLNTFORMITEMS WHERE CLNTFORMITEMID = :CLNTFORMITEMID",
					SADataBase.P("CLNTFORMITEMS", "CLNTFORMITEMID", item.Id));
				SADataBase.Execute(
					"INSERT INTO CLNTFORMITEMS (CLNTFORMITEMID, CLNTFORMID, ORDERNUM, CLNTFORMITEM, ISREQUIRED, DELFLAG) " +
					"VALUES (:CLNTFORMITEMID, :CLNTFORMID, :ORDERNUM, :CLNTFORMITEM, :ISREQUIRED, 0)",
					SADataBase.P("CLNTFORMITEMS", "CLNTFORMITEMID", item.Id),
					SADataBase.P("CLNTFORMITEMS", "CLNTFORMID", form.Id),
					SADataBase.P("CLNTFORMITEMS", "ORDERNUM", item.OrderNumber),
					SADataBase.P("CLNTFORMITEMS", "CLNTFORMITEM", item.Item),
					SADataBase.P("CLNTFORMITEMS", "ISREQUIRED", item.IsRequired ? 1 : 0));
			}
			// When the form does not use sales points, no links are written, so after Update every
			// earlier link stays flagged deleted.
			if (!form.UseSArea)
				return;
			foreach (SareaInformation sarea in form.Sareas)
			{
				// The same delete-then-insert overwrite is done for each link, keyed by sales
				// point and form.
				SADataBase.Execute("DELETE FROM SAREACLNTFORM WHERE SAREAID = :SAREAID AND CLNTFORMID = :CLNTFORMID",
					SADataBase.P("SAREACLNTFORM", "SAREAID", sarea.SareaId), SADataBase.P("SAREACLNTFORM", "CLNTFORMID", form.Id));
				SADataBase.Execute("INSERT INTO SAREACLNTFORM (SAREAID, CLNTFORMID, DELFLAG) VALUES (:SAREAID, :CLNTFORMID, 0)",
					SADataBase.P("SAREACLNTFORM", "SAREAID", sarea.SareaId), SADataBase.P("SAREACLNTFORM", "CLNTFORMID", form.Id));
			}
		}

		/// <summary>
		/// These parameters are shared by the INSERT and the UPDATE, and each statement uses all
		/// six names. ACTIVEFROM is stored as the start of its day (time 000000) and ACTIVETO as
		/// the last second of its day: the date plus one day minus one second ends in 235959. A
		/// missing date is stored as null, which the loading query treats as an open bound.
		/// </summary>
		private static DataProviders.QueryParam[] Values(ClientForm form)
		{
			return new DataProviders.QueryParam[]
			{
				SADataBase.P(Table, "CLNTFORMID", form.Id),
				SADataBase.P(Table, "CLNTFORMNAME", form.Name),
				SADataBase.P(Table, "ORDERNUM", form.OrderNumber),
				SADataBase.P(Table, "USESAREA", form.UseSArea ? 1 : 0),
				SADataBase.P(Table, "ACTIVEFROM", form.ActiveFrom.HasValue ? form.ActiveFrom.Value.Date.ToString(DateFormat) : null),
				SADataBase.P(Table, "ACTIVETO", form.ActiveTo.HasValue ? form.ActiveTo.Value.Date.AddDays(1).AddSeconds(-1).ToString(DateFormat) : null)
			};
		}

		private static ClientForm Read(DataRow row)
		{
			ClientForm form = new ClientForm();
			form.Id = SADataBase.ToInt(row["CLNTFORMID"]);
			form.Name = SADataBase.ToStr(row["CLNTFORMNAME"]) ?? "";
			form.OrderNumber = SADataBase.ToInt(row["ORDERNUM"]);
			form.UseSArea = SADataBase.ToInt(row["USESAREA"]) != 0;
			form.ActiveFrom = ToDate(row["ACTIVEFROM"]);
			form.ActiveTo = ToDate(row["ACTIVETO"]);
			form.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return form;
		}

		/// <summary>
		/// Keeps only the date part, so an end-of-day ACTIVETO reads back as the day that was
		/// entered. Empty text, or text not in the format, gives null.
		/// </summary>
		private static DateTime? ToDate(object value)
		{
			string text = SADataBase.ToStr(value);
			DateTime date;
			if (!string.IsNullOrEmpty(text) && DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date.Date;
			return null;
		}

		private static List<SareaInformation> ReadSareas(DataTable table)
		{
			List<SareaInformation> result = new List<SareaInformation>();
			foreach (DataRow row in table.Rows)
			{
				SareaInformation info = new SareaInformation();
				info.SareaId = SADataBase.ToInt(row["SAREAID"]);
				info.SareaName = SADataBase.ToStr(row["SAREANAME"]) ?? "";
				result.Add(info);
			}
			return result;
		}
	}
}
