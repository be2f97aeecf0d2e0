/*
 * Supplies the main window with two lookup lists: the active FIRM rows ordered by name, and the
 * active SAREA rows of one firm. ParentFormDomain owns one domain per list and hands each out only
 * through its interfaces. Each list domain is both the event side and, because IShowDomain returns
 * the same object, the data side. A load runs its query, renames the result table, then swaps it
 * in between the Started and Finished events, so a bound view should reread Source after Finished.
 * The SAREA list takes the firm id on every call, so the caller reloads it whenever the chosen
 * firm changes.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public interface IParentFormShowFirmDomain
	{
		DataTable Source { get; }
		string FirmIdColumnName { get; }
		string FirmNameColumnName { get; }
		void LoadData();
		bool UpdateSource();
	}

	public interface IParentFormFirmDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		IParentFormShowFirmDomain IShowDomain { get; }
	}

	public interface IParentFormShowSareaDomain
	{
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string SareaNameColumnName { get; }
		void LoadData(int firmId);
		bool UpdateSource(int firmId);
	}

	public interface IParentFormSareaDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		IParentFormShowSareaDomain IShowDomain { get; }
	}

	public interface IParentFormDomain
	{
		IParentFormFirmDomain IFirmDomain { get; }
		IParentFormSareaDomain ISareaDomain { get; }
		void Clear();
	}

	/// <summary>
	/// Выбор фирмы и точки продаж в главном окне: действующие фирмы и точки продаж фирмы.
	/// </summary>
	internal class ParentFormDomain : IParentFormDomain
	{
		private readonly ParentFormFirmDomain firmDomain = new ParentFormFirmDomain();
		private readonly ParentFormSareaDomain sareaDomain = new ParentFormSareaDomain();

		public IParentFormFirmDomain IFirmDomain
		{
			get { return firmDomain; }
		}

		public IParentFormSareaDomain ISareaDomain
		{
			get { return sareaDomain; }
		}

		/// <summary>
		/// Forwards to the Clear of both list domains, firms first.
		/// </summary>
		public void Clear()
		{
			firmDomain.Clear();
			sareaDomain.Clear();
		}
	}

	internal class ParentFormFirmDomain : BaseDomain, IParentFormFirmDomain, IParentFormShowFirmDomain
	{
		/// <summary>
		/// Starts as an empty table with no columns. LoadData replaces the reference rather than
		/// filling this table, so a caller still holding an old Source keeps the old rows.
		/// </summary>
		private DataTable source = new DataTable("FIRM");

		public ParentFormFirmDomain()
			: base("FIRM")
		{
		}

		public IParentFormShowFirmDomain IShowDomain
		{
			get { return this; }
		}

		public DataTable Source
		{
			get { return source; }
		}

		public string FirmIdColumnName
		{
			get { return "FIRMID"; }
		}

		public string FirmNameColumnName
		{
			get { return "FIRMNAME"; }
		}

		public void LoadData()
		{
			DataTable table = SADataBase.Select("SELECT FIRMID, FIRMNAME FROM FIRM WHERE DELFLAG = 0 ORDER BY FIRMNAME, FIRMID");
			table.TableName = "FIRM";
			// Источник заменяется сразу после запроса: окно отвязывает от него таблицу лишь на этот миг.
			RaiseSourceUpdatingWasStarted();
			source = table;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>
		/// Reloads and reports whether any active firm exists; with no FIRM rows at DELFLAG 0 it
		/// returns false even though the load itself succeeded.
		/// </summary>
		public bool UpdateSource()
		{
			LoadData();
			return source.Rows.Count != 0;
		}
	}

	internal class ParentFormSareaDomain : BaseDomain, IParentFormSareaDomain, IParentFormShowSareaDomain
	{
		private DataTable source = new DataTable("SAREA");

		public ParentFormSareaDomain()
			: base("SAREA", "FIRM")
		{
		}

		public IParentFormShowSareaDomain IShowDomain
		{
			get { return this; }
		}

		public DataTable Source
		{
			get { return source; }
		}

		public string SareaIdColumnName
		{
			get { return "SAREAID"; }
		}

		public string SareaNameColumnName
		{
			get { return "SAREANAME"; }
		}

		/// <summary>Действующие точки продаж фирмы; firmId -1 (фирма не выбрана) — ни одной.</summary>
		public void LoadData(int firmId)
		{
			DataTable table = SADataBase.Select(
				"SELECT SAREAID, SAREANAME FROM SAREA WHERE FIRMID = :FIRMID AND DELFLAG = 0 ORDER BY SAREANAME, SAREAID",
				SADataBase.P("SAREA", "FIRMID", firmId));
			table.TableName = "SAREA";
			// Источник заменяется сразу после запроса: окно отвязывает от него таблицу лишь на этот миг.
			RaiseSourceUpdatingWasStarted();
			source = table;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>
		/// Same as LoadData plus a row check: true only when the firm has at least one active SAREA
		/// row.
		/// </summary>
		public bool UpdateSource(int firmId)
		{
			LoadData(firmId);
			return source.Rows.Count != 0;
		}
	}
}
