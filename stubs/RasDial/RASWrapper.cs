// Stand-in for QuaneRen.Devices.IO.RASWrapper, the Windows dial-up (RAS, rasapi32.dll) connection 089 dials a
// phone-book entry with. Linux has no RAS and this machine no modem: Dial always fails with RASException and
// keeps the RAS error code in LastError; HangUp has nothing to hang up.
using System;
using System.Runtime.Serialization;

namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// A dial-up connection to a phone-book entry.
	/// </summary>
	public class RASWrapper
	{
		/// <summary>ERROR_CANNOT_FIND_PHONEBOOK_ENTRY: the entry is not in the phone book.</summary>
		public const int ErrorCannotFindPhonebookEntry = 623;

		private int lastError;
		private string ipAddress = "";
		private string entryName;

		/// <summary>RAS error code of the last failed call (0: none).</summary>
		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>IP address the dialled connection got ("" while not connected).</summary>
		public string IPAddress
		{
			get { return ipAddress; }
		}

		/// <summary>
		/// Dials the phone-book entry. There is no phone book here: the entry is never found.
		/// </summary>
		public void Dial(string entryName)
		{
			this.entryName = null;
			ipAddress = "";
			lastError = ErrorCannotFindPhonebookEntry;
			throw new RASException(string.Format("Cannot dial \"{0}\": no dial-up (RAS) connection on this machine.", entryName), lastError);
		}

		/// <summary>
		/// Hangs up the dialled connection; nothing happens when nothing is dialled.
		/// </summary>
		public void HangUp()
		{
			if (entryName == null)
				return;
			entryName = null;
			ipAddress = "";
		}
	}

	/// <summary>
	/// A dial-up call failed; ErrorCode is the RAS error code.
	/// </summary>
	[Serializable]
	public class RASException : Exception
	{
		private readonly int errorCode;

		public RASException(string message, int errorCode) : base(message)
		{
			this.errorCode = errorCode;
		}

		protected RASException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			errorCode = info.GetInt32("ErrorCode");
		}

		public int ErrorCode
		{
			get { return errorCode; }
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ErrorCode", errorCode);
		}
	}
}
