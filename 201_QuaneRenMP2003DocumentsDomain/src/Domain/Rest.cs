using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Остаток упаковки на складе точки (запись REST): количество в виде количества упаковки.
	/// </summary>
	[Serializable]
	public class Rest
	{
		private readonly Pack pack;
		private readonly Quantity quantity;

		private Rest(Pack pack, Quantity quantity)
		{
			this.pack = pack;
			this.quantity = quantity;
		}

		public Pack Pack
		{
			get { return pack; }
		}

		public Quantity Quantity
		{
			get { return quantity; }
		}

		/// <summary>Остаток упаковки; null, если его нет.</summary>
		public static Rest FindRest(SArea sarea, Warehouse warehouse, Pack pack, Session session)
		{
			ArticleDataSet.RESTDataTable table = new ArticleDataSet.RESTDataTable();
			new RestGateway(session.DataProvider).LoadAliveRest(sarea.SAreaID, warehouse.WarehouseID, pack.PackID, table);
			if (table.Count == 0)
				return null;
			return new Rest(pack, new Quantity(table[0].RESTQUANT, pack.PackDType));
		}
	}

	/// <summary>
	/// Вид расчёта по документу.
	/// </summary>
	public enum PaymentAccountType
	{
		/// <summary>Наличный</summary>
		Cash = 0,
		/// <summary>Безналичный</summary>
		Cashless = 1,
	}

	/// <summary>
	/// Документ, с которого можно сделать копию (новый документ с теми же реквизитами и товарами).
	/// </summary>
	public interface ICopyProvider
	{
		/// <summary>Вид документа-копии.</summary>
		DocumentType GetCopiedDocType();

		/// <summary>Новый (несохранённый) документ-копия.</summary>
		Document CopyDocument();
	}
}
