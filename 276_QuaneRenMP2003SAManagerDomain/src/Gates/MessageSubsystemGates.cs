/*
 * Reads and writes the message sets and the subscriptions of the cash-desk message service.
 * MsgSubCondGate loads sets and their ordered items with two selects and joins them in memory.
 * Each of its writes rewrites the item rows inside one transaction, then bumps the DATAPUMP
 * counters and reports the table to ModificationManager. MsgSubGate finds each subscription's set
 * in a list of live and deleted sets, and its client name in a map built once per process by
 * scanning the program folder's DLLs. Every public write first demands the matching permission
 * from CurrentSAUser, and every Restore goes through Update, which always clears DELFLAG.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Наборы сообщений сервиса сообщений кассы (MSGSUBCOND) с их сообщениями (MSGSUBCONDITEM,
	/// записываются с набором); код выдаёт PKHOLDER; удаление — DELFLAG.
	/// </summary>
	public class MsgSubCondGate
	{
		private const string Table = "MSGSUBCOND";
		private const string ItemTable = "MSGSUBCONDITEM";

		/// <summary>
		/// Поднимает номер записи таблицы (DATAPUMP), по которому памп сервера данных забирает её из базы менеджера
		/// (маска DataServer/SAManagerMessages.msk) и передаёт кассам.
		/// </summary>
		internal static void RaiseRecordNum(params string[] tables)
		{
			// Each name bumps the RECORDNUM of the DATAPUMP row whose DIRNAME equals it; a name
			// with no such row matches nothing and changes nothing.
			foreach (string table in tables)
				SADataBase.Execute("UPDATE DATAPUMP SET RECORDNUM = RECORDNUM + 1 WHERE DIRNAME = :DIRNAME", SADataBase.P("DATAPUMP", "DIRNAME", table));
		}

		/// <summary>
		/// Returns the sets whose DELFLAG matches the argument, ordered by id, each with its items
		/// in ITEMORDER order.
		/// </summary>
		public List<MsgSubCond> GetMsgSubCondObjects(bool deleted)
		{
			DataTable table = SADataBase.Select(
				"SELECT MSGSUBCONDID, MSGSUBCONDNAME, DELFLAG FROM MSGSUBCOND WHERE DELFLAG = :DELFLAG ORDER BY MSGSUBCONDID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<MsgSubCond> result = new List<MsgSubCond>();
			// byId lets each item row find its set in constant time. An item whose set is not in
			// the map, for example a set added between the two selects, is skipped by TryGetValue
			// instead of failing.
			Dictionary<int, MsgSubCond> byId = new Dictionary<int, MsgSubCond>();
			foreach (DataRow row in table.Rows)
			{
				MsgSubCond cond = new MsgSubCond();
				cond.Id = SADataBase.ToInt(row["MSGSUBCONDID"]);
				cond.Name = SADataBase.ToStr(row["MSGSUBCONDNAME"]);
				cond.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(cond);
				byId[cond.Id] = cond;
			}
			// The join repeats the DELFLAG filter so only items of the sets just read come back.
			// Ordering by set and then ITEMORDER keeps each set's items in stored order as they
			// are appended.
			DataTable items = SADataBase.Select(
				"SELECT I.MSGSUBCONDID, I.ITEMNAME, I.MSGCOND, I.MSGTEXT FROM MSGSUBCONDITEM I, MSGSUBCOND C " +
				"WHERE C.MSGSUBCONDID = I.MSGSUBCONDID AND C.DELFLAG = :DELFLAG ORDER BY I.MSGSUBCONDID, I.ITEMORDER",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			foreach (DataRow row in items.Rows)
			{
				MsgSubCond cond;
				if (byId.TryGetValue(SADataBase.ToInt(row["MSGSUBCONDID"]), out cond))
				{
					MsgSubCondItem item = new MsgSubCondItem();
					item.Name = SADataBase.ToStr(row["ITEMNAME"]);
					item.Condition = SADataBase.ToStr(row["MSGCOND"]);
					item.Text = SADataBase.ToStr(row["MSGTEXT"]);
					cond.Items.Add(item);
				}
			}
			return result;
		}

		public void Add(MsgSubCond cond)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSubCond, Permission.Create);
			int id = SADataBase.NewId(Table, "MSGSUBCONDID");
			SADataBase.InTransaction(delegate
			{
				SADataBase.Execute("INSERT INTO MSGSUBCOND (MSGSUBCONDID, MSGSUBCONDNAME, DELFLAG, UPDATENUM) VALUES (:MSGSUBCONDID, :MSGSUBCONDNAME, 0, 1)",
					SADataBase.P(Table, "MSGSUBCONDID", id),
					SADataBase.P(Table, "MSGSUBCONDNAME", cond.Name));
				// WriteItems must come after the set insert. Each item row copies UPDATENUM from
				// its MSGSUBCOND row through INSERT ... SELECT, so without the set row no item
				// would be inserted.
				WriteItems(id, cond);
			});
			// The object gets its id and live state only after InTransaction returns, so an
			// exception from the write leaves cond.Id as it was.
			cond.Id = id;
			cond.IsDeleted = false;
			// Both DATAPUMP rows are bumped because the items were written too. Delete bumps only
			// MSGSUBCOND, since it touches only the set row.
			RaiseRecordNum(Table, ItemTable);
			ModificationManager.TableModified(Table);
		}

		public void Modify(MsgSubCond cond)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSubCond, Permission.Modify);
			Update(cond);
		}

		/// <summary>
		/// Soft delete: only DELFLAG and UPDATENUM of the set row change. The item rows stay, and
		/// GetMsgSubCondObjects(true) returns them with the set.
		/// </summary>
		public void Delete(MsgSubCond cond)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSubCond, Permission.Delete);
			SADataBase.Execute("UPDATE MSGSUBCOND SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE MSGSUBCONDID = :MSGSUBCONDID",
				SADataBase.P(Table, "MSGSUBCONDID", cond.Id));
			cond.IsDeleted = true;
			RaiseRecordNum(Table);
			ModificationManager.TableModified(Table);
		}

		public void Restore(MsgSubCond cond)
		{
			// Restore demands the Delete permission, not Modify. It then writes the object's
			// current name and items through Update.
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSubCond, Permission.Delete);
			Update(cond);
		}

		/// <summary>
		/// The set row is updated first (name, DELFLAG 0, UPDATENUM + 1), then all its items are
		/// deleted and rewritten, so the new items copy the raised number. Example: a set at
		/// UPDATENUM 3 becomes 4, and every rewritten item is at 4.
		/// </summary>
		private void Update(MsgSubCond cond)
		{
			SADataBase.InTransaction(delegate
			{
				SADataBase.Execute("UPDATE MSGSUBCOND SET MSGSUBCONDNAME = :MSGSUBCONDNAME, DELFLAG = 0, UPDATENUM = UPDATENUM + 1 WHERE MSGSUBCONDID = :MSGSUBCONDID",
					SADataBase.P(Table, "MSGSUBCONDNAME", cond.Name),
					SADataBase.P(Table, "MSGSUBCONDID", cond.Id));
				SADataBase.Execute("DELETE FROM MSGSUBCONDITEM WHERE MSGSUBCONDID = :MSGSUBCONDID", SADataBase.P(ItemTable, "MSGSUBCONDID", cond.Id));
				WriteItems(cond.Id, cond);
			});
			cond.IsDeleted = false;
			RaiseRecordNum(Table, ItemTable);
			ModificationManager.TableModified(Table);
		}

		private static void WriteItems(int id, MsgSubCond cond)
		{
			// ITEMORDER is the list position plus one, so three items are stored as 1, 2 and 3
			// whatever their earlier order. MSGSUBCONDID is passed once and used both as the
			// inserted value and in the WHERE of the SELECT.
			for (int i = 0; i < cond.Items.Count; i++)
				SADataBase.Execute(
					"INSERT INTO MSGSUBCONDITEM (MSGSUBCONDID, ITEMORDER, ITEMNAME, MSGCOND, MSGTEXT, UPDATENUM) " +
					"SELECT :MSGSUBCONDID, :ITEMORDER, :ITEMNAME, :MSGCOND, :MSGTEXT, UPDATENUM FROM MSGSUBCOND WHERE MSGSUBCONDID = :MSGSUBCONDID",
					SADataBase.P(ItemTable, "MSGSUBCONDID", id),
					SADataBase.P(ItemTable, "ITEMORDER", i + 1),
					SADataBase.P(ItemTable, "ITEMNAME", cond.Items[i].Name),
					SADataBase.P(ItemTable, "MSGCOND", cond.Items[i].Condition),
					SADataBase.P(ItemTable, "MSGTEXT", cond.Items[i].Text));
		}
	}

	/// <summary>
	/// Подписки сервиса сообщений кассы (MSGSUB): клиент (ClientId как Guid.ToString()), подсистема вывода,
	/// набор сообщений; код выдаёт PKHOLDER; удаление — DELFLAG.
	/// </summary>
	public class MsgSubGate
	{
		private const string Table = "MSGSUB";

		/// <summary>Подсистемы вывода сервиса сообщений кассы (181 MessageCenter).</summary>
		public static readonly string[] Subsystems = { "BottomLine", "PaymentWindow", "ReceiptPrint", "ReceiptSecondaryPrint" };

		/// <summary>
		/// Cache from client id to client name, filled on the first GetMessageClients call and kept
		/// for the life of the process; null means it has not been built yet.
		/// </summary>
		private static Dictionary<string, string> messageClients;

		/// <summary>
		/// Клиенты сервиса сообщений, как их находит касса (ICashDeskMessageClient из *.dll папки программы):
		/// ClientId (Guid.ToString()) - ClientName.
		/// </summary>
		public static Dictionary<string, string> GetMessageClients()
		{
			// Locking on the type makes concurrent first calls scan the folder only once. Every
			// caller gets the same cached dictionary, so changing the returned map changes the
			// cache.
			lock (typeof(MsgSubGate))
			{
				if (messageClients != null)
					return messageClients;
				Dictionary<string, string> clients = new Dictionary<string, string>();
				foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
				{
					Type[] types;
					try
					{
						// A DLL that fails to load or to list its exported types is skipped, so
						// one bad library in the folder does not stop the scan.
						types = Assembly.LoadFrom(file).GetExportedTypes();
					}
					catch (Exception)
					{
						continue;
					}
					foreach (Type type in types)
					{
						// Only concrete classes that implement ICashDeskMessageClient and have a
						// parameterless constructor are instantiated. If the constructor or a
						// property throws, only that type is dropped. When two types report the
						// same ClientId, the one enumerated later wins.
						if (type.IsClass && !type.IsAbstract && typeof(ICashDeskMessageClient).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
						{
							try
							{
								ICashDeskMessageClient client = (ICashDeskMessageClient)Activator.CreateInstance(type);
								clients[client.ClientId.ToString()] = client.ClientName;
							}
							catch (Exception)
							{
							}
						}
					}
				}
				messageClients = clients;
				return clients;
			}
		}

		public List<MsgSub> GetMsgSubObjects(bool deleted)
		{
			// Both live and deleted sets are loaded, so a subscription that points at a deleted
			// set still gets its Cond.
			List<MsgSubCond> conds = new MsgSubCondGate().GetMsgSubCondObjects(false);
			conds.AddRange(new MsgSubCondGate().GetMsgSubCondObjects(true));
			Dictionary<string, string> clients = GetMessageClients();

			DataTable table = SADataBase.Select(
				"SELECT MSGSUBID, MSGSUBNAME, MSGCLIENTID, MSGSUBSYSTEM, MSGSUBCONDID, DELFLAG FROM MSGSUB WHERE DELFLAG = :DELFLAG ORDER BY MSGSUBID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<MsgSub> result = new List<MsgSub>();
			foreach (DataRow row in table.Rows)
			{
				MsgSub sub = new MsgSub();
				sub.Id = SADataBase.ToInt(row["MSGSUBID"]);
				sub.Name = SADataBase.ToStr(row["MSGSUBNAME"]);
				sub.ClientId = SADataBase.ToStr(row["MSGCLIENTID"]);
				string clientName;
				// ClientName stays unset when the stored id is null or no DLL in the program
				// folder currently provides that client.
				if (sub.ClientId != null && clients.TryGetValue(sub.ClientId, out clientName))
					sub.ClientName = clientName;
				sub.Subsystem = SADataBase.ToStr(row["MSGSUBSYSTEM"]);
				int condId = SADataBase.ToInt(row["MSGSUBCONDID"]);
				// Find is a linear search over all sets for each row. An id with no matching set
				// leaves Cond null, because Find returns the default value.
				sub.Cond = conds.Find(delegate(MsgSubCond c) { return c.Id == condId; });
				sub.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(sub);
			}
			return result;
		}

		public void Add(MsgSub sub)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSub, Permission.Create);
			// The id is put on sub before the insert because Fields(sub) binds sub.Id. The insert
			// is a single statement, so it runs without a transaction.
			sub.Id = SADataBase.NewId(Table, "MSGSUBID");
			SADataBase.Execute(
				"INSERT INTO MSGSUB (MSGSUBID, MSGSUBNAME, MSGCLIENTID, MSGSUBSYSTEM, MSGSUBCONDID, DELFLAG, UPDATENUM) " +
				"VALUES (:MSGSUBID, :MSGSUBNAME, :MSGCLIENTID, :MSGSUBSYSTEM, :MSGSUBCONDID, 0, 1)",
				Fields(sub));
			sub.IsDeleted = false;
			// Only the MSGSUB DATAPUMP row is bumped, through the helper shared with
			// MsgSubCondGate.
			MsgSubCondGate.RaiseRecordNum(Table);
			ModificationManager.TableModified(Table);
		}

		public void Modify(MsgSub sub)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSub, Permission.Modify);
			Update(sub);
		}

		public void Delete(MsgSub sub)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSub, Permission.Delete);
			SADataBase.Execute("UPDATE MSGSUB SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE MSGSUBID = :MSGSUBID", SADataBase.P(Table, "MSGSUBID", sub.Id));
			sub.IsDeleted = true;
			MsgSubCondGate.RaiseRecordNum(Table);
			ModificationManager.TableModified(Table);
		}

		public void Restore(MsgSub sub)
		{
			// Restore demands the Delete permission and saves every field of sub through Update,
			// not just the flag.
			CurrentSAUser.Instance.Demand(PermissionObject.MsgSub, Permission.Delete);
			Update(sub);
		}

		private void Update(MsgSub sub)
		{
			SADataBase.Execute(
				"UPDATE MSGSUB SET MSGSUBNAME = :MSGSUBNAME, MSGCLIENTID = :MSGCLIENTID, MSGSUBSYSTEM = :MSGSUBSYSTEM, " +
				"MSGSUBCONDID = :MSGSUBCONDID, DELFLAG = 0, UPDATENUM = UPDATENUM + 1 WHERE MSGSUBID = :MSGSUBID",
				Fields(sub));
			sub.IsDeleted = false;
			MsgSubCondGate.RaiseRecordNum(Table);
			ModificationManager.TableModified(Table);
		}

		/// <summary>
		/// One parameter set serves both the insert and the update. sub.Cond must not be null,
		/// because its Id is read here before any SQL runs.
		/// </summary>
		private static QuaneRen.MP2003.DataProviders.QueryParam[] Fields(MsgSub sub)
		{
			return new QuaneRen.MP2003.DataProviders.QueryParam[]
			{
				SADataBase.P(Table, "MSGSUBID", sub.Id),
				SADataBase.P(Table, "MSGSUBNAME", sub.Name),
				SADataBase.P(Table, "MSGCLIENTID", sub.ClientId),
				SADataBase.P(Table, "MSGSUBSYSTEM", sub.Subsystem),
				SADataBase.P(Table, "MSGSUBCONDID", sub.Cond.Id)
			};
		}
	}
}
