/*
 * Checks a supplied PIN against the stored one, ignoring surrounding whitespace. A blank stored
 * PIN turns the check off, and a mismatch throws ProcessingException.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;

	internal sealed class AccountHelper
	{
		public static void CheckPINCode(string pinCodeToCheck, string loadedPINCode)
		{
			if (loadedPINCode.Trim().Length == 0)
				return;

			if (pinCodeToCheck.Trim() != loadedPINCode.Trim())
				throw new ProcessingException(CultureStrings.InvalidPINCode, 147029);
		}
	}
}
