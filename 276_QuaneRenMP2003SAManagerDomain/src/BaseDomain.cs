using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Основа доменов окон: события обновления источника данных и хода операций, извещение об
	/// изменении справочников, отложенные изменения, которые Save записывает одной транзакцией.
	/// </summary>
	public abstract class BaseDomain
	{
		private readonly string[] watchedTables;
		private readonly List<Action> pendingChanges = new List<Action>();
		private readonly List<string> pendingTables = new List<string>();
		private bool subscribed;

		public event MethodInvoker SourceUpdatingWasStarted;
		public event MethodInvoker SourceUpdatingWasFinished;
		public event MethodInvoker InterfaceNeedToUpdateSource;
		public event InfoEventHandler NeedToUpdateDBOperationInformation;

		protected BaseDomain(params string[] watchedTables)
		{
			this.watchedTables = watchedTables;
			DomainsManager.TableModified += OnTableModified;
			subscribed = true;
		}

		private void OnTableModified(string tableName)
		{
			if (Array.IndexOf(watchedTables, tableName) >= 0)
			{
				MethodInvoker handler = InterfaceNeedToUpdateSource;
				if (handler != null)
					handler();
			}
		}

		protected void RaiseSourceUpdatingWasStarted()
		{
			MethodInvoker handler = SourceUpdatingWasStarted;
			if (handler != null)
				handler();
		}

		protected void RaiseSourceUpdatingWasFinished()
		{
			MethodInvoker handler = SourceUpdatingWasFinished;
			if (handler != null)
				handler();
		}

		protected void Inform(string message)
		{
			InfoEventHandler handler = NeedToUpdateDBOperationInformation;
			if (handler != null)
				handler(this, new InfoEventArgs(message));
		}

		/// <summary>Изменение до Save; tableName — справочник, об изменении которого известить.</summary>
		protected void AddChange(string tableName, Action change)
		{
			lock (pendingChanges)
			{
				pendingChanges.Add(change);
				if (!pendingTables.Contains(tableName))
					pendingTables.Add(tableName);
			}
		}

		/// <summary>
		/// Записывает отложенные изменения одной транзакцией; при ошибке ни одно не записано, и все
		/// они отбрасываются.
		/// </summary>
		public void Save()
		{
			Action[] changes;
			string[] tables;
			lock (pendingChanges)
			{
				changes = pendingChanges.ToArray();
				tables = pendingTables.ToArray();
				pendingChanges.Clear();
				pendingTables.Clear();
			}
			if (changes.Length == 0)
				return;

			Inform("Сохранение данных...");
			SADataBase.InTransaction(delegate
			{
				foreach (Action change in changes)
					change();
			});
			foreach (string table in tables)
				ModificationManager.TableModified(table);
		}

		/// <summary>Окно закрыто: домен больше не получает извещений, несохранённое отброшено.</summary>
		public virtual void Clear()
		{
			lock (pendingChanges)
			{
				pendingChanges.Clear();
				pendingTables.Clear();
			}
			if (subscribed)
			{
				DomainsManager.TableModified -= OnTableModified;
				subscribed = false;
			}
		}
	}
}
