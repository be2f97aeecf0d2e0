/*
 * Turns a cashier password and sales area into a plain id-and-name pair. Load makes sure the
 * shared DataHolder is initialised, builds the domain Cashier from it and copies only CashierId
 * and CashierName into an immutable SimpleCashier. Callers therefore hold no reference to the
 * domain object or to the connection.
 */
using System.Collections;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Wrappers {
	///<summary>Класс представляет кассира</summary>
	public class SimpleCashier {

		private int cashierID;
		private string name;

		///<summary>Конструктор</summary>
		///<param name="cashierID">cashierID</param>
		///<param name="name">name</param>
		public SimpleCashier ( int cashierID, string name ) {
			this.cashierID = cashierID;
			this.name = name;
		}

		///<summary>Идентификатор кассира</summary>
		public int CashierID {
			get {
				return cashierID;
			}
		}

		///<summary>Имя</summary>
		public string Name {
			get {
				return name;
			}
		}
	}

	///<summary>Класс обертка для с доступок к кассиру</summary>
	public class SimpleCashierLoader {

		///<summary>Загрузка кассира</summary>
		///<param name="dbParam">dbParam</param>
		///<param name="cashierPsw">cashierPsw</param>
		///<param name="sareaID">sareaID</param>
		///<returns>Простой кассир</returns>
		public static SimpleCashier Load ( Hashtable dbParam, string cashierPsw, int sareaID ) {
			// Held across the null check, the initialisation and the lookup so two threads cannot
			// both initialise the holder. InitDataHolder takes the same lock again, which a
			// Monitor lock allows on the same thread.
			lock (SharedDataHolder.Guard) {
				if (SharedDataHolder.Instance.DataHolder == null) {
					// If connecting fails, DataHolder stays null and that null is what the Cashier
					// constructor below receives.
					SharedDataHolder.Instance.InitDataHolder ( dbParam );
				}
				Cashier cr = new Cashier(SharedDataHolder.Instance.DataHolder, cashierPsw, sareaID);
				return new SimpleCashier( cr.CashierId, cr.CashierName );
			}
		}
	}
}
