/*
 * In-process locks keyed by item value: an item is held while its key sits in a shared Hashtable
 * and is released by removing the key. Single-item and array TryLock calls check and claim under
 * one monitor, and the timed overloads retry every 10 ms until the timeout has passed.
 */
using System;
using System.Collections;
using System.Threading;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	public class ObjectAccessManager<T>
	{
		private Hashtable lockedObjects = new Hashtable();

		public bool TryLock(T item, int timeout)
		{
			DateTime start = DateTime.Now;
			TimeSpan span = new TimeSpan();
			// With a timeout of zero or less the loop never runs, so no lock attempt is made and
			// false is returned.
			while (span.TotalMilliseconds < timeout)
			{
				if (TryLock(item))
					return true;
				Thread.Sleep(10);
				span = DateTime.Now - start;
			}
			return false;
		}

		public bool TryLock(T item)
		{
			lock (lockedObjects)
			{
				if (lockedObjects.ContainsKey(item))
					return false;
				else
				{
					lockedObjects[item] = 0;
					return true;
				}
			}
		}

		public bool TryLock(T[] list)
		{
			// An empty array locks nothing and returns false.
			if (list.Length == 0) 
				return false;

			lock (lockedObjects)
			{
				// Every item is checked before any is claimed, so a failed call leaves none of the
				// list locked.
				foreach (T item in list)
					if (lockedObjects.ContainsKey(item)) 
						return false;

				foreach (T item in list)
					lockedObjects[item] = 0;

				return true;
			}
		}

		public bool TryLock(T[] list, int timeout)
		{
			DateTime start = DateTime.Now;
			TimeSpan span = new TimeSpan();
			while (span.TotalMilliseconds < timeout)
			{
				if (TryLock(list))
					return true;
				Thread.Sleep(10);
				span = DateTime.Now - start;
			}
			return false;
		}

		public void Release(T item)
		{
			lock (lockedObjects)
			{
					lockedObjects.Remove(item);
			}
		}

		public void Release(T[] list)
		{
			lock (lockedObjects)
			{
				foreach (T item in list)
					lockedObjects.Remove(item);
			}
		}
	}
}
