/*
 * Converts raw integers into enum values, rejecting any number that the enum does not define
 * instead of casting it blindly. Each method checks Enum.IsDefined first and throws
 * ArgumentOutOfRangeException with a localized message containing the value. The sync status
 * variant instead takes a long, checks its range as well, and throws ProcessingException.
 */
using System;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	public class TypeConverter
	{
        public static ClientGrpType ToClientGrpType(int value)
        {
            // Enum.IsDefined matches only declared member values, so combinations of flag values
            // are rejected even when each part is defined.
            if (!Enum.IsDefined(typeof(ClientGrpType), value))
                throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidClientGrpType, value));

            return (ClientGrpType)value;
        }

        public static AccountTargetType ToAccountType(int value)
        {
            if (!Enum.IsDefined(typeof(AccountTargetType), value))
                throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidAccountType, value));

            return (AccountTargetType)value;
        }

        public static AccountKind ToAccountKind(int value)
        {
            if (!Enum.IsDefined(typeof(AccountKind), value))
                throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidAccountKind, value));

            return (AccountKind)value;
        }

		public static AccountDocType ToAccountDocType(int value)
		{
			if (!Enum.IsDefined(typeof(AccountDocType), value)) 
				throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidAccountDocType, value));

			return (AccountDocType) value;
		}

		public static AccountActionType ToAccountActionType(int value)
		{
			if (!Enum.IsDefined(typeof(AccountActionType), value)) 
                throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidAccountActionType, value));

			return (AccountActionType) value;
		}

		public static AccountDocSource ToAccountDocSource(int value)
		{
			if (!Enum.IsDefined(typeof(AccountDocSource), value)) 
				throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidAccountDocSource, value));

			return (AccountDocSource) value;
		}

        public static RequestType ToRequestType(int value)
        {
            if (!Enum.IsDefined(typeof(RequestType), value)) 
				throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidLocalRequestType, value));

            return (RequestType) value;
        }

        public static AccountRequestKey ToAccountRequestKey(int value)
        {
            if (!Enum.IsDefined(typeof(AccountRequestKey), value)) 
				throw new ArgumentOutOfRangeException(String.Format(CultureStrings.InvalidAccountRequestKey, value));

            return (AccountRequestKey) value;
        }

		public static AccountSyncStatusCode ToSyncStatusCode(long syncStatusCode)
		{
			// The range is checked before the cast because an unchecked cast of an out-of-range
			// long wraps around: 4294967297 would become 1 and could pass as a defined code. The
			// || short-circuits, so the cast runs only on values that are in range.
			if (syncStatusCode > Int32.MaxValue 
				|| syncStatusCode < Int32.MinValue
				|| !Enum.IsDefined(typeof(AccountSyncStatusCode), (int)syncStatusCode))
				throw new ProcessingException(string.Format(CultureStrings.InvalidSyncStatusCode, syncStatusCode));

			// Casting through int loses nothing here, because the range check above has passed.
			return (AccountSyncStatusCode)(int)syncStatusCode;
		}
	}
}
