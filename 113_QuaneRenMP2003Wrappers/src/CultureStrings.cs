/*
 * Creates one ResourceManager for the assembly's "QuaneRen.MP2003.Wrappers.CultureStrings"
 * resource and exposes each receipt-wrapper message as a static property that looks up its own
 * key.
 */
namespace QuaneRen.MP2003.Wrappers {
	///<summary>Тексты обёрток чека (ресурс QuaneRen.MP2003.Wrappers.CultureStrings).</summary>
	internal class CultureStrings {
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				// The manager is built on first access and reused by every later lookup.
				if ( object.ReferenceEquals ( resourceMan, null ) ) {
					resourceMan = new global::System.Resources.ResourceManager ( "QuaneRen.MP2003.Wrappers.CultureStrings", typeof ( CultureStrings ).Assembly );
				}
				return resourceMan;
			}
		}

		internal static string ErrItemNotFound {
			// With no culture argument, GetString uses the calling thread's CurrentUICulture, and
			// returns null when the key is absent.
			get { return ResourceManager.GetString ( "ErrItemNotFound" ); }
		}

		internal static string ErrUnknownErr {
			get { return ResourceManager.GetString ( "ErrUnknownErr" ); }
		}

		internal static string GetOnlineArtExtFailed {
			get { return ResourceManager.GetString ( "GetOnlineArtExtFailed" ); }
		}

		internal static string ReceiptNotCreatedOrOpened {
			get { return ResourceManager.GetString ( "ReceiptNotCreatedOrOpened" ); }
		}

		internal static string UnknownCashDeskMessageType {
			get { return ResourceManager.GetString ( "UnknownCashDeskMessageType" ); }
		}
	}
}
