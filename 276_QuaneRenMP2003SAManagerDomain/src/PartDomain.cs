using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Часть домена окна (список групп, скидок, точек продаж ...): свои события обновления
	/// источника; изменения она передаёт домену окна, Save которого их записывает.
	/// </summary>
	internal abstract class PartDomain
	{
		public event MethodInvoker SourceUpdatingWasStarted;
		public event MethodInvoker SourceUpdatingWasFinished;
		public event MethodInvoker InterfaceNeedToUpdateSource;
		public event InfoEventHandler NeedToUpdateDBOperationInformation;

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

		internal void RaiseInterfaceNeedToUpdateSource()
		{
			MethodInvoker handler = InterfaceNeedToUpdateSource;
			if (handler != null)
				handler();
		}

		protected void Inform(string message)
		{
			InfoEventHandler handler = NeedToUpdateDBOperationInformation;
			if (handler != null)
				handler(this, new InfoEventArgs(message));
		}
	}

	/// <summary>Домен окна, изменения частей которого записывает его Save.</summary>
	internal abstract class StagingDomain : BaseDomain
	{
		protected StagingDomain(params string[] watchedTables)
			: base(watchedTables)
		{
		}

		internal void Stage(string tableName, System.Action change)
		{
			AddChange(tableName, change);
		}
	}
}
