/*
 * Supplies the list of undeleted per-client discounts (DISC) for a discount condition.
 * DiscFormDomain hands out a new ChooseDiscountClientFormDomain on each read of its property. The
 * window then calls LoadNotDeletedData, which reads the table, rebuilds a typed copy and raises
 * SourceUpdatingWasFinished. After that, Source and the two column-name properties describe the
 * rows to show.
 */
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public interface IChooseDiscountClientFormShowDiscountClientDomain
	{
		DataTable Source { get; }
		string DiscIdColumnName { get; }
		string DisckNameColumnName { get; }
		void LoadNotDeletedData(int shopNumber);
	}

	public interface IChooseDiscountClientFormDiscountClientDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IChooseDiscountClientFormShowDiscountClientDomain IShowDomain { get; }
	}

	/// <summary>Выбор скидок по клиентам (DISC) для условия скидки.</summary>
	public interface IChooseDiscountClientFormDomain
	{
		IChooseDiscountClientFormDiscountClientDomain IDiscountClientDomain { get; }
		void Clear();
	}

	internal partial class DiscFormDomain
	{
		public IChooseDiscountClientFormDomain IChooseDiscountClientDomain
		{
			// Each read returns a new picker, so the loaded list lives only in the instance the
			// caller keeps.
			get { return new ChooseDiscountClientFormDomain(); }
		}
	}

	/// <summary>Действующие скидки (DISC) по имени; точка продаж их не делит: в DISC нет её поля.</summary>
	internal class ChooseDiscountClientFormDomain : PartDomain, IChooseDiscountClientFormDomain,
		IChooseDiscountClientFormDiscountClientDomain, IChooseDiscountClientFormShowDiscountClientDomain
	{
		private DataTable source;

		public ChooseDiscountClientFormDomain()
		{
			// The empty table already has its typed columns, so the window can bind to Source
			// before any load.
			source = new DataTable("DISC");
			source.Columns.Add("DISCID", typeof(int));
			source.Columns.Add("DISCNAME", typeof(string));
		}

		public IChooseDiscountClientFormDiscountClientDomain IDiscountClientDomain { get { return this; } }
		public IChooseDiscountClientFormShowDiscountClientDomain IShowDomain { get { return this; } }

		public DataTable Source { get { return source; } }
		public string DiscIdColumnName { get { return "DISCID"; } }
		public string DisckNameColumnName { get { return "DISCNAME"; } }

		public void LoadNotDeletedData(int shopNumber)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select("SELECT DISCID, DISCNAME FROM DISC WHERE DELFLAG = 0 ORDER BY DISCNAME, DISCID");
			table.TableName = "DISC";
			// Выбор возвращает код числом (int).
			DataTable result = source.Clone();
			// Rows are copied into a clone of the starting schema, which keeps DISCID as int and
			// DISCNAME as string whatever types the query returns. A null name is stored as an
			// empty string.
			foreach (DataRow row in table.Rows)
				result.Rows.Add(SADataBase.ToInt(row["DISCID"]), SADataBase.ToStr(row["DISCNAME"]) ?? "");
			// Source now points to a new table, so a reference taken before the load still shows
			// the old rows.
			source = result;
			RaiseSourceUpdatingWasFinished();
		}

		public void Clear()
		{
		}
	}
}
