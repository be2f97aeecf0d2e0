/*
 * Limits how many open database connections each role may hold at once. SetPoolSize sets a role's
 * limit, and LockConnection opens a new MPBaseMediator with the parameters last stored by Init and
 * records it against that role. ReleaseConnection closes a connection and frees its slot. All of
 * this state is static and shared, and everything except Init runs under one lock object.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager
{
	public class DBPool
	{
		private class PoolGuard
		{
		};

		private struct PoolEntry
		{
			public RoleType			roleType;
			public IMPDataBase		dbConn;
		};

		private static Hashtable			connParam		= null;
		private static PoolGuard			poolGuard		= new PoolGuard();
		private static Hashtable			poolMaxSize		= new Hashtable();
		/// <summary>
		/// Holds a PoolEntry for each connection handed out and not yet released; the pool size for
		/// a role is counted from this list.
		/// </summary>
		private static ArrayList			lockedConn		= new ArrayList();
 
        public static void Init(Hashtable param)
		{
			connParam = param;
		}

		public static void SetPoolSize(RoleType roleType, int maxSize)
		{
			lock(poolGuard)
			{
				poolMaxSize[roleType] = maxSize;
			}
		}

		public static IMPDataBase LockConnection(RoleType roleType, bool useProviderPool)
		{
            return LockConnection(roleType, useProviderPool, true);
        }

		public static IMPDataBase LockConnection(RoleType roleType, bool useProviderPool, bool useSysLog)
		{
			lock(poolGuard)
			{
				// A role with no limit set always gets null, so SetPoolSize must be called for
				// each role first.
				if(poolMaxSize.Contains(roleType) == false)
					return null;

				// With a limit of 2 and two entries for the role already held, 2 >= 2 and the
				// caller gets null rather than waiting.
				if(GetCurPoolSize(roleType) >= Convert.ToInt32(poolMaxSize[roleType]))
					return null;

				PoolEntry		conn;

				conn.roleType	= roleType;

				conn.dbConn		= new MPBaseMediator();
				conn.dbConn.Open(connParam, useProviderPool, useSysLog);
 
				lockedConn.Add(conn);

				return conn.dbConn;
			}
		}

		public static void ReleaseConnection(IMPDataBase dbConn)
		{
			lock(poolGuard)
			{
				if(dbConn == null)
					return;

				// The connection is closed even if it is not in the list; the loop removes only
				// the first matching entry.
				dbConn.Close();

				for(int i=0; i<lockedConn.Count; i++)
				{
					if(((PoolEntry)(lockedConn[i])).dbConn == dbConn)
					{
						lockedConn.RemoveAt(i);
						break;
					}
				}
			}
		}

		private static int GetCurPoolSize(RoleType roleType)
		{
			// The lock is re-entrant for the same thread, so calling this from inside
			// LockConnection does not deadlock.
			lock(poolGuard)
			{
				int		curPoolSize = 0;

				for(int i=0; i<lockedConn.Count; i++)
					if(((PoolEntry)(lockedConn[i])).roleType == roleType)
						curPoolSize++;

				return curPoolSize;
			}
		}
	}
}
