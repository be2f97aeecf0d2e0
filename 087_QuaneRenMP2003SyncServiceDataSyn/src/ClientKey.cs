/*
 * Immutable key that pairs an integer ClientID with a string SAreaID, suitable for hashed
 * collections. Equality, hashing and both operators compare the two values.
 */
using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Ключ клиента синхронизации: код системы и точка продаж
	/// </summary>
	[Serializable]
	public class ClientKey
	{
		private readonly int clientID;
		private readonly string sareaID;

		public ClientKey(int clientID, string sareaID)
		{
			this.clientID = clientID;
			this.sareaID = sareaID;
		}

		public int ClientID
		{
			get { return clientID; }
		}

		public string SAreaID
		{
			get { return sareaID; }
		}

		public ClientKey Copy()
		{
			return new ClientKey(clientID, sareaID);
		}

		public override bool Equals(object obj)
		{
			ClientKey other = obj as ClientKey;
			if ((object)other == null)
				return false;
			// Strings compare ordinally and are case-sensitive. Two null SAreaIDs count as equal.
			return clientID == other.clientID && sareaID == other.sareaID;
		}

		public override int GetHashCode()
		{
			// A null SAreaID hashes as 0, so keys that are equal under Equals always hash alike.
			return clientID.GetHashCode() ^ (sareaID == null ? 0 : sareaID.GetHashCode());
		}

		public static bool operator ==(ClientKey a, ClientKey b)
		{
			if ((object)a == null)
				return (object)b == null;
			return a.Equals(b);
		}

		public static bool operator !=(ClientKey a, ClientKey b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			// For example, ClientKey(12, "A7") prints as 12/A7.
			return string.Format("{0}/{1}", clientID, sareaID);
		}
	}
}
