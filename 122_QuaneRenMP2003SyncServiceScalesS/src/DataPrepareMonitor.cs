/*
 * Lets only one owner object at a time hold a process-wide claim. TryLock and Release both check
 * and change monitorOwner inside the shared guard lock, so claiming never blocks: a caller either
 * gets the claim or gets false at once.
 */
namespace QuaneRen.MP2003.SyncService.ScalesSyncManager
{
	/// <summary>
	/// Monitor для организации последовательной генерации номеров
	/// (не параллельно в разных потоках)
	/// </summary>
	internal sealed class DataPrepareMonitor
	{
		static private object guard;
		static private object monitorOwner;

		static DataPrepareMonitor()
		{
			guard = new object();
			monitorOwner = null;
		}

		/// <summary>
		/// The current owner can call this again and still gets true, a null object always gets
		/// false, and any other object gets false until the owner releases.
		/// </summary>
		static public bool TryLock(object obj)
		{
			lock(guard)
			{
				if(obj == null)
				{
					return false;
				}
				else if(obj == monitorOwner)
				{
					return true;
				}
				else
				{
					if(monitorOwner == null)
					{
						monitorOwner = obj;
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// A call from an object that does not own the claim does nothing, so it cannot free
		/// another owner's claim.
		/// </summary>
		static public void Release(object obj)
		{
			lock(guard)
			{
				if(obj == monitorOwner)
				{
					monitorOwner = null;
				}
			}
		}
	}
}
