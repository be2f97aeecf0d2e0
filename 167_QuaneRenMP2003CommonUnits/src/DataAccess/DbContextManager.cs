/*
 * Runs a nested, transactional access context over one shared IDataProvider. The first
 * CreateContext call opens the connection if needed and begins the transaction. Later calls, made
 * while a context is still open, get child contexts that join that same transaction. Disposing a
 * context returns to ReleaseContext. A child passes its rollback flag up to its parent. Only when
 * the outermost context is disposed does the provider commit or roll back, and then disconnect if
 * that context opened the connection. Contexts must be disposed innermost first, because
 * currentContext is reset to the parent of whichever context is disposed.
 */
using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Менеджер контекстов над одним соединением IDataProvider. Внешний (первый) контекст
	/// открывает транзакцию, вложенные работают в ней же; при освобождении внешнего контекста
	/// транзакция фиксируется, а если какой-либо из контекстов выставил NeedToRollback -
	/// откатывается.
	/// </summary>
	public class DbContextManager : IDbContextManager
	{
		/// <summary>
		/// Shared by every context; all query calls from contexts go straight to this provider.
		/// </summary>
		private IDataProvider dataProvider;
		/// <summary>
		/// May be null. Only ReservePK on a context uses it.
		/// </summary>
		private IPrimaryKeyHolder primaryKeyHolder;
		/// <summary>
		/// When false, CreateContext never calls Connect, so a caller must have connected through
		/// ConnectionManager first.
		/// </summary>
		private bool autoConnect;
		/// <summary>
		/// The innermost open context. It is null when no transaction is running through this
		/// manager.
		/// </summary>
		private DbAccessContext currentContext;
		/// <summary>
		/// Serializes the creation and release of contexts on one manager.
		/// </summary>
		private object locker = new object();

		/// <summary>
		/// Соединение открывается внешним контекстом (если оно еще закрыто) и закрывается
		/// при его освобождении.
		/// </summary>
		public DbContextManager(IDataProvider dataProvider, IPrimaryKeyHolder primaryKeyHolder)
			: this(dataProvider, primaryKeyHolder, true)
		{
		}

		/// <param name="autoConnect">false - соединением управляют через ConnectionManager
		/// (Connect/Disconnect), контексты его не открывают и не закрывают.</param>
		public DbContextManager(IDataProvider dataProvider, IPrimaryKeyHolder primaryKeyHolder, bool autoConnect)
		{
			if (dataProvider == null)
			{
				throw new ArgumentNullException("dataProvider");
			}
			this.dataProvider = dataProvider;
			this.primaryKeyHolder = primaryKeyHolder;
			this.autoConnect = autoConnect;
		}

		/// <summary>
		/// The provider itself is the IConnectionManager, so its Connect and Disconnect are exposed
		/// unchanged.
		/// </summary>
		public IConnectionManager ConnectionManager
		{
			get
			{
				return dataProvider;
			}
		}

		public IDbAccessContext CreateContext()
		{
			lock (locker)
			{
				// A nested request opens nothing new. The child has openedConnection false, so
				// releasing it never disconnects.
				if (currentContext != null)
				{
					currentContext = new DbAccessContext(this, currentContext, false);
					return currentContext;
				}

				// Marks whether this call opened the connection, so that only that same call's
				// context disconnects later.
				bool connected = false;
				if (autoConnect && !dataProvider.IsConnected)
				{
					dataProvider.Connect();
					connected = true;
				}
				try
				{
					// If BeginTransaction throws, a connection opened just above is closed again
					// before the error goes on. No context is created and currentContext stays
					// null.
					dataProvider.BeginTransaction();
				}
				catch
				{
					if (connected)
					{
						dataProvider.Disconnect();
					}
					throw;
				}
				currentContext = new DbAccessContext(this, null, connected);
				return currentContext;
			}
		}

		/// <summary>
		/// Освобождение контекста: вложенный передает NeedToRollback внешнему, внешний
		/// завершает транзакцию и, если сам открыл соединение, закрывает его.
		/// </summary>
		private void ReleaseContext(DbAccessContext context)
		{
			lock (locker)
			{
				// Reset before anything else, so a failing Commit or Rollback below still leaves
				// the manager free for a new outer context.
				currentContext = context.Parent;
				if (context.Parent != null)
				{
					// Example: an outer context A has a child B. B sets NeedToRollback and is
					// disposed, which sets A.NeedToRollback. When A is disposed, the provider
					// rolls back even if A never set the flag itself.
					if (context.NeedToRollback)
					{
						context.Parent.NeedToRollback = true;
					}
					return;
				}

				try
				{
					// Skipped if no transaction is active, so neither Commit nor Rollback is
					// called.
					if (dataProvider.InTransaction)
					{
						if (context.NeedToRollback)
						{
							dataProvider.Rollback();
						}
						else
						{
							dataProvider.Commit();
						}
					}
				}
				finally
				{
					// In finally, so the connection is closed even when Commit or Rollback throws.
					// It is closed only if this outer context opened it.
					if (context.OpenedConnection)
					{
						dataProvider.Disconnect();
					}
				}
			}
		}

		private sealed class DbAccessContext : IDbAccessContext
		{
			private DbContextManager manager;
			private DbAccessContext parent;
			private bool openedConnection;
			private bool needToRollback;
			private bool disposed;

			public DbAccessContext(DbContextManager manager, DbAccessContext parent, bool openedConnection)
			{
				this.manager = manager;
				this.parent = parent;
				this.openedConnection = openedConnection;
			}

			public DbAccessContext Parent
			{
				get
				{
					return parent;
				}
			}

			public bool OpenedConnection
			{
				get
				{
					return openedConnection;
				}
			}

			/// <summary>
			/// Any code holding the context may set this. Once true, the outer transaction ends in
			/// a rollback.
			/// </summary>
			public bool NeedToRollback
			{
				get
				{
					return needToRollback;
				}
				set
				{
					needToRollback = value;
				}
			}

			public DataTable ExecSql(PrepQuery query)
			{
				return manager.dataProvider.ExecSql(query);
			}

			public DataTable ExecSql(PrepQuery query, int topCount)
			{
				return manager.dataProvider.ExecSql(query, topCount);
			}

			public int ExecNonQuery(PrepQuery query)
			{
				return manager.dataProvider.ExecNonQuery(query);
			}

			public object GetScalar(PrepQuery query)
			{
				return manager.dataProvider.GetScalar(query);
			}

			public int UpdateDir(DataTable table)
			{
				return manager.dataProvider.UpdateDir(table);
			}

			/// <summary>
			/// Goes to the primary key holder, not to the provider; this throws if the manager was
			/// built with a null holder.
			/// </summary>
			public int ReservePK(string tableName, string fieldName)
			{
				return manager.primaryKeyHolder.ReservePK(tableName, fieldName);
			}

			public void Dispose()
			{
				// The disposed flag makes a second Dispose a no-op, so the parent is not released
				// twice.
				if (!disposed)
				{
					disposed = true;
					manager.ReleaseContext(this);
				}
			}
		}
	}
}
