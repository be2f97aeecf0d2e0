/*
 * Supplies the list of undeleted promotional discounts (DISCOFFER) for a discount condition, in
 * the same way as the per-client discount picker. Each read of
 * DiscFormDomain.IChooseDiscountArtDomain creates a separate ChooseDiscountArtFormDomain. The
 * window loads it with LoadNotDeletedData, waits for SourceUpdatingWasFinished, and then reads
 * Source through the column names DISCOFFERID and DISCOFFERNAME.
 */
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public interface IChooseDiscountArtFormShowDiscountArtDomain
	{
		DataTable Source { get; }
		string DiscOfferIdColumnName { get; }
		string DisckOfferNameColumnName { get; }
		void LoadNotDeletedData(int shopNumber);
	}

	public interface IChooseDiscountArtFormDiscountArtDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IChooseDiscountArtFormShowDiscountArtDomain IShowDomain { get; }
	}

	/// <summary>Выбор акционных скидок (DISCOFFER) для условия скидки.</summary>
	public interface IChooseDiscountArtFormDomain
	{
		IChooseDiscountArtFormDiscountArtDomain IDiscountArtDomain { get; }
		void Clear();
	}

	internal partial class DiscFormDomain
	{
		public IChooseDiscountArtFormDomain IChooseDiscountArtDomain
		{
			// This returns a new instance each time, so keep the returned object to reuse what it
			// loaded.
			get { return new ChooseDiscountArtFormDomain(); }
		}
	}

	/// <summary>Действующие акционные скидки (DISCOFFER) по имени; точка продаж их не делит.</summary>
	internal class ChooseDiscountArtFormDomain : PartDomain, IChooseDiscountArtFormDomain,
		IChooseDiscountArtFormDiscountArtDomain, IChooseDiscountArtFormShowDiscountArtDomain
	{
		private DataTable source;

		public ChooseDiscountArtFormDomain()
		{
			// The typed empty columns let a grid bind before loading, and every load keeps this
			// schema.
			source = new DataTable("DISCOFFER");
			source.Columns.Add("DISCOFFERID", typeof(int));
			source.Columns.Add("DISCOFFERNAME", typeof(string));
		}

		public IChooseDiscountArtFormDiscountArtDomain IDiscountArtDomain { get { return this; } }
		public IChooseDiscountArtFormShowDiscountArtDomain IShowDomain { get { return this; } }

		public DataTable Source { get { return source; } }
		public string DiscOfferIdColumnName { get { return "DISCOFFERID"; } }
		public string DisckOfferNameColumnName { get { return "DISCOFFERNAME"; } }

		public void LoadNotDeletedData(int shopNumber)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select("SELECT DISCOFFERID, DISCOFFERNAME FROM DISCOFFER WHERE DELFLAG = 0 ORDER BY DISCOFFERNAME, DISCOFFERID");
			// Выбор возвращает код числом (int).
			DataTable result = source.Clone();
			// Each id goes through SADataBase.ToInt and each name through ToStr, with null
			// replaced by an empty string. The values go into a clone of the current schema, in
			// the query's order of name, then id.
			foreach (DataRow row in table.Rows)
				result.Rows.Add(SADataBase.ToInt(row["DISCOFFERID"]), SADataBase.ToStr(row["DISCOFFERNAME"]) ?? "");
			// The old table is replaced, not cleared, so read Source again after the finish event.
			source = result;
			RaiseSourceUpdatingWasFinished();
		}

		public void Clear()
		{
		}
	}
}
