/*
 * Gives localized cash-desk texts from the embedded CashDeskStings resource. Each constant is a
 * lookup key whose value equals its own name. GetString falls back to the key itself, so a missing
 * resource or a missing entry yields the key text rather than null. The int overload turns a
 * number into a key and goes through the same lookup.
 */
using System;
using System.Globalization;
using System.Resources;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Тексты кассы (ресурс CashDeskStings): по именованным ключам и по номерам.
	/// </summary>
	public class CashDeskStings
	{
		public const string ApplicationAlreadyRunning = "ApplicationAlreadyRunning";
		public const string ApplicationWillBeClosed = "ApplicationWillBeClosed";
		public const string CashDesk = "CashDesk";
		public const string ContinueRequest = "ContinueRequest";
		public const string CriticalError = "CriticalError";
		public const string DBMSIsNotSupported = "DBMSIsNotSupported";
		public const string DBRoleTypeDiconforms = "DBRoleTypeDiconforms";
		public const string DBUpdatedFromVToV = "DBUpdatedFromVToV";
		public const string ErrorAtInitDataSync = "ErrorAtInitDataSync";
		public const string InvalidBaseVersion = "InvalidBaseVersion";
		public const string LoadSettings = "LoadSettings";
		public const string LocalDBDiconform = "LocalDBDiconform";
		public const string NotDeviceFound = "NotDeviceFound";
		public const string PressShiftForSettings = "PressShiftForSettings";
		public const string RequiredBaseVersion = "RequiredBaseVersion";
		public const string SknoServiceNotFound = "SknoServiceNotFound";
		public const string SplashScreenMessage = "SplashScreenMessage";
		public const string StartingApplication = "StartingApplication";
		public const string StartingGUI = "StartingGUI";
		public const string StartingUserInterface = "StartingUserInterface";
		public const string WrongGUIName = "WrongGUIName";
		public const string starting_DataBaseUpdate = "starting_DataBaseUpdate";
		public const string LocalProfileNotFound = "LocalProfileNotFound";
		public const string OnlineProfileNotFound = "OnlineProfileNotFound";
		public const string NewProfileName = "NewProfileName";
		public const string Error = "Error";
		public const string Information = "Information";
		public const string Question = "Question";
		public const string AdminPassword = "AdminPassword";
		public const string WrongPassword = "WrongPassword";
		public const string ProfileName = "ProfileName";
		public const string PrimaryPrinterNotFound = "PrimaryPrinterNotFound";
		public const string DriverNotFound = "DriverNotFound";
		public const string DeviceNotOpened = "DeviceNotOpened";
		public const string CashierNotFound = "CashierNotFound";
		public const string CashierGroupNotFound = "CashierGroupNotFound";
		public const string CashierDisabled = "CashierDisabled";
		public const string CashierNotInSarea = "CashierNotInSarea";
		public const string ArticleNotFound = "ArticleNotFound";
		public const string ArticleHasNoPrice = "ArticleHasNoPrice";
		public const string ReceiptIsEmpty = "ReceiptIsEmpty";
		public const string ReceiptIsClosed = "ReceiptIsClosed";
		public const string CashierNotLogged = "CashierNotLogged";
		public const string SaleNotAllowed = "SaleNotAllowed";
		public const string DiscountNotFound = "DiscountNotFound";

		/// <summary>
		/// Created on first use by the ResourceManager property and then reused for every lookup.
		/// </summary>
		private static ResourceManager resourceManager;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					// The base name must match the full name of the embedded resource in this
					// assembly; otherwise lookups throw MissingManifestResourceException, which
					// GetString catches.
					resourceManager = new ResourceManager("QuaneRen.MP2003.CashDesk.Globals.CashDeskStings", typeof(CashDeskStings).Assembly);
				}
				return resourceManager;
			}
		}

		/// <summary>
		/// Текст по ключу; нет текста - сам ключ.
		/// </summary>
		public static string GetString(string key)
		{
			string text = null;
			try
			{
				// Uses the current UI culture, so the resource manager falls back through parent
				// cultures to the neutral resource when a localized entry is absent.
				text = ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException)
			{
			}
			// Null means there is no entry for the key. Returning the key, e.g. "CashierNotFound",
			// still gives callers such as string.Format readable text.
			return text ?? key;
		}

		/// <summary>
		/// Текст по номеру.
		/// </summary>
		public static string GetString(int key)
		{
			// Invariant culture keeps the key culture-independent, e.g. -5 becomes "-5" under any
			// UI culture, so the same number always looks up the same entry.
			return GetString(key.ToString(CultureInfo.InvariantCulture));
		}
	}
}
