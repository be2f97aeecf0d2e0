/*
 * Pools open MPBaseMediator sessions by connection database id. Execute leases a free session for
 * the connection or opens a new one, runs the caller's action on it, and then returns the session
 * to the free list, or closes it instead if the action threw MPDbException. The first return
 * starts a timer that closes, every TimerPeriod ms, any free session not leased since the previous
 * tick. Dispose closes all free sessions and stops the timer. One lock guards all shared state,
 * and sessions are always closed outside it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution
{
	/// <summary>
	/// Открытые соединения групп: запрос берёт свободное соединение своей группы (или открывает
	/// новое) и возвращает его. Таймер каждые TimerPeriod мс закрывает соединения, не
	/// использованные с прошлой проверки.
	/// </summary>
	public static class ExecutableSession
	{
		/// <summary>
		/// A pooled session plus a flag that every lease sets and every timer tick clears; a
		/// session whose flag is still clear at the next tick is closed.
		/// </summary>
		private class PooledConnection
		{
			public MPBaseMediator Mediator;
			public bool WasUsed;
		}

		private static readonly object syncRoot = new object();
		/// <summary>
		/// Free sessions listed by connection DbId; a leased session is in no list until it is
		/// released.
		/// </summary>
		private static readonly Dictionary<int, List<PooledConnection>> free = new Dictionary<int, List<PooledConnection>>();
		private static int timerPeriod = 1000;
		private static Timer timer;

		/// <summary>
		/// Период проверки неиспользуемых соединений, мс.
		/// </summary>
		public static int TimerPeriod
		{
			get { return timerPeriod; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value");
				lock (syncRoot)
				{
					timerPeriod = value;
					// Reschedules a running timer at once; if no timer exists yet, Release uses
					// the new period when it creates one.
					if (timer != null)
						timer.Change(timerPeriod, timerPeriod);
				}
			}
		}

		/// <summary>
		/// Выполняет действие на соединении.
		/// </summary>
		public static T Execute<T>(Connection connection, Converter<MPBaseMediator, T> action)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			PooledConnection pooled = Lease(connection);
			bool broken = false;
			try
			{
				return action(pooled.Mediator);
			}
			catch (MPDbException)
			{
				// соединение после ошибки базы не переиспользуется
				broken = true;
				throw;
			}
			finally
			{
				if (broken)
					Close(pooled);
				else
					Release(connection, pooled);
			}
		}

		/// <summary>
		/// Закрывает все свободные соединения и останавливает таймер.
		/// </summary>
		public static void Dispose()
		{
			List<PooledConnection> toClose = new List<PooledConnection>();
			lock (syncRoot)
			{
				foreach (List<PooledConnection> list in free.Values)
					toClose.AddRange(list);
				free.Clear();
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
			foreach (PooledConnection pooled in toClose)
				Close(pooled);
		}

		private static PooledConnection Lease(Connection connection)
		{
			lock (syncRoot)
			{
				List<PooledConnection> list;
				if (free.TryGetValue(connection.DbId, out list) && list.Count > 0)
				{
					// Takes the most recently released session, so older ones stay idle and can
					// age out.
					PooledConnection pooled = list[list.Count - 1];
					list.RemoveAt(list.Count - 1);
					pooled.WasUsed = true;
					return pooled;
				}
			}
			// The session is opened outside the lock, so a slow connect does not block other
			// threads; as a result, two callers can open two sessions at the same time.
			MPBaseMediator mediator = new MPBaseMediator();
			mediator.Open(connection.GetConnectionParams(), false, false);
			PooledConnection result = new PooledConnection();
			result.Mediator = mediator;
			result.WasUsed = true;
			return result;
		}

		private static void Release(Connection connection, PooledConnection pooled)
		{
			lock (syncRoot)
			{
				List<PooledConnection> list;
				if (!free.TryGetValue(connection.DbId, out list))
				{
					list = new List<PooledConnection>();
					free.Add(connection.DbId, list);
				}
				list.Add(pooled);
				if (timer == null)
					timer = new Timer(CloseUnused, null, timerPeriod, timerPeriod);
			}
		}

		private static void CloseUnused(object state)
		{
			List<PooledConnection> toClose = new List<PooledConnection>();
			lock (syncRoot)
			{
				foreach (List<PooledConnection> list in free.Values)
				{
					// The loop walks backward so RemoveAt does not shift entries it has not
					// visited yet. Example with a 1000 ms period: a session released at 0 ms is
					// cleared at the 1000 ms tick and, if it is not leased again, closed at the
					// 2000 ms tick.
					for (int i = list.Count - 1; i >= 0; i--)
					{
						if (!list[i].WasUsed)
						{
							toClose.Add(list[i]);
							list.RemoveAt(i);
						}
						else
						{
							list[i].WasUsed = false;
						}
					}
				}
			}
			foreach (PooledConnection pooled in toClose)
				Close(pooled);
		}

		private static void Close(PooledConnection pooled)
		{
			try
			{
				pooled.Mediator.Close();
			}
			catch (Exception ex)
			{
				Log.Write(ex, Log.MessageType.Warning, typeof(ExecutableSession));
			}
		}
	}
}
