/*
 * Backs the print text windows in two parts: a list of TXTBIN texts with soft delete, and an edit
 * window for one text and the sales points that print it through SAREATXTBIN. TxtBinFormDomain
 * loads live or deleted texts into a Source it replaces on each load, and passes its delete to
 * AddChange as a delegate. UpdateTxtBinFormDomain splits the edit window into three parts.
 * TxtBinPart and SareaTxtBinPart push their SQL into the owning StagingDomain through Stage, while
 * SareaPart only reads sales points. A new text's id comes from GetLatestTxtBinId before any
 * staged change runs, so the caller can use the same id for the text and for its sales point
 * links.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Текст для печати (TXTBIN): вид (TXTBINCLS), ключ и текст.</summary>
	[Serializable]
	public class TxtBinInfo
	{
		public int TxtBinId;
		/// <summary>
		/// The list sorts by this field first, then by TxtBinKey.
		/// </summary>
		public int TxtBinCls;
		public int TxtBinKey;
		public string TxtBinText;
		/// <summary>
		/// Filled when a record is loaded; Add and Update do not write it and always set DELFLAG to
		/// 0.
		/// </summary>
		public bool Delflag;
	}

	#region Interfaces of the text windows

	public interface ITxtBinFormShowTxtBinDomain
	{
		DataTable Source { get; }
		string TxtBinIdColumnName { get; }
		string TxtBinTextColumnName { get; }
		string TxtBinClsColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface ITxtBinFormUpdateTxtBinDomain
	{
		void Delete(int txtBinId);
	}

	public interface ITxtBinFormTxtBinDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ITxtBinFormShowTxtBinDomain IShowDomain { get; }
		ITxtBinFormUpdateTxtBinDomain IUpdateDomain { get; }
		IPermissions IPermissions { get; }
	}

	public interface ITxtBinFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ITxtBinFormTxtBinDomain ITxtBinDomain { get; }
		IUpdateTxtBinFormDomain IUpdateTxtBinFormDomain { get; }
		void Save();
		void Clear();
	}

	public interface IUpdateTxtBinFormShowTxtBinDomain
	{
		TxtBinInfo Source { get; }
		/// <summary>
		/// Replaces Source and then raises SourceUpdatingWasFinished; Source is null when no row
		/// has that id.
		/// </summary>
		void LoadRecordIntoDataSet(int txtBinId);
	}

	public interface IUpdateTxtBinFormUpdateTxtBinDomain
	{
		/// <summary>Ключ нового текста (выдаётся сразу: по нему записываются точки продаж).</summary>
		int GetLatestTxtBinId();
		void Add(TxtBinInfo info);
		void Modify(TxtBinInfo info);
		void Restore(TxtBinInfo info);
	}

	public interface IUpdateTxtBinFormTxtBinDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateTxtBinFormShowTxtBinDomain IShowDomain { get; }
		IUpdateTxtBinFormUpdateTxtBinDomain IUpdateDomain { get; }
	}

	public interface IUpdateTxtBinFormShowSareaDomain
	{
		/// <summary>Точки продаж (ключ — SAREAID) с отметками окна (Int32): была у текста, есть у текста.</summary>
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string SareaNameColumnName { get; }
		string SareaIsUsedColumnName { get; }
		string SareaWasUsedColumnName { get; }
		void LoadNotDeletedRecords();
	}

	public interface IUpdateTxtBinFormSareaDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateTxtBinFormShowSareaDomain IShowDomain { get; }
	}

	public interface IUpdateTxtBinFormShowSareaTxtBinDomain
	{
		DataTable Source { get; }
		/// <summary>Имя поля точки продаж.</summary>
		string SareaId { get; }
		/// <summary>
		/// Loads only the live links of the given text; links flagged as deleted are left out.
		/// </summary>
		void LoadNotDeletedRecords(int txtBinId);
	}

	public interface IUpdateTxtBinFormUpdateSareaTxtBinDomain
	{
		void Add(int txtBinId, int[] sareaIds);
		void Delete(int txtBinId, int[] sareaIds);
	}

	public interface IUpdateTxtBinFormSareaTxtBinDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateTxtBinFormShowSareaTxtBinDomain IShowDomain { get; }
		IUpdateTxtBinFormUpdateSareaTxtBinDomain IUpdateDomain { get; }
	}

	public interface IUpdateTxtBinFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateTxtBinFormTxtBinDomain ITxtBinDomain { get; }
		IUpdateTxtBinFormSareaDomain ISareaDomain { get; }
		IUpdateTxtBinFormSareaTxtBinDomain ISareaTxtBinDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно текстов: действующие или удалённые тексты, удаление.</summary>
	internal class TxtBinFormDomain : BaseDomain, ITxtBinFormDomain, ITxtBinFormTxtBinDomain, ITxtBinFormShowTxtBinDomain,
		ITxtBinFormUpdateTxtBinDomain
	{
		internal const string Table = "TXTBIN";
		/// <summary>
		/// Load replaces this table rather than refilling it, so a reference taken from Source
		/// earlier still points at the old table.
		/// </summary>
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// Remembers which set the last Load fetched, so UpdateSource reloads the same set. It
		/// starts false, so a refresh before any load shows live texts.
		/// </summary>
		private bool deletedAreLoaded;

		public TxtBinFormDomain()
			: base(Table)
		{
		}

		public ITxtBinFormTxtBinDomain ITxtBinDomain { get { return this; } }
		public ITxtBinFormShowTxtBinDomain IShowDomain { get { return this; } }
		public ITxtBinFormUpdateTxtBinDomain IUpdateDomain { get { return this; } }
		/// <summary>
		/// Each read constructs a new UpdateTxtBinFormDomain with its own parts, so the edit window
		/// must keep one reference for loading, changes and Save.
		/// </summary>
		public IUpdateTxtBinFormDomain IUpdateTxtBinFormDomain { get { return new UpdateTxtBinFormDomain(); } }

		public IPermissions IPermissions
		{
			// A new Permissions is built on each read, reflecting the current user's rights at
			// that moment.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.TxtBinForm)); }
		}

		public DataTable Source { get { return source; } }
		public string TxtBinIdColumnName { get { return "TXTBINID"; } }
		public string TxtBinTextColumnName { get { return "TXTBINTEXT"; } }
		public string TxtBinClsColumnName { get { return "TXTBINCLS"; } }

		public void LoadNotDeletedData()
		{
			Load(false);
		}

		public void LoadDeletedData()
		{
			Load(true);
		}

		public bool UpdateSource()
		{
			Load(deletedAreLoaded);
			// Reports whether the reloaded view has any rows, e.g. false once the last deleted
			// text has been restored.
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			// DELFLAG is bound as 1 or 0. Sorting by kind, key and id keeps the texts of one kind
			// together.
			DataTable table = SADataBase.Select("SELECT TXTBINID, TXTBINCLS, TXTBINKEY, TXTBINTEXT FROM TXTBIN WHERE DELFLAG = :DELFLAG " +
				"ORDER BY TXTBINCLS, TXTBINKEY, TXTBINID", SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			table.TableName = Table;
			// Listeners of the started event still see the old table in Source; listeners of the
			// finished event see the new table and the updated deletedAreLoaded.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Текст удаляется вместе с его точками продаж.</summary>
		public void Delete(int txtBinId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TxtBinForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// The text row is flagged first and then all its links, in one delegate. Restore
				// later clears only the TXTBIN flag, so links come back only through
				// SareaTxtBinPart.Add.
				SADataBase.Execute("UPDATE TXTBIN SET DELFLAG = 1 WHERE TXTBINID = :TXTBINID", SADataBase.P(Table, "TXTBINID", txtBinId));
				SADataBase.Execute("UPDATE SAREATXTBIN SET DELFLAG = 1 WHERE TXTBINID = :TXTBINID", SADataBase.P("SAREATXTBIN", "TXTBINID", txtBinId));
			});
		}
	}

	/// <summary>Окно изменения текста: текст и точки продаж, на которых он печатается (SAREATXTBIN).</summary>
	internal class UpdateTxtBinFormDomain : StagingDomain, IUpdateTxtBinFormDomain
	{
		private readonly TxtBinPart txtBinPart;
		/// <summary>
		/// Built without an owner because it only reads and never stages a change.
		/// </summary>
		private readonly SareaPart sareaPart = new SareaPart();
		private readonly SareaTxtBinPart sareaTxtBinPart;

		public UpdateTxtBinFormDomain()
		{
			// Both parts receive this, so their writes go through this object's Stage.
			txtBinPart = new TxtBinPart(this);
			sareaTxtBinPart = new SareaTxtBinPart(this);
		}

		public IUpdateTxtBinFormTxtBinDomain ITxtBinDomain { get { return txtBinPart; } }
		public IUpdateTxtBinFormSareaDomain ISareaDomain { get { return sareaPart; } }
		public IUpdateTxtBinFormSareaTxtBinDomain ISareaTxtBinDomain { get { return sareaTxtBinPart; } }

		private class TxtBinPart : PartDomain, IUpdateTxtBinFormTxtBinDomain, IUpdateTxtBinFormShowTxtBinDomain, IUpdateTxtBinFormUpdateTxtBinDomain
		{
			private const string Table = TxtBinFormDomain.Table;
			private readonly StagingDomain owner;
			/// <summary>
			/// Null until LoadRecordIntoDataSet finds a row, and set back to null when the id is
			/// not found.
			/// </summary>
			private TxtBinInfo source;

			public TxtBinPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateTxtBinFormShowTxtBinDomain IShowDomain { get { return this; } }
			public IUpdateTxtBinFormUpdateTxtBinDomain IUpdateDomain { get { return this; } }
			public TxtBinInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int txtBinId)
			{
				Inform("Загрузка данных...");
				// There is no DELFLAG filter, so a deleted text loads too, and Restore can then
				// edit it.
				DataTable table = SADataBase.Select("SELECT * FROM TXTBIN WHERE TXTBINID = :TXTBINID", SADataBase.P(Table, "TXTBINID", txtBinId));
				if (table.Rows.Count == 0)
				{
					source = null;
				}
				else
				{
					DataRow row = table.Rows[0];
					TxtBinInfo info = new TxtBinInfo();
					info.TxtBinId = SADataBase.ToInt(row["TXTBINID"]);
					info.TxtBinCls = SADataBase.ToInt(row["TXTBINCLS"]);
					info.TxtBinKey = SADataBase.ToInt(row["TXTBINKEY"]);
					info.TxtBinText = SADataBase.ToStr(row["TXTBINTEXT"]);
					info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
					source = info;
				}
				// Raised whether or not a row was found, so listeners must check Source for null.
				RaiseSourceUpdatingWasFinished();
			}

			public int GetLatestTxtBinId()
			{
				// Calls NewId on every call. The caller keeps the result and puts it into
				// info.TxtBinId and into the link calls for the same text.
				return SADataBase.NewId(Table, "TXTBINID");
			}

			public void Add(TxtBinInfo info)
			{
				// The Create right is demanded at once and the INSERT is staged. DELFLAG is
				// written as 0 whatever info.Delflag holds.
				CurrentSAUser.Instance.Demand(PermissionObject.TxtBinForm, Permission.Create);
				owner.Stage(Table, delegate
				{
					SADataBase.Execute("INSERT INTO TXTBIN (TXTBINID, TXTBINCLS, TXTBINKEY, TXTBINTEXT, DELFLAG) " +
						"VALUES (:TXTBINID, :TXTBINCLS, :TXTBINKEY, :TXTBINTEXT, 0)", Values(info));
				});
			}

			public void Modify(TxtBinInfo info)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.TxtBinForm, Permission.Modify);
				// Modify and Restore share one UPDATE and differ only in the right demanded:
				// Modify for editing, Delete for restoring.
				Update(info);
			}

			public void Restore(TxtBinInfo info)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.TxtBinForm, Permission.Delete);
				Update(info);
			}

			private void Update(TxtBinInfo info)
			{
				owner.Stage(Table, delegate
				{
					// Every update sets DELFLAG to 0, so saving edits to a deleted text also
					// restores it.
					SADataBase.Execute("UPDATE TXTBIN SET TXTBINCLS = :TXTBINCLS, TXTBINKEY = :TXTBINKEY, TXTBINTEXT = :TXTBINTEXT, DELFLAG = 0 " +
						"WHERE TXTBINID = :TXTBINID", Values(info));
				});
			}

			/// <summary>
			/// Delflag is not included because both statements fix DELFLAG themselves. The names
			/// must match the :placeholders.
			/// </summary>
			private static DataProviders.QueryParam[] Values(TxtBinInfo info)
			{
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "TXTBINID", info.TxtBinId),
					SADataBase.P(Table, "TXTBINCLS", info.TxtBinCls),
					SADataBase.P(Table, "TXTBINKEY", info.TxtBinKey),
					SADataBase.P(Table, "TXTBINTEXT", info.TxtBinText)
				};
			}
		}

		private class SareaPart : PartDomain, IUpdateTxtBinFormSareaDomain, IUpdateTxtBinFormShowSareaDomain
		{
			/// <summary>
			/// Stays an empty table until LoadNotDeletedRecords runs; that method raises no event.
			/// </summary>
			private DataTable source = new DataTable("SAREA");

			public IUpdateTxtBinFormShowSareaDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string SareaIdColumnName { get { return "SAREAID"; } }
			public string SareaNameColumnName { get { return "SAREANAME"; } }
			public string SareaIsUsedColumnName { get { return "ISUSED"; } }
			public string SareaWasUsedColumnName { get { return "WASUSED"; } }

			public void LoadNotDeletedRecords()
			{
				Inform("Загрузка данных...");
				// ISUSED and WASUSED come back as constant 0 for every live sales point, ready for
				// the window to mark.
				DataTable table = SADataBase.Select("SELECT SAREAID, SAREANAME, 0 AS ISUSED, 0 AS WASUSED FROM SAREA WHERE DELFLAG = 0 ORDER BY SAREANAME, SAREAID");
				table.TableName = "SAREA";
				// The key on SAREAID lets the window find a sales point's row with Rows.Find when
				// marking links from the SAREATXTBIN source.
				table.PrimaryKey = new DataColumn[] { table.Columns["SAREAID"] };
				source = table;
			}
		}

		private class SareaTxtBinPart : PartDomain, IUpdateTxtBinFormSareaTxtBinDomain, IUpdateTxtBinFormShowSareaTxtBinDomain,
			IUpdateTxtBinFormUpdateSareaTxtBinDomain
		{
			private const string Table = "SAREATXTBIN";
			private readonly StagingDomain owner;
			private DataTable source = new DataTable(Table);

			public SareaTxtBinPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateTxtBinFormShowSareaTxtBinDomain IShowDomain { get { return this; } }
			public IUpdateTxtBinFormUpdateSareaTxtBinDomain IUpdateDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string SareaId { get { return "SAREAID"; } }

			public void LoadNotDeletedRecords(int txtBinId)
			{
				Inform("Загрузка данных...");
				// Only live links of one text are read. The result holds SAREAID and TXTBINID and
				// has no primary key.
				DataTable table = SADataBase.Select("SELECT SAREAID, TXTBINID FROM SAREATXTBIN WHERE TXTBINID = :TXTBINID AND DELFLAG = 0",
					SADataBase.P(Table, "TXTBINID", txtBinId));
				table.TableName = Table;
				source = table;
				RaiseSourceUpdatingWasFinished();
			}

			public void Add(int txtBinId, int[] sareaIds)
			{
				owner.Stage(Table, delegate
				{
					// The delegate captures the array itself, not a copy, so changes the caller
					// makes to it before the staged change runs are written too. An empty array
					// executes nothing, and a null one throws when the delegate runs.
					foreach (int sareaId in sareaIds)
					{
						// Deleting first removes any earlier row for the pair, flagged or not, so
						// the INSERT leaves exactly one live row. Example: a link between sales
						// point 3 and text 10 flagged 1 is removed and inserted again with DELFLAG
						// 0.
						SADataBase.Execute("DELETE FROM SAREATXTBIN WHERE SAREAID = :SAREAID AND TXTBINID = :TXTBINID",
							SADataBase.P(Table, "SAREAID", sareaId), SADataBase.P(Table, "TXTBINID", txtBinId));
						SADataBase.Execute("INSERT INTO SAREATXTBIN (SAREAID, TXTBINID, DELFLAG) VALUES (:SAREAID, :TXTBINID, 0)",
							SADataBase.P(Table, "SAREAID", sareaId), SADataBase.P(Table, "TXTBINID", txtBinId));
					}
				});
			}

			public void Delete(int txtBinId, int[] sareaIds)
			{
				owner.Stage(Table, delegate
				{
					foreach (int sareaId in sareaIds)
					{
						// Soft delete: matching pairs get DELFLAG 1, and a pair with no row is
						// left untouched.
						SADataBase.Execute("UPDATE SAREATXTBIN SET DELFLAG = 1 WHERE SAREAID = :SAREAID AND TXTBINID = :TXTBINID",
							SADataBase.P(Table, "SAREAID", sareaId), SADataBase.P(Table, "TXTBINID", txtBinId));
					}
				});
			}
		}
	}
}
