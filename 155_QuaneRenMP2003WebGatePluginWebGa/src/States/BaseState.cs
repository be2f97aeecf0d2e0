/*
 * Base for states tied to one user session: it keeps that session, exposes its identifiers to
 * subclasses as protected read-only properties, checks cashier permissions, rebuilds a restaurant
 * receipt from stored bytes, and passes Dispose on to a subclass hook. The system type is always
 * Restaurant.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using QuaneRen.Globals;

using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.RestaurantServiceSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States
{
	internal abstract class BaseState : IDisposable
	{
		private UserSessionImplementation userSession;

		/// <summary>
		/// A null session throws ArgumentNullException, so every later member can read userSession
		/// without a null check.
		/// </summary>
		public BaseState(UserSessionImplementation userSession)
		{
			if ( userSession == null )
				throw new ArgumentNullException( "userSession" );

			this.userSession = userSession;
		}

		protected void CheckPermission( CashierPermissions permissionId )
		{
			// Access is denied whenever the whole permission set is prohibited, even if the
			// specific flag is set; otherwise the flag for permissionId decides.
			if ( userSession.Permisions.IsProhibited || !userSession.Permisions.Permissions[permissionId] )
				throw new PermissionException( CultureStrings.NotEnoughtPermisions );
		}

		/// <summary>
		/// Returns null instead of throwing when deserialization or initialization fails; the
		/// exception is only logged, so callers must check for null.
		/// </summary>
		protected RestaurantReceipt GetSavedReceipt( byte[] data )
		{
			RestaurantReceipt savedReceipt = null;
			try
			{
				//restoring document.
				MemoryStream	receiptStream = new MemoryStream( data );
				BinaryFormatter	formatter = new BinaryFormatter();
				// The receipt binder resolves the types named in the stored stream.
				formatter.Binder = new QuaneRen.MP2003.Wrappers.ReceiptWrapperBase.ReceiptBinder();
				savedReceipt = (RestaurantReceipt)formatter.Deserialize( receiptStream );
				// äîěĺí ńĺđâčńîâ
				CashDeskDomainService quickRestService = CashDeskDomainService.GetUniqueInstance();
				// The restored receipt is attached to the single domain service instance, passed
				// for both service arguments, before it is used.
				savedReceipt.InitAfterDeserialization( quickRestService, quickRestService, true );
			}
			catch ( Exception ex )
			{
				Log.Write( ex, this );
			}
			return savedReceipt;
		}

		#region Service Properties

		protected int SAreaId
		{
			get
			{
				return userSession.SAreaId;
			}
		}

		protected int CashDeskId
		{
			get
			{
				return userSession.CashDeskId;
			}
		}

		protected int CashierId
		{
			get
			{
				return userSession.CashierId;
			}
		}

		protected string CashierName
		{
			get
			{
				return userSession.CashierName;
			}
		}

		protected RestaurantServiceExecutor RestaurantServiceExecutor
		{
			get
			{
				return userSession.RestaurantServiceExecutor;
			}
		}

		protected int SessionId
		{
			get
			{
				return userSession.SessionId;
			}
		}

		protected int WorkDayId
		{
			get
			{
				return userSession.WorkDayId;
			}
		}

		protected SystemType SystemTypeValue
		{
			get
			{
				return SystemType.Restaurant;
			}
		}


		protected int ProfileId
		{
			get
			{
				// Reads through ProfileHelper on the session rather than from the session
				// directly.
				return userSession.ProfileHelper.ProfileId;
			}
		}

		#endregion Service Properties

		protected abstract void ProceedDispose();

		#region IDisposable Members

		/// <summary>
		/// Does nothing but call ProceedDispose; cleanup is the subclass's job.
		/// </summary>
		public void Dispose()
		{
			ProceedDispose();
		}

		#endregion
	}
}
