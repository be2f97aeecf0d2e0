/*
 * Keeps one process-wide DataHolder connection that the receipt and cashier wrappers share.
 * Instance is created lazily under the static guard lock, and InitDataHolder connects the holder
 * at most once. Callers can take Guard themselves to make the null check and the initialisation
 * one atomic step, as SimpleCashierLoader does. RefreshConnection calls straight into the holder,
 * so it belongs after a successful InitDataHolder.
 */
using System;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;

namespace QuaneRen.MP2003.Wrappers {
	///<summary>SharedDataHolder. Thread-safe singleton. Синглетон для экземпляра DataHolder в обертках чека.</summary>
	public class SharedDataHolder {
		/// <summary>
		/// Static lock object exposed through Guard; every write to the static fields here happens
		/// while it is held.
		/// </summary>
		private static object guard = new object ();
		private static SharedDataHolder instance;
		/// <summary>
		/// Null until InitDataHolder succeeds, and set back to null if connecting fails.
		/// </summary>
		private static DataHolder dataHolder;

		///<summary>SharedDataHolder</summary>
		private SharedDataHolder () {
		}

		///<summary>Guard</summary>
		public static object Guard {
			get {
				return guard;
			}
		}

		///<summary>Instance</summary>
		public static SharedDataHolder Instance {
			get {
				lock ( guard ) {
					if ( instance == null ) {
						instance = new SharedDataHolder ();
					}
					return instance;
				}
			}
		}

		///<summary>DataHolder</summary>
		public DataHolder DataHolder {
			get {
				return dataHolder;
			}
		}

		///<summary>InitDataHolder. Инициализация DataHolder</summary>
		///<param name="dbParam">dbParam</param>
		public void InitDataHolder ( Hashtable dbParam ) {
			lock ( guard ) {
				// Second and later calls return without reconnecting, so the dbParam of the first
				// successful call is the one in use.
				if ( dataHolder != null ) {
					return;
				}
				try {
					dataHolder = DataHolder.GetUniqueInstance ();
					dataHolder.Connect ( dbParam );
				} catch ( Exception e ) {
					Log.Write ( e );
					// Reset after a failure so the holder is not left half-connected and a later
					// call tries again.
					dataHolder = null;
				}
			}
		}

		///<summary>RefreshConnection. Обновление соединения с SQL Srever</summary>		
		public void RefreshConnection () {
			lock ( guard ) {
				dataHolder.RefreshConnection ();
			}
		}
	}
}
